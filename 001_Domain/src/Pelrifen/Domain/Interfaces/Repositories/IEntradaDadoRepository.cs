/*
 * Extends IRepositoryBase for EntradaDado with id generation per empresaId, single and bulk
 * insertion, alteration, deletion, and targeted updates of status or sync date. Records are found
 * by id, by store and id, or by the store, period and layout combination used in Existe.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IEntradaDadoRepository : IRepositoryBase<EntradaDado>
    {
        Task<int> GerarId(int empresaId);
        Task Incluir(EntradaDado entradaDado);
        Task Incluir(ICollection<EntradaDado> entradaDados);
        Task Alterar(EntradaDado entradaDado);
        Task Excluir(EntradaDado entradaDado);
        Task Atualizar(int empresaId, int id, string status);
        /// <summary>
        /// Only the sync date changes here; the overload above changes only status.
        /// </summary>
        Task Atualizar(int empresaId, int id, DateTime dataSync);
        
        /// <summary>
        /// The store, period and layout combination is the same key that the matching BuscarPor
        /// overload takes.
        /// </summary>
        Task<bool> Existe(int empresaId, int lojaId, DateTime periodo, string layout);

        Task<EntradaDado> BuscarPor(int empresaId, int id);
        Task<EntradaDado> BuscarPor(int empresaId, int lojaId, int id);
        Task<EntradaDado> BuscarPor(int empresaId, int lojaId, DateTime periodo, string layout);
        Task<ICollection<EntradaDadoOutputDTO>> BuscarOcorrenciasPor(int empresaId);
        Task<ICollection<EntradaDadoOutputDTO>> BuscarPor(int empresaId, List<int> lojasId, DateTime periodoInicial, DateTime periodoFinal, string layout, string status);
        /// <summary>
        /// Same as the overload above but with no period bounds.
        /// </summary>
        Task<ICollection<EntradaDadoOutputDTO>> BuscarPor(int empresaId, List<int> lojasId, string layout, string status);
    }
}

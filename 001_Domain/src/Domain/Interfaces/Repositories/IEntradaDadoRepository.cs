/*
 * Extends IRepositoryBase<EntradaDado> with async members that generate ids per empresaId and
 * write, delete and update EntradaDado entities. Reads return entities, or EntradaDadoOutputDTO
 * collections filtered by lojasId, layout and status.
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
        /// <summary>
        /// The two Atualizar overloads differ only in their last argument: a status string or a
        /// dataSync DateTime.
        /// </summary>
        Task Atualizar(int empresaId, int id, string status);
        Task Atualizar(int empresaId, int id, DateTime dataSync);
        /// <summary>
        /// Takes the same empresaId, lojaId, periodo and layout key as the matching BuscarPor
        /// overload below.
        /// </summary>
        Task<bool> Existe(int empresaId, int lojaId, DateTime periodo, string layout);
        Task<EntradaDado> BuscarPor(int empresaId, int id);
        /// <summary>
        /// Three ints select this overload, with lojaId in the middle, while two ints select
        /// BuscarPor(empresaId, id).
        /// </summary>
        Task<EntradaDado> BuscarPor(int empresaId, int lojaId, int id);
        Task<EntradaDado> BuscarPor(int empresaId, int lojaId, DateTime periodo, string layout);
        Task<ICollection<EntradaDadoOutputDTO>> BuscarOcorrenciasPor(int empresaId);
        Task<ICollection<EntradaDadoOutputDTO>> BuscarPor(int empresaId, List<int> lojasId, DateTime periodoInicial, DateTime periodoFinal, string layout, string status);
        /// <summary>
        /// Same filter as the overload above, but without the periodoInicial to periodoFinal range.
        /// </summary>
        Task<ICollection<EntradaDadoOutputDTO>> BuscarPor(int empresaId, List<int> lojasId, string layout, string status);
    }
}

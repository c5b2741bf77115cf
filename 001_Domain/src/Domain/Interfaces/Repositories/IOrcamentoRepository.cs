/*
 * Declares the Orcamento contract: an int id generator per empresa, entity writes, two targeted
 * updates, and reads by id, by loja and period, or by period.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IOrcamentoRepository : IRepositoryBase<Orcamento>
    {
        Task<int> GerarId(int empresaId);
        Task Incluir(Orcamento orcamento);
        Task Alterar(Orcamento orcamento);
        Task Excluir(Orcamento orcamento);
        /// <summary>
        /// The type of the third argument picks the overload: a DateTime binds here as dataSync,
        /// and a string binds to the status update below.
        /// </summary>
        Task Atualizar(int empresaId, int id, DateTime dataSync);
        Task Atualizar(int empresaId, int id, string status);
        Task<bool> Existe(int empresaId, int lojaId, DateTime periodo);        
        Task<Orcamento> BuscarPor(int empresaId, int id);
        /// <summary>
        /// Dropping lojaId, as in the overload below, changes the result from one Orcamento to a
        /// collection.
        /// </summary>
        Task<Orcamento> BuscarPor(int empresaId, int lojaId, DateTime periodo);
        Task<ICollection<Orcamento>> BuscarPor(int empresaId, DateTime periodo);
        Task<ICollection<OrcamentoOutputDTO>> BuscarCalculadosPor(int empresaId, List<int> usuarioEmpresas, DateTime periodo);
        Task<ICollection<OrcamentoOutputDTO>> BuscarPor(int empresaId, List<int> lojaIds, string status, DateTime periodoInicial, DateTime periodoFinal);
    }
}

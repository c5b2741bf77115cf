/*
 * Declares the storage contract for DemonstrativoFinanceiro headers. GerarId produces an int id
 * per empresaId, and entities are inserted, deleted, checked and fetched by empresaId and id.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDemonstrativoFinanceiroRepository
    {
        Task<int> GerarId(int empresaId);
        
        Task Incluir(DemonstrativoFinanceiro demonstrativoFinanceiro);
        Task Excluir(DemonstrativoFinanceiro demonstrativoFinanceiro);

        Task<bool> Existe(int empresaId, int Id);

        Task<DemonstrativoFinanceiro> BuscarPor(int empresaId, int id);
        /// <summary>
        /// Filters by a list of store ids, a period range and a tipo string, in that parameter
        /// order.
        /// </summary>
        Task<ICollection<DemonstrativoFinanceiroOutputDTO>> BuscarPor(int empresaId, List<int> lojasId, DateTime periodoInicial, DateTime periodoFinal, string tipo);
    }
}

/*
 * Asynchronous contract for DemonstrativoFinanceiroItem entities, inserted one at a time or as a
 * collection and read back by empresaId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDemonstrativoFinanceiroItemRepository
    {
        Task Incluir(DemonstrativoFinanceiroItem demonstrativoFinanceiroItem);
        Task Incluir(ICollection<DemonstrativoFinanceiroItem> demonstrativoFinanceiroItens);
        /// <summary>
        /// The return type depends on the overload. A List&lt;int&gt; of ids yields entities, a
        /// single int yields DemonstrativoFinanceiroItemOutputDTO items, and BuscarHorizontalPor
        /// yields those DTOs for a list.
        /// </summary>
        Task<ICollection<DemonstrativoFinanceiroItem>> BuscarPor(int empresaId, List<int> demonstrativoFinanceiroId);
        Task<ICollection<DemonstrativoFinanceiroItemOutputDTO>> BuscarPor(int empresaId, int demonstrativoFinanceiroId);
        Task<ICollection<DemonstrativoFinanceiroItemOutputDTO>> BuscarHorizontalPor(int empresaId, List<int> demonstrativoFinanceiroId);
    }
}

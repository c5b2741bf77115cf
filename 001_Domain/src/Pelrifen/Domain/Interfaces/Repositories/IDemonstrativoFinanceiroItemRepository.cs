/*
 * Declares insertion of DemonstrativoFinanceiroItem entities and three lookups scoped by
 * empresaId. Several statement ids yield entities, one id yields output DTOs, and the horizontal
 * query yields DTOs for several ids.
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
        /// The List overload returns entities, while the single-id overload below returns
        /// DemonstrativoFinanceiroItemOutputDTO projections.
        /// </summary>
        Task<ICollection<DemonstrativoFinanceiroItem>> BuscarPor(int empresaId, List<int> demonstrativoFinanceiroId);
        Task<ICollection<DemonstrativoFinanceiroItemOutputDTO>> BuscarPor(int empresaId, int demonstrativoFinanceiroId);
        Task<ICollection<DemonstrativoFinanceiroItemOutputDTO>> BuscarHorizontalPor(int empresaId, List<int> demonstrativoFinanceiroId);
    }
}

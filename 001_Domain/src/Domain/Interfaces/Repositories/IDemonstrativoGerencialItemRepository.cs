/*
 * Same member shapes as IDemonstrativoFinanceiroItemRepository, for DemonstrativoGerencialItem
 * entities written singly or as a collection.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDemonstrativoGerencialItemRepository
    {
        Task Incluir(DemonstrativoGerencialItem demonstrativoGerencialItem);
        Task Incluir(ICollection<DemonstrativoGerencialItem> demonstrativoGerencialItens);
        /// <summary>
        /// A List&lt;int&gt; argument returns entities, while a single demonstrativoGerencialId
        /// returns DemonstrativoGerencialItemOutputDTO items. BuscarHorizontalPor also returns
        /// those DTOs for a list.
        /// </summary>
        Task<ICollection<DemonstrativoGerencialItem>> BuscarPor(int empresaId, List<int> demonstrativoGerencialId);
        Task<ICollection<DemonstrativoGerencialItemOutputDTO>> BuscarPor(int empresaId, int demonstrativoGerencialId);
        Task<ICollection<DemonstrativoGerencialItemOutputDTO>> BuscarHorizontalPor(int empresaId, List<int> demonstrativoGerencialId);
    }
}

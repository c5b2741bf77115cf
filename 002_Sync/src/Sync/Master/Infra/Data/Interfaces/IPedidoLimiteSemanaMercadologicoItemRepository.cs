/*
 * Declares async access to PedidoLimiteSemanaMercadologicoItem entities: read the items under one
 * id_pedidolimitesemanamercadologico, add one or many, and delete one.
 */
using Sync.Master.Entities;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IPedidoLimiteSemanaMercadologicoItemRepository
    {
        Task<List<PedidoLimiteSemanaMercadologicoItem>> BuscarPor(int id_pedidolimitesemanamercadologico);

        /// <summary>
        /// Incluir, IncluirTodos and Excluir each return Task&lt;bool&gt;, rather than the entity
        /// or an id.
        /// </summary>
        Task<bool> Incluir(PedidoLimiteSemanaMercadologicoItem pedidoLimiteSemanaMercadologicoItem);
        
        Task<bool> IncluirTodos(List<PedidoLimiteSemanaMercadologicoItem> pedidosLimitesSemanasMercadologicosItens);

        Task<bool> Excluir(PedidoLimiteSemanaMercadologicoItem pedidoLimiteSemanaMercadologicoItem);
    }
}

/*
 * Async contract for the item rows of a pedido limite semana mercadologico. It reads items by
 * their parent id and adds or removes rows, with each write reporting a bool.
 */
using Pelrifen.Sync.Master.Entities;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IPedidoLimiteSemanaMercadologicoItemRepository
{
    Task<List<PedidoLimiteSemanaMercadologicoItem>> BuscarPor(int id_pedidolimitesemanamercadologico);
    Task<bool> Incluir(PedidoLimiteSemanaMercadologicoItem pedidoLimiteSemanaMercadologicoItem);
    /// <summary>
    /// Adds a whole list in one call and returns a single bool for the batch, not one per item.
    /// </summary>
    Task<bool> IncluirTodos(List<PedidoLimiteSemanaMercadologicoItem> pedidosLimitesSemanasMercadologicosItens);
    Task<bool> Excluir(PedidoLimiteSemanaMercadologicoItem pedidoLimiteSemanaMercadologicoItem);
}

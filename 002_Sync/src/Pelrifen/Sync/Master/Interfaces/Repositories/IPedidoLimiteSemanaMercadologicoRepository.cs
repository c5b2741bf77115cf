/*
 * Async contract for pedido limite semana mercadologico headers, each identified by a dataInicio
 * and dataTermino range.
 */
using Pelrifen.Sync.Master.Entities;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IPedidoLimiteSemanaMercadologicoRepository
{
    Task<List<PedidoLimiteSemanaMercadologico>> BuscarPor(DateTime dataInicio, DateTime dataTermino);
    /// <summary>
    /// Returns an int rather than the bool that Excluir returns, so a caller receives a number back
    /// from each insert.
    /// </summary>
    Task<int> Incluir(PedidoLimiteSemanaMercadologico pedidoLimiteSemanaMercadologico);
    Task<bool> Excluir(PedidoLimiteSemanaMercadologico pedidoLimiteSemanaMercadologico);
    /// <summary>
    /// Checks whether a record exists for a given dataInicio and dataTermino range.
    /// </summary>
    Task<bool> Existe(DateTime dataInicio, DateTime dataTermino);
}

/*
 * Async contract for pedidos de compra. Its per-loja BuscarPor takes nivel and a single date,
 * while the multi-loja overload takes a lojasId list and a date range.
 */
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IPedidoCompraRepository
{
    Task<List<PedidoCompraOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data);
    Task<List<PedidoCompraTipoAtendidoDTO>> BuscarPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal);
}

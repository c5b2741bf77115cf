/*
 * Declares two async purchase-order reads. One is per store by nivel and date; the other covers a
 * store list over a date window.
 */
using Sync.Master.DTOs;
using System;
using System.Collections.Generic;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IPedidoCompraRepository
    {
        Task<List<PedidoCompraOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data);

        Task<List<PedidoCompraTipoAtendidoDTO>> BuscarPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal);
    }
}

/*
 * Declares one async read of PagarAdiantamento report rows for a single store and date window.
 */
using Sync.Master.DTOs;
using System;
using System.Collections.Generic;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IPagarAdiantamentoRepository
    {
        Task<List<DemonstrativoFinanceiroPagarAdiantamentoOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
    }
}

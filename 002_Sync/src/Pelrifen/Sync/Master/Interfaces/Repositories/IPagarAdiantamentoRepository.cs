/*
 * Async contract returning DemonstrativoFinanceiroPagarAdiantamentoOutputDTO rows for one id_loja
 * over a date range.
 */
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IPagarAdiantamentoRepository
{
    Task<List<DemonstrativoFinanceiroPagarAdiantamentoOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
}

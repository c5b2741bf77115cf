/*
 * Contract for transaction-log queries, either up to a sync cutoff date or across a date range,
 * each returning a different DTO shape.
 */
using Sync.Master.DTOs;

namespace Sync.AppServices.Interfaces;

public interface ILogTransacaoAppService
{
    Task<List<LogTransacaoDTO>> BuscarPor(DateTime dataLimiteSync);
    Task<List<LogTransacaoOutputDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
}

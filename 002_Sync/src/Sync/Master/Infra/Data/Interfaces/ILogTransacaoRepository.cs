/*
 * Declares two async lookups of transaction log rows: one by store list and time window, one by a
 * date range only.
 */
using Sync.Master.DTOs;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface ILogTransacaoRepository
    {
        Task<List<LogTransacaoDTO>> BuscarPor(List<int> id_lojas, DateTime dataHora, DateTime dataHoraLimite);
        Task<List<LogTransacaoOutputDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
    }
}

/*
 * Data-access contract for Consistencia records by date or date range, plus looking up a date from
 * a record id.
 */
using Sync.Master.Entities;

namespace Sync.Master.Infra.Data.Interfaces;

public interface IConsistenciaRepository
{
    Task<List<Consistencia>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
    Task<List<Consistencia>> BuscarPor(DateTime data);
    Task<DateTime> BuscarDataPor(long id);
}

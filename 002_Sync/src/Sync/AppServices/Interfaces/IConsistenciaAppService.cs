/*
 * Contract for fetching Consistencia records for a single date or for a date range.
 */
using Sync.Master.Entities;

namespace Sync.AppServices.Interfaces;

public interface IConsistenciaAppService
{
    Task<List<Consistencia>> BuscarPor(DateTime data);
    Task<List<Consistencia>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
}

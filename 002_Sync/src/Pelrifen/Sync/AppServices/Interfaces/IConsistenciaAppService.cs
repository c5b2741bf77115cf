/*
 * Contract for looking up Consistencia records for one date or for a date range.
 */
using Pelrifen.Sync.Master.Entities;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IConsistenciaAppService
{
    Task<List<Consistencia>> BuscarPor(DateTime data);
    Task<List<Consistencia>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
}

/*
 * Async contract that reads Log entities for one DateTime and adds a single Log, reporting the
 * outcome as a bool.
 */
using Pelrifen.Sync.Master.Entities;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface ILogRepository
{
    Task<List<Log>> BuscarPor(DateTime dataHora);
    Task<bool> Incluir(Log log);
}

/*
 * Data-access contract for reading log entries by date and time and adding one entry.
 */
using Sync.Master.Entities;

namespace Sync.Master.Infra.Data.Interfaces;

public interface ILogRepository 
{
    Task<List<Log>> BuscarPor(DateTime dataHora);
    Task<bool> Incluir(Log log);
}

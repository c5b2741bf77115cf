/*
 * Contract for log records: query by date and time, add one entry, or record a description with or
 * without a routine id.
 */
using Sync.Master.Entities;

namespace Sync.AppServices.Interfaces;

public interface ILogAppService
{
    Task<List<Log>> BuscarPor(DateTime dataHora);
    Task<bool> Incluir(Log log);
    Task Registrar(string descricao);
    Task Registrar(int id_rotina, string descricao);
}

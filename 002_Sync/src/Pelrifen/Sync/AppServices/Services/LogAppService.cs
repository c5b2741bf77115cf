/*
 * Thin service over the log repository that reads log rows for a given moment and inserts new
 * ones, stamping Registrar entries with the local time. Every method rethrows a failure as a new
 * plain Exception that carries only the message, so callers cannot catch the original exception
 * type.
 */
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Entities;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Pelrifen.Sync.Utils;

namespace Pelrifen.Sync.AppServices.Services;

public class LogAppService : AppServiceBase, ILogAppService
{
    private readonly ILogRepository _logRepository;

    public LogAppService(ILogRepository logRepository)
    {
        _logRepository = logRepository;
    }

    public async Task<List<Log>> BuscarPor(DateTime dataHora)
    {
        try
        {
            return await _logRepository.BuscarPor(dataHora);
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Returns the repository's insert result unchanged.
    /// </summary>
    public async Task<bool> Incluir(Log log)
    {
        try
        {
            return await _logRepository.Incluir(log);
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// The single-argument form always records under routine 109; use the overload below to choose
    /// the routine.
    /// </summary>
    public async Task Registrar(string descricao)
    {
        try
        {
            await _logRepository.Incluir(new Log
            {
                Id_Rotina = 109,
                DataHora = DateTime.Now,
                Descricao = descricao
            });
        }
        catch (Exception e) { throw new Exception(e.Message); }
    }

    public async Task Registrar(int id_rotina, string descricao)
    {
        try
        {
            await _logRepository.Incluir(new Log
            {
                Id_Rotina = id_rotina,
                DataHora = DateTime.Now,
                Descricao = descricao
            });
        }
        catch (Exception e) { throw new Exception(e.Message); }
    }
}

/*
 * Thin service over ILogRepository that reads log entries by date and time and writes new ones;
 * the Registrar overloads fill in the timestamp and routine id themselves.
 */
using Sync.AppServices.Interfaces;
using Sync.Master.Entities;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.AppServices.Services;

public class LogAppService : AppServiceBase, ILogAppService
{
    #region Propriedades

    private readonly ILogRepository _logRepository;

    #endregion

    #region Construtores

    public LogAppService(ILogRepository logRepository)
    {
        _logRepository = logRepository;
    }

    #endregion

    #region Métodos assíncronos

    public async Task<List<Log>> BuscarPor(DateTime dataHora)
    {
        try
        {
            return await _logRepository.BuscarPor(dataHora);
        }
        catch (Exception ex)
        {
            // Each catch in this class rethrows a new Exception carrying only the message, so the
            // original exception type, inner exception and stack trace are not passed on.
            throw new Exception(ex.Message);
        }
    }

    public async Task<bool> Incluir(Log log)
    {
        try
        {

            return await _logRepository.Incluir(log);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    public async Task Registrar(string descricao)
    {
        try
        {
            // This one-argument overload always logs under routine id 109; use the other overload
            // to choose the routine.
            var log = new Log
            {
                Id_Rotina = 109,
                DataHora = DateTime.Now,
                Descricao = descricao
            };

            await _logRepository.Incluir(log);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    public async Task Registrar(int id_rotina, string descricao)
    {
        try
        {
            // DataHora comes from the local clock at the moment of the call and is not supplied by
            // the caller.
            var log = new Log
            {
                Id_Rotina = id_rotina,
                DataHora = DateTime.Now,
                Descricao = descricao
            };

            await _logRepository.Incluir(log);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
    #endregion
}

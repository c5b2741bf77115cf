/*
 * Builds the time-ordered list of transaction events that the sync process should handle between
 * the last sync and a cut-off time. BuscarPor merges real entries read from
 * ILogTransacaoRepository with synthetic FINALIZACAO and ATUALIZACAO entries built from the store,
 * CD, schedule and token values held in Parameters. It then trims the combined list to the sync
 * window. The second overload passes a plain date range straight to the repository.
 */
using Sync.AppServices.Interfaces;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Interfaces;
using Sync.Utils;

namespace Sync.AppServices.Services;

public class LogTransacaoAppService : AppServiceBase, ILogTransacaoAppService
{
    #region Propriedades

    private readonly ILogTransacaoRepository _logTransacaoRepository;

    #endregion

    #region Construtores

    public LogTransacaoAppService(ILogTransacaoRepository logTransacaoRepository
    )
    {
        _logTransacaoRepository = logTransacaoRepository;
    }

    #endregion

    #region Métodos assíncronos

    public async Task<List<LogTransacaoDTO>> BuscarPor(DateTime dataLimiteSync)
    {
        try
        {
            // The repository is queried up to the current time, not up to dataLimiteSync. The
            // final filter applies the cut-off, so any entries read here that are later than
            // dataLimiteSync are dropped.
            var logTransacaoDTO = await _logTransacaoRepository.BuscarPor(Parameters.LojasId, Parameters.DataUltimaSync, DateTime.Now);

            // During hours 8 through 20 inclusive, each store gets one entry dated at the top of
            // the current hour; at 14:37 that is 14:00 today.
            if (DateTime.Now.Hour >= 8 && DateTime.Now.Hour <= 20)
            {
                foreach (var LojaId in Parameters.LojasId)
                {
                    logTransacaoDTO.Add(new LogTransacaoDTO
                    {
                        Id = 0,
                        Id_Loja = LojaId,
                        Referencia = 0,
                        Id_Formulario = 995,
                        Formulario = "FINANCEIRO",
                        Id_TipoTransacao = 7, //FINALIZACAO
                        TipoTransacao = "FINALIZACAO",
                        DataHora = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, DateTime.Now.Hour, 0, 0)
                    });

                }
            }

            // Each CD gets two entries, at today's TarefaHora1 and TarefaHora2 times. Each one
            // survives the final filter only when its time falls inside the sync window.
            foreach (var id_Cd in Parameters.CDsId)
            {
                logTransacaoDTO.Add(new LogTransacaoDTO
                {
                    Id = 0,
                    Id_Loja = id_Cd,
                    Referencia = 0,
                    Id_Formulario = 144,
                    Formulario = "CONSISTENCIA",
                    Id_TipoTransacao = 7, //FINALIZACAO
                    TipoTransacao = "FINALIZACAO",
                    DataHora = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, Parameters.TarefaHora1.Hour, Parameters.TarefaHora1.Minute, Parameters.TarefaHora1.Second)
                });

                logTransacaoDTO.Add(new LogTransacaoDTO
                {
                    Id = 0,
                    Id_Loja = id_Cd,
                    Referencia = 0,
                    Id_Formulario = 144,
                    Formulario = "CONSISTENCIA",
                    Id_TipoTransacao = 7, //FINALIZACAO
                    TipoTransacao = "FINALIZACAO",
                    DataHora = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, Parameters.TarefaHora2.Hour, Parameters.TarefaHora2.Minute, Parameters.TarefaHora2.Second)
                });
            }


            // A token entry is added when the token expires within the next hour. It is dated
            // today at dataLimiteSync's time of day.
            if (DateTime.UtcNow.AddHours(1) > Parameters.ValidadeToken)
            {
                logTransacaoDTO.Add(
                new LogTransacaoDTO
                {
                    Id = 0,
                    Id_Loja = 0,
                    Referencia = 0,
                    Id_Formulario = 9988,
                    Formulario = "TOKEN",
                    Id_TipoTransacao = 999,
                    TipoTransacao = "ATUALIZACAO",
                    DataHora = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, dataLimiteSync.Hour, dataLimiteSync.Minute, dataLimiteSync.Second)
                });
            }

            // The VRSYNC360 entry is added on every call and is dated today at UpdateTime.
            logTransacaoDTO.Add(
                new LogTransacaoDTO
                {
                    Id = 0,
                    Id_Loja = 0,
                    Referencia = 0,
                    Id_Formulario = 9989,
                    Formulario = "VRSYNC360",
                    Id_TipoTransacao = 999,
                    TipoTransacao = "ATUALIZACAO",
                    DataHora = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, Parameters.UpdateTime.Hour, Parameters.UpdateTime.Minute, Parameters.UpdateTime.Second)
                });

            // Keeps entries after DataUltimaSync and up to dataLimiteSync, with the upper bound
            // inclusive. For example, with a last sync at 09:30 and a cut-off at 10:05, a 10:00
            // store entry is kept and a 09:00 one is dropped.
            return logTransacaoDTO.Where(x => x.DataHora > Parameters.DataUltimaSync
                                            && x.DataHora <= dataLimiteSync
                                           ).OrderBy(x => x.DataHora).ToList();
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
    /// <summary>
    /// This overload adds no synthetic entries and applies no extra filtering.
    /// </summary>
    public async Task<List<LogTransacaoOutputDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal)
    {
        return await _logTransacaoRepository.BuscarPor(
            dataInicial,
            dataFinal
            );
    }
    #endregion
}

/*
 * Builds the list of transactions that a sync cycle must handle. It takes real entries from the
 * transaction log for the configured stores and adds scheduled entries: FINANCEIRO per store,
 * CONSISTENCIA per CD id, TOKEN and VRSYNC360. Everything is cut to the window after
 * Parameters.DataUltimaSync up to dataLimiteSync and sorted by time, so each added entry is
 * returned only in the cycle whose window holds its timestamp. The second overload reads output
 * rows for a date range straight from the repository.
 */
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Entities;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Pelrifen.Sync.Utils;

namespace Pelrifen.Sync.AppServices.Services;

public class LogTransacaoAppService : AppServiceBase, ILogTransacaoAppService
{
    private readonly ILogTransacaoRepository _logTransacaoRepository;

    public LogTransacaoAppService(ILogTransacaoRepository logTransacaoRepository)
    {
        _logTransacaoRepository = logTransacaoRepository;
    }

    public async Task<List<LogTransacaoDTO>> BuscarPor(DateTime dataLimiteSync)
    {
        try
        {
            // The repository is queried up to the current time, and the final filter trims
            // anything later than dataLimiteSync.
            var ret = await _logTransacaoRepository.BuscarPor(
                    Parameters.LojasId,
                    Parameters.DataUltimaSync,
                    DateTime.Now);

            // Covers hours 8 through 20 inclusive, meaning 08:00 to 20:59. Each store gets a
            // FINANCEIRO entry stamped at the start of the current hour; at 14:37 that is 14:00,
            // and it passes the final filter only in the cycle whose window contains 14:00.
            if (DateTime.Now.Hour >= 08 && DateTime.Now.Hour <= 20)
            {
                foreach (var lojaId in Parameters.LojasId)
                {
                    ret.Add(new LogTransacaoDTO
                    {
                        Id = 0,
                        Id_Loja = lojaId,
                        Referencia = 0,
                        Id_Formulario = 995,
                        Formulario = "FINANCEIRO",
                        Id_TipoTransacao = 7,
                        TipoTransacao = "FINALIZACAO",
                        DataHora = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, DateTime.Now.Hour, 0, 0)
                    });
                }
            }

            // Each id in CDsId gets two CONSISTENCIA entries, built from today's date combined
            // with the time of day of TarefaHora1 and of TarefaHora2.
            foreach (var cdId in Parameters.CDsId)
            {
                ret.Add(new LogTransacaoDTO
                {
                    Id = 0,
                    Id_Loja = cdId,
                    Referencia = 0,
                    Id_Formulario = 144,
                    Formulario = "CONSISTENCIA",
                    Id_TipoTransacao = 7,
                    TipoTransacao = "FINALIZACAO",
                    DataHora = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, Parameters.TarefaHora1.Hour, Parameters.TarefaHora1.Minute, Parameters.TarefaHora1.Second)
                });

                ret.Add(new LogTransacaoDTO
                {
                    Id = 0,
                    Id_Loja = cdId,
                    Referencia = 0,
                    Id_Formulario = 144,
                    Formulario = "CONSISTENCIA",
                    Id_TipoTransacao = 7,
                    TipoTransacao = "FINALIZACAO",
                    DataHora = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, Parameters.TarefaHora2.Hour, Parameters.TarefaHora2.Minute, Parameters.TarefaHora2.Second)
                });
            }

            // Fires when ValidadeToken is less than one hour after the current UTC time. The entry
            // uses today's date with dataLimiteSync's time of day, so when dataLimiteSync falls
            // today the two are equal and the entry passes the inclusive upper bound.
            if (DateTime.UtcNow.AddHours(1) > Parameters.ValidadeToken)
            {
                ret.Add(new LogTransacaoDTO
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

            // Added on every call at today's UpdateTime; the window filter decides whether it is
            // returned.
            ret.Add(new LogTransacaoDTO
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

            // The lower bound is exclusive and the upper bound inclusive, so an entry stamped
            // exactly at DataUltimaSync is not returned again in the next cycle.
            return ret.Where(x => x.DataHora > Parameters.DataUltimaSync
                                  && x.DataHora <= dataLimiteSync).OrderBy(x => x.DataHora).ToList();
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Unlike the other overload, this one adds no scheduled entries and does not wrap exceptions.
    /// </summary>
    public async Task<List<LogTransacaoOutputDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal)
    {
        return await _logTransacaoRepository.BuscarPor(dataInicial, dataFinal);
    }
}

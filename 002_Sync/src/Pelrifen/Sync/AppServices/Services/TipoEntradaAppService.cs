/*
 * Reads entry types from the repository, maps them into the domain TipoEntrada shape and pushes
 * them to the remote API in batches, reporting progress through a SignalR hub client. BuscarTodos
 * and BuscarPor do the mapping, IncluirAlterar posts one batch and Excluir deletes one record
 * remotely. Sincronizar ties these together: it reads all rows, slices them into batches of 1000
 * and posts each batch in turn. Progress goes to the connection named by forConnectionId, and a
 * failure is both shown on the hub and written to the log repository.
 */
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Master.Entities;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Pelrifen.Sync.Utils;
using Microsoft.AspNetCore.SignalR.Client;

namespace Pelrifen.Sync.AppServices.Services;

public class TipoEntradaAppService(IHubClientAppService hubClientAppService, ITipoEntradaApiService tipoEntradaApiService, ITipoEntradaRepository tipoEntradaRepository, ILogRepository logRepository) : AppServiceBase, ITipoEntradaAppService
{
    private readonly IHubClientAppService _hubClientAppService = hubClientAppService;
    private readonly ITipoEntradaApiService _tipoEntradaApiService = tipoEntradaApiService;
    private readonly ITipoEntradaRepository _tipoEntradaRepository = tipoEntradaRepository;
    private readonly ILogRepository _logRepository = logRepository;

    /// <summary>
    /// Every row gets the configured EmpresaId and LojaId 0. An Id_SituacaoCadastro of 1 maps to
    /// status "A", and any other value maps to "E".
    /// </summary>
    public async Task<List<TipoEntrada>> BuscarTodos()
    {
        var tipoEntradas = new List<TipoEntrada>();

        var res = await _tipoEntradaRepository.Buscar();
        foreach (var sr in res)
            tipoEntradas.Add(new TipoEntrada
            {
                EmpresaId = Parameters.EmpresaId,
                LojaId = 0,
                Id = sr.Id,
                Status = sr.Id_SituacaoCadastro == 1 ? "A" : "E",
                Tipo = sr.Tipo,
                Descricao = sr.Descricao,
                ContabilizaPelrifen = sr.ContabilizaPelrifen
            });

        return tipoEntradas;
    }

    /// <summary>
    /// Applies the same mapping as BuscarTodos to the rows the repository returns for the given id.
    /// </summary>
    public async Task<List<TipoEntrada>> BuscarPor(int id)
    {
        var tipoEntradas = new List<TipoEntrada>();

        var res = await _tipoEntradaRepository.BuscarPor(id);
        foreach (var sr in res)
            tipoEntradas.Add(new TipoEntrada
            {
                EmpresaId = Parameters.EmpresaId,
                LojaId = 0,
                Id = sr.Id,
                Status = sr.Id_SituacaoCadastro == 1 ? "A" : "E",
                Tipo = sr.Tipo,
                Descricao = sr.Descricao,
                ContabilizaPelrifen = sr.ContabilizaPelrifen
            });

        return tipoEntradas;
    }

    /// <summary>
    /// True only for a non-empty batch that the API accepts. An empty batch sends nothing and
    /// returns false. Errors are rethrown with only their message, which ends the batch loop in
    /// Sincronizar.
    /// </summary>
    public async Task<bool> IncluirAlterar(List<TipoEntrada> tipoEntradas)
    {
        try
        {
            if (tipoEntradas.Count > 0)
            {
                var response = await _tipoEntradaApiService.PostAsync(tipoEntradas);
                if (response.IsSuccess) return true;
            }

            return false;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Deletes on the remote API only; the repository is not touched here.
    /// </summary>
    public async Task<bool> Excluir(int id)
    {
        try
        {
            var response = await _tipoEntradaApiService.DeleteAsync(id);
            if (response.IsSuccess) return true;
            return false;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Never throws to its caller. Any error is reported at 95 percent and logged, and the finally
    /// block always sends the Stop message at 100.
    /// </summary>
    public async Task Sincronizar(HubConnection hubConnection, string forConnectionId)
    {
        try
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, "P", "Start", "Ok",
                $"Sincronização Tipo Entrada iniciado às {DateTime.Now:HH:mm:ss}.");
            var serie = await BuscarTodos();

            if (serie.Count > 0)
            {
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 20, "P", "Sql", "Ok",
                    $"Tipo Entrada: {serie.Count:D4} registro(s).");

                var index = 0;
                var pageSize = 1000; // tamanho do lote
                var totalRecords = serie.Count;
                // Example: 2500 records give (2500 + 1000) / 1000 = 3 batches, of 1000, 1000 and
                // 500 rows.
                var pageCount = (totalRecords + pageSize) / pageSize; // número total de lotes

                for (var i = 0; i < pageCount; i++)
                {
                    var res = serie.Skip(index).Take(pageSize).ToList();

                    // A batch the API rejects leaves btm false, so no progress message is sent for
                    // it, but the loop still goes on to the next batch.
                    var btm = await IncluirAlterar(res);

                    index = index + pageSize;
                    if (btm)
                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 20, "P", "Task", "Ok",
                            $"Sincronizando...Total sincronizado {serie.Count:n0} registro(s).");
                }
            }
        }
        catch (Exception ex)
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, "P", "Task", "Erro", ex.Message);
            var addLog = new Log
            {
                Id_Rotina = 302,
                DataHora = DateTime.Now,
                Descricao = ex.Message
            };
            // Records routine id 302 with the exception message, so the failure is kept in the log
            // repository as well as shown on the hub.
            await _logRepository.Incluir(addLog);
        }
        finally
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 100, "P", "Stop", "Ok",
                $"Sincronização Tipo Entrada finalizado às {DateTime.Now:HH:mm:ss}.");
        }
    }
}

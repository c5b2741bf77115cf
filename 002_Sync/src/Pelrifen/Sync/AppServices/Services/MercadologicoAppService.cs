/*
 * Pushes Mercadologico records from the local repository to the API and reports the run to a
 * SignalR client. BuscarTodos and BuscarPor map repository rows into domain objects stamped with
 * Parameters.EmpresaId. IncluirAlterar posts one batch, and Atualizar changes one record's status.
 * Sincronizar loads every record and posts pages of 1000 with a progress message per accepted
 * page. On error it sends an Erro step and writes a log row under routine 302, and it always
 * finishes with a 100 Stop message.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Entities;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Pelrifen.Sync.Utils;

namespace Pelrifen.Sync.AppServices.Services;

public class MercadologicoAppService : AppServiceBase, IMercadologicoAppService
{
    private readonly IHubClientAppService _hubClientAppService;
    private readonly IMercadologicoApiService _mercadologicoApiService;
    private readonly IMercadologicoRepository _mercadologicoRepository;
    private readonly ILogRepository _logRepository;

    public MercadologicoAppService(
        IHubClientAppService hubClientAppService,
        IMercadologicoApiService mercadologicoApiService,
        IMercadologicoRepository mercadologicoRepository,
        ILogRepository logRepository)
    {
        _hubClientAppService = hubClientAppService;
        _mercadologicoApiService = mercadologicoApiService;
        _mercadologicoRepository = mercadologicoRepository;
        _logRepository = logRepository;
    }

    /// <summary>
    /// Status is set to "A" and LojaId to 0 for every row, whatever the source row holds; an empty
    /// repository result yields an empty list.
    /// </summary>
    public async Task<List<Mercadologico>> BuscarTodos()
    {
        List<Mercadologico> mercadologicos = new();

        var ret = await _mercadologicoRepository.Buscar();

        foreach (var item in ret)
        {
            mercadologicos.Add(new Mercadologico
            {
                EmpresaId = Parameters.EmpresaId,
                LojaId = 0,
                Id = item.Id,
                Mercadologico1 = item.Mercadologico1,
                Mercadologico2 = item.Mercadologico2,
                Mercadologico3 = item.Mercadologico3,
                Mercadologico4 = item.Mercadologico4,
                Mercadologico5 = item.Mercadologico5,
                Status = "A",
                Nivel = item.Nivel,
                Descricao = item.Descricao
            });
        }
        return mercadologicos;
    }

    /// <summary>
    /// Applies the same mapping as BuscarTodos to the rows the repository returns for id.
    /// </summary>
    public async Task<List<Mercadologico>> BuscarPor(int id)
    {
        List<Mercadologico> mercadologicos = new();

        var ret = await _mercadologicoRepository.BuscarPor(id);

        foreach (var item in ret)
        {
            mercadologicos.Add(new Mercadologico
            {
                EmpresaId = Parameters.EmpresaId,
                LojaId = 0,
                Id = item.Id,
                Mercadologico1 = item.Mercadologico1,
                Mercadologico2 = item.Mercadologico2,
                Mercadologico3 = item.Mercadologico3,
                Mercadologico4 = item.Mercadologico4,
                Mercadologico5 = item.Mercadologico5,
                Status = "A",
                Nivel = item.Nivel,
                Descricao = item.Descricao
            });
        }
        return mercadologicos;
    }

    /// <summary>
    /// An empty list returns false without calling the API; otherwise the result is the response's
    /// IsSuccess. Sincronizar relies on this to skip the progress message for an empty page.
    /// </summary>
    public async Task<bool> IncluirAlterar(List<Mercadologico> mercadologicos)
    {
        try
        {
            if (mercadologicos.Count > 0)
            {
                var ret = await _mercadologicoApiService.PostAsync(mercadologicos);
                if (ret.IsSuccess)
                {
                    return true;
                }
            }
            return false;
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Returns the response's IsSuccess; an unsuccessful response is reported as false, not thrown.
    /// </summary>
    public async Task<bool> Atualizar(int id, string status)
    {
        try
        {
            var ret = await _mercadologicoApiService.PutAsync(id, status);
            if (ret.IsSuccess)
            {
                return true;
            }
            return false;
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    public async Task Sincronizar(HubConnection hubConnection, string forConnectionId)
    {
        try
        {
            await _hubClientAppService.HubProgressBar(
                   hubConnection,
                   forConnectionId,
                   10,
                   "P",
                   "Start",
                   "Ok",
                   $"Sincronização dos Mercadológicos iniciado às {DateTime.Now:HH:mm:ss}.");

            // When this list is empty, nothing is posted and no count is shown, though the finally
            // block still sends Stop.
            var mercadologicos = await BuscarTodos();

            if (mercadologicos.Count > 0)
            {
                await _hubClientAppService.HubProgressBar(
                             hubConnection,
                             forConnectionId,
                             20,
                             "P",
                             "Sql",
                            "Ok",
                            $"Mercadológico: {mercadologicos.Count:D4} registro(s).");

                var index = 0;
                var pageSize = 1000;
                // A full pageSize is added before dividing. So 2500 records give (2500+1000)/1000
                // = 3 pages of 1000, 1000 and 500, while exactly 2000 give 3 pages with an empty
                // last page, for which IncluirAlterar returns false and no message is sent.
                var pageCount = (mercadologicos.Count + pageSize) / pageSize;

                for (var i = 0; i < pageCount; i++)
                {
                    // index advances by pageSize after each post, so Skip moves to the next page
                    // whether or not the previous post succeeded.
                    List<Mercadologico> mercadologicosPaginado = mercadologicos.Skip(index).Take(pageSize).ToList();
                    var ok = await IncluirAlterar(mercadologicosPaginado);
                    index += pageSize;

                    // A rejected page sends no message and the loop continues with the next page.
                    // The text reports this page's count, not a running total, and the bar stays
                    // at 20.
                    if (ok)
                    {
                        await _hubClientAppService.HubProgressBar(
                             hubConnection,
                             forConnectionId,
                             20,
                             "P",
                             "Task",
                            "Ok",
                            $"Sincronizando...Total sincronizado {mercadologicosPaginado.Count:n0} registro(s).");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // An exception, including one rethrown by IncluirAlterar, abandons the remaining
            // pages. Its message is shown at 95 and logged under routine 302.
            await _hubClientAppService.HubProgressBar(
                            hubConnection,
                            forConnectionId,
                            95,
                            "P",
                            "Task",
                            "Erro",
                            $"{ex.Message}");

            await _logRepository.Incluir(new Log
            {
                Id_Rotina = 302,
                DataHora = DateTime.Now,
                Descricao = ex.Message,
            });
        }
        finally
        {
            // Runs after success, empty data and errors alike, closing the progress bar at 100.
            await _hubClientAppService.HubProgressBar(
                                  hubConnection,
                                  forConnectionId,
                                  100,
                                  "P",
                                  "Stop",
                                  "Ok",
                                  $"Sincronização dos Mercadológicos finalizado às {DateTime.Now:HH:mm:ss}.");
        }
    }
}

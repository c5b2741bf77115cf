/*
 * Synchronizes the category tree held in the local database with a remote API. BuscarTodos and
 * BuscarPor read rows through IMercadologicoRepository and map them into the API's Mercadologico
 * entity, stamping the company id from Parameters, store id 0 and status "A". Sincronizar sends
 * all rows to the API in pages of 1000 through IncluirAlterar. It reports progress through
 * IHubClientAppService and logs any exception instead of rethrowing it. Atualizar sends a status
 * change for a single id.
 */
using Infrastructure.Services.ApiClient.Interface;
using Microsoft.AspNetCore.SignalR.Client;
using Sync.AppServices.Interfaces;
using Pelrifen.Domain.Entities;
using Sync.Master.Infra.Data.Interfaces;
using Sync.Utils;

namespace Sync.AppServices.Services;

public class MercadologicoAppService : AppServiceBase, IMercadologicoAppService
{
    #region Propriedades

    private readonly IHubClientAppService _hubClientAppService;

    private readonly IMercadologicoApiService _mercadologicoApiService;
    private readonly IMercadologicoRepository _mercadologicoRepository;

    private readonly ILogRepository _logRepository;

    #endregion

    #region Construtores

    public MercadologicoAppService(
        IHubClientAppService hubClientAppService,
        IMercadologicoApiService mercadologicoApiService,
        IMercadologicoRepository mercadologicoRepository,
        ILogRepository logRepository
        )
    {
        _hubClientAppService = hubClientAppService;

        _mercadologicoApiService = mercadologicoApiService;
        _mercadologicoRepository = mercadologicoRepository;

        _logRepository = logRepository;

    }

    #endregion

    #region Métodos assíncronos

    /// <summary>
    /// Every row is mapped the same way: LojaId is always 0 and Status is always "A", regardless of
    /// the source row.
    /// </summary>
    public async Task<List<Mercadologico>> BuscarTodos()
    {
        var mercadologicos = new List<Mercadologico>();

        var mercadologicoMasterBancoDeDados = await _mercadologicoRepository.Buscar();

        foreach (var mercadologico in mercadologicoMasterBancoDeDados)
        {
            mercadologicos.Add(new Mercadologico
            {
                EmpresaId = Parameters.EmpresaId,
                LojaId = 0,
                Id = mercadologico.Id,
                Mercadologico1 = mercadologico.Mercadologico1,
                Mercadologico2 = mercadologico.Mercadologico2,
                Mercadologico3 = mercadologico.Mercadologico3,
                Mercadologico4 = mercadologico.Mercadologico4,
                Mercadologico5 = mercadologico.Mercadologico5,
                Status = "A",
                Nivel = mercadologico.Nivel,
                Descricao = mercadologico.Descricao
            });
        }

        return mercadologicos;
    }

    /// <summary>
    /// Uses the same mapping as BuscarTodos, limited to the rows the repository returns for id; an
    /// id with no rows gives an empty list.
    /// </summary>
    public async Task<List<Mercadologico>> BuscarPor(int id)
    {
        var mercadologicos = new List<Mercadologico>();

        var mercadologicoMasterBancoDeDados = await _mercadologicoRepository.BuscarPor(id);

        foreach (var mercadologico in mercadologicoMasterBancoDeDados)
        {
            mercadologicos.Add(new Mercadologico
            {
                EmpresaId = Parameters.EmpresaId,
                LojaId = 0,
                Id = mercadologico.Id,
                Mercadologico1 = mercadologico.Mercadologico1,
                Mercadologico2 = mercadologico.Mercadologico2,
                Mercadologico3 = mercadologico.Mercadologico3,
                Mercadologico4 = mercadologico.Mercadologico4,
                Mercadologico5 = mercadologico.Mercadologico5,
                Status = "A",
                Nivel = mercadologico.Nivel,
                Descricao = mercadologico.Descricao
            });
        }

        return mercadologicos;
    }

    /// <summary>
    /// An empty list returns false without calling the API; otherwise the result is the response's
    /// IsSuccess. A failed response is reported only as false and is not thrown.
    /// </summary>
    public async Task<bool> IncluirAlterar(List<Mercadologico> mercadologicos)
    {
        try
        {
            if (mercadologicos.Count > 0)
            {
                var response = await _mercadologicoApiService.PostAsync(mercadologicos);

                if (response.IsSuccess)
                    return true;
            }
            
            return false;
            
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns false on an unsuccessful response. Only exceptions from the call are rethrown, as a
    /// new Exception carrying the message.
    /// </summary>
    public async Task<bool> Atualizar(int id, string status)
    {
        try
        {
            var response = await _mercadologicoApiService.PutAsync(id, status);

            if (response.IsSuccess)
                return true;

            return false;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    public async Task Sincronizar(HubConnection? hubConnection, string? forConnectionId)
    {
        try
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, "P", "Start", "Ok", $"Sincronização dos Mercadológicos iniciado às {DateTime.Now:HH:mm:ss}.");

            var mercadologicos = await BuscarTodos();

            // When there are no rows, only the Start and Stop messages are sent.
            if (mercadologicos.Count > 0)
            {
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 20, "P", "Sql", "Ok", $"Mercadológico: {mercadologicos.Count:D4} registro(s).");

                var index = 0;
                var pageSize = 1000;

                var rowCount = mercadologicos.Count();
                // The page count is always one more than rowCount / pageSize rounded down. For
                // 2500 rows that is 3 pages (1000, 1000, 500). For 1000 rows it is 2; the second
                // page is empty, so IncluirAlterar returns false for it and no progress message is
                // sent.
                var pageCount = (rowCount + pageSize) / pageSize;

                for (int pageIndex = 0; pageIndex < pageCount; pageIndex++)
                {
                    var mercadologicosPaginado = mercadologicos.Skip(index).Take(pageSize).ToList();

                    // A page that returns false gets no message, and the loop continues with the
                    // next page.
                    var resultado = await IncluirAlterar(mercadologicosPaginado);

                    index += pageSize;

                    // Progress stays at 20 for every page, and the count shown is the size of this
                    // page rather than a running total.
                    if (resultado)
                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 20, "P", "Task", "Ok", $"Sincronizando...Total sincronizado {mercadologicosPaginado.Count():n0} registro(s).");

                }
            }
        }
        catch (Exception ex)
        {
            // An exception, including one rethrown by IncluirAlterar, ends the loop. It is shown
            // at progress 95 and logged under routine id 302.
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, "P", "Task", "Erro", ex.Message);

            await _logRepository.Incluir(new Sync.Master.Entities.Log
            {
                Id_Rotina = 302,
                DataHora = DateTime.Now,
                Descricao = ex.Message
            });
        }
        finally
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 100, "P", "Stop", "Ok", $"Sincronização dos Mercadológicos finalizado às {DateTime.Now:HH:mm:ss}.");
        }
    }


    #endregion
}

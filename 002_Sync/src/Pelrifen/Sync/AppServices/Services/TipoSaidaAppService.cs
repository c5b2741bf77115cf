/*
 * Reads exit types from the repository, maps them into the domain TipoSaida shape and sends them
 * to the remote API in batches, reporting progress through a SignalR hub client. BuscarTodos and
 * BuscarPor perform the mapping, IncluirAlterar posts one batch and Excluir removes one record
 * remotely. Sincronizar loads every row, cuts the list into batches of 1000 and posts them one
 * after another. Progress is sent to the connection given by forConnectionId, and any failure is
 * shown on the hub and stored through the log repository.
 */
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Master.Entities;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Pelrifen.Sync.Utils;
using Microsoft.AspNetCore.SignalR.Client;

namespace Pelrifen.Sync.AppServices.Services;

public class TipoSaidaAppService(IHubClientAppService hubClientAppService, ITipoSaidaApiService tipoSaidaApiService, ITipoSaidaRepository tipoSaidaRepository, ILogRepository logRepository) : AppServiceBase, ITipoSaidaAppService
{
    private readonly IHubClientAppService _hubClientAppService = hubClientAppService;
    private readonly ITipoSaidaApiService _tipoSaidaApiService = tipoSaidaApiService;
    private readonly ITipoSaidaRepository _tipoSaidaRepository = tipoSaidaRepository;
    private readonly ILogRepository _logRepository = logRepository;

    /// <summary>
    /// Each row is stamped with the configured EmpresaId and LojaId 0. Id_SituacaoCadastro 1
    /// becomes status "A" and every other value becomes "E", while AdicionaVenda and GeraReceber
    /// are copied across.
    /// </summary>
    public async Task<List<TipoSaida>> BuscarTodos()
    {
        var tipoSaidas = new List<TipoSaida>();

        var res = await _tipoSaidaRepository.Buscar();
        foreach (var sr in res)
            tipoSaidas.Add(new TipoSaida
            {
                EmpresaId = Parameters.EmpresaId,
                LojaId = 0,
                Id = sr.Id,
                Status = sr.Id_SituacaoCadastro == 1 ? "A" : "E",
                Tipo = sr.Tipo,
                Descricao = sr.Descricao,
                AdicionaVenda = sr.AdicionaVenda,
                GeraReceber = sr.GeraReceber
            });

        return tipoSaidas;
    }

    /// <summary>
    /// Uses the same mapping as BuscarTodos, over the rows the repository returns for this id.
    /// </summary>
    public async Task<List<TipoSaida>> BuscarPor(int id)
    {
        var tipoSaidas = new List<TipoSaida>();

        var res = await _tipoSaidaRepository.BuscarPor(id);
        foreach (var sr in res)
            tipoSaidas.Add(new TipoSaida
            {
                EmpresaId = Parameters.EmpresaId,
                LojaId = 0,
                Id = sr.Id,
                Status = sr.Id_SituacaoCadastro == 1 ? "A" : "E",
                Tipo = sr.Tipo,
                Descricao = sr.Descricao,
                AdicionaVenda = sr.AdicionaVenda,
                GeraReceber = sr.GeraReceber
            });

        return tipoSaidas;
    }

    /// <summary>
    /// Returns true only when the batch is non-empty and the API accepts it. An empty batch makes
    /// no request and returns false. Errors are rethrown with just their message, which stops the
    /// remaining batches in Sincronizar.
    /// </summary>
    public async Task<bool> IncluirAlterar(List<TipoSaida> tipoSaidas)
    {
        try
        {
            if (tipoSaidas.Count > 0)
            {
                var response = await _tipoSaidaApiService.PostAsync(tipoSaidas);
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
    /// The delete goes to the remote API only; nothing is removed from the repository.
    /// </summary>
    public async Task<bool> Excluir(int id)
    {
        try
        {
            var response = await _tipoSaidaApiService.DeleteAsync(id);
            if (response.IsSuccess) return true;
            return false;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Exceptions do not reach the caller: they are reported at 95 percent and logged, and the
    /// finally block always sends Stop at 100.
    /// </summary>
    public async Task Sincronizar(HubConnection hubConnection, string forConnectionId)
    {
        try
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, "P", "Start", "Ok",
                $"Sincronização Tipo Saída iniciado às {DateTime.Now:HH:mm:ss}.");
            var serie = await BuscarTodos();

            if (serie.Count > 0)
            {
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 20, "P", "Sql", "Ok",
                    $"Tipo Saída: {serie.Count:D4} registro(s).");

                var index = 0;
                var pageSize = 1000; // tamanho do lote
                var totalRecords = serie.Count;
                // Example: 1500 records give (1500 + 1000) / 1000 = 2 batches, of 1000 and 500
                // rows.
                var pageCount = (totalRecords + pageSize) / pageSize; // número total de lotes

                for (var i = 0; i < pageCount; i++)
                {
                    var res = serie.Skip(index).Take(pageSize).ToList();

                    // When the API rejects a batch, btm is false and that batch sends no progress
                    // message, but the loop keeps going.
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
            // Logs routine id 302 with the exception message, so the error is stored in the log
            // repository as well as reported on the hub.
            await _logRepository.Incluir(addLog);
        }
        finally
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 100, "P", "Stop", "Ok",
                $"Sincronização Tipo Saída finalizado às {DateTime.Now:HH:mm:ss}.");
        }
    }
}

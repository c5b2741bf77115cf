/*
 * Reads entry types from the local repository, maps them to domain entities and sends them to the
 * remote API in pages of 1000, reporting each stage over a SignalR hub connection to one
 * connection id. Sincronizar drives the flow: BuscarTodos loads and maps, IncluirAlterar posts
 * each page, and the hub client receives progress 10 at start, 20 for the count and for each
 * successful page, 95 on error and 100 at the end. Errors are caught there and logged, not
 * rethrown.
 */
using Infrastructure.Services.ApiClient.Interface;
using Sync.AppServices.Interfaces;
using Sync.Master.DTOs;
using Sync.Master.Entities;
using Sync.Master.Infra.Data.Interfaces;
using Sync.Utils;
using Microsoft.AspNetCore.SignalR.Client;
using Entities = Pelrifen.Domain.Entities;

namespace Sync.AppServices.Services
{
    public class TipoEntradaAppService : AppServiceBase, ITipoEntradaAppService
    {
        private readonly IHubClientAppService _hubClientAppService;
        private readonly ITipoEntradaApiService _tipoEntradaApiService;
        private readonly ITipoEntradaRepository _tipoEntradaRepository;
        private readonly ILogRepository _logRepository;

        public TipoEntradaAppService(IHubClientAppService hubClientAppService,
            ITipoEntradaApiService tipoEntradaApiService,
            ITipoEntradaRepository tipoEntradaRepository,
            ILogRepository logRepository)
        {
            _hubClientAppService = hubClientAppService;
            _tipoEntradaApiService = tipoEntradaApiService;
            _tipoEntradaRepository = tipoEntradaRepository;
            _logRepository = logRepository;
        }

        /// <summary>
        /// Maps each repository row to an entity stamped with the shared Parameters.EmpresaId and
        /// LojaId 0. An Id_SituacaoCadastro of 1 becomes status "A" and any other value becomes
        /// "E"; the remaining fields are copied as they are.
        /// </summary>
        public async Task<List<Entities.TipoEntrada>> BuscarTodos()
        {
            var tipoEntradas = new List<Entities.TipoEntrada>();
            var tipoEntradaDtos = await _tipoEntradaRepository.Buscar();
            foreach (var g in tipoEntradaDtos)
            {
                tipoEntradas.Add(new Entities.TipoEntrada
                {
                    EmpresaId = Parameters.EmpresaId,
                    LojaId = 0,
                    Id = g.Id,
                    Status = g.Id_SituacaoCadastro == 1 ? "A" : "E",
                    Tipo = g.Tipo,
                    Descricao = g.Descricao,
                    ContabilizaPelrifen = g.ContabilizaPelrifen
                });
            }

            return tipoEntradas;
        }

        /// <summary>
        /// Uses the same mapping as BuscarTodos on the rows the repository returns for the given
        /// id; an id with no rows gives an empty list.
        /// </summary>
        public async Task<List<Entities.TipoEntrada>> BuscarPor(int id)
        {
            var tipoEntradas = new List<Entities.TipoEntrada>();
            var tipoEntradaDtos = await _tipoEntradaRepository.BuscarPor(id);
            foreach (var g in tipoEntradaDtos)
            {
                tipoEntradas.Add(new Entities.TipoEntrada
                {
                    EmpresaId = Parameters.EmpresaId,
                    LojaId = 0,
                    Id = g.Id,
                    Status = g.Id_SituacaoCadastro == 1 ? "A" : "E",
                    Tipo = g.Tipo,
                    Descricao = g.Descricao,
                    ContabilizaPelrifen = g.ContabilizaPelrifen
                });
            }

            return tipoEntradas;
        }

        /// <summary>
        /// Sends the whole list in one POST. An empty list returns false without a request, a
        /// non-success response returns false, and any exception is rethrown holding only its
        /// message.
        /// </summary>
        public async Task<bool> IncluirAlterar(List<Entities.TipoEntrada> tipoEntradas)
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
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public async Task<bool> Excluir(int id)
        {
            try
            {
                var response = await _tipoEntradaApiService.DeleteAsync(id);
                if (response.IsSuccess) return true;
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
                // Progress 10 goes out before loading; when there are no rows the method skips
                // straight to the 100 sent in finally.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, "P",
                    "Start", "Ok", $"Sincronização Tipo Entrada iniciado às {DateTime.Now:HH:mm:ss}.");

                var tipoEntradas = await BuscarTodos();
                if (tipoEntradas.Count > 0)
                {
                    await _hubClientAppService.HubProgressBar(hubConnection,
                        forConnectionId, 20, "P", "Sql", "Ok",
                        $"Tipo Entrada: {tipoEntradas.Count:D4} registro(s).");

                    var index = 0;
                    var pageSize = 1000;
                    var total = tipoEntradas.Count;
                    // Integer division rounds down, so adding pageSize before dividing covers a
                    // partial last page. For example, 2500 rows give (2500 + 1000) / 1000 = 3
                    // pages of 1000, 1000 and 500.
                    var pageCount = (total + pageSize) / pageSize;
                    for (var i = 0; i < pageCount; i++)
                    {
                        // Skip and Take slice the list at the running index, so the last page
                        // holds whatever remains.
                        var tipoEntrada = tipoEntradas.Skip(index).Take(pageSize).ToList();
                        var task = await IncluirAlterar(tipoEntrada);
                        index = index + pageSize;
                        // A page that returns false only suppresses its progress message; the loop
                        // moves on to the next page.
                        if (task)
                            await _hubClientAppService.HubProgressBar(hubConnection,
                                forConnectionId, 20, "P", "Task", "Ok",
                                $"Sincronizando...Total sincronizado {tipoEntradas.Count:n0} registro(s).");
                    }
                }
            }
            catch (Exception e)
            {
                // An exception from loading or posting abandons the remaining pages. It reports 95
                // with the message and writes a Log entry with Id_Rotina 302.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, "P",
                    "Task", "Erro", e.Message);
                await _logRepository.Incluir(new Log
                {
                    Id_Rotina = 302,
                    DataHora = DateTime.Now,
                    Descricao = e.Message
                });
            }
            finally
            {
                // Runs whether the run succeeded or failed, so the hub gets the closing 100 and
                // the finish time.
                await _hubClientAppService.HubProgressBar(hubConnection,
                    forConnectionId, 100, "P", "Stop", "Ok",
                    $"Sincronização Tipo Entrada finalizado às {DateTime.Now:HH:mm:ss}.");
            }
        }
    }
}

/*
 * Loads exit types from the local repository, converts them to domain entities and posts them to
 * the remote API in pages of 1000, sending progress over a SignalR hub connection to one
 * connection id. Sincronizar chains BuscarTodos and IncluirAlterar: it sends 10 at start, 20 with
 * the row count and again after each accepted page, 95 on failure and 100 in finally. Failures are
 * written to the log repository instead of being rethrown.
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
    public class TipoSaidaAppService : AppServiceBase, ITipoSaidaAppService
    {
        private readonly IHubClientAppService _hubClientAppService;
        private readonly ITipoSaidaApiService _tipoSaidaApiService;
        private readonly ITipoSaidaRepository _tipoSaidaRepository;
        private readonly ILogRepository _logRepository;

        public TipoSaidaAppService(IHubClientAppService hubClientAppService,
            ITipoSaidaApiService tipoSaidaApiService,
            ITipoSaidaRepository tipoSaidaRepository,
            ILogRepository logRepository)
        {
            _hubClientAppService = hubClientAppService;
            _tipoSaidaApiService = tipoSaidaApiService;
            _tipoSaidaRepository = tipoSaidaRepository;
            _logRepository = logRepository;
        }

        /// <summary>
        /// Each row becomes an entity with the shared Parameters.EmpresaId and LojaId 0. Status is
        /// "A" when Id_SituacaoCadastro is 1 and "E" otherwise; Tipo, Descricao, AdicionaVenda and
        /// GeraReceber are copied.
        /// </summary>
        public async Task<List<Entities.TipoSaida>> BuscarTodos()
        {
            var tipoSaidas = new List<Entities.TipoSaida>();
            var tipoSaidaDtos = await _tipoSaidaRepository.Buscar();
            foreach (var g in tipoSaidaDtos)
            {
                tipoSaidas.Add(new Entities.TipoSaida
                {
                    EmpresaId = Parameters.EmpresaId,
                    LojaId = 0,
                    Id = g.Id,
                    Status = g.Id_SituacaoCadastro == 1 ? "A" : "E",
                    Tipo = g.Tipo,
                    Descricao = g.Descricao,
                    AdicionaVenda = g.AdicionaVenda,
                    GeraReceber= g.GeraReceber
                });
            }

            return tipoSaidas;
        }

        /// <summary>
        /// Applies the BuscarTodos mapping to the rows found for the given id, giving an empty list
        /// when none match.
        /// </summary>
        public async Task<List<Entities.TipoSaida>> BuscarPor(int id)
        {
            var tipoSaidas = new List<Entities.TipoSaida>();
            var tipoSaidaDtos = await _tipoSaidaRepository.BuscarPor(id);
            foreach (var g in tipoSaidaDtos)
            {
                tipoSaidas.Add(new Entities.TipoSaida
                {
                    EmpresaId = Parameters.EmpresaId,
                    LojaId = 0,
                    Id = g.Id,
                    Status = g.Id_SituacaoCadastro == 1 ? "A" : "E",
                    Tipo = g.Tipo,
                    Descricao = g.Descricao,
                    AdicionaVenda = g.AdicionaVenda,
                    GeraReceber = g.GeraReceber
                });
            }

            return tipoSaidas;
        }

        /// <summary>
        /// Posts the list as one request. It returns false for an empty list, without calling the
        /// API, or for a response without IsSuccess, and rethrows exceptions with only their
        /// message.
        /// </summary>
        public async Task<bool> IncluirAlterar(List<Entities.TipoSaida> tipoSaidas)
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
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns the delete response's IsSuccess; exceptions are rethrown with only their
        /// message.
        /// </summary>
        public async Task<bool> Excluir(int id)
        {
            try
            {
                var response = await _tipoSaidaApiService.DeleteAsync(id);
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
                // The start message at 10 is sent before the repository is read, so it appears
                // even when no rows are found.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, "P",
                    "Start", "Ok", $"Sincronização Tipo Saída iniciado às {DateTime.Now:HH:mm:ss}.");

                var tipoSaidas = await BuscarTodos();
                if (tipoSaidas.Count > 0)
                {
                    await _hubClientAppService.HubProgressBar(hubConnection,
                        forConnectionId, 20, "P", "Sql", "Ok",
                        $"Tipo Saída: {tipoSaidas.Count:D4} registro(s).");

                    var index = 0;
                    var pageSize = 1000;
                    var total = tipoSaidas.Count;
                    // Adding pageSize before the integer division makes a trailing partial page
                    // count: 1500 rows give (1500 + 1000) / 1000 = 2 pages, of 1000 and 500.
                    var pageCount = (total + pageSize) / pageSize;
                    for (var i = 0; i < pageCount; i++)
                    {
                        // The index advances by pageSize after each page, so Skip moves through
                        // the list in order.
                        var tipoSaida = tipoSaidas.Skip(index).Take(pageSize).ToList();
                        var task = await IncluirAlterar(tipoSaida);
                        index = index + pageSize;
                        // A rejected page only omits its progress message and does not stop the
                        // loop.
                        if (task)
                            await _hubClientAppService.HubProgressBar(hubConnection,
                                forConnectionId, 20, "P", "Task", "Ok",
                                $"Sincronizando...Total sincronizado {tipoSaidas.Count:n0} registro(s).");
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the loop early, reports 95 with the error text and stores a
                // Log with Id_Rotina 302 and the current time.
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
                // The finally block sends the closing 100 and finish time after both success and
                // failure.
                await _hubClientAppService.HubProgressBar(hubConnection,
                    forConnectionId, 100, "P", "Stop", "Ok",
                    $"Sincronização Tipo Saída finalizado às {DateTime.Now:HH:mm:ss}.");
            }
        }
    }
}

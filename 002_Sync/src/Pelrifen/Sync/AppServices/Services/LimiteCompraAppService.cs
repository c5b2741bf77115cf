/*
 * Exports weekly purchase limits for the selected Mercadologico ids into the local order-limit
 * tables and reports each stage to a SignalR connection through the hub client service. Exportar
 * sends progress at 10, 20 and 30. It stops when a configuration already exists for the filter's
 * period; otherwise it fetches limits from the API and stores one header row plus one item row per
 * matching limit. Failures become an Erro step and a log row, and the finally block closes every
 * run with a 100 Stop message, including early returns and errors.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Master.Entities;
using Pelrifen.Sync.Master.Infra.Data.Repositories;
using Pelrifen.Sync.Master.Interfaces.Repositories;

namespace Pelrifen.Sync.AppServices.Services;

/// <summary>
/// Keeps no state of its own beyond the three injected services; the header and item repositories
/// are created inside Exportar on each call.
/// </summary>
public class LimiteCompraAppService : AppServiceBase, ILimiteCompraAppService
{
    private readonly IHubClientAppService _hubClientAppService;
    private readonly ILimiteCompraApiService _limiteCompraApiService;
    private readonly ILogRepository _logRepository;

    public LimiteCompraAppService(
        IHubClientAppService hubClientAppService,
        ILimiteCompraApiService limiteCompraApiService,
        ILogRepository logRepository)

    {
        _hubClientAppService = hubClientAppService;
        _limiteCompraApiService = limiteCompraApiService;
        _logRepository = logRepository;
    }

    /// <summary>
    /// hubConnection and forConnectionId only route the progress messages, and filter supplies the
    /// period and the Mercadologico ids to keep. Nothing is returned, so callers learn the outcome
    /// only from the hub messages and the log table.
    /// </summary>
    public async Task Exportar(HubConnection hubConnection, string forConnectionId, LimiteCompraExportarFilter filter)
    {
        try
        {
            PedidoLimiteSemanaMercadologico pedidoLimiteSemanaMercadologico = new PedidoLimiteSemanaMercadologico();
            List<PedidoLimiteSemanaMercadologicoItem> pedidoLimiteSemanaMercadologicoItem = new List<PedidoLimiteSemanaMercadologicoItem>();
            PedidoLimiteSemanaMercadologicoRepository pedidoLimiteSemanaMercadologicoRepository = new PedidoLimiteSemanaMercadologicoRepository();
            PedidoLimiteSemanaMercadologicoItemRepository pedidoLimiteSemanaMercadologicoItemRepository = new PedidoLimiteSemanaMercadologicoItemRepository();

            await _hubClientAppService.HubProgressBar(
                hubConnection,
                forConnectionId,
                10,
                "P",
                "Start",
                "Ok",
                $"Limite de Compra, exportar: iniciado às {DateTime.Now:HH:mm:ss}.");

            // The format prints only the day of DataInicial, followed by the full day/month/year
            // of DataFinal.
            await _hubClientAppService.HubProgressBar(
                            hubConnection,
                            forConnectionId,
                            20,
                            "P",
                            "Task",
                            "Ok",
                            $"Dia {filter.DataInicial:dd} a {filter.DataFinal:dd/MM/yyyy}.");

            // D4 pads the count to four digits, so 7 selected ids show as 0007; counts above 9999
            // print all their digits.
            await _hubClientAppService.HubProgressBar(
                                        hubConnection,
                                        forConnectionId,
                                        30,
                                        "P",
                                        "Task",
                                        "Ok",
                                        $"Mercadológico: {filter.MercadologicosId.Count:D4} registro(s).");

            // Duplicate guard: if the repository reports a configuration between DataInicial and
            // DataFinal, the run warns and stops before calling the API, so repeating a period
            // does not add a second header.
            if (await pedidoLimiteSemanaMercadologicoRepository.Existe(filter.DataInicial, filter.DataFinal))
            {
                await _hubClientAppService.HubProgressBar(
                                  hubConnection,
                                  forConnectionId,
                                  70,
                                  "P",
                                  "Task",
                                  "Aviso",
                                  $"Já existe uma configuração neste período.");
                // Returning inside try still runs the finally block, so the client receives the
                // Stop message right after this warning.
                return;
            }

            var responseLimiteCompra = await _limiteCompraApiService.GetExportarAsync(filter);
            // Only a successful response is written. A failed one falls to the else branch, which
            // reports "not found" at 80 and leaves the tables untouched.
            if (responseLimiteCompra.IsSuccess)
            {
                var monitoramentoLimiteCompra = responseLimiteCompra.Value;

                // The " dd" format has a leading space, so the day prints after an extra space.
                // Id_TipoOrcamentoCompra is fixed at 0 for these entries.
                pedidoLimiteSemanaMercadologico = new PedidoLimiteSemanaMercadologico
                {
                    Descricao = $"Pelrifen (Auto) - {filter.DataInicial: dd} à {filter.DataFinal: dd/MM/yyyy}",
                    DataInicio = filter.DataInicial,
                    DataTermino = filter.DataFinal,
                    Id_TipoOrcamentoCompra = 0,
                };

                if (pedidoLimiteSemanaMercadologico != null)
                {
                    // The header is inserted first because every item needs the id that Incluir
                    // returns.
                    var idPedidoLimiteSemanaMercadologico = await pedidoLimiteSemanaMercadologicoRepository.Incluir(pedidoLimiteSemanaMercadologico);
                    // Only limits whose MercadologicoId is in the filter are kept; if none match,
                    // IncluirTodos receives an empty list.
                    foreach (var item in monitoramentoLimiteCompra.Where(x => filter.MercadologicosId.Contains(x.MercadologicoId)))
                    {
                        // The ! and .Value reads throw InvalidOperationException when any of
                        // Mercadologico1 to Mercadologico5 is null. The catch below then reports
                        // and logs the error, and IncluirTodos is never reached.
                        pedidoLimiteSemanaMercadologicoItem.Add(
                        new PedidoLimiteSemanaMercadologicoItem
                        {
                            Id_PedidoLimiteSemanaMercadologico = idPedidoLimiteSemanaMercadologico,
                            Id_Loja = item.LojaId,
                            Mercadologico1 = item.Mercadologico1!.Value,
                            Valor = item.ValorLimiteIdeal,
                            Mercadologico2 = item.Mercadologico2!.Value,
                            Mercadologico3 = item.Mercadologico3!.Value,
                            Mercadologico4 = item.Mercadologico4!.Value,
                            Mercadologico5 = item.Mercadologico5!.Value,
                            Nivel = item.Nivel,
                        });
                    }

                    await pedidoLimiteSemanaMercadologicoItemRepository.IncluirTodos(pedidoLimiteSemanaMercadologicoItem);
                }

                await _hubClientAppService.HubProgressBar(
                                  hubConnection,
                                  forConnectionId,
                                  70,
                                  "P",
                                  "Task",
                                  "Ok",
                                  $"Limite de Compra exportado com sucesso.");
                return;
            }
            else
                await _hubClientAppService.HubProgressBar(
                                  hubConnection,
                                  forConnectionId,
                                  80,
                                  "P",
                                  "Task",
                                  "Aviso",
                                  $"Limite de Compra não localizado.");
        }
        catch (Exception ex)
        {
            // Any exception from the steps above lands here: the message goes to the client as an
            // Erro step at 90 and is stored as a log row under routine 304.
            await _hubClientAppService.HubProgressBar(
                              hubConnection,
                              forConnectionId,
                              90,
                              "P",
                              "Task",
                              "Erro",
                              $"{ex.Message}");

            await _logRepository.Incluir(new Log
            {
                Id_Rotina = 304,
                DataHora = DateTime.Now,
                Descricao = ex.Message,
            });
        }
        finally
        {
            // Runs after success, warning, early return and error alike, closing the progress bar
            // at 100.
            await _hubClientAppService.HubProgressBar(
                                  hubConnection,
                                  forConnectionId,
                                  100,
                                  "P",
                                  "Stop",
                                  "Ok",
                                  $"Limite de Compra, exportar: finalizado às {DateTime.Now:HH:mm:ss}.");
        }
    }
}

/*
 * Exports purchase-limit values fetched from a remote API into local weekly limit tables, with one
 * header row per period and one item row per matching entry. Exportar reports each stage through
 * IHubClientAppService.HubProgressBar and checks that no header exists for the filter's date
 * range. It then calls ILimiteCompraApiService, saves the header, and saves the items that carry
 * the header's id. Exceptions are reported on the hub and written to the log repository instead of
 * being rethrown, and a closing Stop message is sent in every case.
 */
using Infrastructure.Services.ApiClient.Interface;
using Microsoft.AspNetCore.SignalR.Client;
using Sync.AppServices.Interfaces;
using Pelrifen.Domain.Filters;
using Sync.Master.Entities;
using Sync.Master.Infra.Data.Interfaces;
using Sync.Master.Infra.Data.Repositories;

namespace Sync.AppServices.Services;

public class LimiteCompraAppService : AppServiceBase, ILimiteCompraAppService
{
    #region Propriedades

    private readonly IHubClientAppService _hubClientAppService;
    private readonly ILimiteCompraApiService _limiteCompraApiService;

    private readonly ILogRepository _logRepository;

    #endregion

    #region Construtores

    public LimiteCompraAppService(IHubClientAppService hubClientAppService, ILimiteCompraApiService limiteCompraApiService,
        ILogRepository logRepository)
    {
        _hubClientAppService = hubClientAppService;
        _limiteCompraApiService = limiteCompraApiService;
        _logRepository = logRepository;
    }

    #endregion

    #region Métodos assíncronos

    /// <summary>
    /// Completes without throwing on every path, so callers learn the outcome only from hub
    /// messages and the log. hubConnection and forConnectionId are passed unchanged to each
    /// progress call.
    /// </summary>
    public async Task Exportar(HubConnection? hubConnection, string? forConnectionId, LimiteCompraExportarFilter filter)
    {
        try
        {
            var pedidoLimiteSemanaMercadologico = new PedidoLimiteSemanaMercadologico();
            var pedidoLimiteSemanaMercadologicoItem = new List<PedidoLimiteSemanaMercadologicoItem>();
            // Both repositories are created here on each call rather than injected, so they cannot
            // be replaced through the constructor.
            var pedidoLimiteSemanaMercadologicoRepository = new PedidoLimiteSemanaMercadologicoRepository();
            var pedidoLimiteSemanaMercadologicoItemRepository = new PedidoLimiteSemanaMercadologicoItemRepository();

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, "P", "Start", "Ok",$"Limite de Compra, exportar: iniciado às {DateTime.Now:HH:mm:ss}.");
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 20, "P", "Task", "Ok", $"Dia {filter.DataInicial:dd} a {filter.DataFinal:dd/MM/yyyy}.");
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, "P", "Task", "Ok", $"Mercadológico: {filter.MercadologicosId.Count():D4} registro(s).");

            // An existing header for the same start and end dates stops the export. The return
            // still runs the finally block, so the Stop message follows the warning.
            if (await pedidoLimiteSemanaMercadologicoRepository.Existe(filter.DataInicial, filter.DataFinal))
            {
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 70, "P", "Task", "Aviso", "Já existe uma configuração neste período.");
                return;
            }

            // Only a successful response leads to writes. A failed one produces the warning in the
            // else branch and saves nothing.
            var response = await _limiteCompraApiService.GetExportarAsync(filter);

            if (response.IsSuccess)
            {
                var monitoramentoLimiteCompra = response.Value;
                pedidoLimiteSemanaMercadologico = new PedidoLimiteSemanaMercadologico
                {
                    Descricao = $"Pelrifen (Auto) - {filter.DataInicial: dd} à {filter.DataFinal: dd/MM/yyyy}",
                    DataInicio = filter.DataInicial,
                    DataTermino = filter.DataFinal,
                    Id_TipoOrcamentoCompra = 0
                };

                if (pedidoLimiteSemanaMercadologico != null)
                {
                    // The header is saved first because each item needs the id returned here. If
                    // saving the items fails, this header stays stored, and a later run for the
                    // same period then stops at the Existe check.
                    var id = await pedidoLimiteSemanaMercadologicoRepository.Incluir(pedidoLimiteSemanaMercadologico);

                    // Keeps only entries whose MercadologicoId appears in the filter list. For
                    // example, with filter ids 3 and 7, an entry for id 5 is skipped; an empty
                    // filter list yields no item rows.
                    var dados = monitoramentoLimiteCompra.Where(x => filter.MercadologicosId.Contains(x.MercadologicoId));

                    foreach (var iten in dados)
                    {
                        pedidoLimiteSemanaMercadologicoItem.Add(new PedidoLimiteSemanaMercadologicoItem
                        {
                            Id_PedidoLimiteSemanaMercadologico = id,
                            Id_Loja = iten.LojaId,
                            Mercadologico1 = iten.Mercadologico1.Value,
                            Valor = iten.ValorLimiteIdeal,
                            Mercadologico2 = iten.Mercadologico2.Value,
                            Mercadologico3 = iten.Mercadologico3.Value,
                            Mercadologico4 = iten.Mercadologico4.Value,
                            Mercadologico5 = iten.Mercadologico5.Value,
                            Nivel = iten.Nivel
                        });
                    }

                    // All collected items go to the repository in a single call after the loop.
                    await pedidoLimiteSemanaMercadologicoItemRepository.IncluirTodos(pedidoLimiteSemanaMercadologicoItem);
                }

                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 70, "P", "Task", "Ok", "Limite de Compra exportado com sucesso.");
            }
            else
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 80, "P", "Task", "Aviso", "Limite de Compra não localizado.");
        }
        catch (Exception ex)
        {
            // Errors are shown at progress 90 and logged under routine id 304, then swallowed.
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 90, "P", "Task", "Erro", ex.Message);

            await _logRepository.Incluir(new Log
            {
                Id_Rotina = 304,
                DataHora = DateTime.Now,
                Descricao = ex.Message
            });
        }
        finally
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 100, "P", "Stop", "Ok", $"Limite de Compra, exportar: finalizado às {DateTime.Now:HH:mm:ss}.");
        }
    }

    #endregion
}

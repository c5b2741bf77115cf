/*
 * Runs today's sales analyses for a set of stores on a given date, each method querying the sales
 * repository and reporting progress to a SignalR hub connection. The progress values 20 and 40,
 * then 60, 80 and a final 100, assume the caller runs VendaPdvPorLoja, VendaPdvPorMercadologico
 * and VendaPdvPorFinalizadora in that order. Only the first sends the Start message and only the
 * last sends Stop. Each method catches its own errors, reports them at 95 percent and returns an
 * empty list, so an empty result can mean either no sales or a failure.
 */
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Pelrifen.Sync.Utils;
using Microsoft.AspNetCore.SignalR.Client;

namespace Pelrifen.Sync.AppServices.Services;

public class VendaPdvHojeAppService(IVendaPdvRepository vendaPdvRepository,
                                    IHubClientAppService hubClientAppService) : AppServiceBase, IVendaPdvHojeAppService
{
    private readonly IVendaPdvRepository _vendaPdvRepository = vendaPdvRepository;
    private readonly IHubClientAppService _hubClientAppService = hubClientAppService;

    public async Task<List<VendaPdvHojeLojaOutputDTO>> VendaPdvPorLoja(HubConnection hubConnection, string forConnectionId, List<int> lojasId, List<int> mercadologicosId, DateTime data)
    {
        try
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 20, "P", "Start", "Ok",
                $"Análise iniciada às {DateTime.Now:HH:mm:ss}.");
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, "P", "Sql", "Ok",
              $"Análise: Venda por Loja + Hora ({DateTime.Now:mm:ss})");
            // The grouping level comes from Parameters.MercadologicoNivel, not from the caller.
            var res = await _vendaPdvRepository.BuscarHojeLojaPor(lojasId, mercadologicosId, Parameters.MercadologicoNivel, data);
            return res;
        }
        catch (Exception ex)
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, "P", "Task", "Erro", ex.Message);
            return [];
        }
    }

    public async Task<List<VendaPdvHojeMercadologicoOutputDTO>> VendaPdvPorMercadologico(HubConnection hubConnection, string forConnectionId, List<int> lojasId, List<int> mercadologicosId, DateTime data)
    {
        try
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 60, "P", "Sql", "Ok",
                $"Análise: Venda por Mercadológico ({DateTime.Now:mm:ss})");
            // Uses the same store and mercadológico filters and the same configured level as the
            // store analysis, grouped by mercadológico instead.
            var res = await _vendaPdvRepository.BuscarHojeMercadologicoPor(lojasId, mercadologicosId, Parameters.MercadologicoNivel, data);
            return res;
        }
        catch (Exception ex)
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, "P", "Task", "Erro", ex.Message);
            return [];
        }
    }

    /// <summary>
    /// Takes no mercadológico filter, unlike the other two analyses.
    /// </summary>
    public async Task<List<VendaPdvHojeFinalizadoraOutputDTO>> VendaPdvPorFinalizadora(HubConnection hubConnection, string forConnectionId, List<int> lojasId, DateTime data)
    {
        try
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 80, "P", "Sql", "Ok",
              $"Análise: PDV Finalizadora ({DateTime.Now:mm:ss})");
            var res = await _vendaPdvRepository.BuscarHojeFinalizadoraPor(lojasId, data);
            return res;
        }
        catch (Exception ex)
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, "P", "Task", "Erro", ex.Message);
            return [];
        }
        finally
        {
            // Runs even after an error, so the Stop message at 100 follows the 95 percent error
            // report.
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 100, "P", "Stop", "Ok",
                $"Análise finalizada às {DateTime.Now:HH:mm:ss}.");
        }
    }
}

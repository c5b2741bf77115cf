/*
 * Runs a same-day sales analysis as three queries, VendaPdvPorLoja, VendaPdvPorMercadologico and
 * VendaPdvPorFinalizadora, each delegated to the sales repository while progress goes to one
 * SignalR connection id. Progress climbs to 20 and 40 in the first method, 60 in the second and 80
 * in the third. Only the third sends the closing 100, so the bar completes only when
 * VendaPdvPorFinalizadora runs.
 */
using Sync.AppServices.Interfaces;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Interfaces;
using Sync.Utils;
using Microsoft.AspNetCore.SignalR.Client;

namespace Sync.AppServices.Services
{
    public class VendaPdvHojeAppService : AppServiceBase, IVendaPdvHojeAppService
    {
        private readonly IVendaPdvRepository _vendaPdvRepository;
        private readonly IHubClientAppService _hubClientAppService;

        public VendaPdvHojeAppService(IVendaPdvRepository vendaPdvRepository,
            IHubClientAppService hubClientAppService)
        {
            _vendaPdvRepository = vendaPdvRepository;
            _hubClientAppService = hubClientAppService;
        }

        /// <summary>
        /// Sends the start message and the query step before querying. The level passed to the
        /// repository comes from the shared Parameters.MercadologicoNivel, not from the caller.
        /// </summary>
        public async Task<List<VendaPdvHojeLojaOutputDTO>> VendaPdvPorLoja(HubConnection hubConnection,
            string forConnectionId, List<int> lojasId, List<int> mercadologicosId, DateTime data)
        {
            try
            {
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 20, "P",
                    "Start", "Ok", $"Análise iniciada às {DateTime.Now:HH:mm:ss}.");
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, "P",
                    "Sql", "Ok",
                    $"Análise: Venda por Loja + Hora ({DateTime.Now:mm:ss})");
                return await _vendaPdvRepository.BuscarHojeLojaPor(lojasId, mercadologicosId,
                    Parameters.MercadologicoNivel, data);
            }
            catch (Exception e)
            {
                // On any failure the error is shown at 95 and an empty list is returned, so
                // callers cannot tell a failure from an empty result by the list alone.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, "P",
                "Task", "Erro", e.Message);
                return new List<VendaPdvHojeLojaOutputDTO>();
            }
        }

        public async Task<List<VendaPdvHojeMercadologicoOutputDTO>> VendaPdvPorMercadologico(HubConnection hubConnection,
            string forConnectionId, List<int> lojasId, List<int> mercadologicosId, DateTime data)
        {
            try
            {
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 60, "P",
                    "Sql", "Ok", 
                    $"Análise: Venda por Mercadológico ({DateTime.Now:mm:ss})");
                return await _vendaPdvRepository.BuscarHojeMercadologicoPor(lojasId, mercadologicosId, 
                    Parameters.MercadologicoNivel, data);
            }
            catch (Exception e)
            {
                // Handles failure the same way: 95 with the message, and an empty list instead of
                // an exception.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, "P",
                "Task", "Erro", e.Message);
                return new List<VendaPdvHojeMercadologicoOutputDTO>();
            }
        }

        public async Task<List<VendaPdvHojeFinalizadoraOutputDTO>> VendaPdvPorFinalizadora(HubConnection hubConnection,
            string forConnectionId, List<int> lojasId, DateTime data)
        {
            try
            {
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 80, "P",
                    "Sql", "Ok",
                    $"Análise: PDV Finalizadora ({DateTime.Now:mm:ss})");
                // No mercadologico filter or level is passed here; only the store ids and the date
                // narrow this query.
                return await _vendaPdvRepository.BuscarHojeFinalizadoraPor(lojasId, data);
            }
            catch (Exception e)
            {
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, "P",
                "Task", "Erro", e.Message);
                return new List<VendaPdvHojeFinalizadoraOutputDTO>();
            }
            finally
            {
                // Sends 100 and the finish time after both success and failure, so the stop
                // message follows even an error reported at 95.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 100, "P",
                "Stop", "Ok", $"Análise finalizada às {DateTime.Now:HH:mm:ss}.");
            }
        }
    }
}

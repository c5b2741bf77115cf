/*
 * Contract for point-of-sale sales figures on one date, grouped three ways, with each call
 * reporting to one client through a hub connection.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Sync.Master.DTOs;

namespace Sync.AppServices.Interfaces;

public interface IVendaPdvHojeAppService
{
    Task<List<VendaPdvHojeLojaOutputDTO>> VendaPdvPorLoja(HubConnection hubConnection, string forConnectionId, List<int> lojasId, List<int> mercadologicosId, DateTime data);
    Task<List<VendaPdvHojeMercadologicoOutputDTO>> VendaPdvPorMercadologico(HubConnection hubConnection, string forConnectionId, List<int> lojasId, List<int> mercadologicosId, DateTime data);
    /// <summary>
    /// Unlike the other two groupings, this one takes no Mercadologico id filter.
    /// </summary>
    Task<List<VendaPdvHojeFinalizadoraOutputDTO>> VendaPdvPorFinalizadora(HubConnection hubConnection, string forConnectionId, List<int> lojasId, DateTime data);
}

/*
 * Contract for VendaPdv queries on one date, returning results per loja, per mercadologico or per
 * finalizadora. Each query takes an optional hub connection and target connection id, and returns
 * a nullable list.
 */
using Pelrifen.Sync.Master.DTOs;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IVendaPdvHojeAppService
{
    Task<List<VendaPdvHojeLojaOutputDTO>?> VendaPdvPorLoja(HubConnection? hubConnection, string? forConnectionId, List<int> lojasId, List<int> mercadologicosId, DateTime data);
    Task<List<VendaPdvHojeMercadologicoOutputDTO>?> VendaPdvPorMercadologico(HubConnection? hubConnection, string? forConnectionId, List<int> lojasId, List<int> mercadologicosId, DateTime data);
    /// <summary>
    /// Unlike the other two queries, this one takes no mercadologico ids and filters by store only.
    /// </summary>
    Task<List<VendaPdvHojeFinalizadoraOutputDTO>?> VendaPdvPorFinalizadora(HubConnection? hubConnection, string? forConnectionId, List<int> lojasId, DateTime data);
}

/*
 * Contract for a filter-driven export that reports to one client through a hub connection.
 */
using Pelrifen.Domain.Filters;
using Microsoft.AspNetCore.SignalR.Client;

namespace Sync.AppServices.Interfaces;

public interface ILimiteCompraAppService
{
    Task Exportar(HubConnection hubConnection, string forConnectionId, LimiteCompraExportarFilter filter);
}

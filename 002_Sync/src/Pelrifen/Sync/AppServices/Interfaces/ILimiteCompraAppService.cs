/*
 * Contract for exporting LimiteCompra data selected by a filter, given an optional hub connection
 * and target connection id.
 */
using Pelrifen.Domain.Filters;
using Microsoft.AspNetCore.SignalR.Client;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface ILimiteCompraAppService
{
    Task Exportar(HubConnection? hubConnection, string? forConnectionId, LimiteCompraExportarFilter filter);
}

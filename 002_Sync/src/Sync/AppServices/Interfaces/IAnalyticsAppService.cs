/*
 * Contract for building an analytics report from a hub filter, given the hub connection and the id
 * of the target client connection.
 */
using Pelrifen.Domain.Dtos.Analytics;
using Pelrifen.Domain.Filters;
using Microsoft.AspNetCore.SignalR.Client;

namespace Sync.AppServices.Interfaces;

public interface IAnalyticsAppService
{
    Task<AnalyticsDTO> GetReports(HubConnection hubConnection, string forConnectionId, AnalyticsHubFilter filter);
}

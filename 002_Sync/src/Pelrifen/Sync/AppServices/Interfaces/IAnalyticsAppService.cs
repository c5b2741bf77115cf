/*
 * Contract for building analytics reports from a hub filter, given an optional hub connection and
 * target connection id.
 */
using Pelrifen.Domain.Dtos.Analytics;
using Pelrifen.Domain.Filters;
using Microsoft.AspNetCore.SignalR.Client;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IAnalyticsAppService
{
    Task<AnalyticsDTO> GetReports(HubConnection? hubConnection, string? forConnectionId, AnalyticsHubFilter filter);
}

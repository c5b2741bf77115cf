/*
 * Contract for building a controller report from a hub filter, given the hub connection and the id
 * of the target client connection.
 */
using Pelrifen.Domain.Dtos.Controller;
using Pelrifen.Domain.Filters;
using Microsoft.AspNetCore.SignalR.Client;

namespace Sync.AppServices.Interfaces;

public interface IControllerAppService
{
    Task<ControllerDTO> GetReports(HubConnection hubConnection, string forConnectionId, ControllerHubFilter filter);
}

/*
 * Contract for pushing a progress value and several status text fields over an optional hub
 * connection, addressed to an optional connection id.
 */
using Pelrifen.Domain.Models.Hub;
using Microsoft.AspNetCore.SignalR.Client;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IHubClientAppService
{
    Task HubProgressBar(HubConnection? hubConnection, string? forConnectionId, int value, string? origem, string? acao, string? ocorrencia, string? mensagem);
}

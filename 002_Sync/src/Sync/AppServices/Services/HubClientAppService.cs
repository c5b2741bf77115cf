/*
 * Sends a progress update for one client through a SignalR hub connection by invoking the hub
 * method ReturnClientProgress; a null or empty target connection id sends nothing.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Sync.AppServices.Interfaces;

namespace Sync.AppServices.Services;

public class HubClientAppService : AppServiceBase, IHubClientAppService
{
    public async Task HubProgressBar(HubConnection hubConnection,
        string forConnectionId, int value, string origem, string acao, string ocorrencia, string mensagem)
    {
        try
        {
            // Envia a mensagem para o cliente conectado
            if (string.IsNullOrEmpty(forConnectionId) == false)
                await hubConnection.InvokeAsync("ReturnClientProgress", forConnectionId, value, origem, acao, ocorrencia, mensagem);
        }
        catch (Exception e)
        {
            // Errors are rethrown with the method name prepended to the message.
            throw new Exception($"HubProgressBar: {e.Message}");
        }
    }
}

using Microsoft.AspNetCore.SignalR.Client;

namespace Sync.AppServices.Interfaces;

/// <summary>
/// Sends progress bar updates to one hub client.
/// </summary>
public interface IHubClientAppService
{
    /// <summary>
    /// Método para encaminhar dados da progressbar para ser exibício no hub-cliente
    /// </summary>
    /// <returns></returns>
    Task HubProgressBar(HubConnection hubConnection, string forConnectionId, int value, string origem, string acao, string ocorrencia, string mensagem);
}

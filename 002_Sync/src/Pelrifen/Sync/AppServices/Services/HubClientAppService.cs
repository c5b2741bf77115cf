/*
 * Forwards a progress update over a caller-supplied SignalR connection to the hub method
 * ReturnClientProgress, addressed to one connection id.
 */
using Microsoft.AspNetCore.SignalR.Client;

using Pelrifen.Sync.AppServices.Interfaces;

namespace Pelrifen.Sync.AppServices.Services
{
	public class HubClientAppService : AppServiceBase, IHubClientAppService
	{
		public async Task HubProgressBar(HubConnection hubConnection, string forConnectionId, int value, string origem, string acao, string ocorrencia, string mensagem)
		{
			try
			{
				// With a null or empty target id nothing is sent and the method completes
				// normally.
				if (!string.IsNullOrEmpty(forConnectionId))
					await hubConnection.InvokeAsync("ReturnClientProgress", forConnectionId, value, origem, acao, ocorrencia, mensagem);
			}
			catch (Exception e)
			{
				throw new Exception($"HubProgressBar: {e.Message}");
			}
		}
	}
}

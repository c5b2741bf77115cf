/*
 * Contract for a monitoring sync over stores and a period that reports to one hub client, plus
 * separate per-store commercial and financial operations. Two flags, named after those same two
 * kinds, are passed to Sincronizar.
 */
using Microsoft.AspNetCore.SignalR.Client;

namespace Sync.AppServices.Interfaces;

public interface IMonitoramentoAppService
{
    Task Sincronizar(HubConnection hubConnection, string forConnectionId, List<int> lojasId, DateTime periodo, bool sincronizarComercial, bool sincronizarFinanceiro);
    Task DadosComerciais(int lojaId, long referenciaId, int idTipoTransacao);
    Task DadosFinanceiros(int lojaId);
}

/*
 * Contract for an import run over a list of stores and a period that reports to one client through
 * a hub connection. Boolean flags select what is deleted and which data sets are imported.
 */
using Microsoft.AspNetCore.SignalR.Client;

namespace Sync.AppServices.Interfaces;

public interface IEntradaDadoAppService
{
    Task Importar(
        HubConnection _hubConnection,
        string forConnectionId,
        List<int> lojasId,
        DateTime periodo,
        bool excluirDadoImportado,
        bool excluirDadoPlanilha,
        bool naoExcluirDadoDigitado,
        bool importarGerencial,
        bool importarFinanceiro
    );
}

/*
 * Contract for importing data for the given store ids and period. Boolean flags select which
 * existing data is deleted first and whether the gerencial and financeiro parts are imported.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IEntradaDadoAppService
{
    Task Importar(HubConnection? _hubConnection, string? forConnectionId, List<int>? lojasId, DateTime periodo, bool excluirDadoImportado, bool excluirDadoPlanilha, bool naoExcluirDadoDigitado, bool importarGerencial, bool importarFinanceiro);
}

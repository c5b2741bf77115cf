/*
 * Contract for monitoring work. Sincronizar runs over a list of stores and a period, and flags
 * choose whether the comercial and financeiro parts run. DadosComerciais and DadosFinanceiros each
 * work on a single store.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Models;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IMonitoramentoAppService
{
    Task Sincronizar(HubConnection? hubConnection, string? forConnectionId, List<int> lojasId, DateTime periodo, bool sincronizarComercial, bool sincronizarFinanceiro);

    /// <summary>
    /// Besides the store, this takes a 64-bit reference id and a transaction type id.
    /// </summary>
    Task DadosComerciais(int lojaId, Int64 referenciaId, int idTipoTransacao);

    Task DadosFinanceiros(int lojaId);
}

/*
 * Contract for Orcamento work in three steps. PreCalculo takes one store and period, Calcular
 * takes lists of stores and mercadologico ids, and Exportar takes a list of stores and a period.
 * Each step takes an optional hub connection and target connection id.
 */
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Dtos;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IOrcamentoAppService
{
    Task<OrcamentoPreCalculoDTO?> PreCalculo(HubConnection? hubConnection, string? forConnectionId, int lojasId, DateTime periodo);
    /// <summary>
    /// Boolean flags switch the perda, quebra, consumo and participacaoVendaAnual parts on or off.
    /// The two media values are passed as plain integers.
    /// </summary>
    Task Calcular(HubConnection? hubConnection, string? forConnectionId, List<int> lojasId, List<int> mercadologicosId, DateTime periodo, bool calcularPerda, bool calcularQuebra, bool calcularConsumo, bool participacaoVendaAnual, int mediaComercial, int mediaFinanceiro);
    Task Exportar(HubConnection? hubConnection, string? forConnectionId, List<int> lojasId, DateTime periodo, bool excluirDadoExistente);
}

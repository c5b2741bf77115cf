/*
 * Contract for Orcamento work in three operations, each reporting to one client through a hub
 * connection: a pre-calculation, a calculation over stores and Mercadologico ids with flags and
 * two averaging parameters, and an export that can delete existing data.
 */
using Pelrifen.Domain.Dtos;
using Microsoft.AspNetCore.SignalR.Client;

namespace Sync.AppServices.Interfaces;

public interface IOrcamentoAppService
{
    /// <summary>
    /// lojasId is a single int here, unlike the store lists taken by Calcular and Exportar.
    /// </summary>
    Task<OrcamentoPreCalculoDTO> PreCalculo
    (
        HubConnection hubConnection,
        string forConnectionId,
        int lojasId,
        DateTime periodo
    );

    Task Calcular
    (
        HubConnection hubConnection,
        string forConnectionId,
        List<int> lojasId,
        List<int> mercadologicosId,
        DateTime periodo,
        bool calcularPerda,
        bool calcularQuebra,
        bool calcularConsumo,
        bool participacaoVendaAnual,
        int mediaComercial,
        int mediaFinanceiro
    );

    Task Exportar
    (
        HubConnection hubConnection,
        string forConnectionId,
        List<int> lojasId,
        DateTime periodo,
        bool excluirDadoExistente
    );
}

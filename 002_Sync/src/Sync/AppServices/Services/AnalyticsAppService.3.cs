/*
 * Builds a store analytics dashboard in eight sequential stages: sales, sales dashboard, profit,
 * merchandising, purchasing, suppliers, stock losses and offers. Each stage restarts a timer,
 * sends an in-progress notice to one SignalR client, loads data through the analytics repository
 * and passes it to a helper that compiles one dashboard section. The shared AnalyticsDTO collects
 * the raw repository results. Later stages read it, and some stages reload its note-cost fields.
 * The stage order matters because the supplier stage reads the purchasing result and the offer
 * stage reads the merchandising product list. A final notification delivers the assembled
 * dashboard with a completion status, and the raw AnalyticsDTO is returned.
 */
using System.Collections.ObjectModel;
using Pelrifen.Infrastructure.Enums;
using Pelrifen.Infrastructure.Extensions;
using Pelrifen.Infrastructure.Utils;
using Pelrifen.Domain.Dtos.Analytics;
using Microsoft.AspNetCore.SignalR.Client;
using Sync.AppServices.Interfaces;
using Sync.Master.DTOs.Analytics;

namespace Sync.AppServices.Services;

public partial class AnalyticsAppService : AppServiceBase, IAnalyticsAppService
{
    /// <summary>
    /// Every repository call receives the same filter. Every notification is sent through
    /// hubConnection and addressed to forConnectionId, so only that client sees the progress. The
    /// dashboard itself reaches the caller only through the final hub message, not through the
    /// return value.
    /// </summary>
    public async Task<AnalyticsDTO> GetAnalytics(Domain.Filters.AnalyticsHubFilter filter, HubConnection hubConnection, string forConnectionId)
    {
        // The same timer instance is reused for each stage. It is restarted at the top of each
        // region and handed to SendAnalyticsProgress at the end of that region.
        var processingTime = new ProcessingTimeUtil();

        var analyticsDTO = new AnalyticsDTO();

        // DashboardVendaDTO and DashboardLucroDTO are set on this object during their own stages.
        // The remaining sections are attached only at the end, once every stage has finished.
        var dashboardLojaDTO = new DashboardLojaDTO();

        #region Dashboard loja

        processingTime.Start();
        await hubConnection.SendProcessandoNotification(forConnectionId, "Obtendo informações sobre vendas", GetAnalyticsProgressType.EmProcessamento);

        // The consolidated sales, returns, coupon and note-cost figures loaded here feed
        // DashboardVendaHelper in the next stage, so they must be loaded first.
        analyticsDTO.VendaCustoSaidaEntradaDTO = await _repository.AnalyticsRepository.GetVendaCustoSaidaEntradaAsync(filter);
        analyticsDTO.VendaDevolucaoConsolidadaDTO = await _repository.AnalyticsRepository.GetVendaDevolucaoConsolidadaAsync(filter);
        analyticsDTO.VendaCupomConsolidadaDTO = await _repository.AnalyticsRepository.GetVendaCupomConsolidadaAsync(filter);

        analyticsDTO.NotaEntradaCustoDTO = await _repository.AnalyticsRepository.GetNotaEntradaCustoDTOAsync(filter);
        analyticsDTO.NotaSaidaCustoDTO = await _repository.AnalyticsRepository.GetNotaSaidaCustoAsync(filter);

        // The stage index rises from 1 to 8 across the regions, while the second argument stays 21
        // in every call.
        await SendAnalyticsProgress(hubConnection, forConnectionId, processingTime, 1, 21);

        #endregion

        #region Dashboard Vendas

        processingTime.Start();
        await hubConnection.SendProcessandoNotification(forConnectionId, "Obtendo informações sobre vendas", GetAnalyticsProgressType.EmProcessamento);

        // This is a pure compilation step with no repository access. It works only from the
        // AnalyticsDTO fields loaded in the previous stage.
        dashboardLojaDTO.DashboardVendaDTO = DashboardVendaHelper.CompilarDados(analyticsDTO);

        await SendAnalyticsProgress(hubConnection, forConnectionId, processingTime, 2, 21);

        #endregion

        #region Dashboard Lucro

        processingTime.Start();
        await hubConnection.SendProcessandoNotification(forConnectionId, "Obtendo informações sobre lucro", GetAnalyticsProgressType.EmProcessamento);

        analyticsDTO.EstoquePerdaDTO = await _repository.AnalyticsRepository.GetEstoquePerdaAsync(filter);
        analyticsDTO.EstoqueQuebraDTO = await _repository.AnalyticsRepository.GetEstoqueQuebraAsync(filter);

        analyticsDTO.EstoqueConsumoDTO = await _repository.AnalyticsRepository.GetEstoqueConsumoAsync(filter);

        // Passing true to GetVendaAsync requests the cost-bearing sales figures.
        // ExisteVendaSemCusto then decides whether the extra detail queries below run.
        analyticsDTO.VendaCustoDTO = await _repository.AnalyticsRepository.GetVendaAsync(filter, true);

        // These queries run only when some sale lacks a cost. In that case the detailed returns
        // and coupons are loaded, and the note-cost fields are replaced by the other entry/exit
        // query pair. Otherwise VendaDevolucaoDTO and VendaCupomDTO keep whatever value
        // AnalyticsDTO starts with.
        if (analyticsDTO.VendaCustoDTO.ExisteVendaSemCusto())
        {
            analyticsDTO.VendaDevolucaoDTO = await _repository.AnalyticsRepository.GetVendaDevolucaoAsync(filter);
            analyticsDTO.VendaCupomDTO = await _repository.AnalyticsRepository.GetVendaCupomAsync(filter);

            analyticsDTO.NotaEntradaCustoDTO = await _repository.AnalyticsRepository.GetNotaEntradaCustoAsync(filter);
            analyticsDTO.NotaSaidaCustoDTO = await _repository.AnalyticsRepository.GetNotaSaidaCustoDTOAsync(filter);
        }

        // The profit helper reads the loss, breakage, consumption and sales fields loaded in this
        // stage, along with anything the branch above replaced.
        dashboardLojaDTO.DashboardLucroDTO = DashboardLucroHelper.CompilarDados(analyticsDTO);

        await SendAnalyticsProgress(hubConnection, forConnectionId, processingTime, 3, 21);

        #endregion

        #region Dashboard Mercadologico

        processingTime.Start();
        await hubConnection.SendProcessandoNotification(forConnectionId, "Obtendo informações sobre mercadologico", GetAnalyticsProgressType.EmProcessamento);

        var dashboardMercadologicoDTO = new DashboardMercadologicoDTO();

        dashboardMercadologicoDTO.ListaProdutoDTO = await _repository.AnalyticsRepository.GetListaProdutoAsync(filter)
                                                                    .ToCollectionAsync();

        dashboardMercadologicoDTO.ListaCompraFornecedorDTO = await _repository.AnalyticsRepository.GetListaCompraFornecedorAsync(filter)
                                                                    .ToCollectionAsync();

        // The note-cost fields are reloaded with the same queries as stage one. This overwrites
        // any values set inside the missing-cost branch before the product helper reads them.
        analyticsDTO.NotaEntradaCustoDTO = await _repository.AnalyticsRepository.GetNotaEntradaCustoDTOAsync(filter);
        analyticsDTO.NotaSaidaCustoDTO = await _repository.AnalyticsRepository.GetNotaSaidaCustoAsync(filter);

        var estoqueDTO = await _repository.AnalyticsRepository.GetEstoqueAsync(filter);

        // The helper receives the product and supplier-purchase lists already stored on
        // dashboardMercadologicoDTO. Its result later decides the final status through each item's
        // AtualizaEstoque flag.
        dashboardMercadologicoDTO.DashboardProdutoDTO = await DashboardProdutoHelper.CompilarDadosAsync(dashboardMercadologicoDTO, analyticsDTO, estoqueDTO, filter);

        await SendAnalyticsProgress(hubConnection, forConnectionId, processingTime, 4, 21);

        #endregion

        #region Dashboard Compra

        processingTime.Start();
        await hubConnection.SendProcessandoNotification(forConnectionId, "Obtendo informações sobre compra", GetAnalyticsProgressType.EmProcessamento);

        var DashboardCompraDTO = new DashboardCompraDTO();

        // Note costs and stock are fetched again at the start of this stage, so the purchasing
        // helper sees fresh values rather than those left by the merchandising stage.
        analyticsDTO.NotaEntradaCustoDTO = await _repository.AnalyticsRepository.GetNotaEntradaCustoDTOAsync(filter);
        analyticsDTO.NotaSaidaCustoDTO = await _repository.AnalyticsRepository.GetNotaSaidaCustoAsync(filter);

        DashboardCompraDTO.QuantidadeEstoque = await _repository.AnalyticsRepository.GetQuantidadeEstoqueAsync(filter);
        estoqueDTO = await _repository.AnalyticsRepository.GetEstoqueAsync(filter);

        DashboardCompraDTO.DashboardCompraItemDTO = await _repository.AnalyticsRepository.GetListaCompraItemAsync(filter)
                                                                     .ToCollectionAsync();

        // The item list loaded just above is replaced by the helper's output. The helper reads
        // that list, along with QuantidadeEstoque, from DashboardCompraDTO before the assignment
        // overwrites it.
        DashboardCompraDTO.DashboardCompraItemDTO = DashboardCompraHelper.CompilarDados(analyticsDTO, DashboardCompraDTO, estoqueDTO);

        DashboardCompraDTO.NotaEntradaFornecedorSintetico = await _repository.AnalyticsRepository.GetNotaEntradaFornecedorAsync(filter);

        await SendAnalyticsProgress(hubConnection, forConnectionId, processingTime, 5, 21);

        #endregion

        #region Dashboard Fornecedor

        processingTime.Start();
        await hubConnection.SendProcessandoNotification(forConnectionId, "Obtendo informações sobre fornecedor", GetAnalyticsProgressType.EmProcessamento);

        var dashboardFornecedorDTO = new DashboardFornecedorDTO();

        // The supplier items are derived from the purchasing dashboard, so the purchasing stage,
        // including NotaEntradaFornecedorSintetico, must complete before this line.
        dashboardFornecedorDTO.DashboardFornecedorItemDTO = DashboardFornecedorHelper.CompilarDados(DashboardCompraDTO);

        var pedidoCompraTipoAtendidoDTO = await _repository.AnalyticsRepository.GetPedidoCompraTipoAtendidoAsync(filter);
        var receberVerbaFornecedorDTO = await _repository.AnalyticsRepository.GetReceberVerbaFornecedorAsync(filter);

        estoqueDTO = await _repository.AnalyticsRepository.GetEstoqueAsync(filter);

        var tempoEntregaFornecedorDTO = await _repository.AnalyticsRepository.GetTempoEntregaFornecedorAsync(filter)
                                                    .ToCollectionAsync();

        var prazoMedioPagamentoFornecedorDTO = await _repository.AnalyticsRepository.GetPrazoMedioPagamentoFornecedorAsync(filter)
                                                    .ToCollectionAsync();

        // The helper returns a supplier dashboard that replaces the local instance. Any state it
        // needs from the one built above must therefore be carried through the helper.
        dashboardFornecedorDTO = await DashboardFornecedorHelper.CompilarDadosAsync(dashboardFornecedorDTO,
                                                                              analyticsDTO,
                                                                              estoqueDTO,
                                                                              tempoEntregaFornecedorDTO,
                                                                              prazoMedioPagamentoFornecedorDTO,
                                                                              pedidoCompraTipoAtendidoDTO,
                                                                              receberVerbaFornecedorDTO,
                                                                              filter);

        await SendAnalyticsProgress(hubConnection, forConnectionId, processingTime, 6, 21);

        #endregion

        #region Dashboard Estoque

        processingTime.Start();
        await hubConnection.SendProcessandoNotification(forConnectionId, "Obtendo informações sobre estoque", GetAnalyticsProgressType.EmProcessamento);

        DashboardEstoquePerdaDTO dashboardEstoquePerdaDTO = new DashboardEstoquePerdaDTO();
        Collection<EstoquePerdaTipoMotivoDTO> estoquePerdaTipoMotivoDTO = await _repository.AnalyticsRepository.GetEstoquePerdaTipoMotivoAsync(filter);
        Collection<EstoqueQuebraTipoMotivoDTO> estoqueQuebraTipoMotivoDTO = await _repository.AnalyticsRepository.GetEstoqueQuebraTipoMotivoAsync(filter);
        Collection<EstoqueConsumoTipoMotivoDTO> estoqueConsumoTipoMotivoDTO = await _repository.AnalyticsRepository.GetEstoqueConsumoTipoMotivoAsync(filter);

        dashboardEstoquePerdaDTO.EstoquePerdaGrupoDTO = await _repository.AnalyticsRepository.GetEstoquePerdaGrupoAsync(filter);
        // Each loss, breakage and consumption helper combines the per-motive collection loaded
        // here with the totals stored on AnalyticsDTO during the profit stage.
        dashboardEstoquePerdaDTO.EstoquePerdaTipoMotivoDTO = DashboardEstoquePerdaHelper.CompilarDados(analyticsDTO, estoquePerdaTipoMotivoDTO);

        dashboardEstoquePerdaDTO.EstoqueQuebraGrupoDTO = await _repository.AnalyticsRepository.GetEstoqueQuebraGrupoAsync(filter);
        dashboardEstoquePerdaDTO.EstoqueQuebraTipoMotivoDTO = DashboardEstoqueQuebraHelper.CompilarDados(analyticsDTO, estoqueQuebraTipoMotivoDTO);

        dashboardEstoquePerdaDTO.EstoqueConsumoGrupoDTO = await _repository.AnalyticsRepository.GetEstoqueConsumoGrupoAsync(filter);
        dashboardEstoquePerdaDTO.EstoqueConsumoTipoMotivoDTO = DashboardEstoqueConsumoHelper.CompilarDados(analyticsDTO, estoqueConsumoTipoMotivoDTO);

        await SendAnalyticsProgress(hubConnection, forConnectionId, processingTime, 7, 21);

        #endregion

        #region Dashboard Oferta

        processingTime.Start();
        await hubConnection.SendProcessandoNotification(forConnectionId, "Obtendo informações sobre ofertas", GetAnalyticsProgressType.EmProcessamento);

        // The ids are a deferred projection with one entry per product, so duplicate offer ids are
        // kept. The projection is enumerated only when GetListaOfertaAsync consumes it.
        IEnumerable<int> ofertaId = dashboardMercadologicoDTO.ListaProdutoDTO.Select(x => x.OfertaId);

        DashboardOfertaDTO dashboardOfertaDTO = new DashboardOfertaDTO();
        List<VendaOfertaDTO> listaVendaOfertaDTO = await _repository.AnalyticsRepository.GetListaVendaOfertaAsync(filter);
        List<OfertaDTO> listaOfertaDTO = await _repository.AnalyticsRepository.GetListaOfertaAsync(ofertaId);
        List<VendaPdvOfertaCupomDTO> listaPdvOfertaCupomDTO = await _repository.AnalyticsRepository.GetListaVendaPdvOfertaCupomAsync(filter);

        dashboardOfertaDTO.DashboardOfertaItemDTO = DashboardOfertaHelper.CompilarDados(listaVendaOfertaDTO,
                                                                                listaPdvOfertaCupomDTO,
                                                                                listaOfertaDTO);

        await SendAnalyticsProgress(hubConnection, forConnectionId, processingTime, 8, 21);

        #endregion

        var analyticsProgressType = GetAnalyticsProgressType.Concluido;
        // The status becomes ConcluidoComAlerta as soon as any product has AtualizaEstoque set,
        // and the loop stops there. For example, flags false, true, false stop at the second item
        // with an alert. An empty collection, or one with every flag false, leaves the status at
        // Concluido.
        foreach (var dashboardProdutoDTO in dashboardMercadologicoDTO.DashboardProdutoDTO)
        {
            analyticsProgressType = dashboardProdutoDTO.AtualizaEstoque ? GetAnalyticsProgressType.ConcluidoComAlerta : GetAnalyticsProgressType.Concluido;

            if (analyticsProgressType == GetAnalyticsProgressType.ConcluidoComAlerta)
            {
                break;
            }
        }

        dashboardLojaDTO.DashboardMercadologicoDTO = dashboardMercadologicoDTO;
        dashboardLojaDTO.DashboardCompraDTO = DashboardCompraDTO;
        dashboardLojaDTO.DashboardFornecedorDTO = dashboardFornecedorDTO;
        dashboardLojaDTO.DashboardEstoquePerdaDTO = dashboardEstoquePerdaDTO;
        dashboardLojaDTO.DashboardOfertaDTO = dashboardOfertaDTO;

        // This last notification reuses the stock-stage message text but carries the computed
        // completion status and the full dashboard payload. It is sent only after every section
        // has been attached.
        await hubConnection.SendProcessandoNotification(forConnectionId, "Obtendo informações sobre estoque", analyticsProgressType, dashboardLojaDTO);

        // Only the raw repository data is returned. By this point its note-cost fields hold the
        // values loaded at the start of the purchasing stage.
        return analyticsDTO;
    }
}

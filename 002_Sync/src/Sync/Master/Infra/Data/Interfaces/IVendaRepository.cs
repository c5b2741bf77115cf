/*
 * Declares the sales queries. The first block mostly takes one store and a day, a date range or a
 * nivel with a date. The monitoramento queries take a list of mercadologico ids read at a nivel.
 * The analytics block takes a list of store ids, a date range and five optional mercadologico ids
 * with nivel defaulting to 0. The GetList methods take an AnalyticsHubFilter. Most members return
 * a Task, but GetListAcertoAnalytics and GetListDevolucaoAnalytics return their lists directly, so
 * they run synchronously.
 */
using System.Collections.ObjectModel;
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IVendaRepository
    {
        /// <summary>
        /// Three BuscarPor overloads exist and are told apart only by their parameters: a single
        /// day, a nivel with a date, or a date range. Each returns a different DTO type.
        /// </summary>
        Task<List<VendaOutputDTO>> BuscarPor(int id_loja, DateTime dia);
        Task<List<VendaValorSellOutDTO>> BuscarValorSellOutPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
        Task<List<VendaCustoMercadologicoOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data);
        Task<List<DemonstrativoGerencialVendaCustoOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
        Task<List<MonitoramentoOrcamentoAnaliseOutputDTO>> BuscarMonitoramentoOrcamentoAnalisePor(int id_loja, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// The range parameters are named dataMediaInicial and dataMediaFinal, unlike the
        /// dataInicial and dataFinal used elsewhere.
        /// </summary>
        Task<List<MonitoramentoOrcamentoVendaCustoMesOutputDTO>> BuscarMonitoramentoOrcamentoVendaCustoMesPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal);
        Task<List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO>> BuscarMonitoramentoOrcamentoVendaCustoDiaPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// Same name and return type as the overload above; passing one DateTime picks this one and
        /// passing two picks the range version.
        /// </summary>
        Task<List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO>> BuscarMonitoramentoOrcamentoVendaCustoDiaPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dia);

        #region Analytics
        /// <summary>
        /// top defaults to 0, as it does in BuscarListaContribuicaoProdutoPor; these two are the
        /// only analytics queries with that parameter.
        /// </summary>
        Task<Collection<Domain.Dtos.Analytics.ListaProdutoDTO>> BuscarListaVendaProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0);
        Task<Collection<Domain.Dtos.Analytics.ListaProdutoDTO>> BuscarListaContribuicaoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0);
        Task<VendaCustoDTO> BuscarVendaCustoTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
        Task<Collection<VendaCustoDTO>> BuscarVendaCustoGrupoLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
        Task<Collection<VendaCustoDTO>> BuscarVendaCustoGrupoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
        /// <summary>
        /// tipoExibicao defaults to 1, so callers that omit it get that display mode; no other
        /// query here has this parameter.
        /// </summary>
        Task<Collection<VendaCustoDTO>> BuscarVendaCustoGrupoMercadologicoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int tipoExibicao = 1);
        /// <summary>
        /// Takes one store id and dates with no mercadologico filters, and returns a single
        /// VendaCustoDTO rather than a collection.
        /// </summary>
        Task<VendaCustoDTO> BuscarVendaCustoPor(int lojaId, DateTime dataInicial, DateTime dataFinal);
        Task<Collection<Domain.Dtos.Analytics.ProdutoEvolucaoPrecoDTO>> BuscarProdutoEvolucaoPrecoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
        /// <summary>
        /// The return type is written with its full namespace, Sync.Master.DTOs.VendaDevolucaoDTO.
        /// </summary>
        Task<Collection<Sync.Master.DTOs.VendaDevolucaoDTO>> BuscarVendaDevolucaoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
        Task<List<VendaOfertaDTO>> BuscarOfertaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
        #endregion Analytics

        /// <summary>
        /// Analytics rows of AnalyticsAppService.GetReports: sales per store, product and day (with coupons), sales adjustments, sales per hour, returns (negative values) and stock per product.
        /// </summary>
        Task<List<Pelrifen.Domain.Dtos.Analytics.VendaCustoDTO>> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter);
        /// <summary>
        /// Returns List directly, not Task, so the work happens before the call returns and cannot
        /// be awaited.
        /// </summary>
        List<Pelrifen.Domain.Dtos.Analytics.VendaCustoDTO> GetListAcertoAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter);
        Task<List<Pelrifen.Domain.Dtos.Analytics.VendaCustoDTO>> GetListHoraAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter);
        /// <summary>
        /// Also synchronous, and its rows use the VendaDevolucaoDTO type rather than the
        /// VendaCustoDTO returned by its neighbours.
        /// </summary>
        List<VendaDevolucaoDTO> GetListDevolucaoAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter);
        Task<List<EstoqueDTO>> GetListEstoqueAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter);
    }
}

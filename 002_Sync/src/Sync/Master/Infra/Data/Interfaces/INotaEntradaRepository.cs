/*
 * Declares async reads of NotaEntrada data at three scales. Single notes and their items are read
 * by id or by store. Per-store reports cover a date or a date window. Multi-store analytics
 * queries share one filter shape: store list, date window, five optional mercadologico levels and
 * nivel. Depending on the method, results come back as a List or as an ObjectModel Collection, and
 * a few methods return one aggregate object or an int instead.
 */
using Pelrifen.Domain.Dtos.Analytics;
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using NotaEntradaCustoDTO = Sync.Master.DTOs.Analytics.NotaEntradaCustoDTO;
using System.Collections.ObjectModel;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface INotaEntradaRepository
    {
        Task<List<NotaEntradaOutputDTO>> Buscar(long id);

        /// <summary>
        /// Items are fetched per note id, apart from Buscar, so a caller wanting a note together
        /// with its items makes two calls.
        /// </summary>
        Task<List<NotaEntradaItemOutputDTO>> BuscarItem(long id_notaEntrada);

        Task<List<NotaEntradaOutputDTO>> BuscarTodos(int id_loja);

        Task<List<NotaEntradaItemOutputDTO>> BuscarTodosItens(int id_loja);

        /// <summary>
        /// The three BuscarPor overloads are told apart only by their parameter lists. They take a
        /// date window, a nivel with a single date, or an id list with nivel and a
        /// dataMediaInicial–dataMediaFinal window.
        /// </summary>
        Task<List<DemonstrativoGerencialNotaEntradaOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);

        Task<List<MonitoramentoNotaEntradaOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data);

        Task<List<MonitoramentoOrcamentoCompraOutputDTO>> BuscarPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal);

        /// <summary>
        /// These two list methods add a top parameter after nivel. Every optional argument defaults
        /// to null or 0, so callers passing arguments by position must keep this order.
        /// </summary>
        Task<Collection<ListaProdutoDTO>> BuscarListaProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0);

        Task<Collection<ListaCompraFornecedorDTO>> BuscarListaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0);

        /// <summary>
        /// Returns one NotaEntradaCustoDTO rather than a collection, while taking the same filter
        /// as the per-store and per-product variants below.
        /// </summary>
        Task<NotaEntradaCustoDTO> BuscarCompraTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<NotaEntradaCustoDTO>> BuscarEntradaLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        /// <summary>
        /// The fornecedor entry and bonificacao queries have identical signatures and return types,
        /// so they differ only by method name.
        /// </summary>
        Task<Collection<DashboardFornecedorItemDTO>> BuscarEntradaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<DashboardFornecedorItemDTO>> BuscarBonificacaoFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<NotaEntradaCustoDTO>> BuscarEntradaProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        /// <summary>
        /// Takes only stores and dates, with no mercadologico filter, and yields a single int.
        /// </summary>
        Task<int> BuscarLeadTime(List<int> lojasId, DateTime dataInicial, DateTime dataFinal);

        /// <summary>
        /// Goods in per store, product and entry type, with stock values, for AnalyticsAppService.GetReports.
        /// </summary>
        Task<List<NotaEntradaCustoDTO>> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter);
    }
}

/*
 * Declares async reads of NotaSaida data. Per-store reports are filtered by a situacaoNFe string.
 * Multi-store analytics queries return one total, breakdowns by store, fornecedor or produto, and
 * the same three breakdowns for devolucao. The analytics methods share one parameter order: store
 * list, date window, five optional mercadologico levels, then nivel.
 */
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using System.Collections.ObjectModel;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface INotaSaidaRepository
    {
        /// <summary>
        /// Both per-store overloads take situacaoNFe as a raw string. The first spans a date
        /// window; the second takes a nivel and a single date.
        /// </summary>
        Task<List<DemonstrativoGerencialNotaSaidaOutputDTO>> BuscarPor(int id_loja, string situacaoNFe, DateTime dataInicial, DateTime dataFinal);
        Task<List<MonitoramentoNotaSaidaOutputDTO>> BuscarPor(int id_loja, int nivel, string situacaoNFe, DateTime data);
        /// <summary>
        /// Returns a single NotaSaidaCustoDTO, while every breakdown below returns a Collection of
        /// that same DTO type.
        /// </summary>
        Task<NotaSaidaCustoDTO> BuscarSaidaTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<NotaSaidaCustoDTO>> BuscarSaidaLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<NotaSaidaCustoDTO>> BuscarSaidaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<NotaSaidaCustoDTO>> BuscarSaidaProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        /// <summary>
        /// The Devolucao trio mirrors the Saida trio above, with identical parameters and return
        /// type, so the two sets differ only by method name.
        /// </summary>
        Task<Collection<NotaSaidaCustoDTO>> BuscarDevolucaoLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<NotaSaidaCustoDTO>> BuscarDevolucaoFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<NotaSaidaCustoDTO>> BuscarDevolucaoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        /// <summary>
        /// Goods out per store, product and exit type, with stock values, for AnalyticsAppService.GetReports.
        /// </summary>
        Task<List<NotaSaidaCustoDTO>> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter);
    }
}

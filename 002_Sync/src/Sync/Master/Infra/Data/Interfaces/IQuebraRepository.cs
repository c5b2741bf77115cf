/*
 * Declares async reads of Quebra data with the same shape as the Perda queries: three per-store
 * BuscarPor overloads, then a multi-store total and groupings by store, product, mercadologico and
 * tipo motivo. The multi-store queries use the store list, date window, five optional
 * mercadologico filters and nivel.
 */
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using System.Collections.ObjectModel;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IQuebraRepository
    {
        /// <summary>
        /// The bool dreDetalhe and date window set this overload apart. The next two take a string
        /// id_tipomotivoquebra plus a nivel.
        /// </summary>
        Task<List<DemonstrativoGerencialQuebraOutputDTO>> BuscarPor(int id_loja, bool dreDetalhe, DateTime dataInicial, DateTime dataFinal);

        Task<List<MonitoramentoQuebraOutputDTO>> BuscarPor(int id_loja, string id_tipomotivoquebra, int nivel, DateTime data);
        
        /// <summary>
        /// Replaces the single date of the overload above with a mercadologicosId list and a
        /// dataMediaInicial–dataMediaFinal window.
        /// </summary>
        Task<List<MonitoramentoQuebraOutputDTO>> BuscarPor(int id_loja, string id_tipomotivoquebra, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal);

        /// <summary>
        /// Single EstoqueQuebraDTO total; the per-store grouping below returns a Collection of the
        /// same type.
        /// </summary>
        Task<EstoqueQuebraDTO> BuscarValorTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<EstoqueQuebraDTO>> BuscarValorGrupoLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<EstoqueQuebraGrupoDTO>> BuscarValorGrupoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        /// <summary>
        /// Only this grouping accepts tipoExibicao, after nivel, with a default of 0.
        /// </summary>
        Task<Collection<EstoqueQuebraGrupoDTO>> BuscarValorGrupoMercadologicoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int tipoExibicao = 0);

        Task<Collection<EstoqueQuebraTipoMotivoDTO>> BuscarValorGrupoTipoMotivoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        /// <summary>
        /// Breakage per store, product and reason for AnalyticsAppService.GetReports.
        /// </summary>
        Task<List<EstoqueQuebraDTO>> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter);
    }
}

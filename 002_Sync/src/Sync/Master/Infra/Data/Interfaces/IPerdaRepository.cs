/*
 * Declares async reads of Perda data for per-store reports and multi-store analytics. Per-store
 * queries come as three BuscarPor overloads. The analytics queries return a total and groupings by
 * store, product, mercadologico and tipo motivo. All analytics queries share the store list, date
 * window, five optional mercadologico filters and nivel.
 */
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using System.Collections.ObjectModel;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IPerdaRepository
    {
        /// <summary>
        /// Told apart from the next two overloads by its bool dreDetalhe and date window. The other
        /// two take a string id_tipomotivoperda and a nivel.
        /// </summary>
        Task<List<DemonstrativoGerencialPerdaOutputDTO>> BuscarPor(int id_loja, bool dreDetalhe, DateTime dataInicial, DateTime dataFinal);

        Task<List<MonitoramentoPerdaOutputDTO>> BuscarPor(int id_loja, string id_tipomotivoperda, int nivel, DateTime data);

        /// <summary>
        /// Adds a mercadologicosId list and a dataMediaInicial–dataMediaFinal window, in place of
        /// the single date of the overload above.
        /// </summary>
        Task<List<MonitoramentoPerdaOutputDTO>> BuscarPor(int id_loja, string id_tipomotivoperda, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal);

        /// <summary>
        /// Returns one EstoquePerdaDTO, the same type that the per-store grouping below returns as
        /// a Collection.
        /// </summary>
        Task<EstoquePerdaDTO> BuscarValorTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<EstoquePerdaDTO>> BuscarValorGrupoLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<EstoquePerdaGrupoDTO>> BuscarValorGrupoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        /// <summary>
        /// Only this grouping takes tipoExibicao, placed after nivel with a default of 0.
        /// </summary>
        Task<Collection<EstoquePerdaGrupoDTO>> BuscarValorGrupoMercadologicoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int tipoExibicao = 0);

        Task<Collection<EstoquePerdaTipoMotivoDTO>> BuscarValorGrupoTipoMotivoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        /// <summary>
        /// Losses per store, product and reason for AnalyticsAppService.GetReports.
        /// </summary>
        Task<List<EstoquePerdaDTO>> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter);
    }
}

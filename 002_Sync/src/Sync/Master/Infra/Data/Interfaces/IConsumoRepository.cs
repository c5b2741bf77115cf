/*
 * Data-access contract for consumption data used by managerial statements, monitoring and
 * analytics. The queries fall into two families: per-store lists keyed by level and dates, and
 * aggregates over a store list and date range that share an optional five-level Mercadologico
 * filter and a level argument. The aggregates share one parameter shape and differ in what they
 * return: a single total, or collections of consumption, group or type-and-reason rows.
 */
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using System.Collections.ObjectModel;

namespace Sync.Master.Infra.Data.Interfaces;

public interface IConsumoRepository
{
    /// <summary>
    /// Statement overload keyed by store, a detail flag and a date range.
    /// </summary>
    Task<List<DemonstrativoGerencialConsumoOutputDTO>> BuscarPor(int id_loja, bool dreDetalhe, DateTime dataInicial, DateTime dataFinal);
    /// <summary>
    /// Monitoring overload for a single date, with the consumption type passed as a string.
    /// </summary>
    Task<List<MonitoramentoConsumoOutputDTO>> BuscarPor(int id_loja, string id_tipoconsumo, int nivel, DateTime data);
    /// <summary>
    /// Differs from the overload above by adding a Mercadologico id list and taking a start and end
    /// date for the averaging window instead of a single date.
    /// </summary>
    Task<List<MonitoramentoConsumoOutputDTO>> BuscarPor(int id_loja, string id_tipoconsumo, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal);

    /// <summary>
    /// Every parameter after the date range is optional: the five nullable Mercadologico arguments
    /// default to null and nivel defaults to 0, so a call may pass only stores and dates.
    /// </summary>
    Task<EstoqueConsumoDTO> BuscarValorTotalPor
    (
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0
    );

    /// <summary>
    /// Same parameters as the total query, but it returns a collection of EstoqueConsumoDTO rows
    /// instead of one.
    /// </summary>
    Task<Collection<EstoqueConsumoDTO>> BuscarValorGrupoLojaPor
    (
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0
    );

    /// <summary>
    /// Same parameters, but it returns EstoqueConsumoGrupoDTO rows.
    /// </summary>
    Task<Collection<EstoqueConsumoGrupoDTO>> BuscarValorGrupoProdutoPor
    (
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0
    );

    /// <summary>
    /// Only this aggregate adds tipoExibicao, which defaults to 0 and comes after nivel.
    /// </summary>
    Task<Collection<EstoqueConsumoGrupoDTO>> BuscarValorGrupoMercadologicoPor
    (
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinalint,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0,
        int tipoExibicao = 0
    );

    /// <summary>
    /// Same parameters as the total query, but it returns EstoqueConsumoTipoMotivoDTO rows.
    /// </summary>
    Task<Collection<EstoqueConsumoTipoMotivoDTO>> BuscarValorGrupoTipoMotivoPor
    (
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0
    );

    /// <summary>
    /// Internal use per store, product and type for AnalyticsAppService.GetReports.
    /// </summary>
    List<EstoqueConsumoDTO> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter);
}

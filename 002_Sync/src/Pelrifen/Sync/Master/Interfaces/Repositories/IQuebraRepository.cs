/*
 * Async read contract for quebra figures, parallel in shape to the perda repository. Per-loja
 * BuscarPor overloads serve a demonstrativo switched by dreDetalhe and monitoring by
 * id_tipomotivoquebra, either at one date or over an average window with a mercadologicosId list.
 * Analytics members take a lojasId list, a date range, five optional mercadologico levels and
 * nivel. They return a single EstoqueQuebraDTO total or Collections grouped by loja, produto or
 * mercadologico.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.DTOs.Analytics;
using System.Collections.ObjectModel;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IQuebraRepository
{
    Task<List<DemonstrativoGerencialQuebraOutputDTO>> BuscarPor(int id_loja, bool dreDetalhe, DateTime dataInicial, DateTime dataFinal);
    /// <summary>
    /// This overload and the next both return MonitoramentoQuebraOutputDTO. The second adds a
    /// mercadologicosId list and swaps the single data for an average-date window.
    /// </summary>
    Task<List<MonitoramentoQuebraOutputDTO>> BuscarPor(int id_loja, string id_tipomotivoquebra, int nivel, DateTime data);
    Task<List<MonitoramentoQuebraOutputDTO>> BuscarPor(int id_loja, string id_tipomotivoquebra, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal);
    Task<EstoqueQuebraDTO> BuscarValorTotalPor(
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0);
    /// <summary>
    /// Loja grouping returns EstoqueQuebraDTO, the same type as the total, whereas the produto and
    /// mercadologico groupings return EstoqueQuebraGrupoDTO.
    /// </summary>
    Task<Collection<EstoqueQuebraDTO>> BuscarValorGrupoLojaPor(
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0);
    Task<Collection<EstoqueQuebraGrupoDTO>> BuscarValorGrupoProdutoPor(
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0);
    /// <summary>
    /// Adds a tipoExibicao argument that defaults to 0, which the other groupings lack.
    /// </summary>
    Task<Collection<EstoqueQuebraGrupoDTO>> BuscarValorGrupoMercadologicoPor(
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0,
        int tipoExibicao = 0);
}

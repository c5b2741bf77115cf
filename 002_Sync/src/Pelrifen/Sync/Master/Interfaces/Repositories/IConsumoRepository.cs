/*
 * Repository contract for consumo data. Per-store queries serve the demonstrativo gerencial and
 * monitoring, and aggregate queries cover a list of stores over a date range. The aggregate
 * methods share optional mercadologico1 to mercadologico5 filters and a nivel, defaulting to null
 * and 0. They return either one total or collections grouped by store, by product or by
 * mercadologico.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.DTOs.Analytics;
using Pelrifen.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IConsumoRepository
{
    Task<List<DemonstrativoGerencialConsumoOutputDTO>> BuscarPor(int id_loja, bool dreDetalhe, DateTime dataInicial, DateTime dataFinal);
    /// <summary>
    /// This overload takes a single date and an optional consumo type id.
    /// </summary>
    Task<List<MonitoramentoConsumoOutputDTO>> BuscarPor(int id_loja, string? id_tipoconsumo, int nivel, DateTime data);
    /// <summary>
    /// This overload adds a list of mercadologico ids and replaces the single date with a media
    /// date range.
    /// </summary>
    Task<List<MonitoramentoConsumoOutputDTO>> BuscarPor(int id_loja, string? id_tipoconsumo, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal);
    Task<EstoqueConsumoDTO> BuscarValorTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
    Task<Collection<EstoqueConsumoDTO>> BuscarValorGrupoLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
    Task<Collection<EstoqueConsumoGrupoDTO>> BuscarValorGrupoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
    /// <summary>
    /// Only this method takes tipoExibicao, which defaults to 0.
    /// </summary>
    Task<Collection<EstoqueConsumoGrupoDTO>> BuscarValorGrupoMercadologicoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinalint, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int tipoExibicao = 0);
}

/*
 * Repository contract for stock data: per-store queries by nivel and date, transferencia interna
 * records, and totals over a list of stores up to a final date. The aggregate queries share
 * optional mercadologico1 to mercadologico5 filters and a nivel, defaulting to null and 0. They
 * return one EstoqueDTO or collections grouped by store or by product.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.DTOs.Analytics;
using Pelrifen.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IEstoqueRepository
{
    Task<List<EstoqueOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data);
    /// <summary>
    /// Returns transfer records for one store and date, with no nivel filter.
    /// </summary>
    Task<List<EstoqueTransferenciaInternaDTO>> BuscarTransferenciaInternaPor(int id_loja, DateTime data);
    /// <summary>
    /// Takes only a final date, while the consumo totals take a date range.
    /// </summary>
    Task<EstoqueDTO> BuscarEstoqueTotalPor(List<int> lojasId, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
    Task<Collection<EstoqueDTO>> BuscarEstoqueGrupoLojaPor(List<int> lojasId, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
    Task<Collection<EstoqueDTO>> BuscarEstoqueGrupoProdutoPor(List<int> lojasId, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
}

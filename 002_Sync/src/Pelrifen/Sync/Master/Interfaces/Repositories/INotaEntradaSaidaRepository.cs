/*
 * Async contract for analytics that combine entry and exit notes. It returns Collection results
 * filtered by a lojasId list and a date range.
 */
using Pelrifen.Domain.Dtos.Analytics;
using Pelrifen.Sync.Master.DTOs.Analytics;
using System.Collections.ObjectModel;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface INotaEntradaSaidaRepository
{
    Task<Collection<DashboardCompraItemDTO>> BuscarEntradaSaidaProdutoPor(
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
    /// Drops the mercadologico and nivel filters and groups the result into
    /// TempoEntregaFornecedorDTO rows.
    /// </summary>
    Task<Collection<TempoEntregaFornecedorDTO>> BuscarTempoEntregaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal);
}

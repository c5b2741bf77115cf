/*
 * Declares two async multi-store analytics reads over NotaEntradaSaida data, both returning
 * ObjectModel Collections. The product query takes the shared five optional mercadologico filters
 * and nivel. The delivery-time query takes only stores and dates.
 */
using Pelrifen.Domain.Dtos.Analytics;
using Sync.Master.DTOs.Analytics;
using System.Collections.ObjectModel;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface INotaEntradaSaidaRepository
    {
        Task<Collection<DashboardCompraItemDTO>> BuscarEntradaSaidaProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<TempoEntregaFornecedorDTO>> BuscarTempoEntregaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal);
    }
}

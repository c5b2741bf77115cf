/*
 * Declares async reads of offers for a store list and date window, plus a filter-based analytics
 * variant. Both return List<OfertaDTO>.
 */
using Sync.Master.DTOs.Analytics;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IOfertaRepository
    {
        Task<List<OfertaDTO>> BuscarPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal);

        /// <summary>
        /// Offers of AnalyticsAppService.GetReports.
        /// </summary>
        Task<List<OfertaDTO>> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter);
    }
}

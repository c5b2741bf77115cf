/*
 * Declares MonitoramentoFinanceiro operations wrapped in ApiResponseDTO: posting and replacing
 * lists under an orcamentoId, applying edits across several stores, deleting by orcamentoId, and
 * two reads that each take their own filter.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface IMonitoramentoFinanceiroApiService
    {
        #region [Post]
        Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, List<MonitoramentoFinanceiro> monitoramentosFinanceiros);
        #endregion

        #region [Put]
        Task<ApiResponseDTO<bool>> PutAsync(int orcamentoId, List<MonitoramentoFinanceiro> monitoramentosFinanceiros);
        /// <summary>
        /// This overload takes a list of store ids instead of one orcamentoId, and it expects
        /// MonitoramentoFinanceiroEditadoDTO, a different type from the
        /// MonitoramentoFinanceiroEditarDTO that GetEditarPorDiaAsync returns.
        /// </summary>
        Task<ApiResponseDTO<bool>> PutAsync(List<int> lojasId, List<MonitoramentoFinanceiroEditadoDTO> monitoramentosFinanceirosEditadoDto);
        #endregion

        #region [Delete]
        Task<ApiResponseDTO<bool>> DeleteAsync(int orcamentoId);
        #endregion

        #region [Get]
        Task<ApiResponseDTO<ICollection<MonitoramentoFinanceiroOutputDTO>>> GetAsync(MonitoramentoFinanceiroFilter filter);
        Task<ApiResponseDTO<ICollection<MonitoramentoFinanceiroEditarDTO>>> GetEditarPorDiaAsync(MonitoramentoFinanceiroEditarFilter filter);
        #endregion
    }
}

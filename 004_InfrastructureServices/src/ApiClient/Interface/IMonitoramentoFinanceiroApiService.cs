/*
 * Declares async operations for financial monitoring: create, update and delete by orcamentoId, a
 * filtered read and a per-day edit read.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IMonitoramentoFinanceiroApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, List<MonitoramentoFinanceiro> monitoramentosFinanceiros);
	Task<ApiResponseDTO<bool>> PutAsync(int orcamentoId, List<MonitoramentoFinanceiro> monitoramentosFinanceiros);
	/// <summary>
	/// This overload works across a list of store ids instead of one budget and takes edited DTOs
	/// rather than entities.
	/// </summary>
	Task<ApiResponseDTO<bool>> PutAsync(List<int> lojasId, List<MonitoramentoFinanceiroEditadoDTO> monitoramentosFinanceirosEditadoDto);
	Task<ApiResponseDTO<bool>> DeleteAsync(int orcamentoId);
	Task<ApiResponseDTO<ICollection<MonitoramentoFinanceiroOutputDTO>>> GetAsync(MonitoramentoFinanceiroFilter filter);
	Task<ApiResponseDTO<ICollection<MonitoramentoFinanceiroEditarDTO>>> GetEditarPorDiaAsync(MonitoramentoFinanceiroEditarFilter filter);
}

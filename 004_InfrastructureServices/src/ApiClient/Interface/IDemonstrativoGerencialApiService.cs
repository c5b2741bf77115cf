/*
 * Mirrors the DemonstrativoFinanceiro contract method for method, with DemonstrativoGerencial
 * types in place of the financeiro ones.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Infrastructure.Services.ApiClient.Interface;

public interface IDemonstrativoGerencialApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(EntradaDado entradaDado);
	Task<ApiResponseDTO<bool>> PostAsync(List<DemonstrativoGerencial> demonstrativosGerenciais);
	Task<ApiResponseDTO<bool>> DeleteAsync(int id, int? entradaDadoId);
	Task<ApiResponseDTO<bool>> DeleteConsolidadoAsync(int id);
	Task<ApiResponseDTO<ICollection<DemonstrativoGerencialItemOutputDTO>>> GetAsync(int id, int? entradaDadoId);
	Task<ApiResponseDTO<ICollection<DemonstrativoGerencialOutputDTO>>> GetAsync(DemonstrativoGerencialFilter filter);
	/// <summary>
	/// Shares DemonstrativoHorizontalFilter with the financeiro contract, so one filter object can
	/// drive both horizontal queries.
	/// </summary>
	Task<ApiResponseDTO<ICollection<DemonstrativoGerencialHorizontalDTO>>> GetHorizontalAsync(DemonstrativoHorizontalFilter filter);
}

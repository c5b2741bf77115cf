/*
 * Contract for DemonstrativoFinanceiro data: PostAsync takes an EntradaDado or a list of
 * statements, and reads come per item, through a DemonstrativoFinanceiroFilter, or in horizontal
 * form.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Infrastructure.Services.ApiClient.Interface;

public interface IDemonstrativoFinanceiroApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(EntradaDado entradaDado);
	Task<ApiResponseDTO<bool>> PostAsync(List<DemonstrativoFinanceiro> demonstrativosFinanceiros);
	/// <summary>
	/// Takes the same id plus optional entradaDadoId pair as the item GetAsync;
	/// DeleteConsolidadoAsync takes the id alone.
	/// </summary>
	Task<ApiResponseDTO<bool>> DeleteAsync(int id, int? entradaDadoId);
	Task<ApiResponseDTO<bool>> DeleteConsolidadoAsync(int id);
	Task<ApiResponseDTO<ICollection<DemonstrativoFinanceiroItemOutputDTO>>> GetAsync(int id, int? entradaDadoId);
	Task<ApiResponseDTO<ICollection<DemonstrativoFinanceiroOutputDTO>>> GetAsync(DemonstrativoFinanceiroFilter filter);
	Task<ApiResponseDTO<ICollection<DemonstrativoFinanceiroHorizontalDTO>>> GetHorizontalAsync(DemonstrativoHorizontalFilter filter);
}

/*
 * Declares async operations for PlanoConta: create, update, reorder, link, KPI update, delete and
 * reads in several DTO shapes. Most reads take status, tipo and layout strings.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IPlanoContaApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(ICollection<PlanoConta> planoContas);
	Task<ApiResponseDTO<bool>> PostAsync(PlanoConta planoConta);
	Task<ApiResponseDTO<bool>> PutAsync(PlanoConta planoConta);
	Task<ApiResponseDTO<bool>> PutClassificarAsync(ICollection<PlanoContaOrdemDTO> planoContasOrdem, string layout);
	/// <summary>
	/// Links a single account. The next overload sends many links in one call.
	/// </summary>
	Task<ApiResponseDTO<bool>> PutVincularAsync(PlanoContaVinculoDTO planoContasVinculo);
	Task<ApiResponseDTO<bool>> PutVincularAsync(ICollection<PlanoContaVinculoDTO> planoContasVinculos);
	Task<ApiResponseDTO<bool>> PutKpiAsync(ICollection<PlanoContaKpiDTO> planoContasKpi);
	Task<ApiResponseDTO<bool>> DeleteAsync(int id);
	Task<ApiResponseDTO<PlanoConta>> GetAsync(int id);
	Task<ApiResponseDTO<ICollection<PlanoConta>>> GetAsync(string layout);
	/// <summary>
	/// Note the argument order: status then layout here, but status, tipo, layout in the
	/// three-string overload.
	/// </summary>
	Task<ApiResponseDTO<ICollection<PlanoContaOutputDTO>>> GetAsync(string status, string layout);
	Task<ApiResponseDTO<ICollection<PlanoContaListaOutputDTO>>> GetAsync(string status, string tipo, string layout);
	Task<ApiResponseDTO<ICollection<PlanoContaListaKpiOutputDTO>>> GetKpiAsync(string status, string tipo, string layout);
	Task<ApiResponseDTO<ICollection<PlanoContaListaVinculoOutputDTO>>> GetVinculoAsync(string status, string tipo, string layout);
	Task<ApiResponseDTO<ICollection<PlanoContaEntradaDadoOutputDTO>>> GetEntradaDadoAsync(string status, string tipo, string layout);
	/// <summary>
	/// Takes an id with a layout and returns the tags DTO, unlike GetAsync(int id), which returns
	/// the entity.
	/// </summary>
	Task<ApiResponseDTO<PlanoContaTagsOutputDTO>> GetAsync(int id, string layout);
}

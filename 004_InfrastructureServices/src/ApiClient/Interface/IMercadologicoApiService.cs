/*
 * Declares async operations for Mercadologico: bulk create, status change, KPI update, delete and
 * several read shapes.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IMercadologicoApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(ICollection<Mercadologico> mercadologicos);
	/// <summary>
	/// Changes only the status of the entity with the given id and sends no full object.
	/// </summary>
	Task<ApiResponseDTO<bool>> PutAsync(int id, string status);
	Task<ApiResponseDTO<bool>> PutKpiAsync(ICollection<Mercadologico> mercadologicos);
	Task<ApiResponseDTO<bool>> DeleteAsync(int id);
	Task<ApiResponseDTO<Mercadologico>> GetAsync(int id);
	Task<ApiResponseDTO<ICollection<MercadologicoHierarquiaDTO>>> GetAsync(string status);
	/// <summary>
	/// The nivel argument limits KPI rows to one level. The parameterless overload below returns
	/// hierarchical KPI DTOs instead.
	/// </summary>
	Task<ApiResponseDTO<ICollection<MercadologicoKpiDTO>>> GetKpiAsync(int nivel);
	Task<ApiResponseDTO<ICollection<MercadologicoHierarquiaKpiDTO>>> GetKpiAsync();
	Task<ApiResponseDTO<ICollection<MercadologicoOutputDTO>>> GetAsync(string status, int nivel);
}

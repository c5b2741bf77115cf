/*
 * Declares async operations for GrupoConta: create one or many, update, reorder, delete and read.
 * Every result arrives wrapped in ApiResponseDTO.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IGrupoContaApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(ICollection<GrupoConta> grupoContas);
	Task<ApiResponseDTO<bool>> PostAsync(GrupoConta grupoConta);
	Task<ApiResponseDTO<bool>> PutAsync(GrupoConta grupoConta);
	/// <summary>
	/// Sends the ordering DTOs scoped by a layout string in a single call.
	/// </summary>
	Task<ApiResponseDTO<bool>> PutClassificarAsync(ICollection<GrupoContaOrdemDTO> grupoContasOrdem, string layout);
	Task<ApiResponseDTO<bool>> DeleteAsync(int id);
	Task<ApiResponseDTO<GrupoConta>> GetAsync(int id);
	Task<ApiResponseDTO<ICollection<GrupoContaOutputDTO>>> GetAsync(string status, string layout);
	/// <summary>
	/// The extra tipo argument is the only thing that separates this overload from the two-string
	/// one. It returns GrupoContaListaOutputDTO instead of GrupoContaOutputDTO.
	/// </summary>
	Task<ApiResponseDTO<ICollection<GrupoContaListaOutputDTO>>> GetAsync(string status, string layout, string tipo);
}

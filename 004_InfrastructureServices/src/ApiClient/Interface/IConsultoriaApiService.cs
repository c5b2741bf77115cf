/*
 * Same shape as the benchmarking contract, for Consultoria: bool results for writes, one entity by
 * id, and output DTO collections selected by a status string.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;

public interface IConsultoriaApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(Consultoria consultoria);
	Task<ApiResponseDTO<bool>> PutAsync(Consultoria consultoria);
	Task<ApiResponseDTO<bool>> DeleteAsync(int id);
	Task<ApiResponseDTO<Consultoria>> GetAsync(int id);
	Task<ApiResponseDTO<ICollection<ConsultoriaOutputDTO>>> GetAsync(string status);
}

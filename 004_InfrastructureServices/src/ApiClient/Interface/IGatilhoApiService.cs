/*
 * Declares async create, update, delete and read for Gatilho. GetAsync is overloaded: an int id
 * returns one entity, and a status string returns a list of output DTOs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IGatilhoApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(Gatilho gatilho);
	Task<ApiResponseDTO<bool>> PutAsync(Gatilho gatilho);
	Task<ApiResponseDTO<bool>> DeleteAsync(int id);
	Task<ApiResponseDTO<Gatilho>> GetAsync(int id);
	Task<ApiResponseDTO<ICollection<GatilhoOutputDTO>>> GetAsync(string status);
}

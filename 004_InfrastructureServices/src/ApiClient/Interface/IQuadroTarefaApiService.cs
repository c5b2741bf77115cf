/*
 * Declares async create, update, delete and read for QuadroTarefa. A board can be read by id or
 * listed by status.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface
{
	public interface IQuadroTarefaApiService
	{
		Task<ApiResponseDTO<bool>> PostAsync(QuadroTarefa quadroTarefa);
		Task<ApiResponseDTO<bool>> PutAsync(QuadroTarefa quadroTarefa);
		Task<ApiResponseDTO<bool>> DeleteAsync(int id);
		Task<ApiResponseDTO<QuadroTarefa>> GetAsync(int id);
		Task<ApiResponseDTO<ICollection<QuadroTarefaOutputDTO>>> GetAsync(string status);
		/// <summary>
		/// Takes no argument, so the member scope comes from outside the call.
		/// </summary>
		Task<ApiResponseDTO<ICollection<QuadroTarefaMembroDTO>>> GetByMembroAsync();
	}
}

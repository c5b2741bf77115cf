using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface
{
    /// <summary>
    /// Declares asynchronous exit-type operations: bulk post, delete and read by int id, and a list
    /// filtered by a status string.
    /// </summary>
    public interface ITipoSaidaApiService
    {
        Task<ApiResponseDTO<bool>> PostAsync(ICollection<TipoSaida> tipoSaidas);

        Task<ApiResponseDTO<bool>> DeleteAsync(int id);

        Task<ApiResponseDTO<TipoSaida>> GetAsync(int id);

        Task<ApiResponseDTO<ICollection<TipoSaidaOutputDTO>>> GetAsync(string status);
    }
}

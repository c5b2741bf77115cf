/*
 * Declares asynchronous entry-type operations: bulk post, delete and read by int id, and a list
 * filtered by a status string.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface
{
    public interface ITipoEntradaApiService
    {
        Task<ApiResponseDTO<bool>> PostAsync(ICollection<TipoEntrada> tipoEntradas);

        Task<ApiResponseDTO<bool>> DeleteAsync(int id);

        Task<ApiResponseDTO<TipoEntrada>> GetAsync(int id);

        Task<ApiResponseDTO<ICollection<TipoEntradaOutputDTO>>> GetAsync(string status);
    }
}

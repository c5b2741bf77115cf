/*
 * Declares asynchronous TipoEntrada operations, all wrapped in ApiResponseDTO: a batch PostAsync,
 * a delete and a fetch by int id, and a listing filtered by a status string.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface ITipoEntradaApiService
    {
        Task<ApiResponseDTO<bool>> PostAsync(ICollection<TipoEntrada> tipoEntradas);

        Task<ApiResponseDTO<bool>> DeleteAsync(int id);

        Task<ApiResponseDTO<TipoEntrada>> GetAsync(int id);

        Task<ApiResponseDTO<ICollection<TipoEntradaOutputDTO>>> GetAsync(string status);
    }
}

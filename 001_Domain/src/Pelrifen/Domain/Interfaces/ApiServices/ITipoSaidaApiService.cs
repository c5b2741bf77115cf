/*
 * Declares asynchronous TipoSaida operations, all wrapped in ApiResponseDTO: a batch PostAsync, a
 * delete and a fetch by int id, and a listing filtered by a status string.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface ITipoSaidaApiService
    {
        Task<ApiResponseDTO<bool>> PostAsync(ICollection<TipoSaida> tipoSaidas);

        Task<ApiResponseDTO<bool>> DeleteAsync(int id);

        Task<ApiResponseDTO<TipoSaida>> GetAsync(int id);

        Task<ApiResponseDTO<ICollection<TipoSaidaOutputDTO>>> GetAsync(string status);
    }
}

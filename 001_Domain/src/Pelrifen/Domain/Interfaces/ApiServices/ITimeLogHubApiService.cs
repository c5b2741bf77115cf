/*
 * Declares one parameterless asynchronous read of TimeLogHubDTO records, wrapped in
 * ApiResponseDTO.
 */
using Pelrifen.Domain.Dtos;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface ITimeLogHubApiService
    {
        Task<ApiResponseDTO<ICollection<TimeLogHubDTO>>> GetAsync();
    }
}

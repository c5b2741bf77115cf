/*
 * Declares one parameterless asynchronous read of hub time log DTOs.
 */
using Pelrifen.Domain.Dtos;

namespace Infrastructure.Services.ApiClient.Interface
{
    public interface ITimeLogHubApiService
    {
        Task<ApiResponseDTO<ICollection<TimeLogHubDTO>>> GetAsync();
    }
}

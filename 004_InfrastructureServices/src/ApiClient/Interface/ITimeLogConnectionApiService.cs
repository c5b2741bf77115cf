/*
 * Declares one asynchronous read of connection time log DTOs between two dates.
 */
using Pelrifen.Domain.Dtos;

namespace Infrastructure.Services.ApiClient.Interface
{
    public interface ITimeLogConnectionApiService
    {
        Task<ApiResponseDTO<ICollection<TimeLogConnectionDTO>>> GetAsync(DateTime dataInicial, DateTime dataFinal);
    }
}

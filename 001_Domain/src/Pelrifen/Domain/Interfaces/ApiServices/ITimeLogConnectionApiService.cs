/*
 * Declares one asynchronous read of TimeLogConnectionDTO records between two DateTime bounds,
 * wrapped in ApiResponseDTO.
 */
using Pelrifen.Domain.Dtos;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface ITimeLogConnectionApiService
    {
        Task<ApiResponseDTO<ICollection<TimeLogConnectionDTO>>> GetAsync(DateTime dataInicial, DateTime dataFinal);
    }
}

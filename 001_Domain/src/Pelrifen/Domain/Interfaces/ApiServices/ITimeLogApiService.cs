/*
 * Declares asynchronous reads that return TimeLogOutputDTO collections wrapped in ApiResponseDTO.
 * Each read comes in a plain and an Admin variant, and each takes either one DateTime or an
 * initial and final DateTime.
 */
using Pelrifen.Domain.Dtos;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface ITimeLogApiService
    {
        Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>> GetAsync(DateTime data);

        Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>> GetAsync(DateTime dataInicial, DateTime dataFinal);

        Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>> GetAdminAsync(DateTime data);

        Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>> GetAdminAsync(DateTime dataInicial, DateTime dataFinal);
    }
}

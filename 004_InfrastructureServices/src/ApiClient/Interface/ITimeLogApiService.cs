/*
 * Declares asynchronous time log reads for a single date or a start-to-end range, returning output
 * DTOs in ApiResponseDTO.
 */
using Pelrifen.Domain.Dtos;

namespace Infrastructure.Services.ApiClient.Interface
{
    public interface ITimeLogApiService
    {
        Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>> GetAsync(DateTime data);

        Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>> GetAsync(DateTime dataInicial, DateTime dataFinal);

        /// <summary>
        /// The admin reads mirror the two overloads above with identical parameters and result
        /// types.
        /// </summary>
        Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>> GetAdminAsync(DateTime data);

        Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>> GetAdminAsync(DateTime dataInicial, DateTime dataFinal);
    }
}

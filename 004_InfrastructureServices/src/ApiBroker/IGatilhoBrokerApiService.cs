/*
 * Contract for posting and deleting a broker job identified by its long jobId.
 */
using Pelrifen.Domain.Dtos;

namespace Infrastructure.Services.ApiBroker;

public interface IGatilhoBrokerApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(long jobId, string agendado);
	Task<ApiResponseDTO<bool>> DeleteAsync(long jobId);
}

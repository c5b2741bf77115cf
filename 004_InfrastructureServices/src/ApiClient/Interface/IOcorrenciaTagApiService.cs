/*
 * Declares an async post of an OcorrenciaTag and a read of the one stored for a given layout.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IOcorrenciaTagApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(OcorrenciaTag ocorrenciaTag);
	Task<ApiResponseDTO<OcorrenciaTag>> GetAsync(string layout);
}

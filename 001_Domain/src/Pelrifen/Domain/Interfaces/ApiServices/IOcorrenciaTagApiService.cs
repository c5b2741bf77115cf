/*
 * Declares storing an OcorrenciaTag and reading back the single OcorrenciaTag for a layout string,
 * both wrapped in ApiResponseDTO.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface IOcorrenciaTagApiService
    {
        #region [Post]
        Task<ApiResponseDTO<bool>> PostAsync(OcorrenciaTag ocorrenciaTag);
        #endregion

        #region [Get]
        Task<ApiResponseDTO<OcorrenciaTag>> GetAsync(string layout);
        #endregion
    }
}

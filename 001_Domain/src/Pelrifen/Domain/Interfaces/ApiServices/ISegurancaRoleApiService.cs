/*
 * Declares one parameterless read returning SegurancaRoleOutputDTO entries wrapped in
 * ApiResponseDTO.
 */
using Pelrifen.Domain.Dtos;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface ISegurancaRoleApiService
    {
        #region [Get]
        Task<ApiResponseDTO<ICollection<SegurancaRoleOutputDTO>>> GetAsync();
        #endregion
    }
}

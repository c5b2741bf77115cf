/*
 * Declares GrupoConta operations wrapped in ApiResponseDTO: single and batch posts, an update, a
 * reorder by layout, a delete by id, and reads by id or by status and layout.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface IGrupoContaApiService
    {
        #region [Post]
        Task<ApiResponseDTO<bool>> PostAsync(ICollection<GrupoConta> grupoContas);
        Task<ApiResponseDTO<bool>> PostAsync(GrupoConta grupoConta);
        #endregion

        #region [Put]
        Task<ApiResponseDTO<bool>> PutAsync(GrupoConta grupoConta);
        Task<ApiResponseDTO<bool>> PutClassificarAsync(ICollection<GrupoContaOrdemDTO> grupoContasOrdem, string layout);
        #endregion

        #region [Delete]
        Task<ApiResponseDTO<bool>> DeleteAsync(int id);
        #endregion

        #region [Get]
        Task<ApiResponseDTO<GrupoConta>> GetAsync(int id);
        Task<ApiResponseDTO<ICollection<GrupoContaOutputDTO>>> GetAsync(string status, string layout);
        /// <summary>
        /// Adds tipo to the two-string overload and returns list DTOs. The argument order is
        /// status, layout, tipo, whereas the PlanoConta counterpart uses status, tipo, layout.
        /// </summary>
        Task<ApiResponseDTO<ICollection<GrupoContaListaOutputDTO>>> GetAsync(string status, string layout, string tipo);
        #endregion
    }
}

/*
 * Declares Mercadologico operations wrapped in ApiResponseDTO: a batch post, a status change by
 * id, a KPI update, a delete by id, and reads by id, by status, by nivel, or by status and nivel
 * together.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface IMercadologicoApiService
    {
        #region [Post]
        Task<ApiResponseDTO<bool>> PostAsync(ICollection<Mercadologico> mercadologicos);
        #endregion

        #region [Put]
        /// <summary>
        /// Takes only an id and a status string, unlike PutKpiAsync, which takes whole entities.
        /// </summary>
        Task<ApiResponseDTO<bool>> PutAsync(int id, string status);
        Task<ApiResponseDTO<bool>> PutKpiAsync(ICollection<Mercadologico> mercadologicos);
        #endregion

        #region [Delete]
        Task<ApiResponseDTO<bool>> DeleteAsync(int id);
        #endregion

        #region [Get]
        Task<ApiResponseDTO<Mercadologico>> GetAsync(int id);
        Task<ApiResponseDTO<ICollection<MercadologicoHierarquiaDTO>>> GetAsync(string status);
        /// <summary>
        /// The nivel overload returns flat MercadologicoKpiDTO rows, while the parameterless
        /// overload returns MercadologicoHierarquiaKpiDTO.
        /// </summary>
        Task<ApiResponseDTO<ICollection<MercadologicoKpiDTO>>> GetKpiAsync(int nivel);
        Task<ApiResponseDTO<ICollection<MercadologicoHierarquiaKpiDTO>>> GetKpiAsync();
        Task<ApiResponseDTO<ICollection<MercadologicoOutputDTO>>> GetAsync(string status, int nivel);
        #endregion
    }
}

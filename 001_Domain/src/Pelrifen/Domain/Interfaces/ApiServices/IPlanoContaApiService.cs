/*
 * Declares PlanoConta operations wrapped in ApiResponseDTO: single and batch posts, an update,
 * reordering, linking, KPI edits, a delete by id, and many reads. The list reads take status, tipo
 * and layout in that order and differ in the DTO shape they return.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface IPlanoContaApiService
    {
        #region [Post]
        Task<ApiResponseDTO<bool>> PostAsync(ICollection<PlanoConta> planoContas);
        Task<ApiResponseDTO<bool>> PostAsync(PlanoConta planoConta);
        #endregion

        #region [Put]
        Task<ApiResponseDTO<bool>> PutAsync(PlanoConta planoConta);
        Task<ApiResponseDTO<bool>> PutClassificarAsync(ICollection<PlanoContaOrdemDTO> planoContasOrdem, string layout);
        /// <summary>
        /// Linking has a single overload and a collection overload over the same
        /// PlanoContaVinculoDTO.
        /// </summary>
        Task<ApiResponseDTO<bool>> PutVincularAsync(PlanoContaVinculoDTO planoContasVinculo);
        Task<ApiResponseDTO<bool>> PutVincularAsync(ICollection<PlanoContaVinculoDTO> planoContasVinculos);
        Task<ApiResponseDTO<bool>> PutKpiAsync(ICollection<PlanoContaKpiDTO> planoContasKpi);
        #endregion

        #region [Delete]
        Task<ApiResponseDTO<bool>> DeleteAsync(int id);
        #endregion

        #region [Get]
        Task<ApiResponseDTO<PlanoConta>> GetAsync(int id);
        Task<ApiResponseDTO<ICollection<PlanoConta>>> GetAsync(string layout);
        Task<ApiResponseDTO<ICollection<PlanoContaOutputDTO>>> GetAsync(string status, string layout);
        /// <summary>
        /// The order here is status, tipo, layout. All three are strings, so arguments passed in
        /// the wrong order still compile.
        /// </summary>
        Task<ApiResponseDTO<ICollection<PlanoContaListaOutputDTO>>> GetAsync(string status, string tipo, string layout);
        Task<ApiResponseDTO<ICollection<PlanoContaListaKpiOutputDTO>>> GetKpiAsync(string status, string tipo, string layout);
        Task<ApiResponseDTO<ICollection<PlanoContaListaVinculoOutputDTO>>> GetVinculoAsync(string status, string tipo, string layout);
        Task<ApiResponseDTO<ICollection<PlanoContaEntradaDadoOutputDTO>>> GetEntradaDadoAsync(string status, string tipo, string layout);
        /// <summary>
        /// Pairs an id with a layout and returns a tags DTO, whereas GetAsync(int id) returns the
        /// entity itself.
        /// </summary>
        Task<ApiResponseDTO<PlanoContaTagsOutputDTO>> GetAsync(int id, string layout);
        #endregion
    }
}

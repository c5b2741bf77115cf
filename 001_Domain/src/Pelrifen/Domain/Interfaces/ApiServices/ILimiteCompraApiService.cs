/*
 * Declares LimiteCompra operations wrapped in ApiResponseDTO: one batch update and four filtered
 * reads. GetEditarAsync and GetAsync share LimiteCompraFilter, while the flutuacao and exportar
 * reads each take their own filter type.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface ILimiteCompraApiService
    {
        #region [Put]
        Task<ApiResponseDTO<bool>> PutAsync(List<LimiteCompraEditadoDTO> limiteComprasEditadoDto);
        #endregion

        #region [Get]
        /// <summary>
        /// Reads LimiteCompraEditarDTO rows, but PutAsync takes LimiteCompraEditadoDTO, so the edit
        /// round trip uses two distinct types.
        /// </summary>
        Task<ApiResponseDTO<ICollection<LimiteCompraEditarDTO>>> GetEditarAsync(LimiteCompraFilter filter);
        Task<ApiResponseDTO<ICollection<LimiteCompraOutputDTO>>> GetAsync(LimiteCompraFilter filter);
        Task<ApiResponseDTO<ICollection<LimiteCompraFlutuacaoDTO>>> GetFlutuacaoAsync(LimiteCompraFlutuacaoFilter filter);
        Task<ApiResponseDTO<ICollection<LimiteCompraExportarMasterDTO>>> GetExportarAsync(LimiteCompraExportarFilter filter);
        #endregion
    }
}

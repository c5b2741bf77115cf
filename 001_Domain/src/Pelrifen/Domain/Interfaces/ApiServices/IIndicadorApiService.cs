/*
 * Declares a batch post of Indicador entities and two reads that share IndicadorFilter, one
 * returning IndicadorDTO rows and the other IndicadorLojaDTO rows.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface IIndicadorApiService
    {
        #region [Post]
        Task<ApiResponseDTO<bool>> PostAsync(ICollection<Indicador> indicadores);
        #endregion

        #region [Get]
        Task<ApiResponseDTO<ICollection<IndicadorDTO>>> GetIndicadoresAsync(IndicadorFilter filter);
        Task<ApiResponseDTO<ICollection<IndicadorLojaDTO>>> GetIndicadoresLojaAsync(IndicadorFilter filter);
        #endregion
    }
}

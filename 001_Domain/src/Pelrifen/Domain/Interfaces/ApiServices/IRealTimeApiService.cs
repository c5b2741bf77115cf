/*
 * Declares two reads that take the same RealTimeFilter and return RealTimeOutputDTO collections,
 * one named for loja and one for mercadologico.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface IRealTimeApiService
    {
        #region [Get]
        Task<ApiResponseDTO<ICollection<RealTimeOutputDTO>>> GetLojaAsync(RealTimeFilter filter);
        Task<ApiResponseDTO<ICollection<RealTimeOutputDTO>>> GetMercadologicoAsync(RealTimeFilter filter);
        #endregion
    }
}

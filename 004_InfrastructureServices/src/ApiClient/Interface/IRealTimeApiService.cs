/*
 * Declares two async real-time reads that share one RealTimeFilter and the same output DTO,
 * grouped by store or by mercadologico.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IRealTimeApiService
{
	Task<ApiResponseDTO<ICollection<RealTimeOutputDTO>>> GetLojaAsync(RealTimeFilter filter);
	Task<ApiResponseDTO<ICollection<RealTimeOutputDTO>>> GetMercadologicoAsync(RealTimeFilter filter);
}

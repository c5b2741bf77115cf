/*
 * Declares async operations for LimiteCompra. Each read takes its own filter type, and the only
 * write is a bulk update of edited DTOs. GetEditarAsync supplies the editable rows that PutAsync
 * sends back as LimiteCompraEditadoDTO.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;

namespace Infrastructure.Services.ApiClient.Interface;
public interface ILimiteCompraApiService
{
	Task<ApiResponseDTO<bool>> PutAsync(List<LimiteCompraEditadoDTO> limiteComprasEditadoDto);
	Task<ApiResponseDTO<ICollection<LimiteCompraEditarDTO>>> GetEditarAsync(LimiteCompraFilter filter);
	Task<ApiResponseDTO<ICollection<LimiteCompraOutputDTO>>> GetAsync(LimiteCompraFilter filter);
	Task<ApiResponseDTO<ICollection<LimiteCompraFlutuacaoDTO>>> GetFlutuacaoAsync(LimiteCompraFlutuacaoFilter filter);
	Task<ApiResponseDTO<ICollection<LimiteCompraExportarMasterDTO>>> GetExportarAsync(LimiteCompraExportarFilter filter);
}

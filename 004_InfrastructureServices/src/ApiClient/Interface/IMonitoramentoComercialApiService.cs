/*
 * Declares async operations for commercial monitoring tied to an orcamentoId: bulk create, update,
 * targeted edits, delete and reads. Edit reads and edit writes come in pairs, and each read
 * returns the DTO shape that its matching write accepts. GetBalanceteSinteticoAsync takes a store
 * and a period instead of a budget.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IMonitoramentoComercialApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, List<Monitoramento> monitoramentos);
	Task<ApiResponseDTO<bool>> PutAsync(List<Monitoramento> monitoramentos);
	/// <summary>
	/// Edits mercadologico values for a single day of the budget. The month variant below takes no
	/// date.
	/// </summary>
	Task<ApiResponseDTO<bool>> PutEditarDiaMercadologicoAsync(int orcamentoId, DateTime data, List<MonitoramentoMercadologicoDTO> monitoramentoMercadologicosDto);
	Task<ApiResponseDTO<bool>> PutEditarMesMercadologicoAsync(int orcamentoId, List<MonitoramentoMercadologicoDTO> monitoramentoMercadologicosDto);
	/// <summary>
	/// Takes MonitoramentoEditarMercadologicoDTO, the same type that GetEditarMercadologicoAsync
	/// returns.
	/// </summary>
	Task<ApiResponseDTO<bool>> PutEditarMercadologicoAsync(int orcamentoId, List<MonitoramentoEditarMercadologicoDTO> monitoramentoEditarMercadologicoDto);
	Task<ApiResponseDTO<bool>> DeleteAsync(int orcamentoId);
	Task<ApiResponseDTO<ICollection<Monitoramento>>> GetAsync(int orcamentoId);
	Task<ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>>> GetEditarAsync(int orcamentoId);
	/// <summary>
	/// The DateTime overload narrows the editable rows to one day, matching
	/// PutEditarDiaMercadologicoAsync.
	/// </summary>
	Task<ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>>> GetEditarAsync(int orcamentoId, DateTime dia);
	Task<ApiResponseDTO<ICollection<MonitoramentoEditarMercadologicoDTO>>> GetEditarMercadologicoAsync(int orcamentoId);
	Task<ApiResponseDTO<ICollection<MonitoramentoComercialOutputDTO>>> GetAsync(MonitoramentoComercialFilter filter);
	Task<ApiResponseDTO<ICollection<BalanceteSinteticoDTO>>> GetBalanceteSinteticoAsync(int lojaId, DateTime periodo);
}

/*
 * Declares async writes of Metrica data and a set of dashboard reads. Every Painel read takes the
 * same MetricaFilter, so one filter instance can drive the whole set. Single-DTO reads return one
 * summary object, while collection reads return per-item breakdowns. Both MetricaDiaria overloads
 * attach daily metrics to an orcamentoId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IMetricaApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(Metrica metrica);
	/// <summary>
	/// Posts one daily metric for a budget. The next overload posts a list in one call.
	/// </summary>
	Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, MetricaDiaria metricaDiaria);
	Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, List<MetricaDiaria> metricasDiarias);
	Task<ApiResponseDTO<MetricaPainelVendaDTO>> GetPainelVendaAsync(MetricaFilter filter);
	/// <summary>
	/// Returns the mercadologico breakdown that goes with GetPainelVendaAsync, for the same filter.
	/// </summary>
	Task<ApiResponseDTO<ICollection<MetricaPainelVendaMercadologicoDTO>>> GetPainelVendaMercadologicoAsync(MetricaFilter filter);
	Task<ApiResponseDTO<ICollection<MetricaPainelParticipacaoOfertaDTO>>> GetPainelParticipacaoOfertaAsync(MetricaFilter filter);
	Task<ApiResponseDTO<MetricaPainelContribuicaoDTO>> GetPainelContribuicaoAsync(MetricaFilter filter);
	Task<ApiResponseDTO<ICollection<MetricaPainelContribuicaoMercadologicoDTO>>> GetPainelContribuicaoMercadologicoAsync(MetricaFilter filter);
	Task<ApiResponseDTO<MetricaPainelCompraDTO>> GetPainelCompraAsync(MetricaFilter filter);
	Task<ApiResponseDTO<ICollection<MetricaPainelCompraMercadologicoDTO>>> GetPainelCompraMercadologicoAsync(MetricaFilter filter);
	Task<ApiResponseDTO<MetricaPainelDespesaDTO>> GetPainelDespesaAsync(MetricaFilter filter);
	Task<ApiResponseDTO<ICollection<MetricaPainelParticipacaoRecebiveisDTO>>> GetPainelParticipacaoRecebiveisAsync(MetricaFilter filter);
	Task<ApiResponseDTO<ICollection<MetricaPainelPrazoMedioPagamentoRecebimentoDTO>>> GetPainelPrazoMedioPagamentoRecebimentoAsync(MetricaFilter filter);
	Task<ApiResponseDTO<MetricaPainelEstoqueDTO>> GetPainelEstoqueAsync(MetricaFilter filter);
	Task<ApiResponseDTO<MetricaPainelResultadoDTO>> GetPainelResultadoAsync(MetricaFilter filter);
	Task<ApiResponseDTO<ICollection<MetricaPainelMercadologicoDTO>>> GetPainelMercadologicosAsync(MetricaFilter filter);
	Task<ApiResponseDTO<ICollection<MetricaPainelVendaVsCompraDTO>>> GetPainelVendaVsCompraAsync(MetricaFilter filter);
	Task<ApiResponseDTO<ICollection<MetricaPainelRecebimentoVsPagamentoDTO>>> GetPainelRecebimentoPagamentoAsync(MetricaFilter filter);
	/// <summary>
	/// Returns data-quality rows under the same MetricaFilter used by the dashboard reads.
	/// </summary>
	Task<ApiResponseDTO<ICollection<MetricaQualidadeDadoDTO>>> GetQualidadeDadoAsync(MetricaFilter filter);
	Task<ApiResponseDTO<MetricaPainelOutraMargemDTO>> GetPainelOutraMargemAsync(MetricaFilter filter);
}

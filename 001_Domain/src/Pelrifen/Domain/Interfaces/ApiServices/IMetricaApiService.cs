/*
 * Declares Metrica operations wrapped in ApiResponseDTO. Three posts store a Metrica, or one or
 * many MetricaDiaria entries under an orcamentoId. Sixteen reads all take a MetricaFilter and each
 * returns its own panel DTO. Several summary panels, namely venda, contribuicao and compra, have a
 * per-Mercadologico collection counterpart built from the same filter.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface IMetricaApiService
    {
        #region [Post]
        Task<ApiResponseDTO<bool>> PostAsync(Metrica metrica);
        /// <summary>
        /// Both MetricaDiaria overloads require the owning orcamentoId, whereas the Metrica
        /// overload above takes none.
        /// </summary>
        Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, MetricaDiaria metricaDiaria);
        Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, List<MetricaDiaria> metricasDiarias);
        #endregion

        #region [Get]
        /// <summary>
        /// Returns a single summary DTO. The ...Mercadologico variant that follows returns a
        /// collection for the same filter.
        /// </summary>
        Task<ApiResponseDTO<MetricaPainelVendaDTO>> GetPainelVendaAsync(MetricaFilter filter);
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
        /// <summary>
        /// Its plural name distinguishes it from the per-section ...Mercadologico reads, and it
        /// returns MetricaPainelMercadologicoDTO rows.
        /// </summary>
        Task<ApiResponseDTO<ICollection<MetricaPainelMercadologicoDTO>>> GetPainelMercadologicosAsync(MetricaFilter filter);
        Task<ApiResponseDTO<ICollection<MetricaPainelVendaVsCompraDTO>>> GetPainelVendaVsCompraAsync(MetricaFilter filter);
        /// <summary>
        /// The method name lacks the Vs that appears in its DTO type name,
        /// MetricaPainelRecebimentoVsPagamentoDTO, so callers must use the name exactly as
        /// declared.
        /// </summary>
        Task<ApiResponseDTO<ICollection<MetricaPainelRecebimentoVsPagamentoDTO>>> GetPainelRecebimentoPagamentoAsync(MetricaFilter filter);
        /// <summary>
        /// The only read not prefixed GetPainel. It takes the same MetricaFilter and returns
        /// MetricaQualidadeDadoDTO rows.
        /// </summary>
        Task<ApiResponseDTO<ICollection<MetricaQualidadeDadoDTO>>> GetQualidadeDadoAsync(MetricaFilter filter);
        #endregion
    }
}

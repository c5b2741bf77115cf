/*
 * Writes metrics and reads metric panels. IncluirAtualizar saves one Metrica, or one or a list of
 * MetricaDiaria tied to an orcamentoId. Every read takes empresaId and a MetricaFilter and returns
 * the DTO named after its panel.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IMetricaAppService
{
    Task<bool> IncluirAtualizar(Metrica metrica, UserAuthDTO userAuth);
    /// <summary>
    /// The list and single-item overloads both take orcamentoId first; the next one accepts a
    /// single MetricaDiaria.
    /// </summary>
    Task<bool> IncluirAtualizar(int orcamentoId, List<MetricaDiaria> metricasDiarias, UserAuthDTO userAuth);
    Task<bool> IncluirAtualizar(int orcamentoId, MetricaDiaria metricaDiaria, UserAuthDTO userAuth);
    /// <summary>
    /// This method and the next one form a pair for the same filter: one returns a single DTO, the
    /// other an ICollection of Mercadologico-level DTOs. Contribution and purchase follow the same
    /// pairing.
    /// </summary>
    Task<MetricaPainelVendaDTO> BuscarPainelVendaPor(int empresaId, int usuarioId, MetricaFilter filter);
    Task<ICollection<MetricaPainelVendaMercadologicoDTO>> BuscarPainelVendaMercadologicoPor(int empresaId,
        int usuarioId, MetricaFilter filter);
    Task<ICollection<MetricaPainelParticipacaoOfertaDTO>> BuscarPainelParticipacaoOfertaPor(int empresaId,
        int usuarioId, MetricaFilter filter);
    Task<MetricaPainelContribuicaoDTO> BuscarPainelContribuicaoPor(int empresaId, int usuarioId, MetricaFilter filter);
    Task<ICollection<MetricaPainelContribuicaoMercadologicoDTO>> BuscarPainelContribuicaoMercadologicoPor(int empresaId, int usuarioId, MetricaFilter filter);
    Task<MetricaPainelCompraDTO> BuscarPainelCompraPor(int empresaId, int usuarioId, MetricaFilter filter);
    Task<ICollection<MetricaPainelCompraMercadologicoDTO>> BuscarCompraMercadologicoPor(int empresaId, int usuarioId, MetricaFilter filter);
    Task<MetricaPainelDespesaDTO> BuscarPainelDespesaPor(int empresaId, int usuarioId, MetricaFilter filter);
    /// <summary>
    /// Unlike most panel reads, this method, BuscarPainelPrazoMedioPagamentoRecebimentoPor and
    /// BuscarPainelRecebimentoVsPagamentoPor take no usuarioId.
    /// </summary>
    Task<ICollection<MetricaPainelParticipacaoRecebiveisDTO>> BuscarPainelParticipacaoRecebiveisPor(int empresaId, MetricaFilter filter);
    Task<ICollection<MetricaPainelPrazoMedioPagamentoRecebimentoDTO>> BuscarPainelPrazoMedioPagamentoRecebimentoPor(int empresaId, MetricaFilter filter);
    Task<MetricaPainelEstoqueDTO> BuscarPainelEstoquePor(int empresaId, int usuarioId, MetricaFilter filter);
    Task<MetricaPainelResultadoDTO> BuscarPainelResultadoPor(int empresaId, int usuarioId, MetricaFilter filter);
    Task<ICollection<MetricaPainelMercadologicoDTO>> BuscarPainelMercadologicoPor(int empresaId, int usuarioId, MetricaFilter filter);
    Task<ICollection<MetricaPainelVendaVsCompraDTO>> BuscarPainelVendaVsCompraPor(int empresaId, int usuarioId, MetricaFilter filter);
    Task<ICollection<MetricaPainelRecebimentoVsPagamentoDTO>> BuscarPainelRecebimentoVsPagamentoPor(int empresaId, MetricaFilter filter);
    /// <summary>
    /// BuscarQualidadeDadoPor returns data-quality rows for the same empresaId, usuarioId and
    /// filter inputs the panels use.
    /// </summary>
    Task<ICollection<MetricaQualidadeDadoDTO>> BuscarQualidadeDadoPor(int empresaId, int usuarioId, MetricaFilter filter);
    Task<MetricaPainelOutraMargemDTO> BuscarPainelOutraMargemPor(int empresaId, int usuarioId, MetricaFilter filter);
}

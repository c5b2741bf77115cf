/*
 * Declares the asynchronous contract for Metrica data. It has three IncluirAtualizar writes and
 * sixteen Buscar…Por reads. Each write takes the caller's UserAuthDTO and returns a Task<bool>; no
 * read takes a UserAuthDTO. Every read is scoped by an empresaId and a MetricaFilter, and returns
 * either one panel DTO or a collection of them. Most reads also take a usuarioId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IMetricaAppService
    {
        /// <summary>
        /// The three IncluirAtualizar overloads differ only in payload: one Metrica; an orcamentoId
        /// with a list of MetricaDiaria; or an orcamentoId with a single MetricaDiaria.
        /// </summary>
        Task<bool> IncluirAtualizar(Metrica metrica, UserAuthDTO userAuth);
        Task<bool> IncluirAtualizar(int orcamentoId, List<MetricaDiaria> metricasDiarias, UserAuthDTO userAuth);
        Task<bool> IncluirAtualizar(int orcamentoId, MetricaDiaria metricaDiaria, UserAuthDTO userAuth);
        Task<MetricaPainelVendaDTO> BuscarPainelVendaPor(int empresaId, int usuarioId, MetricaFilter filter);
        Task<ICollection<MetricaPainelVendaMercadologicoDTO>> BuscarPainelVendaMercadologicoPor(int empresaId, int usuarioId, MetricaFilter filter);
        Task<ICollection<MetricaPainelParticipacaoOfertaDTO>> BuscarPainelParticipacaoOfertaPor(int empresaId, int usuarioId, MetricaFilter filter);
        Task<MetricaPainelContribuicaoDTO> BuscarPainelContribuicaoPor(int empresaId, int usuarioId, MetricaFilter filter);
        Task<ICollection<MetricaPainelContribuicaoMercadologicoDTO>> BuscarPainelContribuicaoMercadologicoPor(int empresaId, int usuarioId, MetricaFilter filter);
        Task<MetricaPainelCompraDTO> BuscarPainelCompraPor(int empresaId, int usuarioId, MetricaFilter filter);
        /// <summary>
        /// Takes the same empresaId, usuarioId and filter as the panel reads around it, even though
        /// its name lacks the Painel prefix.
        /// </summary>
        Task<ICollection<MetricaPainelCompraMercadologicoDTO>> BuscarCompraMercadologicoPor(int empresaId, int usuarioId, MetricaFilter filter);
        Task<MetricaPainelDespesaDTO> BuscarPainelDespesaPor(int empresaId, int usuarioId, MetricaFilter filter);
        /// <summary>
        /// Takes no usuarioId, so it is scoped by empresaId and filter alone.
        /// BuscarPainelPrazoMedioPagamentoRecebimentoPor and BuscarPainelRecebimentoVsPagamentoPor
        /// share this shape.
        /// </summary>
        Task<ICollection<MetricaPainelParticipacaoRecebiveisDTO>> BuscarPainelParticipacaoRecebiveisPor(int empresaId, MetricaFilter filter);
        Task<ICollection<MetricaPainelPrazoMedioPagamentoRecebimentoDTO>> BuscarPainelPrazoMedioPagamentoRecebimentoPor(int empresaId, MetricaFilter filter);
        Task<MetricaPainelEstoqueDTO> BuscarPainelEstoquePor(int empresaId, int usuarioId, MetricaFilter filter);
        Task<MetricaPainelResultadoDTO> BuscarPainelResultadoPor(int empresaId, int usuarioId, MetricaFilter filter);
        Task<ICollection<MetricaPainelMercadologicoDTO>> BuscarPainelMercadologicoPor(int empresaId, int usuarioId, MetricaFilter filter);
        Task<ICollection<MetricaPainelVendaVsCompraDTO>> BuscarPainelVendaVsCompraPor(int empresaId, int usuarioId, MetricaFilter filter);
        Task<ICollection<MetricaPainelRecebimentoVsPagamentoDTO>> BuscarPainelRecebimentoVsPagamentoPor(int empresaId, MetricaFilter filter);
        Task<ICollection<MetricaQualidadeDadoDTO>> BuscarQualidadeDadoPor(int empresaId, int usuarioId, MetricaFilter filter);
    }
}

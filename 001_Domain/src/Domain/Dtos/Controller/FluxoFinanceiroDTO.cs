/*
 * Gathers one financial-flow result: decimal totals and opening and closing balances, detail
 * collections of saldo, entrada, saida and resumo rows, and breakdown and ranking lists built from
 * the participation and top DTOs. Nothing in the class computes a value, so whoever fills it keeps
 * the totals consistent with the rows.
 */
using Pelrifen.Domain.Enums;
using System.Collections.ObjectModel;

namespace Pelrifen.Domain.Dtos.Controller;

public class FluxoFinanceiroDTO
{
    /// <summary>
    /// These are plain settable decimals. TotalEntrada is not derived from TotalReceber and
    /// TotalRecebido, and SaldoFinal is not derived from SaldoInicial.
    /// </summary>
    public decimal TotalReceber { get; set; }
    public decimal TotalRecebido { get; set; }
    public decimal TotalEntrada { get; set; }
    public decimal TotalDespesa { get; set; }
    public decimal TotalFornecedor { get; set; }
    public decimal TotalPagar { get; set; }
    public decimal TotalPago { get; set; }
    public decimal TotalSaida { get; set; }
    public decimal SaldoInicial { get; set; }
    public decimal SaldoFinal { get; set; }
    /// <summary>
    /// Every collection starts empty through a collection expression, so consumers can enumerate or
    /// add without a null check unless a setter assigns null.
    /// </summary>
    public Collection<FluxoFinanceiroSaldoDTO> SaldosDto { get; set; } = [];
    public Collection<FluxoFinanceiroEntradaDTO> EntradasDto { get; set; } = [];
    public Collection<FluxoFinanceiroSaidaDTO> SaidasDto { get; set; } = [];
    public Collection<FluxoFinanceiroResumoDTO> ResumosDto { get; set; } = [];
    /// <summary>
    /// The breakdown and top lists are List rather than Collection, unlike the detail sets above;
    /// each also starts empty.
    /// </summary>
    public List<FluxoFinanceiroParticipacaoDTO> EntradaResumo { get; set; } = [];
    public List<FluxoFinanceiroParticipacaoDTO> EntradaTef { get; set; } = [];
    public List<FluxoFinanceiroParticipacaoDTO> EntradaBandeira { get; set; } = [];
    public List<FluxoFinanceiroParticipacaoDTO> DespesaResumo { get; set; } = [];
    public List<FluxoFinanceiroParticipacaoDTO> FornecedorResumo { get; set; } = [];
    public List<FluxoFinanceiroTopDTO> TopDespesas { get; set; } = [];
    public List<FluxoFinanceiroTopDTO> TopFornecedores { get; set; } = [];

}

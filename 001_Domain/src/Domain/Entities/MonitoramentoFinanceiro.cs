/*
 * Holds one financial tracking row for a budget (Orcamento). The row is identified by company,
 * store, budget and item, and placed in time by Dezena, Semana and Dia. It pairs average receipts
 * per payment kind, and average expense and supplier payments, with the realized figures for the
 * same kinds, and adds daily and accumulated balances. Every value is a plain stored property, and
 * nothing here derives totals or balances from the per-kind fields, so code that fills a row must
 * keep them consistent.
 */
using System;

namespace Pelrifen.Domain.Entities
{
    public class MonitoramentoFinanceiro
    {
        public int EmpresaId { get; set; }
        public int LojaId { get; set; }
        public int OrcamentoId { get; set; }
        public int Item { get; set; }
        public int Dezena { get; set; }
        public int Semana { get; set; }
        public DateTime Dia	{ get; set; }	
        public decimal MediaRecebimentoDinheiro { get; set; }
        public decimal MediaRecebimentoCredito { get; set; }
        public decimal MediaRecebimentoDebito { get; set; }
        public decimal MediaRecebimentoCheque { get; set; }
        public decimal MediaRecebimentoRotativo { get; set; }
        public decimal MediaRecebimentoConvenio	{ get; set; }
        public decimal MediaRecebimentoOutro { get; set; }
        public decimal TotalMediaRecebimento { get; set; }
        public decimal MediaPagamentoDespesa { get; set; }
        public decimal MediaPagamentoFornecedor	{ get; set; }
        public decimal TotalPrevisaoRecebimento { get; set; }
        public decimal RealizadoRecebimentoDinheiro	 { get; set; }
        public decimal RealizadoRecebimentoCredito { get; set; }
        public decimal RealizadoRecebimentoDebito { get; set; }
        public decimal RealizadoRecebimentoCheque { get; set; }
        public decimal RealizadoRecebimentoRotativo	{ get; set; }
        public decimal RealizadoRecebimentoConvenio	{ get; set; }
        public decimal RealizadoRecebimentoOutro { get; set; }
        public decimal TotalRealizadoRecebimento { get; set; }
        public decimal RealizadoPagamentoDespesa { get; set; }
        public decimal RealizadoPagamentoFornecedor	{ get; set; }
        /// <summary>
        /// The realized balance for the day and its running sum, kept beside the SaldoDia and
        /// SaldoAcumulado pair.
        /// </summary>
        public decimal SaldoRealizadoDia { get; set; }  
        public decimal SaldoRealizadoAcumulado { get; set; }
        public decimal SaldoDia { get; set; }
        public decimal SaldoAcumulado { get; set; }

        // Relacionamento com as tabelas
        public virtual Orcamento Orcamento { get; set; }
    }
}

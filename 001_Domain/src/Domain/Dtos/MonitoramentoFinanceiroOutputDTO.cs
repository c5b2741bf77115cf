/*
 * One day of financial monitoring for a store and budget. It holds Semana and Dezena grouping
 * numbers, forecast receipts, realized receipts split by payment method, realized payments, and
 * both realized and projected balances.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class MonitoramentoFinanceiroOutputDTO
    {
        public int Item { get; set; }

        public int? LojaId { get; set; }

        public string? NumeroLoja { get; set; }

        public int? OrcamentoId { get; set; }

        public DateTime? Dia { get; set; }

        public int? Semana { get; set; }

        public int? Dezena { get; set; }

        public decimal TotalPrevisaoRecebimento { get; set; }

        public decimal RealizadoRecebimentoDinheiro { get; set; }

        public decimal RealizadoRecebimentoCredito { get; set; }

        public decimal RealizadoRecebimentoDebito { get; set; }

        public decimal RealizadoRecebimentoCheque { get; set; }

        public decimal RealizadoRecebimentoRotativo { get; set; }

        public decimal RealizadoRecebimentoConvenio { get; set; }

        public decimal RealizadoRecebimentoOutro { get; set; }

        /// <summary>
        /// Stored as given; nothing here sums it from the per-method receipts.
        /// </summary>
        public decimal TotalRealizadoRecebimento { get; set; }

        public decimal RealizadoPagamentoDespesa { get; set; }

        public decimal RealizadoPagamentoFornecedor { get; set; }

        /// <summary>
        /// Realized day balance. SaldoDia and SaldoAcumulado at the end hold the projected
        /// counterparts.
        /// </summary>
        public decimal SaldoRealizadoDia { get; set; }

        public decimal SaldoRealizadoAcumulado { get; set; }

        // Projetado
        public decimal SaldoDia { get; set; }

        public decimal SaldoAcumulado { get; set; }
    }
}

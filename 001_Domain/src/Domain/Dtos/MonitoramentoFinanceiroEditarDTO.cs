/*
 * Editable daily financial row: forecast receipts, realized expense and supplier payments, and day
 * and running balances. Editado marks a changed row.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class MonitoramentoFinanceiroEditarDTO
    {
        public bool Editado { get; set; }

        public int Item { get; set; }

        public DateTime Dia { get; set; }

        public decimal TotalPrevisaoRecebimento { get; set; }

        public decimal RealizadoPagamentoDespesa { get; set; }

        public decimal RealizadoPagamentoFornecedor { get; set; }

        public decimal SaldoDia { get; set; }

        public decimal SaldoAcumulado { get; set; }
    }
}

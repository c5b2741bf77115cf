/*
 * Per-store values used before a budget is calculated: disbursement, average margin and base
 * revenue, plus a label text for the base revenue.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class OrcamentoPreCalculoDTO
    {
        public int LojaId { get; set; }
        public decimal Desembolso { get; set; }
        public decimal MargemMedia { get; set; }
        public decimal FaturamentoBase { get; set; }

        public string FaturamentoBaseLabel { get; set; } = "Faturamento Base: (ano anterior)";
    }
}

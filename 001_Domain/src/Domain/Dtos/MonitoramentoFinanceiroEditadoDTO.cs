/*
 * Records an edited receipt forecast for one numbered item and day.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class MonitoramentoFinanceiroEditadoDTO
    {
        public int Item { get; set; }

        public DateTime Dia { get; set; }

        public decimal TotalPrevisaoRecebimento { get; set; }
    }
}

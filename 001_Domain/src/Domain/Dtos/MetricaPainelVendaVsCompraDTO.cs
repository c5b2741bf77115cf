/*
 * One optionally dated point holding realized net sales and realized purchase value, for comparing
 * the two.
 */
using System.ComponentModel.DataAnnotations;
using Pelrifen.Domain.Enums;
using System.ComponentModel.DataAnnotations.Schema;

namespace Pelrifen.Domain.Dtos
{
    public class MetricaPainelVendaVsCompraDTO
    {
        public DateTime? Data { get; set; }

        public decimal RealizadoVendaLiquida { get; set; }

        public decimal RealizadoValorCompra { get; set; }
    }
}

/*
 * Pairs a Mercadologico label with its budgeted and realized net sales, as one row of a
 * comparison.
 */
using System.ComponentModel.DataAnnotations;
using Pelrifen.Domain.Enums;
using System.ComponentModel.DataAnnotations.Schema;

namespace Pelrifen.Domain.Dtos
{
    public class MetricaPainelVendaMercadologicoDTO
    {
        public string Mercadologico { get; set; }

        public decimal OrcadoVendaLiquida { get; set; }

        public decimal RealizadoVendaLiquida { get; set; }
    }
}

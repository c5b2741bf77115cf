/*
 * Totals of realized sales and purchases with their difference as a value and a percentage. All
 * four are set by the caller, not computed here.
 */
using System.ComponentModel.DataAnnotations;
using Pelrifen.Domain.Enums;
using System.ComponentModel.DataAnnotations.Schema;

namespace Pelrifen.Domain.Dtos
{
    public class MetricaPainelVendaVsCompraResumoDTO
    {
        public decimal TotalRealizadoVenda { get; set; }

        public decimal TotalRealizadoCompra { get; set; }

        public decimal ValorDiferenca { get; set; }

        public double PercentualDiferenca { get; set; }
    }
}

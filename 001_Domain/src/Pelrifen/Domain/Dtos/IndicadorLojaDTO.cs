/*
 * Holds per-store indicators: purchase-to-sale ratio, contribution margin, CMV percentage, average
 * ticket, coupon quantity, floor area, staff, and revenue per square metre and per employee.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos
{
    public class IndicadorLojaDTO
    {
        public int Item { get; set; }
        public int LojaId { get; set; }
        public string NumeroLoja { get; set; }
        public decimal CompraVenda { get; set; }
        public decimal MargemContribuicao { get; set; }
        public decimal PercentualCMV { get; set; }
        public decimal TicketMedio { get; set; }
        public int QuantidadeMediaCupom { get; set; }
        public decimal TotalMetroQuadrado { get; set; }
        public decimal FaturamentoMetroQuadrado { get; set; }
        /// <summary>
        /// Both Label properties have no setter. Each read recomputes them from the current number
        /// through Conversion.KiloFormat.
        /// </summary>
        public string LabelFaturamentoMetroQuadrado => Conversion.KiloFormat(FaturamentoMetroQuadrado);
        public int QuantidadeColaborador { get; set; }
        public decimal FaturamentoColaborador { get; set; }
        public string LabelFaturamentoColaborador => Conversion.KiloFormat(FaturamentoColaborador);
    }
}

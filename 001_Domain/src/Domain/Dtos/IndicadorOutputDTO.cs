/*
 * Aggregated indicators: margins; loss, breakage and consumption percentages; ticket and coupon
 * averages; area and staff totals; and revenue per square metre and per employee. It carries raw
 * decimals only, with no formatted labels.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos;

public class IndicadorOutputDTO
{
    public decimal MargemReserva { get; set; }
    public decimal PercentualPerda { get; set; }
    public decimal PercentualQuebra { get; set; }
    public decimal PercentualConsumo { get; set; }
    public decimal ValorTicketMedio { get; set; }
    /// <summary>
    /// Decimal here, so fractional averages such as 12.5 are kept.
    /// </summary>
    public decimal QuantidadeMediaCupom { get; set; }
    public decimal TotalMetroQuadrado { get; set; }
    public int QuantidadeColaborador { get; set; }
    public decimal CompraVenda { get; set; }
    public decimal MargemContribuicao { get; set; }
    public decimal MargemBruta { get; set; }
    public decimal MargemBrutaSellout { get; set; }
    public decimal MargemLiquida { get; set; }
    public decimal MargemLiquidaSellout { get; set; }
    public decimal PercentualCMV { get; set; }
    public decimal FaturamentoMetroQuadrado { get; set; }
    public decimal FaturamentoColaborador { get; set; }

}

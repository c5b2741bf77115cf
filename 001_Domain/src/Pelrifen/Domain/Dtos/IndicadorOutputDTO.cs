/*
 * Aggregates indicator totals for a panel: reserve margin, loss, breakage and consumption
 * percentages, average ticket, coupon quantity, area, staff, purchase-to-sale ratio, contribution
 * margin, CMV, and revenue per square metre and per employee.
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
    public decimal QuantidadeMediaCupom { get; set; }
    public decimal TotalMetroQuadrado { get; set; }
    public int QuantidadeColaborador { get; set; }
    public decimal CompraVenda { get; set; }
    public decimal MargemContribuicao { get; set; }
    public decimal PercentualCMV { get; set; }
    public decimal FaturamentoMetroQuadrado { get; set; }
    public decimal FaturamentoColaborador { get; set; }
}

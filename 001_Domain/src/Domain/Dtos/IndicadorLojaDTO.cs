/*
 * Holds per-store indicator figures, one row per store, numbered by Item. The two label properties
 * have no setter and are recomputed from their decimal value through Conversion.KiloFormat on
 * every read. Changing the value therefore changes the label.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos;

public class IndicadorLojaDTO
{
	public int Item { get; set; }
	public int LojaId { get; set; }
	public string NumeroLoja { get; set; } = string.Empty;
    public decimal CompraVenda { get; set; }
	public decimal MargemContribuicao { get; set; }
	public decimal MargemBruta { get; set; }
	public decimal MargemBrutaSellout { get; set; }
	public decimal MargemLiquida { get; set; }
	public decimal MargemLiquidaSellout { get; set; }
    public decimal PercentualCMV { get; set; }
    public decimal TicketMedio { get; set; }
    /// <summary>
    /// Average coupon quantity is an int here, while IndicadorOutputDTO holds it as a decimal.
    /// </summary>
    public int QuantidadeMediaCupom { get; set; }
    public decimal TotalMetroQuadrado { get; set; }
    public decimal FaturamentoMetroQuadrado { get; set; }
    public string LabelFaturamentoMetroQuadrado => Conversion.KiloFormat(FaturamentoMetroQuadrado);
    public int QuantidadeColaborador { get; set; }
    public decimal FaturamentoColaborador { get; set; }
    public string LabelFaturamentoColaborador => Conversion.KiloFormat(FaturamentoColaborador);
}

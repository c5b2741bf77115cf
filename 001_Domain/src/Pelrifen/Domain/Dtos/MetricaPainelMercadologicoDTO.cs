/*
 * Summarizes one merchandising category's net sales, contribution and purchases against budget. It
 * derives differences, progress-bar values and percentage labels from the stored amounts alone.
 * Each Participacao divides realized by budget, and each Label divides realized by the matching
 * Total supplied by the caller. Both return "0%" when the divisor is zero.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelMercadologicoDTO
{
    public MetricaPainelMercadologicoDTO()
    {
    }

    public string Mercadologico { get; set; } = string.Empty;

    public decimal OrcadoVendaLiquida { get; set; }
    public decimal RealizadoVendaLiquida { get; set; }
    public decimal VendaDiferenca => RealizadoVendaLiquida - OrcadoVendaLiquida;
    /// <summary>
    /// At or under budget the value is realized/budget*100, e.g. 150 of 200 gives 75. Above budget
    /// it caps at 100, and a zero budget gives 0.
    /// </summary>
    public double VendaProgresso => VendaDiferenca <= 0 ? Convert.ToDouble(OrcadoVendaLiquida == 0 ? 0 : RealizadoVendaLiquida / OrcadoVendaLiquida * 100) : 100;
    /// <summary>
    /// p0 multiplies the ratio by 100 and rounds, so 150/200 renders as about 75% in the current
    /// culture's percent format.
    /// </summary>
    public string VendaParticipacao => OrcadoVendaLiquida == 0 ? "0%" : $"{(RealizadoVendaLiquida / OrcadoVendaLiquida):p0}";
    public decimal TotalVenda { get; set; }
    public string LabelVendaParticipacao => TotalVenda == 0 ? "0%" : $"{(RealizadoVendaLiquida / TotalVenda):p0}";

    public decimal OrcadoValorContribuicao { get; set; }
    public decimal RealizadoValorContribuicao { get; set; }
    public decimal ContribuicaoDiferenca => RealizadoValorContribuicao - OrcadoValorContribuicao;
    public double ContribuicaoProgresso => ContribuicaoDiferenca <= 0 ? Convert.ToDouble(OrcadoValorContribuicao == 0 ? 0 : RealizadoValorContribuicao / OrcadoValorContribuicao * 100) : 100;
    public string ContribuicaoParticipacao => OrcadoValorContribuicao == 0 ? "0%" : $"{(RealizadoValorContribuicao / OrcadoValorContribuicao):p0}";
    public decimal TotalContribuicao { get; set; }
    public string LabelContribuicaoParticipacao => TotalContribuicao == 0 ? "0%" : $"{(RealizadoValorContribuicao / TotalContribuicao):p0}";

    public decimal OrcadoValorCompraFlutuante { get; set; }
    public decimal RealizadoValorCompra { get; set; }
    /// <summary>
    /// The sign is reversed from sales: a positive value means purchases remain below the floating
    /// budget.
    /// </summary>
    public decimal CompraDiferenca => OrcadoValorCompraFlutuante - RealizadoValorCompra;
    /// <summary>
    /// Purchases over budget show 100; otherwise the ratio applies, e.g. 90 of 120 gives 75.
    /// </summary>
    public double CompraProgresso => CompraDiferenca < 0 ? 100 : Convert.ToDouble(OrcadoValorCompraFlutuante == 0 ? 0 : RealizadoValorCompra / OrcadoValorCompraFlutuante * 100);
    public string CompraParticipacao => OrcadoValorCompraFlutuante == 0 ? "0%" : $"{(RealizadoValorCompra / OrcadoValorCompraFlutuante):p0}";
    public decimal TotalCompra { get; set; }
    public string LabelCompraParticipacao => TotalCompra == 0 ? "0%" : $"{(RealizadoValorCompra / TotalCompra):p0}";
}

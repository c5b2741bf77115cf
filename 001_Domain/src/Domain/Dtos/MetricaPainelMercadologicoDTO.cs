/*
 * Computes, for one merchandise category, how realized sales, contribution and purchases compare
 * with their budgets and with the panel totals. Each block derives a difference, a progress value
 * capped at 100, a budget-ratio label and a share-of-total label, all recomputed on every read. A
 * zero budget or zero total gives 0 instead of dividing.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelMercadologicoDTO
{
    public string Mercadologico { get; set; } = string.Empty;

    public decimal OrcadoVendaLiquida { get; set; }
    public decimal RealizadoVendaLiquida { get; set; }
    public decimal VendaDiferenca => RealizadoVendaLiquida - OrcadoVendaLiquida;
    /// <summary>
    /// For example, a budget of 200 and realized sales of 150 give 75. Any realized value above
    /// budget gives 100, including positive sales against a zero budget.
    /// </summary>
    public double VendaProgresso => VendaDiferenca > 0 ? 100 : (double)(OrcadoVendaLiquida == 0 ? 0 : RealizadoVendaLiquida / OrcadoVendaLiquida * 100);
    public string VendaParticipacao => OrcadoVendaLiquida != 0 ? (RealizadoVendaLiquida / OrcadoVendaLiquida).ToString("p0") : "0%";
    public decimal TotalVenda { get; set; }
    /// <summary>
    /// Shows the category's share of the panel total as a whole-number percentage; for example, 150
    /// of 600 gives about 25 percent.
    /// </summary>
    public string LabelVendaParticipacao => TotalVenda != 0 ? (RealizadoVendaLiquida / TotalVenda).ToString("p0") : "0%";

    public decimal OrcadoValorContribuicao { get; set; }
    public decimal RealizadoValorContribuicao { get; set; }
    public decimal ContribuicaoDiferenca => RealizadoValorContribuicao - OrcadoValorContribuicao;
    public double ContribuicaoProgresso => ContribuicaoDiferenca > 0 ? 100 : (double)(OrcadoValorContribuicao == 0 ? 0 : RealizadoValorContribuicao / OrcadoValorContribuicao * 100);
    public string ContribuicaoParticipacao => OrcadoValorContribuicao != 0 ? (RealizadoValorContribuicao / OrcadoValorContribuicao).ToString("p0") : "0%";
    public decimal TotalContribuicao { get; set; }
    public string LabelContribuicaoParticipacao => TotalContribuicao != 0 ? (RealizadoValorContribuicao / TotalContribuicao).ToString("p0") : "0%";

    public decimal OrcadoValorCompraFlutuante { get; set; }
    public decimal RealizadoValorCompra { get; set; }
    /// <summary>
    /// The sign is reversed here: exceeding the purchase budget makes the difference negative,
    /// which pins CompraProgresso at 100. For example, a budget of 1000 with 1200 realized gives
    /// -200 and a progress of 100.
    /// </summary>
    public decimal CompraDiferenca => OrcadoValorCompraFlutuante - RealizadoValorCompra;
    public double CompraProgresso => CompraDiferenca < 0 ? 100 : (double)(OrcadoValorCompraFlutuante == 0 ? 0 : RealizadoValorCompra / OrcadoValorCompraFlutuante * 100);
    public string CompraParticipacao => OrcadoValorCompraFlutuante != 0 ? (RealizadoValorCompra / OrcadoValorCompraFlutuante).ToString("p0") : "0%";
    public decimal TotalCompra { get; set; }
    public string LabelCompraParticipacao => TotalCompra != 0 ? (RealizadoValorCompra / TotalCompra).ToString("p0") : "0%";
}

/*
 * Holds one store's analytics figures for a current period and an earlier period, and derives
 * differences, percentage changes, display labels and indicator strings from them. Only the
 * settable properties store data; every other member is an expression recomputed on each read, so
 * it always reflects the current stored values. Each percentage change divides the difference by
 * the earlier value and falls back to 0 when that value is zero. The indicator strings depend on
 * the metric: for sales, contribution, margin, ticket and coupon count a rise gets the positive
 * token. For purchase-to-sales ratio, CMV, offers, losses, breakage and consumption a fall gets
 * it.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos.Analytics;

public class AnaliseLojaDTO
{
    public int LojaId { get; set; }

    public string NumeroLoja { get; set; } = null!;

    public decimal VendaPeriodo { get; set; }

    /// <summary>
    /// KiloFormat comes from Pelrifen.Domain.Utils; each Label property only formats its source
    /// value for display and holds no state of its own.
    /// </summary>
    public string LabelVendaPeriodo => VendaPeriodo.KiloFormat();

    public decimal VendaAnterior { get; set; }

    public string LabelVendaAnterior => VendaAnterior.KiloFormat();

    public decimal VendaDiferenca => VendaPeriodo - VendaAnterior;

    /// <summary>
    /// Example: VendaPeriodo 1 200 and VendaAnterior 1 000 give VendaDiferenca 200 and a ratio of
    /// 0.2; with VendaAnterior 0 the ratio is 0 even when current sales are positive.
    /// </summary>
    public double VendaPercentualDiferenca => VendaAnterior != 0 ? (double)(VendaDiferenca / VendaAnterior) : 0;

    /// <summary>
    /// The double ratio is compared to exactly 0, so the neutral token appears only when the
    /// difference is zero or the earlier value is zero.
    /// </summary>
    public string VendaResultadoDiferenca => VendaPercentualDiferenca == 0 ? "i-analytics-nenhum" : VendaPercentualDiferenca > 0 ? "i-analytics-acima-positivo" : "i-analytics-abaixo-negativo";

    public decimal VendaDevolucaoPeriodo { get; set; }

    public decimal VendaDevolucaoAnterior { get; set; }

    public double ParticipacaoVendaPeriodo { get; set; }

    /// <summary>
    /// The stored value is a fraction, and "p2" multiplies it by 100 using the current culture, so
    /// 0.125 is shown as 12.50 percent.
    /// </summary>
    public string LabelParticipacaoVendaPeriodo => ParticipacaoVendaPeriodo.ToString("p2");

    public decimal VendaMetroPeriodo { get; set; }

    public string LabelVendaMetroPeriodo => VendaMetroPeriodo.KiloFormat();

    public decimal VendaColaboradorPeriodo { get; set; }

    public string LabelVendaColaboradorPeriodo => VendaColaboradorPeriodo.KiloFormat();

    public decimal ContribuicaoPeriodo { get; set; }

    public string LabelContribuicaoPeriodo => ContribuicaoPeriodo.KiloFormat();

    public decimal ContribuicaoAnterior { get; set; }

    public string LabelContribuicaoAnterior => ContribuicaoAnterior.KiloFormat();

    public decimal ContribuicaoDiferenca => ContribuicaoPeriodo - ContribuicaoAnterior;

    public double ContribuicaoPercentualDiferenca => ContribuicaoAnterior != 0 ? (double)(ContribuicaoDiferenca / ContribuicaoAnterior) : 0;

    public string ContribuicaoResultadoDiferenca => ContribuicaoPercentualDiferenca == 0 ? "i-analytics-nenhum" : ContribuicaoPercentualDiferenca > 0 ? "i-analytics-acima-positivo" : "i-analytics-abaixo-negativo";

    public decimal CompraPeriodo { get; set; }

    public string LabelCompraPeriodo => CompraPeriodo.KiloFormat();

    public decimal CompraAnterior { get; set; }

    public string LabelCompraAnterior => CompraAnterior.KiloFormat();

    public decimal CompraDiferenca => CompraPeriodo - CompraAnterior;

    public double CompraPercentualDiferenca => CompraAnterior != 0 ? (double)(CompraDiferenca / CompraAnterior) : 0;

    /// <summary>
    /// Purchases use the direction-only tokens "subiu" and "baixou" instead of the positive or
    /// negative ones.
    /// </summary>
    public string CompraResultadoDiferenca => CompraPercentualDiferenca == 0 ? "i-analytics-nenhum" : CompraPercentualDiferenca < 0 ? "i-analytics-baixou" : "i-analytics-subiu";

    /// <summary>
    /// Purchases are divided by net sales, meaning sales minus returns. Example: purchases 800,
    /// sales 1 000 and returns 200 give 800 / 800 = 1.
    /// </summary>
    public decimal CompraVendaPeriodo => VendaPeriodo != 0 ? CompraPeriodo / (VendaPeriodo - VendaDevolucaoPeriodo) : 0;

    public decimal CompraVendaAnterior => VendaAnterior != 0 ? CompraAnterior / (VendaAnterior - VendaDevolucaoAnterior) : 0;

    public decimal CompraVendaDiferenca => CompraVendaPeriodo - CompraVendaAnterior;
    /// <summary>
    /// This compares the absolute change in the ratio, not a percentage change, and a lower
    /// purchase-to-sales ratio gets the positive token.
    /// </summary>
    public string CompraVendaResultadoDiferenca => CompraVendaDiferenca == 0 ? "i-analytics-nenhum" : CompraVendaDiferenca < 0 ? "i-analytics-abaixo-positivo" : "i-analytics-acima-negativo";

    public decimal MargemPeriodo { get; set; }

    public decimal MargemAnterior { get; set; }

    public decimal MargemDiferenca => MargemPeriodo - MargemAnterior;

    /// <summary>
    /// Margin has no percentage change; its stored values are compared directly, and a rise is
    /// positive.
    /// </summary>
    public string MargemResultadoDiferenca => MargemDiferenca == 0 ? "i-analytics-nenhum" : MargemDiferenca > 0 ? "i-analytics-acima-positivo" : "i-analytics-abaixo-negativo";

    public decimal CMVPeriodo { get; set; }

    public decimal CMVAnterior { get; set; }

    public decimal CMVDiferenca => CMVPeriodo - CMVAnterior;
    /// <summary>
    /// For CMV the direction is reversed: a drop gets the positive token and a rise gets the
    /// negative one.
    /// </summary>
    public string CMVResultadoDiferenca => CMVDiferenca == 0 ? "i-analytics-nenhum" : CMVDiferenca < 0 ? "i-analytics-abaixo-positivo" : "i-analytics-acima-negativo";

    public decimal OfertaPeriodo { get; set; }

    public string LabelOfertaPeriodo => OfertaPeriodo.KiloFormat();

    public decimal OfertaAnterior { get; set; }

    public string LabelOfertaAnterior => OfertaAnterior.KiloFormat();

    public decimal OfertaDiferenca => OfertaPeriodo - OfertaAnterior;

    public double OfertaPercentualDiferenca => OfertaAnterior != 0 ? (double)(OfertaDiferenca / OfertaAnterior) : 0;

    /// <summary>
    /// A reduction in offers is marked positive, the opposite of the sales rule.
    /// </summary>
    public string OfertaResultadoDiferenca => OfertaPercentualDiferenca == 0 ? "i-analytics-nenhum" : OfertaPercentualDiferenca < 0 ? "i-analytics-abaixo-positivo" : "i-analytics-acima-negativo";

    public decimal TicketMedioPeriodo { get; set; }

    /// <summary>
    /// "c2" formats the value as currency with two decimals in the current culture.
    /// </summary>
    public string LabelTicketMedioPeriodo => TicketMedioPeriodo.ToString("c2");

    public decimal TicketMedioAnterior { get; set; }

    public decimal TicketMedioDiferenca => TicketMedioPeriodo - TicketMedioAnterior;

    public double TicketMedioPercentualDiferenca => TicketMedioAnterior != 0 ? (double)(TicketMedioDiferenca / TicketMedioAnterior) : 0;

    public string TicketMedioResultadoDiferenca => TicketMedioPercentualDiferenca == 0 ? "i-analytics-nenhum" : TicketMedioPercentualDiferenca > 0 ? "i-analytics-acima-positivo" : "i-analytics-abaixo-negativo";

    public decimal QuantidadeCupomPeriodo { get; set; }

    public decimal QuantidadeCupomAnterior { get; set; }

    public decimal QuantidadeCupomDiferenca => QuantidadeCupomPeriodo - QuantidadeCupomAnterior;

    public double QuantidadeCupomPercentualDiferenca => QuantidadeCupomAnterior != 0 ? (double)(QuantidadeCupomDiferenca / QuantidadeCupomAnterior) : 0;

    public string QuantidadeCupomResultadoDiferenca => QuantidadeCupomPercentualDiferenca == 0 ? "i-analytics-nenhum" : QuantidadeCupomPercentualDiferenca > 0 ? "i-analytics-acima-positivo" : "i-analytics-abaixo-negativo";

    public decimal PerdaPeriodo { get; set; }

    /// <summary>
    /// Losses are shown as a share of the same period's sales. When sales are zero, the fixed text
    /// "0,00%" is returned without culture formatting.
    /// </summary>
    public string LabelPerdaPeriodo => VendaPeriodo != 0 ? (PerdaPeriodo / VendaPeriodo).ToString("p2") : "0,00%";

    public decimal PerdaAnterior { get; set; }

    public string LabelPerdaAnterior => VendaAnterior != 0 ? (PerdaAnterior / VendaAnterior).ToString("p2") : "0,00%";

    public decimal PerdaDiferenca => PerdaPeriodo - PerdaAnterior;
    /// <summary>
    /// When the earlier loss is zero, any increase counts as 1, a 100 percent rise, so the
    /// indicator still turns negative. Example: 0 to 50 gives 1, while 0 to 0 gives 0.
    /// </summary>
    public double PerdaPercentualDiferenca => PerdaAnterior != 0 ? (double)(PerdaDiferenca / PerdaAnterior) : PerdaDiferenca > 0 ? 1 : 0;
    public string PerdaResultadoDiferenca => PerdaPercentualDiferenca == 0 ? "i-analytics-nenhum" : PerdaPercentualDiferenca < 0 ? "i-analytics-abaixo-positivo" : "i-analytics-acima-negativo";

    public decimal QuebraPeriodo { get; set; }

    public string LabelQuebraPeriodo => VendaPeriodo != 0 ? (QuebraPeriodo / VendaPeriodo).ToString("p2") : "0,00%";

    public decimal QuebraAnterior { get; set; }

    public string LabelQuebraAnterior => VendaAnterior != 0 ? (QuebraAnterior / VendaAnterior).ToString("p2") : "0,00%";

    public decimal QuebraDiferenca => QuebraPeriodo - QuebraAnterior;
    /// <summary>
    /// Uses the same zero-base rule as losses: breakage going from 0 to 30 yields 1.
    /// </summary>
    public double QuebraPercentualDiferenca => QuebraAnterior != 0 ? (double)(QuebraDiferenca / QuebraAnterior) : QuebraDiferenca > 0 ? 1 : 0;
    public string QuebraResultadoDiferenca => QuebraPercentualDiferenca == 0 ? "i-analytics-nenhum" : QuebraPercentualDiferenca < 0 ? "i-analytics-abaixo-positivo" : "i-analytics-acima-negativo";

    public decimal ConsumoPeriodo { get; set; }

    public string LabelConsumoPeriodo => VendaPeriodo != 0 ? (ConsumoPeriodo / VendaPeriodo).ToString("p2") : "0,00%";

    public decimal ConsumoAnterior { get; set; }

    public string LabelConsumoAnterior => VendaAnterior != 0 ? (ConsumoAnterior / VendaAnterior).ToString("p2") : "0,00%";

    public decimal ConsumoDiferenca => ConsumoPeriodo - ConsumoAnterior;
    /// <summary>
    /// Uses the same zero-base rule as losses and breakage, applied to consumption.
    /// </summary>
    public double ConsumoPercentualDiferenca => ConsumoAnterior != 0 ? (double)(ConsumoDiferenca / ConsumoAnterior) : ConsumoDiferenca > 0 ? 1 : 0;
    public string ConsumoResultadoDiferenca => ConsumoPercentualDiferenca == 0 ? "i-analytics-nenhum" : ConsumoPercentualDiferenca < 0 ? "i-analytics-abaixo-positivo" : "i-analytics-acima-negativo";

    /// <summary>
    /// Store rows of the Metas blocks (AnalyticsAppService.GetReports with MetasPorLoja).
    /// </summary>
    public string LojaApelido { get; set; }
    /// <summary>
    /// These stored values have no labels, differences or indicators of their own and are passed
    /// through exactly as set.
    /// </summary>
    public decimal VendaLiquida { get; set; }
    public decimal VlrCmvPrvVenLiq { get; set; }
    public decimal VlrCmVenLiq { get; set; }
    public decimal PercentualCmvCmv { get; set; }
    public int Cupon { get; set; }
    public decimal ValorEstoqueAntes { get; set; }
    public decimal TotalEstoque { get; set; }
    public decimal TotalDiasEstoque { get; set; }
    public decimal ValorEstoqueAtual { get; set; }
    public decimal PrecisaoPercentual { get; set; }
    public decimal Valor { get; set; }
    public decimal ValorEntrada { get; set; }
    public decimal ValorEstoqueInicial { get; set; }
    public decimal ValorEstoqueFinal { get; set; }
    public decimal PercentualMediaEntrada { get; set; }
}

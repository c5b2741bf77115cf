/*
 * Turns a collection of per-store analytics rows into dashboard totals that compare a current
 * period with a previous one. Every total is a computed property that re-sums AnaliseLoja on each
 * read, so nothing is cached and results follow any change to the collection. Each metric follows
 * the same chain: period and previous sums, their difference, a fractional change relative to the
 * previous value, and a result key picked from the sign of that change. Ratios check their
 * denominator and return 0 when it is zero.
 */
using Pelrifen.Domain.Dtos.Analytics;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelrifen.Domain.Dtos.Analytics
{
    public class DashboardLojaDTO
    {
        /// <summary>
        /// Every computed total reads from this collection. It starts empty, so sums are 0 and each
        /// ratio falls back to its zero value. If it is set to null, any total that is read will
        /// throw.
        /// </summary>
        public Collection<AnaliseLojaDTO> AnaliseLoja { get; set; } = new Collection<AnaliseLojaDTO>();

        public decimal TotalVendaPeriodo => AnaliseLoja.Sum(x => x.VendaPeriodo);
        public decimal TotalVendaAnterior => AnaliseLoja.Sum(x => x.VendaAnterior);
        public decimal TotalVendaDiferenca => TotalVendaPeriodo - TotalVendaAnterior;
        /// <summary>
        /// This is a fraction, not a percent: 1200 against 1000 gives 0.2. A previous value of zero
        /// yields 0 even when current sales are positive.
        /// </summary>
        public double TotalVendaPercentualDiferenca
            => TotalVendaAnterior == 0M ? 0 : (double)(TotalVendaDiferenca / TotalVendaAnterior);
        /// <summary>
        /// The key comes only from the sign of the fraction. Because a zero previous value forces
        /// the fraction to 0, growth from nothing also gets the neutral key.
        /// </summary>
        public string TotalVendaResultadoDiferenca
            => TotalVendaPercentualDiferenca == 0 ? "i-analytics-nenhum" : TotalVendaPercentualDiferenca > 0 ? "i-analytics-acima-positivo" : "i-analytics-abaixo-negativo";


        public decimal TotalContribuicaoPeriodo => AnaliseLoja.Sum(x => x.ContribuicaoPeriodo);
        public decimal TotalContribuicaoAnterior => AnaliseLoja.Sum(x => x.ContribuicaoAnterior);
        public decimal TotalContribuicaoDiferenca => TotalContribuicaoPeriodo - TotalContribuicaoAnterior;
        public double TotalContribuicaoPercentualDiferenca
           => TotalContribuicaoAnterior == 0M ? 0 : (double)(TotalContribuicaoDiferenca / TotalContribuicaoAnterior);
        public string TotalContribuicaoResultadoDiferenca
            => TotalContribuicaoPercentualDiferenca == 0 ? "i-analytics-nenhum" : TotalContribuicaoPercentualDiferenca > 0 ? "i-analytics-acima-positivo" : "i-analytics-abaixo-negativo";



        public decimal TotalCompraPeriodo => AnaliseLoja.Sum(x => x.CompraPeriodo);
        public decimal TotalCompraAnterior => AnaliseLoja.Sum(x => x.CompraAnterior);
        public decimal TotalCompraDiferenca => TotalCompraPeriodo - TotalCompraAnterior;
        public double TotalCompraPercentualDiferenca
         => TotalCompraAnterior == 0M ? 0 : (double)(TotalCompraDiferenca / TotalCompraAnterior);
        /// <summary>
        /// Purchases use direction-only keys (baixou/subiu) instead of the positive/negative pairs
        /// used for sales.
        /// </summary>
        public string TotalCompraResultadoDiferenca
            => TotalCompraPercentualDiferenca == 0 ? "i-analytics-nenhum" : TotalCompraPercentualDiferenca < 0 ? "i-analytics-baixou" : "i-analytics-subiu";

        /// <summary>
        /// Purchases are divided by sales net of returns. For example, purchases 800, sales 1100
        /// and returns 100 give 800 / 1000 = 0.8. The sums are recomputed on every read.
        /// </summary>
        public decimal TotalCompraVendaPeriodo => AnaliseLoja.Sum(x => x.VendaPeriodo) != 0 ? AnaliseLoja.Sum(x => x.CompraPeriodo) / (AnaliseLoja.Sum(x => x.VendaPeriodo) - (AnaliseLoja.Sum(x => x.VendaDevolucaoPeriodo))) : 0;
        /// <summary>
        /// Turns the ratio into a percent for display and caps it at 100. For example, 0.8 becomes
        /// 80 and 1.3 becomes 100. Values below zero are passed through unchanged.
        /// </summary>
        public double LabelTotalCompraVendaPeriodo => (double)(TotalCompraVendaPeriodo > 1 ? 100 : TotalCompraVendaPeriodo * 100);
        public decimal TotalCompraVendaAnterior => AnaliseLoja.Sum(x => x.VendaAnterior) != 0 ? AnaliseLoja.Sum(x => x.CompraAnterior) / (AnaliseLoja.Sum(x => x.VendaAnterior) - (AnaliseLoja.Sum(x => x.VendaDevolucaoAnterior))) : 0;
        public decimal TotalCompraVendaDiferenca => TotalCompraVendaPeriodo - TotalCompraVendaAnterior;
        /// <summary>
        /// The keys are the reverse of those for sales: a lower purchase-to-sales ratio gets the
        /// positive key, and a higher one gets the negative key.
        /// </summary>
        public string TotalCompraVendaResultadoDiferenca
           => TotalCompraVendaDiferenca == 0 ? "i-analytics-nenhum" : TotalCompraVendaDiferenca < 0 ? "i-analytics-abaixo-positivo" : "i-analytics-acima-negativo";

        /// <summary>
        /// Margin is contribution over sales. For example, 300 / 1200 = 0.25.
        /// </summary>
        public decimal TotalMargemPeriodo => TotalVendaPeriodo != 0 ? TotalContribuicaoPeriodo / TotalVendaPeriodo : 0;
        public double LabelTotalMargemPeriodo => (double)(TotalMargemPeriodo > 1 ? 100 : TotalMargemPeriodo * 100);
        public decimal TotalMargemAnterior => TotalVendaAnterior != 0 ? TotalContribuicaoAnterior / TotalVendaAnterior : 0;
        public decimal TotalMargemDiferenca => TotalMargemPeriodo - TotalMargemAnterior;
        /// <summary>
        /// This compares the two margin fractions directly, so a move from 0.25 to 0.20 gives -0.05
        /// and the negative key.
        /// </summary>
        public string TotalMargemResultadoDiferenca
           => TotalMargemDiferenca == 0 ? "i-analytics-nenhum" : TotalMargemDiferenca > 0 ? "i-analytics-acima-positivo" : "i-analytics-abaixo-negativo";
        /// <summary>
        /// Derived as the complement of margin, so 0.25 becomes 0.75. When the margin is exactly 0,
        /// including when there are no sales, this returns 0 instead of 1.
        /// </summary>
        public decimal TotalCMVPeriodo => TotalMargemPeriodo != 0 ? 1 - TotalMargemPeriodo : 0;
        public double LabelTotalCMVPeriodo => (double)(TotalCMVPeriodo > 1 ? 100 : TotalCMVPeriodo * 100);
        /// <summary>
        /// The previous value comes from summed CMVAnterior divided by previous sales, not from the
        /// margin complement used for the period value. The difference below therefore compares two
        /// figures derived in different ways.
        /// </summary>
        public decimal TotalCMVAnterior => TotalVendaAnterior != 0 ? (
            AnaliseLoja.Sum(x => x.CMVAnterior) / TotalVendaAnterior) : 0;
        public decimal TotalCMVDiferenca => TotalCMVPeriodo - TotalCMVAnterior;
        /// <summary>
        /// A lower CMV is treated as favourable and gets the positive key.
        /// </summary>
        public string TotalCMVResultadoDiferenca
           => TotalCMVDiferenca == 0 ? "i-analytics-nenhum" : TotalCMVDiferenca < 0 ? "i-analytics-abaixo-positivo" : "i-analytics-acima-negativo";

        public decimal TotalOfertaPeriodo => AnaliseLoja.Sum(x => x.OfertaPeriodo);
        public decimal TotalOfertaAnterior => AnaliseLoja.Sum(x => x.OfertaAnterior);
        public decimal TotalOfertaDiferenca => TotalOfertaPeriodo - TotalOfertaAnterior;
        public double TotalOfertaPercentualDiferenca
         => TotalOfertaAnterior == 0M ? 0 : (double)(TotalOfertaDiferenca / TotalOfertaAnterior);
        /// <summary>
        /// Offer growth is treated as unfavourable: an increase gets the negative key.
        /// </summary>
        public string TotalOfertaResultadoDiferenca
            => TotalOfertaPercentualDiferenca == 0 ? "i-analytics-nenhum" : TotalOfertaPercentualDiferenca < 0 ? "i-analytics-abaixo-positivo" : "i-analytics-acima-negativo";

        /// <summary>
        /// None of the computed properties in this class read these top lists. They are plain
        /// settable collections that start empty.
        /// </summary>
        public Collection<ListaProdutoDTO> TopVendaProduto { get; set; } = new Collection<ListaProdutoDTO>();
        public Collection<ListaProdutoDTO> TopContribuicaoProduto { get; set; } = new Collection<ListaProdutoDTO>();
        public Collection<ListaProdutoDTO> TopCompraProduto { get; set; } = new Collection<ListaProdutoDTO>();
        public Collection<ListaCompraFornecedorDTO> TopFornecedor { get; set; } = new Collection<ListaCompraFornecedorDTO>();

        public decimal TotalQuantidadeCupomPeriodo => AnaliseLoja.Sum(x => x.QuantidadeCupomPeriodo);
        public decimal TotalQuantidadeCupomAnterior => AnaliseLoja.Sum(x => x.QuantidadeCupomAnterior);
        public decimal TotalQuantidadeCupomDiferenca => TotalQuantidadeCupomPeriodo - TotalQuantidadeCupomAnterior;
        public double TotalQuantidadeCupomPercentualDiferenca
            => TotalQuantidadeCupomAnterior == 0M ? 0 : (double)(TotalQuantidadeCupomDiferenca / TotalQuantidadeCupomAnterior);
        public string TotalQuantidadeCupomResultadoDiferenca
            => TotalQuantidadeCupomPercentualDiferenca == 0 ? "i-analytics-nenhum" : TotalQuantidadeCupomPercentualDiferenca > 0 ? "i-analytics-acima-positivo" : "i-analytics-abaixo-negativo";

        /// <summary>
        /// Average ticket is sales per coupon. For example, 1200 / 40 = 30. It is 0 when there are
        /// no coupons.
        /// </summary>
        public decimal TotalTicketMedioPeriodo => TotalQuantidadeCupomPeriodo != 0 ? TotalVendaPeriodo / TotalQuantidadeCupomPeriodo : 0;
        public decimal TotalTicketMedioAnterior => TotalQuantidadeCupomAnterior != 0 ? TotalVendaAnterior / TotalQuantidadeCupomAnterior : 0;
        public decimal TotalTicketMedioDiferenca => TotalTicketMedioPeriodo - TotalTicketMedioAnterior;
        /// <summary>
        /// Computed from the two averages, so it reflects the change in value per coupon rather
        /// than the change in total sales.
        /// </summary>
        public double TotalTicketMedioPercentualDiferenca
            => TotalTicketMedioAnterior == 0M ? 0 : (double)(TotalTicketMedioDiferenca / TotalTicketMedioAnterior);
        public string TotalTicketMedioResultadoDiferenca
            => TotalTicketMedioPercentualDiferenca == 0 ? "i-analytics-nenhum" : TotalTicketMedioPercentualDiferenca > 0 ? "i-analytics-acima-positivo" : "i-analytics-abaixo-negativo";

        #region Consumo

        public decimal TotalConsumoPeriodo => AnaliseLoja.Sum(x => x.ConsumoPeriodo);
        /// <summary>
        /// Consumption as a share of the same period's sales. For example, 60 / 1200 = 0.05.
        /// </summary>
        public double TotalPercentualConsumoPeriodo
            => TotalVendaPeriodo == 0M ? 0 : (double)(TotalConsumoPeriodo / TotalVendaPeriodo);
        public decimal TotalConsumoAnterior => AnaliseLoja.Sum(x => x.ConsumoAnterior);
        public double TotalPercentualConsumoAnterior
            => TotalVendaAnterior == 0M ? 0 : (double)(TotalConsumoAnterior / TotalVendaAnterior);
        public decimal TotalConsumoDiferenca => TotalConsumoPeriodo - TotalConsumoAnterior;
        /// <summary>
        /// Unlike sales, a zero previous value with any increase reports 1, which is a 100% rise.
        /// This means growth from nothing still produces the negative key below instead of the
        /// neutral one.
        /// </summary>
        public double TotalConsumoPercentualDiferenca
            => TotalConsumoAnterior == 0M ? TotalConsumoDiferenca > 0 ? 1 : 0
            : (double)(TotalConsumoDiferenca / TotalConsumoAnterior);
        /// <summary>
        /// A rise in consumption is unfavourable, so it gets the negative key.
        /// </summary>
        public string TotalConsumoResultadoDiferenca
            => TotalConsumoPercentualDiferenca == 0 ? "i-analytics-nenhum" : TotalConsumoPercentualDiferenca < 0 ? "i-analytics-abaixo-positivo" : "i-analytics-acima-negativo";


        #endregion



        #region Quebra

        public decimal TotalQuebraPeriodo => AnaliseLoja.Sum(x => x.QuebraPeriodo);
        /// <summary>
        /// Breakage as a fraction of period sales. It is 0 when there are no sales.
        /// </summary>
        public double TotalPercentualQuebraPeriodo
            => TotalVendaPeriodo == 0M ? 0 : (double)(TotalQuebraPeriodo / TotalVendaPeriodo);
        public decimal TotalQuebraAnterior => AnaliseLoja.Sum(x => x.QuebraAnterior);
        public double TotalPercentualQuebraAnterior
            => TotalVendaAnterior == 0M ? 0 : (double)(TotalQuebraAnterior / TotalVendaAnterior);
        public decimal TotalQuebraDiferenca => TotalQuebraPeriodo - TotalQuebraAnterior;
        /// <summary>
        /// Uses the same rule as consumption: growth from a zero previous value reports 1, and any
        /// other case with a zero previous value reports 0.
        /// </summary>
        public double TotalQuebraPercentualDiferenca
            => TotalQuebraAnterior == 0M ? TotalQuebraDiferenca > 0 ? 1 : 0 : (double)(TotalQuebraDiferenca / TotalQuebraAnterior);
        /// <summary>
        /// A fall in breakage gets the positive key.
        /// </summary>
        public string TotalQuebraResultadoDiferenca
            => TotalQuebraPercentualDiferenca == 0 ? "i-analytics-nenhum" : TotalQuebraPercentualDiferenca < 0 ? "i-analytics-abaixo-positivo" : "i-analytics-acima-negativo";

        #endregion

        #region Perda

        public decimal TotalPerdaPeriodo => AnaliseLoja.Sum(x => x.PerdaPeriodo);
        /// <summary>
        /// Loss as a fraction of period sales. For example, 24 / 1200 = 0.02.
        /// </summary>
        public double TotalPercentualPerdaPeriodo
            => TotalVendaPeriodo == 0M ? 0 : (double)(TotalPerdaPeriodo / TotalVendaPeriodo);
        public decimal TotalPerdaAnterior => AnaliseLoja.Sum(x => x.PerdaAnterior);
        public double TotalPercentualPerdaAnterior
            => TotalVendaAnterior == 0M ? 0 : (double)(TotalPerdaAnterior / TotalVendaAnterior);
        public decimal TotalPerdaDiferenca => TotalPerdaPeriodo - TotalPerdaAnterior;
        /// <summary>
        /// Uses the same rule as consumption and breakage: an increase from a zero previous value
        /// is reported as a full 100% rise.
        /// </summary>
        public double TotalPerdaPercentualDiferenca
            => TotalPerdaAnterior == 0M ? TotalPerdaDiferenca > 0 ? 1 : 0 : (double)(TotalPerdaDiferenca / TotalPerdaAnterior);
        /// <summary>
        /// A rise in loss gets the negative key, and a fall gets the positive key.
        /// </summary>
        public string TotalPerdaResultadoDiferenca
            => TotalPerdaPercentualDiferenca == 0 ? "i-analytics-nenhum" : TotalPerdaPercentualDiferenca < 0 ? "i-analytics-abaixo-positivo" : "i-analytics-acima-negativo";

        #endregion
    }
}

/*
 * Builds store-wide totals for a mercadológico dashboard from the per-store rows in AnaliseLoja,
 * comparing a current period with a previous one. Every total is a computed property that sums the
 * rows again on each read, so nothing is cached and the values always match the collection's
 * current contents. Each metric follows the same chain: period and previous totals, their
 * difference, a fractional change, and a string chosen from the sign of that change. Ratio metrics
 * are built from the summed totals rather than averaged per store.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelrifen.Domain.Dtos.Analytics
{
    public class DashboardMercadologicoDTO
    {
        // Total Venda
        public decimal TotalVendaPeriodo => AnaliseLoja.Sum(x => x.VendaPeriodo);
        public decimal TotalVendaAnterior => AnaliseLoja.Sum(x => x.VendaAnterior);
        public decimal TotalVendaDiferenca => TotalVendaPeriodo - TotalVendaAnterior;
        /// <summary>
        /// Change as a fraction, not a percentage: previous 200 and period 250 give a difference of
        /// 50 and 0.25. A zero previous total yields 0 instead of dividing by zero.
        /// </summary>
        public double TotalVendaPercentualDiferenca => TotalVendaAnterior != 0 ? (double)(TotalVendaDiferenca / TotalVendaAnterior) : 0;

        public string TotalVendaResultadoDiferenca
        {
            get
            {
                // Maps the sign of the change to one of three strings. An exact zero gives the
                // neutral one, and that includes the zero returned when the previous total is
                // zero.
                if (TotalVendaPercentualDiferenca == 0)
                    return "i-analytics-nenhum";
                return TotalVendaPercentualDiferenca > 0 ? "i-analytics-acima-positivo" : "i-analytics-abaixo-negativo";
            }
        }

        // Total Contribuição
        public decimal TotalContribuicaoPeriodo => AnaliseLoja.Sum(x => x.ContribuicaoPeriodo);
        public decimal TotalContribuicaoAnterior => AnaliseLoja.Sum(x => x.ContribuicaoAnterior);
        public decimal TotalContribuicaoDiferenca => TotalContribuicaoPeriodo - TotalContribuicaoAnterior;
        public double TotalContribuicaoPercentualDiferenca => TotalContribuicaoAnterior != 0 ? (double)(TotalContribuicaoDiferenca / TotalContribuicaoAnterior) : 0;

        public string TotalContribuicaoResultadoDiferenca
        {
            get
            {
                if (TotalContribuicaoPercentualDiferenca == 0)
                    return "i-analytics-nenhum";
                return TotalContribuicaoPercentualDiferenca > 0 ? "i-analytics-acima-positivo" : "i-analytics-abaixo-negativo";
            }
        }

        // Total Compra
        public decimal TotalCompraPeriodo => AnaliseLoja.Sum(x => x.CompraPeriodo);
        public decimal TotalCompraAnterior => AnaliseLoja.Sum(x => x.CompraAnterior);
        public decimal TotalCompraDiferenca => TotalCompraPeriodo - TotalCompraAnterior;
        public double TotalCompraPercentualDiferenca => TotalCompraAnterior != 0 ? (double)(TotalCompraDiferenca / TotalCompraAnterior) : 0;

        public string TotalCompraResultadoDiferenca
        {
            get
            {
                if (TotalCompraPercentualDiferenca == 0)
                    return "i-analytics-nenhum";

                // Purchases use a different pair of strings, which only say the total went up or
                // down instead of marking it positive or negative.
                return TotalCompraPercentualDiferenca < 0 ? "i-analytics-baixou" : "i-analytics-subiu";
            }
        }

        // Total Compra Venda Período
        public decimal TotalCompraVendaPeriodo => AnaliseLoja.Sum(x => x.VendaPeriodo) != 0 && AnaliseLoja.Sum(x => x.VendaPeriodo) - AnaliseLoja.Sum(x => x.VendaDevolucaoPeriodo) != 0 ? AnaliseLoja.Sum(x => x.CompraPeriodo) / (AnaliseLoja.Sum(x => x.VendaPeriodo) - AnaliseLoja.Sum(x => x.VendaDevolucaoPeriodo)) : 0;
        /// <summary>
        /// Scales the ratio to a display value. A ratio above 1 is shown as 100, and anything else,
        /// including a negative ratio, is multiplied by 100. Purchases of 400 against sales of 1000
        /// minus 200 in returns give 400/800 = 0.5 and a label of 50.
        /// </summary>
        public double LabelTotalCompraVendaPeriodo => (double)(TotalCompraVendaPeriodo > 1 ? 100 : TotalCompraVendaPeriodo * 100);
        /// <summary>
        /// Same ratio for the previous period: purchases divided by sales net of returns. It
        /// returns 0 when either gross or net sales are zero, so the division cannot fail.
        /// </summary>
        public decimal TotalCompraVendaAnterior => AnaliseLoja.Sum(x => x.VendaAnterior) != 0 && AnaliseLoja.Sum(x => x.VendaAnterior) - AnaliseLoja.Sum(x => x.VendaDevolucaoAnterior) != 0 ? AnaliseLoja.Sum(x => x.CompraAnterior) / (AnaliseLoja.Sum(x => x.VendaAnterior) - AnaliseLoja.Sum(x => x.VendaDevolucaoAnterior)) : 0;
        /// <summary>
        /// Difference in ratio points, not a relative change. The string below is chosen from this
        /// difference because no percentage is computed for this metric.
        /// </summary>
        public decimal TotalCompraVendaDiferenca => TotalCompraVendaPeriodo - TotalCompraVendaAnterior;

        public string TotalCompraVendaResultadoDiferenca
        {
            get
            {
                if (TotalCompraVendaDiferenca == 0)
                    return "i-analytics-nenhum";

                // Here a fall maps to the positive string and a rise to the negative one, the
                // reverse of the sales strings.
                return TotalCompraVendaDiferenca < 0 ? "i-analytics-abaixo-positivo" : "i-analytics-acima-negativo";
            }
        }

        // Total Margem Período
        public decimal TotalMargemPeriodo => TotalVendaPeriodo != 0 ? TotalContribuicaoPeriodo / TotalVendaPeriodo : 0;
        /// <summary>
        /// Margin is total contribution over total sales: contribution 300 and sales 1200 give 0.25
        /// and a label of 25. The same cap at 100 applies.
        /// </summary>
        public double LabelTotalMargemPeriodo => (double)(TotalMargemPeriodo > 1 ? 100 : TotalMargemPeriodo * 100);
        public decimal TotalMargemAnterior => TotalVendaAnterior != 0 ? TotalContribuicaoAnterior / TotalVendaAnterior : 0;
        /// <summary>
        /// Compared by the difference in margin points, again with no relative percentage.
        /// </summary>
        public decimal TotalMargemDiferenca => TotalMargemPeriodo - TotalMargemAnterior;

        public string TotalMargemResultadoDiferenca
        {
            get
            {
                if (TotalMargemDiferenca == 0)
                    return "i-analytics-nenhum";
                return TotalMargemDiferenca > 0 ? "i-analytics-acima-positivo" : "i-analytics-abaixo-negativo";
            }
        }

        // Total CMV Período
        public decimal TotalCMVPeriodo => TotalMargemPeriodo != 0 ? 1 - TotalMargemPeriodo : 0;
        public double LabelTotalCMVPeriodo => (double)(TotalCMVPeriodo > 1 ? 100 : TotalCMVPeriodo * 100);
        /// <summary>
        /// CMV is one minus the margin, but a margin of exactly zero yields 0 rather than 1. With a
        /// margin of 0.25 it is 0.75 and the label is 75.
        /// </summary>
        public decimal TotalCMVAnterior => TotalMargemAnterior != 0 ? 1 - TotalMargemAnterior : 0;
        public decimal TotalCMVDiferenca => TotalCMVPeriodo - TotalCMVAnterior;

        public string TotalCMVResultadoDiferenca
        {
            get
            {
                if (TotalCMVDiferenca == 0)
                    return "i-analytics-nenhum";

                // A lower CMV maps to the positive string and a higher one to the negative string.
                return TotalCMVDiferenca < 0 ? "i-analytics-abaixo-positivo" : "i-analytics-acima-negativo";
            }
        }

        // Total Oferta
        public decimal TotalOfertaPeriodo => AnaliseLoja.Sum(x => x.OfertaPeriodo);
        public decimal TotalOfertaAnterior => AnaliseLoja.Sum(x => x.OfertaAnterior);
        public decimal TotalOfertaDiferenca => TotalOfertaPeriodo - TotalOfertaAnterior;
        public double TotalOfertaPercentualDiferenca => TotalOfertaAnterior != 0 ? (double)(TotalOfertaDiferenca / TotalOfertaAnterior) : 0;

        public string TotalOfertaResultadoDiferenca
        {
            get
            {
                if (TotalOfertaPercentualDiferenca == 0)
                    return "i-analytics-nenhum";
                // For offers, an increase maps to the negative string and a decrease to the
                // positive one.
                return TotalOfertaPercentualDiferenca < 0 ? "i-analytics-abaixo-positivo" : "i-analytics-acima-negativo";
            }
        }

        // Total TicketMedio
        public decimal TotalQuantidadeCupomPeriodo => AnaliseLoja.Sum(x => x.QuantidadeCupomPeriodo);
        public decimal TotalQuantidadeCupomAnterior => AnaliseLoja.Sum(x => x.QuantidadeCupomAnterior);
        public decimal TotalQuantidadeCupomDiferenca => TotalQuantidadeCupomPeriodo - TotalQuantidadeCupomAnterior;
        public double TotalQuantidadeCupomPercentualDiferenca => TotalQuantidadeCupomAnterior != 0 ? (double)(TotalQuantidadeCupomDiferenca / TotalQuantidadeCupomAnterior) : 0;

        public string TotalQuantidadeCupomResultadoDiferenca
        {
            get
            {
                if (TotalQuantidadeCupomPercentualDiferenca == 0)
                    return "i-analytics-nenhum";
                return TotalQuantidadeCupomPercentualDiferenca > 0 ? "i-analytics-acima-positivo" : "i-analytics-abaixo-negativo";
            }
        }

        /// <summary>
        /// Ticket médio is total sales over total coupon count, taken from the summed totals. For
        /// example, 5000 over 200 coupons gives 25, and the result is 0 when there are no coupons.
        /// </summary>
        public decimal TotalTicketMedioPeriodo => TotalQuantidadeCupomPeriodo != 0 ? TotalVendaPeriodo / TotalQuantidadeCupomPeriodo : 0;
        public decimal TotalTicketMedioAnterior => TotalQuantidadeCupomAnterior != 0 ? TotalVendaAnterior / TotalQuantidadeCupomAnterior : 0;
        public decimal TotalTicketMedioDiferenca => TotalTicketMedioPeriodo - TotalTicketMedioAnterior;
        public double TotalTicketMedioPercentualDiferenca => TotalTicketMedioAnterior != 0 ? (double)(TotalTicketMedioDiferenca / TotalTicketMedioAnterior) : 0;

        public string TotalTicketMedioResultadoDiferenca
        {
            get
            {
                if (TotalTicketMedioPercentualDiferenca == 0)
                    return "i-analytics-nenhum";
                return TotalTicketMedioPercentualDiferenca > 0 ? "i-analytics-acima-positivo" : "i-analytics-abaixo-negativo";
            }
        }
        public decimal TotalPerdaPeriodo => AnaliseLoja.Sum(x => x.PerdaPeriodo);
        public decimal TotalPerdaAnterior => AnaliseLoja.Sum(x => x.PerdaAnterior);
        public decimal TotalPerdaDiferenca => TotalPerdaPeriodo - TotalPerdaAnterior;
        /// <summary>
        /// Unlike sales, a zero previous loss with a positive current loss reports a change of 1
        /// (100%), so that growth does not show as neutral. Otherwise a zero previous total gives
        /// 0.
        /// </summary>
        public double TotalPerdaPercentualDiferenca => TotalPerdaAnterior != 0 ? (double)(TotalPerdaDiferenca / TotalPerdaAnterior) : TotalPerdaDiferenca > 0 ? 1 : 0;

        public string TotalPerdaResultadoDiferenca
        {
            get
            {
                if (TotalPerdaPercentualDiferenca == 0)
                    return "i-analytics-nenhum";
                // Losses read inversely: any increase gives the negative string and any decrease
                // the positive one. Quebra and Consumo below follow the same rules.
                return TotalPerdaPercentualDiferenca > 0 ? "i-analytics-acima-negativo" : "i-analytics-abaixo-positivo";
            }
        }


        public decimal TotalQuebraPeriodo => AnaliseLoja.Sum(x => x.QuebraPeriodo);
        public decimal TotalQuebraAnterior => AnaliseLoja.Sum(x => x.QuebraAnterior);
        public decimal TotalQuebraDiferenca => TotalQuebraPeriodo - TotalQuebraAnterior;
        public double TotalQuebraPercentualDiferenca => TotalQuebraAnterior != 0 ? (double)(TotalQuebraDiferenca / TotalQuebraAnterior) : TotalQuebraDiferenca > 0 ? 1 : 0;

        public string TotalQuebraResultadoDiferenca
        {
            get
            {
                if (TotalQuebraPercentualDiferenca == 0)
                    return "i-analytics-nenhum";
                return TotalQuebraPercentualDiferenca > 0 ? "i-analytics-acima-negativo" : "i-analytics-abaixo-positivo";
            }
        }

        public decimal TotalConsumoPeriodo => AnaliseLoja.Sum(x => x.ConsumoPeriodo);
        public decimal TotalConsumoAnterior => AnaliseLoja.Sum(x => x.ConsumoAnterior);
        public decimal TotalConsumoDiferenca => TotalConsumoPeriodo - TotalConsumoAnterior;
        public double TotalConsumoPercentualDiferenca => TotalConsumoAnterior != 0 ? (double)(TotalConsumoDiferenca / TotalConsumoAnterior) : TotalConsumoDiferenca > 0 ? 1 : 0;

        public string TotalConsumoResultadoDiferenca
        {
            get
            {
                if (TotalConsumoPercentualDiferenca == 0)
                    return "i-analytics-nenhum";
                return TotalConsumoPercentualDiferenca > 0 ? "i-analytics-acima-negativo" : "i-analytics-abaixo-positivo";
            }
        }

        /// <summary>
        /// Per-store rows that feed every total above. The Sum calls throw if this is set to null.
        /// An empty collection makes every total, ratio and label 0 and every result string
        /// neutral.
        /// </summary>
        public Collection<AnaliseLojaDTO> AnaliseLoja { get; set; } = new Collection<AnaliseLojaDTO>();

        /// <summary>
        /// Product lists for sales, contribution and purchases; they are filled by the caller and
        /// the totals never read them.
        /// </summary>
        public Collection<ListaProdutoDTO> TopVendaProduto { get; set; } = new Collection<ListaProdutoDTO>();
        public Collection<ListaProdutoDTO> TopContribuicaoProduto { get; set; } = new Collection<ListaProdutoDTO>();
        public Collection<ListaProdutoDTO> TopCompraProduto { get; set; } = new Collection<ListaProdutoDTO>();

        /// <summary>
        /// Supplier list, likewise independent of the totals.
        /// </summary>
        public Collection<ListaCompraFornecedorDTO> TopFornecedor { get; set; } = new Collection<ListaCompraFornecedorDTO>();
    }
}

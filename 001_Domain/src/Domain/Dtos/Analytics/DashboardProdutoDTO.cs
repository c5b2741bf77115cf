/*
 * Holds one product's figures for a current and a previous period and derives the comparisons from
 * them. Quantity, sales, days sold, contribution, margin, ticket médio and coupon count are stored
 * as the caller sets them. Each gets a difference and a fractional change computed on read. Unit
 * price is derived from sales over quantity.
 */
namespace Pelrifen.Domain.Dtos.Analytics
{
    public class DashboardProdutoDTO
    {
        public int ProdutoId { get; set; }
        public string Descricao { get; set; }
        public string Volume { get; set; }

        /// <summary>
        /// Average unit price: sales of 300 over a quantity of 20 give 15, and the result is 0 when
        /// no quantity was sold.
        /// </summary>
        public decimal PrecoVendaPeriodo => QuantidadePeriodo != 0 ? VendaPeriodo / QuantidadePeriodo : 0;
        public decimal PrecoVendaAnterior => QuantidadeAnterior != 0 ? VendaAnterior / QuantidadeAnterior : 0;
        public decimal PrecoVendaDiferenca => PrecoVendaPeriodo - PrecoVendaAnterior;
        /// <summary>
        /// Fractional change with a fallback for a zero previous value: growth from zero reports 1
        /// (100%), while no change or a fall reports 0.
        /// </summary>
        public double PrecoVendaPercentualDiferenca => PrecoVendaAnterior != 0 ? (double)(PrecoVendaDiferenca / PrecoVendaAnterior) : PrecoVendaDiferenca > 0 ? 1 : 0;

        public decimal QuantidadePeriodo { get; set; }
        public decimal QuantidadeAnterior { get; set; }
        public decimal QuantidadeDiferenca => QuantidadePeriodo - QuantidadeAnterior;
        public double QuantidadePercentualDiferenca => QuantidadeAnterior != 0 ? (double)(QuantidadeDiferenca / QuantidadeAnterior) : QuantidadeDiferenca > 0 ? 1 : 0;

        public decimal VendaPeriodo { get; set; }
        public decimal VendaAnterior { get; set; }
        public decimal VendaDiferenca => VendaPeriodo - VendaAnterior;
        public double VendaPercentualDiferenca => VendaAnterior != 0 ? (double)(VendaDiferenca / VendaAnterior) : VendaDiferenca > 0 ? 1 : 0;

        public decimal QuantidadeDiasVendidoPeriodo { get; set; }
        public decimal QuantidadeDiasVendidoAnterior { get; set; }
        public decimal QuantidadeDiasVendidoDiferenca => QuantidadeDiasVendidoPeriodo - QuantidadeDiasVendidoAnterior;
        public double QuantidadeDiasVendidoPercentualDiferenca => QuantidadeDiasVendidoAnterior != 0 ? (double)(QuantidadeDiasVendidoDiferenca / QuantidadeDiasVendidoAnterior) : QuantidadeDiasVendidoDiferenca > 0 ? 1 : 0;

        public decimal ContribuicaoPeriodo { get; set; }
        public decimal ContribuicaoAnterior { get; set; }
        public decimal ContribuicaoDiferenca => ContribuicaoPeriodo - ContribuicaoAnterior;
        /// <summary>
        /// Contribution can be negative, so this divides by the magnitude of the previous value to
        /// keep the sign of the change tied to its direction. Previous -100 and period -50 give a
        /// difference of 50 and +0.5. With a zero previous value the result is 1, 0 or -1,
        /// following the sign of the difference.
        /// </summary>
        public double ContribuicaoPercentualDiferenca => ContribuicaoAnterior != 0 ? (ContribuicaoAnterior > 0 ? (double)(ContribuicaoDiferenca / ContribuicaoAnterior) : (double)(ContribuicaoDiferenca / -ContribuicaoAnterior)) : ContribuicaoDiferenca == 0 ? 0 : ContribuicaoDiferenca > 0 ? 1 : -1;

        public decimal MargemPeriodo { get; set; }
        public decimal MargemAnterior { get; set; }
        public decimal MargemDiferenca => MargemPeriodo - MargemAnterior;
        /// <summary>
        /// Margin uses the same magnitude-based rule as contribution.
        /// </summary>
        public double MargemPercentualDiferenca => MargemAnterior != 0 ? (MargemAnterior > 0 ? (double)(MargemDiferenca / MargemAnterior) : (double)(MargemDiferenca / -MargemAnterior)) : MargemDiferenca == 0 ? 0 : MargemDiferenca > 0 ? 1 : -1;

        public decimal TicketMedioPeriodo { get; set; }
        public decimal TicketMedioAnterior { get; set; }
        public decimal TicketMedioDiferenca => TicketMedioPeriodo - TicketMedioAnterior;
        public double TicketMedioPercentualDiferenca => TicketMedioAnterior != 0 ? (double)(TicketMedioDiferenca / TicketMedioAnterior) : TicketMedioDiferenca > 0 ? 1 : 0;

        public decimal QuantidadeCupomPeriodo { get; set; }
        public decimal QuantidadeCupomAnterior { get; set; }
        public decimal QuantidadeCupomDiferenca => QuantidadeCupomPeriodo - QuantidadeCupomAnterior;
        public double QuantidadeCupomPercentualDiferenca => QuantidadeCupomAnterior != 0 ? (double)(QuantidadeCupomDiferenca / QuantidadeCupomAnterior) : QuantidadeCupomDiferenca > 0 ? 1 : 0;
    }
}

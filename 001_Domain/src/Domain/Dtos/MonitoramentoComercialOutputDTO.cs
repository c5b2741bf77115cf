/*
 * Carries one commercial monitoring row for a store, date and Mercadologico. It holds budgeted,
 * realized and balance figures for sales, contribution, margins, CMV, purchases and stock. Most
 * members are plain values filled by the caller. Two performance properties fall back to a
 * difference of other fields while their stored value is zero. The margin and percentage
 * properties divide by net sales or purchase value, return 0 rather than divide by zero, and give
 * fractions that are not multiplied by 100.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class MonitoramentoComercialOutputDTO
    {
        public int? LojaId { get; set; }

        public string? NumeroLoja { get; set; }

        public int? OrcamentoId { get; set; }

        public int Item { get; set; }

        public int? Dezena { get; set; }

        public DateTime? Data { get; set; }

        public int? MercadologicoId { get; set; }

        public string? Mercadologico { get; set; }

        public string? Comprador { get; set; }

        // orçado
        public decimal OrcadoVendaLiquida { get; set; }

        public decimal OrcadoVendaParticipacao { get; set; }

        // realizado
        public decimal RealizadoVendaLiquida { get; set; }

        /// <summary>
        /// Zero means "not set": the getter then computes a value instead, so an explicit
        /// assignment of 0 is never kept.
        /// </summary>
        private decimal performanceVendaLiquida;

        public decimal PerformanceVendaLiquida
        {
            // Example: with nothing stored, PerformanceVendaRealizado 0.35 and
            // OrcadoVendaParticipacao 0.30 give 0.05.
            get { return performanceVendaLiquida == 0 ? PerformanceVendaRealizado - OrcadoVendaParticipacao : performanceVendaLiquida; }
            set { performanceVendaLiquida = value; }
        }

        public decimal PerformanceVendaRealizado { get; set; }

        public decimal ParticipacaoVendaRealizado { get; set; }

        public decimal VendaComOferta { get; set; }

        public decimal VendaSemOferta { get; set; }

        public int QuantidadeCupom { get; set; }

        public decimal TicketMedio { get; set; }

        /// <summary>
        /// Feeds the two sell-out margins below, which return 0 while this is zero.
        /// </summary>
        public decimal RealizadoValorSellOut { get; set; }

        // saldo
        public decimal SaldoVendaDia { get; set; }

        public decimal SaldoVendaAcumulado { get; set; }

        // contribuição
        public decimal OrcadoValorContribuicao { get; set; }

        public decimal OrcadoMargemContribuicao { get; set; }

        public decimal RealizadoValorContribuicao { get; set; }

        public decimal RealizadoMargemContribuicao { get; set; }

        private decimal performanceValorContribuicao;

        public decimal PerformanceValorContribuicao
        {
            // Same fallback rule, using realized minus budgeted contribution margin: 0.22 and 0.25
            // give -0.03.
            get { return performanceValorContribuicao == 0 ? RealizadoMargemContribuicao - OrcadoMargemContribuicao : performanceValorContribuicao; }
            set { performanceValorContribuicao = value; }
        }

        // saldo contribuição
        public decimal SaldoContribuicaoDia { get; set; }

        public decimal SaldoValorContribuicao { get; set; }

        public decimal SaldoContribuicaoAcumulado { get; set; }

        // margem liquida
        public decimal RealizadoCustoSemImposto { get; set; }

        public decimal RealizadoTotalImpostoDebito { get; set; }

        public decimal RealizadoTotalOperacional { get; set; }

        public decimal RealizadoMargemLiquida
        {
            get
            {
                // Net margin as a fraction of net sales. Sales 1000, cost 600, tax debit 100 and
                // operating 150 give (1000 - 600 - 100 - 150) / 1000 = 0.15.
                if (RealizadoVendaLiquida != 0)
                    return (RealizadoVendaLiquida - RealizadoCustoSemImposto - RealizadoTotalImpostoDebito - RealizadoTotalOperacional) / RealizadoVendaLiquida;

                return 0;
            }
        }

        public decimal RealizadoMargemLiquidaSellout
        {
            get
            {
                // Also returns 0 when RealizadoValorSellOut is zero, even with sales present. The
                // sell-out value is taken off cost, so sell-out 50 turns the example above into
                // (1000 - 550 - 100 - 150) / 1000 = 0.20.
                if (RealizadoVendaLiquida != 0 && RealizadoValorSellOut != 0)
                    return (RealizadoVendaLiquida - (RealizadoCustoSemImposto - RealizadoValorSellOut) - RealizadoTotalImpostoDebito - RealizadoTotalOperacional) / RealizadoVendaLiquida;

                return 0;
            }
        }

        public decimal RealizadoMargemBruta
        {
            get
            {
                // Gross margin leaves out operating expenses: the same figures give (1000 - 600 -
                // 100) / 1000 = 0.30.
                if (RealizadoVendaLiquida != 0)
                    return (RealizadoVendaLiquida - RealizadoCustoSemImposto - RealizadoTotalImpostoDebito) / RealizadoVendaLiquida;

                return 0;
            }
        }

        public decimal RealizadoMargemBrutaSellout
        {
            get
            {
                // Gross margin with sell-out taken off cost, guarded the same way: sell-out 50
                // gives 0.35.
                if (RealizadoVendaLiquida != 0 && RealizadoValorSellOut != 0)
                    return (RealizadoVendaLiquida - (RealizadoCustoSemImposto - RealizadoValorSellOut) - RealizadoTotalImpostoDebito) / RealizadoVendaLiquida;

                return 0;
            }
        }

        // cmv
        public decimal OrcadoPercentualCMV { get; set; }

        public decimal OrcadoValorCMV { get; set; }

        public decimal OrcadoPercentualPerdas { get; set; }

        public decimal OrcadoPercentualQuebras { get; set; }

        public decimal OrcadoPercentualConsumo { get; set; }

        public decimal OrcadoValorCompra { get; set; }

        public decimal OrcadoValorCompraFlutuante { get; set; }

        public decimal RealizadoPercentualCMV { get; set; }

        public decimal RealizadoValorEntradaCompra { get; set; }

        public decimal RealizadoValorSaidaCompra { get; set; }

        public decimal RealizadoValorCompra { get; set; }

        public decimal RealizadoPerda { get; set; }

        public decimal PercentualPerda
        {
            get
            {
                // Loss as a fraction of realized purchases, for example 30 / 1500 = 0.02. Returns
                // 0 when purchases are zero.
                if (RealizadoValorCompra != 0)
                    return RealizadoPerda / RealizadoValorCompra;

                return 0;
            }
        }

        public decimal RealizadoQuebra { get; set; }

        /// <summary>
        /// Same ratio for breakage, with the same zero-purchase guard.
        /// </summary>
        public decimal PercentualQuebra
        {
            get
            {
                if (RealizadoValorCompra != 0)
                    return RealizadoQuebra / RealizadoValorCompra;

                return 0;
            }
        }

        public decimal RealizadoConsumo { get; set; }

        /// <summary>
        /// Consumption over realized purchases, with the same guard.
        /// </summary>
        public decimal PercentualConsumo
        {
            get
            {
                if (RealizadoValorCompra != 0)
                    return RealizadoConsumo / RealizadoValorCompra;

                return 0;
            }
        }

        // saldo cmv
        public decimal SaldoCMVDia { get; set; }

        public decimal SaldoCMVAcumulado { get; set; }

        // saldo compra
        public decimal SaldoCompraDia { get; set; }

        public decimal SaldoCompraAcumulado { get; set; }

        // estoque
        public decimal SaldoTroca { get; set; }

        public decimal SaldoEstoqueTotal { get; set; }

        public decimal EstoqueDDV { get; set; }
    }
}

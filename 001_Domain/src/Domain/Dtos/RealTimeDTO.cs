/*
 * Holds settable real and target totals and computes differences, percentages, progress and
 * margins from them on every read. Each division is guarded, so zero inputs give 0 instead of
 * throwing. Clear zeroes every settable value so the instance can be refilled, and the computed
 * values then read 0 too.
 */
using System;

namespace Pelrifen.Domain.Dtos
{
    public class RealTimeDTO
    {
        public void Clear()
        {
            VendaReal = 0;
            MetaVenda = 0;
            ContribuicaoReal = 0;
            MetaContribuicao = 0;
            ValorTicketMedio = 0;
            IndicadorTicketMedio = 0;
            QuantidadeCupom = 0;
            IndicadorQuantidadeCupom = 0;
            VendaComOferta = 0;
        }
        
        public decimal VendaReal { get; set; }
        public decimal MetaVenda { get; set; }
        
        /// <summary>
        /// Gives 0, not -MetaVenda, while VendaReal is 0; for example 1500 against 1200 gives 300.
        /// </summary>
        public decimal DiferencaVenda => 
            VendaReal != 0 ? VendaReal - MetaVenda : 0;

        /// <summary>
        /// Needs a nonzero VendaReal and a positive MetaVenda. 1500 / 1200 * 100 = 125, rounded in
        /// decimal to 2 places (midpoint to even), then converted to double.
        /// </summary>
        public double PercentualDiferencaVenda => 
            VendaReal != 0 ? 
                (double)Math.Round(
                    MetaVenda > 0 ? 
                        (VendaReal / MetaVenda * 100) :
                        0, 2) 
                : 0;

        /// <summary>
        /// Caps the percentage at 100, so 125 reads as 100 while 80 stays 80.
        /// </summary>
        public double ProgressoVenda => 
            PercentualDiferencaVenda > 100 ? 100 : PercentualDiferencaVenda;
        
        public decimal ContribuicaoReal { get; set; }
        public decimal MetaContribuicao { get; set; }
        public decimal DiferencaContribuicao => 
            ContribuicaoReal != 0 ? ContribuicaoReal - MetaContribuicao : 0;

        public double PercentualDiferencaContribuicao => 
            ContribuicaoReal != 0 ? 
                (double)Math.Round(
                    MetaContribuicao > 0 ? 
                        (ContribuicaoReal / MetaContribuicao * 100) : 
                        0, 2) 
                : 0;

        public double ProgressoContribuicao => 
            PercentualDiferencaContribuicao > 100 ? 100 : PercentualDiferencaContribuicao;

        /// <summary>
        /// A fraction, not a percentage: ContribuicaoReal 300 over VendaReal 1500 gives 0.2.
        /// </summary>
        public decimal MargemContribuicaoReal => 
            VendaReal != 0 ? ContribuicaoReal / VendaReal : 0;

        /// <summary>
        /// Unlike the percentages above, any nonzero MetaVenda passes this guard, including a
        /// negative one.
        /// </summary>
        public decimal MetaMargemContribuicao => 
            MetaVenda != 0 ? MetaContribuicao / MetaVenda : 0;

        public decimal DiferencaMargemContribuicao =>
            MargemContribuicaoReal != 0 ? MargemContribuicaoReal - MetaMargemContribuicao : 0;
        
        public decimal ValorTicketMedio { get; set; }
        public decimal IndicadorTicketMedio { get; set; }
        
        public int QuantidadeCupom { get; set; }
        public int IndicadorQuantidadeCupom { get; set; }

        public decimal VendaComOferta { get; set; }

        /// <summary>
        /// Divides VendaComOferta 450 by VendaReal 1500 and gives 0.3, shown as 30.00 with the
        /// current culture's percent pattern. A zero VendaReal gives the fixed text 0%.
        /// </summary>
        public string ParticipacaoVendaOferta => 
            VendaReal != 0 ? $"{VendaComOferta / VendaReal:p2}" : "0%";
    }
}

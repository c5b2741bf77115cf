/*
 * Carries a sales panel's figures for a period: realized versus goal, trend, average ticket and
 * coupon count. Each Analise property turns one group into a MetricaAnaliseDadoDTO. Every read
 * calls a private builder that makes a fresh object from the current values, so the values must be
 * set before the analyses are read. The builders only compare and format numbers the caller has
 * already set; none of them computes a percentage itself. The Resultado string properties start
 * with a default marker, and nothing here reads them.
 */
using System.ComponentModel.DataAnnotations;
using Pelrifen.Domain.Enums;
using System.ComponentModel.DataAnnotations.Schema;

namespace Pelrifen.Domain.Dtos
{
    public class MetricaPainelVendaDTO
    {
        // informações
        public DateTime Dia { get; set; } = DateTime.Now;

        /// <summary>
        /// Periodo is the end of the analysed range. The progress texts print it as the final date,
        /// with the day of Dia as the start.
        /// </summary>
        public DateTime Periodo { get; set; } = DateTime.Now;

        public string? NumeroLoja { get; set; }

        // progresso - atalho rotina Venda Monitoramento
        public decimal ValorRealizado { get; set; }

        public decimal ValorMeta { get; set; }

        public decimal Diferenca { get; set; }

        /// <summary>
        /// Read as realized over goal in percent. 100 means the goal is met exactly, and 112.5
        /// means 12.5% above.
        /// </summary>
        public double PercentualDiferenca { get; set; }

        /// <summary>
        /// Caps the value at 100 for display. Values below 100, including negatives, pass through
        /// unchanged.
        /// </summary>
        public double Progresso { get => PercentualDiferenca > 100 ? 100 : PercentualDiferenca; }

        public MetricaAnaliseDadoDTO AnaliseProgresso { get => GetAnalisarProgresso(); }
        private MetricaAnaliseDadoDTO GetAnalisarProgresso()
        {
            var analise = new MetricaAnaliseDadoDTO();

            analise.Informacao = ETipoInformacao.Venda;

            // With zero or a negative percentage no text is set, and only Informacao is returned.
            if (PercentualDiferenca > 0)
            {
                // Compares only the month number of Periodo with the current month. When they
                // differ, the past-tense closing texts below are used.
                if (Periodo.Month == DateTime.Now.Month)
                {
                    // A Periodo day earlier than today takes this branch. The same day or a later
                    // one goes to the else branch, whose texts report what is missing to reach the
                    // goal.
                    if (Periodo.Day < DateTime.Now.Day)
                    {
                        // Uses a strict comparison, so exactly 100 takes the "below" text with
                        // 0.00%. Example: 95 gives 5.00% below, and 108 gives 8.00% above.
                        analise.Detalhe = (PercentualDiferenca - 100) > 0 ?
                                            $"Parabéns, suas vendas estão {((PercentualDiferenca - 100)):n2}% acima da meta." :
                                            $"Atenção, suas vendas estão {((100 - PercentualDiferenca)):n2}% abaixo da meta.";

                        // Acao stays empty above goal. Otherwise it points to the chart and the
                        // commercial monitoring routine.
                        analise.Acao = (PercentualDiferenca - 100) > 0 ? string.Empty : $"Verifique no gráfico abaixo ou na Rotina de Monitoramento Comercial, quais mercadológicos estão abaixo de venda, para poder agir assertivamente.";

                        analise.Analise = (PercentualDiferenca - 100) > 0 ?
                                            $"Parabéns a toda equipe!<br/>Nossas vendas na(s) loja(s) {NumeroLoja} estão {((PercentualDiferenca - 100)):n2}% acima da meta estabelecida de {ValorMeta:c2} para o período de {Dia: dd} a {Periodo:dd MMMM yyyy}." :
                                            $"Atenção!<br/>Nossas vendas na(s) loja(s) {NumeroLoja} estão {((100 - PercentualDiferenca)):n2}% abaixo da meta estabelecida de {ValorMeta:c2} para o período de {Dia: dd} a {Periodo:dd MMMM yyyy}.";
                    }
                    else
                    {
                        // Here 100 or more counts as reached. Below that, the shortfall is printed
                        // with no decimals, so 87.4 gives 13%.
                        analise.Detalhe = PercentualDiferenca >= 100 ? $"Parabéns, o mês não terminou e você já bateu sua meta. Suas vendas estão acima em: {((PercentualDiferenca - 100)):n2}%." : $"Falta {100 - PercentualDiferenca:n0}% para alcançar sua meta de venda do período.";

                        analise.Analise = PercentualDiferenca >= 100 ?
                                            $"Parabéns!<br/>O mês ainda não acabou e já batemos nossa meta de venda na(s) loja(s) {NumeroLoja}. A meta definida de {ValorMeta:c2} para o período de {Dia: dd} a {Periodo:dd MMMM yyyy} foi superada em {PercentualDiferenca - 100:n2}%." :
                                            $"Atenção!<br/>Faltam {100 - PercentualDiferenca:n0}% para atingirmos nossa meta de vendas na(s) loja(s) {NumeroLoja}. A meta é de {ValorMeta:c2} para o período de {Dia: dd} a {Periodo:dd MMMM yyyy}.";
                    }
                }
                else
                {
                    // In this branch 100 or more is above goal, and no Acao is set, unlike the
                    // branch for a past day in the current month.
                    analise.Detalhe = PercentualDiferenca >= 100 ?
                                        $"Parabéns, suas vendas ficaram {((PercentualDiferenca - 100)):n2}% acima da meta." :
                                        $"Atenção, suas vendas ficaram {(100 - PercentualDiferenca):n2}% abaixo da meta.";

                    analise.Analise = PercentualDiferenca >= 100 ?
                                        $"Parabéns a toda equipe! <br/>Nossas vendas, na(s) loja(s) {NumeroLoja}, ficaram {((PercentualDiferenca - 100)):n2}% acima da meta estabelecida de {ValorMeta:c2} no mês de {Periodo:MMMM yyyy}." :
                                        $"Equipe, infelizmente encerramos o mês de {Periodo:MMMM yyyy}, na(s) loja(s) {NumeroLoja}, com vendas {(100 - PercentualDiferenca):n2}% abaixo da meta de {ValorMeta:c2}.";
                }
            }

            return analise;
        }

        public decimal SaldoAcumulado { get; set; }

        public string ResultadoSaldoAcumulado { get; set; } = "i-metrica-nenhum";

        // tendencia
        public string SaldoAcumuladoAte { get; set; } = "(Saldo Acumulado)";

        public decimal ValorTendencia { get; set; }

        public double PercentualTendencia { get; set; }

        public string ResultadoTendencia { get; set; } = "i-metrica-nenhum";

        public MetricaAnaliseDadoDTO AnaliseTendencia { get => GetAnalisarTendencia(); }
        private MetricaAnaliseDadoDTO GetAnalisarTendencia()
        {
            var analise = new MetricaAnaliseDadoDTO();

            analise.Informacao = ETipoInformacao.TendenciaVenda;

            // Detalhe is set only when ValorTendencia is positive. PercentualTendencia is printed
            // rounded to a whole number.
            if (ValorTendencia > 0)
                analise.Detalhe = $"A tendência de superar sua meta de venda está em {PercentualTendencia:n0}%.";

            return analise;
        }

        // ticket médio
        public decimal ValorTicketMedio { get; set; }

        public decimal IndicadorTicketMedio { get; set; }

        public string ResultadoTicketMedio { get; set; } = "i-metrica-nenhum";

        public MetricaAnaliseDadoDTO AnaliseTicketMedio { get => GetAnalisarTicketMedio(); }
        private MetricaAnaliseDadoDTO GetAnalisarTicketMedio()
        {
            var analise = new MetricaAnaliseDadoDTO();

            analise.Informacao = ETipoInformacao.TicketMedio;

            // An indicator of zero or less skips the comparison and leaves Detalhe and Acao unset.
            if (IndicadorTicketMedio > 0)
            {
                // A ticket equal to the indicator reads as above it, and Acao is empty in that
                // case too.
                analise.Detalhe = ValorTicketMedio < IndicadorTicketMedio ? $"Atenção, seu Ticket Médio está abaixo do indicador de: {IndicadorTicketMedio:c2}." : $"Seu Ticket Médio está acima do indicador de: {IndicadorTicketMedio:c2}.";
                analise.Acao = ValorTicketMedio >= IndicadorTicketMedio ? string.Empty : $"Verifique junto a equipe comercial ações para alcançar os indicadores almejados.";
            }

            return analise;
        }

        // quantidade de cupom
        public int QuantidadeCupom { get; set; }
        public int IndicadorQuantidadeCupom { get; set; }

        public string ResultadoQuantidadeCupom { get; set; } = "i-metrica-nenhum";

        public MetricaAnaliseDadoDTO AnaliseQuantidadeCupom { get => GetAnalisarQuantidadeCupom(); }

        private MetricaAnaliseDadoDTO GetAnalisarQuantidadeCupom()
        {
            var analise = new MetricaAnaliseDadoDTO();

            analise.Informacao = ETipoInformacao.QuantidadeMediaCupom;

            // Same rule as the ticket check: a non-positive indicator skips it, and equality
            // counts as meeting the indicator.
            if (IndicadorQuantidadeCupom > 0)
            {
                analise.Detalhe = QuantidadeCupom < IndicadorQuantidadeCupom ? $"Atenção, sua Quantidade de Cupom está abaixo do indicador de: {IndicadorQuantidadeCupom:n0}." : $"Sua Quantidade de Cupom está acima do indicador de: {IndicadorQuantidadeCupom:n0}.";
                analise.Acao = QuantidadeCupom >= IndicadorQuantidadeCupom ? string.Empty : $"Verifique junto a equipe comercial ações para alcançar os indicadores almejados.";
            }

            return analise;
        }
    }
}

/*
 * Holds a store's purchase figures against a floating limit and turns them into two readable
 * analyses: one for purchase progress and one for the C.M.V. percentage. Each analysis is rebuilt
 * from the current property values every time AnaliseProgresso or AnaliseCMV is read, so callers
 * must set the numbers and dates first. Both analyses choose present-tense or past-tense wording
 * by comparing the month number of Periodo with today's month. The Resultado strings start with a
 * shared default marker, and nothing in this class changes them.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

public class MetricaPainelCompraDTO
{
    public DateTime Dia { get; set; } = DateTime.Now;
    public DateTime Periodo { get; set; } = DateTime.Now;
    public string NumeroLoja { get; set; }
    public decimal ValorRealizado { get; set; }
    public decimal ValorLimiteFlutuante { get; set; }
    public decimal Diferenca { get; set; }
    public double PercentualDiferenca { get; set; }
    /// <summary>
    /// Caps the displayed progress at 100, while PercentualDiferenca itself may exceed it. For
    /// example, 130 gives Progresso 100, and the 30.00% overage appears only in the analysis text.
    /// </summary>
    public double Progresso => PercentualDiferenca > 100 ? 100 : PercentualDiferenca;
    public MetricaAnaliseDadoDTO AnaliseProgresso => GetAnalisarProgresso();
    /// <summary>
    /// Returns an analysis carrying only the Compra tag when PercentualDiferenca is zero or
    /// negative. Otherwise the 100 mark splits under-limit wording from over-limit wording, and
    /// exactly 100 counts as within the limit.
    /// </summary>
    private MetricaAnaliseDadoDTO GetAnalisarProgresso()
    {
        var analise = new MetricaAnaliseDadoDTO();
        analise.Informacao = ETipoInformacao.Compra;
        if (this.PercentualDiferenca > 0)
        {
            // Only month numbers are compared, not years, so a Periodo in the same month of any
            // year takes the current-month wording.
            if (this.Periodo.Month == DateTime.Now.Month)
            {
                // Under the limit, the remaining headroom is rounded to a whole number: 87.6 gives
                // 12%. Over the limit, the excess keeps two decimals: 112.5 gives 12.50%.
                analise.Detalhe = this.PercentualDiferenca <= 100
                    ? $"Suas compras estão {100 - this.PercentualDiferenca:n0}% abaixo do limite."
                    : $"Atenção, suas compras estão {this.PercentualDiferenca - 100:n2}% acima do limite.";
                // An action is suggested only when purchases are over the limit; within the limit
                // Acao is the empty string.
                analise.Acao = this.PercentualDiferenca <= 100 ? string.Empty : "Gerencie urgente suas compras, através da Rotina Limite de Compras";
                // The text carries an HTML line break and shows the period from the day of Dia up
                // to the full date of Periodo.
                analise.Analise = this.PercentualDiferenca <= 100
                    ? $"Parabéns!<br/>Nossas compras na(s) loja(s) {this.NumeroLoja} estão {100 - this.PercentualDiferenca:n0}% abaixo do limite estabelecido de {this.ValorLimiteFlutuante:c2} para o período de {this.Dia: dd} a {this.Periodo:dd MMMM yyyy}."
                    : $"Atenção!<br/>Nossas compras na(s) loja(s) {this.NumeroLoja} estão {this.PercentualDiferenca - 100:n2}% acima do limite estabelecido de {this.ValorLimiteFlutuante:c2} para o período de {this.Dia: dd} a {this.Periodo:dd MMMM yyyy}.";

            }
            else
            {
                // Closed months get past-tense wording, and Acao is not assigned.
                analise.Detalhe = this.PercentualDiferenca <= 100
                    ? $"Suas compras ficaram {100 - this.PercentualDiferenca:n0}% abaixo do limite."
                    : $"Atenção, suas compras ficaram {this.PercentualDiferenca - 100:n2}% acima do limite.";
                analise.Analise = this.PercentualDiferenca <= 100
                    ? $"Parabéns a toda equipe!<br/>Nossas compras, na(s) loja(s) {this.NumeroLoja}, ficaram {100 - this.PercentualDiferenca:n2}% abaixo do limite estabelecido de {this.ValorLimiteFlutuante:c2} no mês de {this.Periodo:MMMM yyyy}."
                    : $"Equipe, infelizmente encerramos o mês de {this.Periodo:MMMM yyyy}, na(s) loja(s) {this.NumeroLoja}, com as compras {this.PercentualDiferenca - 100:n2}% acima do limite de {this.ValorLimiteFlutuante:c2}.";
            }
        }

        return analise;
    }

    /// <summary>
    /// SaldoAcumulado and its two label strings are plain values set by callers; neither analysis
    /// reads them.
    /// </summary>
    public decimal SaldoAcumulado { get; set; }
    public string SaldoAcumuladoAte { get; set; } = "(Saldo Acumulado)";
    public string ResultadoSaldoAcumulado { get; set; } = "i-metrica-nenhum";

    public double PercentualRealizado { get; set; }
    public double PercentualOrcado { get; set; }
    public MetricaAnaliseDadoDTO AnaliseCMV => GetAnalisarCMV();
    /// <summary>
    /// Builds the C.M.V. analysis, which stays empty when PercentualRealizado is exactly zero.
    /// Being strictly below PercentualOrcado is the favourable case, so equal values take the
    /// "above" wording.
    /// </summary>
    private MetricaAnaliseDadoDTO GetAnalisarCMV()
    {
        var analise = new MetricaAnaliseDadoDTO();
        analise.Informacao = ETipoInformacao.CMV;
        if (this.PercentualRealizado != 0)
        {
            if (this.Periodo.Month == DateTime.Now.Month)
            {
                analise.Detalhe = this.PercentualRealizado < this.PercentualOrcado
                    ? $"Parabéns, seu % C.M.V., está abaixo do esperado em {this.PercentualRealizado - this.PercentualOrcado:n2}%."
                    : $"Atenção, seu % C.M.V., está acima do esperado em {this.PercentualRealizado - this.PercentualOrcado:n2}%.";
                // Acao is set only in the current month, and only when the realized percentage is
                // not below the budgeted one.
                analise.Acao = this.PercentualRealizado < this.PercentualOrcado ? string.Empty : "Verifique junto a Equipe Comercial, para trabalharem os custos dos produtos, afim de alcançar a meta definida.";
            }
            else
            {
                analise.Detalhe = this.PercentualRealizado < this.PercentualOrcado
                    ? $"Parabéns, seu % C.M.V., ficou abaixo do esperado em {this.PercentualRealizado - this.PercentualOrcado:n2}%."
                    : $"Atenção, seu % C.M.V., ficou acima do esperado em {this.PercentualRealizado - this.PercentualOrcado:n2}%.";
            }
        }
        return analise;
    }

    public string ResultadoCMV { get; set; } = "i-metrica-nenhum";
}

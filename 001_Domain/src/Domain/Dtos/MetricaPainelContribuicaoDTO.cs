/*
 * Holds a store's contribution value against its target and builds two text analyses from it:
 * contribution progress and margin on sales. Each analysis is recomputed on every read of
 * AnaliseProgresso or AnaliseMargem, using the current property values and today's date, so
 * numbers and dates must be set beforehand. The wording depends on whether Periodo falls in
 * today's month number and, for progress, on whether Periodo's day is before today's day. Unlike
 * the purchase and expense panels, higher is better here, so reaching or passing 100 is the
 * favourable outcome.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

public class MetricaPainelContribuicaoDTO
{
    public DateTime Dia { get; set; } = DateTime.Now;
    public DateTime Periodo { get; set; } = DateTime.Now;
    public string NumeroLoja { get; set; }
    public decimal ValorRealizado { get; set; }
    public decimal ValorMeta { get; set; }
    public decimal Diferenca { get; set; }
    public double PercentualDiferenca { get; set; }
    /// <summary>
    /// Display progress is capped at 100. For example, 115 yields 100, while the analysis still
    /// reports 15.00% above target.
    /// </summary>
    public double Progresso => PercentualDiferenca > 100 ? 100 : PercentualDiferenca;
    public MetricaAnaliseDadoDTO AnaliseProgresso => GetAnalisarProgresso();
    /// <summary>
    /// Yields an analysis carrying only the Contribuicao tag when PercentualDiferenca is zero or
    /// negative.
    /// </summary>
    private MetricaAnaliseDadoDTO GetAnalisarProgresso()
    {
        var analise = new MetricaAnaliseDadoDTO();
        analise.Informacao = ETipoInformacao.Contribuicao;
        if (this.PercentualDiferenca > 0)
        {
            if (this.Periodo.Month == DateTime.Now.Month)
            {
                // This branch is taken when Periodo's day is earlier than today's day; an equal or
                // later day goes to the month-still-running wording in the else branch. For
                // example, a Periodo on the 10th viewed on the 15th takes this branch.
                if (this.Periodo.Day < DateTime.Now.Day)
                {
                    // Here the favourable case needs strictly more than 100, so exactly 100 takes
                    // the below-target wording. The other branches treat 100 as reached.
                    analise.Detalhe = this.PercentualDiferenca - 100 > 0
                        ? $"Parabéns, seu valor de contribuição está {this.PercentualDiferenca - 100:n2}% acima da meta."
                        : $"Atenção, seu valor de contribuição está {this.PercentualDiferenca - 100:n0}% abaixo da meta.";
                    // Acao is assigned only in this branch; the other branches leave it untouched.
                    analise.Acao = this.PercentualDiferenca - 100 > 0 ? string.Empty : "Verifique no gráfico abaixo ou na Rotina de Monitoramento Comercial, quais mercadológicos estão abaixo de valor de contribuição, para poder agir assertivamente.";
                    analise.Analise = this.PercentualDiferenca - 100 > 0
                        ? $"Parabéns!<br/>Nosso valor de contribuição na(s) loja(s) {this.NumeroLoja} estão {this.PercentualDiferenca - 100:n2}% acima da meta estabelecida de {this.ValorMeta:c2} para o período de {this.Dia: dd} a {this.Periodo:dd MMMM yyyy}."
                        : $"Atenção!<br/>Nosso valor de contribuição na(s) loja(s) {this.NumeroLoja} estão  {this.PercentualDiferenca - 100:n0}% abaixo da meta estabelecida de {this.ValorMeta:c2} para o período de {this.Dia: dd} a {this.Periodo:dd MMMM yyyy}.";

                }
                else
                {
                    // Reports how much is still missing, using whole-number rounding. For example,
                    // 82.4 prints "Falta 18%".
                    analise.Detalhe = this.PercentualDiferenca >= 100
                        ? $"Parabéns, o mês não terminou e você já atingiu sua meta. Seu valor de contribuição está acima em: {this.PercentualDiferenca - 100:n2}%."
                        : $"Falta {100 - this.PercentualDiferenca:n0}% para alcançar sua meta de contribuição.";
                    analise.Analise = this.PercentualDiferenca >= 100
                        ? $"Parabéns!<br/>O mês ainda não acabou e já batemos nossa meta de contribuição na(s) loja(s) {this.NumeroLoja}. A meta definida de {this.ValorMeta:c2} para o período de {this.Dia: dd} a {this.Periodo:dd MMMM yyyy} foi superada em {this.PercentualDiferenca - 100:n2}%."
                        : $"Atenção!<br/>Faltam {100 - this.PercentualDiferenca:n0}% para atingirmos nossa meta de contribuição na(s) loja(s) {this.NumeroLoja}. A meta é de {this.ValorMeta:c2} para o período de {this.Dia: dd} a {this.Periodo:dd MMMM yyyy}.";
                }
            }
            else
            {
                // Closed months print the shortfall or excess with two decimals. For example, 92.5
                // gives 7.50% below the target.
                analise.Detalhe = this.PercentualDiferenca >= 100
                    ? $"Parabéns, seu valor de contribuição ficou {this.PercentualDiferenca - 100:n2}% acima da meta."
                    : $"Atenção, seu valor de contribuição ficou {100 - this.PercentualDiferenca:n2}% abaixo da meta.";
                analise.Analise = this.PercentualDiferenca >= 100
                    ? $"Parabéns a toda equipe!<br/>Nosso valor de contribuição, na(s) loja(s) {this.NumeroLoja}, ficaram {this.PercentualDiferenca - 100:n2}% acima da meta estabelecida de {this.ValorMeta:c2} no mês de {this.Periodo:MMMM yyyy}."
                    : $"Equipe, infelizmente encerramos o mês de {this.Periodo:MMMM yyyy}, na(s) loja(s) {this.NumeroLoja}, com valor de contribuição {100 - this.PercentualDiferenca:n2}% abaixo da meta de {this.ValorMeta:c2}.";
            }
        }
        return analise;
    }

    /// <summary>
    /// These are plain values set by callers; none of the analyses in this class read them or
    /// ResultadoContribuicao.
    /// </summary>
    public decimal SaldoAcumulado { get; set; }
    public string SaldoAcumuladoAte { get; set; } = "(Saldo Acumulado)";
    public string ResultadoSaldoAcumulado { get; set; } = "i-metrica-nenhum";

    public double PercentualRealizado { get; set; }
    public double PercentualOrcado { get; set; }
    public MetricaAnaliseDadoDTO AnaliseMargem => GetAnalisarMargem();
    /// <summary>
    /// Builds the margin analysis, which is empty when PercentualRealizado is exactly zero. Being
    /// strictly above PercentualOrcado is favourable, so equal values take the "below" wording.
    /// </summary>
    private MetricaAnaliseDadoDTO GetAnalisarMargem()
    {
        var analise = new MetricaAnaliseDadoDTO();
        analise.Informacao = ETipoInformacao.MargemContribuicao;
        if (this.PercentualRealizado != 0)
        {
            if (this.Periodo.Month == DateTime.Now.Month)
            {
                analise.Detalhe = this.PercentualRealizado > this.PercentualOrcado
                    ? $"Parabéns, sua Margem sobre Venda, está acima do esperado em {this.PercentualRealizado - this.PercentualOrcado:n2}%."
                    : $"Atenção, sua margem sobre venda, está abaixo do esperado em {this.PercentualRealizado - this.PercentualOrcado:n2}%.";
                // The action text appears only for the current month, and only when the realized
                // margin does not exceed the budgeted one.
                analise.Acao = this.PercentualRealizado > this.PercentualOrcado ? string.Empty : "Verifique junto a Equipe Comercial, para trabalharem as margens dos produtos, afim de alcançar a meta definida.";
            }
            else
            {
                analise.Detalhe = this.PercentualRealizado > this.PercentualOrcado
                    ? $"Parabéns, sua Margem sobre Venda, ficou acima do esperado em {this.PercentualRealizado - this.PercentualOrcado:n2}%."
                    : $"Atenção, sua margem sobre venda, ficou abaixo do esperado em {this.PercentualRealizado - this.PercentualOrcado:n2}%.";
            }
        }
        return analise;
    }

    public string ResultadoContribuicao { get; set; } = "i-metrica-nenhum";
}

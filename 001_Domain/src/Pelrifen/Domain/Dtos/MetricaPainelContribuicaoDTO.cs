/*
 * Holds the contribution panel figures and turns them into advisory messages. Callers fill the
 * realized, target and percentage properties and Periodo. Reading AnaliseProgresso or
 * AnaliseMargem then builds a new MetricaAnaliseDadoDTO on every access, picking the Portuguese
 * text from those values and the current clock. Both analyses compare only the month number of
 * Periodo with that of DateTime.Now to choose between in-progress and closed-month wording.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelContribuicaoDTO
{
    public decimal ValorRealizado { get; set; }
    public decimal ValorMeta { get; set; }
    public decimal Diferenca { get; set; }
    public double PercentualDiferenca { get; set; }
    /// <summary>
    /// Caps the bar at 100: a PercentualDiferenca of 120 yields 100, while 80 or a negative value
    /// passes through unchanged.
    /// </summary>
    public double Progresso => PercentualDiferenca > 100 ? 100 : PercentualDiferenca;
    public string ResultadoContribuicao { get; set; } = "i-metrica-nenhum";
    public MetricaAnaliseDadoDTO AnaliseProgresso => GetAnalisarProgresso();

    private MetricaAnaliseDadoDTO GetAnalisarProgresso()
    {
        MetricaAnaliseDadoDTO result = new MetricaAnaliseDadoDTO();

        result.Informacao = Domain.Enums.ETipoInformacao.Contribuicao;
        // Zero or negative percentages leave Detalhe and Acao unset, so only Informacao is filled.
        if (PercentualDiferenca > 0)
        {
            if (Periodo.Month == DateTime.Now.Month)
            {
                // A Periodo day earlier than today gets the above/below wording, e.g. 112.5 prints
                // 12.50 above with separators from the current culture. The same day or later gets
                // the remaining-distance text, e.g. 80 prints Falta 20%.
                if (Periodo.Day < DateTime.Now.Day)
                {
                    result.Detalhe = (PercentualDiferenca - 100) > 0
                    ? $"Parabéns, seu valor de contribuição está {PercentualDiferenca - 100:n2}% acima da meta."
                    : $"Atenção, seu valor de contribuição está {PercentualDiferenca - 100:n0}% abaixo da meta.";
                    result.Acao = (PercentualDiferenca - 100) > 0
                        ? ""
                        : "Verifique no gráfico abaixo ou na Rotina de Monitoramento Comercial, quais mercadológicos estão abaixo de valor de contribuição, para poder agir assertivamente.";
                }
                else
                {
                    result.Detalhe = PercentualDiferenca >= 100 ? $"Parabéns, o mês não terminou e você já atingiu sua meta. Seu valor de contribuição está acima em: {PercentualDiferenca - 100:n2}%." : $"Falta {100 - PercentualDiferenca:n0}% para alcançar sua meta de contribuição.";
                }
            }
            else
            {
                result.Detalhe = (PercentualDiferenca >= 100) ? $"Parabéns, seu valor de contribuição ficou {PercentualDiferenca - 100:n2}% acima da meta." : $"Atenção, seu valor de contribuição ficou {100 - PercentualDiferenca:n2}% abaixo da meta.";
            }
        }

        return result;
    }

    public decimal SaldoAcumulado { get; set; }
    public string SaldoAcumuladoAte { get; set; } = "(Saldo Acumulado)";
    public string ResultadoSaldoAcumulado { get; set; } = "i-metrica-nenhum";
    public double PercentualRealizado { get; set; }
    public double PercentualOrcado { get; set; }
    public MetricaAnaliseDadoDTO AnaliseMargem => GetAnalisarMargem();

    private MetricaAnaliseDadoDTO GetAnalisarMargem()
    {
        MetricaAnaliseDadoDTO result = new MetricaAnaliseDadoDTO();

        result.Informacao = Domain.Enums.ETipoInformacao.MargemContribuicao;
        // Any non-zero realized margin is analyzed. Because the test is a strict >, a realized
        // margin equal to the budget takes the abaixo wording and the action text.
        if (PercentualRealizado != 0)
        {
            if (Periodo.Month == DateTime.Now.Month)
            {
                // Example: realized 22 and budget 20 print a 2.00 difference in the acima text.
                result.Detalhe = (PercentualRealizado > PercentualOrcado)
                ? $"Parabéns, sua Margem sobre Venda, está acima do esperado em {PercentualRealizado - PercentualOrcado:n2}%."
                : $"Atenção, sua margem sobre venda, está abaixo do esperado em {PercentualRealizado - PercentualOrcado:n2}%.";
                result.Acao = PercentualRealizado > PercentualOrcado
                    ? string.Empty
                    : "Verifique junto a Equipe Comercial, para trabalharem as margens dos produtos, afim de alcançar a meta definida.";
            }
            else
            {
                result.Detalhe = PercentualRealizado > PercentualOrcado
                    ? $"Parabéns, sua Margem sobre Venda, ficou acima do esperado em {PercentualRealizado - PercentualOrcado:n2}%."
                    : $"Atenção, sua margem sobre venda, ficou abaixo do esperado em {PercentualRealizado - PercentualOrcado:n2}%.";
            }
        }
        return result;
    }
    /// <summary>
    /// Defaults to construction time, so an unset Periodo normally lands in the current-month
    /// branches.
    /// </summary>
    public DateTime Periodo { get; set; } = DateTime.Now;
}

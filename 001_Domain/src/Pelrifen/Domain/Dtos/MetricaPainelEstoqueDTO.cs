/*
 * Holds stock-panel figures and builds advisory messages for stock variation, Perda, Quebra and
 * Consumo. Each Analise property rebuilds a MetricaAnaliseDadoDTO on every read. The variation
 * message depends on DataLimite and the current month. The Perda, Quebra and Consumo checks share
 * one pattern: each compares a realized percentage against its indicator. SaldoTroca and DDV are
 * carried as plain values with no logic here.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelEstoqueDTO
{
    public double PercentualVariacaoEstoque { get; set; }
    public decimal ValorVariacaoEstoque { get; set; }
    public string? ResultadoEstoque { get; set; } = "i-metrica-nenhum";
    public MetricaAnaliseDadoDTO AnaliseVariacaoEstoque => GetAnalisarVariacaoEstoque();
    /// <summary>
    /// Defaults to construction time. It serves both as the month test and as the end date printed
    /// in the variation message.
    /// </summary>
    public DateTime DataLimite { get; set; } = DateTime.Now;

    private MetricaAnaliseDadoDTO GetAnalisarVariacaoEstoque()
    {
        MetricaAnaliseDadoDTO result = new MetricaAnaliseDadoDTO();

        result.Informacao = Domain.Enums.ETipoInformacao.VariacaoEstoque;
        // Zero variation yields only Informacao; any positive or negative amount produces a
        // message.
        if (ValorVariacaoEstoque != 0)
        {
            if (DataLimite.Month == DateTime.Now.Month)
            {
                // In the current month the text covers day 01 through DataLimite, e.g. a
                // DataLimite of 15 March prints 15/03. Amounts use the c2 currency format of the
                // current culture, and the decrease branch prints the negative value in that
                // culture's negative currency pattern.
                result.Detalhe = ValorVariacaoEstoque > 0
                ? $"Você aumentou seu saldo do estoque em {ValorVariacaoEstoque:c2} entre o dia 01 e {DataLimite:dd/MM}."
                : $"Seu saldo do estoque baixou em {ValorVariacaoEstoque:c2} entre o dia 01 e {DataLimite:dd/MM}.";
            }
            else
            {
                // Other months name the month as MM/yy instead of giving a day range.
                result.Detalhe = ValorVariacaoEstoque > 0
                    ? $"Seu saldo do estoque aumentou em {ValorVariacaoEstoque:c2} dentro do mês {DataLimite:MM/yy}."
                    : $"Seu saldo do estoque baixou em {ValorVariacaoEstoque:c2} dentro do mês {DataLimite:MM/yy}.";
            }
        }
        return result;
    }
    public decimal SaldoTroca { get; set; }
    public int DDV { get; set; }
    public double RealizadoPerdaPercentual { get; set; }
    public double IndicadorPerdaPercentual { get; set; }
    public string? ResultadoPerda { get; set; } = "i-metrica-nenhum";

    public MetricaAnaliseDadoDTO AnalisePerda => GetAnalisarPerda();

    private MetricaAnaliseDadoDTO GetAnalisarPerda()
    {
        MetricaAnaliseDadoDTO result = new MetricaAnaliseDadoDTO();

        result.Informacao = Domain.Enums.ETipoInformacao.Perda;
        // Only positive realized Perda values are analyzed; the indicator itself may be zero.
        if (RealizadoPerdaPercentual > 0)
        {
            // The test is a strict <, so a realized value equal to the indicator gets the warning
            // text and the action. Both branches print the indicator, not the realized value, e.g.
            // 1.5 against indicator 2 prints 2.00.
            result.Detalhe =
            RealizadoPerdaPercentual < IndicadorPerdaPercentual
            ? $"Suas Perdas estão abaixo da média/indicador de: {IndicadorPerdaPercentual:n2}%"
            : $"Atenção, suas Perdas estão acima da média/indicador de: {IndicadorPerdaPercentual:n2}%.";
            result.Acao = RealizadoPerdaPercentual < IndicadorPerdaPercentual
                ? string.Empty
                : "Verifique junto a equipe de prevenção uma análise detalhada das suas perdas.";
        }
        return result;
    }
    public double RealizadoQuebraPercentual { get; set; }
    public double IndicadorQuebraPercentual { get; set; }
    public string? ResultadoQuebra { get; set; } = "i-metrica-nenhum";

    public MetricaAnaliseDadoDTO AnaliseQuebra => GetAnalisarQuebra();

    private MetricaAnaliseDadoDTO GetAnalisarQuebra()
    {
        MetricaAnaliseDadoDTO result = new MetricaAnaliseDadoDTO();
        result.Informacao = Domain.Enums.ETipoInformacao.Quebra;
        // Same structure as the Perda check, applied to the Quebra pair.
        if (RealizadoQuebraPercentual > 0)
        {
            result.Detalhe = RealizadoQuebraPercentual < IndicadorQuebraPercentual
                ? $"Suas Quebras estão abaixo da média/indicador de: {IndicadorQuebraPercentual:n2}%"
                : $"Atenção, suas Quebras estão acima da média/indicador de: {IndicadorQuebraPercentual:n2}%.";
            result.Acao = RealizadoQuebraPercentual < IndicadorQuebraPercentual
                ? string.Empty
                : "Verifique junto a equipe de prevenção uma análise detalhada das suas quebras.";

        }
        return result;
    }

    public double RealizadoConsumoPercentual { get; set; }
    public double IndicadorConsumoPercentual { get; set; }
    public string? ResultadoConsumo { get; set; } = "i-metrica-nenhum";
    public MetricaAnaliseDadoDTO AnaliseConsumo => GetAnalisarConsumo();

    private MetricaAnaliseDadoDTO GetAnalisarConsumo()
    {
        MetricaAnaliseDadoDTO result = new MetricaAnaliseDadoDTO();
        result.Informacao = Domain.Enums.ETipoInformacao.Consumo;
        // Same structure again for Consumo; a tie also triggers the warning and action.
        if (RealizadoConsumoPercentual > 0)
        {
            result.Detalhe = RealizadoConsumoPercentual < IndicadorConsumoPercentual
                ? $"Seus Consumos estão abaixo da média/indicador de: {IndicadorConsumoPercentual:n2}%"
                : $"Atenção, seus Consumos estão acima da média/indicador de: {IndicadorConsumoPercentual:n2}%.";
            result.Acao = RealizadoConsumoPercentual < IndicadorConsumoPercentual
                ? string.Empty
                : "Verifique os produtos e materiais consumidos na(s) loja(s).";
        }
        return result;
    }
}

/*
 * Holds the stock panel figures: the change in stock balance up to DataLimite, the loss, breakage
 * and consumption percentages against their indicators, and exchange-balance and DDV values set by
 * callers. Each Analise property rebuilds its analysis from the current values on every read. The
 * stock variation analysis picks its wording by whether DataLimite's month number matches today's
 * month, while the loss, breakage and consumption analyses share one rule and ignore dates. The
 * Resultado strings keep their default marker unless callers set them.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

public class MetricaPainelEstoqueDTO
{
    /// <summary>
    /// Defaults to the moment of construction and ends the variation period, which starts on day
    /// 01.
    /// </summary>
    public DateTime DataLimite { get; set; } = DateTime.Now;

    public double PercentualVariacaoEstoque { get; set; }
    public decimal ValorVariacaoEstoque { get; set; }
    public MetricaAnaliseDadoDTO AnaliseVariacaoEstoque => GetAnalisarVariacaoEstoque();
    private MetricaAnaliseDadoDTO GetAnalisarVariacaoEstoque()
    {
        var analise = new MetricaAnaliseDadoDTO();
        analise.Informacao = ETipoInformacao.VariacaoEstoque;
        // A zero change yields an analysis with only Informacao set. A positive value is worded as
        // an increase and a negative one as a decrease.
        if (this.ValorVariacaoEstoque != 0)
        {
            // In the current month, the text names the range from day 01 to DataLimite as dd/MM;
            // earlier months print only MM/yy.
            if (this.DataLimite.Month == DateTime.Now.Month)
            {
                analise.Detalhe = this.ValorVariacaoEstoque > 0
                    ? $"Você aumentou seu saldo do estoque em {this.ValorVariacaoEstoque:c2} entre o dia 01 e {this.DataLimite:dd/MM}."
                    : $"Seu saldo do estoque baixou em {this.ValorVariacaoEstoque:c2} entre o dia 01 e {this.DataLimite:dd/MM}.";
            }
            else
            {
                analise.Detalhe = this.ValorVariacaoEstoque > 0
                    ? $"Seu saldo do estoque aumentou em {this.ValorVariacaoEstoque:c2} dentro do mês {this.DataLimite:MM/yy}."
                    : $"Seu saldo do estoque baixou em {this.ValorVariacaoEstoque:c2} dentro do mês {this.DataLimite:MM/yy}.";
            }
        }

        return analise;
    }

    public string ResultadoEstoque { get; set; } = "i-metrica-nenhum";

    /// <summary>
    /// SaldoTroca and DDV are plain values set by callers; no analysis in this class reads them.
    /// </summary>
    public decimal SaldoTroca { get; set; }
    public int DDV { get; set; }

    public double RealizadoPerdaPercentual { get; set; }
    public double IndicadorPerdaPercentual { get; set; }
    public MetricaAnaliseDadoDTO AnalisePerda => GetAnalisarPerda();
    /// <summary>
    /// Returns an empty analysis unless RealizadoPerdaPercentual is positive. Strictly below the
    /// indicator is favourable, so equal values take the warning and the action. For example, 1.2
    /// against 1.5 reads as below, and 1.5 against 1.5 reads as above.
    /// </summary>
    private MetricaAnaliseDadoDTO GetAnalisarPerda()
    {
        var analise = new MetricaAnaliseDadoDTO();
        analise.Informacao = ETipoInformacao.Perda;
        if (this.RealizadoPerdaPercentual > 0)
        {
            analise.Detalhe = this.RealizadoPerdaPercentual < this.IndicadorPerdaPercentual
             ? $"Suas Perdas estão abaixo da média/indicador de: {this.IndicadorPerdaPercentual:n2}%"
             : $"Atenção, suas Perdas estão acima da média/indicador de: {this.IndicadorPerdaPercentual:n2}%.";
            analise.Acao = this.RealizadoPerdaPercentual < this.IndicadorPerdaPercentual ? string.Empty : "Verifique junto a equipe de prevenção uma análise detalhada das suas perdas.";
        }

        return analise;
    }
    public string ResultadoPerda { get; set; } = "i-metrica-nenhum";

    public double RealizadoQuebraPercentual { get; set; }
    public double IndicadorQuebraPercentual { get; set; }
    public MetricaAnaliseDadoDTO AnaliseQuebra => GetAnalisarQuebra();
    /// <summary>
    /// Applies the same rule as the loss analysis to the breakage percentages.
    /// </summary>
    private MetricaAnaliseDadoDTO GetAnalisarQuebra()
    {
        var analise = new MetricaAnaliseDadoDTO();
        analise.Informacao = ETipoInformacao.Quebra;
        if (this.RealizadoQuebraPercentual > 0)
        {
            analise.Detalhe = this.RealizadoQuebraPercentual < this.IndicadorQuebraPercentual
                    ? $"Suas Quebras estão abaixo da média/indicador de: {this.IndicadorQuebraPercentual:n2}%"
                    : $"Atenção, suas Quebras estão acima da média/indicador de: {this.IndicadorQuebraPercentual:n2}%.";
            analise.Acao = this.RealizadoQuebraPercentual < this.IndicadorQuebraPercentual ? string.Empty : "Verifique junto a equipe de prevenção uma análise detalhada das suas quebras.";
        }

        return analise;
    }

    public string ResultadoQuebra { get; set; } = "i-metrica-nenhum";

    public double RealizadoConsumoPercentual { get; set; }
    public double IndicadorConsumoPercentual { get; set; }
    public MetricaAnaliseDadoDTO AnaliseConsumo => GetAnalisarConsumo();
    /// <summary>
    /// Applies the same rule again to consumption, with its own action text.
    /// </summary>
    private MetricaAnaliseDadoDTO GetAnalisarConsumo()
    {
        var analise = new MetricaAnaliseDadoDTO();
        analise.Informacao = ETipoInformacao.Consumo;
        if (this.RealizadoConsumoPercentual > 0)
        {
            analise.Detalhe = this.RealizadoConsumoPercentual < this.IndicadorConsumoPercentual
                    ? $"Seus Consumos estão abaixo da média/indicador de: {this.IndicadorConsumoPercentual:n2}%"
                    : $"Atenção, seus Consumos estão acima da média/indicador de: {this.IndicadorConsumoPercentual:n2}%.";
            analise.Acao = this.RealizadoConsumoPercentual < this.IndicadorConsumoPercentual ? string.Empty : "Verifique os produtos e materiais consumidos na(s) loja(s).";
        }

        return analise;
    }

    public string ResultadoConsumo { get; set; } = "i-metrica-nenhum";
}

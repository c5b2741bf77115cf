/*
 * Holds sales-panel figures and builds advisory messages for sales against target, trend, average
 * ticket and receipt count. Each Analise property creates a new MetricaAnaliseDadoDTO on every
 * read from the stored values. Only the sales-progress message also depends on Periodo and the
 * current date. The Resultado strings default to the same placeholder and are not changed by any
 * code here.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelVendaDTO
{
    public decimal ValorRealizado { get; set; }
    public decimal ValorMeta { get; set; }
    public decimal Diferenca { get; set; }
    public double PercentualDiferenca { get; set; }
    /// <summary>
    /// Caps at 100, so 140 shows a full bar while 60 shows 60.
    /// </summary>
    public double Progresso => PercentualDiferenca > 100 ? 100 : PercentualDiferenca;
    public string ResultadoSaldoAcumulado { get; set; } = "i-metrica-nenhum";
    public MetricaAnaliseDadoDTO AnaliseProgresso => GetAnalisarProgresso();

    private MetricaAnaliseDadoDTO GetAnalisarProgresso()
    {
        MetricaAnaliseDadoDTO result = new MetricaAnaliseDadoDTO();

        result.Informacao = Domain.Enums.ETipoInformacao.Venda;
        // Zero or negative percentages return only Informacao.
        if (PercentualDiferenca > 0)
        {
            if (Periodo.Month == DateTime.Now.Month)
            {
                // Within the current month (month numbers only), a Periodo day before today gets
                // the above/below text. The same day or later gets the remaining-distance text,
                // e.g. 70 prints Falta 30%.
                if (Periodo.Day < DateTime.Now.Day)
                {
                    result.Detalhe =
                    (PercentualDiferenca - 100) > 0
                    ? $"Parabéns, suas vendas estão {PercentualDiferenca - 100:n2}% acima da meta."
                    : $"Atenção, suas vendas estão {PercentualDiferenca - 100:n2}% abaixo da meta.";
                    // Exactly 100 counts as not above, so it also gets the action text.
                    result.Acao = (PercentualDiferenca - 100) > 0
                        ? string.Empty
                        : "Verique no gráfico abaixo ou na Rotina de Monitoramento Comercial, quais mercadológicos estão abaixo de venda, para poder agir assertivamente.";

                }
                else
                {
                    // From 100 up, the already-reached message shows the surplus, e.g. 104 gives
                    // 4.00.
                    result.Detalhe = PercentualDiferenca >= 100 ? $"Parabéns, o mês não terminou e você já bateu sua meta. Suas vendas estão acima em: {PercentualDiferenca - 100:n2}%." : $"Falta {100 - PercentualDiferenca:n0}% para alcançar sua meta de venda do período.";
                }
            }
            else
            {
                // Other months use past tense: 92 reports 8.00 below.
                result.Detalhe = PercentualDiferenca >= 100 ? $"Parabéns, suas vendas ficaram {PercentualDiferenca - 100:n2}% acima da meta." : $"Atenção, suas vendas ficaram {100 - PercentualDiferenca:n2}% abaixo da meta.";
            }
        }

        return result;
    }

    public decimal SaldoAcumulado { get; set; }
    public string SaldoAcumuladoAte { get; set; } = "(Saldo Acumulado)";

    public string ResultadoTendencia { get; set; } = "i-metrica-nenhum";
    public decimal ValorTendencia { get; set; }
    public double PercentualTendencia { get; set; }
    public MetricaAnaliseDadoDTO AnaliseTendencia => GetAnalisarTendencia();

    private MetricaAnaliseDadoDTO GetAnalisarTendencia()
    {
        MetricaAnaliseDadoDTO result = new MetricaAnaliseDadoDTO();

        result.Informacao = Domain.Enums.ETipoInformacao.TendenciaVenda;
        // The trend message appears only when ValorTendencia is positive; it prints
        // PercentualTendencia rounded to a whole number.
        if (ValorTendencia > 0)
        {
            result.Detalhe = $"A tendência de superar sua meta de venda está em {PercentualTendencia:n0}%.";
        }

        return result;
    }

    public string ResultadoTicketMedio { get; set; } = "i-metrica-nenhum";
    public decimal ValorTicketMedio { get; set; }
    public decimal IndicadorTicketMedio { get; set; }
    public MetricaAnaliseDadoDTO AnaliseTicketMedio => GetAnalisarTicketMedio();

    private MetricaAnaliseDadoDTO GetAnalisarTicketMedio()
    {
        MetricaAnaliseDadoDTO result = new MetricaAnaliseDadoDTO();

        result.Informacao = Domain.Enums.ETipoInformacao.TicketMedio;
        // Skipped unless a positive indicator is set. A ticket equal to the indicator gets the
        // acima text and no action; a ticket below it gets the warning and the action. Amounts use
        // the c2 currency format.
        if (IndicadorTicketMedio > 0)
        {
            result.Detalhe = ValorTicketMedio < IndicadorTicketMedio ? $"Atenção, seu Ticket Médio está abaixo do indicador de: {IndicadorTicketMedio:c2}." : $"Seu Ticket Médio está acima do indicador de: {IndicadorTicketMedio:c2}.";
            result.Acao = ValorTicketMedio >= IndicadorTicketMedio ? string.Empty : "Verifique junto a equipe comercial ações para alcançar os indicadores almejados.";
        }
        return result;
    }

    public string ResultadoQuantidadeCupom { get; set; } = "i-metrica-nenhum";
    public int QuantidadeCupom { get; set; }
    public int IndicadorQuantidadeCupom { get; set; }
    public MetricaAnaliseDadoDTO AnaliseQuantidadeCupom => GetAnalisarQuantidadeCupom();

    private MetricaAnaliseDadoDTO GetAnalisarQuantidadeCupom()
    {
        MetricaAnaliseDadoDTO result = new MetricaAnaliseDadoDTO();

        result.Informacao = Domain.Enums.ETipoInformacao.QuantidadeMediaCupom;
        // Same rule for receipt count: integer counts are compared and the indicator is printed
        // with n0.
        if (IndicadorQuantidadeCupom > 0)
        {
            result.Detalhe = QuantidadeCupom < IndicadorQuantidadeCupom ? $"Atenção, sua Quantidade de Cupom está abaixo do indicador de: {IndicadorQuantidadeCupom:n0}." : $"Sua Quantidade de Cupom está acima do indicador de: {IndicadorQuantidadeCupom:n0}.";
            result.Acao = QuantidadeCupom >= IndicadorQuantidadeCupom ? string.Empty : "Verifique junto a equipe comercial ações para alcançar os indicadores almejados.";
        }
        return result;
    }

    /// <summary>
    /// Defaults to construction time, which places an unset Periodo in the current month.
    /// </summary>
    public DateTime Periodo { get; set; } = DateTime.Now;
}

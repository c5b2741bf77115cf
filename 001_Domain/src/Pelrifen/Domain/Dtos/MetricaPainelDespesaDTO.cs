/*
 * Holds expense-panel figures and builds advisory messages for expenses against their limit,
 * suppliers versus receivables, expenses versus receivables, and NCG. Each Analise property calls
 * its private builder on every read and returns a new MetricaAnaliseDadoDTO tagged with its own
 * ETipoInformacao. Only the expense-limit analysis depends on Periodo and the clock. The NCG
 * analysis also writes ResultadoNCG, so that property reflects the cycle only after AnaliseNCG has
 * been read.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelDespesaDTO
{
    public decimal ValorReal { get; set; }
    public decimal ValorLimite { get; set; }
    public decimal Diferenca { get; set; }
    public double PercentualDiferenca { get; set; }
    /// <summary>
    /// Clamps anything above 100 to 100, e.g. 130 becomes 100; lower values pass through.
    /// </summary>
    public double Progresso => PercentualDiferenca > 100 ? 100 : PercentualDiferenca;
    public MetricaAnaliseDadoDTO AnaliseProgresso => GetAnalisarProgresso();

    private MetricaAnaliseDadoDTO GetAnalisarProgresso()
    {
        MetricaAnaliseDadoDTO result = new MetricaAnaliseDadoDTO();

        result.Informacao = Domain.Enums.ETipoInformacao.Despesa;
        if (PercentualDiferenca > 0)
        {
            // Only the month numbers of Periodo and DateTime.Now are compared. The current month
            // gets present-tense text, plus an action when the limit is exceeded.
            if (Periodo.Month == DateTime.Now.Month)
            {
                // Up to and including 100 counts as within the limit: 85 prints 15 below (rounded
                // by n0), while 110 prints 10.00 above.
                result.Detalhe = PercentualDiferenca <= 100
                ? $"Parabéns, suas despesas estão {100 - PercentualDiferenca:n0}% abaixo do limite."
                : $"Atenção, suas despesas estão {PercentualDiferenca - 100:n2}% acima do limite.";
                result.Acao = PercentualDiferenca <= 100
                    ? ""
                    : "Filtrar até o final do mês para verificar se tem saldo ainda a ser assumido dentro do mês atual, caso não tenha, só assuma despesas com vencimento no mês seguinte, não esquecer de apurar o resultado para analisar o KPI de linha a linha de despesas para adequações.";
            }
            else
            {
                result.Detalhe = (PercentualDiferenca <= 100)
                ? $"Parabéns, suas despesas ficaram {100 - PercentualDiferenca:n0}% abaixo do limite."
                : $"Atenção, suas despesas ficaram {PercentualDiferenca - 100:n2}% acima do limite.";
            }
        }
        return result;
    }
    public double OrcadoPercentualCMV { get; set; }
    public double PercentualFornecedorRealizado { get; set; }
    public string ResultadoFornecedor { get; set; } = "i-metrica-nenhum";
    public MetricaAnaliseDadoDTO AnaliseFornecedor => GetAnalisarFornecedor();

    private MetricaAnaliseDadoDTO GetAnalisarFornecedor()
    {
        MetricaAnaliseDadoDTO result = new MetricaAnaliseDadoDTO();

        result.Informacao = Domain.Enums.ETipoInformacao.FornecedoresRecebiveis;
        // Analyzed whenever the realized percentage is non-zero, regardless of Periodo. For
        // example, budget 60 and realized 55 report 5 below. A tie also counts as below and gets
        // an empty action.
        if (PercentualFornecedorRealizado != 0)
        {
            result.Detalhe = PercentualFornecedorRealizado <= OrcadoPercentualCMV
                ? $"Parabéns, seus fornecedores x recebíveis estão {OrcadoPercentualCMV - PercentualFornecedorRealizado:n0}% abaixo do esperado."
                : $"Atenção, seus fornecedores x recebíveis estão {PercentualFornecedorRealizado - OrcadoPercentualCMV:n2}% acima do esperado.";
            result.Acao = PercentualFornecedorRealizado <= OrcadoPercentualCMV
                ? string.Empty
                : "Acesse urgente a Rotina de monitoramento financeiro para fazer as adequações dos próximos vencimentos afim de regularizar o fluxo.";
        }
        return result;
    }

    public double OrcadoMargemContribuicao { get; set; }
    public double PercentualDespesaRealizado { get; set; }
    public string? ResultadoDespesa { get; set; } = "i-metrica-nenhum";
    public MetricaAnaliseDadoDTO AnaliseDespesa => GetAnalisarDespesa();

    private MetricaAnaliseDadoDTO GetAnalisarDespesa()
    {
        MetricaAnaliseDadoDTO result = new MetricaAnaliseDadoDTO();

        result.Informacao = Domain.Enums.ETipoInformacao.DespesasRecebiveis;
        // Same rule as the supplier check but compared against OrcadoMargemContribuicao, with both
        // differences shown to two decimals.
        if (PercentualDespesaRealizado != 0)
        {
            result.Detalhe = PercentualDespesaRealizado <= OrcadoMargemContribuicao
                ? $"Parabéns, suas despesas x recebíveis estão {OrcadoMargemContribuicao - PercentualDespesaRealizado:n2}% abaixo do esperado."
                : $"Atenção, suas despesas x recebíveis estão {PercentualDespesaRealizado - OrcadoMargemContribuicao:n2}% acima do esperado.";
            result.Acao = PercentualDespesaRealizado <= OrcadoMargemContribuicao
                ? string.Empty
                : "Acesse urgente a Rotina de monitoramento financeiro para fazer as adequações dos próximos vencimentos afim de regularizar o fluxo.";
        }
        return result;
    }

    public int DiferencaMediaPagamentoRecebimento { get; set; }
    public string? ResultadoNCG { get; set; } = "i-metrica-nenhum";

    public MetricaAnaliseDadoDTO AnaliseNCG => GetAnalisarNCG();

    private MetricaAnaliseDadoDTO GetAnalisarNCG()
    {
        MetricaAnaliseDadoDTO result = new MetricaAnaliseDadoDTO();
        result.Informacao = Domain.Enums.ETipoInformacao.NCG;
        // A positive difference selects the no-need text. A negative one selects the need text and
        // an action. Zero returns only Informacao and leaves ResultadoNCG as it was.
        if (DiferencaMediaPagamentoRecebimento > 0)
        {
            // The getter has a side effect: reading AnaliseNCG overwrites this status property, so
            // anything reading ResultadoNCG before AnaliseNCG sees its earlier value.
            ResultadoNCG = "i-metrica-not-ncg";
            result.Detalhe = "De acordo com o ciclo financeiro, seu N.C.G. não indica necessidade de capital de giro.";
        }
        else if (DiferencaMediaPagamentoRecebimento < 0)
        {
            ResultadoNCG = "i-metrica-ncg";
            result.Detalhe = "De acordo com o ciclo financeiro, seu N.C.G. indica necessidade de capital de giro.";
            result.Acao = "Acesse a rotina de monitoramento financeiro e crie uma estratégia a fim de ter seus recebíveis antes dos pagamentos.";
        }
        return result;
    }
    /// <summary>
    /// Defaults to construction time, which places an unset period in the current-month branch.
    /// </summary>
    public DateTime Periodo { get; set; } = DateTime.Now;
}

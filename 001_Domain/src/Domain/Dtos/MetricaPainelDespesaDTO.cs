/*
 * Holds a store's expense figures plus supplier, expense and working-capital ratios, and turns
 * each into a text analysis when its Analise property is read. Expense progress follows the same
 * limit rule as purchases: up to 100 is within the limit, and the month check picks present or
 * past wording. The supplier and expense-ratio analyses compare a realized percentage with a
 * budget percentage and ignore dates. The NCG analysis reads the average payment-versus-receipt
 * difference and is the only analysis that writes back to the object, by setting ResultadoNCG.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

public class MetricaPainelDespesaDTO
{
    public DateTime Dia { get; set; } = DateTime.Now;
    public DateTime Periodo { get; set; } = DateTime.Now;
    public string NumeroLoja { get; set; }
    public decimal ValorReal { get; set; }
    public decimal ValorLimite { get; set; }
    public decimal Diferenca { get; set; }
    public double PercentualDiferenca { get; set; }
    /// <summary>
    /// Caps displayed progress at 100. For example, 140 gives 100, while the text reports 40.00%
    /// above the limit.
    /// </summary>
    public double Progresso => PercentualDiferenca > 100 ? 100 : PercentualDiferenca;
    public MetricaAnaliseDadoDTO AnaliseProgresso => GetAnalisarProgresso();
    /// <summary>
    /// Returns an analysis carrying only the Despesa tag unless PercentualDiferenca is positive;
    /// exactly 100 counts as within the limit.
    /// </summary>
    private MetricaAnaliseDadoDTO GetAnalisarProgresso()
    {
        var analise = new MetricaAnaliseDadoDTO();
        analise.Informacao = ETipoInformacao.Despesa;
        if (this.PercentualDiferenca > 0)
        {
            // Only the month number is compared, not the year.
            if (this.Periodo.Month == DateTime.Now.Month)
            {
                // Headroom under the limit is rounded to a whole number (73.6 gives 26%), while
                // the excess above it keeps two decimals.
                analise.Detalhe = this.PercentualDiferenca <= 100
                    ? $"Parabéns, suas despesas estão {100 - this.PercentualDiferenca:n0}% abaixo do limite."
                    : $"Atenção, suas despesas estão {this.PercentualDiferenca - 100:n2}% acima do limite.";
                // Acao is filled only in the current month, and only when expenses are over the
                // limit.
                analise.Acao = this.PercentualDiferenca <= 100 ? string.Empty : "Filtrar até o final do mês para verificar se tem saldo ainda a ser assumido dentro do mês atual, caso não tenha, só assuma despesas com vencimento no mês seguinte, não esquecer de apurar o resultado para analisar o KPI de linha a linha de despesas para adequações.";
                analise.Analise = this.PercentualDiferenca <= 100
                    ? $"Parabéns!<br/>Nossas despesas na(s) loja(s) {this.NumeroLoja} estão {100 - this.PercentualDiferenca:n0}% abaixo do limite estabelecido de {this.ValorLimite:c2} para o período de {this.Dia: dd} a {this.Periodo:dd MMMM yyyy}."
                    : $"Atenção!<br/>Nossas despesas na(s) loja(s) {this.NumeroLoja} estão {this.PercentualDiferenca - 100:n2}% acima do limite estabelecido de {this.ValorLimite:c2} para o período de {this.Dia: dd} a {this.Periodo:dd MMMM yyyy}.";

            }
            else
            {
                analise.Detalhe = this.PercentualDiferenca <= 100
                    ? $"Parabéns, suas despesas ficaram {100 - this.PercentualDiferenca:n0}% abaixo do limite."
                    : $"Atenção, suas despesas ficaram {this.PercentualDiferenca - 100:n2}% acima do limite.";
                // For closed months, Analise prints the headroom with two decimals, while Detalhe
                // above rounds it to a whole number.
                analise.Analise = this.PercentualDiferenca <= 100
                    ? $"Parabéns a toda equipe!<br/>Nossas despesas, na(s) loja(s) {this.NumeroLoja}, ficaram {100 - this.PercentualDiferenca:n2}% abaixo do limite estabelecido de {this.ValorLimite:c2} no mês de {this.Periodo:MMMM yyyy}."
                    : $"Equipe, infelizmente encerramos o mês de {this.Periodo:MMMM yyyy}, na(s) loja(s) {this.NumeroLoja}, com as despesas {this.PercentualDiferenca - 100:n2}% acima do limite de {this.ValorLimite:c2}.";
            }
        }
        return analise;
    }

    public double OrcadoPercentualCMV { get; set; }
    public double PercentualFornecedorRealizado { get; set; }
    public MetricaAnaliseDadoDTO AnaliseFornecedor => GetAnalisarFornecedor();
    /// <summary>
    /// Returns an empty analysis when PercentualFornecedorRealizado is exactly zero; otherwise a
    /// value at or below OrcadoPercentualCMV is favourable. For example, realized 48 against a
    /// budget of 50 reports 2% below, and 53 reports 3.00% above.
    /// </summary>
    private MetricaAnaliseDadoDTO GetAnalisarFornecedor()
    {
        var analise = new MetricaAnaliseDadoDTO();
        analise.Informacao = ETipoInformacao.FornecedoresRecebiveis;
        if (this.PercentualFornecedorRealizado != 0)
        {
            analise.Detalhe = this.PercentualFornecedorRealizado <= this.OrcadoPercentualCMV
                ? $"Parabéns, seus fornecedores x recebíveis estão {this.OrcadoPercentualCMV - this.PercentualFornecedorRealizado:n0}% abaixo do esperado."
                : $"Atenção, seus fornecedores x recebíveis estão {this.PercentualFornecedorRealizado - this.OrcadoPercentualCMV:n2}% acima do esperado.";
            analise.Acao = this.PercentualFornecedorRealizado <= this.OrcadoPercentualCMV ? string.Empty : "Acesse urgente a Rotina de monitoramento financeiro para fazer as adequações dos próximos vencimentos afim de regularizar o fluxo.";
        }
        return analise;
    }

    public double OrcadoMargemContribuicao { get; set; }
    public double PercentualDespesaRealizado { get; set; }
    public MetricaAnaliseDadoDTO AnaliseDespesa => GetAnalisarDespesa();
    /// <summary>
    /// Applies the same rule as the supplier analysis, but against OrcadoMargemContribuicao and
    /// with two decimals on both sides. At or below the budget is favourable, and Acao stays empty
    /// in that case.
    /// </summary>
    private MetricaAnaliseDadoDTO GetAnalisarDespesa()
    {
        var analise = new MetricaAnaliseDadoDTO();
        analise.Informacao = ETipoInformacao.DespesasRecebiveis;
        if (this.PercentualDespesaRealizado != 0)
        {
            analise.Detalhe = this.PercentualDespesaRealizado <= this.OrcadoMargemContribuicao
                ? $"Parabéns, suas despesas x recebíveis estão {this.OrcadoMargemContribuicao - this.PercentualDespesaRealizado:n2}% abaixo do esperado."
                : $"Atenção, suas despesas x recebíveis estão {this.PercentualDespesaRealizado - this.OrcadoMargemContribuicao:n2}% acima do esperado.";
            analise.Acao = this.PercentualDespesaRealizado <= this.OrcadoMargemContribuicao ? string.Empty : "Acesse urgente a Rotina de monitoramento financeiro para fazer as adequações dos próximos vencimentos afim de regularizar o fluxo.";
        }
        return analise;
    }

    public int DiferencaMediaPagamentoRecebimento { get; set; }
    public MetricaAnaliseDadoDTO AnaliseNCG => GetAnalisarNCG();
    /// <summary>
    /// Reading AnaliseNCG has a side effect: a negative difference sets ResultadoNCG to one marker
    /// and a positive difference sets it to another. Zero leaves ResultadoNCG at whatever it held
    /// and reports equal average terms. Because this runs on every read, it replaces any value a
    /// caller assigned beforehand in the nonzero cases.
    /// </summary>
    private MetricaAnaliseDadoDTO GetAnalisarNCG()
    {
        var analise = new MetricaAnaliseDadoDTO();
        analise.Informacao = ETipoInformacao.NCG;
        switch (this.DiferencaMediaPagamentoRecebimento)
        {
            case < 0:
                this.ResultadoNCG = "i-metrica-ncg";
                analise.Detalhe = "De acordo com o ciclo financeiro, seu N.C.G. indica necessidade de capital de giro.";
                // Only the negative case suggests an action; the other cases leave Acao
                // unassigned.
                analise.Acao = "Acesse a rotina de monitoramento financeiro e crie uma estratégia a fim de ter seus recebíveis antes dos pagamentos.";
                break;
            case > 0:
                this.ResultadoNCG = "i-metrica-not-ncg";
                analise.Detalhe = "De acordo com o ciclo financeiro, seu N.C.G. não indica necessidade de capital de giro.";
                break;
            default:
                analise.Detalhe = "NCG Zerado (Prazo Médio de Pagamentos e Recebimentos são Iguais).";
                break;
        }
        return analise;
    }

    /// <summary>
    /// ResultadoFornecedor and ResultadoDespesa keep their default marker; within this class, only
    /// ResultadoNCG is ever written.
    /// </summary>
    public string ResultadoFornecedor { get; set; } = "i-metrica-nenhum";
    public string ResultadoDespesa { get; set; } = "i-metrica-nenhum";
    public string ResultadoNCG { get; set; } = "i-metrica-nenhum";
}

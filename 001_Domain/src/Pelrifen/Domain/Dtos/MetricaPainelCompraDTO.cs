/*
 * Holds a purchase panel's figures for a period and turns them into two text messages: one on
 * spending against the floating limit, and one on CMV against its budget. Each Analise property
 * builds a new MetricaAnaliseDadoDTO on every read, so its result follows the current field values
 * and the clock.
 */
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos;
public class MetricaPainelCompraDTO
{
    public DateTime Periodo { get; set; } = DateTime.Now;
    public decimal ValorRealizado { get; set; }
    public decimal ValorLimiteFlutuante { get; set; }
    public decimal Diferenca { get; set; }
    public double PercentualDiferenca { get; set; }
    /// <summary>
    /// Progresso caps PercentualDiferenca at 100 for display. Values at or below 100, negatives
    /// included, pass through unchanged.
    /// </summary>
    public double Progresso => PercentualDiferenca > 100 
        ? 100
        : PercentualDiferenca;
    public MetricaAnaliseDadoDTO AnaliseProgresso => GetAnalisarProgresso();
    private MetricaAnaliseDadoDTO GetAnalisarProgresso()
    {
        var result = new MetricaAnaliseDadoDTO();

        result.Informacao = ETipoInformacao.Compra;

        // At zero or below nothing is written, so the message keeps empty text and reads as
        // Analise.
        if (PercentualDiferenca > 0)
        {
            // For the current month the text is in the present tense, and an action is added above
            // 100, which makes the message an Alerta. For example, 80 reports 20% below the limit,
            // and 112.5 reports 12.50% above it.
            if (Periodo.Month == DateTime.Now.Month)
            {
                result.Detalhe =
                    PercentualDiferenca <= 100
                        ? $"Suas compras estão {100 - PercentualDiferenca:n0}% abaixo do limite."
                        : $"Atenção, suas compras estão {PercentualDiferenca - 100:n2}% acima do limite."
                    ;

                result.Acao =
                    PercentualDiferenca <= 100
                        ? string.Empty
                        : "Gerencie urgente suas compras, através da Rotina Limite de Compras";
            }
            else
            {
                // Other months get past-tense text only, so even an overspend stays Analise.
                result.Detalhe =
                    PercentualDiferenca <= 100
                        ? $"Suas compras ficaram {100 - PercentualDiferenca:n0}% abaixo do limite."
                        : $"Atenção, suas compras ficaram {PercentualDiferenca - 100:n2}% acima do limite."
                    ;
            }
        }

        return result;
    }
    public decimal SaldoAcumulado { get; set; }
    public double PercentualRealizado { get; set; }
    public double PercentualOrcado { get; set; }
    public MetricaAnaliseDadoDTO AnaliseCMV => GetAnalisarCMV();
    private MetricaAnaliseDadoDTO GetAnalisarCMV()
    {
        var result = new MetricaAnaliseDadoDTO();

        result.Informacao = ETipoInformacao.CMV;

        // A realized CMV of exactly zero yields an empty message.
        if (PercentualRealizado != 0)
        {
            if (Periodo.Month == DateTime.Now.Month)
            {
                // Only a strictly lower realized value earns praise, and equality falls to the
                // warning. For example, a budget of 70 with a realized value of 72.5 reports 2.50%
                // above, with the action in the current month.
                result.Detalhe = 
                    PercentualRealizado < PercentualOrcado
                        ? $"Parabéns, seu % C.M.V., está abaixo do esperado em {PercentualOrcado - PercentualRealizado:n2}%."
                        : $"Atenção, seu % C.M.V., está acima do esperado em {PercentualRealizado - PercentualOrcado:n2}%.";

                result.Acao =
                    PercentualRealizado < PercentualOrcado
                        ? string.Empty
                        : "Verifique junto a Equipe Comercial, para trabalharem os custos dos produtos, afim de alcançar a meta definida."; 
            }
            else
            {
                result.Detalhe =
                    PercentualRealizado < PercentualOrcado
                        ? $"Parabéns, seu % C.M.V., ficou abaixo do esperado em {PercentualOrcado - PercentualRealizado:n2}%."
                        : $"Atenção, seu % C.M.V., ficou acima do esperado em {PercentualRealizado - PercentualOrcado:n2}%.";
            }
        }

        return result;
    }
    public string SaldoAcumuladoAte { get; set; } = "(Saldo Acumulado)";
    /// <summary>
    /// Both Resultado fields default to the same marker string until set.
    /// </summary>
    public string ResultadoSaldoAcumulado { get; set; } = "i-metrica-nenhum";
    public string ResultadoCMV { get; set; } = "i-metrica-nenhum";
}

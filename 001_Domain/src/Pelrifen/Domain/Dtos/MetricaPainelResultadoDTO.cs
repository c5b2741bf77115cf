/*
 * Computes a forecast result from contribution, a reserve margin, the expense balance and excess
 * purchases, minus Perda and Quebra, and reports whether it is favorable.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

public class MetricaPainelResultadoDTO
{
    public decimal ValorContribuicao { get; set; }
    public double MargemReserva { get; set; }
    public decimal ValorPerda { get; set; }
    public decimal ValorQuebra { get; set; }

    /// <summary>
    /// MargemReserva is a percentage: contribution 10000 at 5 gives 500. Converting a NaN or
    /// out-of-range double to decimal throws OverflowException.
    /// </summary>
    public decimal ValorReserva => ValorContribuicao * (decimal)MargemReserva / 100;

    public decimal SaldoDespesas { get; set; }
    public decimal TotalExcessoCompras { get; set; }
    /// <summary>
    /// Example: reserve 500, expenses 200, excess 100, Perda 300 and Quebra 100 give 400.
    /// </summary>
    public decimal Resultado => ValorReserva + SaldoDespesas + TotalExcessoCompras - (ValorPerda + ValorQuebra);
    public string ResultadoMetrica { get; set; } = "i-metrica-nenhum";

    public MetricaAnaliseDadoDTO AnaliseResultadoMetrica => GetAnalisarResultado();

    private MetricaAnaliseDadoDTO GetAnalisarResultado()
    {
        MetricaAnaliseDadoDTO result = new MetricaAnaliseDadoDTO();
        result.Informacao = ETipoInformacao.Resultado;
        // Zero counts as unfavorable and receives the warning plus the action.
        if (Resultado > 0)
        {
            result.Detalhe = "Parabéns, a previsão do resultado está favorável.";
        }
        else
        {
            result.Detalhe = "Resultado previsto está negativo, verifique as ações sugeridas.";
            result.Acao = "Efetue uma análise detalhada nas PERDAS, QUEBRAS, EXCESSO DE DESPESAS E COMPRAS.";
        }
        return result;
    }
}

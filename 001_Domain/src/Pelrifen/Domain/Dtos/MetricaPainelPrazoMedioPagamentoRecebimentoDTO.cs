/*
 * Pairs an average-term label with a day count; d2 pads single digits, so 7 gives 07 dias.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelPrazoMedioPagamentoRecebimentoDTO
{
    public string PrazoMedio { get; set; } = string.Empty;
    public int Dia { get; set; }
    public string DataLabelDia => $"{Dia:d2} dias";
}

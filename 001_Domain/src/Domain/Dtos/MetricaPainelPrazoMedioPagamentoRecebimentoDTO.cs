/*
 * Names an average-term series and its days, labelled as at least two digits followed by "dias".
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelPrazoMedioPagamentoRecebimentoDTO
{
    public string PrazoMedio { get; set; } = string.Empty;
    public int Dia { get; set; }
    public string DataLabelDia => $"{Dia:d2} dias";
}

/*
 * Holds one receivable type's share; the label shows two decimals followed by %.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelParticipacaoRecebiveisDTO
{
    public string Tipo { get; set; } = string.Empty;
    public float Participacao { get; set; }
    public string DataLabelParticipacao => $"{Participacao:n2}%";
}

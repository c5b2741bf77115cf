/*
 * Pairs a receivable type with its share, labelled with two decimals and a percent sign.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelParticipacaoRecebiveisDTO
{
    public string Tipo { get; set; } = string.Empty;
    public float Participacao { get; set; }
    public string DataLabelParticipacao => $"{Participacao:n2}%";
}

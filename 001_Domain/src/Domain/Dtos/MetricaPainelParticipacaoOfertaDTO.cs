/*
 * Pairs an offer type with its value and share, and labels it as the share with two decimals plus
 * a percent sign.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelParticipacaoOfertaDTO
{
    public string Tipo { get; set; } = string.Empty;
    public decimal Valor { get; set; }
    public float Participacao { get; set; }

    public string DataLabelParticipacao => $"{Participacao:n2}%";
}

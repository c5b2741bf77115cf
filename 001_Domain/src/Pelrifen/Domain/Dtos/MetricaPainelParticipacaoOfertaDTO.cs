/*
 * Holds one offer type's value and share; Participacao is already a percentage, so 12.5 renders as
 * 12.50%.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelParticipacaoOfertaDTO
{
    public string Tipo { get; set; } = string.Empty;
    public decimal Valor { get; set; }
    public float Participacao { get; set; }
    public string DataLabelParticipacao => $"{Participacao:n2}%";
}

/*
 * Pairs a Descricao with a Valor and a fractional Participacao, and formats both with the current
 * culture. For example, 0.25 formats as 25.00%.
 */
namespace Pelrifen.Domain.Dtos;

public class RealTimeFinalizadoraDTO
{
    public string Descricao { get; set; }
    public decimal Valor { get; set; }
    public decimal Participacao { get; set; }
    public string LabelParticipacao => $"{Participacao:p2}";
    public string LabelValor => $"{Valor:c2}";
}

/*
 * Pairs a labelled value with its share and a ready-made percentage label.
 */
namespace Pelrifen.Domain.Dtos.Controller;

public class FluxoFinanceiroParticipacaoDTO
{
    public string Tipo { get; set; }
    public decimal Valor { get; set; }
    public float Participacao { get; set; }
    /// <summary>
    /// The p2 format multiplies by 100 and keeps two decimals, so 0.1234 shows as 12.34 with the
    /// current culture's percent symbol.
    /// </summary>
    public string LabelParticipacao => $"{Participacao:p2}";
}

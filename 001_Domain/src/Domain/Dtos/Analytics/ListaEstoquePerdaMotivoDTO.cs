/*
 * Holds a loss reason's quantity, value and share, plus the share as display text.
 */
namespace Pelrifen.Domain.Dtos.Analytics;

public class ListaEstoquePerdaMotivoDTO
{
    public int TipoMotivoId { get; set; }
    public string Descricao { get; set; }
    public decimal Quantidade { get; set; }
    public decimal Valor { get; set; }
    public decimal Participacao { get; set; }
    /// <summary>
    /// Zero yields the literal "0,00%". Other values use the culture-dependent "p2" format, so
    /// 0.125 shows as 12.50 percent.
    /// </summary>
    public string LabelParticipacao => Participacao != 0 ? Participacao.ToString("p2") : "0,00%";
}

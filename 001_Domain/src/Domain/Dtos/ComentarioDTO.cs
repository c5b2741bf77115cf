/*
 * Comment text with a display flag, its own and external ids, and a CSS validation string.
 */
namespace Pelrifen.Domain.Dtos;

public class ComentarioDTO
{
    public bool Exibir { get; set; }
    public long Id { get; set; }
    public long ExternalId { get; set; }
    public string Descricao { get; set; }
    public string CssValidation { get; set; }
}

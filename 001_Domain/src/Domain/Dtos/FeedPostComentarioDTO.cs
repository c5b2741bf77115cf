/*
 * A comment on a feed post with timestamp, author photo id and name, and a flag marking the
 * author.
 */
namespace Pelrifen.Domain.Dtos;

public class FeedPostComentarioDTO
{
    public long Id { get; set; }
    public long PostId { get; set; }
    public DateTime DataHora { get; set; }
    public string UsuarioFotoId { get; set; }
    public string UsuarioNome { get; set; }
    public bool UsuarioAutor { get; set; }
    public string Comentario { get; set; }
}

/*
 * One comment by a user on a post, with its time; the comment text may be null.
 */
namespace Pelrifen.Domain.Entities;

public partial class PostComentario
{
    public long Id { get; set; }

    public long PostId { get; set; }
    public int UsuarioId { get; set; }

    public DateTime DataHora { get; set; }

    public string? Comentario { get; set; }

    // Relacionamento com as tabelas
    public virtual Post Post { get; set; }
    public virtual Usuario Usuario { get; set; } = null!;
}

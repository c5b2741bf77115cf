/*
 * A user's reaction to a post, recorded as a numeric ReacaoId with its time.
 */
namespace Pelrifen.Domain.Entities;

public partial class PostReacao
{
    public long PostId { get; set; }
    public int UsuarioId { get; set; }

    public short ReacaoId { get; set; }

    public DateTime DataHora { get; set; }

    // Relacionamento com as tabelas
    public virtual Post Post { get; set; }
    public virtual Usuario Usuario { get; set; } = null!;
}

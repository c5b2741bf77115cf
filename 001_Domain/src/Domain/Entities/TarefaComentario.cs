/*
 * One comment by a user on a task, with its time; the comment text may be null.
 */
namespace Pelrifen.Domain.Entities;

public partial class TarefaComentario
{
    public long Id { get; set; }

    public long TarefaId { get; set; }
    public int UsuarioId { get; set; }

    public DateTime DataHora { get; set; }

    public string? Comentario { get; set; }

    // Relacionamento com as tabelas
    public virtual Tarefa Tarefa { get; set; }
    public virtual Usuario Usuario { get; set; }
}

/*
 * Links a task to one user within a company and store; the task is matched by its long TarefaId.
 */
namespace Pelrifen.Domain.Entities;

public partial class TarefaUsuario
{
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public long TarefaId { get; set; }
    public int UsuarioId { get; set; }

    // Relacionamento com as tabelas
    public virtual Empresa Empresa { get; set; } = null!;
    public virtual Tarefa Tarefa { get; set; } = null!;
    public virtual Usuario Usuario { get; set; } = null!;
}

/*
 * Links a user to a task board within a company; the board is matched by QuadroId.
 */
namespace Pelrifen.Domain.Entities;

public partial class QuadroTarefaUsuario
{
    public int EmpresaId { get; set; }
    public int QuadroId { get; set; }
    public int UsuarioId { get; set; }

    // Relacionamento com as tabelas
    public virtual QuadroTarefa QuadroTarefa { get; set; } = null!;
    public virtual Usuario Usuario { get; set; } = null!;
}

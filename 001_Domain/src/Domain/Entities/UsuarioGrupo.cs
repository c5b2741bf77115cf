/*
 * Links a user to a group within a company, navigating to GrupoUsuario and Usuario.
 */
namespace Pelrifen.Domain.Entities;

public class UsuarioGrupo
{
    public UsuarioGrupo() {}
    
    public int UsuarioId { get; set; }
    public int EmpresaId { get; set; }
    public int GrupoId { get; set; }
    public virtual GrupoUsuario GrupoUsuario { get; set; }
    public virtual Usuario Usuario { get; set; }
}

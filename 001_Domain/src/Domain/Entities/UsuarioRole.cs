/*
 * Links a user to a role id, with navigations to SegurancaRole and Usuario.
 */
namespace Pelrifen.Domain.Entities;

public class UsuarioRole
{
    public UsuarioRole() {}
    
    public int UsuarioId { get; set; }
    public int RoleId { get; set; }
    
    public virtual SegurancaRole SegurancaRole { get; set; }
    public virtual Usuario Usuario { get; set; }
}

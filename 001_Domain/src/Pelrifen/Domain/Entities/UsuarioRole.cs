/*
 * Join record linking a Usuario to a SegurancaRole through UsuarioId and RoleId.
 */
#nullable disable
namespace Pelrifen.Domain.Entities;

public class UsuarioRole
{
    public int UsuarioId { get; set; }
    public int RoleId { get; set; }

    public virtual SegurancaRole SegurancaRole { get; set; }
    public virtual Usuario Usuario { get; set; }
}

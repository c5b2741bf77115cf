/*
 * Role record with Role, Nome and Descricao, linked to users through UsuarioRole rows; the
 * constructor starts UsuarioRoles empty.
 */
namespace Pelrifen.Domain.Entities;

public class SegurancaRole
{
    public SegurancaRole()
    {
        UsuarioRoles = new HashSet<UsuarioRole>();
    }

    public int Id { get; set; }
    public string Role { get; set; }
    public string Nome { get; set; }
    public string Descricao { get; set; }

    public virtual ICollection<UsuarioRole> UsuarioRoles { get; set; }
}

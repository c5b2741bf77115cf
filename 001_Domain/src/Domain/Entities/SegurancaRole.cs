/*
 * A security role with a role key, a display name and an optional description; the constructor
 * starts its user assignments as an empty set.
 */
using System.Collections.Generic;

namespace Pelrifen.Domain.Entities;

public partial class SegurancaRole
{
    public SegurancaRole()
    {
        UsuarioRoles = new HashSet<UsuarioRole>();
    }
    public int Id { get; set; } 

    public string Role { get; set; }

    public string Nome { get; set; }

    public string? Descricao { get; set; }

    // Relacionamento com as tabelas
    public virtual ICollection<UsuarioRole> UsuarioRoles { get; set; } 
}

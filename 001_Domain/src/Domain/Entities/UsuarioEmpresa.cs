/*
 * Links a user to a company and a store id; only the user and company have navigations.
 */
namespace Pelrifen.Domain.Entities;

public class UsuarioEmpresa
{
    public UsuarioEmpresa() {}
    public int UsuarioId { get; set; }
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public virtual Empresa Empresa { get; set; }
    public virtual Usuario Usuario { get; set; }
}

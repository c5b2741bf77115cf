/*
 * Links a Usuario to an Empresa and a specific LojaId, which is not nullable here.
 */
#nullable disable
namespace Pelrifen.Domain.Entities;

public class UsuarioEmpresa
{
    public int UsuarioId { get; set; }
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }

    public virtual Empresa Empresa { get; set; }
    public virtual Usuario Usuario { get; set; }
}

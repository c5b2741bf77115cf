/*
 * Links a Gatilho to a store, identified by EmpresaId plus LojaId.
 */
namespace Pelrifen.Domain.Entities;

public class GatilhoLoja
{
    public int GatilhoId { get; set; }
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }

    public virtual Empresa Empresa { get; set; } = null!;
    public virtual Gatilho Gatilho { get; set; } = null!;

}

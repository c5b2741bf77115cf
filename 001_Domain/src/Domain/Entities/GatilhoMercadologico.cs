/*
 * Links a Gatilho to a Mercadologico within one EmpresaId.
 */
namespace Pelrifen.Domain.Entities;

public class GatilhoMercadologico
{
    public int GatilhoId { get; set; }
    public int EmpresaId { get; set; }
    public int MercadologicoId { get; set; }

    public virtual Gatilho Gatilho { get; set; } = null!;
    public virtual Mercadologico Mercadologico { get; set; } = null!;
}

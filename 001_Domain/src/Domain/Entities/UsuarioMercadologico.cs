/*
 * Links a user to a Mercadologico within a company, with navigations to both sides.
 */
namespace Pelrifen.Domain.Entities;

public class UsuarioMercadologico
{
    public UsuarioMercadologico() {}
    
    public int UsuarioId { get; set; }
    public int EmpresaId { get; set; }
    public int MercadologicoId { get; set; }

    public virtual Mercadologico Mercadologico { get; set; }
    public virtual Usuario Usuario { get; set; }
}

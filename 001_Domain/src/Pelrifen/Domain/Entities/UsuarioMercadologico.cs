/*
 * Join record linking a Usuario to a Mercadologico, with EmpresaId kept alongside both ids.
 */
#nullable disable
namespace Pelrifen.Domain.Entities;

public class UsuarioMercadologico
{
    public int UsuarioId { get; set; }
    public int EmpresaId { get; set; }
    public int MercadologicoId { get; set; }

    public virtual Mercadologico Mercadologico { get; set; }
    public virtual Usuario Usuario { get; set; }
}

/*
 * Links a Gatilho to one Usuario by their two ids.
 */
namespace Pelrifen.Domain.Entities;

public class GatilhoUsuario
{
    public int GatilhoId { get; set; }
    public int UsuarioId { get; set; }

    public virtual Gatilho Gatilho { get; set; } = null!;
    public virtual Usuario Usuario { get; set; } = null!;
}

/*
 * Places one Post at a DataHora for an optional company, store and user.
 */
namespace Pelrifen.Domain.Entities;

public class Feed
{

    public long Id { get; set; }
    public long PostId { get; set; }
    public int? EmpresaId { get; set; }
    public int? LojaId { get; set; }
    public int? UsuarioId { get; set; }
    public DateTime DataHora { get; set; }


    /// <summary>
    /// Post uses null! and must be linked. Empresa and Usuario are nullable, and LojaId has no
    /// related object.
    /// </summary>
    public virtual Post Post { get; set; } = null!;
    public virtual Empresa? Empresa { get; set; }
    public virtual Usuario? Usuario { get; set; }
}

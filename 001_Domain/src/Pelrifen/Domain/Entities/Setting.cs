/*
 * Parametro/Valor pair scoped by EmpresaId, LojaId and GrupoId, with nullable reference warnings
 * turned off.
 */
#nullable disable
namespace Pelrifen.Domain.Entities;

public class Setting
{
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public int Id { get; set; }
    public int GrupoId { get; set; }
    public string Parametro { get; set; }
    public string Valor { get; set; }

    public virtual Empresa Empresa { get; set; }
}

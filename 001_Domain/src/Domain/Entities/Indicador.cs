/*
 * Stores one decimal Valor for a Data, keyed by company and store.
 */
namespace Pelrifen.Domain.Entities;

public class Indicador
{
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public int Id { get; set; }
    public DateTime Data { get; set; }
    public decimal Valor { get; set; }

    public virtual Empresa Empresa { get; set; } = null!;

}

/*
 * TipoEntrada record for a company and optionally a store (LojaId is nullable), with Status,
 * Descricao, Tipo and a ContabilizaPelrifen flag.
 */
#nullable disable
namespace Pelrifen.Domain.Entities;

public class TipoEntrada
{
    public int EmpresaId { get; set; }
    public int? LojaId { get; set; }
    public int Id { get; set; }
    public string Status { get; set; }
    public string Descricao { get; set; }
    public string Tipo { get; set; }
    public bool ContabilizaPelrifen { get; set; }

    public virtual Empresa Empresa { get; set; }
}

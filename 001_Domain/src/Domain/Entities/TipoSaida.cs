/*
 * A type record of a company, optionally limited to one store, with a status, a description and
 * the AdicionaVenda and GeraReceber flags.
 */
namespace Pelrifen.Domain.Entities;

public partial class TipoSaida
{
    public int EmpresaId { get; set; }
    public int? LojaId { get; set; }
    public int Id { get; set; }

    public string? Status { get; set; }
    public string? Descricao { get; set; }
    public string Tipo { get; set; }
    public bool AdicionaVenda { get; set; }
    public bool GeraReceber { get; set; }

    // Relacionamento com as tabelas
    public virtual Empresa Empresa { get; set; }
}

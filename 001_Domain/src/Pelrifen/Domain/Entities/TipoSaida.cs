/*
 * TipoSaida record for a company and optionally a store, with Status, Descricao, Tipo and the two
 * flags AdicionaVenda and GeraReceber.
 */
#nullable disable
namespace Pelrifen.Domain.Entities;

public class TipoSaida
{
    public int EmpresaId { get; set; }
    public int? LojaId { get; set; }
    public int Id { get; set; }
    public string Status { get; set; }
    public string Descricao { get; set; }
    public string Tipo { get; set; }
    public bool AdicionaVenda { get; set; }
    public bool GeraReceber { get; set; }

    public virtual Empresa Empresa { get; set; }
}

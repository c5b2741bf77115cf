/*
 * A Mercadologico of a company with its string MercadologicoId, status, hierarchy level and
 * description, optionally tied to a store.
 */
namespace Pelrifen.Domain.Dtos;

public class MercadologicoOutputDTO
{
    public int EmpresaId { get; set; }
    public int? LojaId { get; set; }
    public int Id { get; set; }
    public string MercadologicoId { get; set; } = null!;
    public string Status { get; set; } = null!;
    public int Nivel { get; set; }
    public string Descricao { get; set; } = null!;
}

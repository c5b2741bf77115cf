/*
 * One node of a five-level Mercadologico hierarchy. It holds each level id, a string
 * MercadologicoId that starts empty, its description and Nivel.
 */
namespace Pelrifen.Domain.Dtos;

public class MercadologicoHierarquiaDTO
{
    public int EmpresaId { get; set; }
    public int Id { get; set; }
    public int Mercadologico1 { get; set; }
    public int Mercadologico2 { get; set; }
    public int Mercadologico3 { get; set; }
    public int Mercadologico4 { get; set; }
    public int Mercadologico5 { get; set; }
    public string MercadologicoId { get; set; } = string.Empty;
    public string Descricao { get; set; } = null!;
    public int Nivel { get; set; } 
}

/*
 * Carries a product's id, description, whole-number quantity with its unit, and a value.
 */
namespace Pelrifen.Domain.Dtos.Analytics;

public class ListaProdutoDTO
{
    public int ProdutoId { get; set; }
    public string Descricao { get; set; }
    public long Quantidade { get; set; }
    public string Unidade { get; set; }
    public decimal Valor { get; set; }
}

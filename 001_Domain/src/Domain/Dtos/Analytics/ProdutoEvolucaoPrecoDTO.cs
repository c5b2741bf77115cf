/*
 * Holds a product's sale price for a period; MesAno renders Periodo with the current culture's
 * year-month pattern.
 */
namespace Pelrifen.Domain.Dtos.Analytics;

public class ProdutoEvolucaoPrecoDTO
{
    public int ProdutoId { get; set; }
    public string Descricao { get; set; }
    public DateTime Periodo { get; set; }
    public string MesAno => Periodo.ToString("Y");
    public decimal PrecoVenda { get; set; }
}

/*
 * Holds one product line of point-of-sale sales, with an offer flag and a MaisVendido integer.
 */
namespace Pelrifen.Domain.Dtos.Analytics;

public class ListaVendaPdvOfertaCupomDTO
{
    public int ProdutoId { get; set; }
    public string Produto { get; set; }
    public bool Oferta { get; set; }
    public int MaisVendido { get; set; }
    public decimal TotalVendaLiquida { get; set; }
    public decimal CustoComImposto { get; set; }
    /// <summary>
    /// Net sales minus taxed cost, recomputed on each read.
    /// </summary>
    public decimal ValorContribuicao => TotalVendaLiquida - CustoComImposto;
}

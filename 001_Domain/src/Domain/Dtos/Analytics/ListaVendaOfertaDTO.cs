/*
 * Holds offer sales for one product: five Mercadologico integers, quantity, revenue, taxed cost,
 * price range and effective sales days.
 */
namespace Pelrifen.Domain.Dtos.Analytics;

public class ListaVendaOfertaDTO
{
    public int ProdutoId { get; set; }
    public string Produto { get; set; }
    public int Mercadologico1 { get; set; }
    public int Mercadologico2 { get; set; }
    public int Mercadologico3 { get; set; }
    public int Mercadologico4 { get; set; }
    public int Mercadologico5 { get; set; }
    public decimal Quantidade { get; set; }
    public decimal TotalVendaOferta { get; set; }
    public decimal CustoComImposto { get; set; }
    /// <summary>
    /// Computed on each read as revenue less cost, so 150 sold at a cost of 110 gives 40.
    /// </summary>
    public decimal ValorContribuicao => TotalVendaOferta - CustoComImposto;
    public decimal PrecoMinimo { get; set; }
    public decimal PrecoMaximo { get; set; }
    public decimal PrecoMedio { get; set; }
    public int DiasEfetivosVenda { get; set; }
}

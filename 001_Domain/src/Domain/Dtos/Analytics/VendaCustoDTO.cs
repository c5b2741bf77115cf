namespace Pelrifen.Domain.Dtos.Analytics;

/// <summary>
/// Sales and cost of a store, product and day (or hour); the dashboard regroups the rows by product,
/// month, hour or MercadologicoId and nests the breakdown in ListaVenda.
/// </summary>
public class VendaCustoDTO
{
    public int Id_Loja { get; set; }
    public string LojaApelido { get; set; }
    public int ProdutoId { get; set; }
    public DateTime DataMovto { get; set; }
    public DateTime Data { get; set; }
    public int? MercadologicoId { get; set; }
    public string Mercadologico { get; set; }
    public decimal Quantidade { get; set; }
    public decimal VendaLiquida { get; set; }
    public decimal CustoComImposto { get; set; }
    public decimal Lucro { get; set; }
    public int QuantidadeDiasVendido { get; set; }
    public int QuantidadeCupom { get; set; }
    public List<VendaCustoDTO> ListaVenda { get; set; }
}

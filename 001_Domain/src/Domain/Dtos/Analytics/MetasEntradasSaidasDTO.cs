/*
 * Plain data for the goods-in block of the Metas dashboard. It holds the block's totals, then a
 * list per product and a list per store. NotaEntradaCustoDTO carries the same entry and stock
 * values for one product or mercadológico.
 */
namespace Pelrifen.Domain.Dtos.Analytics;

/// <summary>
/// Goods-in (or goods-out) block of the Metas dashboard: value against the average stock.
/// </summary>
public class MetasEntradasSaidasDTO
{
    public decimal ValorEntrada { get; set; }
    public decimal ValorEstoqueInicial { get; set; }
    public decimal ValorEstoqueFinal { get; set; }
    public decimal PercentualMediaEntrada { get; set; }
    public List<NotaEntradaCustoDTO> ListaProduto { get; set; }
    public List<AnaliseLojaDTO> ListaLoja { get; set; }
}

public class NotaEntradaCustoDTO
{
    public int ProdutoId { get; set; }
    public int MercadologicoId { get; set; }
    public decimal ValorEntrada { get; set; }
    public decimal ValorEstoqueInicial { get; set; }
    public decimal ValorEstoqueFinal { get; set; }
    public decimal PercentualMediaEntrada { get; set; }
    /// <summary>
    /// The list holds this same type, so one row can nest its own breakdown rows to any depth.
    /// </summary>
    public List<NotaEntradaCustoDTO> ListaProduto { get; set; }
}

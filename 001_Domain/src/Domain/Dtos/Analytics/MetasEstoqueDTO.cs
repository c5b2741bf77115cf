/*
 * Plain data for the stock block of the Metas dashboard. The totals sit on MetasEstoqueDTO, with
 * one list per product and one per store. EstoqueDTO carries a product's balances and its average
 * sale quantity.
 */
namespace Pelrifen.Domain.Dtos.Analytics;

/// <summary>
/// Stock block of the Metas dashboard: stock with exchanges, current stock, days of stock.
/// </summary>
public class MetasEstoqueDTO
{
    public decimal ValorEstoqueAntes { get; set; }
    public decimal TotalEstoque { get; set; }
    public decimal TotalDiasEstoque { get; set; }
    public decimal ValorEstoqueAtual { get; set; }
    public decimal PrecisaoPercentual { get; set; }
    public List<EstoqueDTO> ListaProduto { get; set; }
    public List<AnaliseLojaDTO> ListaLoja { get; set; }
}

public class EstoqueDTO
{
    public int ProdutoId { get; set; }
    public int MercadologicoId { get; set; }
    public decimal SaldoTroca { get; set; }
    public decimal DiasEstoque { get; set; }
    public decimal SaldoEstoque { get; set; }
    public decimal QuantidadeVendaMedia { get; set; }
    /// <summary>
    /// The list holds this same type, so a grouped row can nest its product rows.
    /// </summary>
    public List<EstoqueDTO> ListaProduto { get; set; }
}

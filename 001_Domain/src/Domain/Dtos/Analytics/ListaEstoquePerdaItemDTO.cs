/*
 * Holds one product's sales together with its loss, breakage and consumption figures, and derives
 * percentages of sales, gaps to the KPI fields and totals each time they are read.
 */
namespace Pelrifen.Domain.Dtos.Analytics;

public class ListaEstoquePerdaItemDTO
{
    public int ProdutoId { get; set; }
    public int MercadologicoId { get; set; }
    public string Mercadologico { get; set; }
    public string Descricao { get; set; }
    public decimal Quantidade { get; set; }
    public decimal VendaValor { get; set; }
    public decimal PerdaQuantidade { get; set; }
    public decimal PerdaValor { get; set; }
    /// <summary>
    /// Percentages are fractions of VendaValor, not scaled by 100, and fall to 0 when VendaValor is
    /// 0; the Quebra and Consumo pairs follow the same rule.
    /// </summary>
    public decimal PerdaPercentual => VendaValor != 0 ? PerdaValor / VendaValor : 0;
    public decimal PerdaKPI { get; set; }
    /// <summary>
    /// AH is the KPI minus the percentage, or 0 when the KPI is 0. With VendaValor 1000, PerdaValor
    /// 20 and PerdaKPI 0.03, PerdaPercentual is 0.02 and PerdaAH is 0.01.
    /// </summary>
    public decimal PerdaAH => PerdaKPI != 0 ? PerdaKPI - PerdaPercentual : 0;
    public decimal QuebraQuantidade { get; set; }
    public decimal QuebraValor { get; set; }
    public decimal QuebraPercentual => VendaValor != 0 ? QuebraValor / VendaValor : 0;
    public decimal QuebraKPI { get; set; }
    public decimal QuebraAH => QuebraKPI != 0 ? QuebraKPI - QuebraPercentual : 0;
    public decimal ConsumoQuantidade { get; set; }
    public decimal ConsumoValor { get; set; }
    public decimal ConsumoPercentual => VendaValor != 0 ? ConsumoValor / VendaValor : 0;
    public decimal ConsumoKPI { get; set; }
    public decimal ConsumoAH => ConsumoKPI != 0 ? ConsumoKPI - ConsumoPercentual : 0;
    /// <summary>
    /// The totals add the three categories, and TotalAH is TotalKPI less TotalPercentual.
    /// </summary>
    public decimal TotalQuantidade => PerdaQuantidade + QuebraQuantidade + ConsumoQuantidade;
    public decimal TotalValor => PerdaValor + QuebraValor + ConsumoValor;
    public decimal TotalPercentual => VendaValor != 0 ? TotalValor / VendaValor : 0;
    public decimal TotalKPI => PerdaKPI + QuebraKPI + ConsumoKPI;
    public decimal TotalAH => TotalKPI != 0 ? TotalKPI - TotalPercentual : 0;
}

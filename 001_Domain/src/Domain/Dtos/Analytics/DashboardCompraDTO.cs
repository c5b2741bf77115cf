/*
 * Carries totals for the purchase dashboard plus one row per product. Net purchases are entries
 * minus outgoing, and every ratio returns 0 when its divisor is zero.
 */
using System.Collections.ObjectModel;

namespace Pelrifen.Domain.Dtos.Analytics;

public class DashboardCompraDTO
{
    public decimal TotalVenda { get; set; }

    public decimal TotalEntrada { get; set; }

    public decimal TotalSaida { get; set; }

    public decimal TotalCompra => TotalEntrada - TotalSaida;

    /// <summary>
    /// The total ratio divides by gross TotalVenda, whereas the item rows divide by sales net of
    /// returns.
    /// </summary>
    public decimal CompraVenda => TotalVenda != 0 ? TotalCompra / TotalVenda : 0;

    public int LeadTime { get; set; }

    public int DDV { get; set; }

    public decimal TotalSaldoTroca { get; set; }

    public decimal TotalSaldoEstoque { get; set; }

    public Collection<DashboardCompraItemDTO> Itens { get; set; } = [];
}

public class DashboardCompraItemDTO
{
    public int ProdutoId { get; set; }

    public string? Descricao { get; set; }

    public string? Volume { get; set; }

    public decimal ValorEntrada { get; set; }

    public decimal ValorSaida { get; set; }

    public decimal CustoComImposto { get; set; }

    public decimal ValorVenda { get; set; }

    public decimal ValorDevolucao { get; set; }

    public decimal ValorVendaDevolucao => ValorVenda - ValorDevolucao;
    public decimal PercentualCMV => ValorVenda != 0 ? CustoComImposto / ValorVenda : 0;
    public decimal TotalCompra => ValorEntrada - ValorSaida;
    public decimal PercentualCompraVenda => ValorVendaDevolucao != 0 ? TotalCompra / ValorVendaDevolucao : 0;
    /// <summary>
    /// Example: cost 600 on sales of 1 000 with returns of 200, and purchases of 640, gives 0.6 −
    /// 0.8 = −0.2.
    /// </summary>
    public decimal PercentualDiferenca => PercentualCMV - PercentualCompraVenda;

    public decimal SaldoTroca { get; set; }

    /// <summary>
    /// Exchange balance is expressed as a share of net purchases for the product.
    /// </summary>
    public decimal PercentualTroca => TotalCompra != 0 ? SaldoTroca / TotalCompra : 0;

    public decimal SaldoEstoque { get; set; }
    public int DDV { get; set; }
}

/*
 * Carries supplier dashboard totals plus one row per supplier, using the same formulas at both
 * levels. Delivery percentages divide delivery counts by the order count. Return, exchange
 * balance, allowance and bonus percentages divide by net purchases, which are entries minus
 * outgoing. Each ratio returns 0 when its divisor is zero. The totals are stored separately and
 * are not recomputed from Itens.
 */
using System.Collections.ObjectModel;

namespace Pelrifen.Domain.Dtos.Analytics;

public class DashboardFornecedorDTO
{
    public int TotalQuantidadePedido { get; set; }

    public decimal TotalPedido { get; set; }

    public decimal TotalEntregaParcialPedido { get; set; }

    /// <summary>
    /// The decimal numerator keeps the division fractional even though the count is an int.
    /// Example: 40 orders with 10 partially delivered gives 0.25.
    /// </summary>
    public decimal PercentualTotalEntregaParcialPedido => TotalQuantidadePedido != 0 ? TotalEntregaParcialPedido / TotalQuantidadePedido : 0;

    public decimal TotalNaoEntreguePedido { get; set; }

    public decimal PercentualTotalNaoEntreguePedido => TotalQuantidadePedido != 0 ? TotalNaoEntreguePedido / TotalQuantidadePedido : 0;

    public decimal TotalEntregaTotalPedido { get; set; }

    public decimal PercentualTotalEntregaTotalPedido => TotalQuantidadePedido != 0 ? TotalEntregaTotalPedido / TotalQuantidadePedido : 0;

    public decimal TotalEntrada { get; set; }

    public decimal TotalSaida { get; set; }

    public decimal TotalCompra => TotalEntrada - TotalSaida;

    public decimal TotalDevolucao { get; set; }

    /// <summary>
    /// Example: entries of 1 000, outgoing of 200 and returns of 80 give 80 / 800 = 0.1.
    /// </summary>
    public decimal PercentualTotalDevolucao => TotalCompra != 0 ? TotalDevolucao / TotalCompra : 0;

    public decimal TotalSaldoTroca { get; set; }

    public decimal PercentualTotalSaldoTroca => TotalCompra != 0 ? TotalSaldoTroca / TotalCompra : 0;

    public decimal TotalVerba { get; set; }

    public decimal PercentualTotalVerba => TotalCompra != 0 ? TotalVerba / TotalCompra : 0;

    public decimal TotalBonificacao { get; set; }

    public decimal PercentualTotalBonificacao => TotalCompra != 0 ? TotalBonificacao / TotalCompra : 0;

    public int PrazoMedio { get; set; }

    public Collection<DashboardFornecedorItemDTO> Itens { get; set; } = [];
}

public class DashboardFornecedorItemDTO
{
    public int FornecedorId { get; set; }

    public string? RazaoSocial { get; set; }
    /// <summary>
    /// This order count is the divisor for the three delivery percentages below; a supplier with
    /// zero orders gets 0 for each of them.
    /// </summary>
    public int QuantidadePedido { get; set; }

    public decimal ValorPedido { get; set; }

    public decimal EntregaParcialPedido { get; set; }

    public decimal PercentualEntregaParcialPedido => QuantidadePedido != 0 ? EntregaParcialPedido / QuantidadePedido : 0;

    public decimal NaoEntreguePedido { get; set; }

    public decimal PercentualNaoEntreguePedido => QuantidadePedido != 0 ? NaoEntreguePedido / QuantidadePedido : 0;

    public decimal EntregaTotalPedido { get; set; }

    public decimal PercentualEntregaTotalPedido => QuantidadePedido != 0 ? EntregaTotalPedido / QuantidadePedido : 0;

    public decimal ValorEntrada { get; set; }

    public decimal ValorSaida { get; set; }

    public decimal ValorCompra => ValorEntrada - ValorSaida;

    public decimal ValorDevolucao { get; set; }

    /// <summary>
    /// This row's return, allowance and bonus percentages all share ValorCompra as their divisor,
    /// so all three drop to 0 together when entries equal outgoing.
    /// </summary>
    public decimal PercentualDevolucao => ValorCompra != 0 ? ValorDevolucao / ValorCompra : 0;

    public decimal ValorVerba { get; set; }

    public decimal PercentualVerba => ValorCompra != 0 ? ValorVerba / ValorCompra : 0;

    public decimal ValorBonificacao { get; set; }

    public decimal PercentualBonificacao => ValorCompra != 0 ? ValorBonificacao / ValorCompra : 0;

    public int TempoEntregaMedio { get; set; }

    public int PrazoMedio { get; set; }

    /// <summary>
    /// Days delivered after (positive) or before (negative) the deadline, as the UI's supplier grid shows it.
    /// </summary>
    public int TempoEntrega { get; set; }
}

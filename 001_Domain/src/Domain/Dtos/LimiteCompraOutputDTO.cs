/*
 * Output row of purchase limits per store, buyer or Mercadologico, with nullable keys and derived
 * totals.
 */
namespace Pelrifen.Domain.Dtos;

public class LimiteCompraOutputDTO
{
    private decimal saldoCompra;
    private decimal valorLimiteIdeal;

    public int? LojaId { get; set; }
    public string? NumeroLoja { get; set; } = null!;
    public int? Item { get; set; }
    public int? CompradorId { get; set; }
    public string? Comprador { get; set; } = null!;
    public int? MercadologicoId { get; set; }
    public string? Mercadologico { get; set; } = null!;
    public decimal SaldoEstoqueTotal { get; set; }
    public decimal ValorPedidoCompra { get; set; }
    public decimal RealizadoValorCompra { get; set; }
    public decimal ValorAjusteLimiteCompra { get; set; }
    public decimal SaldoCompraMesAnterior { get; set; }
    public decimal SaldoCompraMes { get; set; }
    /// <summary>
    /// Reads always return SaldoCompraMesAnterior + SaldoCompraMes; assigned values go to a private
    /// field that the getter ignores.
    /// </summary>
    public decimal SaldoCompra { get => SaldoCompraMesAnterior + SaldoCompraMes; set => saldoCompra = value; }
    public decimal ValorLimitePeriodo { get; set; }
    /// <summary>
    /// Here ValorLimiteIdeal already includes ValorAjusteLimiteCompra, unlike in the editing row:
    /// 100 + 50 + 200 - 30 reads 320.
    /// </summary>
    public decimal ValorLimiteIdeal { get => SaldoCompraMesAnterior + SaldoCompraMes + ValorLimitePeriodo + ValorAjusteLimiteCompra; set => valorLimiteIdeal = value; }
}

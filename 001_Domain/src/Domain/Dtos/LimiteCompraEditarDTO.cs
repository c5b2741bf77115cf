/*
 * Row for editing a purchase limit, where three totals are derived from their parts on every read.
 */
namespace Pelrifen.Domain.Dtos;

public class LimiteCompraEditarDTO
{
    private decimal saldoCompra;
    private decimal valorLimiteIdeal;
    private decimal valorLimiteAjustado;

    public bool Editado { get; set; }
    public int Item { get; set; }
    public int? MercadologicoId { get; set; }
    public string Mercadologico { get; set; } = null!;
    public decimal SaldoEstoqueTotal { get; set; }
    public decimal ValorPedidoCompra { get; set; }
    public decimal RealizadoValorCompra { get; set; }
    public decimal ValorAjusteLimiteCompra { get; set; }
    public decimal SaldoCompraMesAnterior { get; set; }
    public decimal SaldoCompraMes { get; set; }
    /// <summary>
    /// SaldoCompra is SaldoCompraMesAnterior + SaldoCompraMes. The setter writes a private field
    /// that the getter never reads, so the value read always follows the two parts.
    /// </summary>
    public decimal SaldoCompra { get => SaldoCompraMesAnterior + SaldoCompraMes; set => saldoCompra = value; }
    public decimal ValorLimitePeriodo { get; set; }
    /// <summary>
    /// ValorLimiteIdeal adds ValorLimitePeriodo to the balance, and ValorLimiteAjustado then adds
    /// ValorAjusteLimiteCompra. With 100, 50, 200 and -30, SaldoCompra, ValorLimiteIdeal and
    /// ValorLimiteAjustado read 150, 350 and 320.
    /// </summary>
    public decimal ValorLimiteIdeal { get => SaldoCompraMesAnterior + SaldoCompraMes + ValorLimitePeriodo; set => valorLimiteIdeal = value; }
    public decimal ValorLimiteAjustado { get => SaldoCompraMesAnterior + SaldoCompraMes + ValorLimitePeriodo + ValorAjusteLimiteCompra; set => valorLimiteAjustado = value; }
}

/*
 * Company-level purchase-limit totals: previous balances, floating budget, realised purchases and
 * adjustment, all as plain decimals.
 */
namespace Pelrifen.Domain.Dtos;

public class LimiteCompraMetricaDTO
{
    public int EmpresaId { get; set; }
    public decimal SaldoCompraMesAnterior { get; set; }
    public decimal SaldoCompraAnterior { get; set; }
    public decimal OrcadoValorCompraFlutuante { get; set; }
    public decimal RealizadoValorCompra { get; set; }
    public decimal ValorAjusteLimiteCompra { get; set; }
}

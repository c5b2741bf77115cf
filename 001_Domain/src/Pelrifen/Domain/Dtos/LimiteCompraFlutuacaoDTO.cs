/*
 * Compares a budgeted purchase value with its floating counterpart for each Mercadologico. The
 * difference and its percentage are derived on every read.
 */
namespace Pelrifen.Domain.Dtos;
public class LimiteCompraFlutuacaoDTO
{
    public int Item { get; set; }
    public int? MercadologicoId { get; set; }
    public string Mercadologico { get; set; }
    public decimal OrcadoVendaLiquida { get; set; }
    public decimal RealizadoVendaLiquida { get; set; }
    public decimal OrcadoValorCompra { get; set; }
    public decimal OrcadoValorCompraFlutuante { get; set; }
    public decimal ValorVariacao => CalcularValorVariacao();
    public decimal PercentualVariacao => CalcularPercentualVariacao();
    private decimal CalcularValorVariacao()
    {
        var result = OrcadoValorCompraFlutuante - OrcadoValorCompra;

        return result;
    }
    /// <summary>
    /// Divides by the floating value, not the budgeted one. A budget of 800 with a floating value
    /// of 1000 gives a difference of 200, or 20%. A floating value of 0 returns 0.
    /// </summary>
    private decimal CalcularPercentualVariacao()
    {
        var variacao = OrcadoValorCompraFlutuante - OrcadoValorCompra;

        // Evita divisão por zero
        var result = OrcadoValorCompraFlutuante != 0
            ? (variacao / OrcadoValorCompraFlutuante) * 100
            : 0;

        return result;
    }
}

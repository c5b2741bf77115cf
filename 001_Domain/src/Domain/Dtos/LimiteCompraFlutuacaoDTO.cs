/*
 * Compares budgeted purchases with their floating budget for one Mercadologico row and derives the
 * variation on every read.
 */
namespace Pelrifen.Domain.Dtos;

public class LimiteCompraFlutuacaoDTO
{
    public int Item { get; set; }
    public int? MercadologicoId { get; set; }
    public string Mercadologico { get; set; } = null!;
    public decimal OrcadoVendaLiquida { get; set; }
    public decimal RealizadoVendaLiquida { get; set; }
    public decimal OrcadoValorCompra { get; set; }
    public decimal OrcadoValorCompraFlutuante { get; set; }
    public decimal ValorVariacao => CalcularValorVariacao();
    public decimal PercentualVariacao => CalcularPercentualVariacao();

    private decimal CalcularValorVariacao()
    {
        return OrcadoValorCompraFlutuante - OrcadoValorCompra;
    }

    private decimal CalcularPercentualVariacao()
    {
        var valorVariacao = OrcadoValorCompraFlutuante - OrcadoValorCompra;
        // The percentage is taken over the floating value, not the budget: a budget of 80 and a
        // floating value of 100 give 20 and 20%. A floating value of 0 returns 0 instead of
        // dividing by zero.
        return OrcadoValorCompraFlutuante == 0 ? 0 : (valorVariacao / OrcadoValorCompraFlutuante) * 100;
    }
}

/*
 * Holds totals of receipts and payments with their difference; all values are stored as given,
 * none computed here.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelRecebimentoVsPagamentoResumoDTO
{
    public decimal TotalRecebimento { get; set; }
    public decimal TotalPagamento { get; set; }
    public decimal ValorDiferenca { get; set; }
    public double PercentualDiferenca { get; set; }
}

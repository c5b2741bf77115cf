/*
 * Holds sales and purchase totals with their difference and percentage, all stored as supplied;
 * nothing is computed here.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelVendaVsCompraResumoDTO
{
    public decimal TotalRealizadoVenda {  get; set; }
    public decimal TotalRealizadoCompra { get; set; }
    public decimal ValorDiferenca { get; set; }
    public double PercentualDiferenca { get; set; }
}

/*
 * Holds realized net sales and purchases for one date, which may be null.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelVendaVsCompraDTO
{
    public DateTime? Data { get; set; }

    public decimal RealizadoVendaLiquida { get; set; }
    public decimal RealizadoValorCompra { get; set; }
}

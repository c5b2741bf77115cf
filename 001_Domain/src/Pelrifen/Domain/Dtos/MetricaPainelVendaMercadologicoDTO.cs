/*
 * Holds budgeted and realized net sales for one merchandising category; the category name may be
 * null.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelVendaMercadologicoDTO
{
    public string? Mercadologico {  get; set; }
    public decimal OrcadoVendaLiquida { get; set; }
    public decimal RealizadoVendaLiquida { get; set; }
}

/*
 * Carries one merchandise category's budgeted floating purchase value and its realized purchases.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelCompraMercadologicoDTO
{
    public string Mercadologico { get; set; }
    public decimal OrcadoValorCompraFlutuante { get; set; }
    public decimal RealizadoValorCompra { get; set; }
}

/*
 * Pairs a Mercadologico name with its floating budget and realized purchases.
 */
namespace Pelrifen.Domain.Dtos
{
    public class MetricaPainelCompraMercadologicoDTO
    {
        public string Mercadologico { get; set; }
        public decimal OrcadoValorCompraFlutuante { get; set; }
        public decimal RealizadoValorCompra { get; set; }
    }
}

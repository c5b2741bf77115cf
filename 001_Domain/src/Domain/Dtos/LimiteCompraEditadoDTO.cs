/*
 * Records one edited purchase-limit adjustment percentage for a store, a Mercadologico and a date.
 */
namespace Pelrifen.Domain.Dtos;

public class LimiteCompraEditadoDTO
{
    public int LojaId { get; set; }
    public int MercadologicoId { get; set; }
    public DateTime Data { get; set; }
    public decimal PercentualAjusteLimiteCompra { get; set; }
}

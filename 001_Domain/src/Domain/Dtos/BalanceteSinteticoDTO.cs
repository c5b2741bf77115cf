/*
 * Flat row holding a value and a margin for one store, budget, Mercadologico entry and date.
 */
namespace Pelrifen.Domain.Dtos;

public class BalanceteSinteticoDTO
{
    public int LojaId { get; set; }
    public int OrcamentoId { get; set; }
    public int MercadologicoId { get; set; }
    public int Mercadologico1 { get; set; }
    public DateTime Data { get; set; }
    public decimal Valor { get; set; }
    public decimal Margem { get; set; }
}

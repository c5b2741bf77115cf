/*
 * Flat record carrying a Valor and Margem for each LojaId, OrcamentoId, MercadologicoId,
 * Mercadologico1 and Data.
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

/*
 * Carries planned values per store and Mercadologico. LojaId and MercadologicoId are nullable, so
 * a row can omit either.
 */
namespace Pelrifen.Domain.Dtos;

public class RealTimeOutputDTO
{
    public int?     LojaId { get; set; }
    public string   NumeroLoja { get; set; }
    public int      Item { get; set; }
    public int?     MercadologicoId { get; set; }
    public string   Mercadologico { get; set; }
    public decimal OrcadoVendaLiquida { get; set; }
    public decimal OrcadoValorContribuicao { get; set; }
    public decimal OrcadoMargemContribuicao { get; set; }
}

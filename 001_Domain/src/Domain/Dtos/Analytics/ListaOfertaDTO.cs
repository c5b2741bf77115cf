/*
 * Describes one product offer: its period and prices, plus a duration and discount derived on
 * read.
 */
namespace Pelrifen.Domain.Dtos.Analytics;

public class ListaOfertaDTO
{
    public int ProdutoId { get; set; }
    public DateTime DataInicio { get; set; }
    public DateTime DataTermino { get; set; }
    /// <summary>
    /// Counts both end days, so equal dates give 1.
    /// </summary>
    public int DiasOferta => (DataTermino - DataInicio).Days+1;
    public decimal PrecoNormal { get; set; }
    public decimal PrecoOferta { get; set; }
    /// <summary>
    /// An offer of 8 against a normal price of 10 gives ValorDesconto -2 and PercentualDesconto
    /// -0.2.
    /// </summary>
    public decimal ValorDesconto => PrecoOferta - PrecoNormal;
    public decimal PercentualDesconto => ValorDesconto != 0 ? ValorDesconto / PrecoNormal : 0;
}

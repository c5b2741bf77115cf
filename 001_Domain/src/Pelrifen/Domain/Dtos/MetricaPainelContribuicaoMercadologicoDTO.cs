/*
 * Carries budgeted and realized contribution values for one merchandising category.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelContribuicaoMercadologicoDTO
{
    public string? Mercadologico {  get; set; }
    public decimal OrcadoValorContribuicao { get; set; }
    public decimal RealizadoValorContribuicao { get; set; }
}

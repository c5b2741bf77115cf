/*
 * Carries one merchandise category's budgeted and realized contribution values, with no logic of
 * its own.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelContribuicaoMercadologicoDTO
{
    public string Mercadologico { get; set; }
    public decimal OrcadoValorContribuicao { get; set; }
    public decimal RealizadoValorContribuicao { get; set; }
}

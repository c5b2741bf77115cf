/*
 * Carries realized gross and net margins, each with a sell-out variant, next to their indicators
 * and a result marker for each margin, for a store and period. No margin logic lives here; the
 * Resultado strings keep the default marker until callers change them.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

public class MetricaPainelOutraMargemDTO
{
    public DateTime Dia { get; set; } = DateTime.Now;
    public DateTime Periodo { get; set; } = DateTime.Now;
    public string NumeroLoja { get; set; }

    public decimal RealizadoMargemBruta { get; set; }
    public decimal RealizadoMargemBrutaSellOut { get; set; }

    public decimal RealizadoMargemLiquida { get; set; }
    public decimal RealizadoMargemLiquidaSellOut { get; set; }

    public decimal IndicadorMargemBruta { get; set; }
    public decimal IndicadorMargemBrutaSellOut { get; set; }

    public decimal IndicadorMargemLiquida { get; set; }
    public decimal IndicadorMargemLiquidaSellOut { get; set; }

    public string ResultadoMargemBruta { get; set; } = "i-metrica-nenhum";
    public string ResultadoMargemBrutaSellOut { get; set; } = "i-metrica-nenhum";
    public string ResultadoMargemLiquida { get; set; } = "i-metrica-nenhum";
    public string ResultadoMargemLiquidaSellOut { get; set; } = "i-metrica-nenhum";
}

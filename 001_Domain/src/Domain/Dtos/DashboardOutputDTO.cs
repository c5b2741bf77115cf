/*
 * One dashboard tile: title, value, KPI percentage and value, analysis text and layout.
 */
namespace Pelrifen.Domain.Dtos;

public class DashboardOutputDTO
{
    public int Id { get; set; }
    public string Titulo { get; set; }
    /// <summary>
    /// Defaults to "i-dashboard-nenhum" when no result is assigned.
    /// </summary>
    public string Resultado { get; set; } = "i-dashboard-nenhum";
    public decimal Valor { get; set; }
    public decimal PercentualKpi { get; set; }
    public decimal ValorKpi { get; set; }
    public string Analise { get; set; }
    public string Layout { get; set; }
}

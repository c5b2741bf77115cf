/*
 * One dashboard card with a title, a value, a KPI percentage and value, analysis text and a
 * layout.
 */
namespace Pelrifen.Domain.Dtos;

public class DashboardOutputDTO
{
    public int Id { get; set; }
    public string Titulo { get; set; }
    public decimal Valor { get; set; }
    public decimal PercentualKpi { get; set; }
    public decimal ValorKpi { get; set; }
    public string Analise { get; set; }
    public string Layout { get; set; }
    /// <summary>
    /// Holds "i-dashboard-nenhum" until a caller assigns another value.
    /// </summary>
    public string Resultado { get; set; } = "i-dashboard-nenhum";
}

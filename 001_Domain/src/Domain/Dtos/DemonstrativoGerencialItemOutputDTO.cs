/*
 * One realized value for an account plan line of a management statement in a period. It carries
 * its PercentualAnaliseVertical, KPI percentage and value, and a difference value.
 */
namespace Pelrifen.Domain.Dtos;

public class DemonstrativoGerencialItemOutputDTO
{
    /// <summary>
    /// Backing fields for PercentualKpi and PercentualAnaliseVertical; the properties pass values
    /// through unchanged.
    /// </summary>
    private decimal percentualKpi;
    private decimal percentualAnaliseVertical;
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public int DemonstrativoGerencialId { get; set; }
    public int Item { get; set; }
    public int Grupo { get; set; }
    public int SubGrupo { get; set; }
    public int? GrupoContaId { get; set; }
    public int? PlanoContaId { get; set; }
    public string PlanoConta { get; set; }
    public string Tipo { get; set; }
    /// <summary>
    /// Defaults to the local time at construction when not set.
    /// </summary>
    public DateTime Periodo { get; set; } = DateTime.Now;
    public decimal ValorRealizado { get; set; }

    public decimal PercentualAnaliseVertical
    {
        get => percentualAnaliseVertical;
        set => percentualAnaliseVertical = value;
    }

    public decimal PercentualKpi
    {
        get => percentualKpi;
        set => percentualKpi = value;
    }

    public decimal ValorKpi { get; set; }
    /// <summary>
    /// Stored as set; no code here computes it from ValorRealizado and ValorKpi.
    /// </summary>
    public decimal ValorDiferenca { get; set; }
}

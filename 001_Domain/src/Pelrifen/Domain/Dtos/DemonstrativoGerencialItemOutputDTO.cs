/*
 * Carries one line of a management statement report: its item, group and subgroup position, the
 * account it refers to, and the realized value alongside KPI, vertical-analysis and difference
 * figures.
 */
namespace Pelrifen.Domain.Dtos;
public class DemonstrativoGerencialItemOutputDTO
{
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
    public decimal ValorRealizado { get; set; }
    private decimal percentualAnaliseVertical;
    public decimal PercentualAnaliseVertical
    {
        get { return percentualAnaliseVertical; }
        set { percentualAnaliseVertical = value; }
    }
    private decimal percentualKpi;
    public decimal PercentualKpi
    {
        get { return percentualKpi; }
        set { percentualKpi = value; }
    }
    public decimal ValorKpi { get; set; }
    public decimal ValorDiferenca { get; set; }
    /// <summary>
    /// Periodo defaults to the local clock time when the object is built, time of day included,
    /// unless the caller overwrites it.
    /// </summary>
    public DateTime Periodo { get; set; } = DateTime.Now;    

}

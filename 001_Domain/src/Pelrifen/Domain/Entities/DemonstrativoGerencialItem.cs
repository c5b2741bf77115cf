/*
 * One numbered line of a DemonstrativoGerencial, placed by Grupo and SubGrupo, optionally
 * referring to a GrupoConta or PlanoConta, with realised, vertical-analysis and KPI figures.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Entities;

public class DemonstrativoGerencialItem
{
    public int EmpresaId { get; set; }

    public int LojaId { get; set; }

    public int DemonstrativoGerencialId { get; set; }

    public int Item { get; set; }

    public int Grupo { get; set; }

    public int SubGrupo { get; set; }

    public int? GrupoContaId { get; set; }

    public int? PlanoContaId { get; set; }
    
    public string Tipo { get; set; }

    public decimal ValorRealizado { get; set; }

    public decimal PercentualAnaliseVertical { get; set; }

    /// <summary>
    /// KPI figures and the difference are stored as given; nothing in this class derives
    /// ValorDiferenca from ValorRealizado and ValorKpi.
    /// </summary>
    public decimal PercentualKpi { get; set; }

    public decimal ValorKpi { get; set; }

    public decimal ValorDiferenca { get; set; }

    public virtual GrupoConta GrupoConta { get; set; }

    public virtual PlanoConta PlanoConta { get; set; }

    public virtual DemonstrativoGerencial DemonstrativoGerencial { get; set; }
}

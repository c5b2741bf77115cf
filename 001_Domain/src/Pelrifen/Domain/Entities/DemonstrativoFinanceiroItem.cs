/*
 * One numbered line of a DemonstrativoFinanceiro, placed by Grupo and SubGrupo, with its realised
 * amount and vertical-analysis percentage kept as stored values.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Entities;

public class DemonstrativoFinanceiroItem
{
    public int EmpresaId { get; set; }

    public int LojaId { get; set; }

    public int DemonstrativoFinanceiroId { get; set; }

    public int Item { get; set; }

    public int Grupo { get; set; }

    public int SubGrupo { get; set; }

    /// <summary>
    /// Both account references are nullable, so a line may point to a GrupoConta, a PlanoConta, or
    /// neither.
    /// </summary>
    public int? GrupoContaId { get; set; }

    public int? PlanoContaId { get; set; }

    public string Tipo { get; set; }

    public decimal ValorRealizado { get; set; }

    public decimal PercentualAnaliseVertical { get; set; }

    public virtual GrupoConta GrupoConta { get; set; }

    public virtual PlanoConta PlanoConta { get; set; }

    public virtual DemonstrativoFinanceiro DemonstrativoFinanceiro { get; set; }
}

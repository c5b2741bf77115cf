/*
 * A management statement line with the same grouping, links, realised amount and vertical
 * percentage as the financial line, plus a KPI percentage, a KPI amount and a difference value.
 * Nothing here computes them; they are stored as given.
 */
namespace Pelrifen.Domain.Entities
{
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
        public decimal PercentualKpi { get; set; }
        public decimal ValorKpi { get; set; }
        public decimal ValorDiferenca { get; set; }
        public virtual GrupoConta GrupoConta { get; set; }
        public virtual PlanoConta PlanoConta { get; set; }
        public virtual Domain.Entities.DemonstrativoGerencial DemonstrativoGerencial { get; set; }
    }
}

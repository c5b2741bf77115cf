/*
 * One numbered line of a financial statement, placed by Grupo and SubGrupo and optionally tied to
 * an account group or chart account. It carries the realised amount and its vertical-analysis
 * percentage.
 */
namespace Pelrifen.Domain.Entities
{
    public class DemonstrativoFinanceiroItem
    {
        public int EmpresaId { get; set; }
        public int LojaId { get; set; }        
        public int DemonstrativoFinanceiroId { get; set; }
        public int Item { get; set; }
        public int Grupo { get; set; }
        public int SubGrupo { get; set; }
        /// <summary>
        /// Either link may be null, and then the matching navigation has nothing to load.
        /// </summary>
        public int? GrupoContaId { get; set; }
        public int? PlanoContaId { get; set; }
        public string Tipo { get; set; }
        public decimal ValorRealizado { get; set; }
        public decimal PercentualAnaliseVertical { get; set; }
        public virtual GrupoConta GrupoConta { get; set; }
        public virtual PlanoConta PlanoConta { get; set; }
        public virtual Domain.Entities.DemonstrativoFinanceiro DemonstrativoFinanceiro { get; set; }
    }
}

/*
 * One numbered line of a DashboardAcao, matched by company, store and action id, with a true/false
 * result and a description.
 */
namespace Pelrifen.Domain.Entities
{
    public class DashboardAcaoItem
    {
        

        public int EmpresaId { get; set; }
        public int LojaId { get; set; }
        public int DashboardAcaoId { get; set; }
        public int Item { get; set; }
        public bool Resultado { get; set; }
        public string Descricao { get; set; }

        public virtual DashboardAcao DashboardAcao { get; set; }
    }
}

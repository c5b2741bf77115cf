/*
 * Stores a dashboard action record per company and store, owned by a user. The store list and
 * period are kept as plain strings, the free-text actions run up to 8000 characters, and the item
 * results form a set of DashboardAcaoItem.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities
{
    public class DashboardAcao
    {
        public DashboardAcao()
        {
            // Begins empty, so items can be added to a new record directly.
            DashboardAcaoItens = new HashSet<DashboardAcaoItem>();
        }

        public int EmpresaId { get; set; }
        public int LojaId { get; set; }
        public int Id { get; set; }
        public string Lojas { get; set; }
        public string Periodo { get; set; }
        public int UsuarioId { get; set; }

        [Display(Name = "Ações")]
        [StringLength(8000, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
        public string Acoes { get; set; }

        [Display(Name = "Observação")]
        [StringLength(100, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
        public string Observacao { get; set; }

        public virtual Empresa Empresa { get; set; }
        public virtual Usuario Usuario { get; set; }
        public virtual ICollection<DashboardAcaoItem> DashboardAcaoItens { get; set; }
    }
}

/*
 * A per-company dashboard entry with a string group id, an optional description of at most 25
 * characters (blank is stored as null) and a store id that starts at 0.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities
{
    public class DashboardConfiguracao
    {
        private string descricao;

        public int EmpresaId { get; set; }
        public int Id { get; set; }
        public string GrupoId { get; set; }

        [Display(Name = "Descrição")]
        [StringLength(25, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
        public string Descricao { get => descricao; set => descricao = string.IsNullOrEmpty(value) ? null : value; }

        public int? LojaId { get; set; } = 0;

        public virtual Empresa Empresa { get; set; }
        
    }
}

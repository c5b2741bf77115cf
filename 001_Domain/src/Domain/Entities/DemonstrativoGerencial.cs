/*
 * Has the same shape as the financial statement, for management results. It is a header per
 * company, store and period with an optional note and two child sets: detail rows naming source
 * EntradaDado ids, and the line items. Both sets are created empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;


namespace Pelrifen.Domain.Entities
{
    public class DemonstrativoGerencial
    {
        private string observacao;

        public DemonstrativoGerencial()
        {
            DemonstrativoGerencialDetalhes = new HashSet<DemonstrativoGerencialDetalhe>();
            DemonstrativoGerencialItens = new HashSet<DemonstrativoGerencialItem>();
        }

        public int EmpresaId { get; set; }
        public int LojaId { get; set; }
        public int Id { get; set; }
        public string Tipo { get; set; }
        public DateTime Periodo { get; set; }

        [Display(Name = "Observação")]
        [StringLength(255, MinimumLength = 3, ErrorMessage = "A {0} deve ter entre {2} e {1} caracteres.")]
        public string Observacao { get => observacao; set => observacao = string.IsNullOrEmpty(value) ? null : value;  }

        public virtual Empresa Empresa { get; set; }
        public virtual ICollection<DemonstrativoGerencialDetalhe> DemonstrativoGerencialDetalhes { get; set; }
        public virtual ICollection<DemonstrativoGerencialItem> DemonstrativoGerencialItens { get; set; }
    }

    /// <summary>
    /// Links one management statement to one EntradaDadoId within the same company and store.
    /// </summary>
    public class DemonstrativoGerencialDetalhe
    {
        public int EmpresaId { get; set; }
        public int LojaId { get; set; }
        public int DemonstrativoGerencialId { get; set; }
        public int EntradaDadoId { get; set; }
        public virtual DemonstrativoGerencial DemonstrativoGerencial { get; set; }
    }
}

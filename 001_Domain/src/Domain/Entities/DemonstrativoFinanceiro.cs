/*
 * Defines a financial statement header for a company, store and period, with a type string and an
 * optional note. It owns two child sets: detail rows that name the EntradaDado ids used, and the
 * line items. Both sets start empty in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities
{
    public class DemonstrativoFinanceiro
    {
        private string observacao;

        public DemonstrativoFinanceiro()
        {
            DemonstrativoFinanceiroDetalhes = new HashSet<DemonstrativoFinanceiroDetalhe>();
            DemonstrativoFinanceiroItens = new HashSet<DemonstrativoFinanceiroItem>();
        }

        public int EmpresaId { get; set; }
        public int LojaId { get; set; }
        public int Id { get; set; }
        public string Tipo { get; set; }
        public DateTime Periodo { get; set; }

        [Display(Name = "Observação")]
        [StringLength(255, MinimumLength = 3, ErrorMessage = "A {0} deve ter entre {2} e {1} caracteres.")]
        public string Observacao { get => observacao; set => observacao = string.IsNullOrEmpty(value) ? null : value; }

        public virtual Empresa Empresa { get; set; }
        public virtual ICollection<DemonstrativoFinanceiroDetalhe> DemonstrativoFinanceiroDetalhes { get; set; }
        public virtual ICollection<DemonstrativoFinanceiroItem> DemonstrativoFinanceiroItens { get; set; }
    }

    /// <summary>
    /// Ties a statement, by company, store and statement id, to one EntradaDadoId.
    /// </summary>
    public class DemonstrativoFinanceiroDetalhe
    {
        public int EmpresaId { get; set; }
        public int LojaId { get; set; }        
        public int DemonstrativoFinanceiroId { get; set; }
        public int EntradaDadoId { get; set; }        
        public virtual DemonstrativoFinanceiro DemonstrativoFinanceiro { get; set; }
    }
}

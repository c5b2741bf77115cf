/*
 * Header of a financial statement for one Empresa and LojaId, with a Tipo and a Periodo date. Its
 * Detalhes record entry ids and its Itens hold the statement lines. Both collections start empty,
 * so lines and details can be added at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities;

public class DemonstrativoFinanceiro
{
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
    
    private string observacao;

    /// <summary>
    /// Empty text becomes null, which StringLength lets through, so the 3-character minimum applies
    /// only to one- or two-character notes.
    /// </summary>
    [Display(Name = "Observação")]
    [StringLength(255, ErrorMessage = "A {0} deve ter entre {2} e {1} caracteres.", MinimumLength = 3)]
    public string Observacao
    {
        get => observacao;
        set => observacao = string.IsNullOrEmpty(value) ? null : value;
    }

    public virtual Empresa Empresa { get; set; }
    public virtual ICollection<DemonstrativoFinanceiroDetalhe> DemonstrativoFinanceiroDetalhes { get; set; }
    public virtual ICollection<DemonstrativoFinanceiroItem> DemonstrativoFinanceiroItens { get; set; }
}

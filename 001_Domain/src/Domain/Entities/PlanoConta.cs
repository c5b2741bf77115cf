/*
 * An account in a company's chart of accounts, optionally tied to a store. It carries ordering,
 * type, flow, entry kind, layout and KPI fields, and links to the financial and managerial data
 * and statement lines that use it. Data annotations set the validation messages for each field.
 */
using Pelrifen.Domain.Validations;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities;

public partial class PlanoConta
{
    /// <summary>
    /// Nullable, yet a new account starts at 0 rather than null, and BaseCalculo likewise starts at
    /// false.
    /// </summary>
    public int? LojaId { get; set; } = 0;

    public int EmpresaId { get; set; }
    public int Id { get; set; }
    public int? Ordem { get; set; }
    public int? OrdemFinanceiro { get; set; }

    [Display(Name = "Status")]
    [Required(ErrorMessage = "Informe o Status.")]
    public string Status { get; set; } = "A";

    [Display(Name = "Tipo")]
    [Required(ErrorMessage = "Informe o Tipo da Conta.")]
    public string Tipo { get; set; } = null!;

    [Display(Name = "Fluxo")]
    [Required(ErrorMessage = "Informe o Fluxo da Conta.")]
    public string Fluxo { get; set; } = null!;

    [Display(Name = "Entrada")]
    [Required(ErrorMessage = "Informe o Tipo da Entrada.")]
    public string Entrada { get; set; } = null!;

    [Display(Name = "Layout")]
    [Required(ErrorMessage = "Informe o Layout.")]
    public string Layout { get; set; } = null!;

    /// <summary>
    /// In these messages {0} is the display name, {1} the maximum and {2} the minimum, so a
    /// two-letter description is rejected as shorter than 3 characters.
    /// </summary>
    [Display(Name = "Descrição")]
    [Required(ErrorMessage = "Informe a Descrição.")]
    [StringLength(255, ErrorMessage = "A {0} deve ter entre {2} e {1} caracteres.", MinimumLength = 3)]
    public string Descricao { get; set; } = null!;

    /// <summary>
    /// Checked by CustomValidationKpi instead of the built-in attributes.
    /// </summary>
    [CustomValidationKpi]
    public decimal Kpi { get; set; }
    public bool? BaseCalculo { get; set; } = false;
    public int? GrupoContaId { get; set; }
    public int? ContaSinteticoId { get; set; }

    /// <summary>
    /// Unlike in OcorrenciaTag, empty strings are kept as they are here and are not turned into
    /// null.
    /// </summary>
    [Display(Name = "ID Tag")]
    [StringLength(2000, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
    public string? TagId { get; set; }

    [Display(Name = "Tag")]
    [StringLength(8000, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
    public string? Tag { get; set; }

    // Relacionamento com as tabelas
    public virtual Empresa Empresa { get; set; } 
    public virtual GrupoConta GrupoConta { get; set; } 
    public virtual ICollection<DadoFinanceiro> DadosFinanceiro { get; set; } = new HashSet<DadoFinanceiro>();
    public virtual ICollection<DadoGerencial> DadosGerencial { get; set; } = new HashSet<DadoGerencial>();
    public virtual ICollection<DemonstrativoGerencialItem> DemonstrativoGerencialItens { get; set; } = new HashSet<DemonstrativoGerencialItem>();
    public virtual ICollection<DemonstrativoFinanceiroItem> DemonstrativoFinanceiroItens { get; set; } = new HashSet<DemonstrativoFinanceiroItem>();
}

/*
 * PlanoConta entity scoped to an EmpresaId. It has ordering numbers, required classification
 * strings, a described name, a Kpi, an optional GrupoConta and tag text. It owns the
 * DadoFinanceiro, DadoGerencial and statement items that refer to it. The rules below are
 * DataAnnotations attributes, so they apply only where a caller validates the object.
 */
using Pelrifen.Domain.Validations;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities;

public class PlanoConta
{
    /// <summary>
    /// Starts all four child collections empty, so a new PlanoConta can take items without null
    /// checks.
    /// </summary>
    public PlanoConta()
    {
        DadosFinanceiro = new HashSet<DadoFinanceiro>();
        DadosGerencial = new HashSet<DadoGerencial>();
        DemonstrativoGerencialItens = new HashSet<DemonstrativoGerencialItem>();
        DemonstrativoFinanceiroItens = new HashSet<DemonstrativoFinanceiroItem>();
    }

    public int EmpresaId { get; set; }
    public int Id { get; set; }
    public int? Ordem { get; set; }
    public int? OrdemFinanceiro { get; set; }
    /// <summary>
    /// Nullable but starts at 0, so null appears only through explicit assignment or loaded data.
    /// </summary>
    public int? LojaId { get; set; } = 0;

    [Display(Name = "Tipo")]
    [Required(ErrorMessage = "Informe o Tipo da Conta.")]
    public string Tipo { get; set; }

    [Display(Name = "Fluxo")]
    [Required(ErrorMessage = "Informe o Fluxo da Conta.")]
    public string Fluxo { get; set; }

    [Display(Name = "Entrada")]
    [Required(ErrorMessage = "Informe o Tipo da Entrada.")]
    public string Entrada { get; set; }

    [Display(Name = "Layout")]
    [Required(ErrorMessage = "Informe o Layout.")]
    public string Layout { get; set; }

    /// <summary>
    /// Defaults to "A", so [Required] already passes on a new instance that has no Status supplied.
    /// </summary>
    [Display(Name = "Status")]
    [Required(ErrorMessage = "Informe o Status.")]
    public string Status { get; set; } = "A";

    /// <summary>
    /// In the message {0} is the display name, {1} the maximum 255 and {2} the minimum 3. For
    /// example, "ab" fails and yields "A Descrição deve ter entre 3 e 255 caracteres."
    /// </summary>
    [Display(Name = "Descrição")]
    [Required(ErrorMessage = "Informe a Descrição.")]
    [StringLength(255, ErrorMessage = "A {0} deve ter entre {2} e {1} caracteres.", MinimumLength = 3)]
    public string Descricao { get; set; }

    [CustomValidationKpi]
    public decimal Kpi { get; set; }

    public int? GrupoContaId { get; set; }

    public int? ContaSinteticoId { get; set; }

    [Display(Name = "ID Tag")]
    [StringLength(2000, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
    public string TagId { get; set; }

    [Display(Name = "Tag")]
    [StringLength(8000, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
    public string Tag { get; set; }

    /// <summary>
    /// Nullable yet initialised to false, so null arrives only by explicit assignment.
    /// </summary>
    public bool? BaseCalculo { get; set; } = false;

    public virtual Empresa Empresa { get; set; }
    public virtual GrupoConta GrupoConta { get; set; }
    public virtual ICollection<DadoFinanceiro> DadosFinanceiro { get; set; }
    public virtual ICollection<DadoGerencial> DadosGerencial { get; set; }
    public virtual ICollection<DemonstrativoGerencialItem> DemonstrativoGerencialItens { get; set; }
    public virtual ICollection<DemonstrativoFinanceiroItem> DemonstrativoFinanceiroItens { get; set; }
}

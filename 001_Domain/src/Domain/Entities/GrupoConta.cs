/*
 * Defines an account group for a company, with a required Descricao, Layout, Tipo and Status, two
 * ordering numbers and an optional Calcular value. It holds its PlanoContas and the items of both
 * demonstrativo kinds.
 */
namespace Pelrifen.Domain.Entities;

using System.ComponentModel.DataAnnotations;

public class GrupoConta
{
    /// <summary>
    /// The constructor makes all three collections empty HashSets, so a new group never starts with
    /// null collections.
    /// </summary>
    public GrupoConta()
    {
        DemonstrativoGerencialItens = new HashSet<DemonstrativoGerencialItem>();
        DemonstrativoFinanceiroItens = new HashSet<DemonstrativoFinanceiroItem>();
        PlanoContas = new HashSet<PlanoConta>();
    }

    public int EmpresaId { get; set; }
    public int Id { get; set; }

    /// <summary>
    /// The initializer sets LojaId to 0, not null. It becomes null only when null is assigned
    /// explicitly.
    /// </summary>
    public int? LojaId { get; set; } = 0;
    /// <summary>
    /// Ordem and OrdemFinanceiro are separate nullable positions, so a group can have one without
    /// the other.
    /// </summary>
    public int? Ordem { get; set; }
    public int? OrdemFinanceiro { get; set; }

    /// <summary>
    /// The value must be 3 to 255 characters. Required also rejects an empty or whitespace-only
    /// value.
    /// </summary>
    [Display(Name = "Descrição")]
    [Required(ErrorMessage = "Informe a Descrição.")]
    [StringLength(255, ErrorMessage = "A {0} deve ter entre {2} e {1} caracteres.", MinimumLength = 3)]
    public string Descricao { get; set; }

    [Display(Name = "Layout")]
    [Required(ErrorMessage = "Informe o Layout.")]
    public string Layout { get; set; }

    [Display(Name = "Tipo")]
    [Required(ErrorMessage = "Informe o Tipo.")]
    public string Tipo { get; set; }

    /// <summary>
    /// Status defaults to "A", so a new group passes Required without input.
    /// </summary>
    [Display(Name = "Status")]
    [Required(ErrorMessage = "Informe o Status.")]
    public string Status { get; set; } = "A";

    [Display(Name = "Calcular")]
    public string? Calcular { get; set; }

    public virtual Empresa Empresa { get; set; } = null!;
    public virtual ICollection<PlanoConta> PlanoContas { get; set; }
    public virtual ICollection<DemonstrativoGerencialItem>? DemonstrativoGerencialItens { get; set; }
    public virtual ICollection<DemonstrativoFinanceiroItem>? DemonstrativoFinanceiroItens { get; set; }
}

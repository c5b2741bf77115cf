/*
 * Holds one data-entry batch for a company and store, tagged with a month, a Layout and a Status,
 * and owning financial and managerial data rows.
 */
namespace Pelrifen.Domain.Entities;

using System.ComponentModel.DataAnnotations;


public class EntradaDado
{
    public int EmpresaId { get; set; }

    public int LojaId { get; set; }

    public int Id { get; set; }

    private DateTime periodo;
    [Display(Name = "Período")]
    [Required(ErrorMessage = "Informe o {0}.")]
    public DateTime Periodo
    {
        get { return periodo; }
        // The setter keeps only the year and month, so a value on the 17th at 14:30 is stored as
        // day 1 at midnight. The new DateTime also has DateTimeKind.Unspecified.
        set { periodo = new DateTime(value.Year, value.Month, 1); }
    }

    [Display(Name = "Layout")]
    [Required(ErrorMessage = "Informe o Layout.")]
    public string Layout { get; set; }
    public string Status { get; set; }


    private string observacao = null!;
    /// <summary>
    /// The 3 to 255 limit applies only to non-blank text, because "" becomes null and StringLength
    /// accepts null.
    /// </summary>
    [Display(Name = "Observação")]
    [StringLength(255, ErrorMessage = "A {0} deve ter entre {2} e {1} caracteres.", MinimumLength = 3)]
    public string Observacao
    {
        get => observacao;
        set { observacao = string.IsNullOrEmpty(value) ? null! : value; }
    }

    public DateTime? DataSync { get; set; }

    public virtual Empresa Empresa { get; set; } = null!;
    /// <summary>
    /// Both collections have no initializer and are null on a new instance until they are assigned.
    /// </summary>
    public virtual ICollection<DadoFinanceiro> DadosFinanceiro { get; set; }
    public virtual ICollection<DadoGerencial> DadosGerencial { get; set; }


}

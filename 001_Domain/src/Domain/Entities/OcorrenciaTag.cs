/*
 * Tag settings of a company for a given layout, with an optional store.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities;

public partial class OcorrenciaTag
{
    /// <summary>
    /// Nullable, yet a new instance starts at 0 rather than null.
    /// </summary>
    public int? LojaId { get; set; } = 0;
    
    private string? tagId;
    private string? tag;
    
    public int EmpresaId { get; set; }

    [Display(Name = "Layout")]
    [Required(ErrorMessage = "Informe o Layout.")]
    public string Layout { get; set; } = null!;
    
    [Display(Name = "ID Tag")]
    [StringLength(2000, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
    public string? TagId
    {
        get => tagId;
        // Empty strings become null, so an unset tag is always stored as null and the length check
        // sees no value; the Tag setter works the same way.
        set => tagId = string.IsNullOrEmpty(value) ? null : value;
    }
    
    [Display(Name = "Tag")]
    [StringLength(8000, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
    public string? Tag
    {
        get => tag;
        set => tag = string.IsNullOrEmpty(value) ? null : value;
    }

    // Relacionamento com as tabelas
    public virtual Empresa Empresa { get; set; } = null!;

}

/*
 * Stores a description for a GrupoId per Empresa, with LojaId starting at 0 rather than null.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities;

public class DashboardConfiguracao
{
    public int EmpresaId { get; set; }

    public int? LojaId { get; set; } = 0;

    public int Id { get; set; }

    public string GrupoId { get; set; }

    private string descricao;

    /// <summary>
    /// Empty text is stored as null; non-empty values may hold at most 25 characters.
    /// </summary>
    [Display(Name = "Descrição")]
    [StringLength(25, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
    public string Descricao
    {
        get => descricao;
        set => descricao = string.IsNullOrEmpty(value) ? null : value;
    }

    public virtual Empresa Empresa { get; set; }
}

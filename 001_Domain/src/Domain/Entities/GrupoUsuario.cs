namespace Pelrifen.Domain.Entities;

using System.ComponentModel.DataAnnotations;

/// <summary>
/// Holds a named user group for a company, with a default "A" Status and collections of users and
/// user-group links.
/// </summary>
public class GrupoUsuario
{
    public int EmpresaId { get; set; }
    public int Id { get; set; }

    /// <summary>
    /// LojaId starts at 0, not null, on a new group.
    /// </summary>
    public int? LojaId { get; set; } = 0;

    /// <summary>
    /// Nome is required and must be 3 to 30 characters.
    /// </summary>
    [Display(Name = "Nome")]
    [Required(ErrorMessage = "Informe o Nome do Grupo.")]
    [StringLength(30, ErrorMessage = "O {0} deve ter entre {2} e {1} caracteres.", MinimumLength = 3)]
    public string Nome { get; set; }

    [Display(Name = "Status")]
    [Required(ErrorMessage = "Informe o Status.")]
    public string Status { get; set; } = "A";

    public virtual Empresa Empresa { get; set; } = null!;

    public virtual ICollection<Usuario> Usuarios { get; set; } = new List<Usuario>();
    public virtual ICollection<UsuarioGrupo> UsuarioGrupos { get; set; } = new List<UsuarioGrupo>();

}

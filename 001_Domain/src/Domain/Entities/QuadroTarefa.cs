/*
 * A task board of a store, holding its tasks and the users attached to it, with a 3 to 30
 * character title and a status that starts as A.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities;

public partial class QuadroTarefa
{
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public int Id { get; set; }

    [Display(Name = "Título")]
    [Required(ErrorMessage = "Informe o Título do Quadro.")]
    [StringLength(30, ErrorMessage = "O {0} deve ter entre {2} e {1} caracteres.", MinimumLength = 3)]
    public string Titulo { get; set; } = null!;

    [Display(Name = "Status")]
    [Required(ErrorMessage = "Informe o Status.")]
    public string Status { get; set; } = "A";

    /// <summary>
    /// Has no default, so Visibilidade must be set before validation passes.
    /// </summary>
    [Display(Name = "Visibilidade")]
    [Required(ErrorMessage = "Informe a Visibilidade do Quadro.")]
    public string Visibilidade { get; set; } = null!;

    /// <summary>
    /// Defaults to an eight-digit hex colour whose last pair is the alpha channel.
    /// </summary>
    [Display(Name = "Cor")]
    [Required(ErrorMessage = "Informe a Cor do Quadro.")]
    public string Cor { get; set; } = "#f57f17ff";

    // Relacionamento com as tabelas
    public virtual Empresa Empresa { get; set; } = null!;
    /// <summary>
    /// Both collections start empty.
    /// </summary>
    public virtual ICollection<QuadroTarefaUsuario> QuadrosTarefasUsuarios { get; set; } = [];
    public virtual ICollection<Tarefa> Tarefas { get; set; } = [];
}

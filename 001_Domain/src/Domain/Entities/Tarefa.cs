/*
 * A task on a board, owned by a user and optionally raised from a Post, with start and due dates,
 * priority, assigned users, stores and comments.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities;

public partial class Tarefa
{
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }

    /// <summary>
    /// Range(1, ...) is what rejects the int default of 0, because Required alone cannot flag an
    /// unset int.
    /// </summary>
    [Display(Name = "Quadro")]
    [Required(ErrorMessage = "Informe o quadro da tarefa.")]
    [Range(1, int.MaxValue, ErrorMessage = "Informe o quadro da tarefa.")]
    public int QuadroId { get; set; }
    public long? PostId { get; set; }
    /// <summary>
    /// A new instance takes the current UTC tick count as its id, so ids grow with creation time.
    /// </summary>
    public long Id { get; set; } = DateTime.UtcNow.Ticks;
    public long Posicao { get; set; }

    [Display(Name = "Título")]
    [Required(ErrorMessage = "Informe o título da tarefa.")]
    [StringLength(100, ErrorMessage = "O {0} deve ter entre {2} e {1} caracteres.", MinimumLength = 3)]
    public string Titulo { get; set; }

    /// <summary>
    /// New tasks start with status P and priority N.
    /// </summary>
    [Display(Name = "Status")]
    [Required(ErrorMessage = "Informe o status da tarefa.")]
    public string Status { get; set; } = "P";

    [Display(Name = "Prioridade")]
    [Required(ErrorMessage = "Informe a prioridade da tarefa.")]
    public string Prioridade { get; set; } = "N";
    public int UsuarioId { get; set; }
    public DateTime? DataInicio { get; set; }
    public DateTime? DataPrazo { get; set; }
    public string? Descricao { get; set; }

    // Relacionamento com as tabelas
    public virtual Empresa Empresa { get; set; }
    public virtual Usuario Usuario { get; set; }
    public virtual QuadroTarefa QuadrosTarefa { get; set; }
    public virtual Post Post { get; set; }
    /// <summary>
    /// The related collections start as empty lists.
    /// </summary>
    public virtual ICollection<TarefaUsuario> TarefasUsuarios { get; set; } = new List<TarefaUsuario>();
    public virtual ICollection<TarefaLoja> TarefasLojas { get; set; } = new List<TarefaLoja>();
    public virtual ICollection<TarefaComentario> TarefasComentarios { get; set; } = new List<TarefaComentario>();
}

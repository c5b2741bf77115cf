using System;

namespace Pelrifen.Domain.Dtos;

/// <summary>
/// Carries one comment on a task: its TarefaId, the time it was made, the commenting user's id,
/// photo id and name, and an UsuarioAutor flag.
/// </summary>
public class TarefaComentarioDTO
{
    public long         Id { get; set; }
    public long         TarefaId { get; set; }
    public DateTime     DataHora { get; set; }
    public int          UsuarioId { get; set; }
    public string       UsuarioFotoId { get; set; }
    public string       UsuarioNome { get; set; }
    public bool         UsuarioAutor { get; set; }
    public string       Comentario { get; set; }
}

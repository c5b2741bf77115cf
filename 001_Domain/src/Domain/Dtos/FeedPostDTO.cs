/*
 * Carries one feed post for display: who posted it and when, the viewer's relation to it, its
 * counters and its comments. The string properties start as null despite their non-nullable types,
 * so they must be filled before use. Comentarios starts as an empty list, so it needs no null
 * check unless it is reassigned.
 */
using Pelrifen.Domain.Enums;
using System;
using System.Collections.Generic;

namespace Pelrifen.Domain.Dtos;

public class FeedPostDTO
{
    public long Id { get; set; }
    public long PostId { get; set; }
    public DateTime DataHora { get; set; }
    public int? EmpresaId { get; set; }
    public int? LojaId { get; set; }
    public int UsuarioId { get; set; }
    public string UsuarioFotoId { get; set; } = null!;
    public string UsuarioNome { get; set; } = null!;
    public EUsuarioPerfil UsuarioPerfil { get; set; }
    public bool UsuarioAutor { get; set; } = false;
    public bool UsuarioGostei { get; set; } = false;
    public string Compartilhado { get; set; } = null!;
    public string Tipo { get; set; } = null!;
    public string Status { get; set; } = null!;
    public string Descricao { get; set; } = null!;
    public bool AcaoExecutada { get; set; }
    public int QuantidadeReacao { get; set; }
    public int QuantidadeComentario { get; set; }
    public virtual List<FeedPostComentarioDTO> Comentarios { get; set; } = new List<FeedPostComentarioDTO>();
}

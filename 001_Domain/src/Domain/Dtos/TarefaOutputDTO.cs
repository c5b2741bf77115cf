/*
 * Carries a task's fields together with its linked users, stores and comment DTOs. It computes a
 * priority color and three counts on every read. Nothing is cached, so the counts follow whatever
 * the collections hold at that moment. The collections start as empty lists, so each count is 0
 * until they are filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Dtos;

public class TarefaOutputDTO
{
    public long                                 Id { get; set; }
    public int                                  EmpresaId { get; set; }
    public int                                  LojaId { get; set; }
    public int                                  QuadroId { get; set; }  
    public long                                 Posicao { get; set; }  
    public string                               Titulo { get; set; }
    public string                               Status { get; set; }
    public string                               Prioridade { get; set; }  
    /// <summary>
    /// Finds the first entry from TarefaAuxiliaryData.Prioridade() whose Id equals Prioridade and
    /// returns its Cor. When no entry matches, including when Prioridade is null, it falls back to
    /// #ffc107.
    /// </summary>
    public string                               PrioridadeCor => TarefaAuxiliaryData.Prioridade()
        .Where(x => x.Id == Prioridade).Select(x => x.Cor).FirstOrDefault("#ffc107");  

    public DateTime?                            DataInicio { get; set; }  
    public DateTime?                            DataPrazo { get; set; }  
    public string                               Descricao { get; set; }  
    public int                                  UsuarioId { get; set; }  
    public string                               UsuarioFotoId { get; set; }  
    public string                               UsuarioNome { get; set; }
    public bool                                 UsuarioAutor { get; set; }  
    /// <summary>
    /// Each count reads the matching collection, so replacing a collection with null would make its
    /// count throw on read.
    /// </summary>
    public int                                  QuantidadeLojas => this.TarefaLojas.Count; 
    public int                                  QuantidadeColaboradores => this.TarefaUsuarios.Count; 
    public int                                  QuantidadeComentarios => this.TarefaComentariosDto.Count; 
    
    public virtual ICollection<TarefaUsuario>   TarefaUsuarios { get; set; } = new List<TarefaUsuario>();
    public virtual ICollection<TarefaLoja>      TarefaLojas { get; set; } = new List<TarefaLoja>();
    public virtual ICollection<TarefaComentarioDTO> TarefaComentariosDto { get; set; } = new List<TarefaComentarioDTO>();
}

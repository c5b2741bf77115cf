/*
 * Declares TarefaComentario insert and delete, a text update by id and tarefaId, an entity lookup,
 * and a DTO read that also takes usuarioId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface ITarefaComentarioRepository
    {
        Task Incluir(TarefaComentario tarefaComentario);
        Task Excluir(TarefaComentario tarefaComentario);
        Task Atualizar(long id, long tarefaId, string comentario);
        Task<TarefaComentario> BuscarPor(long id, long tarefaId);
        Task<ICollection<TarefaComentarioDTO>> BuscarPorTarefaId(long tarefaId, int usuarioId);        
    }
}

/*
 * Comment contract for tasks. Comments are addressed by their own long id plus tarefaId, and
 * BuscarPor lists a task's comments with the caller's UserAuthDTO.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface ITarefaComentarioAppService
{
    Task<bool> Incluir(TarefaComentario tarefaComentario, UserAuthDTO userAuth);
    Task<bool> Excluir(long id, long tarefaId, UserAuthDTO userAuth);
    Task<bool> Atualizar(long id, long tarefaId,  string comentario, UserAuthDTO userAuth);

    Task<ICollection<TarefaComentarioDTO>> BuscarPor(long tarefaId, UserAuthDTO userAuth);
}

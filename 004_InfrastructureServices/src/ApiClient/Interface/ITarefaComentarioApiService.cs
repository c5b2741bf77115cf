/*
 * Declares asynchronous comment operations on a task, where edit and delete take both the comment
 * id and tarefaId, and reads list by tarefaId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface
{
    public interface ITarefaComentarioApiService
    {
        Task<ApiResponseDTO<bool>> PostAsync(TarefaComentario tarefaComentario);

        Task<ApiResponseDTO<bool>> PutAsync(long id, long tarefaId, string comentario);

        Task<ApiResponseDTO<bool>> DeleteAsync(long id, long tarefaId);

        Task<ApiResponseDTO<ICollection<TarefaComentarioDTO>>> GetAsync(long tarefaId);
    }
}

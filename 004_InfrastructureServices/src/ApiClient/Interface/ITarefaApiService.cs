/*
 * Declares asynchronous task operations: create, update, status change, delete, and four reads
 * keyed by task id, by quadroId, or both, each wrapped in ApiResponseDTO.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface
{
    public interface ITarefaApiService
    {
        Task<ApiResponseDTO<bool>> PostAsync(Tarefa tarefa);

        Task<ApiResponseDTO<bool>> PutAsync(Tarefa tarefa);

        Task<ApiResponseDTO<bool>> PutStatusAsync(long id, string status);

        Task<ApiResponseDTO<bool>> DeleteAsync(long id);

        Task<ApiResponseDTO<int>> GetAsync();

        /// <summary>
        /// An int argument binds to the quadroId overload below rather than here, so pass a long to
        /// reach this one.
        /// </summary>
        Task<ApiResponseDTO<Tarefa>> GetAsync(long id);

        Task<ApiResponseDTO<TarefaOutputDTO>> GetAsync(int quadroId, long id);

        Task<ApiResponseDTO<ICollection<TarefaOutputDTO>>> GetAsync(int quadroId);
    }
}

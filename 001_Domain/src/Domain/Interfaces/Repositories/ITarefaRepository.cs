/*
 * Declares Tarefa entity writes, a status update, an int counter per empresa and usuario, and
 * entity or DTO lookups.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface ITarefaRepository
    {
        Task Incluir(Tarefa tarefa);
        Task Alterar(Tarefa tarefa);
        Task Atualizar(int empresaId, long id, string status);
        Task Excluir(Tarefa tarefa);
        Task<int> BuscarContadorPor(int empresaId, int usuarioId);
        Task<Tarefa> BuscarPorId(int empresaId, long id);
        /// <summary>
        /// Adding the long id returns one DTO, while the overload below returns a collection.
        /// Tarefa ids are long, but quadro ids are int.
        /// </summary>
        Task<TarefaOutputDTO> BuscarPor(int empresaId, int quadroId, long id, int usuarioId);
        Task<ICollection<TarefaOutputDTO>> BuscarPor(int empresaId, int quadroId, int usuarioId);
    }
}

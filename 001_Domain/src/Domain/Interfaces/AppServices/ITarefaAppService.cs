/*
 * Task contract using long ids. Atualizar changes the status via a status string, and most reads
 * are scoped by empresaId and quadroId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface ITarefaAppService
{
    Task<bool> Incluir(Tarefa tarefa, UserAuthDTO userAuth);
    Task<bool> Alterar(Tarefa tarefa, UserAuthDTO userAuth);
    Task<bool> Atualizar(long id, string status, UserAuthDTO userAuth);
    Task<bool> Excluir(int empresaId, long id, UserAuthDTO userAuth);
    /// <summary>
    /// Keyed by empresaId and usuarioId, unlike the task reads below that take a quadroId.
    /// </summary>
    Task<int> BuscarContadorPor(int empresaId, int usuarioId);
    Task<Tarefa> BuscarPorId(int empresaId, long id);
    /// <summary>
    /// Adding the long id selects this overload, which returns one DTO instead of a collection.
    /// </summary>
    Task<TarefaOutputDTO>  BuscarPor(int empresaId, int quadroId, long id, UserAuthDTO userAuth);
    Task<ICollection<TarefaOutputDTO>> BuscarPor(int empresaId, int quadroId, UserAuthDTO userAuth);
}

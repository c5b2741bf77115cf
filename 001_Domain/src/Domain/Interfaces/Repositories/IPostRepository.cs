/*
 * Declares Post insert, update and delete, a Boolean acaoExecutada update, and a lookup by
 * empresaId and a long id.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IPostRepository
    {
        Task Incluir(Post post);
        Task Alterar(Post post);
        Task Excluir(Post post);
        Task Atualizar(int empresaId, long id, bool acaoExecutada);
        Task<Post> BuscarPorId(int empresaId, long id);
    }
}

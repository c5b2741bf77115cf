/*
 * Declares insert, delete and a lookup of PostReacao keyed by postId, usuarioId and a short
 * reacaoId.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IPostReacaoRepository
    {
        Task Incluir(PostReacao postReacao);
        Task Excluir(PostReacao postReacao);
        Task<PostReacao> BuscarPor(long postId, int usuarioId, short reacaoId);
    }
}

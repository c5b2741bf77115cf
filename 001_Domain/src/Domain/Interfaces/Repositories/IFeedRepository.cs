/*
 * Asynchronous read contract for feed data in which each lookup takes empresaId and usuarioId,
 * with postId typed as long.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IFeedRepository
    {
        Task<FeedPostDTO> BuscarPor(int empresaId, long postId, int usuarioId);
        /// <summary>
        /// Pages through results with page and sizePage. BuscarFeedPor returns Feed entities, not
        /// FeedPostDTO, for a single postId.
        /// </summary>
        Task<ICollection<FeedPostDTO>> BuscarPor(int empresaId, int usuarioId, int page, int sizePage);
        Task<ICollection<Feed>> BuscarFeedPor(int empresaId, long postId, int usuarioId);
    }
}

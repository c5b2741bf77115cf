/*
 * Reads the feed for a user: pages of posts by page and sizePage, one post by its long postId, and
 * raw Feed entities for a post.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;


public interface IFeedAppService
{
    Task<FeedPostDTO> BuscarPor(long postId, UserAuthDTO userAuth);
    Task<ICollection<FeedPostDTO>> BuscarPor(int page, int sizePage, UserAuthDTO userAuth);
    Task<ICollection<Feed>> BuscarFeedPor(long postId, UserAuthDTO userAuth);
}

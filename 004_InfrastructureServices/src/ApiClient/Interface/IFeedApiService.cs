/*
 * Declares async reads of feed posts: one post by its long id, a page by page number and size, and
 * the Feed entities for a post.
 */
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Dtos;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IFeedApiService
{
	Task<ApiResponseDTO<FeedPostDTO>> GetAsync(long postId);
	Task<ApiResponseDTO<ICollection<FeedPostDTO>>> GetPageAsync(int page, int sizePage);
	Task<ApiResponseDTO<ICollection<Feed>>> GetFeedAsync(long postId);
}

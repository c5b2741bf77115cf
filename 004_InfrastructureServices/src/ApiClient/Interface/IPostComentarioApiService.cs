/*
 * Declares async operations for post comments: create, edit text, delete and list comments for a
 * post.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IPostComentarioApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(PostComentario postComentario);
	/// <summary>
	/// Edits by comment id and post id with the new comment text, without sending the entity.
	/// </summary>
	Task<ApiResponseDTO<bool>> PutAsync(long id, long postId, string comentario);
	Task<ApiResponseDTO<bool>> DeleteAsync(long id, long postId);
	Task<ApiResponseDTO<ICollection<FeedPostComentarioDTO>>> GetAsync(long postId);
}

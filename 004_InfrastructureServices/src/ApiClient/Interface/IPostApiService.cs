/*
 * Declares async create, update and delete for Post entities. The delete is keyed by a long id.
 */
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Dtos;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IPostApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(Post post);
	Task<ApiResponseDTO<bool>> PutAsync(Post post);
	Task<ApiResponseDTO<bool>> DeleteAsync(long id);
}

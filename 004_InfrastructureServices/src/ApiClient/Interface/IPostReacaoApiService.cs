/*
 * Declares async posting of a PostReacao and removal of a reaction by post id and short reaction
 * id.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IPostReacaoApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(PostReacao postReacao);
	Task<ApiResponseDTO<bool>> DeleteAsync(long postId, short reacaoId);
}

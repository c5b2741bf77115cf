/*
 * Contract for signing in with a key, returning a token wrapped in an API response.
 */
using Pelrifen.Domain.Dtos;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IAccountAppService
{
    Task<ApiResponseDTO<TokenOutputDTO>> Login(LoginKeyDTO loginKeyDto);
}

/*
 * Passes a login key to the injected account API service and returns that service's response as
 * is, with no checks or state of its own.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Sync.AppServices.Interfaces;

namespace Pelrifen.Sync.AppServices.Services;

public class AccountAppService : AppServiceBase, IAccountAppService
{
    private readonly IAccountApiService _accountApiService;
    
    public AccountAppService(
        IAccountApiService accountApiService)
    {
        _accountApiService = accountApiService;
    }
    
    public async Task<ApiResponseDTO<TokenOutputDTO>?> Login(
        LoginKeyDTO loginKeyDto)
    {
        // The result can be null, so callers must check it before reading the token.
        return await _accountApiService.PostAsync(loginKeyDto);
    }
}

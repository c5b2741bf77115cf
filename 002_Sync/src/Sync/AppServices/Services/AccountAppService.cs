/*
 * Forwards login requests from the app layer to the injected account API service, adding no logic
 * of its own.
 */
using Pelrifen.Domain.Dtos;
using Infrastructure.Services.ApiClient.Interface;
using Sync.AppServices.Interfaces;

namespace Sync.AppServices.Services;

public class AccountAppService : AppServiceBase, IAccountAppService
{
    private readonly IAccountApiService _accountApiService;
    
    public AccountAppService(IAccountApiService accountApiService)
    {
        _accountApiService = accountApiService;
    }

    public async Task<ApiResponseDTO<TokenDTO>> Login(LoginKeyDTO loginKeyDto)
    {
        // The API service's response is returned unchanged, without checking or unwrapping it.
        return await _accountApiService.PostAsync(loginKeyDto);
    }
}

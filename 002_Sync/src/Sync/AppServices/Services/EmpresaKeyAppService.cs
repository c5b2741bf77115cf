/*
 * Looks up an EmpresaKey by its key string through the injected API service and returns the API
 * response wrapper as is, with no error handling or transformation.
 */
using Infrastructure.Services.ApiClient.Interface;
using Sync.AppServices.Interfaces;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Dtos;

namespace Sync.AppServices.Services;

public class EmpresaKeyAppService : AppServiceBase, IEmpresaKeyAppService
{
    private readonly IEmpresaKeyApiService _empresaKeyApiService;

    public EmpresaKeyAppService(IEmpresaKeyApiService empresaKeyApiService)
    {
        _empresaKeyApiService = empresaKeyApiService;
    }

    public async Task<ApiResponseDTO<EmpresaKey>> Get(string chave)
    {
        return await _empresaKeyApiService.GetAsync(chave);
    }
}

/*
 * Looks up an EmpresaKey by its key string through the API service and returns the API response
 * wrapper unchanged.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Sync.AppServices.Interfaces;

namespace Pelrifen.Sync.AppServices.Services;

public class EmpresaKeyAppService(IEmpresaKeyApiService empresaKeyApiService) : AppServiceBase, IEmpresaKeyAppService
{
    private readonly IEmpresaKeyApiService _empresaKeyApiService = empresaKeyApiService;

    /// <summary>
    /// This method is not wrapped in try/catch, so exceptions from the API service propagate as
    /// thrown.
    /// </summary>
    public async Task<ApiResponseDTO<EmpresaKey>> Get(string chave) => await _empresaKeyApiService.GetAsync(chave);
}

/*
 * Provides store listings from two sources: the local store repository, and the company API
 * filtered by a status string.
 */
using Sync.AppServices.Interfaces;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Interfaces;

using Infrastructure.Services.ApiClient.Interface;

namespace Sync.AppServices.Services;

public class LojaAppService : AppServiceBase, ILojaAppService
{
    #region Propriedades

    private readonly IEmpresaApiService _empresaApiService;

    private readonly ILojaRepository _lojaRepository;

    #endregion

    #region Construtores

    public LojaAppService(IEmpresaApiService empresaApiService, ILojaRepository lojaRepository)
    {
        _empresaApiService = empresaApiService;
        _lojaRepository = lojaRepository;
    }

    #endregion

    #region Métodos assíncronos

    public async Task<List<LojaOutputDTO>> Buscar()
    {
        try
        {
            return await _lojaRepository.Buscar();
        }
        catch (Exception ex)
        {
            // Rethrows with only the message, which drops the original exception type and stack
            // trace.
            throw new Exception(ex.Message);
        }
    }

    public async Task<Domain.Dtos.ApiResponseDTO<ICollection<Domain.Dtos.EmpresaLojaOutputDTO>>> Buscar(string status)
    {
        try
        {
            // The status and the false flag are forwarded unchanged. The API's response wrapper is
            // returned as it is, including any failure it reports.
            return await _empresaApiService.GetAsync(status, false);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    #endregion
}

/*
 * Reads store data from two sources: Buscar() uses the local repository and Buscar(status) uses
 * the company API. Both rethrow failures as a plain Exception holding only the message.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Interfaces.Repositories;

namespace Pelrifen.Sync.AppServices.Services;

public class LojaAppService : AppServiceBase, ILojaAppService
{
    private readonly IEmpresaApiService _empresaApiService;
    private readonly ILojaRepository _lojaRepository;

    public LojaAppService(IEmpresaApiService empresaApiService, ILojaRepository lojaRepository)
    {
        _empresaApiService = empresaApiService;
        _lojaRepository = lojaRepository;
    }
    public async Task<List<LojaOutputDTO>> Buscar()
    {
        try
        {
            return await _lojaRepository.Buscar();
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Passes status through with a fixed false second argument and returns the API response as is,
    /// including unsuccessful ones.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>> Buscar(string status)
    {
        try
        {
            return await _empresaApiService.GetAsync(status, false);
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
}

/*
 * Posts settings to the remote API, builds a settings list locally from SettingData and reads the
 * stored settings back from the API.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Sync.AppServices.Interfaces;

namespace Pelrifen.Sync.AppServices.Services;

public class SettingAppService(ISettingApiService settingApiService) : AppServiceBase, ISettingAppService
{
    private readonly ISettingApiService _settingApiService = settingApiService;

    /// <summary>
    /// True only for a non-empty list that the API accepts. An empty list sends nothing and returns
    /// false, and errors are rethrown with only their message.
    /// </summary>
    public async Task<bool> Incluir(List<Setting> settings)
    {
        try
        {
            if (settings.Count > 0)
            {
                var response = await _settingApiService.PostAsync(settings);
                if (response.IsSuccess) return true;
            }

            return false;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    public List<Setting> GerarLista()
    {
        var data = new SettingData();
        return data.GerarLista();
    }

    /// <summary>
    /// Returns the API response as GetAsync gives it, success flag included, so callers must check
    /// IsSuccess themselves.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<SettingOutputDTO>>> Get()
    {
        return await _settingApiService.GetAsync();
    }
}

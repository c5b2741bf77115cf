/*
 * Wraps the settings API client. It builds the local settings list, posts a list of settings in
 * one request, and fetches the remote settings as a DTO response.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using Sync.AppServices.Interfaces;

namespace Sync.AppServices.Services
{
    public class SettingAppService : AppServiceBase, ISettingAppService
    {
        private readonly ISettingApiService _settingApiService;

        public SettingAppService(ISettingApiService settingApiService)
        {
            _settingApiService = settingApiService;
        }

        public async Task<bool> Incluir(List<Setting> settings)
        {
            try
            {
                // An empty list returns false without calling the API, and a failed response also
                // returns false; exceptions are rethrown carrying only the original message.
                if (settings.Count > 0)
                {
                    var response = await _settingApiService.PostAsync(settings);
                    if (response.IsSuccess) return true;
                }

                return false;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public List<Setting> GerarLista()
        {
            return new SettingData().GerarLista();
        }

        /// <summary>
        /// Returns the API client's response unchanged, with no local handling of failures or
        /// exceptions.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<SettingOutputDTO>>> Get()
        {
            return await _settingApiService.GetAsync();
        }
    }
}

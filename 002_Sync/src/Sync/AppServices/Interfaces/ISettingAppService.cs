/*
 * Contract for settings: save a list, build a list synchronously, and fetch setting output wrapped
 * in an API response.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Sync.AppServices.Interfaces;

public interface ISettingAppService
{
    Task<bool> Incluir(List<Setting> settings);
    List<Setting> GerarLista();
    Task<ApiResponseDTO<ICollection<SettingOutputDTO>>> Get();
}

/*
 * Contract for settings: insert a possibly null list, build a possibly null list with GerarLista,
 * and fetch SettingOutputDTO items wrapped in an API response.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface ISettingAppService
{
    Task<bool> Incluir(List<Setting>? settings);
    List<Setting>? GerarLista();
    Task<ApiResponseDTO<ICollection<SettingOutputDTO>>> Get();
}

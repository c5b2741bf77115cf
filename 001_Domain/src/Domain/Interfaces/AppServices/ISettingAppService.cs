/*
 * Settings contract over IAppServiceBase<Setting>. Incluir has single and collection overloads,
 * Buscar fetches one entity by empresaId and id, and BuscarTodos returns output DTOs per empresa.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface ISettingAppService : IAppServiceBase<Setting>
{
    Task<bool> Incluir(ICollection<Setting> settings, UserAuthDTO userAuth);
    Task<bool> Incluir(Setting setting, UserAuthDTO userAuth);
    Task<bool> Alterar(Setting setting, UserAuthDTO userAuth);
    
    Task<Setting> Buscar(int empresaId, int id);
    Task<ICollection<SettingOutputDTO>> BuscarTodos(int empresaId);
}

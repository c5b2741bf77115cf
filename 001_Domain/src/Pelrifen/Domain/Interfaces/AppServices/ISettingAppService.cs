/*
 * Extends IAppServiceBase<Setting> with writes that take a UserAuthDTO and return a Task<bool>,
 * and with reads scoped by empresaId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface ISettingAppService : IAppServiceBase<Setting>
    {
        /// <summary>
        /// Incluir has both a collection and a single-item overload, while Alterar has only the
        /// single-item form.
        /// </summary>
        Task<bool> Incluir(ICollection<Setting> settings, UserAuthDTO userAuth);
        Task<bool> Incluir(Setting setting, UserAuthDTO userAuth);
        Task<bool> Alterar(Setting setting, UserAuthDTO userAuth);
        Task<Setting> Buscar(int empresaId, int id);
        Task<ICollection<SettingOutputDTO>> BuscarTodos(int empresaId);
    }
}

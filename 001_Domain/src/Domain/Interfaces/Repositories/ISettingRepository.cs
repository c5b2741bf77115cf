/*
 * Declares Setting storage: single and bulk insert, update, an existence check by empresaId, and
 * reads by id or, as DTOs, by empresaId alone.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface ISettingRepository : IRepositoryBase<Setting>
    {
        Task Incluir(ICollection<Setting> settings);
        Task Incluir(Setting setting);
        Task Alterar(Setting setting);
        Task<bool> Existe(int empresaId);
        Task<Setting> BuscarPor(int empresaId, int id);
        Task<ICollection<SettingOutputDTO>> BuscarPor(int empresaId);
    }
}

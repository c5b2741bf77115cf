/*
 * Persistence contract for per-company settings: batch or single insert, change, an existence
 * check per company, and lookups returning an entity or output DTOs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface ISettingRepository : IRepositoryBase<Setting>
{
    Task Incluir(ICollection<Setting> settings);
    Task Incluir(Setting setting);
    Task Alterar(Setting setting);
    Task<bool> Existe(int empresaId);
    Task<Setting?> BuscarPor(int empresaId, int id);
    Task<ICollection<SettingOutputDTO>> BuscarPor(int empresaId);
}

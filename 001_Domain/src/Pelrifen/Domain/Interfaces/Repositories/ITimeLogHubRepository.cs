/*
 * Persistence contract for hub time-log records, looked up by connection id, personal id or
 * personal id with device type. Deletion is by company id only, and it does not extend
 * IRepositoryBase.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface ITimeLogHubRepository
{    
    Task Incluir(TimeLogHub timeLogHub);
    Task Alterar(TimeLogHub timeLogHub);
    Task Excluir(int empresaId);
    Task<bool> Existe(string connectionId);
    Task<bool> Existe(string personalId, EDeviceType deviceType);
    /// <summary>
    /// Returns null when no record matches the personal id.
    /// </summary>
    Task<TimeLogHub?> BuscarPor(string personalId);
    Task<ICollection<TimeLogHubDTO>> BuscarTodos();
    Task<ICollection<TimeLogHubDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
}

/*
 * Declares TimeLogHub insert and update, existence checks by connectionId or by personalId with an
 * EDeviceType, and DTO reads.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface ITimeLogHubRepository
    {
        Task Incluir(TimeLogHub timeLogHub);
        Task Alterar(TimeLogHub timeLogHub);
        /// <summary>
        /// Unlike the other members, Excluir is keyed by empresaId rather than by an entity or an
        /// id string.
        /// </summary>
        Task Excluir(int empresaId);
        Task<bool> Existe(string connectionId);
        Task<bool> Existe(string personalId, EDeviceType deviceType);
        Task<TimeLogHub> BuscarPor(string personalId);
        Task<ICollection<TimeLogHubDTO>> BuscarTodos();
        Task<ICollection<TimeLogHubDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
    }
}

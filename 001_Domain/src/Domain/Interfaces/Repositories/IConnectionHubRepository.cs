/*
 * Connection hub persistence. Excluir removes by empresaId, and Existe checks a personalId
 * together with an EDeviceType. BuscarPor(string) returns a single hub by personalId without a
 * device type, while BuscarPor(DateTime, DateTime) lists output DTOs in a date range.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IConnectionHubRepository : IRepositoryBase<ConnectionHub>
    {
        Task Incluir(ConnectionHub connectionHub);
        Task Alterar(ConnectionHub connectionHub);
        Task Excluir(int empresaId);

        Task<bool> Existe(string personalId, EDeviceType deviceType);

        Task<ConnectionHub> BuscarPor(string personalId);
        Task<ICollection<ConnectionHubOutputDTO>> BuscarTodos();
        Task<ICollection<ConnectionHubOutputDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
    }
}

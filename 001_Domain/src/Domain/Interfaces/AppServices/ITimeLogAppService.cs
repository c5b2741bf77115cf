/*
 * Read contract over IAppServiceBase<TimeLog> with four BuscarPor overloads: a single date, or a
 * start and end date, each optionally preceded by an int empresaId. The type of the first argument
 * picks the overload.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface ITimeLogAppService : IAppServiceBase<TimeLog>
    {
        Task<ICollection<TimeLogOutputDTO>> BuscarPor(DateTime data);
        Task<ICollection<TimeLogOutputDTO>> BuscarPor(int empresaId, DateTime data);
        Task<ICollection<TimeLogOutputDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
        Task<ICollection<TimeLogOutputDTO>> BuscarPor(int empresaId, DateTime dataInicial, DateTime dataFinal);
    }
}

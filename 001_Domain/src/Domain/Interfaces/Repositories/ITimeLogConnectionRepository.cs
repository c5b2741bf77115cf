/*
 * Declares insertion of TimeLogConnection entities and a DTO read over a date range that takes no
 * empresaId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface ITimeLogConnectionRepository : IRepositoryBase<TimeLogConnection>
    {
        Task Incluir(TimeLogConnection timeLogConnection);
        Task<ICollection<TimeLogConnectionDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
    }
}

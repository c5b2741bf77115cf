/*
 * Connection time-log contract that inserts one record and queries records within a date range.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface ITimeLogConnectionRepository : IRepositoryBase<TimeLogConnection>
{    
    Task Incluir(TimeLogConnection timeLogConnection);
    Task<ICollection<TimeLogConnectionDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
}

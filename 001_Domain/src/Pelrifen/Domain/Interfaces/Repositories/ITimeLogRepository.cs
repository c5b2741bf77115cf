/*
 * Time-log contract with insertion and four BuscarPor overloads for a single date or a date range,
 * each with or without a company filter.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface ITimeLogRepository : IRepositoryBase<TimeLog>
{    
    Task Incluir(TimeLog timeLog);
    Task<ICollection<TimeLogOutputDTO>> BuscarPor(DateTime data);
    Task<ICollection<TimeLogOutputDTO>> BuscarPor(int empresaId, DateTime data);
    /// <summary>
    /// A pair of DateTime arguments selects this overload, while an int followed by one DateTime
    /// selects the company-filtered single-date one.
    /// </summary>
    Task<ICollection<TimeLogOutputDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
    Task<ICollection<TimeLogOutputDTO>> BuscarPor(int empresaId, DateTime dataInicial, DateTime dataFinal);
}

/*
 * Declares TimeLog insertion and DTO reads by one date or by a range, each with or without
 * empresaId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface ITimeLogRepository : IRepositoryBase<TimeLog>
    {
        Task Incluir(TimeLog timeLog);
        /// <summary>
        /// Omitting the leading int chooses a different overload: BuscarPor(dia) and BuscarPor(1,
        /// dia) resolve separately.
        /// </summary>
        Task<ICollection<TimeLogOutputDTO>> BuscarPor(DateTime data);
        Task<ICollection<TimeLogOutputDTO>> BuscarPor(int empresaId, DateTime data);  
        Task<ICollection<TimeLogOutputDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
        Task<ICollection<TimeLogOutputDTO>> BuscarPor(int empresaId, DateTime dataInicial, DateTime dataFinal);   
    }
}

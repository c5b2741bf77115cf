/*
 * Extends IAppServiceBase<TimeLog> with four BuscarPor overloads that return TimeLogOutputDTO
 * collections. They search by one DateTime or a DateTime pair, with or without a leading
 * empresaId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface ITimeLogAppService : IAppServiceBase<TimeLog>
    {
        Task<ICollection<TimeLogOutputDTO>> BuscarPor(DateTime data);
        Task<ICollection<TimeLogOutputDTO>> BuscarPor(int empresaId, DateTime data);
        /// <summary>
        /// The overloads are picked by argument count and by whether an int comes first; two
        /// DateTimes alone select this overload.
        /// </summary>
        Task<ICollection<TimeLogOutputDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
        Task<ICollection<TimeLogOutputDTO>> BuscarPor(int empresaId, DateTime dataInicial, DateTime dataFinal);
    }
}

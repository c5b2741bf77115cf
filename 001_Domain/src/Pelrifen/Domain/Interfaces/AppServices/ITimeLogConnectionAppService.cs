/*
 * Extends IAppServiceBase<TimeLogConnection> with a Registrar write, which takes no UserAuthDTO,
 * and a read over a DateTime range.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface ITimeLogConnectionAppService : IAppServiceBase<TimeLogConnection>
    {
        Task<bool> Registrar(TimeLogConnection timeLogConnection);
        Task<ICollection<TimeLogConnectionDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
    }
}

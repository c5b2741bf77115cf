/*
 * Registers one TimeLogConnection and lists connection DTOs between two dates; there is no
 * empresaId filter.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface ITimeLogConnectionAppService : IAppServiceBase<TimeLogConnection>
    {
        Task<bool> Registrar(TimeLogConnection timeLogConnection);
        Task<ICollection<TimeLogConnectionDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
    }
}

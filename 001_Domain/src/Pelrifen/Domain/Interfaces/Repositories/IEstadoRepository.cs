/*
 * Declares read-only Estado lookups beyond IRepositoryBase: all states, or those of one paisId.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IEstadoRepository : IRepositoryBase<Estado>
    {
        Task<ICollection<Estado>> BuscarTodos();
        Task<ICollection<Estado>> BuscarPor(int paisId);
    }
}

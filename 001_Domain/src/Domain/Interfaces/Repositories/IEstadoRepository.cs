/*
 * Extends IRepositoryBase<Estado> with async reads of all Estado entities or of those for one
 * paisId.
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

/*
 * Country lookup contract: all countries, or a lookup by id.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface IPaisRepository : IRepositoryBase<Pais>
{
    Task<ICollection<Pais>> BuscarTodos();
    /// <summary>
    /// The lookup by id returns a nullable collection, not a single entity.
    /// </summary>
    Task<ICollection<Pais>?> BuscarPor(int id);
}

/*
 * Declares two Pais reads, one parameterless and one by id, each returning a collection.
 */
namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IPaisRepository : IRepositoryBase<Entities.Pais>
    {
        Task<ICollection<Entities.Pais>> BuscarTodos();
        Task<ICollection<Entities.Pais>> BuscarPor(int id);
    }
}

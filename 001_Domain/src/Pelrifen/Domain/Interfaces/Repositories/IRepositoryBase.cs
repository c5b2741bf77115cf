/*
 * Generic base that only requires a reference-type entity and declares Dispose; it does not
 * inherit IDisposable, so this type alone cannot be used in a using statement.
 */
namespace Pelrifen.Domain.Interfaces.Repositories;

public interface IRepositoryBase<TEntity> where TEntity : class
{
    void Dispose();
}

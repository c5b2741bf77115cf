/*
 * TEntity appears only in the class constraint, and Dispose is the sole member that derived
 * interfaces inherit.
 */
namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IRepositoryBase<TEntity> where TEntity : class
    {
        void Dispose();
    }
}

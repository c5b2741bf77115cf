/*
 * Commit reports success as a bool, while Rollback returns no result.
 */
namespace Pelrifen.Domain.Interfaces.UoW;

public interface IUnitOfWork : IDisposable
{
    Task<bool> Commit();
    Task Rollback();
}

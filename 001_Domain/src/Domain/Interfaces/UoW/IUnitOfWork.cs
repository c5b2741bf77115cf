/*
 * Declares a Boolean-returning Commit and a Rollback, and is disposable.
 */
namespace Pelrifen.Domain.Interfaces.UoW
{
    public interface IUnitOfWork : IDisposable
    {
        Task<bool> Commit();
        Task Rollback();
    }
}

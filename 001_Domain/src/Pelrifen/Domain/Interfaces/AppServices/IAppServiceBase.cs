/*
 * Base contract that several app service interfaces extend; its only member is Dispose.
 */
namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IAppServiceBase<TEntity> where TEntity : class
    {
        void Dispose();
    }
}

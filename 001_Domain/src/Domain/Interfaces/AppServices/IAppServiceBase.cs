/*
 * Generic base for app services, declaring only Dispose; TEntity must be a reference type.
 */
namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IAppServiceBase<TEntity> where TEntity : class
{
    void Dispose();
}

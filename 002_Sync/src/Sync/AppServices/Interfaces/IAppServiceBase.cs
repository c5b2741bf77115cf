/*
 * Contract that exposes only a Dispose method, without inheriting IDisposable.
 */
namespace Sync.AppServices.Interfaces;

public interface IAppServiceBase
{
    void Dispose();
}

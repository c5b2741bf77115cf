/*
 * Shared base for the app services; disposing any of them forces a full garbage collection.
 */
using Pelrifen.Sync.AppServices.Interfaces;

namespace Pelrifen.Sync.AppServices.Services;

public class AppServiceBase : IAppServiceBase, IDisposable
{
    public void Dispose() => GC.Collect();
}

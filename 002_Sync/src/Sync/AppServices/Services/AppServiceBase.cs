/*
 * Shared base for the app services, whose Dispose only forces a garbage collection.
 */
using System;
using Sync.AppServices.Interfaces;

namespace Sync.AppServices.Services
{
    public class AppServiceBase : IAppServiceBase, IDisposable
    {
        public void Dispose()
        {
            GC.Collect();
        }
    }
}

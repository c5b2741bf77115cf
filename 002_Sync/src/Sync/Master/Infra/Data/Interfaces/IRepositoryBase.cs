/*
 * Declares a single Dispose method; the interface does not extend IDisposable, so callers invoke
 * it directly.
 */
namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IRepositoryBase
    {
        void Dispose();
    }
}

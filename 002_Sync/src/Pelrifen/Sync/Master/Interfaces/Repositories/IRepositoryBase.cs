/*
 * Requires only a Dispose method. Because the interface does not extend IDisposable, a using
 * statement cannot take an IRepositoryBase reference.
 */
namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IRepositoryBase
{
    void Dispose();
}

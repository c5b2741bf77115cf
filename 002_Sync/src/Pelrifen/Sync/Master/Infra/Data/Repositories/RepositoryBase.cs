/*
 * Base for the repositories; disposing it only forces a garbage collection.
 */
using System;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
  public class RepositoryBase : Interfaces.Repositories.IRepositoryBase, IDisposable
  {
    public void Dispose()
    {
      GC.Collect();
    }
  }
}

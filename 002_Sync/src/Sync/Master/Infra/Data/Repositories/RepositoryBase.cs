/*
 * Base type of the repositories; it holds no state, and Dispose only forces a garbage collection.
 */
namespace Sync.Master.Infra.Data.Repositories;

using System;
using Npgsql;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;

public class RepositoryBase : IRepositoryBase, IDisposable
{
    public void Dispose()
    {
        GC.Collect();
    }
}

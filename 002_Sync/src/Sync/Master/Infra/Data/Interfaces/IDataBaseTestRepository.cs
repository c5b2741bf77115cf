/*
 * Contract for a synchronous check that reports whether a database connection is available.
 */
namespace Sync.Master.Infra.Data.Interfaces;

public interface IDataBaseTestRepository
{
    bool IsConnection();
}

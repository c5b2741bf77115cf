/*
 * Contract with one synchronous check, IsConnection, that reports its result as a bool.
 */
namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IDataBaseTestRepository
{
    bool IsConnection();
}

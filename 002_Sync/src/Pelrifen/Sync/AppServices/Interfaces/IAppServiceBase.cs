/*
 * Contract exposing only a Dispose method for the base application service.
 */
namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IAppServiceBase
{
    void Dispose();
}

/*
 * Contract with a single parameterless asynchronous Run operation.
 */
namespace Sync.AppServices.Interfaces;

public interface IUpdateAppService
{
    Task Run();

}

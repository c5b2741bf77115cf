/*
 * Contract with a single asynchronous Run entry point for the update process.
 */
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IUpdateAppService
{
    Task Run();
}

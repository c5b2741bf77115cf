/*
 * Declares one asynchronous push of text contents to external ids, returning a bool.
 */
namespace Infrastructure.Services.OneSignal
{
    public interface IOneSignalService
    {
        Task<bool> Push(string contents, List<string> external_id);
    }
}

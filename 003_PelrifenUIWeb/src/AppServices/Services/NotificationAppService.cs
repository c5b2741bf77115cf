/*
 * Relays toast requests from any caller to whatever handler subscribes to ShowToastTrigger.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.UI.Web.AppServices.Services;

public class NotificationAppService
{
    public event Action<string, string, EToastLevel> ShowToastTrigger = default!;

    public void ShowToast(string title, string message, EToastLevel level)
    {
        // Invoked without ?., so a handler must be subscribed first, or this throws
        // NullReferenceException.
        ShowToastTrigger.Invoke(title, message, level);
    }
}

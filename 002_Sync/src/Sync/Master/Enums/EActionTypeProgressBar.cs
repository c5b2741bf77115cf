namespace Sync.Master.Enums;

/// <summary>
/// Action codes sent as text to IHubClientAppService.HubProgressBar ("P" = progress).
/// </summary>
public static class EActionTypeProgressBar
{
    public const string P = "P";
}

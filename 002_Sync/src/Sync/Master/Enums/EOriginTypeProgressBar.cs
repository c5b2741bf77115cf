namespace Sync.Master.Enums;

/// <summary>
/// Origin codes sent as text to IHubClientAppService.HubProgressBar.
/// </summary>
public static class EOriginTypeProgressBar
{
    public const string Start = "Start";
    public const string Sql = "Sql";
    public const string Api = "Api";
    public const string Task = "Task";
    public const string Info = "Info";
    public const string Stop = "Stop";
}

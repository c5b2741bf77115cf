namespace Sync.Master.Enums;

/// <summary>
/// Status codes sent as text to IHubClientAppService.HubProgressBar.
/// </summary>
public static class EStatusTypeProgressBar
{
    public const string Ok = "Ok";
    public const string Aviso = "Aviso";
    public const string Erro = "Erro";
}

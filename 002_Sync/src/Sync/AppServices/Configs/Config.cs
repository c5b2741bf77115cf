namespace Sync.AppServices.Configs;

/// <summary>
/// Endpoints and file names are fixed at type load; changing them needs a rebuild.
/// </summary>
public static class Config
{
    public static string AppServiceUrl { get; } = "https://app5.retail-portal.example/api/";
    public static string HubServicesUrl { get; } = "https://hub5.retail-portal.example/hub";

    /// <summary>
    /// Resolved against the current working directory when first read, not the executable folder.
    /// </summary>
    public static string IniFilePath { get; } = Path.GetFullPath("Settings.ini");
    public static string UpdateUrl { get; } = "http://pack.retail-portal.example";
    public static string UpdateFileName { get; } = "Sync360.Update.exe";
    public static string VersionFileName { get; } = "Sync360.Version.txt";
}

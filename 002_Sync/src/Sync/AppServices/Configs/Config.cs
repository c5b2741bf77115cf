using Sync.Utils;

namespace Sync.AppServices.Configs;

/// <summary>
/// The server addresses are read from the [Servidor] section of Settings.ini on each use (Settings
/// writes today's values there as defaults); file names are fixed.
/// </summary>
public static class Config
{
    public static string AppServiceUrl => Settings.GetValue("Servidor", "AppServiceUrl");
    public static string HubServicesUrl => Settings.GetValue("Servidor", "HubServicesUrl");

    /// <summary>
    /// Resolved against the current working directory when first read, not the executable folder.
    /// </summary>
    public static string IniFilePath { get; } = Path.GetFullPath("Settings.ini");
    public static string UpdateUrl => Settings.GetValue("Servidor", "UpdateUrl");
    public static string PingHost => Settings.GetValue("Servidor", "PingHost");
    public static string UpdateFileName { get; } = "Sync360.Update.exe";
    public static string VersionFileName { get; } = "Sync360.Version.txt";
}

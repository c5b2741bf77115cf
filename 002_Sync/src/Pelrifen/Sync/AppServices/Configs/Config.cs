/*
 * Holds fixed service endpoints, the update package location and file names, and the settings file
 * path, which is resolved against the current working directory when the class is first used.
 */
namespace Pelrifen.Sync.AppServices.Configs;

public static class Config
{
    public static string AppServiceUrl { get; } = "https://appservices.vendor.example/api/";
    public static string HubServicesUrl { get; } = "https://hubservices.vendor.example/hub";
    public static string IniFilePath { get; } = Path.GetFullPath("Settings.ini");
    public static string UpdateUrl { get; } = "http://pack.vendor.example";
    public static string UpdateFileName { get; } = "Sync360.Update.exe";
    public static string VersionFileName { get; } = "Sync360.Version.txt";
}

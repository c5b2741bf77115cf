using Sync.AppServices.Configs;
using Sync.Utils;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sync.Tests;

/// <summary>
/// The Sync's static Settings/Parameters/Config read Settings.ini from the working directory once
/// per process. Before any test touches them, a Settings.ini without a [Servidor] section is
/// written in the test's base directory (made the working directory), and the server addresses
/// Settings then fills in as defaults are kept for the defaults test.
/// </summary>
public static class TestIni
{
    public const string Key = "5f0c2a1e-7b3d-4c8a-9e21-3d4f5a6b7c8d-a1b2c3d4-e5f6-4a7b-8c9d-0e1f2a3b4c5d";
    public static readonly DateTime UltimaSync = new(2026, 3, 5, 14, 30, 0);

    private static readonly Lazy<(string Api, string Hub, string Update, string Ping)> defaults = new(() =>
    {
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Settings.ini"), $"""
            [Geral]
            StepByStep = 3
            [ConexaoLocal]
            Server = 127.0.0.1
            Port = 5432
            Database = postgres
            UserId = postgres
            Password = postgres
            [ConexaoRemota]
            Key = {Key}
            [Servico]
            UltimaSync = {UltimaSync:dd/MM/yyyy HH:mm:ss}
            Tempo = 5
            [Agendamento]
            Hora1 = 07:15:00
            """);
        var seen = (Config.AppServiceUrl, Config.HubServicesUrl, Config.UpdateUrl, Config.PingHost);
        // Nothing in these tests goes further than this machine.
        Settings.WriteValue("Servidor", "AppServiceUrl", "http://127.0.0.1:9/api/");
        Settings.WriteValue("Servidor", "HubServicesUrl", "http://127.0.0.1:9/hub");
        Settings.WriteValue("Servidor", "UpdateUrl", "http://127.0.0.1:9");
        Settings.WriteValue("Servidor", "PingHost", "127.0.0.1");
        return seen;
    });

    /// <summary>The [Servidor] values Settings wrote as defaults on first load.</summary>
    public static (string Api, string Hub, string Update, string Ping) Defaults => defaults.Value;

    public static void Ensure() => _ = defaults.Value;
}

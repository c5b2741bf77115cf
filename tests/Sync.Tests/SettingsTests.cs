/*
 * Checks the values read from the test Settings.ini that TestIni.Ensure prepares. These are the
 * defaults for missing server addresses and the parsed Parameters. It also checks that Config
 * picks up a Servidor value right after Settings.WriteValue changes the file.
 */
using Sync.AppServices.Configs;
using Sync.Utils;

namespace Sync.Tests;

public class SettingsTests
{
    public SettingsTests() => TestIni.Ensure();

    [Fact]
    public void Missing_server_addresses_default_to_todays_values()
    {
        Assert.Equal(("https://app5.retail-portal.example/api/", "https://hub5.retail-portal.example/hub", "http://pack.retail-portal.example", "8.8.8.8"), TestIni.Defaults);
    }

    [Fact]
    public void Parameters_are_parsed_from_the_ini()
    {
        Assert.Equal(3, Parameters.StepByStep);
        Assert.Equal(TestIni.Key, Parameters.Chave);
        Assert.Equal(TestIni.UltimaSync, Parameters.DataUltimaSync);
        Assert.Equal(5, Parameters.Tempo);
        Assert.Equal(new TimeSpan(7, 15, 0), Parameters.TarefaHora1.TimeOfDay);
        Assert.False(Parameters.BuscarAtacarejo);
    }

    [Fact]
    public void Config_reads_the_server_section_on_each_use()
    {
        Settings.WriteValue("Servidor", "HubServicesUrl", "http://127.0.0.1:1234/hub");

        Assert.Equal("http://127.0.0.1:1234/hub", Config.HubServicesUrl);
        // This assert shows the write reached the ini file on disk, not only memory.
        Assert.Contains("HubServicesUrl = http://127.0.0.1:1234/hub", File.ReadAllText(Config.IniFilePath));
    }
}

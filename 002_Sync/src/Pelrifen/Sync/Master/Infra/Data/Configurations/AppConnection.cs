/*
 * Builds a single Npgsql connection string from the ConexaoLocal section read through
 * Settings.GetValue. It stores the result in the static ConnectionString field, which each
 * repository here uses to open its connections. Because the work happens in the static
 * constructor, the settings are read once, on first access to AppConnection.
 */
using Microsoft.Extensions.Configuration;
using Pelrifen.Sync.Utils;

namespace Pelrifen.Sync.Master.Infra.Data.Configurations
{
    public class AppConnection
    {

        public static string ConnectionString;

        static AppConnection()
        {

            string server = Settings.GetValue("ConexaoLocal", "Server");
            string port = Settings.GetValue("ConexaoLocal", "Port");
            string database = Settings.GetValue("ConexaoLocal", "Database");
            string userId = Settings.GetValue("ConexaoLocal", "UserId");
            string password = Settings.GetValue("ConexaoLocal", "Password");
            string connTimeout = Settings.GetValue("ConexaoLocal", "Timeout");
            string commTimeout = Settings.GetValue("ConexaoLocal", "CommandTimeout");
            string pooling = Settings.GetValue("ConexaoLocal", "Pooling");

            // Each setting is placed verbatim into its key; Application Name is fixed and labels
            // every session opened with this string.
            ConnectionString = $@"Host={server};Port={port};Database={database};Username={userId};Password={password};Pooling={pooling};CommandTimeout={commTimeout};Timeout={connTimeout};Application Name=CalmeLia";


        }
    }
}

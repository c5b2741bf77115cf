/*
 * Builds one PostgreSQL connection string for Npgsql from the ConexaoLocal section of Settings and
 * exposes it through a static field. Every repository in this document reads that field before
 * opening its own connection.
 */
using Sync.Utils;

namespace Sync.Master.Infra.Data.Configurations
{
    public class AppConnection
    {
        public static string ConnectionString;

        /// <summary>
        /// Runs once, before the first access to ConnectionString, so later changes to the settings
        /// are not picked up; if Settings.GetValue throws here, every later access fails with
        /// TypeInitializationException.
        /// </summary>
        static AppConnection()
        {
            string ServerLocal = Settings.GetValue("ConexaoLocal", "Server");
            string PortLocal = Settings.GetValue("ConexaoLocal", "Port");
            string DatabaseLocal = Settings.GetValue("ConexaoLocal", "Database");
            string UserIdLocal = Settings.GetValue("ConexaoLocal", "UserId");
            string PasswordLocal = Settings.GetValue("ConexaoLocal", "Password");
            string TimeoutLocal = Settings.GetValue("ConexaoLocal", "Timeout");
            string CommandTimeoutLocal = Settings.GetValue("ConexaoLocal", "CommandTimeout");
            string PoolingLocal = Settings.GetValue("ConexaoLocal", "Pooling");

            // Values are joined without escaping, so each one must already be valid
            // connection-string syntax; Application Name labels these sessions on the PostgreSQL
            // side.
            ConnectionString = $"Host={ServerLocal};Port={PortLocal};Database={DatabaseLocal};Username={UserIdLocal};Password={PasswordLocal};Pooling={PoolingLocal};CommandTimeout={CommandTimeoutLocal};Timeout={TimeoutLocal};Application Name=CalmeLia";
        }
    }
}

/*
 * Runs the Sync executable at step 0 against a new, empty PostgreSQL database. It checks that
 * setup advances StepByStep to 1 and creates exactly the c360 tables log and token. The database
 * is dropped afterwards even when an assert fails.
 */
using Npgsql;

namespace Sync.Tests;

public class SetupWizardTests
{
    /// <summary>
    /// SYNC_TEST_PG overrides the server connection string, and the database is set per call.
    /// </summary>
    private static readonly string server = Environment.GetEnvironmentVariable("SYNC_TEST_PG") ?? "Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres";

    private static void Execute(string database, string sql)
    {
        // Pooling is off, so a disposed connection is really closed rather than kept in a pool.
        using var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(server) { Database = database, Pooling = false }.ConnectionString);
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        command.ExecuteNonQuery();
    }

    [Fact]
    public void Step_0_takes_the_database_address_and_creates_the_c360_schema()
    {
        // Process id plus UTC time to the millisecond keeps runs apart. The name holds only
        // letters, digits and underscores, so it can go unquoted into CREATE DATABASE.
        var database = $"sync_test_{Environment.ProcessId}_{DateTime.UtcNow:HHmmssfff}";
        Execute("postgres", $"CREATE DATABASE {database}");
        try
        {
            // The typed-in address and port are kept; the closing prompt waits for Enter.
            using (var sync = new SyncProcess(SyncProcess.Ini(0, database, "http://127.0.0.1:9"), "127.0.0.1\n5432\n\n"))
            {
                Assert.True(sync.WaitForExit(), sync.Output);
                Assert.Contains("Tabelas criadas com sucesso", sync.Output);
                Assert.Contains("StepByStep = 1", File.ReadAllText(Path.Combine(sync.Directory, "Settings.ini")));
            }

            using var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(server) { Database = database, Pooling = false }.ConnectionString);
            connection.Open();
            using var tables = new NpgsqlCommand("SELECT string_agg(tablename, ',' ORDER BY tablename) FROM pg_catalog.pg_tables WHERE schemaname = 'c360'", connection);
            Assert.Equal("log,token", tables.ExecuteScalar());
        }
        finally
        {
            Execute("postgres", $"DROP DATABASE IF EXISTS {database} WITH (FORCE)");
        }
    }
}

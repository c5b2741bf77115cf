using Npgsql;
using Sync.Master.Infra.Data.Configurations;

namespace Sync.Jobs.Tests;

/// <summary>
/// A throwaway ERP database made from stubs/erp/schema.sql for this test run and dropped at its
/// end. PostgreSQL is found through SYNC_TEST_PG (an Npgsql connection string to the server,
/// default 127.0.0.1:5432 user postgres / password postgres). The Sync's static Settings read
/// Settings.ini from the working directory, so one pointing at this database is written in the
/// test's base directory, which becomes the working directory, before any of them is touched.
/// </summary>
public sealed class ErpDatabase : IDisposable
{
    public static readonly string Server = Environment.GetEnvironmentVariable("SYNC_TEST_PG") ?? "Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres";
    public string Name { get; } = $"sync_jobs_test_{Environment.ProcessId}_{DateTime.UtcNow:HHmmssfff}";
    public string ConnectionString { get; }

    public ErpDatabase()
    {
        var server = new NpgsqlConnectionStringBuilder(Server) { Pooling = false, Database = "postgres" };
        using (var connection = new NpgsqlConnection(server.ConnectionString))
        {
            connection.Open();
            using var create = new NpgsqlCommand($"CREATE DATABASE {Name}", connection);
            create.ExecuteNonQuery();
        }
        ConnectionString = new NpgsqlConnectionStringBuilder(server.ConnectionString) { Database = Name }.ConnectionString;
        Execute(File.ReadAllText(Path.Combine(Root(), "stubs", "erp", "schema.sql")));
        Execute(File.ReadAllText(Path.Combine(Root(), "002_Sync", "Scripts", "queryCreate.sql")));

        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Settings.ini"), $"""
            [Geral]
            StepByStep = 3
            [ConexaoLocal]
            Server = {server.Host}
            Port = {server.Port}
            Database = {Name}
            UserId = {server.Username}
            Password = {server.Password}
            CommandTimeout = 60
            Timeout = 15
            Pooling = false
            [ConexaoRemota]
            Key = test
            [ParametroLocal]
            BuscarAtacarejo = false
            """);
        _ = AppConnection.ConnectionString;
    }

    /// <summary>Runs SQL (several statements allowed) on the test database.</summary>
    public void Execute(string sql)
    {
        using var connection = new NpgsqlConnection(ConnectionString);
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        command.ExecuteNonQuery();
    }

    public object? Scalar(string sql)
    {
        using var connection = new NpgsqlConnection(ConnectionString);
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        return command.ExecuteScalar();
    }

    /// <summary>Empties every ERP table, so each test starts from its own rows.</summary>
    public void Clear() => Execute("""
        DO $$ BEGIN
          EXECUTE (SELECT 'TRUNCATE ' || string_agg(format('%I.%I', schemaname, tablename), ', ') || ' RESTART IDENTITY CASCADE'
                   FROM pg_tables WHERE schemaname IN ('public', 'pdv', 'atacarejo'));
        END $$;
        """);

    private static string Root()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (File.Exists(Path.Combine(dir.FullName, "stubs", "erp", "schema.sql")))
                return dir.FullName;
        throw new FileNotFoundException("stubs/erp/schema.sql not found above " + AppContext.BaseDirectory);
    }

    public void Dispose()
    {
        using var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(Server) { Pooling = false, Database = "postgres" }.ConnectionString);
        connection.Open();
        using var drop = new NpgsqlCommand($"DROP DATABASE IF EXISTS {Name} WITH (FORCE)", connection);
        drop.ExecuteNonQuery();
    }
}

[CollectionDefinition("erp")]
public class ErpCollection : ICollectionFixture<ErpDatabase>;

/*
 * Reads and writes rows of the c360.log table in PostgreSQL through Npgsql. Each method opens its
 * own connection from AppConnection.ConnectionString, runs one statement synchronously and
 * disposes the connection. It then hands back an already completed Task, so callers that await it
 * get no asynchronous I/O. Any failure is rethrown as a plain Exception that carries only the
 * original message.
 */
using System.Data;
using Npgsql;
using Sync.Master.Entities;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.Master.Infra.Data.Repositories;

public class LogRepository : RepositoryBase, ILogRepository
{
    /// <summary>
    /// Matches on the calendar day alone. datahora is cast to DATE and compared with dataHora
    /// formatted as yyyy-MM-dd, so a dataHora at 08:00 and one at 23:59 on the same day return the
    /// same rows, highest id first.
    /// </summary>
    public Task<List<Log>> BuscarPor(DateTime dataHora)
    {
        try
        {
            List<Log> logs = [];

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                using (var command = new NpgsqlCommand($@"
                    SELECT
                        id,
                        id_rotina,
                        datahora,
                        descricao
                    FROM c360.log
                    WHERE datahora::DATE = '{dataHora:yyyy-MM-dd}'
                    ORDER BY id DESC", connection))
                {
                    using var reader = command.ExecuteReader(CommandBehavior.Default);

                    while (reader.Read())
                    {
                        // Reader ordinals follow the SELECT list. A NULL descricao makes GetString
                        // throw, and that error ends up in the catch below.
                        logs.Add(new Log
                        {
                            Id = reader.GetInt32(0),
                            Id_Rotina = reader.GetInt32(1),
                            DataHora = reader.GetDateTime(2),
                            Descricao = reader.GetString(3),
                        });
                    }
                }

                return Task.FromResult(logs);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// id is left out of the INSERT so the database assigns it. The method returns true once
    /// ExecuteNonQuery finishes, and any failure arrives as an exception rather than as false.
    /// </summary>
    public Task<bool> Incluir(Log log)
    {
        try
        {
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                using (var command = new NpgsqlCommand(@"
                    INSERT INTO c360.log (
                        id_rotina,
                        datahora,
                        descricao
                    ) VALUES (
                        @id_rotina,
                        @datahora,
                        @descricao)", connection))
                {
                    command.Parameters.AddWithValue("@id_rotina", log.Id_Rotina);
                    command.Parameters.AddWithValue("@datahora", log.DataHora);
                    command.Parameters.AddWithValue("@descricao", log.Descricao);

                    command.ExecuteNonQuery();
                }

                return Task.FromResult(true);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
}

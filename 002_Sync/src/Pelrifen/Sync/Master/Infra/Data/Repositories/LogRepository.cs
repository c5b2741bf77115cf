/*
 * Reads and writes entries in c360.log. BuscarPor lists one calendar day's entries with the newest
 * id first, and Incluir inserts one entry; each call uses its own connection and returns an
 * already completed Task.
 */
using Pelrifen.Sync.Master.Entities;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories;

public class LogRepository : RepositoryBase, ILogRepository
{
    /// <summary>
    /// Returns every log row of the given day, ordered by id descending, or an empty list if there
    /// are none.
    /// </summary>
    public Task<List<Log>> BuscarPor(DateTime dataHora)
    {
        try
        {
            var output = new List<Log>();

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                // datahora::DATE cuts each stored timestamp to its day, and the parameter is the
                // day of dataHora, so the time part of the argument has no effect.
                var sql = $"SELECT id, id_rotina, datahora, descricao " + 
                             $"FROM c360.log WHERE datahora::DATE = @data " + 
                           $"ORDER BY id DESC";

                using (var command = new NpgsqlCommand(sql, connection))
                {
                    command.Parameters.AddWithValue("@data", DateOnly.FromDateTime(dataHora));

                    using (var dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            // Columns map by position; descricao is read with GetString, which
                            // expects a non-null value.
                            output.Add
                            (
                                new Log
                                {
                                    Id = dataReader.GetInt32(0),
                                    Id_Rotina = dataReader.GetInt32(1),
                                    DataHora = dataReader.GetDateTime(2),
                                    Descricao = dataReader.GetString(3)
                                }
                            );
                        }
                    }
                }

                return Task.FromResult(output);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
    /// <summary>
    /// Inserts one row and returns true on success. Any failure throws instead, so false is never
    /// returned.
    /// </summary>
    public Task<Boolean> Incluir(Log log)
    {
        try
        {
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                // id is not in the column list, so its value is left to the table's default.
                var sql = "INSERT INTO c360.log (id_rotina, datahora, descricao) VALUES (@id_rotina, @datahora, @descricao)";

                using (var command = new NpgsqlCommand(sql, connection))
                {
                    command.Parameters.AddWithValue("@id_rotina", log.Id_Rotina);
                    // DataHora is stored with its time of day, unlike the date-only filter that
                    // BuscarPor uses.
                    command.Parameters.AddWithValue("@datahora", log.DataHora);
                    command.Parameters.AddWithValue("@descricao", log.Descricao);

                    command.ExecuteNonQuery();
                }

                return Task.FromResult(true);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}

/*
 * Reads rows from the pdv.consistencia PostgreSQL table through Npgsql. One lookup returns the
 * date stored for a single id, and two overloads map the rows for one day, or for an inclusive day
 * range, into Consistencia objects. Each method opens its own connection from
 * AppConnection.ConnectionString and runs a parameterised query synchronously. It disposes the
 * reader, command and connection before wrapping the result in an already completed Task. Any
 * failure reaches the caller as a plain Exception that carries only the original message.
 */
using Sync.Master.Entities;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using Npgsql;
using Npgsql.PostgresTypes;
using NpgsqlTypes;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sync.Master.Infra.Data.Repositories
{
    public class ConsistenciaRepository : RepositoryBase, IConsistenciaRepository
    {
        public Task<DateTime> BuscarDataPor(long id)
        {
            try
            {
                // This is the fallback result: if no row has this id, the current time is
                // returned. If several rows matched, the last one read would win.
                var consistencia = DateTime.Now;

                var connectionString = AppConnection.ConnectionString;

                using (var connection = new NpgsqlConnection(connectionString))
                {
                    connection.Open();

                    var query = "SELECT c.data FROM pdv.consistencia c WHERE c.id = @id";

                    using NpgsqlCommand cmd = new NpgsqlCommand(query, connection);
                    cmd.Parameters.AddWithValue("id", id);
                    using NpgsqlDataReader rdr = cmd.ExecuteReader();

                    while (rdr.Read())
                    {
                        consistencia = rdr.GetDateTime(0);
                    }
                }

                // The query has already finished on the calling thread, so awaiting this task does
                // not release that thread while the database works.
                return Task.FromResult(consistencia);
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception with the Npgsql message, not the original
                // exception type.
                throw new Exception(ex.Message);
            }
        }

        public Task<List<Consistencia>> BuscarPor(DateTime data)
        {
            try
            {
                List<Consistencia> consistencias = new List<Consistencia>();

                var connectionString = AppConnection.ConnectionString;

                using (var connection = new NpgsqlConnection(connectionString))
                {
                    connection.Open();

                    var query = "SELECT c.id, c.id_loja, c.data FROM pdv.consistencia c WHERE c.data = @data";

                    using NpgsqlCommand cmd = new NpgsqlCommand(query, connection);
                    // Only the calendar day is sent as a Date parameter, so an argument carrying a
                    // time such as 15:30 still matches every row of that day.
                    cmd.Parameters.AddWithValue("data", NpgsqlDbType.Date, data.Date);
                    using NpgsqlDataReader rdr = cmd.ExecuteReader();

                    while (rdr.Read())
                    {
                        Consistencia consistencia = new Consistencia();

                        // Columns are read by position in the SELECT list, so reordering the
                        // selected columns means changing these indexes.
                        consistencia.Id = rdr.GetInt32(0);
                        consistencia.Id_Loja = rdr.GetInt32(1);
                        consistencia.Data = rdr.GetDateTime(2);

                        consistencias.Add(consistencia);
                    }
                }

                return Task.FromResult(consistencias);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public Task<List<Consistencia>> BuscarPor(DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<Consistencia> consistencias = new List<Consistencia>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // BETWEEN includes both ends, so rows on dataInicial and on dataFinal are
                    // returned. When dataInicial is later than dataFinal, the list comes back
                    // empty.
                    var query = "SELECT c.id, c.id_loja, c.data FROM pdv.consistencia c WHERE c.data BETWEEN @dataInicial AND @dataFinal";

                    using NpgsqlCommand cmd = new NpgsqlCommand(query, connection);
                    // Both bounds lose their time part, as in the single-day overload.
                    cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                    cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);
                    using NpgsqlDataReader rdr = cmd.ExecuteReader();

                    while (rdr.Read())
                    {
                        Consistencia consistencia = new Consistencia();

                        consistencia.Id = rdr.GetInt32(0);
                        consistencia.Id_Loja = rdr.GetInt32(1);
                        consistencia.Data = rdr.GetDateTime(2);

                        consistencias.Add(consistencia);
                    }
                }

                return Task.FromResult(consistencias);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}

/*
 * Data access for public.vendasinteticaprevisao through raw Npgsql commands. Each call opens a new
 * connection from AppConnection.ConnectionString, runs synchronously, returns an already-completed
 * Task and rethrows any failure as a plain Exception holding only the original message. Reads
 * filter on id_loja and a single calendar day, optionally narrowed to a set of mercadologico1
 * values. Writes insert rows one at a time, and deletion removes one row by its id.
 */
using Npgsql;
using Sync.Master.Entities;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System.Data;

namespace Sync.Master.Infra.Data.Repositories
{
    public class VendasSinteticaPrevisoesRepository : RepositoryBase, IVendasSinteticaPrevisoesRepository
    {
        /// <summary>
        /// Matches the rows of one id_loja on exactly one date, ordered by id; no match gives an
        /// empty list.
        /// </summary>
        public Task<List<VendaSinteticaPrevisao>> BuscarPor(int id_loja, DateTime data)
        {
            try
            {
                List<VendaSinteticaPrevisao> List = new List<VendaSinteticaPrevisao>();

                using NpgsqlConnection Connection = new NpgsqlConnection(AppConnection.ConnectionString);
                Connection.Open();

                using NpgsqlCommand cmd = new NpgsqlCommand(@"SELECT id, id_loja, mercadologico1, data, operacional FROM public.vendasinteticaprevisao WHERE id_loja = @id_loja AND data = @data ORDER BY id", Connection);
                cmd.Parameters.AddWithValue("@id_loja", id_loja);
                // DateOnly.FromDateTime drops the time of day, so a value at 14:30 is sent as its
                // bare day and Npgsql passes it as a PostgreSQL date.
                cmd.Parameters.AddWithValue("@data", DateOnly.FromDateTime(data));
                using NpgsqlDataReader Reader = cmd.ExecuteReader(CommandBehavior.Default);
                while (Reader.Read())
                {
                    VendaSinteticaPrevisao vendainteticaprevisao = new VendaSinteticaPrevisao
                    {
                        Id = (int)Reader.GetInt32(0),
                        Id_Loja = (int)Reader.GetInt32(1),
                        Mercadologico1 = (int)Reader.GetInt32(2),
                        Data = (DateTime)Reader.GetDateTime(3),
                        Operacional = (decimal)Reader.GetDecimal(4)
                    };

                    List.Add(vendainteticaprevisao);
                }

                return Task.FromResult(List);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Overload that takes mercadologico1 as comma-separated text and turns it into integers
        /// before querying.
        /// </summary>
        public Task<List<VendaSinteticaPrevisao>> BuscarPor(int id_loja, string mercadologico1, DateTime data)
        {
            try
            {
                List<VendaSinteticaPrevisao> List = new List<VendaSinteticaPrevisao>();

                // Trace for the input "'10', 20,,": Split with TrimEntries and RemoveEmptyEntries
                // gives "'10'" and "20", and Trim('\'') strips the quotes, leaving [10, 20]. A
                // piece that is still not an integer makes int.Parse throw FormatException before
                // any connection opens, and that exception is rewrapped below. An empty string
                // gives an empty array, and the query then matches nothing.
                int[] mercadologicos = mercadologico1
                    .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(m => int.Parse(m.Trim('\'')))
                    .ToArray();

                using NpgsqlConnection Connection = new NpgsqlConnection(AppConnection.ConnectionString);
                Connection.Open();

                using NpgsqlCommand cmd = new NpgsqlCommand(@"SELECT id, id_loja, mercadologico1, data, operacional FROM public.vendasinteticaprevisao WHERE id_loja = @id_loja AND mercadologico1 = ANY(@mercadologico1) AND data = @data ORDER BY data", Connection);
                cmd.Parameters.AddWithValue("@id_loja", id_loja);
                cmd.Parameters.AddWithValue("@mercadologico1", mercadologicos);
                cmd.Parameters.AddWithValue("@data", DateOnly.FromDateTime(data));
                using NpgsqlDataReader Reader = cmd.ExecuteReader(CommandBehavior.Default);
                while (Reader.Read())
                {
                    VendaSinteticaPrevisao vendainteticaprevisao = new VendaSinteticaPrevisao
                    {
                        Id = (int)Reader.GetInt32(0),
                        Id_Loja = (int)Reader.GetInt32(1),
                        Mercadologico1 = (int)Reader.GetInt32(2),
                        Data = (DateTime)Reader.GetDateTime(3),
                        Operacional = (decimal)Reader.GetDecimal(4)
                    };

                    List.Add(vendainteticaprevisao);
                }

                return Task.FromResult(List);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Data is sent as the full DateTime here, not as a DateOnly, so the time of day is not
        /// stripped, and what gets stored depends on the column type. The generated id is not read
        /// back, so a caller that needs it has to look the row up afterwards, for example with
        /// BuscarPor.
        /// </summary>
        public Task<bool> Incluir(VendaSinteticaPrevisao vendainteticaprevisao)
        {
            try
            {
                using NpgsqlConnection Connection = new NpgsqlConnection(AppConnection.ConnectionString);
                Connection.Open();

                using NpgsqlCommand cmd = new NpgsqlCommand(@"INSERT INTO public.vendasinteticaprevisao (id_loja, mercadologico1, data, operacional) VALUES (@id_loja, @mercadologico1, @data, @operacional)", Connection);
                cmd.Parameters.AddWithValue("@id_loja", vendainteticaprevisao.Id_Loja);
                cmd.Parameters.AddWithValue("@mercadologico1", vendainteticaprevisao.Mercadologico1);
                cmd.Parameters.AddWithValue("@data", vendainteticaprevisao.Data);
                cmd.Parameters.AddWithValue("@operacional", vendainteticaprevisao.Operacional);

                cmd.ExecuteNonQuery();

                return Task.FromResult(true);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Reuses one connection with no transaction, so a failure partway through keeps the rows
        /// already inserted and skips the rest; an empty list returns true without writing
        /// anything.
        /// </summary>
        public Task<bool> IncluirTodos(List<VendaSinteticaPrevisao> vendasinteticaprevisao)
        {
            try
            {
                using NpgsqlConnection Connection = new NpgsqlConnection(AppConnection.ConnectionString);
                Connection.Open();

                foreach (VendaSinteticaPrevisao vendainteticaprevisao in vendasinteticaprevisao)
                {
                    using NpgsqlCommand cmd = new NpgsqlCommand(@"INSERT INTO public.vendasinteticaprevisao (id_loja, mercadologico1, data, operacional) VALUES (@id_loja, @mercadologico1, @data, @operacional)", Connection);
                    cmd.Parameters.AddWithValue("@id_loja", vendainteticaprevisao.Id_Loja);
                    cmd.Parameters.AddWithValue("@mercadologico1", vendainteticaprevisao.Mercadologico1);
                    cmd.Parameters.AddWithValue("@data", vendainteticaprevisao.Data);
                    cmd.Parameters.AddWithValue("@operacional", vendainteticaprevisao.Operacional);

                    cmd.ExecuteNonQuery();
                }

                return Task.FromResult(true);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Only Id is read from the argument. The statement touches vendasinteticaprevisao alone,
        /// while rows in vendasinteticaprevisaodia are removed through
        /// VendasSinteticaPrevisoesDiasRepository.Excluir. Returns true even when no row matched.
        /// </summary>
        public Task<bool> Excluir(VendaSinteticaPrevisao vendainteticaprevisao)
        {
            try
            {
                using NpgsqlConnection Connection = new NpgsqlConnection(AppConnection.ConnectionString);
                Connection.Open();

                using NpgsqlCommand cmd = new NpgsqlCommand(@"DELETE FROM public.vendasinteticaprevisao WHERE id = @id", Connection);
                cmd.Parameters.AddWithValue("@id", vendainteticaprevisao.Id);

                cmd.ExecuteNonQuery();

                return Task.FromResult(true);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
    }
}

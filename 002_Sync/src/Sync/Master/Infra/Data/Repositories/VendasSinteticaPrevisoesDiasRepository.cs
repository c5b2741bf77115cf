/*
 * Reads and writes rows of public.vendasinteticaprevisaodia through raw Npgsql commands, grouped
 * by their id_vendasinteticaprevisao value. Each method opens its own connection from
 * AppConnection.ConnectionString, does its work synchronously and hands back an already-completed
 * Task, so awaiting it never yields. BuscarPor reads the rows of one id_vendasinteticaprevisao,
 * Excluir removes all of them by that same value, and Incluir or IncluirTodos add new rows. Every
 * failure is rethrown as a plain Exception that carries only the original message.
 */
using Npgsql;
using Sync.Master.Entities;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System.Data;

namespace Sync.Master.Infra.Data.Repositories
{
    public class VendasSinteticaPrevisoesDiasRepository : RepositoryBase, IVendasSinteticaPrevisoesDiasRepository
    {
        /// <summary>
        /// Returns every row with the given id_vendasinteticaprevisao, sorted by data ascending; an
        /// id with no rows yields an empty list, not null.
        /// </summary>
        public Task<List<VendaSinteticaPrevisaoDia>> BuscarPor(int id_vendasinteticaprevisao)
        {
            try
            {
                List<VendaSinteticaPrevisaoDia> List = new List<VendaSinteticaPrevisaoDia>();

                using NpgsqlConnection Connection = new NpgsqlConnection(AppConnection.ConnectionString);
                // Opens the connection synchronously, blocking the calling thread; the using
                // declaration closes it when the method exits, whether by return or by throw.
                Connection.Open();

                using NpgsqlCommand cmd = new NpgsqlCommand(@"SELECT id, id_vendasinteticaprevisao, data, valor, margem FROM public.vendasinteticaprevisaodia WHERE id_vendasinteticaprevisao = @id_vendasinteticaprevisao ORDER BY data", Connection);
                // AddWithValue infers an int4 parameter from the int argument, while the same
                // column is read back as int64 below.
                cmd.Parameters.AddWithValue("@id_vendasinteticaprevisao", id_vendasinteticaprevisao);
                using NpgsqlDataReader Reader = cmd.ExecuteReader(CommandBehavior.Default);
                while (Reader.Read())
                {
                    // Columns are read by ordinal, so the field order here must match the SELECT
                    // list; a NULL in any column makes its Get call throw, which ends in the catch
                    // below.
                    VendaSinteticaPrevisaoDia vendainteticaprevisaodia = new VendaSinteticaPrevisaoDia
                    {
                        Id = (int)Reader.GetInt32(0),
                        Id_VendaSinteticaPrevisao = (long)Reader.GetInt64(1),
                        Data = (DateTime)Reader.GetDateTime(2),
                        Valor = (decimal)Reader.GetDecimal(3),
                        Margem = (decimal)Reader.GetDecimal(4)
                    };

                    List.Add(vendainteticaprevisaodia);
                }

                // The list is fully built before this point, so the Task is already completed when
                // the caller receives it.
                return Task.FromResult(List);
            }
            catch (Exception exception)
            {
                // Rewrapping keeps only the message: the original type, such as PostgresException
                // with its SQL state, the inner exception and the stack trace are all dropped.
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Leaves id out of the column list, so the stored id comes from whatever the table defines
        /// for it; the passed entity's Id is neither sent nor updated.
        /// </summary>
        public Task<bool> Incluir(VendaSinteticaPrevisaoDia vendainteticaprevisaodia)
        {
            try
            {
                using NpgsqlConnection Connection = new NpgsqlConnection(AppConnection.ConnectionString);
                Connection.Open();

                using NpgsqlCommand cmd = new NpgsqlCommand(@"INSERT INTO public.vendasinteticaprevisaodia (id_vendasinteticaprevisao, data, valor, margem) VALUES (@id_vendasinteticaprevisao, @data, @valor, @margem)", Connection);
                cmd.Parameters.AddWithValue("@id_vendasinteticaprevisao", vendainteticaprevisaodia.Id_VendaSinteticaPrevisao);
                cmd.Parameters.AddWithValue("@data", vendainteticaprevisaodia.Data);
                cmd.Parameters.AddWithValue("@valor", vendainteticaprevisaodia.Valor);
                cmd.Parameters.AddWithValue("@margem", vendainteticaprevisaodia.Margem);

                cmd.ExecuteNonQuery();

                return Task.FromResult(true);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Reuses one connection, but each ExecuteNonQuery runs on its own with no transaction. If
        /// the third of five inserts fails, the first two stay stored and the last two are never
        /// tried.
        /// </summary>
        public Task<bool> IncluirTodos(List<VendaSinteticaPrevisaoDia> vendasinteticaprevisaodias)
        {
            try
            {
                using NpgsqlConnection Connection = new NpgsqlConnection(AppConnection.ConnectionString);
                Connection.Open();

                // An empty list still opens a connection, inserts nothing and returns true; a null
                // list throws inside the try and is rewrapped.
                foreach (VendaSinteticaPrevisaoDia vendainteticaprevisaodia in vendasinteticaprevisaodias)
                {
                    using NpgsqlCommand cmd = new NpgsqlCommand(@"INSERT INTO public.vendasinteticaprevisaodia (id_vendasinteticaprevisao, data, valor, margem) VALUES (@id_vendasinteticaprevisao, @data, @valor, @margem)", Connection);
                    cmd.Parameters.AddWithValue("@id_vendasinteticaprevisao", vendainteticaprevisaodia.Id_VendaSinteticaPrevisao);
                    cmd.Parameters.AddWithValue("@data", vendainteticaprevisaodia.Data);
                    cmd.Parameters.AddWithValue("@valor", vendainteticaprevisaodia.Valor);
                    cmd.Parameters.AddWithValue("@margem", vendainteticaprevisaodia.Margem);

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
        /// Filters only on Id_VendaSinteticaPrevisao, so every row sharing that value is deleted,
        /// not just the one passed; its Id, Data and amounts are ignored. Returns true even when no
        /// row matched.
        /// </summary>
        public Task<bool> Excluir(VendaSinteticaPrevisaoDia vendainteticaprevisaodia)
        {
            try
            {
                using NpgsqlConnection Connection = new NpgsqlConnection(AppConnection.ConnectionString);
                Connection.Open();

                using NpgsqlCommand cmd = new NpgsqlCommand(@"DELETE FROM public.vendasinteticaprevisaodia WHERE id_vendasinteticaprevisao = @id_vendasinteticaprevisao", Connection);
                cmd.Parameters.AddWithValue("@id_vendasinteticaprevisao", vendainteticaprevisaodia.Id_VendaSinteticaPrevisao);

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

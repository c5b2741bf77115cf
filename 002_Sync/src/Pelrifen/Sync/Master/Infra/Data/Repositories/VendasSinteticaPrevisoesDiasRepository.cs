/*
 * Reads, inserts and deletes rows of public.vendasinteticaprevisaodia, each tied to an
 * id_vendasinteticaprevisao and carrying a data, valor and margem. Each method opens its own
 * Npgsql connection from AppConnection.ConnectionString and runs its SQL synchronously. The
 * connection closes when its using block ends, and the method returns an already-completed Task,
 * so awaiting it never yields. The methods keep no state between calls, so they can be called in
 * any order.
 */
using System;
using Pelrifen.Sync.Master.Infra.Data.Repositories;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    public class VendasSinteticaPrevisoesDiasRepository : RepositoryBase, Master.Interfaces.Repositories.IVendasSinteticaPrevisoesDiasRepository
    {
        /// <summary>
        /// Returns every row for the given id_vendasinteticaprevisao; an id with no rows gives an
        /// empty list, not null. The parameter is an int here, while the entity holds the column as
        /// a 64-bit value.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Master.Entities.VendaSinteticaPrevisaoDia>> BuscarPor(int id_vendasinteticaprevisao)
        {

            try
            {
                var vendainteticaprevisaodias = new System.Collections.Generic.List<Master.Entities.VendaSinteticaPrevisaoDia>();

                using (var connection = new Npgsql.NpgsqlConnection(Master.Infra.Data.Configurations.AppConnection.ConnectionString))
                {
                    connection.Open();

                    // The int id is written straight into the query text, and ORDER BY data
                    // returns rows in ascending date order.
                    var comando = $@"SELECT id, id_vendasinteticaprevisao, data, valor, margem FROM public.vendasinteticaprevisaodia WHERE id_vendasinteticaprevisao = {id_vendasinteticaprevisao} ORDER BY data";

                    using (Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand(comando, connection))
                    {
                        using (Npgsql.NpgsqlDataReader dtreader = cmd.ExecuteReader())
                        {
                            while (dtreader.Read())
                            {
                                // Columns are read by position, so the SELECT list order (id,
                                // id_vendasinteticaprevisao, data, valor, margem) must match
                                // indexes 0 to 4. A NULL in any column makes its Get call throw,
                                // which ends the read.
                                var vendainteticaprevisaodia = new Master.Entities.VendaSinteticaPrevisaoDia()
                                {

                                    Id = dtreader.GetInt32(0),
                                    Id_VendaSinteticaPrevisao = dtreader.GetInt64(1),
                                    Data = dtreader.GetDateTime(2),
                                    Valor = dtreader.GetDecimal(3),
                                    Margem = dtreader.GetDecimal(4)

                                };

                                vendainteticaprevisaodias.Add(vendainteticaprevisaodia);
                            }
                        }
                    }

                    return System.Threading.Tasks.Task.FromResult(vendainteticaprevisaodias);
                }
            }
            catch (Exception e)
            {
                // The new Exception carries only the message; the original exception type and
                // inner exception are not attached.
                throw new Exception(e.Message);
            }

        }


        /// <summary>
        /// Inserts one row with the entity's four values as parameters. Id is neither sent nor read
        /// back, so the caller's entity keeps its old Id. The result is true or an exception, never
        /// false.
        /// </summary>
        public System.Threading.Tasks.Task<bool> Incluir(Master.Entities.VendaSinteticaPrevisaoDia vendainteticaprevisaodia)
        {
            try
            {
                using (var connection = new Npgsql.NpgsqlConnection(Master.Infra.Data.Configurations.AppConnection.ConnectionString))
                {
                    connection.Open();

                    using (Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand($@"INSERT INTO public.vendasinteticaprevisaodia (id_vendasinteticaprevisao, data, valor, margem) VALUES (@id_vendasinteticaprevisao, @data, @valor, @margem)", connection))
                    {
                        cmd.Parameters.AddWithValue("@id_vendasinteticaprevisao", vendainteticaprevisaodia.Id_VendaSinteticaPrevisao);
                        cmd.Parameters.AddWithValue("@data", vendainteticaprevisaodia.Data);
                        cmd.Parameters.AddWithValue("@valor", vendainteticaprevisaodia.Valor);
                        cmd.Parameters.AddWithValue("@margem", vendainteticaprevisaodia.Margem);
                        cmd.ExecuteNonQuery();
                    }

                    return System.Threading.Tasks.Task.FromResult(true);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Inserts each list item with its own INSERT on one shared connection, with no
        /// transaction. If the third of five inserts fails, the first two stay written and the
        /// exception ends the loop. An empty list just opens and closes a connection and returns
        /// true. A null list throws when the foreach starts, and that error is rewrapped like any
        /// other.
        /// </summary>
        public System.Threading.Tasks.Task<bool> IncluirTodos(System.Collections.Generic.List<Master.Entities.VendaSinteticaPrevisaoDia> vendasinteticaprevisaodias)
        {
            try
            {
                using (var connection = new Npgsql.NpgsqlConnection(Master.Infra.Data.Configurations.AppConnection.ConnectionString))
                {
                    connection.Open();

                    foreach (Master.Entities.VendaSinteticaPrevisaoDia vendasinteticaprevisaodia in vendasinteticaprevisaodias)
                    {
                        using (Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand($@"INSERT INTO public.vendasinteticaprevisaodia (id_vendasinteticaprevisao, data, valor, margem) VALUES (@id_vendasinteticaprevisao, @data, @valor, @margem)", connection))
                        {
                            cmd.Parameters.AddWithValue("@id_vendasinteticaprevisao", vendasinteticaprevisaodia.Id_VendaSinteticaPrevisao);
                            cmd.Parameters.AddWithValue("@data", vendasinteticaprevisaodia.Data);
                            cmd.Parameters.AddWithValue("@valor", vendasinteticaprevisaodia.Valor);
                            cmd.Parameters.AddWithValue("@margem", vendasinteticaprevisaodia.Margem);
                            cmd.ExecuteNonQuery();
                        }
                    }

                    return System.Threading.Tasks.Task.FromResult(true);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Deletes every row sharing the entity's Id_VendaSinteticaPrevisao, not only the row
        /// matching its Id. For example, an entity with Id 7 and Id_VendaSinteticaPrevisao 3
        /// removes all rows under 3. It returns true even when nothing matched.
        /// </summary>
        public System.Threading.Tasks.Task<bool> Excluir(Master.Entities.VendaSinteticaPrevisaoDia vendainteticaprevisaodia)
        {
            try
            {
                using (var connection = new Npgsql.NpgsqlConnection(Master.Infra.Data.Configurations.AppConnection.ConnectionString))
                {
                    connection.Open();

                    using (Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand($@"DELETE FROM public.vendasinteticaprevisaodia WHERE id_vendasinteticaprevisao = @id_vendasinteticaprevisao", connection))
                    {
                        cmd.Parameters.AddWithValue("@id_vendasinteticaprevisao", vendainteticaprevisaodia.Id_VendaSinteticaPrevisao);
                        cmd.ExecuteNonQuery();
                    }

                    return System.Threading.Tasks.Task.FromResult(true);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

    }
}

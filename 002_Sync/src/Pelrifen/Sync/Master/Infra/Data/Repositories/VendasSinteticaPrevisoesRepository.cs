/*
 * Reads, inserts and deletes rows of public.vendasinteticaprevisao, each tying an id_loja and a
 * mercadologico1 to a date and an operacional amount. As in the day-level repository, each method
 * opens its own Npgsql connection from AppConnection.ConnectionString and works synchronously. It
 * returns a completed Task and rethrows any failure as a plain Exception carrying only the
 * message. Both BuscarPor overloads filter by id_loja and one exact date; the second also narrows
 * to a comma-separated set of mercadologico1 codes. Excluir here never touches
 * vendasinteticaprevisaodia rows.
 */
using System;
using System.Linq;
using Pelrifen.Sync.Master.Infra.Data.Repositories;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    public class VendasSinteticaPrevisoesRepository : RepositoryBase, Master.Interfaces.Repositories.IVendasSinteticaPrevisoesRepository
    {
        /// <summary>
        /// Returns the rows for one id_loja on one date, ordered by id; an unmatched pair gives an
        /// empty list, not null.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Master.Entities.VendaSinteticaPrevisao>> BuscarPor(int id_loja, DateTime data)
        {

            try
            {
                var vendainteticaprevisaos = new System.Collections.Generic.List<Master.Entities.VendaSinteticaPrevisao>();

                using (var connection = new Npgsql.NpgsqlConnection(Master.Infra.Data.Configurations.AppConnection.ConnectionString))
                {
                    connection.Open();

                    // Both values go into the query text: id_loja as an integer and the date as a
                    // 'yyyy-MM-dd' literal. Only the date part of the argument reaches the query,
                    // so its time of day is dropped.
                    var comando = $@"SELECT id, id_loja, mercadologico1, data, operacional FROM public.vendasinteticaprevisao WHERE id_loja = {id_loja} AND data = '{data.ToString("yyyy-MM-dd")}' ORDER BY id";

                    using (Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand(comando, connection))
                    {
                        using (Npgsql.NpgsqlDataReader dtreader = cmd.ExecuteReader())
                        {
                            while (dtreader.Read())
                            {
                                // Columns are read by position, so the SELECT list order must
                                // match indexes 0 to 4; a NULL in any column makes its Get call
                                // throw.
                                var vendainteticaprevisao = new Master.Entities.VendaSinteticaPrevisao()
                                {

                                    Id = dtreader.GetInt32(0),
                                    Id_Loja = dtreader.GetInt32(1),
                                    Mercadologico1 = dtreader.GetInt32(2),
                                    Data = dtreader.GetDateTime(3),
                                    Operacional = dtreader.GetDecimal(4)

                                };

                                vendainteticaprevisaos.Add(vendainteticaprevisao);
                            }
                        }
                    }

                    return System.Threading.Tasks.Task.FromResult(vendainteticaprevisaos);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

        }

        /// <summary>
        /// Same as the other overload but limited to the mercadologico1 codes listed in a
        /// comma-separated string. Every returned row has the same data, so ORDER BY data leaves
        /// the row order to the database.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Master.Entities.VendaSinteticaPrevisao>> BuscarPor(int id_loja, String mercadologico1, DateTime data)
        {

            try
            {
                var vendainteticaprevisaos = new System.Collections.Generic.List<Master.Entities.VendaSinteticaPrevisao>();

                using (var connection = new Npgsql.NpgsqlConnection(Master.Infra.Data.Configurations.AppConnection.ConnectionString))
                {
                    connection.Open();

                    var comando = $@"SELECT id, id_loja, mercadologico1, data, operacional FROM public.vendasinteticaprevisao WHERE id_loja = {id_loja} AND mercadologico1 = ANY(@mercadologico1) AND data = '{data.ToString("yyyy-MM-dd")}' ORDER BY data";

                    // Parsing " 1, 2,,3 " gives [1, 2, 3], because empty entries and surrounding
                    // spaces are dropped. A null or empty string gives an empty array, so ANY
                    // matches nothing and the list comes back empty. A non-numeric entry such as
                    // "1,a" makes int.Parse throw a FormatException, which is rewrapped below.
                    var mercadologicos = (mercadologico1 ?? string.Empty)
                        .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                        .Select(m => int.Parse(m))
                        .ToArray();

                    using (Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand(comando, connection))
                    {
                        // Npgsql sends the int[] as a PostgreSQL integer array, which
                        // ANY(@mercadologico1) tests each row's mercadologico1 against.
                        cmd.Parameters.AddWithValue("@mercadologico1", mercadologicos);

                        using (Npgsql.NpgsqlDataReader dtreader = cmd.ExecuteReader())
                        {
                            while (dtreader.Read())
                            {
                                var vendainteticaprevisao = new Master.Entities.VendaSinteticaPrevisao()
                                {

                                    Id = dtreader.GetInt32(0),
                                    Id_Loja = dtreader.GetInt32(1),
                                    Mercadologico1 = dtreader.GetInt32(2),
                                    Data = dtreader.GetDateTime(3),
                                    Operacional = dtreader.GetDecimal(4)

                                };

                                vendainteticaprevisaos.Add(vendainteticaprevisao);
                            }
                        }
                    }

                    return System.Threading.Tasks.Task.FromResult(vendainteticaprevisaos);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

        }


        /// <summary>
        /// Inserts one row from Id_Loja, Mercadologico1, Data and Operacional. Id is neither sent
        /// nor read back, so the caller's entity keeps its old Id. The result is true or an
        /// exception, never false.
        /// </summary>
        public System.Threading.Tasks.Task<bool> Incluir(Master.Entities.VendaSinteticaPrevisao vendainteticaprevisao)
        {
            try
            {
                using (var connection = new Npgsql.NpgsqlConnection(Master.Infra.Data.Configurations.AppConnection.ConnectionString))
                {
                    connection.Open();

                    using (Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand($@"INSERT INTO public.vendasinteticaprevisao (id_loja, mercadologico1, data, operacional) VALUES (@id_loja, @mercadologico1, @data, @operacional)", connection))
                    {
                        cmd.Parameters.AddWithValue("@id_loja", vendainteticaprevisao.Id_Loja);
                        cmd.Parameters.AddWithValue("@mercadologico1", vendainteticaprevisao.Mercadologico1);
                        cmd.Parameters.AddWithValue("@data", vendainteticaprevisao.Data);
                        cmd.Parameters.AddWithValue("@operacional", vendainteticaprevisao.Operacional);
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
        /// Runs one INSERT per item on a shared connection with no transaction, so a failure
        /// partway leaves the earlier rows written. An empty list returns true without inserting
        /// anything. A null list fails at the foreach and is rewrapped like any other error.
        /// </summary>
        public System.Threading.Tasks.Task<bool> IncluirTodos(System.Collections.Generic.List<Master.Entities.VendaSinteticaPrevisao> vendasinteticaprevisao)
        {
            try
            {
                using (var connection = new Npgsql.NpgsqlConnection(Master.Infra.Data.Configurations.AppConnection.ConnectionString))
                {
                    connection.Open();

                    foreach (Master.Entities.VendaSinteticaPrevisao vendainteticaprevisao in vendasinteticaprevisao)
                    {

                        using (Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand($@"INSERT INTO public.vendasinteticaprevisao (id_loja, mercadologico1, data, operacional) VALUES (@id_loja, @mercadologico1, @data, @operacional)", connection))
                        {
                            cmd.Parameters.AddWithValue("@id_loja", vendainteticaprevisao.Id_Loja);
                            cmd.Parameters.AddWithValue("@mercadologico1", vendainteticaprevisao.Mercadologico1);
                            cmd.Parameters.AddWithValue("@data", vendainteticaprevisao.Data);
                            cmd.Parameters.AddWithValue("@operacional", vendainteticaprevisao.Operacional);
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
        /// Deletes by Id alone and ignores the entity's other fields; an Id matching no row still
        /// returns true.
        /// </summary>
        public System.Threading.Tasks.Task<bool> Excluir(Master.Entities.VendaSinteticaPrevisao vendainteticaprevisao)
        {
            try
            {
                using (var connection = new Npgsql.NpgsqlConnection(Master.Infra.Data.Configurations.AppConnection.ConnectionString))
                {
                    connection.Open();

                    using (Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand($@"DELETE FROM public.vendasinteticaprevisao WHERE id = @id", connection))
                    {
                        cmd.Parameters.AddWithValue("@id", vendainteticaprevisao.Id);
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

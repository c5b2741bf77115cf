/*
 * Reads, inserts and deletes rows of pedidolimitesemanamercadologicoitem in PostgreSQL through
 * Npgsql. Each row links a header id to an optional store, five mercadologico codes, a level and a
 * value. Every method opens its own connection, runs parameterised SQL synchronously, and returns
 * an already-completed Task. Writes report success as true, and failures surface only as
 * exceptions that carry the original message. The bulk insert reuses one connection for the whole
 * list, while each other call is independent, so no call order is required.
 */
using Npgsql;
using NpgsqlTypes;
using Sync.Master.Entities;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System.Data;

namespace Sync.Master.Infra.Data.Repositories
{
    public class PedidoLimiteSemanaMercadologicoItemRepository : RepositoryBase, IPedidoLimiteSemanaMercadologicoItemRepository
    {
        /// <summary>
        /// Loads every item that belongs to one header id, sorted by mercadologico1. A header with
        /// no items gives an empty list.
        /// </summary>
        public Task<List<PedidoLimiteSemanaMercadologicoItem>> BuscarPor(int id_pedidolimitesemanamercadologico)
        {
            try
            {
                List<PedidoLimiteSemanaMercadologicoItem> pedidosLimitesSemanasMercadologicosItens = new List<PedidoLimiteSemanaMercadologicoItem>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // The column order here fixes the positional indexes used in the mapping
                    // below, so both must change together.
                    var sql = $"SELECT id, id_pedidolimitesemanamercadologico, id_loja, mercadologico1, valor, mercadologico2, mercadologico3, mercadologico4, mercadologico5, nivel FROM public.pedidolimitesemanamercadologicoitem WHERE id_pedidolimitesemanamercadologico = @id_pedidolimitesemanamercadologico ORDER BY mercadologico1";

                    using (var command = new NpgsqlCommand(sql, connection))
                    {
                        command.Parameters.AddWithValue("@id_pedidolimitesemanamercadologico", id_pedidolimitesemanamercadologico);

                        using (var reader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                pedidosLimitesSemanasMercadologicosItens.Add(new PedidoLimiteSemanaMercadologicoItem
                                {
                                    Id = reader.GetInt32(0),
                                    Id_PedidoLimiteSemanaMercadologico = reader.GetInt32(1),
                                    Id_Loja = reader.IsDBNull(2) ? (int?)null : reader.GetInt32(2),
                                    Mercadologico1 = reader.GetInt32(3),
                                    Valor = reader.GetDecimal(4),
                                    Mercadologico2 = reader.GetInt32(5),
                                    Mercadologico3 = reader.GetInt32(6),
                                    Mercadologico4 = reader.GetInt32(7),
                                    Mercadologico5 = reader.GetInt32(8),
                                    Nivel = reader.GetInt32(9)
                                });
                            }
                        }
                    }

                    return Task.FromResult(pedidosLimitesSemanasMercadologicosItens);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Inserts a single item. The item's Id is not sent, and the header id, store, codes, level
        /// and value come from the entity. The method returns true once the statement has run.
        /// </summary>
        public Task<bool> Incluir(PedidoLimiteSemanaMercadologicoItem pedidoLimiteSemanaMercadologicoItem)
        {
            try
            {
                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    var sql = $"INSERT INTO public.pedidolimitesemanamercadologicoitem (id_pedidolimitesemanamercadologico, id_loja, mercadologico1, valor, mercadologico2, mercadologico3, mercadologico4, mercadologico5, nivel) VALUES (@id_pedidolimitesemanamercadologico, @id_loja, @mercadologico1, @valor, @mercadologico2, @mercadologico3, @mercadologico4, @mercadologico5, @nivel)";

                    using (var command = new NpgsqlCommand(sql, connection))
                    {
                        command.Parameters.AddWithValue("@id_pedidolimitesemanamercadologico", pedidoLimiteSemanaMercadologicoItem.Id_PedidoLimiteSemanaMercadologico);
                        // The null store becomes DBNull. The explicit Integer type keeps the
                        // parameter typed even when the value is null, so the column receives SQL
                        // NULL.
                        command.Parameters.AddWithValue("@id_loja", NpgsqlDbType.Integer, (pedidoLimiteSemanaMercadologicoItem.Id_Loja ?? (object)DBNull.Value));
                        command.Parameters.AddWithValue("@mercadologico1", pedidoLimiteSemanaMercadologicoItem.Mercadologico1);
                        command.Parameters.AddWithValue("@valor", pedidoLimiteSemanaMercadologicoItem.Valor);
                        command.Parameters.AddWithValue("@mercadologico2", pedidoLimiteSemanaMercadologicoItem.Mercadologico2);
                        command.Parameters.AddWithValue("@mercadologico3", pedidoLimiteSemanaMercadologicoItem.Mercadologico3);
                        command.Parameters.AddWithValue("@mercadologico4", pedidoLimiteSemanaMercadologicoItem.Mercadologico4);
                        command.Parameters.AddWithValue("@mercadologico5", pedidoLimiteSemanaMercadologicoItem.Mercadologico5);
                        command.Parameters.AddWithValue("@nivel", pedidoLimiteSemanaMercadologicoItem.Nivel);
                        command.ExecuteNonQuery();
                    }

                    // No inserted id or row count is read back, so callers cannot learn the new
                    // row's Id from this call.
                    return Task.FromResult(true);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Inserts each item in list order over one open connection, building a fresh command per
        /// item. An empty list still opens the connection and returns true.
        /// </summary>
        public Task<bool> IncluirTodos(List<PedidoLimiteSemanaMercadologicoItem> pedidosLimitesSemanasMercadologicosItens)
        {
            try
            {
                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // No transaction wraps the loop. If the third of five inserts fails, the first
                    // two stay in the table, and the exception stops the remaining ones.
                    foreach (var pedidoLimiteSemanaMercadologicoItem in pedidosLimitesSemanasMercadologicosItens)
                    {
                        var sql = $"INSERT INTO public.pedidolimitesemanamercadologicoitem (id_pedidolimitesemanamercadologico, id_loja, mercadologico1, valor, mercadologico2, mercadologico3, mercadologico4, mercadologico5, nivel) VALUES (@id_pedidolimitesemanamercadologico, @id_loja, @mercadologico1, @valor, @mercadologico2, @mercadologico3, @mercadologico4, @mercadologico5, @nivel)";

                        using (var command = new NpgsqlCommand(sql, connection))
                        {
                            command.Parameters.AddWithValue("@id_pedidolimitesemanamercadologico", pedidoLimiteSemanaMercadologicoItem.Id_PedidoLimiteSemanaMercadologico);
                            command.Parameters.AddWithValue("@id_loja", NpgsqlDbType.Integer, (pedidoLimiteSemanaMercadologicoItem.Id_Loja ?? (object)DBNull.Value));
                            command.Parameters.AddWithValue("@mercadologico1", pedidoLimiteSemanaMercadologicoItem.Mercadologico1);
                            command.Parameters.AddWithValue("@valor", pedidoLimiteSemanaMercadologicoItem.Valor);
                            command.Parameters.AddWithValue("@mercadologico2", pedidoLimiteSemanaMercadologicoItem.Mercadologico2);
                            command.Parameters.AddWithValue("@mercadologico3", pedidoLimiteSemanaMercadologicoItem.Mercadologico3);
                            command.Parameters.AddWithValue("@mercadologico4", pedidoLimiteSemanaMercadologicoItem.Mercadologico4);
                            command.Parameters.AddWithValue("@mercadologico5", pedidoLimiteSemanaMercadologicoItem.Mercadologico5);
                            command.Parameters.AddWithValue("@nivel", pedidoLimiteSemanaMercadologicoItem.Nivel);
                            command.ExecuteNonQuery();
                        }
                    }

                    return Task.FromResult(true);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes by the item's Id alone, and every other field of the passed entity is ignored.
        /// </summary>
        public Task<bool> Excluir(PedidoLimiteSemanaMercadologicoItem pedidoLimiteSemanaMercadologicoItem)
        {
            try
            {
                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    var sql = $"DELETE FROM public.pedidolimitesemanamercadologicoitem WHERE id = @id";

                    using (var command = new NpgsqlCommand(sql, connection))
                    {
                        command.Parameters.AddWithValue("@id", pedidoLimiteSemanaMercadologicoItem.Id);
                        // The affected-row count is discarded, so an Id that matches no row still
                        // returns true.
                        command.ExecuteNonQuery();
                    }

                    return Task.FromResult(true);
                }
            }
            catch (Exception ex)
            {
                // Failures are rewrapped like the other methods, keeping only the message text.
                throw new Exception(ex.Message);
            }
        }
    }
}

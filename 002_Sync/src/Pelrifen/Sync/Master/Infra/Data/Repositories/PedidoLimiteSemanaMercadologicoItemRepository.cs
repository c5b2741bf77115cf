/*
 * Reads, inserts and deletes rows of pedidolimitesemanamercadologicoitem, which are the
 * per-category value lines belonging to one pedidolimitesemanamercadologico record through
 * id_pedidolimitesemanamercadologico. Each method opens its own connection from
 * AppConnection.ConnectionString and runs parameterized SQL; IncluirTodos reuses one connection
 * for a whole list of inserts. Results come back as already completed Tasks, and a failure is
 * rethrown as a plain Exception that keeps only the original message.
 */
using Pelrifen.Sync.Master.Entities;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;
using NpgsqlTypes;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    public class PedidoLimiteSemanaMercadologicoItemRepository : RepositoryBase, IPedidoLimiteSemanaMercadologicoItemRepository
    {
        /// <summary>
        /// Loads every item line of one parent record, sorted by mercadologico1. An id with no
        /// lines gives an empty list.
        /// </summary>
        public Task<List<PedidoLimiteSemanaMercadologicoItem>> BuscarPor(int id_pedidolimitesemanamercadologico)
        {
            try
            {
                var pedidosLimitesSemanasMercadologicosItens = new List<PedidoLimiteSemanaMercadologicoItem>();

                using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
                conexao.Open();
                
                // The column order here fixes the ordinals used in the mapping below, so adding or
                // moving a column means changing both places.
                using var comando = new NpgsqlCommand($"SELECT " +
                                                      $"id, " +
                                                      $"id_pedidolimitesemanamercadologico, " +
                                                      $"id_loja, " +
                                                      $"mercadologico1, " +
                                                      $"valor, " +
                                                      $"mercadologico2, " +
                                                      $"mercadologico3, " +
                                                      $"mercadologico4, " +
                                                      $"mercadologico5, " +
                                                      $"nivel " +
                                                      $"FROM " +
                                                      $"public.pedidolimitesemanamercadologicoitem " +
                                                      $"WHERE " +
                                                      $"id_pedidolimitesemanamercadologico = @id_pedidolimitesemanamercadologico " +
                                                      $"ORDER BY mercadologico1", conexao);
                comando.Parameters.AddWithValue("@id_pedidolimitesemanamercadologico", id_pedidolimitesemanamercadologico);
                using var reader = comando.ExecuteReader();

                while (reader.Read())
                {
                    // Only id_loja is checked for NULL, and a NULL there becomes a null Id_Loja.
                    // Each of the other columns is read straight into its property.
                    pedidosLimitesSemanasMercadologicosItens.Add(new PedidoLimiteSemanaMercadologicoItem
                    {
                        Id = reader.GetInt32(0),
                        Id_PedidoLimiteSemanaMercadologico = reader.GetInt32(1),
                        Id_Loja = reader.IsDBNull(2) ? null : reader.GetInt32(2),
                        Mercadologico1 = reader.GetInt32(3),
                        Valor = reader.GetDecimal(4),
                        Mercadologico2 = reader.GetInt32(5),  
                        Mercadologico3 = reader.GetInt32(6),
                        Mercadologico4 = reader.GetInt32(7),
                        Mercadologico5 = reader.GetInt32(8),
                        Nivel = reader.GetInt32(9)
                    });
                }
                return Task.FromResult(pedidosLimitesSemanasMercadologicosItens);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Inserts one item line and returns true once the statement has run. No id column is
        /// supplied, so its value comes from the table definition and is not read back.
        /// </summary>
        public Task<bool> Incluir(PedidoLimiteSemanaMercadologicoItem pedidoLimiteSemanaMercadologicoItem)
        {
            try
            {
                using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
                conexao.Open();
                
                var sql = $"INSERT INTO public.pedidolimitesemanamercadologicoitem " +
                          $"(id_pedidolimitesemanamercadologico, " +
                          $"id_loja, mercadologico1, valor, mercadologico2, mercadologico3, mercadologico4, mercadologico5, nivel) " +
                          $"VALUES (@id_pedidolimitesemanamercadologico, @id_loja, @mercadologico1, @valor, @mercadologico2, @mercadologico3, @mercadologico4, @mercadologico5, @nivel)";
                
                using var cmd = new NpgsqlCommand(sql, conexao);
                cmd.Parameters.AddWithValue("@id_pedidolimitesemanamercadologico", pedidoLimiteSemanaMercadologicoItem.Id_PedidoLimiteSemanaMercadologico);
                // A null Id_Loja is sent as DBNull. Naming NpgsqlDbType.Integer gives the
                // parameter a type even when the value itself has none.
                cmd.Parameters.AddWithValue("@id_loja", NpgsqlDbType.Integer, pedidoLimiteSemanaMercadologicoItem.Id_Loja ?? (object)DBNull.Value);
                cmd.Parameters.AddWithValue("@mercadologico1", pedidoLimiteSemanaMercadologicoItem.Mercadologico1);
                cmd.Parameters.AddWithValue("@valor", pedidoLimiteSemanaMercadologicoItem.Valor);
                cmd.Parameters.AddWithValue("@mercadologico2", pedidoLimiteSemanaMercadologicoItem.Mercadologico2);
                cmd.Parameters.AddWithValue("@mercadologico3", pedidoLimiteSemanaMercadologicoItem.Mercadologico3);
                cmd.Parameters.AddWithValue("@mercadologico4", pedidoLimiteSemanaMercadologicoItem.Mercadologico4);
                cmd.Parameters.AddWithValue("@mercadologico5", pedidoLimiteSemanaMercadologicoItem.Mercadologico5);
                cmd.Parameters.AddWithValue("@nivel", pedidoLimiteSemanaMercadologicoItem.Nivel);

                // ExecuteNonQuery's affected-row count is discarded, so a true result only means
                // that no exception was thrown.
                cmd.ExecuteNonQuery();

                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Inserts every line in the list over one shared connection, building a new command for
        /// each item with the same SQL and parameters as Incluir. An empty list still opens the
        /// connection, inserts nothing and returns true.
        /// </summary>
        public Task<bool> IncluirTodos(List<PedidoLimiteSemanaMercadologicoItem> pedidosLimitesSemanasMercadologicosItens)
        {
            try
            {
                using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
                conexao.Open();

                // No transaction wraps the loop, so each INSERT commits on its own. If the third
                // item fails, the first two stay in the table and the exception stops the rest.
                foreach (var pedidoLimiteSemanaMercadologicoItem in pedidosLimitesSemanasMercadologicosItens)
                {
                    var sql = $"INSERT INTO public.pedidolimitesemanamercadologicoitem " +
                              $"(id_pedidolimitesemanamercadologico, " +
                              $"id_loja, mercadologico1, valor, mercadologico2, mercadologico3, mercadologico4, mercadologico5, nivel) " +
                              $"VALUES (@id_pedidolimitesemanamercadologico, @id_loja, @mercadologico1, @valor, @mercadologico2, @mercadologico3, @mercadologico4, @mercadologico5, @nivel)";
                
                    // Each command is disposed at the end of its pass, before the next item is
                    // handled; the connection stays open until the method returns.
                    using var cmd = new NpgsqlCommand(sql, conexao);
                    cmd.Parameters.AddWithValue("@id_pedidolimitesemanamercadologico", pedidoLimiteSemanaMercadologicoItem.Id_PedidoLimiteSemanaMercadologico);
                    cmd.Parameters.AddWithValue("@id_loja", NpgsqlDbType.Integer, pedidoLimiteSemanaMercadologicoItem.Id_Loja ?? (object)DBNull.Value);
                    cmd.Parameters.AddWithValue("@mercadologico1", pedidoLimiteSemanaMercadologicoItem.Mercadologico1);
                    cmd.Parameters.AddWithValue("@valor", pedidoLimiteSemanaMercadologicoItem.Valor);
                    cmd.Parameters.AddWithValue("@mercadologico2", pedidoLimiteSemanaMercadologicoItem.Mercadologico2);
                    cmd.Parameters.AddWithValue("@mercadologico3", pedidoLimiteSemanaMercadologicoItem.Mercadologico3);
                    cmd.Parameters.AddWithValue("@mercadologico4", pedidoLimiteSemanaMercadologicoItem.Mercadologico4);
                    cmd.Parameters.AddWithValue("@mercadologico5", pedidoLimiteSemanaMercadologicoItem.Mercadologico5);
                    cmd.Parameters.AddWithValue("@nivel", pedidoLimiteSemanaMercadologicoItem.Nivel);

                    cmd.ExecuteNonQuery();
                }
                
                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        
        /// <summary>
        /// Deletes the line whose id matches the given item's Id, using no other field of the item.
        /// It returns true even when no row matched.
        /// </summary>
        public Task<bool> Excluir(PedidoLimiteSemanaMercadologicoItem pedidoLimiteSemanaMercadologicoItem)
        {
            try
            {
                using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
                conexao.Open();
                
                var sql = $"DELETE FROM public.pedidolimitesemanamercadologicoitem WHERE id = @id";
                
                using var cmd = new NpgsqlCommand(sql, conexao);
                
                cmd.Parameters.AddWithValue("@id", pedidoLimiteSemanaMercadologicoItem.Id);
                
                cmd.ExecuteNonQuery();

                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}

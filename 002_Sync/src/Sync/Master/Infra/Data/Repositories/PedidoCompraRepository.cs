/*
 * Reads purchase-order totals from PostgreSQL through Npgsql in two shapes: per store, product
 * category and day for one category level, or per supplier and fulfilment type across several
 * stores and a date range. Each method opens its own connection from
 * AppConnection.ConnectionString, runs one parameterised query, and maps each row by column
 * position into a DTO list. No state is shared between calls, so they can be made in any order.
 * The returned Task is already completed, because all database work runs synchronously before the
 * method returns.
 */
using Npgsql;
using NpgsqlTypes;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System.Data;

namespace Sync.Master.Infra.Data.Repositories
{
    public class PedidoCompraRepository : RepositoryBase, IPedidoCompraRepository
    {
        /// <summary>
        /// Returns one row per store, category and purchase date, summing pedidoitem.valortotal for
        /// the category level given in nivel. The result is ordered by store, category id and date.
        /// The store and date arrive as bound parameters, and only the level picks which SQL text
        /// is used.
        /// </summary>
        public Task<List<PedidoCompraOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data)
        {
            try
            {
                List<PedidoCompraOutputDTO> pedidosCompras = new List<PedidoCompraOutputDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    string sql = string.Empty;

                    // Only levels 1, 2 and 3 have a query. The three texts differ in how many
                    // mercadologico columns the join matches and in the level the WHERE clause
                    // requires. Any other nivel leaves sql as the empty string.
                    switch (nivel)
                    {
                        case 1:
                            // Level 1 matches categories on mercadologico1 alone. The WHERE clause
                            // tests pedidoitem and mercadologico columns, so orders with no
                            // matching item or category row drop out despite the LEFT JOINs. The
                            // literal 0 fills the id column, so every DTO gets Id 0.
                            sql = $"SELECT 0 AS id, pedido.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, pedido.datacompra AS data, sum(pedidoitem.valortotal) AS valorcompra " +
                                  $"FROM pedido " +
                                  $"LEFT JOIN pedidoitem ON pedidoitem.id_pedido = pedido.id " +
                                  $"LEFT JOIN produto ON produto.id = pedidoitem.id_produto " +
                                  $"LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 " +
                                  $"WHERE pedido.id_loja = @id_loja AND pedido.datacompra = @data AND pedido.id_situacaopedido = 2 AND pedido.id_tipoatendidopedido = 0 AND pedidoitem.id_tipopedido = 0 AND mercadologico.nivel = 1 " +
                                  $"GROUP BY pedido.id_loja, mercadologico.id, pedido.datacompra " +
                                  $"ORDER BY pedido.id_loja, mercadologico.id, pedido.datacompra";
                            break;
                        case 2:
                            // Level 2 also requires mercadologico2 to match, which narrows the
                            // join to second-level category rows.
                            sql = $"SELECT 0 AS id, pedido.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, pedido.datacompra AS data, sum(pedidoitem.valortotal) AS valorcompra " +
                                  $"FROM pedido " +
                                  $"LEFT JOIN pedidoitem ON pedidoitem.id_pedido = pedido.id " +
                                  $"LEFT JOIN produto ON produto.id = pedidoitem.id_produto " +
                                  $"LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 " +
                                  $"WHERE pedido.id_loja = @id_loja AND pedido.datacompra = @data AND pedido.id_situacaopedido = 2 AND pedido.id_tipoatendidopedido = 0 AND pedidoitem.id_tipopedido = 0 AND mercadologico.nivel = 2 " +
                                  $"GROUP BY pedido.id_loja, mercadologico.id, pedido.datacompra " +
                                  $"ORDER BY pedido.id_loja, mercadologico.id, pedido.datacompra";
                            break;
                        case 3:
                            // Level 3 adds mercadologico3 to the match.
                            sql = $"SELECT 0 AS id, pedido.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, pedido.datacompra AS data, sum(pedidoitem.valortotal) AS valorcompra " +
                                  $"FROM pedido " +
                                  $"LEFT JOIN pedidoitem ON pedidoitem.id_pedido = pedido.id " +
                                  $"LEFT JOIN produto ON produto.id = pedidoitem.id_produto " +
                                  $"LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3 " +
                                  $"WHERE pedido.id_loja = @id_loja AND pedido.datacompra = @data AND pedido.id_situacaopedido = 2 AND pedido.id_tipoatendidopedido = 0 AND pedidoitem.id_tipopedido = 0 AND mercadologico.nivel = 3 " +
                                  $"GROUP BY pedido.id_loja, mercadologico.id, pedido.datacompra " +
                                  $"ORDER BY pedido.id_loja, mercadologico.id, pedido.datacompra";
                            break;
                    }

                    using (var command = new NpgsqlCommand(sql, connection))
                    {
                        command.Parameters.AddWithValue("@id_loja", id_loja);
                        // Only the calendar day is sent, typed as a date. For example, 2024-03-05
                        // 14:30 becomes 2024-03-05, so it compares equal to pedido.datacompra
                        // regardless of the time of day.
                        command.Parameters.AddWithValue("@data", NpgsqlDbType.Date, data.Date);

                        using (var reader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                // Columns are read by position, so they must stay in the same
                                // order as the SELECT list: id, store, category id, level, date
                                // and summed value.
                                pedidosCompras.Add(new PedidoCompraOutputDTO
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Id_Mercadologico = reader.GetInt32(2),
                                    Nivel = reader.GetInt32(3),
                                    Data = reader.GetDateTime(4),
                                    ValorCompra = reader.GetDecimal(5)
                                });
                            }
                        }
                    }

                    // The list is fully built here. An empty result yields an empty list, not
                    // null.
                    return Task.FromResult(pedidosCompras);
                }
            }
            catch (Exception ex)
            {
                // Any failure from opening, the query or mapping reaches the caller as a plain
                // Exception that carries only the original message. The original exception type
                // and its inner exception are not kept.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Groups orders by supplier and fulfilment type, giving each group's summed value and
        /// order count. Only orders from the listed stores are included, with a purchase date
        /// between dataInicial and dataFinal, both inclusive.
        /// </summary>
        public Task<List<PedidoCompraTipoAtendidoDTO>> BuscarPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<PedidoCompraTipoAtendidoDTO> pedidosCompras = new List<PedidoCompraTipoAtendidoDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // The query also keeps only orders whose dataentrega is before the database
                    // server's CURRENT_DATE and whose id_situacaopedido is 2. For example, a
                    // supplier with two orders of type 0 worth 100 and 50 yields one row:
                    // valorpedido 150, quantidade 2.
                    var sql = $"SELECT p.id_fornecedor, SUM(valortotal) AS valorpedido, p.id_tipoatendidopedido, COUNT(p.id_tipoatendidopedido) AS quantidade FROM public.pedido p WHERE p.id_loja = ANY(@lojasId) AND p.datacompra BETWEEN @dataInicial AND @dataFinal AND p.dataentrega < CURRENT_DATE AND p.id_situacaopedido = 2 GROUP BY p.id_fornecedor, p.id_tipoatendidopedido ORDER BY p.id_fornecedor, p.id_tipoatendidopedido";

                    using (var command = new NpgsqlCommand(sql, connection))
                    {
                        // The whole list is bound as one integer array, so any number of stores
                        // uses a single placeholder. An empty list matches no rows through ANY.
                        command.Parameters.AddWithValue("@lojasId", NpgsqlDbType.Array | NpgsqlDbType.Integer, lojasId.ToArray());
                        // Both bounds are cut to their date part so that BETWEEN compares whole
                        // days.
                        command.Parameters.AddWithValue("@dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        command.Parameters.AddWithValue("@dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (var reader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                pedidosCompras.Add(new PedidoCompraTipoAtendidoDTO
                                {
                                    Id_Fornecedor = reader.GetInt32(0),
                                    ValorPedido = reader.GetDecimal(1),
                                    Id_TipoAtendidoPedido = reader.GetInt32(2),
                                    Quantidade = reader.GetInt32(3)
                                });
                            }
                        }
                    }

                    // The task is already completed. With no matching orders the list is empty.
                    return Task.FromResult(pedidosCompras);
                }
            }
            catch (Exception ex)
            {
                // Errors are rethrown the same way as in the level query, keeping only the
                // message.
                throw new Exception(ex.Message);
            }
        }
    }
}

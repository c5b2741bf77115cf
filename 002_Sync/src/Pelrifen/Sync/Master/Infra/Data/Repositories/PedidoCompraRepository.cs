/*
 * Reads purchase-order totals from PostgreSQL in two forms: per-category sums for one store on one
 * purchase date, or per-supplier summaries across several stores over a date range. Each call
 * opens its own connection from AppConnection.ConnectionString, runs one parameterized query and
 * maps each row by column position into a DTO. No state is kept between calls. The work runs
 * synchronously and is returned as an already completed Task, and a failure is rethrown as a plain
 * Exception holding only the original message.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;
using NpgsqlTypes;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    public class PedidoCompraRepository : RepositoryBase, IPedidoCompraRepository
    {
        /// <summary>
        /// Sums pedidoitem.valortotal per store, category (mercadologico) and purchase date for one
        /// store's orders on one day, at the category depth given by nivel. Only orders with
        /// id_situacaopedido 2 and items with id_tipopedido 0 are counted.
        /// </summary>
        public Task<List<PedidoCompraOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data)
        {
            try
            {
                var pedidosCompras = new List<PedidoCompraOutputDTO>();

                using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
                conexao.Open();

                string sql = string.Empty;

                // nivel sets how many category columns the join compares, so each product is
                // matched to the mercadologico row at that depth. Only 1, 2 and 3 assign a query;
                // any other value leaves sql with no query text.
                switch (nivel)
                {
                    // Level 1 matches on mercadologico1 alone, so with mercadologico.nivel = 1 a
                    // product whose mercadologico1 is 5 is summed under the level-1 row for 5,
                    // whatever its lower codes are. The WHERE tests on mercadologico and
                    // pedidoitem also drop order rows that the left joins could not match.
                    case 1:
                        sql = """
                        SELECT 0 AS id, pedido.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, pedido.datacompra
                        AS data, sum(pedidoitem.valortotal) AS valorcompra
                        FROM pedido
                        LEFT JOIN pedidoitem ON pedidoitem.id_pedido = pedido.id
                        LEFT JOIN produto ON produto.id = pedidoitem.id_produto
                        LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 
                        WHERE pedido.id_loja = @id_loja AND pedido.datacompra = @data 
                        AND pedido.id_situacaopedido = 2 AND mercadologico.nivel = 1 AND pedidoitem.id_tipopedido = 0
                        GROUP BY pedido.id_loja, mercadologico.id, pedido.datacompra 
                        ORDER BY pedido.id_loja, mercadologico.id, pedido.datacompra
                        """;
                        break;
                    // Level 2 also compares mercadologico2, so a product with codes 5 and 3 is
                    // summed under the level-2 row for (5, 3) and not under other branches of 5.
                    case 2:
                        sql = """
                        SELECT 0 AS id, pedido.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, pedido.datacompra 
                        AS data, sum(pedidoitem.valortotal) AS valorcompra
                        FROM pedido
                        LEFT JOIN pedidoitem ON pedidoitem.id_pedido = pedido.id
                        LEFT JOIN produto ON produto.id = pedidoitem.id_produto
                        LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2
                        WHERE pedido.id_loja = @id_loja AND pedido.datacompra = @data
                        AND pedido.id_situacaopedido = 2 AND mercadologico.nivel = 2 AND pedidoitem.id_tipopedido = 0
                        GROUP BY pedido.id_loja, mercadologico.id, pedido.datacompra 
                        ORDER BY pedido.id_loja, mercadologico.id, pedido.datacompra
                        """;
                        break;
                    // Level 3 adds mercadologico3 to the match, which splits the totals one
                    // category depth below level 2.
                    case 3:
                        sql = """
                        SELECT 0 AS id, pedido.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, pedido.datacompra 
                        AS data, sum(pedidoitem.valortotal) AS valorcompra
                        FROM pedido
                        LEFT JOIN pedidoitem ON pedidoitem.id_pedido = pedido.id
                        LEFT JOIN produto ON produto.id = pedidoitem.id_produto
                        LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3
                        WHERE pedido.id_loja = @id_loja AND pedido.datacompra = @data
                        AND pedido.id_situacaopedido = 2 AND mercadologico.nivel = 3 AND pedidoitem.id_tipopedido = 0
                        GROUP BY pedido.id_loja, mercadologico.id, pedido.datacompra 
                        ORDER BY pedido.id_loja, mercadologico.id, pedido.datacompra
                        """;
                        break;
                }
            
                using var comando = new NpgsqlCommand(sql, conexao);
                comando.Parameters.AddWithValue("@id_loja", id_loja);
                // Binding data.Date as a Date drops the time of day, so any time on the same day
                // gives the same result.
                comando.Parameters.AddWithValue("@data", NpgsqlDbType.Date, data.Date);
                using var reader = comando.ExecuteReader();
                
                while (reader.Read())
                {
                    // Columns are read by position, so this mapping must follow the SELECT order.
                    // Id is always 0 because every query selects the constant 0 for it.
                    pedidosCompras.Add(new PedidoCompraOutputDTO
                    {
                        Id = reader.GetInt32(0),
                        Id_Loja = reader.GetInt32(1),
                        Id_Mercadologico = reader.GetInt32(2),
                        Nivel = reader.GetInt32(3),
                        Data = reader.GetDateTime(4),
                        ValorCompra = reader.GetDecimal(5),
                    });
                }
                return Task.FromResult(pedidosCompras);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Groups orders from several stores by supplier and by id_tipoatendidopedido, returning
        /// the summed valortotal and the order count for each group, sorted by supplier and then by
        /// that type. An order is included only if it has id_situacaopedido 2, a purchase date
        /// inside the inclusive range, and a delivery date before the database's current date.
        /// </summary>
        public Task<List<PedidoCompraTipoAtendidoDTO>> BuscarPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var pedidosTipoAtendidos = new List<PedidoCompraTipoAtendidoDTO>();

                using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
                conexao.Open();
                
                string sql = """
                             SELECT p.id_fornecedor, SUM(valortotal) AS valorpedido, p.id_tipoatendidopedido,
                             COUNT(p.id_tipoatendidopedido) AS quantidade 
                             FROM public.pedido p 
                             WHERE p.id_loja = ANY(@lojasId) 
                             AND p.datacompra BETWEEN @dataInicial AND @dataFinal 
                             AND p.dataentrega < CURRENT_DATE
                             AND p.id_situacaopedido = 2 
                             GROUP BY p.id_fornecedor, p.id_tipoatendidopedido 
                             ORDER BY p.id_fornecedor, p.id_tipoatendidopedido
                             """;
                
                using var comando = new NpgsqlCommand(sql, conexao);
                // The store ids are sent as an array so the query can test membership with =
                // ANY(@lojasId). An empty list matches no order and gives an empty result.
                comando.Parameters.AddWithValue("@lojasId", lojasId.ToArray());
                // Both bounds are cut to their date, and BETWEEN includes both ends, so a range
                // from the 1st to the 7th covers seven full purchase days.
                comando.Parameters.AddWithValue("@dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                comando.Parameters.AddWithValue("@dataFinal", NpgsqlDbType.Date, dataFinal.Date);
                using var reader = comando.ExecuteReader();
                
                while (reader.Read())
                {
                    pedidosTipoAtendidos.Add(new PedidoCompraTipoAtendidoDTO
                    {
                        Id_Fornecedor = reader.GetInt32(0),
                        ValorPedido = reader.GetDecimal(1),
                        Id_TipoAtendidoPedido = reader.GetInt32(2),
                        Quantidade = reader.GetInt32(3)
                    });
                }
                return Task.FromResult(pedidosTipoAtendidos);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}

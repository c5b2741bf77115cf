/*
 * Reads point-of-sale sales from PostgreSQL through Npgsql and shapes them into report DTOs:
 * per-day totals, coupon counts per store, day, product category or product, hourly and
 * per-category sales for one day, payment-method totals, and products sold alongside offer items.
 * Every method opens its own connection from AppConnection.ConnectionString, runs one
 * parameterized query, reads the rows into DTOs and disposes everything before returning. No state
 * is shared between calls, so they can be made in any order. The work runs synchronously, and the
 * returned Task is already completed. Dates are sent as DateOnly or typed Date parameters, so the
 * time of day is dropped and BETWEEN ranges include both end days.
 */
using System.Collections.ObjectModel;
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.Master.Infra.Data.Repositories;

/// <summary>
/// Holds no fields; the only shared input is the static connection string. The nivel switches
/// choose among fixed SQL texts that differ only in how many of the product's category codes must
/// match.
/// </summary>
public class VendaPdvRepository : RepositoryBase, IVendaPdvRepository
{
    /// <summary>
    /// Builds one row per sale day for a single store in the inclusive date range. Each row holds
    /// gross sales (item total plus both surcharges), the cancelled value and the discounts, plus
    /// the store's corporate name looked up through its supplier row. Example: an item with
    /// valortotal 10, valoracrescimo 1 and valoracrescimocupom 0.5 adds 11.5 to vendabruta for its
    /// day. Days with no items produce no row, because sales are inner-joined to items.
    /// </summary>
    public Task<List<DemonstrativoGerencialVendaPdvOutputDTO>> BuscarGerencialPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var lista = new List<DemonstrativoGerencialVendaPdvOutputDTO>();
            // A new connection is opened on each call, and the using block disposes it even when
            // an exception is thrown.
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();
                // The CTE resolves the store's razaosocial once. The scalar subquery repeats it on
                // every day row and yields NULL when the store or its supplier is missing. Both
                // the sale date and the item date must fall in the range, so an item dated outside
                // the range is left out even when its sale is inside it.
                using (var command = new NpgsqlCommand("WITH loja AS (SELECT f.razaosocial FROM loja l INNER JOIN fornecedor f ON f.id = l.id_fornecedor WHERE l.id = @id_loja) SELECT (SELECT razaosocial from loja) AS razaosocial, venda.data, COALESCE(SUM(item.valortotal + item.valoracrescimo + item.valoracrescimocupom), 0) AS vendabruta, COALESCE(SUM(item.valorcancelado), 0) AS vendacancelada, SUM(item.valordesconto) + SUM(item.valordescontocupom) AS valordesconto FROM pdv.venda AS venda INNER JOIN pdv.vendaitem AS item ON item.id_venda = venda.id WHERE venda.id_loja = @id_loja AND venda.data BETWEEN @dataInicial AND @dataFinal AND item.data BETWEEN @dataInicial AND @dataFinal GROUP BY venda.data", connection))
                {
                    command.Parameters.AddWithValue("id_loja", id_loja);
                    // DateOnly.FromDateTime keeps only the calendar day, so a bound that carries a
                    // late time of day still covers that whole day.
                    command.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                    command.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        // The loop makes one DTO per grouped day. Rows come back in no defined
                        // order, since the query has no ORDER BY.
                        while (reader.Read())
                        {
                            // Id is fixed at 0 because each row sums many sales rather than
                            // mirroring one stored record. Id_Loja echoes the argument, since the
                            // query does not select it. Ordinal 0 is razaosocial, which is checked
                            // for NULL before the cast; the decimal columns are cast directly.
                            var dto = new DemonstrativoGerencialVendaPdvOutputDTO
                            {
                                Id = 0,
                                Id_Loja = id_loja,
                                RazaoSocial = reader.IsDBNull(0) ? null : (string)reader["razaosocial"],
                                DataEmissao = (DateTime)reader["data"],
                                VendaBruta = (decimal)reader["vendabruta"],
                                VendaCancelada = (decimal)reader["vendacancelada"],
                                ValorDesconto = (decimal)reader["valordesconto"],
                            };
                            lista.Add(dto);
                        }
                    }
                }
                // The list is fully built before the connection is disposed. An empty list means
                // no item rows matched.
                return Task.FromResult(lista);
            }
        }
        catch (Exception e)
        {
            // Any failure, from opening the connection to a bad cast, reaches the caller as a base
            // Exception that carries only the original message. Each try block in this class wraps
            // errors the same way.
            throw new Exception(e.Message);
        }
    }
    
    /// <summary>
    /// Counts the store's non-cancelled sales on one day. The query groups by store and day, so the
    /// list holds one item when sales exist and is empty otherwise.
    /// </summary>
    public Task<List<VendaPdvCupomOutputDTO>> BuscarCupomPor(int id_loja, DateTime data)
    {
        try
        {
            var lista = new List<VendaPdvCupomOutputDTO>();
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();
                // COUNT(v.id) without DISTINCT is enough here because pdv.venda is not joined to
                // anything, so each sale adds exactly one row. The ::int cast lets the value be
                // unboxed straight to int.
                using (var command = new NpgsqlCommand("SELECT v.id_loja, v.data, COUNT(v.id)::int AS quantidadecupom FROM pdv.venda v WHERE v.id_loja = @id_loja AND v.data = @data AND v.cancelado = false GROUP BY v.id_loja, v.data", connection))
                {
                    command.Parameters.AddWithValue("id_loja", id_loja);
                    command.Parameters.AddWithValue("data", DateOnly.FromDateTime(data));
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var dto = new VendaPdvCupomOutputDTO
                            {
                                Id = 0,
                                Id_Loja = (int)reader["id_loja"],
                                Data = (DateTime)reader["data"],
                                QuantidadeCupom = (int)reader["quantidadecupom"]
                            };
                            lista.Add(dto);
                        }
                    }
                }
                return Task.FromResult(lista);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
    
    /// <summary>
    /// Gives the same count as the single-day overload, but across an inclusive range. It returns
    /// one item per day that had at least one non-cancelled sale; days without sales are absent
    /// rather than zero.
    /// </summary>
    public Task<List<VendaPdvCupomOutputDTO>> BuscarCupomPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var lista = new List<VendaPdvCupomOutputDTO>();
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();
                // BETWEEN on the two DateOnly values includes both end days. A range whose
                // dataInicial falls after dataFinal matches nothing.
                using (var command = new NpgsqlCommand("SELECT v.id_loja, v.data, COUNT(DISTINCT v.id)::int AS quantidadecupom FROM pdv.venda v WHERE v.id_loja = @id_loja AND v.data BETWEEN @dataInicial AND @dataFinal AND v.cancelado = false GROUP BY v.id_loja, v.data", connection))
                {
                    command.Parameters.AddWithValue("id_loja", id_loja);
                    command.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                    command.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var dto = new VendaPdvCupomOutputDTO
                            {
                                Id = 0,
                                Id_Loja = (int)reader["id_loja"],
                                Data = (DateTime)reader["data"],
                                QuantidadeCupom = (int)reader["quantidadecupom"]
                            };
                            lista.Add(dto);
                        }
                    }
                }
                return Task.FromResult(lista);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
    
    /// <summary>
    /// Counts coupons per product category of level nivel (1 to 3) for one store and day. A
    /// category row matches a product when its first nivel codes equal the product's codes. The
    /// m.nivel filter keeps only rows of that level, so each product maps to its category at that
    /// depth.
    /// </summary>
    public Task<List<VendaPdvCupomMercadologicoOutputDTO>> BuscarCupomMercadologicoPor(int id_loja, int nivel, DateTime data)
    {
        try
        {
            var lista = new List<VendaPdvCupomMercadologicoOutputDTO>();
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();
                var query = string.Empty;
                // Each case adds one more code equality to the category join. The inner query
                // collapses to one row per coupon and category, so the outer COUNT(DISTINCT)
                // counts coupons. A sale holding three items of one category counts 1 for it,
                // while a sale with items from two categories counts 1 in each.
                switch (nivel)
                {
                    case 1:
                        // The joins are LEFT, but the m.nivel test in WHERE discards rows where no
                        // category matched. Sales whose items have no matching category therefore
                        // add nothing to any count.
                        query = "SELECT x.id_loja, x.id_mercadologico, x.nivel, x.data, COUNT(DISTINCT(x.id)) AS quantidadecupom FROM(SELECT v.id_loja, m.id AS id_mercadologico, m.nivel, v.data, v.id FROM pdv.venda v LEFT JOIN pdv.vendaitem i ON i.id_venda = v.id AND i.data = v.data LEFT JOIN produto p ON p.id = i.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 WHERE v.id_loja = @id_loja AND v.data = @data AND v.cancelado = false AND m.nivel = 1 GROUP BY v.id_loja, m.id, v.data, v.id, m.nivel) AS x GROUP BY x.id_loja, x.id_mercadologico, x.data, x.nivel";
                        break;
                    case 2:
                        query = "SELECT x.id_loja, x.id_mercadologico, x.nivel, x.data, COUNT(DISTINCT(x.id)) AS quantidadecupom FROM(SELECT v.id_loja, m.id AS id_mercadologico, m.nivel, v.data, v.id FROM pdv.venda v LEFT JOIN pdv.vendaitem i ON i.id_venda = v.id AND i.data = v.data LEFT JOIN produto p ON p.id = i.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 WHERE v.id_loja = @id_loja AND v.data = @data AND v.cancelado = false AND m.nivel = 2 GROUP BY v.id_loja, m.id, v.data, v.id, m.nivel) AS x GROUP BY x.id_loja, x.id_mercadologico, x.data, x.nivel";
                        break;
                    case 3:
                        query = "SELECT x.id_loja, x.id_mercadologico, x.nivel, x.data, COUNT(DISTINCT(x.id)) AS quantidadecupom FROM(SELECT v.id_loja, m.id AS id_mercadologico, m.nivel, v.data, v.id FROM pdv.venda v LEFT JOIN pdv.vendaitem i ON i.id_venda = v.id AND i.data = v.data LEFT JOIN produto p ON p.id = i.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 WHERE v.id_loja = @id_loja AND v.data = @data AND v.cancelado = false AND m.nivel = 3 GROUP BY v.id_loja, m.id, v.data, v.id, m.nivel) AS x GROUP BY x.id_loja, x.id_mercadologico, x.data, x.nivel";
                        break;
                }
                using (var command = new NpgsqlCommand(query, connection))
                {
                    command.Parameters.AddWithValue("id_loja", id_loja);
                    command.Parameters.AddWithValue("data", DateOnly.FromDateTime(data));
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // QuantidadeCupom is read by ordinal 4, which is the quantidadecupom
                            // column after id_loja, id_mercadologico, nivel and data.
                            var dto = new VendaPdvCupomMercadologicoOutputDTO
                            {
                                Id = 0,
                                Id_Loja = (int)reader["id_loja"],
                                Id_Mercadologico = (int)reader["id_mercadologico"],
                                Nivel = (int)reader["nivel"],
                                Data = (DateTime)reader["data"],
                                QuantidadeCupom = reader.GetInt32(4)
                            };
                            lista.Add(dto);
                        }
                    }
                }
                return Task.FromResult(lista);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
    
    /// <summary>
    /// Gives per-store, per-hour sales for one day. It is limited to the stores in id_lojas and to
    /// the category ids in mercadologicosId at level nivel (1 to 3). Rows are grouped by store and
    /// by the hour of horatermino, so hour 14 covers sales ending from 14:00 up to just before
    /// 15:00.
    /// </summary>
    public Task<List<VendaPdvHojeLojaOutputDTO>> BuscarHojeLojaPor(List<int> id_lojas, List<int> mercadologicosId, int nivel, DateTime data)
    {
        try
        {
            var lista = new List<VendaPdvHojeLojaOutputDTO>();
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();
                var commandText = string.Empty;
                // As in the other level switches, the three texts differ only in how many product
                // codes the category join compares. The selected columns are identical, so the one
                // mapping below reads all three.
                switch (nivel)
                {
                    case 1:
                        // vendaliquida is computed per item as (valortotal + valoracrescimocupom)
                        // - valorcancelado - (valordesconto + valordescontocupom); for example, 20
                        // + 1 - 0 - (2 + 1) gives 18. vendaoferta sums the same value only for
                        // items flagged oferta. COUNT(i.quantidade) counts item lines with a
                        // non-null quantity, not units, so lines of quantity 3 and 2 count as 2.
                        // The cost column multiplies the store's custocomimposto by quantity, sets
                        // cancelled items to zero, rounds to 4 places and falls back to 0 when the
                        // sum is NULL.
                        commandText = "SELECT v.id_loja, extract(hour FROM horatermino)::integer AS hora, COUNT(DISTINCT(v.id)) AS quantidadecupom, COUNT(i.quantidade) AS quantidadeitem, SUM((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) AS vendaliquida, SUM(CASE WHEN i.oferta = True THEN ((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) ELSE 0 END) AS vendaoferta, COALESCE(ROUND(SUM(CASE WHEN i.cancelado OR v.cancelado THEN 0 ELSE c.custocomimposto * i.quantidade END), 4), 0) AS custocomimposto FROM pdv.venda v INNER JOIN pdv.vendaitem i ON i.id_venda = v.id AND i.data = @data INNER JOIN produto p ON p.id = i.id_produto INNER JOIN produtocomplemento c ON c.id_produto = p.id AND c.id_loja = v.id_loja INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 WHERE v.id_loja = ANY(@id_lojas) AND v.data = @data AND m.id = ANY(@mercadologicosId) AND v.cancelado = false AND m.nivel = 1 GROUP BY v.id_loja, hora";
                        break;
                    case 2:
                        commandText = "SELECT v.id_loja, extract(hour FROM horatermino)::integer AS hora, COUNT(DISTINCT(v.id)) AS quantidadecupom, COUNT(i.quantidade) AS quantidadeitem, SUM((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) AS vendaliquida, SUM(CASE WHEN i.oferta = True THEN ((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) ELSE 0 END) AS vendaoferta, COALESCE(ROUND(SUM(CASE WHEN i.cancelado OR v.cancelado THEN 0 ELSE c.custocomimposto * i.quantidade END), 4), 0) AS custocomimposto FROM pdv.venda v INNER JOIN pdv.vendaitem i ON i.id_venda = v.id AND i.data = @data INNER JOIN produto p ON p.id = i.id_produto INNER JOIN produtocomplemento c ON c.id_produto = p.id AND c.id_loja = v.id_loja INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 WHERE v.id_loja = ANY(@id_lojas) AND v.data = @data AND m.id = ANY(@mercadologicosId) AND v.cancelado = false AND m.nivel = 2 GROUP BY v.id_loja, hora";
                        break;
                    case 3:
                        // All joins here are inner. Items whose product has no produtocomplemento
                        // row for the sale's store, or no matching category, are excluded from
                        // every column.
                        commandText = "SELECT v.id_loja, extract(hour FROM horatermino)::integer AS hora, COUNT(DISTINCT(v.id)) AS quantidadecupom, COUNT(i.quantidade) AS quantidadeitem, SUM((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) AS vendaliquida, SUM(CASE WHEN i.oferta = True THEN ((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) ELSE 0 END) AS vendaoferta, COALESCE(ROUND(SUM(CASE WHEN i.cancelado OR v.cancelado THEN 0 ELSE c.custocomimposto * i.quantidade END), 4), 0) AS custocomimposto FROM pdv.venda v INNER JOIN pdv.vendaitem i ON i.id_venda = v.id AND i.data = @data INNER JOIN produto p ON p.id = i.id_produto INNER JOIN produtocomplemento c ON c.id_produto = p.id AND c.id_loja = v.id_loja INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 WHERE v.id_loja = ANY(@id_lojas) AND v.data = @data AND m.id = ANY(@mercadologicosId) AND v.cancelado = false AND m.nivel = 3 GROUP BY v.id_loja, hora";
                        break;
                }
                using (var command = new NpgsqlCommand(commandText, connection))
                {
                    // The List<int> arguments are sent as PostgreSQL integer arrays for the
                    // ANY(...) tests. An empty list matches no rows.
                    command.Parameters.AddWithValue("id_lojas", id_lojas);
                    command.Parameters.AddWithValue("mercadologicosId", mercadologicosId);
                    command.Parameters.AddWithValue("data", DateOnly.FromDateTime(data));
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Columns 2 and 3 are read by ordinal with GetInt32 for the two
                            // counts. Hora comes from the ::integer cast of the extracted hour.
                            var dto = new VendaPdvHojeLojaOutputDTO
                            {
                                Id_Loja = (int)reader["id_loja"],
                                Hora = (int)reader["hora"],
                                QuantidadeCupom = reader.GetInt32(2),
                                QuantidadeItem = reader.GetInt32(3),
                                VendaLiquida = (decimal)reader["vendaliquida"],
                                VendaComOferta = (decimal)reader["vendaoferta"],
                                CustoComImposto = (decimal)reader["custocomimposto"],
                            };
                            lista.Add(dto);
                        }
                    }
                }
                return Task.FromResult(lista);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
    
    /// <summary>
    /// Returns net sales and offer sales for one day, per store and category. It is limited to the
    /// given stores and category ids at level nivel (1 to 3), and the rows are ordered by category
    /// id.
    /// </summary>
    public Task<List<VendaPdvHojeMercadologicoOutputDTO>> BuscarHojeMercadologicoPor(List<int> id_lojas, List<int> mercadologicosId, int nivel, DateTime data)
    {
        try
        {
            var lista = new List<VendaPdvHojeMercadologicoOutputDTO>();
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();
                var commandText = string.Empty;
                switch (nivel)
                {
                    case 1:
                        // The LEFT joins behave as inner joins for categories, because m.id and
                        // m.nivel are tested in WHERE. Only items whose product maps to a listed
                        // category are summed. Each store and category pair yields one row; the
                        // same category in two stores gives two rows, which sit next to each other
                        // because of ORDER BY m.id.
                        commandText = "SELECT v.id_loja, m.id, m.descricao, m.nivel, SUM((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) AS vendaliquida, SUM(CASE WHEN i.oferta = True THEN (i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom) ELSE 0 END) AS vendaoferta FROM pdv.venda v LEFT JOIN pdv.vendaitem i ON i.id_venda = v.id AND i.data = @data LEFT JOIN produto p ON p.id = i.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 WHERE v.id_loja = ANY(@id_lojas) AND v.data = @data AND m.id = ANY(@mercadologicosId) AND m.nivel = 1 GROUP BY v.id_loja, v.data, m.id, m.nivel ORDER BY m.id";
                        break;
                    case 2:
                        commandText = "SELECT v.id_loja, m.id, m.descricao, m.nivel, SUM((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) AS vendaliquida, SUM(CASE WHEN i.oferta = True THEN (i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom) ELSE 0 END) AS vendaoferta FROM pdv.venda v LEFT JOIN pdv.vendaitem i ON i.id_venda = v.id AND i.data = @data LEFT JOIN produto p ON p.id = i.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 WHERE v.id_loja = ANY(@id_lojas) AND v.data = @data AND m.id = ANY(@mercadologicosId) AND m.nivel = 2 GROUP BY v.id_loja, v.data, m.id, m.nivel ORDER BY m.id";
                        break;
                    case 3:
                        commandText = "SELECT v.id_loja, m.id, m.descricao, m.nivel, SUM((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) AS vendaliquida, SUM(CASE WHEN i.oferta = True THEN (i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom) ELSE 0 END) AS vendaoferta FROM pdv.venda v LEFT JOIN pdv.vendaitem i ON i.id_venda = v.id AND i.data = @data LEFT JOIN produto p ON p.id = i.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 WHERE v.id_loja = ANY(@id_lojas) AND v.data = @data AND m.id = ANY(@mercadologicosId) AND m.nivel = 3 GROUP BY v.id_loja, v.data, m.id, m.nivel ORDER BY m.id";
                        break;
                }
                using (var command = new NpgsqlCommand(commandText, connection))
                {
                    command.Parameters.AddWithValue("id_lojas", id_lojas);
                    command.Parameters.AddWithValue("mercadologicosId", mercadologicosId);
                    command.Parameters.AddWithValue("data", DateOnly.FromDateTime(data));
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Id_Mercadologico reads the column selected simply as id, and
                            // Mercadologico takes the category description.
                            var dto = new VendaPdvHojeMercadologicoOutputDTO
                            {
                                Id_Loja = (int)reader["id_loja"],
                                Id_Mercadologico = (int)reader["id"],
                                Mercadologico = (string)reader["descricao"],
                                Nivel = (int)reader["nivel"],
                                VendaLiquida = (decimal)reader["vendaliquida"],
                                VendaComOferta = (decimal)reader["vendaoferta"],
                            };
                            lista.Add(dto);
                        }
                    }
                }
                return Task.FromResult(lista);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
    
    /// <summary>
    /// Totals the amount received per payment method across the given stores for one day, after
    /// subtracting change. For example, a payment of 50 with troco 7.5 adds 42.5. Only
    /// non-cancelled sales count, and methods come back from the largest total down.
    /// </summary>
    public Task<List<VendaPdvHojeFinalizadoraOutputDTO>> BuscarHojeFinalizadoraPor(List<int> id_lojas, DateTime data)
    {
        try
        {
            var lista = new List<VendaPdvHojeFinalizadoraOutputDTO>();
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();
                // Grouping is by finalizadora id as well as description, so two methods that share
                // a description stay separate rows. The WHERE tests on v make the LEFT join to
                // venda act as an inner one, so payments whose sale row is missing are dropped.
                using (var command = new NpgsqlCommand("SELECT f.descricao, SUM(e.valor - e.troco) AS valor FROM pdv.vendafinalizadora e LEFT JOIN pdv.venda v ON v.id = e.id_venda LEFT JOIN pdv.finalizadora f ON f.id = e.id_finalizadora WHERE v.id_loja = ANY(@id_lojas) AND v.data = @data AND v.cancelado = false GROUP BY f.id, f.descricao ORDER BY valor desc", connection))
                {
                    command.Parameters.AddWithValue("id_lojas", id_lojas);
                    command.Parameters.AddWithValue("data", DateOnly.FromDateTime(data));
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var dto = new VendaPdvHojeFinalizadoraOutputDTO
                            {
                                Descricao = (string)reader["descricao"],
                                Valor = (decimal)reader["valor"]
                            };
                            lista.Add(dto);
                        }
                    }
                }
                return Task.FromResult(lista);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Counts distinct non-cancelled sales for one store over an inclusive date range. Grouping by
    /// the single store id yields at most one element. When no sale matched, the collection is
    /// empty rather than holding an element with zero.
    /// </summary>
    public Task<Collection<VendaCupomDTO>> BuscarQuantidadeCupomLojaPor(int lojaId, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var collection = new Collection<VendaCupomDTO>();
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand("SELECT v.id_loja, COUNT(DISTINCT(v.id)) AS quantidadecupom FROM pdv.venda v WHERE v.id_loja = @lojaId AND v.data BETWEEN @dataInicial AND @dataFinal AND v.cancelado = false GROUP BY v.id_loja", connection))
                {
                    command.Parameters.AddWithValue("lojaId", lojaId);
                    command.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                    command.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // QuantidadeCupom is read by ordinal 1, the count column. ProdutoId is
                            // left at its default.
                            var dto = new VendaCupomDTO
                            {
                                Id_Loja = (int)reader["id_loja"],
                                QuantidadeCupom = reader.GetInt32(1)
                            };
                            collection.Add(dto);
                        }
                    }
                }
                return Task.FromResult(collection);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
    
    /// <summary>
    /// Counts the distinct non-cancelled sales of one store in the range that contain at least one
    /// item whose product belongs to the given category path. nivel sets how many of the
    /// mercadologico arguments are compared, from 1 to 5. With the default 0, or any other value,
    /// no category condition is added, and the count covers every sale that has at least one item
    /// with a product row.
    /// </summary>
    public Task<VendaCupomDTO> BuscarQuantidadeCupomTotalPor(int lojaId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
    {
        try
        {
            var cupom = new VendaCupomDTO();
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();
                // Joining to items and products is needed for the category filters. COUNT(DISTINCT
                // v.id) keeps a sale with several matching items from being counted more than
                // once.
                var commandText = "SELECT COUNT(DISTINCT(v.id)) AS quantidadecupom FROM pdv.venda v INNER JOIN pdv.vendaitem i ON i.id_venda = v.id INNER JOIN produto p ON p.id = i.id_produto " +
                                  " WHERE v.id_loja = @lojaId AND v.data BETWEEN @dataInicial AND @dataFinal AND v.cancelado = false";
                
                var query = string.Empty;
                
                // Each level adds the next code. For example, nivel 3 with codes 4, 2 and 7 keeps
                // only items whose product has mercadologico1 = 4, mercadologico2 = 2 and
                // mercadologico3 = 7.
                switch (nivel)
                {
                    case 1:
                        query = "AND p.mercadologico1 = @mercadologico1";
                        break;
                    case 2:
                        query = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                        break;
                    case 3:
                        query = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                        break;
                    case 4:
                        query = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                        break;
                    case 5:
                        query = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                        break;
                }
                
                // The filter is appended after a space, and its leading AND continues the WHERE
                // clause of the base text.
                using (var command = new NpgsqlCommand($"{commandText} {query}", connection))
                {
                    command.Parameters.AddWithValue("lojaId", lojaId);
                    command.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                    command.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));
                    // All five code parameters are bound whatever the level, with DBNull standing
                    // in for a null argument. Codes beyond the chosen nivel are not referenced by
                    // the SQL. A null code at a level that is used compares as SQL NULL, which
                    // matches no product, so the count is 0.
                    command.Parameters.AddWithValue("mercadologico1", (object?)mercadologico1 ?? DBNull.Value);
                    command.Parameters.AddWithValue("mercadologico2", (object?)mercadologico2 ?? DBNull.Value);
                    command.Parameters.AddWithValue("mercadologico3", (object?)mercadologico3 ?? DBNull.Value);
                    command.Parameters.AddWithValue("mercadologico4", (object?)mercadologico4 ?? DBNull.Value);
                    command.Parameters.AddWithValue("mercadologico5", (object?)mercadologico5 ?? DBNull.Value);
                    // The query has no GROUP BY, so it returns exactly one row, and COUNT gives 0
                    // when nothing matches. The loop stores that single value.
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            cupom.QuantidadeCupom = reader.GetInt32(0);
                        }
                    }
                }
                // Only QuantidadeCupom is set; Id_Loja and ProdutoId keep their defaults.
                return Task.FromResult(cupom);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Works like the total count, but it requires mercadologico1, joins items on the sale's own
    /// date and excludes cancelled item lines instead of cancelled sales. A sale therefore counts
    /// when at least one of its uncancelled items matches the category path. With nivel 0,
    /// mercadologico1 is bound but no category condition is applied. Grouping by the single store
    /// gives at most one element.
    /// </summary>
    public Task<Collection<VendaCupomDTO>> BuscarQuantidadeCupomMercadologicoPor(int lojaId, DateTime dataInicial, DateTime dataFinal, int mercadologico1, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
    {
        try
        {
            var collection = new Collection<VendaCupomDTO>();
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();
                // The join condition i.data = v.data keeps only item rows dated the same as their
                // sale.
                var commandText = "SELECT v.id_loja, COUNT(DISTINCT(v.id)) AS quantidadecupom FROM pdv.venda v INNER JOIN pdv.vendaitem i ON i.id_venda = v.id AND i.data = v.data INNER JOIN produto p ON p.id = i.id_produto WHERE v.id_loja = @lojaId AND v.data BETWEEN @dataInicial AND @dataFinal AND i.cancelado = false";
                var query = string.Empty;
                switch (nivel)
                {
                    case 1:
                        query = "AND p.mercadologico1 = @mercadologico1";
                        break;
                    case 2:
                        query = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                        break;
                    case 3:
                        query = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                        break;
                    case 4:
                        query = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                        break;
                    case 5:
                        query = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                        break;
                }
                // GROUP BY is appended after the optional filter, so the filter stays inside
                // WHERE.
                using (var command = new NpgsqlCommand($"{commandText} {query} GROUP BY v.id_loja", connection))
                {
                    command.Parameters.AddWithValue("lojaId", lojaId);
                    command.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                    command.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));
                    // mercadologico1 is a plain int here, so it is always bound as a value. The
                    // other codes fall back to DBNull when null.
                    command.Parameters.AddWithValue("mercadologico1", mercadologico1);
                    command.Parameters.AddWithValue("mercadologico2", (object?)mercadologico2 ?? DBNull.Value);
                    command.Parameters.AddWithValue("mercadologico3", (object?)mercadologico3 ?? DBNull.Value);
                    command.Parameters.AddWithValue("mercadologico4", (object?)mercadologico4 ?? DBNull.Value);
                    command.Parameters.AddWithValue("mercadologico5", (object?)mercadologico5 ?? DBNull.Value);
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var dto = new VendaCupomDTO
                            {
                                Id_Loja = (int)reader["id_loja"],
                                QuantidadeCupom = reader.GetInt32(1),
                            };
                            collection.Add(dto);
                        }
                    }
                }
                return Task.FromResult(collection);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
    
    /// <summary>
    /// For each product sold by the store in the range, counts the distinct sales that contain it.
    /// It uses the same optional category filter and the same uncancelled-item rule as the category
    /// variant. For example, a product that appears on two lines of one sale and on one line of
    /// another gets a count of 2.
    /// </summary>
    public Task<Collection<VendaCupomDTO>> BuscarQuantidadeCupomProdutoPor(int lojaId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
    {
        try
        {
            var collection = new Collection<VendaCupomDTO>();
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();
                var commandText = "SELECT i.id_produto, COUNT(DISTINCT(v.id)) AS quantidadecupom FROM pdv.venda v INNER JOIN pdv.vendaitem i ON i.id_venda = v.id AND i.data = v.data INNER JOIN produto p ON p.id = i.id_produto WHERE v.id_loja = @lojaId AND v.data BETWEEN @dataInicial AND @dataFinal AND i.cancelado = false";
                var query = string.Empty;
                switch (nivel)
                {
                    case 1:
                        query = "AND p.mercadologico1 = @mercadologico1";
                        break;
                    case 2:
                        query = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                        break;
                    case 3:
                        query = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                        break;
                    case 4:
                        query = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                        break;
                    case 5:
                        query = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                        break;
                }
                using (var command = new NpgsqlCommand($"{commandText} {query} GROUP BY i.id_produto", connection))
                {
                    command.Parameters.AddWithValue("lojaId", lojaId);
                    command.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                    command.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));
                    command.Parameters.AddWithValue("mercadologico1", (object?)mercadologico1 ?? DBNull.Value);
                    command.Parameters.AddWithValue("mercadologico2", (object?)mercadologico2 ?? DBNull.Value);
                    command.Parameters.AddWithValue("mercadologico3", (object?)mercadologico3 ?? DBNull.Value);
                    command.Parameters.AddWithValue("mercadologico4", (object?)mercadologico4 ?? DBNull.Value);
                    command.Parameters.AddWithValue("mercadologico5", (object?)mercadologico5 ?? DBNull.Value);
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Grouping by i.id_produto gives one element per product, so ProdutoId
                            // is filled and Id_Loja is left at its default.
                            var dto = new VendaCupomDTO
                            {
                                ProdutoId = (int)reader["id_produto"],
                                QuantidadeCupom = reader.GetInt32(1),
                            };
                            collection.Add(dto);
                        }
                    }
                }
                return Task.FromResult(collection);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
    /// <summary>
    /// Finds the products most often sold together with id_produto when it was on offer. The
    /// subquery picks sales in the given stores and range that contain an uncancelled, offered line
    /// of id_produto. The outer query then aggregates every other product's lines in those sales
    /// and keeps the top rows.
    /// </summary>
    public Task<List<VendaPdvOfertaCupomDTO>> BuscarProdutoCupomPor(List<int> id_lojas, int id_produto, DateTime dataInicial, DateTime dataFinal, int top)
    {
        try
        {
            var lista = new List<VendaPdvOfertaCupomDTO>();
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();
                // Grouping also by i.oferta means a product sold both on and off offer appears as
                // two rows. mais_vendido is COUNT(*), so it counts item lines rather than sales; a
                // companion product on two lines of one sale scores 2. The store and date limits
                // apply only through the subquery, since the outer query filters by sale id.
                using (var command = new NpgsqlCommand("SELECT i.id_produto, p.descricaocompleta, i.oferta, SUM(i.valortotal) AS vendaliquida, SUM(i.quantidade * i.custocomimposto) AS custocomimposto, COUNT(*) AS mais_vendido FROM pdv.vendaitem i INNER JOIN public.produto p ON p.id = i.id_produto WHERE i.id_venda IN (SELECT i.id_venda FROM pdv.vendaitem i INNER JOIN pdv.venda v ON v.id = i.id_venda  WHERE v.id_loja = ANY(@id_lojas) AND i.id_produto = @id_produto AND v.data BETWEEN @dataInicial AND @dataFinal AND i.oferta = 'true' AND i.cancelado = 'false') AND i.id_produto != @id_produto GROUP BY i.id_produto, p.descricaocompleta, i.oferta ORDER BY mais_vendido DESC LIMIT @top", connection))
                {
                    command.Parameters.AddWithValue("id_lojas", id_lojas);
                    command.Parameters.AddWithValue("id_produto", id_produto);
                    command.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                    command.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));
                    // top is bound as an int for LIMIT and caps the number of rows returned.
                    command.Parameters.AddWithValue("top", top);
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // MaisVendido reads ordinal 5, the mais_vendido count.
                            var dto = new VendaPdvOfertaCupomDTO
                            {
                                Id_Produto = (int)reader["id_produto"],
                                Produto = (string)reader["descricaocompleta"],
                                Oferta = (bool)reader["oferta"],
                                VendaLiquida = (decimal)reader["vendaliquida"],
                                CustoComImposto = (decimal)reader["custocomimposto"],
                                MaisVendido = reader.GetInt32(5),
                            };
                            lista.Add(dto);
                        }
                    }
                }
                return Task.FromResult(lista);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    #region Analytics (AnalyticsAppService.GetReports)

    /// <summary>
    /// Non-cancelled POS coupons per store of filter.LojasId in the period (ProdutoId 0).
    /// </summary>
    public Task<List<VendaCupomDTO>> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter)
    {
        var lista = new List<VendaCupomDTO>();
        // This method has no try block, so Npgsql exceptions reach the caller unchanged. The using
        // declarations dispose the reader, the command and the connection when the method returns.
        using var conn = new NpgsqlConnection(AppConnection.ConnectionString);
        conn.Open();
        // c.data::date compares by calendar day, and the ::int cast lets GetInt32 read the count
        // directly. Stores with no qualifying sale are absent from the result rather than present
        // with 0.
        using var cmd = new NpgsqlCommand("SELECT c.id_loja, COUNT(DISTINCT c.id)::int FROM pdv.venda c WHERE c.id_loja = ANY(@lojasId) AND c.data::date BETWEEN @dataInicial AND @dataFinal AND c.cancelado = False GROUP BY c.id_loja", conn);
        // A null LojasId becomes an empty array, and ANY over an empty array matches nothing, so
        // the list comes back empty.
        cmd.Parameters.AddWithValue("lojasId", (filter.LojasId ?? []).ToArray());
        // The parameter is typed Date and receives DataInicial.Date, which drops the time of day.
        // Both bounds are inclusive.
        cmd.Parameters.AddWithValue("dataInicial", NpgsqlTypes.NpgsqlDbType.Date, filter.DataInicial.Date);
        cmd.Parameters.AddWithValue("dataFinal", NpgsqlTypes.NpgsqlDbType.Date, filter.DataFinal.Date);
        using var dr = cmd.ExecuteReader();
        while (dr.Read())
            lista.Add(new VendaCupomDTO { Id_Loja = dr.GetInt32(0), QuantidadeCupom = dr.GetInt32(1) });
        return Task.FromResult(lista);
    }

    /// <summary>
    /// Products sold in the POS coupons that held an item on offer, most frequent first (at most
    /// filter.TopLista rows; 0 for all): MaisVendido is the number of such coupons.
    /// </summary>
    public Task<List<VendaPdvOfertaCupomDTO>> GetListOfertaCupomAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter)
    {
        var lista = new List<VendaPdvOfertaCupomDTO>();
        using var conn = new NpgsqlConnection(AppConnection.ConnectionString);
        conn.Open();
        // The IN subquery keeps sales that hold at least one uncancelled offered line; it has no
        // store or date limit of its own. The outer WHERE applies the stores, the dates and both
        // cancellation flags, and unlike BuscarProdutoCupomPor it keeps the offered products
        // themselves. BOOL_OR makes Oferta true when any counted line of the product was on offer.
        // COUNT(DISTINCT i.id_venda) counts sales, so two lines in one sale count once. ORDER BY 6
        // DESC, 1 breaks ties by ascending product id.
        using var cmd = new NpgsqlCommand(
            @"SELECT i.id_produto, p.descricaocompleta, BOOL_OR(i.oferta), COALESCE(SUM(i.valortotal), 0), COALESCE(SUM(i.quantidade * i.custocomimposto), 0), COUNT(DISTINCT i.id_venda)::int
            FROM pdv.vendaitem i INNER JOIN pdv.venda c ON c.id = i.id_venda INNER JOIN public.produto p ON p.id = i.id_produto
            WHERE c.id_loja = ANY(@lojasId) AND c.data::date BETWEEN @dataInicial AND @dataFinal AND c.cancelado = False AND i.cancelado = False
            AND i.id_venda IN (SELECT o.id_venda FROM pdv.vendaitem o WHERE o.oferta = True AND o.cancelado = False)
            GROUP BY i.id_produto, p.descricaocompleta ORDER BY 6 DESC, 1 LIMIT NULLIF(@top, 0)", conn);
        cmd.Parameters.AddWithValue("lojasId", (filter.LojasId ?? []).ToArray());
        cmd.Parameters.AddWithValue("dataInicial", NpgsqlTypes.NpgsqlDbType.Date, filter.DataInicial.Date);
        cmd.Parameters.AddWithValue("dataFinal", NpgsqlTypes.NpgsqlDbType.Date, filter.DataFinal.Date);
        // LIMIT NULLIF(@top, 0) turns 0 into LIMIT NULL, which PostgreSQL treats as no limit.
        // TopLista 0 therefore returns every product, TopLista 5 returns at most five, and a
        // negative value makes PostgreSQL reject the query.
        cmd.Parameters.AddWithValue("top", filter.TopLista);
        using var dr = cmd.ExecuteReader();
        // Columns are read by ordinal in SELECT order. GetString and GetDecimal throw on NULL,
        // which the COALESCE around the sums prevents for ordinals 3 and 4.
        while (dr.Read())
            lista.Add(new VendaPdvOfertaCupomDTO { Id_Produto = dr.GetInt32(0), Produto = dr.GetString(1), Oferta = dr.GetBoolean(2), VendaLiquida = dr.GetDecimal(3), CustoComImposto = dr.GetDecimal(4), MaisVendido = dr.GetInt32(5) });
        // As in the other methods, the list is complete before it is wrapped in an
        // already-finished task.
        return Task.FromResult(lista);
    }

    #endregion
}

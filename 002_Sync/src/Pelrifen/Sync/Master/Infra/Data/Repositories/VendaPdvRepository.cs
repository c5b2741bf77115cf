/*
 * Reads point-of-sale sales from PostgreSQL into report DTOs: daily gross, cancelled and discount
 * totals, receipt counts by day, store, product or category, per-hour and per-category net sales,
 * and totals per payment method. Each method opens its own connection from
 * AppConnection.ConnectionString, builds parameterised SQL (picked by a nivel switch where
 * category depth matters), reads rows into DTOs and returns them through Task.FromResult. No state
 * is shared between calls, so they can come in any order. The work runs synchronously before the
 * Task is returned, and failures reach callers as a plain Exception carrying only the original
 * message.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.DTOs.Analytics;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;
using NpgsqlTypes;
using System.Collections.ObjectModel;
using System.Data.Common;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories;

/// <summary>
/// Repository with no fields of its own; every public method is self-contained and disposes its
/// connection, command and reader through using declarations when it returns or throws. Dates are
/// always bound with .Date and NpgsqlDbType.Date, so a DateTime's time of day never affects a
/// filter and BETWEEN includes both end days, e.g. day 1 at 10:00 to day 5 at 08:00 covers five
/// whole days.
/// </summary>
public class VendaPdvRepository : RepositoryBase, IVendaPdvRepository
{
    /// <summary>
    /// Builds one management summary row per sale day in the range for one store. Gross sales add
    /// each item's valortotal, valoracrescimo and valoracrescimocupom (10 + 1 + 0.5 gives 11.5),
    /// the cancelled column sums valorcancelado, and the discount column adds valordesconto and
    /// valordescontocupom. Days with no sale that has a matching item produce no row, and an empty
    /// list comes back when nothing matches.
    /// </summary>
    public Task<List<DemonstrativoGerencialVendaPdvOutputDTO>> BuscarGerencialPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var resultado = new List<DemonstrativoGerencialVendaPdvOutputDTO>();

            using var con = new NpgsqlConnection(AppConnection.ConnectionString);
            con.Open();

            // The loja CTE resolves the store's razaosocial through its fornecedor; the scalar
            // subquery repeats that name on every row and yields NULL when the store id has no
            // match. Both venda.data and item.data must fall in the range, so an item dated
            // outside it is dropped even when its sale is inside. Grouping is by venda.data only,
            // so each row sums all items of all that store's sales on that day.
            using var cmd = new NpgsqlCommand(
                $"WITH loja AS (SELECT f.razaosocial FROM loja l INNER JOIN fornecedor f ON f.id = l.id_fornecedor WHERE l.id = @id_loja)" +
                $" SELECT (SELECT razaosocial from loja) AS razaosocial, venda.data, COALESCE(SUM(item.valortotal + item.valoracrescimo + item.valoracrescimocupom), 0) AS vendabruta," +
                $" COALESCE(SUM(item.valorcancelado), 0) AS vendacancelada, SUM(item.valordesconto) + SUM(item.valordescontocupom) AS valordesconto" +
                $" FROM pdv.venda AS venda INNER JOIN pdv.vendaitem AS item ON item.id_venda = venda.id" +
                $" WHERE venda.id_loja = @id_loja AND venda.data BETWEEN @dataInicial AND @dataFinal" +
                $" AND item.data BETWEEN @dataInicial AND @dataFinal GROUP BY venda.data", con);
            cmd.Parameters.AddWithValue("id_loja", id_loja);
            cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

            using var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                // Id is always 0 and Id_Loja echoes the argument, since neither comes from the
                // query; RazaoSocial becomes null when the store name was NULL, pushed past
                // nullable checks with null!.
                resultado.Add(new DemonstrativoGerencialVendaPdvOutputDTO
                {
                    Id = 0,
                    Id_Loja = id_loja,
                    RazaoSocial = reader.IsDBNull(0) ? null! : reader.GetString(0),
                    DataEmissao = reader.GetDateTime(1),
                    VendaBruta = reader.GetDecimal(2),
                    VendaCancelada = reader.GetDecimal(3),
                    ValorDesconto = reader.GetDecimal(4)
                });
            }

            // The list is complete before Task.FromResult wraps it, so awaiting the returned task
            // never waits on the database.
            return Task.FromResult(resultado);
        }
        catch (Exception ex)
        {
            // Only the message is carried over; the original exception type and stack trace are
            // not passed on, so callers can catch nothing narrower than Exception. The same
            // pattern closes every method here.
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Counts the non-cancelled sales of one store on one day. Because both grouping columns are
    /// fixed by the WHERE clause, the list holds at most one row, and it is empty, not a row with
    /// 0, when the store sold nothing that day.
    /// </summary>
    public Task<List<VendaPdvCupomOutputDTO>> BuscarCupomPor(int id_loja, DateTime data)
    {
        try
        {
            var resultado = new List<VendaPdvCupomOutputDTO>();

            using var con = new NpgsqlConnection(AppConnection.ConnectionString);
            con.Open();

            // COUNT returns bigint in PostgreSQL; the ::int cast makes the column match the
            // GetInt32 read below.
            using var cmd = new NpgsqlCommand(
                $"SELECT v.id_loja, v.data, COUNT(v.id)::int AS quantidadecupom" +
                $" FROM pdv.venda v WHERE v.id_loja = @id_loja AND v.data = @data AND v.cancelado = false" +
                $" GROUP BY v.id_loja, v.data", con);
            cmd.Parameters.AddWithValue("id_loja", id_loja);
            cmd.Parameters.AddWithValue("data", NpgsqlDbType.Date, data.Date);

            using var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                resultado.Add(new VendaPdvCupomOutputDTO
                {
                    Id = 0,
                    Id_Loja = reader.GetInt32(0),
                    Data = reader.GetDateTime(1),
                    QuantidadeCupom = reader.GetInt32(2)
                });
            }

            return Task.FromResult(resultado);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Same count as the single-day overload but over an inclusive day range: one row per day that
    /// had at least one non-cancelled sale, in no guaranteed order since there is no ORDER BY. A
    /// three-day range where only the first and last day sold yields two rows.
    /// </summary>
    public Task<List<VendaPdvCupomOutputDTO>> BuscarCupomPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var resultado = new List<VendaPdvCupomOutputDTO>();

            using var con = new NpgsqlConnection(AppConnection.ConnectionString);
            con.Open();

            // With no joins, COUNT(DISTINCT v.id) counts each sale once per day, the same number a
            // plain COUNT would give here.
            using var cmd = new NpgsqlCommand(
                $"SELECT v.id_loja, v.data, COUNT(DISTINCT v.id)::int AS quantidadecupom" +
                $" FROM pdv.venda v WHERE v.id_loja = @id_loja AND v.data BETWEEN @dataInicial AND @dataFinal AND v.cancelado = false" +
                $" GROUP BY v.id_loja, v.data", con);
            cmd.Parameters.AddWithValue("id_loja", id_loja);
            cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

            using var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                resultado.Add(new VendaPdvCupomOutputDTO
                {
                    Id = 0,
                    Id_Loja = reader.GetInt32(0),
                    Data = reader.GetDateTime(1),
                    QuantidadeCupom = reader.GetInt32(2)
                });
            }

            return Task.FromResult(resultado);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Counts, for one store and day, how many non-cancelled sales contained at least one item from
    /// each category at level nivel (1, 2 or 3). A sale with items in two level-1 categories is
    /// counted once under each; a sale with three items from the same category is counted once
    /// there.
    /// </summary>
    public Task<List<VendaPdvCupomMercadologicoOutputDTO>> BuscarCupomMercadologicoPor(int id_loja, int nivel, DateTime data)
    {
        try
        {
            var resultado = new List<VendaPdvCupomMercadologicoOutputDTO>();

            using var con = new NpgsqlConnection(AppConnection.ConnectionString);
            con.Open();

            string sql = string.Empty;

            // The three SQL texts differ only in how many category codes must match
            // (mercadologico1 for level 1, adding mercadologico2 for level 2 and mercadologico3
            // for level 3) and in the m.nivel value. Any other nivel leaves sql as the empty
            // string.
            switch (nivel)
            {
                case 1:
                    // The inner query emits one row per sale and matched category, and the outer
                    // COUNT(DISTINCT) collapses repeated items. Although the joins are LEFT, the
                    // m.nivel condition in WHERE drops rows with no matching category, and an item
                    // joins only when its data equals the sale's.
                    sql = $"SELECT x.id_loja, x.id_mercadologico, x.nivel, x.data, COUNT(DISTINCT(x.id)) AS quantidadecupom FROM(" +
                          $"SELECT v.id_loja, m.id AS id_mercadologico, m.nivel, v.data, v.id FROM pdv.venda v LEFT JOIN pdv.vendaitem i ON i.id_venda = v.id AND i.data = v.data LEFT JOIN" +
                          $" produto p ON p.id = i.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 WHERE v.id_loja = @id_loja AND v.data = @data AND v.cancelado = false AND" +
                          $" m.nivel = 1 GROUP BY v.id_loja, m.id, v.data, v.id, m.nivel) AS x GROUP BY x.id_loja, x.id_mercadologico, x.data, x.nivel";
                    break;
                case 2:
                    sql = $"SELECT x.id_loja, x.id_mercadologico, x.nivel, x.data, COUNT(DISTINCT(x.id)) AS quantidadecupom FROM(" +
                          $"SELECT v.id_loja, m.id AS id_mercadologico, m.nivel, v.data, v.id FROM pdv.venda v LEFT JOIN pdv.vendaitem i ON i.id_venda = v.id AND i.data = v.data LEFT JOIN" +
                          $" produto p ON p.id = i.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 WHERE v.id_loja = @id_loja AND v.data = @data" +
                          $" AND v.cancelado = false AND m.nivel = 2 GROUP BY v.id_loja, m.id, v.data, v.id, m.nivel) AS x GROUP BY x.id_loja, x.id_mercadologico, x.data, x.nivel";
                    break;
                case 3:
                    sql = $"SELECT x.id_loja, x.id_mercadologico, x.nivel, x.data, COUNT(DISTINCT(x.id)) AS quantidadecupom FROM(" +
                          $"SELECT v.id_loja, m.id AS id_mercadologico, m.nivel, v.data, v.id FROM pdv.venda v LEFT JOIN pdv.vendaitem i ON i.id_venda = v.id AND i.data = v.data LEFT JOIN" +
                          $" produto p ON p.id = i.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2" +
                          $" AND m.mercadologico3 = p.mercadologico3 WHERE v.id_loja = @id_loja AND v.data = @data AND v.cancelado = false AND m.nivel = 3 GROUP BY" +
                          $" v.id_loja, m.id, v.data, v.id, m.nivel) AS x GROUP BY x.id_loja, x.id_mercadologico, x.data, x.nivel";
                    break;
            }

            using var cmd = new NpgsqlCommand(sql, con);
            cmd.Parameters.AddWithValue("id_loja", id_loja);
            cmd.Parameters.AddWithValue("data", NpgsqlDbType.Date, data.Date);
            using var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                // Values are read by position, so every SQL text must keep the column order
                // id_loja, id_mercadologico, nivel, data, quantidadecupom.
                resultado.Add(new VendaPdvCupomMercadologicoOutputDTO
                {
                    Id = 0,
                    Id_Loja = reader.GetInt32(0),
                    Id_Mercadologico = reader.GetInt32(1),
                    Nivel = reader.GetInt32(2),
                    Data = reader.GetDateTime(3),
                    QuantidadeCupom = reader.GetInt32(4)
                });
            }

            return Task.FromResult(resultado);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Summarises one day's non-cancelled sales per store and hour of horatermino for the given
    /// stores, keeping only items whose product falls in one of the given categories at level
    /// nivel. Each row carries receipt count, item rows, net sales, net sales of offer items and
    /// cost with tax. Hours without sales produce no row.
    /// </summary>
    public Task<List<VendaPdvHojeLojaOutputDTO>> BuscarHojeLojaPor(List<int> id_lojas, List<int> mercadologicosId, int nivel, DateTime data)
    {
        try
        {
            var resultado = new List<VendaPdvHojeLojaOutputDTO>();

            using var con = new NpgsqlConnection(AppConnection.ConnectionString);
            con.Open();

            string sql = string.Empty;

            // All three texts share columns and joins and differ in how many category codes link
            // produto to mercadologico and in the m.nivel filter. Cost multiplies the sale store's
            // produtocomplemento.custocomimposto by quantidade, skips cancelled items (cancelled
            // sales are already removed by WHERE), rounds to 4 decimals and falls back to 0. Inner
            // joins drop items whose product has no complement row for that store. Any other nivel
            // leaves sql empty.
            switch (nivel)
            {
                case 1:
                    // hora is the hour number 0 to 23 of horatermino. quantidadeitem counts item
                    // rows with a non-null quantidade, not units sold. Net per item is (valortotal
                    // + valoracrescimocupom) - valorcancelado - (valordesconto +
                    // valordescontocupom): 100 + 2 - 10 - (5 + 1) = 86. The offer column applies
                    // the same formula only where oferta is true.
                    sql = $"SELECT v.id_loja, date_part('hour', date_trunc('hour', v.horatermino))::integer AS hora, COUNT(DISTINCT(v.id)) AS quantidadecupom," +
                          $" COUNT(i.quantidade) AS quantidadeitem, SUM((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) AS vendaliquida," +
                          $" SUM(CASE WHEN i.oferta = True THEN ((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) ELSE 0 END) AS vendaoferta," +
                          $" COALESCE(ROUND(SUM(CASE WHEN i.cancelado OR v.cancelado THEN 0 ELSE c.custocomimposto * i.quantidade END), 4), 0) AS custocomimposto FROM pdv.venda v INNER JOIN" +
                          $" pdv.vendaitem i ON i.id_venda = v.id INNER JOIN produto p ON p.id = i.id_produto INNER JOIN produtocomplemento c ON c.id_produto = p.id AND c.id_loja = v.id_loja INNER JOIN" +
                          $" mercadologico m ON m.mercadologico1 = p.mercadologico1 WHERE" + 
                          $" v.id_loja = ANY(@id_lojas) AND v.data = @data AND m.id = ANY(@mercadologicosId) AND v.cancelado = false" +
                          $" AND m.nivel = 1 GROUP BY v.id_loja, date_trunc('hour', v.horatermino)";
                    break;
                case 2:
                    sql = $"SELECT v.id_loja, date_part('hour', date_trunc('hour', v.horatermino))::integer AS hora, COUNT(DISTINCT(v.id)) AS quantidadecupom," +
                          $" COUNT(i.quantidade) AS quantidadeitem, SUM((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) AS vendaliquida," +
                          $" SUM(CASE WHEN i.oferta = True THEN ((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) ELSE 0 END) AS vendaoferta," +
                          $" COALESCE(ROUND(SUM(CASE WHEN i.cancelado OR v.cancelado THEN 0 ELSE c.custocomimposto * i.quantidade END), 4), 0) AS custocomimposto FROM pdv.venda v INNER JOIN" +
                          $" pdv.vendaitem i ON i.id_venda = v.id INNER JOIN produto p ON p.id = i.id_produto INNER JOIN produtocomplemento c ON c.id_produto = p.id AND c.id_loja = v.id_loja INNER JOIN" +
                          $" mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 WHERE" +
                          $" v.id_loja = ANY(@id_lojas) AND v.data = @data AND m.id = ANY(@mercadologicosId) AND v.cancelado = false AND m.nivel = 2" +
                          $" GROUP BY v.id_loja, date_trunc('hour', v.horatermino)";
                    break;
                case 3:
                    sql = $"SELECT v.id_loja, date_part('hour', date_trunc('hour', v.horatermino))::integer AS hora, COUNT(DISTINCT(v.id)) AS quantidadecupom," +
                          $" COUNT(i.quantidade) AS quantidadeitem, SUM((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) AS vendaliquida," +
                          $" SUM(CASE WHEN i.oferta = True THEN ((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) ELSE 0 END) AS vendaoferta," +
                          $" COALESCE(ROUND(SUM(CASE WHEN i.cancelado OR v.cancelado THEN 0 ELSE c.custocomimposto * i.quantidade END), 4), 0) AS custocomimposto FROM pdv.venda v INNER JOIN" +
                          $" pdv.vendaitem i ON i.id_venda = v.id INNER JOIN produto p ON p.id = i.id_produto INNER JOIN produtocomplemento c ON c.id_produto = p.id AND c.id_loja = v.id_loja INNER JOIN" +
                          $" mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 WHERE" +
                          $" v.id_loja = ANY(@id_lojas) AND v.data = @data AND m.id = ANY(@mercadologicosId) AND v.cancelado = false AND m.nivel = 3" +
                          $" GROUP BY v.id_loja, date_trunc('hour', v.horatermino)";
                    break;
            }

            using var cmd = new NpgsqlCommand(sql, con);
            // Lists are sent as int arrays for the ANY() tests; an empty list matches nothing and
            // returns no rows, and a null list fails at ToArray before the query runs, surfacing
            // as the wrapped Exception.
            cmd.Parameters.AddWithValue("id_lojas", id_lojas.ToArray());
            cmd.Parameters.AddWithValue("mercadologicosId", mercadologicosId.ToArray());
            cmd.Parameters.AddWithValue("data", NpgsqlDbType.Date, data.Date);

            using var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                // Fields are filled by column position, so any change to the SELECT list must keep
                // hora second and the three money columns last in the same order.
                resultado.Add(new VendaPdvHojeLojaOutputDTO
                {
                    Id_Loja = reader.GetInt32(0),
                    Hora = reader.GetInt32(1),
                    QuantidadeCupom = reader.GetInt32(2),
                    QuantidadeItem = reader.GetInt32(3),
                    VendaLiquida = reader.GetDecimal(4),
                    VendaComOferta = reader.GetDecimal(5),
                    CustoComImposto = reader.GetDecimal(6)
                });
            }

            return Task.FromResult(resultado);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns one day's net sales and offer-item net sales per store and category, for the given
    /// stores and categories at level nivel, ordered by category id. No v.cancelado filter is
    /// applied in this query, so only each item's valorcancelado reduces the total, using the same
    /// net formula as the hourly query.
    /// </summary>
    public Task<List<VendaPdvHojeMercadologicoOutputDTO>> BuscarHojeMercadologicoPor(List<int> id_lojas, List<int> mercadologicosId, int nivel, DateTime data)
    {
        try
        {
            var resultado = new List<VendaPdvHojeMercadologicoOutputDTO>();

            using var con = new NpgsqlConnection(AppConnection.ConnectionString);
            con.Open();

            string sql = string.Empty;

            // Levels 1, 2 and 3 each add one more matched code (mercadologico1, then 2, then 3);
            // the LEFT joins act as inner joins because WHERE requires m.id and m.nivel to match.
            // Rows of one category from different stores sit together, but their order among
            // stores is not fixed. Any other nivel leaves sql empty.
            switch (nivel)
            {
                case 1:
                    sql = $"SELECT v.id_loja, m.id AS id_mercadologico, m.descricao, m.nivel, SUM((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) AS vendaliquida," +
                          $" SUM(CASE WHEN i.oferta = True THEN (i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom) ELSE 0 END) AS vendaoferta" +
                          $" FROM pdv.venda v LEFT JOIN pdv.vendaitem i ON i.id_venda = v.id LEFT JOIN produto p ON p.id = i.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1" +
                          $" WHERE v.id_loja = ANY(@id_lojas) AND v.data = @data AND m.id = ANY(@mercadologicosId) AND m.nivel = 1" +
                          $" GROUP BY v.id_loja, v.data, m.id, m.nivel ORDER BY m.id";
                    break;
                case 2:
                    sql = $"SELECT v.id_loja, m.id AS id_mercadologico, m.descricao, m.nivel, SUM((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) AS vendaliquida," +
                          $" SUM(CASE WHEN i.oferta = True THEN (i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom) ELSE 0 END) AS vendaoferta" +
                          $" FROM pdv.venda v LEFT JOIN pdv.vendaitem i ON i.id_venda = v.id LEFT JOIN produto p ON p.id = i.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1" +
                          $" AND m.mercadologico2 = p.mercadologico2 WHERE" +
                          $" v.id_loja = ANY(@id_lojas) AND v.data = @data AND m.id = ANY(@mercadologicosId) AND m.nivel = 2" +
                          $" GROUP BY v.id_loja, v.data, m.id, m.nivel ORDER BY m.id";
                    break;
                case 3:
                    sql = $"SELECT v.id_loja, m.id AS id_mercadologico, m.descricao, m.nivel, SUM((i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom)) AS vendaliquida," +
                          $" SUM(CASE WHEN i.oferta = True THEN (i.valortotal + i.valoracrescimocupom) - i.valorcancelado - (i.valordesconto + i.valordescontocupom) ELSE 0 END) AS vendaoferta" +
                          $" FROM pdv.venda v LEFT JOIN pdv.vendaitem i ON i.id_venda = v.id LEFT JOIN produto p ON p.id = i.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1" +
                          $" AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 WHERE" +
                          $" v.id_loja = ANY(@id_lojas) AND v.data = @data AND m.id = ANY(@mercadologicosId) AND m.nivel = 3" +
                          $" GROUP BY v.id_loja, v.data, m.id, m.nivel ORDER BY m.id";
                    break;
            }

            using var cmd = new NpgsqlCommand(sql, con);
            cmd.Parameters.AddWithValue("id_lojas", id_lojas.ToArray());
            cmd.Parameters.AddWithValue("mercadologicosId", mercadologicosId.ToArray());
            cmd.Parameters.AddWithValue("data", NpgsqlDbType.Date, data.Date);
            using var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                // GetString throws on a NULL descricao, which ends the call with the wrapped
                // Exception.
                resultado.Add(new VendaPdvHojeMercadologicoOutputDTO
                {
                    Id_Loja = reader.GetInt32(0),
                    Id_Mercadologico = reader.GetInt32(1),
                    Mercadologico = reader.GetString(2),
                    Nivel = reader.GetInt32(3),
                    VendaLiquida = reader.GetDecimal(4),
                    VendaComOferta = reader.GetDecimal(5)
                });
            }

            return Task.FromResult(resultado);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Totals one day's non-cancelled payments per payment method, across all given stores
    /// combined, net of change: a 50.00 payment with 7.00 troco adds 43.00. Rows come largest
    /// first, and methods with equal descriptions but different ids stay separate rows.
    /// </summary>
    public Task<List<VendaPdvHojeFinalizadoraOutputDTO>> BuscarHojeFinalizadoraPor(List<int> id_lojas, DateTime data)
    {
        try
        {
            var resultado = new List<VendaPdvHojeFinalizadoraOutputDTO>();

            using var con = new NpgsqlConnection(AppConnection.ConnectionString);
            con.Open();

            // vendafinalizadora drives the query; the join to venda behaves as inner because the
            // WHERE conditions on v drop payments without a matching sale.
            using var cmd = new NpgsqlCommand(
                $"SELECT f.descricao, SUM(e.valor - e.troco) AS valor FROM pdv.vendafinalizadora e" +
                $" LEFT JOIN pdv.venda v ON v.id = e.id_venda LEFT JOIN pdv.finalizadora f ON f.id = e.id_finalizadora" +
                $" WHERE v.id_loja = ANY(@id_lojas) AND v.data = @data AND v.cancelado = false" +
                $" GROUP BY f.id, f.descricao ORDER BY valor desc", con);
            cmd.Parameters.AddWithValue("id_lojas", id_lojas.ToArray());
            cmd.Parameters.AddWithValue("data", NpgsqlDbType.Date, data.Date);

            using var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                resultado.Add(new VendaPdvHojeFinalizadoraOutputDTO
                {
                    Descricao = reader.GetString(0),
                    Valor = reader.GetDecimal(1)
                });
            }

            return Task.FromResult(resultado);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Counts distinct non-cancelled sales of one store across an inclusive day range as a single
    /// total, not per day. The Collection holds one element when there was any sale and is empty
    /// otherwise.
    /// </summary>
    public Task<Collection<VendaCupomDTO>> BuscarQuantidadeCupomLojaPor(int lojaId, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            Collection<VendaCupomDTO> listar = new Collection<VendaCupomDTO>();

            using var con = new NpgsqlConnection(AppConnection.ConnectionString);
            con.Open();

            // Grouping by v.id_loja while the filter allows only one store is what limits the
            // result to one row; with no sales the GROUP BY produces no group at all.
            using var cmd = new NpgsqlCommand($"SELECT v.id_loja, COUNT(DISTINCT(v.id)) AS quantidadecupom FROM pdv.venda v WHERE v.id_loja = @lojaId" +
                                              $" AND v.data BETWEEN @dataInicial AND @dataFinal AND v.cancelado = false GROUP BY v.id_loja", con);
            cmd.Parameters.AddWithValue("lojaId", lojaId);
            cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

            using var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                listar.Add(new VendaCupomDTO
                {
                    Id_Loja = reader.GetInt32(0),
                    QuantidadeCupom = reader.GetInt32(1)
                });
            }

            return Task.FromResult(listar);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns the number of distinct non-cancelled sales of one store in an inclusive day range
    /// that contain at least one item whose product matches the category codes down to level nivel.
    /// Nivel 0, the default, or any value outside 1 to 5 applies no category filter and counts
    /// every sale that has items. The result is always one DTO.
    /// </summary>
    public Task<VendaCupomDTO> BuscarQuantidadeCupomTotalPor(int lojaId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
    {
        try
        {
            VendaCupomDTO? item = new VendaCupomDTO();

            using var con = new NpgsqlConnection(AppConnection.ConnectionString);
            con.Open();

            // Joining vendaitem and produto means sales without items are never counted, and an
            // aggregate with no GROUP BY returns exactly one row, so the count is 0 rather than
            // missing when nothing matches.
            string query = $"SELECT COUNT(DISTINCT(v.id)) AS quantidadecupom FROM pdv.venda v INNER JOIN pdv.vendaitem i ON i.id_venda = v.id" +
                           $" INNER JOIN produto p ON p.id = i.id_produto " +
                           $" WHERE v.id_loja = @lojaId AND v.data BETWEEN @dataInicial AND @dataFinal AND v.cancelado = false";

            string filtro = string.Empty;

            // Each level adds one more equality on the product's codes, so nivel 3 with codes 2, 5
            // and 9 keeps items where mercadologico1 = 2, mercadologico2 = 5 and mercadologico3 =
            // 9. A code left null while its level is used compares against NULL, never matches,
            // and gives a count of 0.
            switch (nivel)
            {
                case 1:
                    filtro = $"AND p.mercadologico1 = @mercadologico1";
                    break;
                case 2:
                    filtro = $"AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                    break;
                case 3:
                    filtro = $"AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                    break;
                case 4:
                    filtro = $"AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                    break;
                case 5:
                    filtro = $"AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                    break;
            }

            // filtro starts with AND and is appended after a space; when empty, the query runs
            // without a category condition.
            using var cmd = new NpgsqlCommand($"{query} {filtro}", con);
            cmd.Parameters.AddWithValue("lojaId", lojaId);
            cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);
            // All five code parameters are bound on every call, even those the chosen filter does
            // not reference; nulls go in as DBNull with an explicit Integer type so the
            // parameter's type is still fixed.
            cmd.Parameters.AddWithValue("mercadologico1", NpgsqlDbType.Integer, (object?)mercadologico1 ?? DBNull.Value);
            cmd.Parameters.AddWithValue("mercadologico2", NpgsqlDbType.Integer, (object?)mercadologico2 ?? DBNull.Value);
            cmd.Parameters.AddWithValue("mercadologico3", NpgsqlDbType.Integer, (object?)mercadologico3 ?? DBNull.Value);
            cmd.Parameters.AddWithValue("mercadologico4", NpgsqlDbType.Integer, (object?)mercadologico4 ?? DBNull.Value);
            cmd.Parameters.AddWithValue("mercadologico5", NpgsqlDbType.Integer, (object?)mercadologico5 ?? DBNull.Value);

            using var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                // The loop runs once for the single aggregate row; QuantidadeCupom keeps its
                // default only if no row were read.
                item.QuantidadeCupom = reader.GetInt32(0);
            }

            return Task.FromResult(item)!;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Counts distinct sales of one store in an inclusive day range that have a non-cancelled item
    /// in the given category, filtered by level nivel the same way as the total query but grouped
    /// by store. Here mercadologico1 is required, cancelled items are excluded rather than
    /// cancelled sales, and items must carry the sale's own data. With nivel 0 or outside 1 to 5 no
    /// category condition applies.
    /// </summary>
    public Task<Collection<VendaCupomDTO>> BuscarQuantidadeCupomMercadologicoPor(int lojaId, DateTime dataInicial, DateTime dataFinal, int mercadologico1, 
        int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
    {
        try
        {
            Collection<VendaCupomDTO> listar = new Collection<VendaCupomDTO>();

            using var con = new NpgsqlConnection(AppConnection.ConnectionString);
            con.Open();

            // The base text ends with i.cancelado = false so that filtro can follow with its
            // leading AND.
            string query = $"SELECT v.id_loja, COUNT(DISTINCT(v.id)) AS quantidadecupom FROM pdv.venda v INNER JOIN" +
                           $" pdv.vendaitem i ON i.id_venda = v.id AND i.data = v.data INNER JOIN produto p ON p.id = i.id_produto WHERE" +
                           $" v.id_loja = @lojaId AND v.data BETWEEN @dataInicial AND @dataFinal AND" +
                           $" i.cancelado = false";
            string filtro = string.Empty;

            switch (nivel)
            {
                case 1:
                    filtro = $"AND p.mercadologico1 = @mercadologico1";
                    break;
                case 2:
                    filtro = $"AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                    break;
                case 3:
                    filtro = $"AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                    break;
                case 4:
                    filtro = $"AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                    break;
                case 5:
                    filtro = $"AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                    break;
            }

            // Grouping by v.id_loja yields no row, and so an empty Collection, when no sale
            // matches, whereas the ungrouped total query returns a count of 0.
            using var cmd = new NpgsqlCommand($"{query} {filtro} GROUP BY v.id_loja", con);
            cmd.Parameters.AddWithValue("lojaId", lojaId);
            cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);
            // mercadologico1 is a non-nullable int in this method, so it is bound without an
            // explicit type; the optional codes keep the DBNull-with-Integer pattern.
            cmd.Parameters.AddWithValue("mercadologico1", mercadologico1);
            cmd.Parameters.AddWithValue("mercadologico2", NpgsqlDbType.Integer, (object?)mercadologico2 ?? DBNull.Value);
            cmd.Parameters.AddWithValue("mercadologico3", NpgsqlDbType.Integer, (object?)mercadologico3 ?? DBNull.Value);
            cmd.Parameters.AddWithValue("mercadologico4", NpgsqlDbType.Integer, (object?)mercadologico4 ?? DBNull.Value);
            cmd.Parameters.AddWithValue("mercadologico5", NpgsqlDbType.Integer, (object?)mercadologico5 ?? DBNull.Value);
            using var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                listar.Add(new VendaCupomDTO
                {
                    Id_Loja = reader.GetInt32(0),
                    QuantidadeCupom = reader.GetInt32(1)
                });
            }

            return Task.FromResult(listar);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Counts, per product, the distinct sales of one store in an inclusive day range that include
    /// a non-cancelled item of that product, optionally narrowed to a category level as in the
    /// other filtered counts. A sale selling products A, B and C counts once for each of the three;
    /// a sale with A on two item rows counts once for A.
    /// </summary>
    public Task<Collection<VendaCupomDTO>> BuscarQuantidadeCupomProdutoPor(int lojaId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, 
        int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
    {
        try
        {
            Collection<VendaCupomDTO> listar = new Collection<VendaCupomDTO>();

            using var con = new NpgsqlConnection(AppConnection.ConnectionString);
            con.Open();

            string query = $"SELECT i.id_produto, COUNT(DISTINCT(v.id)) AS quantidadecupom FROM pdv.venda v INNER JOIN" +
                           $" pdv.vendaitem i ON i.id_venda = v.id AND i.data = v.data INNER JOIN produto p ON p.id = i.id_produto WHERE" +
                           $" v.id_loja = @lojaId AND v.data BETWEEN @dataInicial AND @dataFinal AND" +
                           $" i.cancelado = false";
            string filtro = string.Empty;

            switch (nivel)
            {
                case 1:
                    filtro = $"AND p.mercadologico1 = @mercadologico1";
                    break;
                case 2:
                    filtro = $"AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                    break;
                case 3:
                    filtro = $"AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                    break;
                case 4:
                    filtro = $"AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                    break;
                case 5:
                    filtro = $"AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                    break;
            }

            // Grouping by i.id_produto gives one row per sold product, in no guaranteed order
            // since there is no ORDER BY.
            using var cmd = new NpgsqlCommand($"{query} {filtro} GROUP BY i.id_produto", con);
            cmd.Parameters.AddWithValue("lojaId", lojaId);
            cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);
            cmd.Parameters.AddWithValue("mercadologico1", NpgsqlDbType.Integer, (object?)mercadologico1 ?? DBNull.Value);
            cmd.Parameters.AddWithValue("mercadologico2", NpgsqlDbType.Integer, (object?)mercadologico2 ?? DBNull.Value);
            cmd.Parameters.AddWithValue("mercadologico3", NpgsqlDbType.Integer, (object?)mercadologico3 ?? DBNull.Value);
            cmd.Parameters.AddWithValue("mercadologico4", NpgsqlDbType.Integer, (object?)mercadologico4 ?? DBNull.Value);
            cmd.Parameters.AddWithValue("mercadologico5", NpgsqlDbType.Integer, (object?)mercadologico5 ?? DBNull.Value);
            using var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                // Only ProdutoId and QuantidadeCupom are filled; Id_Loja stays at its default
                // because this query does not return the store.
                listar.Add(new VendaCupomDTO
                {
                    ProdutoId = reader.GetInt32(0),
                    QuantidadeCupom = reader.GetInt32(1)
                });
            }

            return Task.FromResult(listar);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

}

/*
 * Reads sales data from a PostgreSQL database through Npgsql and returns it as DTOs, with one
 * aggregate query per method. Each method opens its own connection from
 * AppConnection.ConnectionString and builds the SQL text by interpolating its arguments, with
 * dates as yyyy-MM-dd and id lists joined by commas. It then reads each row into a DTO by column
 * position and returns the result through Task.FromResult, so all database work finishes before
 * the task is handed back. The synchronization methods give figures for one store per day or
 * month, optionally split by mercadologico level. The analytics methods filter a set of stores by
 * an optional mercadologico path of up to five codes, and no state is shared between calls.
 */
using Pelrifen.Domain.Dtos.Analytics;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.DTOs.Analytics;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories;

/// <summary>
/// Implements IVendaRepository and declares no fields of its own, so each call works only with its
/// arguments and the connection it opens.
/// </summary>
public class VendaRepository : RepositoryBase, IVendaRepository
{
    #region Métodos Sincronizar
    /// <summary>
    /// Returns the net sales total of one store on one day. The query filters both grouping keys to
    /// a single value, so a day with sales yields a list with one DTO and a day without sales
    /// yields an empty list rather than a zero row.
    /// </summary>
    public Task<List<VendaOutputDTO>> BuscarPor(int id_loja, DateTime dia)
    {
        // Any failure inside, from opening the connection, running the SQL or mapping a column, is
        // caught and rethrown as a new plain Exception that carries only the original message. The
        // original exception type, inner exception and stack trace are not passed on, so callers
        // can only tell errors apart by their text.
        try
        {
            List<VendaOutputDTO> venda = new();

            // The using block disposes the connection when control leaves it, including through
            // the return inside it. The connection is therefore closed before the caller receives
            // the completed task.
            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();
                // The date goes in as a quoted yyyy-MM-dd literal, so any time of day in dia is
                // ignored; a value at 23:59 still selects the whole day. Column 0 is the constant
                // 0, which fills Id on every DTO.
                using (var cmdSales = new NpgsqlCommand($"SELECT 0 AS id, v.id_loja, v.data, SUM(v.valortotal) AS vendaliquida FROM public.venda v WHERE v.id_loja = {id_loja} AND v.data = '{dia:yyyy-MM-dd}' GROUP BY v.id_loja, v.data", conn))
                {
                    // ExecuteReader runs the command synchronously on the open connection. The
                    // nested using disposes the reader before the connection, which keeps that
                    // disposal order correct.
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        // Read moves to the next row and returns false after the last one, so an
                        // empty result simply leaves the list empty.
                        while (reader.Read())
                        {
                            // Columns are read by position, so the SELECT list above must stay in
                            // this order: 0 id, 1 id_loja, 2 data, 3 vendaliquida.
                            venda.Add(new VendaOutputDTO
                            {
                                Id = reader.GetInt32(0),
                                Id_Loja = reader.GetInt32(1),
                                Data = reader.GetDateTime(2),
                                VendaLiquida = reader.GetDecimal(3)
                            });
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            // The catch sits outside the using blocks, so the reader and connection are already
            // disposed when this new exception reaches the caller.
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Sums, for each day in the range, the sell-out verba value earned by the store's sales: each
    /// sale quantity times the verba amount that covers that product, store and date. Days come
    /// back in ascending order. Only days with at least one sale of positive quantity appear, and a
    /// day whose sales matched no verba reports 0 through the outer COALESCE.
    /// </summary>
    public Task<List<VendaValorSellOutDTO>> BuscarValorSellOutPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            List<VendaValorSellOutDTO> vendas = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();
                // The innermost subquery, sellout, totals verbaselloutitem.valor per product,
                // verba start and end date, and store. The middle query attaches those totals to
                // each of the store's sales in the range whose date falls inside a verba period
                // (BETWEEN includes both ends). It skips rows with quantidade not above 0 and
                // groups by date, product, quantity and cost, summing the valor of every joined
                // row. The outer query multiplies quantity by that sum, adds the results per day
                // and rounds to 4 decimals. Example: 3 units under overlapping verbas of 0.50 and
                // 0.20 give 3 × 0.70 = 2.10.
                using (var cmdSales = new NpgsqlCommand($"SELECT " +
                                                        $"venda.data, " +
                                                        $"COALESCE(ROUND(SUM(venda.quantidade * valorsellout), 4), 0) AS valorsellout " +
                                                        $"FROM (SELECT " +
                                                        $"   venda.data, " +
                                                        $"   venda.id_produto, " +
                                                        $"   venda.quantidade, " +
                                                        $"   SUM(sellout.valor) AS valorsellout " +
                                                        $"   FROM public.venda " +
                                                        $"   LEFT JOIN(SELECT " +
                                                        $"      SUM(vsoi.valor) AS valor, vsoi.id_produto,vso.datainicio,vso.datatermino,vsol.id_loja " +
                                                        $"      FROM verbaselloutitem vsoi " +
                                                        $"   LEFT JOIN verbasellout vso ON vso.id = vsoi.id_verbasellout " +
                                                        $"   LEFT JOIN verbaselloutloja vsol ON vso.id = vsol.id_verbasellout " +
                                                        $"   GROUP BY vsoi.id_produto,vso.datainicio, vso.datatermino, vsol.id_loja " +
                                                        $" ) AS sellout ON venda.id_produto = sellout.id_produto AND (venda.data BETWEEN sellout.datainicio AND sellout.datatermino) AND venda.id_loja = sellout.id_loja " +
                                                        $" WHERE 1 = 1 AND venda.id_loja = {id_loja} AND venda.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND venda.quantidade > 0 " +
                                                        $" GROUP BY venda.data, venda.id_produto, venda.quantidade, venda.custocomimposto) AS venda " +
                                                        $"GROUP BY venda.data " +
                                                        $"ORDER BY venda.data", conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Column 0 is the sale date and column 1 the rounded sell-out total.
                            // No store id is returned because the store is fixed by the argument.
                            vendas.Add(new VendaValorSellOutDTO
                            {
                                Data = reader.GetDateTime(0),
                                ValorSellOut = reader.GetDecimal(1)
                            });
                        }
                    }
                }

                return Task.FromResult(vendas);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Overload for one store and one day, broken down by the mercadologico nodes at level nivel (1
    /// to 3). For each node it returns net sales, the same sales split by oferta true and false,
    /// and cost with tax. Cost with tax is custocomimposto times quantidade, rounded to 2 decimals.
    /// Rows are ordered by node id.
    /// </summary>
    public Task<List<VendaCustoMercadologicoOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data)
    {
        try
        {
            List<VendaCustoMercadologicoOutputDTO> venda = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                string SQL = string.Empty;
                // Each case joins mercadologico on as many code columns as the level has: level 1
                // on mercadologico1, level 2 adds mercadologico2, and level 3 adds mercadologico3.
                // The join alone can match nodes at several levels that share those codes, so
                // m.nivel = N keeps only the node at the requested level. Without that filter, one
                // sale would be counted under several nodes. Because the filter sits in WHERE,
                // sales whose product matches no node at the level are dropped even though the
                // join is LEFT.
                switch (nivel)
                {
                    case 1:
                        // A row with oferta true adds its valortotal to vendacomoferta, and a row
                        // with oferta false adds it to vendasemoferta. A NULL oferta falls into
                        // neither column but still counts in vendaliquida. Example: sales of 10
                        // under oferta and 25 without give 35, 10 and 25.
                        SQL = $"SELECT 0 AS id, v.id_loja, m.id AS id_mercadologico, m.nivel, v.data, SUM(v.valortotal) AS vendaliquida, SUM(CASE WHEN v.oferta = True THEN v.valortotal ELSE 0 END) AS vendacomoferta, SUM(CASE WHEN v.oferta = False THEN v.valortotal ELSE 0 END) AS vendasemoferta, ROUND(SUM(v.custocomimposto * v.quantidade), 2) AS custocomimposto FROM public.venda v LEFT JOIN produto p ON p.id = v.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 WHERE v.id_loja = {id_loja} AND v.data = '{data:yyyy-MM-dd}' AND m.nivel = 1 GROUP BY v.id_loja, v.data, m.id, m.nivel ORDER BY m.id";
                        break;
                    case 2:
                        SQL = $"SELECT 0 AS id, v.id_loja, m.id AS id_mercadologico, m.nivel, v.data, SUM(v.valortotal) AS vendaliquida, SUM(CASE WHEN v.oferta = True THEN v.valortotal ELSE 0 END) AS vendacomoferta, SUM(CASE WHEN v.oferta = False THEN v.valortotal ELSE 0 END) AS vendasemoferta, ROUND(SUM(v.custocomimposto * v.quantidade), 2) AS custocomimposto FROM public.venda v LEFT JOIN produto p ON p.id = v.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 WHERE v.id_loja = {id_loja} AND v.data = '{data:yyyy-MM-dd}' AND m.nivel = 2 GROUP BY v.id_loja, v.data, m.id, m.nivel ORDER BY m.id";
                        break;
                    case 3:
                        SQL = $"SELECT 0 AS id, v.id_loja, m.id AS id_mercadologico, m.nivel, v.data, SUM(v.valortotal) AS vendaliquida, SUM(CASE WHEN v.oferta = True THEN v.valortotal ELSE 0 END) AS vendacomoferta, SUM(CASE WHEN v.oferta = False THEN v.valortotal ELSE 0 END) AS vendasemoferta, ROUND(SUM(v.custocomimposto * v.quantidade), 2) AS custocomimposto FROM public.venda v LEFT JOIN produto p ON p.id = v.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 WHERE v.id_loja = {id_loja} AND v.data = '{data:yyyy-MM-dd}' AND m.nivel = 3 GROUP BY v.id_loja, v.data, m.id, m.nivel ORDER BY m.id";
                        break;

                }

                using (var cmdSales = new NpgsqlCommand(SQL, conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Positions 0 to 8 follow the SELECT list. Nivel echoes m.nivel, which
                            // equals the requested level because of the filter.
                            venda.Add(new VendaCustoMercadologicoOutputDTO
                            {
                                Id = reader.GetInt32(0),
                                Id_Loja = reader.GetInt32(1),
                                Id_Mercadologico = reader.GetInt32(2),
                                Nivel = reader.GetInt32(3),
                                Data = reader.GetDateTime(4),
                                VendaLiquida = reader.GetDecimal(5),
                                VendaComOferta = reader.GetDecimal(6),
                                VendaSemOferta = reader.GetDecimal(7),
                                CustoComImposto = reader.GetDecimal(8)
                            });
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Third BuscarPor overload, told apart from the others only by its parameter types: (int,
    /// DateTime, DateTime) against (int, DateTime) and (int, int, DateTime). For each store and day
    /// in the inclusive range, it returns the total cost with and without tax (unit cost times
    /// quantity). Each row is labeled with the razaosocial of the fornecedor linked to the store.
    /// </summary>
    public Task<List<DemonstrativoGerencialVendaCustoOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            List<DemonstrativoGerencialVendaCustoOutputDTO> venda = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();
                // Both joins are LEFT, so a store without a loja row or without a linked
                // fornecedor still yields rows, with a NULL razaosocial. The IN list holds the
                // single id passed in. Costs here are not rounded, unlike the mercadologico
                // queries.
                using (var cmdSales = new NpgsqlCommand($"SELECT 0 AS id, v.id_loja, f.razaosocial, v.data, SUM(v.custocomimposto * v.quantidade) AS custocomimposto, SUM(v.custosemimposto * v.quantidade) AS custosemimposto FROM public.venda v LEFT JOIN loja ON loja.id = v.id_loja LEFT JOIN fornecedor f ON f.id = loja.id_fornecedor WHERE v.id_loja IN({id_loja}) AND v.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' GROUP BY v.id_loja, f.razaosocial, v.data ORDER BY id", conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            venda.Add(new DemonstrativoGerencialVendaCustoOutputDTO
                            {
                                Id = reader.GetInt32(0),
                                Id_Loja = reader.GetInt32(1),
                                RazaoSocial = !reader.IsDBNull(2) ? reader.GetString(2) : null,
                                Data = reader.GetDateTime(3),
                                CustoComImposto = reader.GetDecimal(4),
                                CustoSemImposto = reader.GetDecimal(5)
                            });
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns net sales per day for one store over an inclusive range, ordered by date. Days
    /// without sales are absent rather than zero, so a caller that needs every day has to fill the
    /// gaps.
    /// </summary>
    public Task<List<MonitoramentoOrcamentoAnaliseOutputDTO>> BuscarMonitoramentoOrcamentoAnalisePor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            List<MonitoramentoOrcamentoAnaliseOutputDTO> venda = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();
                // The WHERE clause uses unqualified id_loja and data, which resolve to venda
                // because it is the only table in FROM.
                using (var cmdSales = new NpgsqlCommand($"SELECT 0 AS id, venda.id_loja, venda.data, sum(venda.valortotal) AS valor FROM venda WHERE id_loja = {id_loja} AND data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' GROUP BY venda.id_loja, venda.data ORDER BY venda.id_loja, venda.data", conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            venda.Add(new MonitoramentoOrcamentoAnaliseOutputDTO
                            {
                                Id = reader.GetInt32(0),
                                Id_Loja = reader.GetInt32(1),
                                Data = reader.GetDateTime(2),
                                Valor = reader.GetDecimal(3)
                            });
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns monthly net sales and cost with tax for one store, limited to the node ids in
    /// mercadologicosId at level nivel. The period runs from dataMediaInicial to dataMediaFinal.
    /// There is one row per store, node and month, ordered by node and then month.
    /// </summary>
    public Task<List<MonitoramentoOrcamentoVendaCustoMesOutputDTO>> BuscarMonitoramentoOrcamentoVendaCustoMesPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal)
    {
        try
        {
            List<MonitoramentoOrcamentoVendaCustoMesOutputDTO> venda = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                string SQL = string.Empty;
                // Uses the same level scheme as the daily breakdown by level: the join covers the
                // first N code columns and mercadologico.nivel = N picks the node at that level.
                // The id list is built with string.Join, so [3, 8, 15] becomes IN (3,8,15).
                switch (nivel)
                {
                    case 1:
                        // date_trunc('month') on data, cast to timestamp with time zone, maps
                        // every day of a month to midnight on its 1st, so sales on the 5th and on
                        // the 28th land in one group. The same expression appears in GROUP BY and
                        // ORDER BY, so the grouped value and the sort key match. The range filter
                        // applies to individual sale days, so a range that starts mid-month yields
                        // a partial first month.
                        SQL = $"SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, venda.data::timestamp with time zone) AS data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 WHERE venda.id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial:yyyy-MM-dd}' AND '{dataMediaFinal:yyyy-MM-dd}' AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 1 GROUP BY venda.id_loja, mercadologico.id, (date_trunc('month'::text, venda.data::timestamp with time zone)) ORDER BY venda.id_loja, mercadologico.id, (date_trunc('month'::text, venda.data::timestamp with time zone))";
                        break;
                    case 2:
                        SQL = $"SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, venda.data::timestamp with time zone) AS data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 WHERE venda.id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial:yyyy-MM-dd}' AND '{dataMediaFinal:yyyy-MM-dd}' AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 2 GROUP BY venda.id_loja, mercadologico.id, (date_trunc('month'::text, venda.data::timestamp with time zone)) ORDER BY venda.id_loja, mercadologico.id, (date_trunc('month'::text, venda.data::timestamp with time zone))";
                        break;
                    case 3:
                        SQL = $"SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, venda.data::timestamp with time zone) AS data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3 WHERE venda.id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial:yyyy-MM-dd}' AND '{dataMediaFinal:yyyy-MM-dd}' AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 3 GROUP BY venda.id_loja, mercadologico.id, (date_trunc('month'::text, venda.data::timestamp with time zone)) ORDER BY venda.id_loja, mercadologico.id, (date_trunc('month'::text, venda.data::timestamp with time zone))";
                        break;
                }

                using (var cmdSales = new NpgsqlCommand(SQL, conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Data receives the month start produced by date_trunc, not an actual
                            // sale date.
                            venda.Add(new MonitoramentoOrcamentoVendaCustoMesOutputDTO
                            {
                                Id = reader.GetInt32(0),
                                Id_Loja = reader.GetInt32(1),
                                Id_Mercadologico = reader.GetInt32(2),
                                Nivel = reader.GetInt32(3),
                                Data = reader.GetDateTime(4),
                                VendaLiquida = reader.GetDecimal(5),
                                CustoComImposto = reader.GetDecimal(6)
                            });
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns the same figures as the monthly method, but per day. There is one row per store,
    /// node and sale date inside the inclusive range, ordered by node and then date.
    /// </summary>
    public Task<List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO>> BuscarMonitoramentoOrcamentoVendaCustoDiaPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO> venda = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                string SQL = string.Empty;
                // The three cases differ only in join depth and in the m.nivel value. Any change
                // to the SELECT list has to be repeated in all three so the reader positions below
                // stay valid.
                switch (nivel)
                {
                    case 1:
                        SQL = $"SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, venda.data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 WHERE id_loja = {id_loja} AND data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 1 GROUP BY venda.id_loja, mercadologico.id, venda.data ORDER BY venda.id_loja, mercadologico.id, venda.data";
                        break;
                    case 2:
                        SQL = $"SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, venda.data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 WHERE id_loja = {id_loja} AND data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 2 GROUP BY venda.id_loja, mercadologico.id, venda.data ORDER BY venda.id_loja, mercadologico.id, venda.data";
                        break;
                    case 3:
                        SQL = $"SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, venda.data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3 WHERE id_loja = {id_loja} AND data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 3 GROUP BY venda.id_loja, mercadologico.id, venda.data ORDER BY venda.id_loja, mercadologico.id, venda.data";
                        break;
                }

                using (var cmdSales = new NpgsqlCommand(SQL, conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            venda.Add(new MonitoramentoOrcamentoVendaCustoDiaOutputDTO
                            {
                                Id = reader.GetInt32(0),
                                Id_Loja = reader.GetInt32(1),
                                Id_Mercadologico = reader.GetInt32(2),
                                Nivel = reader.GetInt32(3),
                                Data = reader.GetDateTime(4),
                                VendaLiquida = reader.GetDecimal(5),
                                CustoComImposto = reader.GetDecimal(6)
                            });
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Single-day overload of the method above. The SQL is identical except that the range test
    /// becomes data = dia, so each node gets at most one row. Calling the range overload with the
    /// same date at both ends returns the same rows.
    /// </summary>
    public Task<List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO>> BuscarMonitoramentoOrcamentoVendaCustoDiaPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dia)
    {
        try
        {
            List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO> venda = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                string SQL = string.Empty;
                // Only nodes that are both listed in mercadologicosId and at the requested level
                // appear. A listed id belonging to another level matches no row, because both
                // conditions must hold.
                switch (nivel)
                {
                    case 1:
                        SQL = $"SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, venda.data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 WHERE id_loja = {id_loja} AND data = '{dia:yyyy-MM-dd}' AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 1 GROUP BY venda.id_loja, mercadologico.id, venda.data ORDER BY venda.id_loja, mercadologico.id, venda.data";
                        break;
                    case 2:
                        SQL = $"SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, venda.data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 WHERE id_loja = {id_loja} AND data = '{dia:yyyy-MM-dd}' AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 2 GROUP BY venda.id_loja, mercadologico.id, venda.data ORDER BY venda.id_loja, mercadologico.id, venda.data";
                        break;
                    case 3:
                        SQL = $"SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, venda.data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3 WHERE id_loja = {id_loja} AND data = '{dia:yyyy-MM-dd}' AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 3 GROUP BY venda.id_loja, mercadologico.id, venda.data ORDER BY venda.id_loja, mercadologico.id, venda.data";
                        break;
                }

                using (var cmdSales = new NpgsqlCommand(SQL, conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            venda.Add(new MonitoramentoOrcamentoVendaCustoDiaOutputDTO
                            {
                                Id = reader.GetInt32(0),
                                Id_Loja = reader.GetInt32(1),
                                Id_Mercadologico = reader.GetInt32(2),
                                Nivel = reader.GetInt32(3),
                                Data = reader.GetDateTime(4),
                                VendaLiquida = reader.GetDecimal(5),
                                CustoComImposto = reader.GetDecimal(6)
                            });
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    #endregion
    #region Métodos Analytics
    /// <summary>
    /// Ranks products by net sales. For the stores in lojasId and the inclusive range, it sums
    /// quantity and valortotal per product, optionally restricted to one mercadologico path. It
    /// then sorts by value descending and keeps the first top rows. The INNER JOIN with produto
    /// leaves out sales whose product row does not exist.
    /// </summary>
    public Task<Collection<ListaProdutoDTO>> BuscarListaVendaProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0)
    {
        try
        {
            Collection<ListaProdutoDTO> venda = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                // The base query ends after the date condition. The switch appends the path
                // filter, and GROUP BY, ORDER BY and LIMIT are added when the command is built, so
                // these pieces must be joined in this order.
                var SQL = $"SELECT v.id_produto, p.descricaocompleta, COALESCE(SUM(v.quantidade), 0) AS Quantidade, COALESCE(SUM(v.valortotal), 0) AS Valor FROM public.venda v INNER JOIN public.produto p on p.id = v.id_produto WHERE v.id_loja IN ({string.Join(",", lojasId)}) AND v.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'";

                // nivel sets how many codes of the path must match. Example: nivel 2 with
                // mercadologico1 = 4 and mercadologico2 = 11 keeps products whose first two codes
                // are 4 and 11, whatever their deeper codes. nivel 0, the default, or any value
                // outside 1 to 5 adds no filter and ranks every product.
                switch (nivel)
                {
                    case 1:
                        SQL += $"AND p.mercadologico1 = {mercadologico1}";
                        break;
                    case 2:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;
                    case 3:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;
                    case 4:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;
                    case 5:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }

                // With the default top of 0, LIMIT 0 returns no rows, so callers need a positive
                // count to get results. When products tie on Valor at the cut-off, which ones are
                // kept is not defined by the ORDER BY.
                using (var cmdSales = new NpgsqlCommand($"{SQL} GROUP BY v.id_produto, p.descricaocompleta ORDER BY Valor DESC LIMIT {top}", conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            venda.Add(new ListaProdutoDTO
                            {
                                ProdutoId = reader.GetInt32(0),
                                Descricao = reader.GetString(1),
                                Quantidade = reader.GetInt64(2),
                                Valor = reader.GetDecimal(3)
                            });
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Works like BuscarListaVendaProdutoPor but ranks by contribution, which is net sales minus
    /// cost with tax. Example: a product sold in two rows with valortotal 10 and 20 and costs of 3
    /// × 2 and 4 × 3 gets 30 − 18 = 12. Products with a negative contribution sort last.
    /// </summary>
    public Task<Collection<ListaProdutoDTO>> BuscarListaContribuicaoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0)
    {
        try
        {
            Collection<ListaProdutoDTO> venda = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                // COALESCE wraps the whole difference, so a NULL from either SUM yields 0 instead
                // of NULL. The ORDER BY Valor added below refers to this alias, not to a venda
                // column.
                var SQL = $"SELECT v.id_produto, p.descricaocompleta, COALESCE(SUM(v.quantidade), 0) AS Quantidade, COALESCE((SUM(v.valortotal) - SUM(v.custocomimposto * v.quantidade)), 0) AS Valor FROM public.venda v INNER JOIN public.produto p on p.id = v.id_produto WHERE v.id_loja IN ({string.Join(",", lojasId)}) AND v.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'";

                switch (nivel)
                {
                    case 1:
                        SQL += $"AND p.mercadologico1 = {mercadologico1}";
                        break;
                    case 2:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;
                    case 3:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;
                    case 4:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;
                    case 5:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }

                using (var cmdSales = new NpgsqlCommand($"{SQL} GROUP BY v.id_produto, p.descricaocompleta ORDER BY Valor DESC LIMIT {top}", conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            venda.Add(new ListaProdutoDTO
                            {
                                ProdutoId = reader.GetInt32(0),
                                Descricao = reader.GetString(1),
                                Quantidade = reader.GetInt64(2),
                                Valor = reader.GetDecimal(3)
                            });
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns totals for the whole selection as a single DTO: net sales, sales under oferta, and
    /// cost with tax. The selection is the given stores, the inclusive range and the optional
    /// mercadologico path.
    /// </summary>
    public Task<VendaCustoDTO> BuscarVendaCustoTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
    {
        try
        {
            VendaCustoDTO venda = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                var SQL = $"SELECT COALESCE(SUM(v.valortotal), 0) AS vendaliquida, COALESCE(SUM(CASE WHEN v.oferta = True THEN v.valortotal ELSE 0 END), 0) AS vendaoferta, COALESCE(SUM(v.custocomimposto * v.quantidade), 0) AS custocomimposto FROM public.venda v INNER JOIN public.produto p on p.id = v.id_produto WHERE v.id_loja IN ({string.Join(",", lojasId)}) AND v.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'";
                switch (nivel)
                {
                    case 1:
                        SQL += $"AND p.mercadologico1 = {mercadologico1}";
                        break;
                    case 2:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;
                    case 3:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;
                    case 4:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;
                    case 5:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }

                using (var cmdSales = new NpgsqlCommand(SQL, conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        // An aggregate without GROUP BY always returns exactly one row, so this
                        // loop runs once. With no matching sales, all three values come back as 0
                        // through COALESCE.
                        while (reader.Read())
                        {
                            // VendaComOferta receives the vendaoferta column. The share without
                            // oferta is not computed here; it equals VendaLiquida minus this value
                            // whenever no row has a NULL oferta.
                            venda.VendaLiquida = reader.GetDecimal(0);
                            venda.VendaComOferta = reader.GetDecimal(1);
                            venda.CustoComImposto = reader.GetDecimal(2);
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns the same totals as BuscarVendaCustoTotalPor, split by store. Each store with at
    /// least one matching sale gets one DTO. Stores in lojasId without sales are absent instead of
    /// appearing with zeros.
    /// </summary>
    public Task<Collection<VendaCustoDTO>> BuscarVendaCustoGrupoLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
    {
        try
        {
            Collection<VendaCustoDTO> venda = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                var SQL = $"SELECT v.id_loja, COALESCE(SUM(v.valortotal), 0) AS vendaliquida, COALESCE(SUM(CASE WHEN v.oferta = True THEN v.valortotal ELSE 0 END), 0) AS vendaoferta, COALESCE(SUM(v.custocomimposto * v.quantidade), 0) AS custocomimposto FROM public.venda v INNER JOIN public.produto p on p.id = v.id_produto WHERE v.id_loja IN ({string.Join(",", lojasId)}) AND v.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'";
                switch (nivel)
                {
                    case 1:
                        SQL += $"AND p.mercadologico1 = {mercadologico1}";
                        break;
                    case 2:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;
                    case 3:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;
                    case 4:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;
                    case 5:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }

                // The spaces added before GROUP BY keep it apart from the appended path filter or
                // from the date literal when no filter was added.
                using (var cmdSales = new NpgsqlCommand(SQL + " " + " GROUP BY v.id_loja", conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            venda.Add(new VendaCustoDTO
                            {
                                Id_Loja = reader.GetInt32(0),
                                VendaLiquida = reader.GetDecimal(1),
                                VendaComOferta = reader.GetDecimal(2),
                                CustoComImposto = reader.GetDecimal(3)
                            });
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns net sales, quantity and cost with tax per product for the selection. Rows are
    /// ordered by net sales descending, with no row limit, unlike the two ranking methods.
    /// </summary>
    public Task<Collection<VendaCustoDTO>> BuscarVendaCustoGrupoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
    {
        try
        {
            Collection<VendaCustoDTO> venda = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                var SQL = $"SELECT v.id_produto, p.descricaocompleta, COALESCE(SUM(v.quantidade), 0) AS quantidade, COALESCE(SUM(v.valortotal), 0) AS vendaliquida, COALESCE(SUM(v.custocomimposto * v.quantidade), 0) AS custocomimposto FROM public.venda v INNER JOIN public.produto p on p.id = v.id_produto WHERE v.id_loja IN ({string.Join(",", lojasId)}) AND v.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'";

                switch (nivel)
                {
                    case 1:
                        SQL += $"AND p.mercadologico1 = {mercadologico1}";
                        break;
                    case 2:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;
                    case 3:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;
                    case 4:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;
                    case 5:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }

                using (var cmdSales = new NpgsqlCommand(SQL + " " + " GROUP BY v.id_produto, p.descricaocompleta ORDER BY vendaliquida DESC", conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Quantidade is read as a decimal here. ProdutoId and Descricao are
                            // filled from the query, while Id_Loja and VendaComOferta are not set.
                            venda.Add(new VendaCustoDTO
                            {
                                ProdutoId = reader.GetInt32(0),
                                Descricao = reader.GetString(1),
                                Quantidade = reader.GetDecimal(2),
                                VendaLiquida = reader.GetDecimal(3),
                                CustoComImposto = reader.GetDecimal(4)
                            });
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns net sales, quantity and cost grouped by mercadologico node. tipoExibicao picks the
    /// level of the nodes shown (1 to 5). nivel, together with mercadologico1 to mercadologico5,
    /// picks an optional path filter. That filter is applied only when mercadologico1 is greater
    /// than zero. Rows come back sorted by node description.
    /// </summary>
    public Task<Collection<VendaCustoDTO>> BuscarVendaCustoGrupoMercadologicoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 1, int tipoExibicao = 1)
    {
        try
        {
            Collection<VendaCustoDTO> venda = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                string selectColumns = string.Empty;
                string joinClause = string.Empty;
                string groupByColumns = string.Empty;
                string whereClause = string.Empty;

                // Each case prepares three fragments for the chosen level: the codes to group by,
                // a display code, and the join on the first N code columns. The group-by and
                // select fragments end with a comma because the fixed SQL continues with
                // m.descricao. The query also requires m.nivel = tipoExibicao, so each product is
                // counted under its node at exactly that level.
                switch (tipoExibicao)
                {
                    case 1:
                        groupByColumns = "m.mercadologico1,";
                        // The '000' pattern of to_char zero-pads each code to three digits, and
                        // the deeper cases join the codes with dots. PostgreSQL's to_char also
                        // reserves a leading sign position, which appears as a space. So codes 1,
                        // 12 and 3 at level 3 read as ' 001. 012. 003'.
                        selectColumns = "to_char(m.mercadologico1, '000') AS mercadologicoId,";
                        joinClause = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1";
                        break;
                    case 2:
                        groupByColumns = "m.mercadologico1, m.mercadologico2,";
                        selectColumns = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000')) AS mercadologicoId,";
                        joinClause = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2";
                        break;
                    case 3:
                        groupByColumns = "m.mercadologico1, m.mercadologico2, m.mercadologico3,";
                        selectColumns = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000')) AS mercadologicoId,";
                        joinClause = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3";
                        break;
                    case 4:
                        groupByColumns = "m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4,";
                        selectColumns = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000')) AS mercadologicoId,";
                        joinClause = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 AND m.mercadologico4 = p.mercadologico4";
                        break;
                    case 5:
                        groupByColumns = "m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4, m.mercadologico5,";
                        selectColumns = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000'), '.' ,to_char(m.mercadologico5, '000')) AS mercadologicoId,";
                        joinClause = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 AND m.mercadologico4 = p.mercadologico4 AND m.mercadologico5 = p.mercadologico5";
                        break;
                }

                // Comparing an int? with > 0 is false when it is null, so a missing first-level
                // code skips the path filter whatever nivel says. Otherwise nivel decides how many
                // codes must match, as in the other analytics methods.
                if (mercadologico1 > 0)
                {
                    switch (nivel)
                    {
                        case 1:
                            whereClause = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            whereClause = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            whereClause = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            whereClause = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            whereClause = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }
                }

                // Column 0 is m.id. The display code from selectColumns lands at position 1, which
                // is why the reader expects a string there. whereClause may be empty, which only
                // leaves extra spaces in the SQL.
                using (var cmdSales = new NpgsqlCommand(
                    $"SELECT m.id, {selectColumns} m.descricao, " +
                    $"COALESCE(SUM(v.quantidade), 0) AS quantidade, " +
                    $"COALESCE(SUM(v.valortotal), 0) AS vendaliquida, " +
                    $"COALESCE(SUM(v.custocomimposto * v.quantidade), 0) AS custocomimposto " +
                    $"FROM public.venda v " +
                    $"INNER JOIN public.produto p on p.id = v.id_produto {joinClause} " +
                    $"WHERE v.id_loja IN ({string.Join(",", lojasId)}) AND v.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' {whereClause} AND m.nivel = {tipoExibicao} " +
                    $"GROUP BY m.id, {groupByColumns} m.descricao " +
                    $"ORDER BY m.descricao", conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // MercadologicoId takes m.id and Mercadologico takes the formatted
                            // code. The two names are easy to mix up when changing the column
                            // order.
                            venda.Add(new VendaCustoDTO
                            {
                                MercadologicoId = reader.GetInt32(0),
                                Mercadologico = reader.GetString(1),
                                Descricao = reader.GetString(2),
                                Quantidade = reader.GetDecimal(3),
                                VendaLiquida = reader.GetDecimal(4),
                                CustoComImposto = reader.GetDecimal(5)
                            });
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns net sales and cost with tax for one store over an inclusive range, with no category
    /// filter. Like BuscarVendaCustoTotalPor, the aggregate always yields one row, with 0 totals
    /// when there are no sales.
    /// </summary>
    public Task<VendaCustoDTO> BuscarVendaCustoPor(int lojaId, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            VendaCustoDTO venda = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();
                // No produto join is made here, so sales of products missing from produto still
                // count, unlike the analytics methods that use an INNER JOIN.
                using (var cmdSales = new NpgsqlCommand($"SELECT COALESCE(SUM(v.valortotal), 0) AS vendaliquida, COALESCE(SUM(v.custocomimposto * v.quantidade), 0) AS custocomimposto FROM public.venda v WHERE v.id_loja = {lojaId} AND v.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'", conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            venda.VendaLiquida = reader.GetDecimal(0);
                            venda.CustoComImposto = reader.GetDecimal(1);
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns the highest sale price per product per month for the selection. DATE_TRUNC('month')
    /// folds each sale date to the 1st of its month, and MAX(precovenda) keeps the largest price
    /// seen that month. There is one row per product and month in which it sold.
    /// </summary>
    public Task<Collection<ProdutoEvolucaoPrecoDTO>> BuscarProdutoEvolucaoPrecoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
    {
        try
        {
            Collection<ProdutoEvolucaoPrecoDTO> venda = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                // MAX runs over all selected stores together, so one store's higher price sets the
                // value for the month.
                var SQL = $"SELECT v.id_produto, p.descricaocompleta, DATE_TRUNC('month', v.data) AS periodo, MAX(v.precovenda) AS precovenda FROM public.venda v INNER JOIN public.produto p ON p.id = v.id_produto WHERE v.id_loja IN ({string.Join(",", lojasId)}) AND v.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'";

                switch (nivel)
                {
                    case 1:
                        SQL += $"AND p.mercadologico1 = {mercadologico1}";
                        break;
                    case 2:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;
                    case 3:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;
                    case 4:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;
                    case 5:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }

                // ORDER BY covers only the product id, so rows of one product stay together but
                // their months are not guaranteed to come in order. A caller needing a time series
                // has to sort by Periodo.
                using (var cmdSales = new NpgsqlCommand(SQL + " " + " GROUP BY v.id_produto, p.descricaocompleta, DATE_TRUNC('month', v.data) ORDER BY v.id_produto", conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            venda.Add(new ProdutoEvolucaoPrecoDTO
                            {
                                ProdutoId = reader.GetInt32(0),
                                Descricao = reader.GetString(1),
                                Periodo = reader.GetDateTime(2),
                                PrecoVenda = reader.GetDecimal(3),
                            });
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns the value of sales returns per store, taken from outgoing invoices (notasaida)
    /// rather than from venda. It counts items of invoices whose two status ids equal 1 and whose
    /// exit type is listed in entradasaidatipodevolucaovenda. Their valortotal is summed per store
    /// over the inclusive datasaida range.
    /// </summary>
    public Task<Collection<VendaDevolucaoDTO>> BuscarVendaDevolucaoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
    {
        try
        {
            Collection<VendaDevolucaoDTO> venda = new();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                // The subquery lists the exit types that count as sale returns, so rows added to
                // that table change these totals without code changes. The produto join is there
                // only for the optional path filter appended below.
                var SQL = $"SELECT ns.id_loja, SUM(nsi.valortotal) AS valortotal FROM notasaidaitem AS nsi INNER JOIN notasaida AS ns ON ns.id = nsi.id_notasaida INNER JOIN produto AS p ON p.id = nsi.id_produto WHERE ns.id_situacaonotasaida = 1 AND ns.id_situacaonfe = 1 AND nsi.id_tiposaida IN (SELECT id_tiposaida FROM entradasaidatipodevolucaovenda) AND ns.id_loja IN ({string.Join(",", lojasId)}) AND ns.datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'";

                switch (nivel)
                {
                    case 1:
                        SQL += $"AND p.mercadologico1 = {mercadologico1}";
                        break;
                    case 2:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;
                    case 3:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;
                    case 4:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;
                    case 5:
                        SQL += $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }

                // Stores without qualifying items produce no row, so the result can hold fewer
                // entries than lojasId.
                using (var cmdSales = new NpgsqlCommand(SQL + " " + " GROUP BY ns.id_loja", conn))
                {
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            venda.Add(new VendaDevolucaoDTO
                            {
                                Id_Loja = reader.GetInt32(0),
                                Valor = reader.GetDecimal(1)
                            });
                        }
                    }
                }

                return Task.FromResult(venda);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
    #endregion
}

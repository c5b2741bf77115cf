/*
 * Reads loss records from the PostgreSQL table perda and totals cost with tax times quantity,
 * grouped by day, reason, store, product, category node or month depending on the report. Every
 * query method opens its own connection, builds one SQL text, reads the rows into DTOs and closes
 * the connection before returning, so no state is shared between calls. The work runs
 * synchronously and the finished result is wrapped in a completed Task. Category filters follow
 * the five-code hierarchy mercadologico1..5, where a level n filter compares the first n codes of
 * the product. ConverterIds turns a comma list of reason ids into the array parameter that the
 * monitoring queries use to exclude reasons.
 */
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Threading.Tasks;

namespace Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// Holds no fields of its own, so its methods are independent and can be called in any order.
    /// </summary>
    public class PerdaRepository : RepositoryBase, IPerdaRepository
    {
        #region -> Demonstrativo Gerencial de Perdas

        /// <summary>
        /// Builds the loss lines of the management statement for one store and period. With
        /// dreDetalhe the totals are split per day and per reason; without it there is one row per
        /// day labelled PERDA. Both variants sum cost with tax times quantity.
        /// </summary>
        public Task<List<DemonstrativoGerencialPerdaOutputDTO>> BuscarPor(int id_loja, bool dreDetalhe, DateTime dataInicial, DateTime dataFinal)
        {
            // Any failure is rethrown as a plain Exception carrying only the original message, so
            // callers see neither the original exception type nor its stack trace.
            try
            {
                var instances = new List<DemonstrativoGerencialPerdaOutputDTO>();
                // The using block closes the connection when the method returns or when the query
                // or the reader throws.
                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();
                    var sql = string.Empty;

                    // In detail mode the LEFT JOIN keeps losses that have no reason. CONCAT
                    // ignores NULL in PostgreSQL, so those rows read 'Perda-' and are grouped
                    // together. Each cost times quantity is cast to numeric(14,4) before summing.
                    // Both dates are written as yyyy-MM-dd, so the time of day is dropped and
                    // BETWEEN includes both boundary days.
                    if (dreDetalhe)
                        sql = $"SELECT p.id_loja, p.data, CONCAT('Perda-', t.descricao) AS descricao," +
                            $" SUM((p.custocomimposto * p.quantidade)::numeric(14,4)) AS valortotal" +
                            $" FROM public.perda p" +
                            $" LEFT JOIN tipomotivoperda t ON t.id = p.id_tipomotivoperda" +
                            $" WHERE p.id_loja = {id_loja} AND p.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'" +
                            $" GROUP BY p.id_loja, p.data, t.descricao ORDER BY p.data";
                    else
                        sql = $"SELECT p.id_loja, p.data, 'PERDA' AS descricao," +
                            $" SUM((p.custocomimposto * p.quantidade)::numeric(14,4)) AS valortotal" +
                            $" FROM public.perda p" +
                            $" WHERE p.id_loja = {id_loja} AND p.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'" +
                            $" GROUP BY p.id_loja, p.data ORDER BY p.data";

                    // No parameters are bound; the store id and both dates are already written
                    // into the SQL text.
                    using (var cmd = new NpgsqlCommand(sql, conn))
                    {
                        using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            // Rows arrive ordered by day. In detail mode one day can yield several
                            // rows, one per reason.
                            while (reader.Read())
                            {
                                // Ordinals follow the SELECT list. Id is set to 0 because each row
                                // is an aggregate and the query returns no record id.
                                instances.Add(new DemonstrativoGerencialPerdaOutputDTO
                                {
                                    Id = 0,
                                    Id_Loja = reader.GetInt32(0),
                                    Data = reader.GetDateTime(1),
                                    Descricao = reader.GetString(2),
                                    ValorTotal = reader.GetDecimal(3)
                                });
                            }
                        }
                    }
                    // An empty list comes back when the store has no losses in the period.
                    return Task.FromResult(instances);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        #endregion

        #region -> Monitoramento de Perdas

        /// <summary>
        /// Loss cost for one store on one day, per category node at level nivel, leaving out the
        /// reasons listed in id_tipomotivoperda.
        /// </summary>
        public Task<List<MonitoramentoPerdaOutputDTO>> BuscarPor(int id_loja, string id_tipomotivoperda, int nivel, DateTime data)
        {
            try
            {
                var instances = new List<MonitoramentoPerdaOutputDTO>();
                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();
                    var sql = string.Empty;

                    // Only levels 1, 2 and 3 assign a query. Each deeper level adds one code to
                    // the join, so the mercadologico rows matched share the product's first nivel
                    // codes, and the m.nivel condition keeps only the nodes at that depth. Losses
                    // whose product has no matching node get a NULL m.nivel from the LEFT JOIN,
                    // fail the WHERE and drop out.
                    switch (nivel)
                    {
                        case 1:
                            // Level 1 joins on mercadologico1 alone: a product with codes 4.2.7
                            // matches every node whose first code is 4, and m.nivel = 1 keeps the
                            // level-1 ones. ROUND(..., 2) is applied to the day's sum, not to each
                            // line. q.data is compared to a single day.
                            sql = $"SELECT q.id_loja, m.id AS id_mercadologico, m.nivel, q.data, ROUND(SUM(q.custocomimposto * q.quantidade), 2) AS custocomimposto" +
                                   $" FROM perda q" +
                                   $" LEFT JOIN produto p ON p.id = q.id_produto" +
                                   $" LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1" +
                                   $" WHERE q.id_loja = {id_loja} AND q.data = '{data.ToString("yyyy-MM-dd")}' AND q.id_tipomotivoperda <> ALL(@id_tipomotivoperda) AND m.nivel = 1" +
                                   $" GROUP BY q.id_loja, m.id, q.data";
                            break;
                        case 2:
                            // Level 2 also matches mercadologico2, so a product 4.2.7 is counted
                            // under the level-2 nodes with codes 4.2.
                            sql = $"SELECT q.id_loja, m.id AS id_mercadologico, m.nivel, q.data, ROUND(SUM(q.custocomimposto * q.quantidade), 2) AS custocomimposto" +
                                   $" FROM perda q" +
                                   $" LEFT JOIN produto p ON p.id = q.id_produto" +
                                   $" LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2" +
                                   $" WHERE q.id_loja = {id_loja} AND q.data = '{data.ToString("yyyy-MM-dd")}' AND q.id_tipomotivoperda <> ALL(@id_tipomotivoperda) AND m.nivel = 2" +
                                   $" GROUP BY q.id_loja, m.id, q.data";
                            break;
                        case 3:
                            // Level 3 matches the first three codes, so a product 4.2.7 is counted
                            // under the level-3 nodes with codes 4.2.7.
                            sql = $"SELECT q.id_loja, m.id AS id_mercadologico, m.nivel, q.data, ROUND(SUM(q.custocomimposto * q.quantidade), 2) AS custocomimposto" +
                                   $" FROM perda q" +
                                   $" LEFT JOIN produto p ON p.id = q.id_produto" +
                                   $" LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3" +
                                   $" WHERE q.id_loja = {id_loja} AND q.data = '{data.ToString("yyyy-MM-dd")}' AND q.id_tipomotivoperda <> ALL(@id_tipomotivoperda) AND m.nivel = 3" +
                                   $" GROUP BY q.id_loja, m.id, q.data";
                            break;
                    }

                    using (var cmd = new NpgsqlCommand(sql, conn))
                    {
                        // The reason ids are bound as an int array. In PostgreSQL, x <> ALL over
                        // an empty array is true, so an empty or unparsable list excludes no
                        // reason. With "2,5", losses with reason 2 or 5 are left out. A loss with
                        // a NULL reason gives NULL against a non-empty array and drops out too.
                        cmd.Parameters.AddWithValue("id_tipomotivoperda", ConverterIds(id_tipomotivoperda));
                        using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                // Both monitoring queries fill this DTO with the same column
                                // order, so their rows line up on Id_Loja and Id_Mercadologico.
                                instances.Add(new MonitoramentoPerdaOutputDTO
                                {
                                    Id = 0,
                                    Id_Loja = reader.GetInt32(0),
                                    Id_Mercadologico = reader.GetInt32(1),
                                    Nivel = reader.GetInt32(2),
                                    Data = reader.GetDateTime(3),
                                    CustoComImposto = reader.GetDecimal(4)
                                });
                            }
                        }
                    }
                    return Task.FromResult(instances);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Monthly loss cost for one store per given category node over the averaging window, with
        /// the same reason exclusion as the daily query. date_trunc('month') maps each loss date to
        /// the start of its month, so a window covering three months yields up to three rows per
        /// node. mercadologicosId is written inline into IN (...) and must hold at least one id.
        /// </summary>
        public Task<List<MonitoramentoPerdaOutputDTO>> BuscarPor(int id_loja, string id_tipomotivoperda, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal)
        {
            try
            {
                var instances = new List<MonitoramentoPerdaOutputDTO>();
                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();
                    var sql = string.Empty;

                    // The levels and joins are the same as in the daily query, and only levels 1
                    // to 3 build a statement.
                    switch (nivel)
                    {
                        case 1:
                            // The data column holds the month start as a timestamp with time zone,
                            // which GetDateTime reads back. ORDER BY covers only store and node,
                            // so the order of months within a node is not fixed by the query.
                            sql = $"SELECT perda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, perda.data::timestamp with time zone) AS data, round(sum(perda.custocomimposto * perda.quantidade), 2) AS custocomimposto" +
                                   $" FROM perda LEFT JOIN produto ON produto.id = perda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1" +
                                   $" WHERE perda.id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial.ToString("yyyy-MM-dd")}' AND '{dataMediaFinal.ToString("yyyy-MM-dd")}' AND perda.id_tipomotivoperda <> ALL(@id_tipomotivoperda) AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 1" +
                                   $" GROUP BY perda.id_loja, mercadologico.id, (date_trunc('month'::text, perda.data::timestamp with time zone)) ORDER BY perda.id_loja, mercadologico.id";
                            break;
                        case 2:
                            // Level 2 matches the first two codes, as in the daily query.
                            sql = $"SELECT perda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, perda.data::timestamp with time zone) AS data, round(sum(perda.custocomimposto * perda.quantidade), 2) AS custocomimposto" +
                                   $" FROM perda LEFT JOIN produto ON produto.id = perda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2" +
                                   $" WHERE perda.id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial.ToString("yyyy-MM-dd")}' AND '{dataMediaFinal.ToString("yyyy-MM-dd")}' AND perda.id_tipomotivoperda <> ALL(@id_tipomotivoperda) AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 2" +
                                   $" GROUP BY perda.id_loja, mercadologico.id, (date_trunc('month'::text, perda.data::timestamp with time zone)) ORDER BY perda.id_loja, mercadologico.id";
                            break;
                        case 3:
                            // Level 3 matches the first three codes, as in the daily query.
                            sql = $"SELECT perda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, perda.data::timestamp with time zone) AS data, round(sum(perda.custocomimposto * perda.quantidade), 2) AS custocomimposto" +
                                   $" FROM perda LEFT JOIN produto ON produto.id = perda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3" +
                                   $" WHERE perda.id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial.ToString("yyyy-MM-dd")}' AND '{dataMediaFinal.ToString("yyyy-MM-dd")}' AND perda.id_tipomotivoperda <> ALL(@id_tipomotivoperda) AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 3" +
                                   $" GROUP BY perda.id_loja, mercadologico.id, (date_trunc('month'::text, perda.data::timestamp with time zone)) ORDER BY perda.id_loja, mercadologico.id";
                            break;
                    }

                    using (var cmd = new NpgsqlCommand(sql, conn))
                    {
                        // The same array binding as the daily query, so an empty reason list
                        // excludes nothing here as well.
                        cmd.Parameters.AddWithValue("id_tipomotivoperda", ConverterIds(id_tipomotivoperda));
                        using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                // Id stays 0 because each row is a monthly aggregate rather than a
                                // stored record.
                                instances.Add(new MonitoramentoPerdaOutputDTO
                                {
                                    Id = 0,
                                    Id_Loja = reader.GetInt32(0),
                                    Id_Mercadologico = reader.GetInt32(1),
                                    Nivel = reader.GetInt32(2),
                                    Data = reader.GetDateTime(3),
                                    CustoComImposto = reader.GetDecimal(4)
                                });
                            }
                        }
                    }
                    // Rows come back in store and node order, ready for the caller to group per
                    // node.
                    return Task.FromResult(instances);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        private static int[] ConverterIds(string ids)
        {
            var valores = new List<int>();
            if (string.IsNullOrWhiteSpace(ids))
                return valores.ToArray();

            foreach (var parte in ids.Split(','))
            {
                if (int.TryParse(parte.Trim(), out var valor))
                    valores.Add(valor);
            }
            return valores.ToArray();
        }

        #endregion

        #region -> Inteligência no Estoque Perda Valorizada

        /// <summary>
        /// Loss value per store for a set of stores and a period, optionally limited to one
        /// category node. nivel sets how many product codes are compared, and 0 or any value
        /// outside 1..5 adds no filter. Each code up to nivel needs a value, because a null int?
        /// interpolates as empty text. lojasId is written inline and must hold at least one id.
        /// </summary>
        public Task<Collection<EstoquePerdaDTO>> BuscarValorGrupoLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var instances = new Collection<EstoquePerdaDTO>();
                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();
                    // The INNER JOIN with produto drops losses whose product row is missing. The
                    // sum is grouped per store, so a store with no matching loss returns no row
                    // rather than a zero.
                    string sql = $"SELECT e.id_loja, COALESCE(SUM(e.custocomimposto * e.quantidade), 0) AS valor FROM public.perda e INNER JOIN produto p ON p.id = e.id_produto WHERE e.id_loja IN ({string.Join(",", lojasId)}) AND e.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'";
                    string where_sql = string.Empty;

                    switch (nivel)
                    {
                        case 1:
                            // Level 1 compares only the top code, so every product under that
                            // top-level node is counted.
                            where_sql = $"AND p.mercadologico1 = {mercadologico1}";
                            break;

                        case 2:
                            // For example, level 2 with codes 5 and 3 appends "AND
                            // p.mercadologico1 = 5 AND p.mercadologico2 = 3".
                            where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;

                        case 3:
                            where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;

                        case 4:
                            where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;

                        case 5:
                            where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    // The filter sits between the base WHERE and GROUP BY with spaces on both
                    // sides, so an empty filter still leaves a valid statement.
                    using (var cmd = new NpgsqlCommand(sql + " " + where_sql + " GROUP BY e.id_loja", conn))
                    {
                        using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                instances.Add(new EstoquePerdaDTO
                                {
                                    Id_Loja = reader.GetInt32(0),
                                    Valor = reader.GetDecimal(1)
                                });
                            }
                        }
                    }
                    return Task.FromResult(instances);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Uses the same store, period and category filter as the per-store query, but totals
        /// quantity and value per product. descricaocompleta is in GROUP BY because it is selected
        /// next to the product id.
        /// </summary>
        public Task<Collection<EstoquePerdaGrupoDTO>> BuscarValorGrupoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var instances = new Collection<EstoquePerdaGrupoDTO>();
                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();
                    string sql = $"SELECT e.id_produto, p.descricaocompleta, COALESCE(SUM(e.quantidade), 0) AS quantidade, COALESCE(SUM(e.custocomimposto * e.quantidade), 0) AS valor FROM public.perda e INNER JOIN produto p ON p.id = e.id_produto WHERE e.id_loja IN ({string.Join(",", lojasId)}) AND e.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'";
                    string where_sql = string.Empty;

                    switch (nivel)
                    {
                        case 1:
                            where_sql = $"AND p.mercadologico1 = {mercadologico1}";
                            break;

                        case 2:
                            where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;

                        case 3:
                            where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;

                        case 4:
                            where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;

                        case 5:
                            where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    // Grouping per product adds the losses of all the listed stores together.
                    using (var cmd = new NpgsqlCommand(sql + " " + where_sql + " GROUP BY e.id_produto, p.descricaocompleta", conn))
                    {
                        using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                // Quantity is read as a decimal sum of the loss quantities, so
                                // fractional units are kept.
                                instances.Add(new EstoquePerdaGrupoDTO
                                {
                                    ProdutoId = reader.GetInt32(0),
                                    Descricao = reader.GetString(1),
                                    Quantidade = reader.GetDecimal(2),
                                    TotalComImposto = reader.GetDecimal(3)
                                });
                            }
                        }
                    }
                    return Task.FromResult(instances);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Loss quantity and value per category node at display level tipoExibicao, optionally
        /// restricted by the nivel filter. tipoExibicao must be 1 to 5, because it is the only
        /// source of the join that defines alias m and it also sets the m.nivel condition.
        /// </summary>
        public Task<Collection<EstoquePerdaGrupoDTO>> BuscarValorGrupoMercadologicoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int tipoExibicao = 0)
        {
            try
            {
                var instances = new Collection<EstoquePerdaGrupoDTO>();
                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();
                    string selectCampos = string.Empty;
                    string joinMercadologico = string.Empty;
                    string selectMercologico = string.Empty;
                    string where_sql = string.Empty;

                    // The three fragments must stay in step: the join matches the first
                    // tipoExibicao codes, the label prints them, and the group list repeats them.
                    // to_char with '000' pads each code to three digits and reserves a leading
                    // sign position, so level 2 codes 5 and 12 read " 005. 012".
                    switch (tipoExibicao)
                    {
                        case 1:
                            selectMercologico = $"m.mercadologico1,";
                            selectCampos = $"to_char(m.mercadologico1, '000') AS mercadologico,";
                            joinMercadologico = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1";
                            break;
                        case 2:
                            selectMercologico = $"m.mercadologico1, m.mercadologico2,";
                            selectCampos = $"CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000')) AS mercadologico,";
                            joinMercadologico = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2";
                            break;
                        case 3:
                            selectMercologico = $"m.mercadologico1, m.mercadologico2, m.mercadologico3,";
                            selectCampos = $"CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000')) AS mercadologico,";
                            joinMercadologico = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3";
                            break;
                        case 4:
                            selectMercologico = $"m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4,";
                            selectCampos = $"CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000')) AS mercadologico,";
                            joinMercadologico = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 AND m.mercadologico4 = p.mercadologico4";
                            break;
                        case 5:
                            selectMercologico = $"m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4, m.mercadologico5,";
                            selectCampos = $"CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000'), '.' ,to_char(m.mercadologico5, '000')) AS mercadologico,";
                            joinMercadologico = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 AND m.mercadologico4 = p.mercadologico4 AND m.mercadologico5 = p.mercadologico5";
                            break;
                    }

                    // Unlike the other queries, the category filter applies only when
                    // mercadologico1 holds a value above zero. With null or 0 every category is
                    // shown, whatever nivel says, because the pattern test is false on null.
                    if (mercadologico1 is > 0)
                    {
                        switch (nivel)
                        {
                            case 1:
                                where_sql = $"AND p.mercadologico1 = {mercadologico1}";
                                break;

                            case 2:
                                where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                                break;

                            case 3:
                                where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                                break;

                            case 4:
                                where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                                break;

                            case 5:
                                where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                                break;
                        }
                    }

                    // The statement is assembled here because its select, join and group parts
                    // depend on tipoExibicao. where_sql starts with AND, and empty fragments leave
                    // only extra spaces. Rows are ordered by node description.
                    string sql = $"SELECT m.id, {selectCampos} m.descricao, COALESCE(SUM(e.quantidade), 0) AS quantidade, COALESCE(SUM(e.custocomimposto * e.quantidade), 0) AS valor FROM public.perda e INNER JOIN produto p ON p.id = e.id_produto {joinMercadologico} WHERE e.id_loja IN ({string.Join(",", lojasId)}) AND e.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' {where_sql} AND m.nivel = {tipoExibicao} GROUP BY m.id, {selectMercologico} m.descricao ORDER BY m.descricao";
                    using (var cmd = new NpgsqlCommand(sql, conn))
                    {
                        using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                // Column 1 is the padded code label and column 2 is the node's own
                                // description.
                                instances.Add(new EstoquePerdaGrupoDTO
                                {
                                    MercadologicoId = reader.GetInt32(0),
                                    Mercadologico = reader.GetString(1),
                                    Descricao = reader.GetString(2),
                                    Quantidade = reader.GetDecimal(3),
                                    TotalComImposto = reader.GetDecimal(4)
                                });
                            }
                        }
                    }
                    return Task.FromResult(instances);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Total loss value across the stores and period, with the same optional category filter.
        /// Without GROUP BY the aggregate returns exactly one row even when nothing matches, and
        /// COALESCE turns the NULL sum into 0, so Valor is 0 rather than missing. Only Valor is set
        /// on the result.
        /// </summary>
        public Task<EstoquePerdaDTO> BuscarValorTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var instance = new EstoquePerdaDTO();
                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();
                    string sql = $"SELECT COALESCE(SUM(e.custocomimposto * e.quantidade), 0) AS valor FROM public.perda e INNER JOIN produto p ON p.id = e.id_produto WHERE e.id_loja IN ({string.Join(",", lojasId)}) AND e.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'";
                    string where_sql = string.Empty;

                    switch (nivel)
                    {
                        case 1:
                            where_sql = $"AND p.mercadologico1 = {mercadologico1}";
                            break;

                        case 2:
                            where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;

                        case 3:
                            where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;

                        case 4:
                            where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;

                        case 5:
                            where_sql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    // There is no GROUP BY, so the filter is the last part of the statement.
                    using (var cmd = new NpgsqlCommand(sql + " " + where_sql, conn))
                    {
                        using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            // The loop body runs once because the ungrouped aggregate yields a
                            // single row.
                            while (reader.Read())
                            {
                                instance.Valor = reader.GetDecimal(0);
                            }
                        }
                    }
                    return Task.FromResult(instance);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Loss value per reason for the stores and period. Here p is perda and pm is produto, the
        /// reverse of the other methods, so the category filter compares pm. The INNER JOIN with
        /// tipomotivoperda drops losses that have no reason or an unknown one.
        /// </summary>
        public Task<Collection<EstoquePerdaTipoMotivoDTO>> BuscarValorGrupoTipoMotivoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var instances = new Collection<EstoquePerdaTipoMotivoDTO>();
                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();
                    string sql = $"SELECT p.id_tipomotivoperda, t.descricao, COALESCE(SUM(p.custocomimposto * p.quantidade), 0) AS valor" +
                        $" FROM public.perda p INNER JOIN produto pm ON pm.id = p.id_produto INNER JOIN tipomotivoperda t ON t.id = p.id_tipomotivoperda" +
                        $" WHERE p.id_loja IN ({string.Join(",", lojasId)}) AND p.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'";
                    string where_sql = string.Empty;

                    switch (nivel)
                    {
                        case 1:
                            where_sql = $"AND pm.mercadologico1 = {mercadologico1}";
                            break;

                        case 2:
                            where_sql = $"AND pm.mercadologico1 = {mercadologico1} AND pm.mercadologico2 = {mercadologico2}";
                            break;

                        case 3:
                            where_sql = $"AND pm.mercadologico1 = {mercadologico1} AND pm.mercadologico2 = {mercadologico2} AND pm.mercadologico3 = {mercadologico3}";
                            break;

                        case 4:
                            where_sql = $"AND pm.mercadologico1 = {mercadologico1} AND pm.mercadologico2 = {mercadologico2} AND pm.mercadologico3 = {mercadologico3} AND pm.mercadologico4 = {mercadologico4}";
                            break;

                        case 5:
                            where_sql = $"AND pm.mercadologico1 = {mercadologico1} AND pm.mercadologico2 = {mercadologico2} AND pm.mercadologico3 = {mercadologico3} AND pm.mercadologico4 = {mercadologico4} AND pm.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    // Grouping by both reason id and description gives one row per reason.
                    using (var cmd = new NpgsqlCommand(sql + " " + where_sql + " GROUP BY p.id_tipomotivoperda, t.descricao", conn))
                    {
                        using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                instances.Add(new EstoquePerdaTipoMotivoDTO
                                {
                                    TipoMotivoPerdaId = reader.GetInt32(0),
                                    Descricao = reader.GetString(1),
                                    Valor = reader.GetDecimal(2)
                                });
                            }
                        }
                    }
                    return Task.FromResult(instances);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        #endregion Inteligência no Estoque Perda Valorizada

        /// <summary>
        /// Losses at cost per store, product and reason in the period, with the product's supplier,
        /// for AnalyticsAppService.GetReports; Tipo is the reason's id.
        /// </summary>
        public Task<List<EstoquePerdaDTO>> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter)
        {
            // Unlike the other queries, this one binds stores and dates as parameters and has no
            // catch, so errors reach the caller with their original type. The using declarations
            // dispose the connection and command when the method returns.
            var lista = new List<EstoquePerdaDTO>();
            using var conn = new NpgsqlConnection(AppConnection.ConnectionString);
            conn.Open();
            // The supplier is LEFT JOINed through the product's manufacturer field, so products
            // without one get code 0 and an empty name. The reason id is cast to text and becomes
            // empty when null. The query yields one row per store, product, supplier and reason.
            using var cmd = new NpgsqlCommand(
                @"SELECT e.id_loja, l.descricao, e.id_produto, COALESCE(p.descricaocompleta, ''), COALESCE(f.id, 0), COALESCE(f.razaosocial, ''), COALESCE(e.id_tipomotivoperda::text, ''), COALESCE(t.descricao, ''), COALESCE(SUM(e.custocomimposto * e.quantidade), 0)
                FROM public.perda e INNER JOIN public.loja l ON l.id = e.id_loja INNER JOIN public.produto p ON p.id = e.id_produto
                LEFT JOIN public.fornecedor f ON f.id = p.id_fornecedorfabricante LEFT JOIN public.tipomotivoperda t ON t.id = e.id_tipomotivoperda
                WHERE e.id_loja = ANY(@lojasId) AND e.data BETWEEN @dataInicial AND @dataFinal
                GROUP BY e.id_loja, l.descricao, e.id_produto, p.descricaocompleta, f.id, f.razaosocial, e.id_tipomotivoperda, t.descricao", conn);
            // A null store list becomes an empty array, and = ANY over an empty array is false, so
            // no rows come back.
            cmd.Parameters.AddWithValue("lojasId", (filter.LojasId ?? []).ToArray());
            // .Date drops the time of day and the value is sent as a date, so BETWEEN includes
            // both boundary days.
            cmd.Parameters.AddWithValue("dataInicial", NpgsqlTypes.NpgsqlDbType.Date, filter.DataInicial.Date);
            cmd.Parameters.AddWithValue("dataFinal", NpgsqlTypes.NpgsqlDbType.Date, filter.DataFinal.Date);
            using var dr = cmd.ExecuteReader();
            // Ordinals follow the SELECT list, and the COALESCE defaults let GetString and
            // GetInt32 read missing supplier and reason fields without hitting NULL.
            while (dr.Read())
                lista.Add(new EstoquePerdaDTO { Id_Loja = dr.GetInt32(0), LojaApelido = dr.GetString(1), ProdutoId = dr.GetInt32(2), DescricaoProduto = dr.GetString(3), FornecedorCodigo = dr.GetInt32(4), FornecedorNome = dr.GetString(5), Tipo = dr.GetString(6), Motivo = dr.GetString(7), Valor = dr.GetDecimal(8) });
            return Task.FromResult(lista);
        }
    }
}

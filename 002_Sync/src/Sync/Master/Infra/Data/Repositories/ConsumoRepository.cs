/*
 * Reads consumption rows from PostgreSQL through Npgsql and totals their cost, custocomimposto
 * times quantidade, for daily statement lines, mercadologico monitoring and grouped store,
 * product, mercadologico and type reports. Each public method opens its own connection, builds one
 * SELECT, reads the rows in order into DTOs, and returns them in an already completed Task, so all
 * the work happens before the caller gets the Task. Store ids, dates and mercadologico keys are
 * written into the SQL text. The tipoconsumo exclusion list from ConverterIds and every value in
 * GetListAnalytics are sent as parameters. No state is shared between calls, so methods can be
 * called in any order.
 */
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System.Collections.ObjectModel;
using System.Data;

namespace Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// Holds no fields. Every method below creates and disposes its own NpgsqlConnection from
    /// AppConnection.ConnectionString, so nothing carries over between calls. Inside each try
    /// block, a database failure is rethrown as a plain Exception that keeps only the message.
    /// </summary>
    public class ConsumoRepository : RepositoryBase, IConsumoRepository
    {
        /// <summary>
        /// Returns one row per day in the inclusive range dataInicial to dataFinal for one store,
        /// ordered by day. With dreDetalhe false the day is one line labelled CONSUMO. With
        /// dreDetalhe true the day splits into one line per tipoconsumo description, labelled
        /// Consumo-&lt;descricao&gt;. Each product of cost and quantity is cast to numeric(14,4)
        /// before it is summed, so the total keeps four decimal places. Id is always 0 in the
        /// output.
        /// </summary>
        public Task<List<DemonstrativoGerencialConsumoOutputDTO>> BuscarPor(int id_loja, bool dreDetalhe, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var listaRetorno = new List<DemonstrativoGerencialConsumoOutputDTO>();

                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // Both dates are formatted as yyyy-MM-dd, so their time of day is dropped and
                    // BETWEEN includes both end days. In the detailed query, a consumption row
                    // with no matching tipoconsumo gives a NULL descricao. PostgreSQL CONCAT
                    // treats NULL as empty text, so those rows gather under the single label
                    // "Consumo-" instead of being dropped.
                    var sql = dreDetalhe ? $"SELECT c.id_loja, c.data, CONCAT('Consumo-', t.descricao) AS descricao, SUM((c.custocomimposto * c.quantidade)::numeric(14, 4)) AS valortotal FROM public.consumo c LEFT JOIN tipoconsumo t ON t.id = c.id_tipoconsumo WHERE c.id_loja = {id_loja} AND c.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' GROUP BY c.id_loja, c.data, t.descricao ORDER BY c.data" : $"SELECT c.id_loja, c.data, 'CONSUMO' AS descricao, SUM((c.custocomimposto * c.quantidade)::numeric(14, 4)) AS valortotal FROM public.consumo c WHERE c.id_loja = {id_loja} AND c.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' GROUP BY c.id_loja, c.data ORDER BY c.data";
                    using var command = new NpgsqlCommand(sql, conn);

                    using (var reader = command.ExecuteReader(CommandBehavior.Default))
                    {
                        while (reader.Read())
                        {
                            // The columns are read by position, so they must stay in the SELECT
                            // order: store, day, label, total. The label is never NULL here,
                            // because both queries build it from CONCAT or a literal.
                            var dadoOutput = new DemonstrativoGerencialConsumoOutputDTO()
                            {
                                Id = 0,
                                Id_Loja = reader.GetInt32(0),
                                Data = reader.GetDateTime(1),
                                Descricao = reader.GetString(2),
                                ValorTotal = reader.GetDecimal(3)
                            };

                            listaRetorno.Add(dadoOutput);
                        }
                    }

                    // All rows have already been read, and the connection is disposed as the using
                    // block exits. The Task is therefore already complete when the caller receives
                    // it.
                    return Task.FromResult(listaRetorno);
                }
            }
            catch (Exception ex)
            {
                // The new Exception carries only ex.Message. The original exception type and its
                // inner details do not reach the caller.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Gives the cost for one store on one day, summed per mercadologico node at level nivel,
        /// which must be 1, 2 or 3. id_tipoconsumo is a comma-separated list of tipoconsumo ids
        /// whose rows are left out. Any other nivel leaves the command text empty.
        /// </summary>
        public Task<List<MonitoramentoConsumoOutputDTO>> BuscarPor(int id_loja, string id_tipoconsumo, int nivel, DateTime data)
        {
            try
            {
                var listaRetorno = new List<MonitoramentoConsumoOutputDTO>();

                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    var filtroMercadologico = string.Empty;
                    // The join uses as many product keys as the level number: level 1 matches on
                    // mercadologico1, and level 2 matches on mercadologico1 and mercadologico2.
                    // Together with the matching m.nivel filter, each product's cost lands on the
                    // node at that level that shares its leading keys.
                    switch (nivel)
                    {
                        case 1:
                            // The sum is rounded to 2 decimals only after all rows are added.
                            // Because the WHERE clause tests m.nivel, consumption rows with no
                            // matching mercadologico have a NULL nivel and are filtered out, even
                            // though the join is a LEFT JOIN.
                            filtroMercadologico = $"SELECT c.id_loja, m.id AS id_mercadologico, m.nivel, c.data, ROUND(SUM(c.custocomimposto * c.quantidade), 2) AS custocomimposto FROM consumo c LEFT JOIN produto p ON p.id = c.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 WHERE c.id_loja = {id_loja} AND c.data = '{data.ToString("yyyy-MM-dd")}' AND c.id_tipoconsumo <> ALL(@id_tipoconsumo) AND m.nivel = 1 GROUP BY c.id_loja, m.id, c.data";
                            break;
                        case 2:
                            filtroMercadologico = $"SELECT c.id_loja, m.id AS id_mercadologico, m.nivel, c.data, ROUND(SUM(c.custocomimposto * c.quantidade), 2) AS custocomimposto FROM consumo c LEFT JOIN produto p ON p.id = c.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 WHERE c.id_loja = {id_loja} AND c.data = '{data.ToString("yyyy-MM-dd")}' AND c.id_tipoconsumo <> ALL(@id_tipoconsumo) AND m.nivel = 2 GROUP BY c.id_loja, m.id, c.data";
                            break;
                        case 3:
                            filtroMercadologico = $"SELECT c.id_loja, m.id AS id_mercadologico, m.nivel, c.data, ROUND(SUM(c.custocomimposto * c.quantidade), 2) AS custocomimposto FROM consumo c LEFT JOIN produto p ON p.id = c.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 WHERE c.id_loja = {id_loja} AND c.data = '{data.ToString("yyyy-MM-dd")}' AND c.id_tipoconsumo <> ALL(@id_tipoconsumo) AND m.nivel = 3 GROUP BY c.id_loja, m.id, c.data";
                            break;
                    }

                    using var command = new NpgsqlCommand(filtroMercadologico, conn);
                    // ConverterIds turns the id text into an int[], which Npgsql sends as an
                    // integer array. `<> ALL(array)` keeps a row only if its type differs from
                    // every listed id. An empty array makes the test true for every row, so
                    // nothing is excluded. With a non-empty list, a row whose id_tipoconsumo is
                    // NULL gives NULL and is dropped.
                    command.Parameters.AddWithValue("id_tipoconsumo", ConverterIds(id_tipoconsumo));

                    using (var reader = command.ExecuteReader(CommandBehavior.Default))
                    {
                        while (reader.Read())
                        {
                            // Reads the five columns by position in the SELECT order: store, node
                            // id, level, day, rounded cost.
                            var dadoOutput = new MonitoramentoConsumoOutputDTO()
                            {
                                Id = 0,
                                Id_Loja = reader.GetInt32(0),
                                Id_Mercadologico = reader.GetInt32(1),
                                Nivel = reader.GetInt32(2),
                                Data = reader.GetDateTime(3),
                                CustoComImposto = reader.GetDecimal(4)
                            };

                            listaRetorno.Add(dadoOutput);
                        }
                    }

                    return Task.FromResult(listaRetorno);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Monthly version of the monitoring query. For one store over the inclusive date range, it
        /// sums cost per mercadologico node and per calendar month, limited to the node ids in
        /// mercadologicosId and to level nivel (1 to 3). The same tipoconsumo exclusion applies.
        /// mercadologicosId must contain at least one id, because an empty list would write IN ()
        /// into the SQL.
        /// </summary>
        public Task<List<MonitoramentoConsumoOutputDTO>> BuscarPor(int id_loja, string id_tipoconsumo, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal)
        {
            try
            {
                var listaRetorno = new List<MonitoramentoConsumoOutputDTO>();

                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    var filtroMercadologico = string.Empty;
                    // The join widens with the level in the same way as the single-day query. The
                    // month comes from date_trunc('month'), so any day in a month becomes the
                    // first of that month at midnight. The output Data therefore names the month,
                    // not a day.
                    switch (nivel)
                    {
                        case 1:
                            // ORDER BY sorts only by store and node. Months within one node are
                            // not sorted by this query, so callers that need month order must sort
                            // the rows themselves.
                            filtroMercadologico = $@"SELECT consumo.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, consumo.data::timestamp with time zone) AS data, round(sum(consumo.custocomimposto * consumo.quantidade), 2) AS custocomimposto FROM consumo LEFT JOIN produto ON produto.id = consumo.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 WHERE id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial.ToString("yyyy-MM-dd")}' AND '{dataMediaFinal.ToString("yyyy-MM-dd")}' AND consumo.id_tipoconsumo <> ALL(@id_tipoconsumo) AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 1 GROUP BY consumo.id_loja, mercadologico.id, (date_trunc('month'::text, consumo.data::timestamp with time zone)) ORDER BY consumo.id_loja, mercadologico.id";
                            break;
                        case 2:
                            filtroMercadologico = $@"SELECT consumo.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, consumo.data::timestamp with time zone) AS data, round(sum(consumo.custocomimposto * consumo.quantidade), 2) AS custocomimposto FROM consumo LEFT JOIN produto ON produto.id = consumo.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 WHERE id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial.ToString("yyyy-MM-dd")}' AND '{dataMediaFinal.ToString("yyyy-MM-dd")}' AND consumo.id_tipoconsumo <> ALL(@id_tipoconsumo) AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 2 GROUP BY consumo.id_loja, mercadologico.id, (date_trunc('month'::text, consumo.data::timestamp with time zone)) ORDER BY consumo.id_loja, mercadologico.id";
                            break;
                        case 3:
                            filtroMercadologico = $@"SELECT consumo.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, consumo.data::timestamp with time zone) AS data, round(sum(consumo.custocomimposto * consumo.quantidade), 2) AS custocomimposto FROM consumo LEFT JOIN produto ON produto.id = consumo.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3 WHERE id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial.ToString("yyyy-MM-dd")}' AND '{dataMediaFinal.ToString("yyyy-MM-dd")}' AND consumo.id_tipoconsumo <> ALL(@id_tipoconsumo) AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 3 GROUP BY consumo.id_loja, mercadologico.id, (date_trunc('month'::text, consumo.data::timestamp with time zone)) ORDER BY consumo.id_loja, mercadologico.id";
                            break;
                    }

                    using var command = new NpgsqlCommand(filtroMercadologico, conn);
                    // Uses the same exclusion array as the single-day query. An empty or fully
                    // non-numeric id_tipoconsumo excludes nothing.
                    command.Parameters.AddWithValue("id_tipoconsumo", ConverterIds(id_tipoconsumo));

                    using (var reader = command.ExecuteReader(CommandBehavior.Default))
                    {
                        while (reader.Read())
                        {
                            // The monthly rows use the same MonitoramentoConsumoOutputDTO as the
                            // daily rows. Data holds the start of the month, and CustoComImposto
                            // holds that month's rounded total.
                            var dadoOutput = new MonitoramentoConsumoOutputDTO()
                            {
                                Id = 0,
                                Id_Loja = reader.GetInt32(0),
                                Id_Mercadologico = reader.GetInt32(1),
                                Nivel = reader.GetInt32(2),
                                Data = reader.GetDateTime(3),
                                CustoComImposto = reader.GetDecimal(4)
                            };

                            listaRetorno.Add(dadoOutput);
                        }
                    }

                    return Task.FromResult(listaRetorno);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Totals cost per store for the stores in lojasId over the inclusive date range. When
        /// nivel is 1 to 5, only products under the given mercadologico path count. nivel 0, the
        /// default, or any value outside 1 to 5 adds no filter. A store with no consumption in the
        /// range gets no row, not a zero row. lojasId must not be empty, because its ids are joined
        /// into an IN list.
        /// </summary>
        public Task<Collection<EstoqueConsumoDTO>> BuscarValorGrupoLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal,
                                                                            int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var listaRetorno = new Collection<EstoqueConsumoDTO>();

                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // The INNER JOIN to produto leaves out consumption rows whose id_produto has
                    // no product row. This affects all four grouped methods and the total below.
                    var sqlBase = $@"SELECT
                                    c.id_loja,
                                    COALESCE(SUM(c.custocomimposto * c.quantidade), 0) AS valor
                                    FROM public.consumo c
                                    INNER JOIN produto p ON p.id = c.id_produto
                                    WHERE
                                    c.id_loja IN ({string.Join(",", lojasId)})
                                    AND c.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'";

                    var sqlMercadologicoFiltro = string.Empty;
                    // Each level repeats the filters of the levels above it. For example, nivel 2
                    // with mercadologico1 = 3 and mercadologico2 = 7 adds "AND p.mercadologico1 =
                    // 3 AND p.mercadologico2 = 7". Every mercadologicoN up to nivel needs a value,
                    // because a null is written as empty text after the equals sign.
                    switch (nivel)
                    {
                        case 1:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    // The filter is placed between the base WHERE clause and GROUP BY. The spaces
                    // keep the three pieces from running into each other.
                    using var command = new NpgsqlCommand(sqlBase + " " + sqlMercadologicoFiltro + " GROUP BY c.id_loja", conn);

                    using (var reader = command.ExecuteReader(CommandBehavior.Default))
                    {
                        while (reader.Read())
                        {
                            // Id_Loja is column 0 and the summed cost is column 1. Other
                            // EstoqueConsumoDTO members keep their defaults.
                            var dadoOutput = new EstoqueConsumoDTO()
                            {
                                Id_Loja = reader.GetInt32(0),
                                Valor = reader.GetDecimal(1),
                            };

                            listaRetorno.Add(dadoOutput);
                        }
                    }

                    return Task.FromResult(listaRetorno);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same store list, date range and mercadologico filter as the per-store method, but the
        /// results are grouped per product across all the stores together. Each row carries the
        /// product id, its full description, the total quantity and the total cost.
        /// </summary>
        public Task<Collection<EstoqueConsumoGrupoDTO>> BuscarValorGrupoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal,
                                                                                int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var listaRetorno = new Collection<EstoqueConsumoGrupoDTO>();

                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    var sqlBase = $@"SELECT
                                    c.id_produto,
                                    p.descricaocompleta,
                                    COALESCE(SUM(c.quantidade), 0) AS quantidade,
                                    COALESCE(SUM(c.custocomimposto * c.quantidade), 0) AS valor
                                    FROM public.consumo c
                                    INNER JOIN produto p ON p.id = c.id_produto
                                    WHERE
                                    c.id_loja IN ({string.Join(",", lojasId)})
                                    AND c.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'";

                    var sqlMercadologicoFiltro = string.Empty;
                    switch (nivel)
                    {
                        case 1:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    // The grouping includes descricaocompleta so it can appear in the SELECT list.
                    // Each product id has one row in produto, so the grouping still gives one
                    // output row per product.
                    using var command = new NpgsqlCommand(sqlBase + " " + sqlMercadologicoFiltro + " GROUP BY c.id_produto, p.descricaocompleta", conn);

                    using (var reader = command.ExecuteReader(CommandBehavior.Default))
                    {
                        while (reader.Read())
                        {
                            // Quantidade is read with GetDecimal, so the summed quantidade column
                            // must come back as numeric.
                            var dadoOutput = new EstoqueConsumoGrupoDTO()
                            {
                                ProdutoId = reader.GetInt32(0),
                                Descricao = reader.GetString(1),
                                Quantidade = reader.GetDecimal(2),
                                TotalComImposto = reader.GetDecimal(3)
                            };

                            listaRetorno.Add(dadoOutput);
                        }
                    }

                    return Task.FromResult(listaRetorno);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sums quantity and cost per mercadologico node at level tipoExibicao, which must be 1 to
        /// 5. Products can also be narrowed to a mercadologico path by nivel and mercadologico1 to
        /// mercadologico5. For any other tipoExibicao the join, label and grouping fragments stay
        /// empty. The query then refers to m without joining it, and the label column is missing
        /// from the positions the reader expects.
        /// </summary>
        public Task<Collection<EstoqueConsumoGrupoDTO>> BuscarValorGrupoMercadologicoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal,
                                                                                        int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null,
                                                                                        int nivel = 0, int tipoExibicao = 0)
        {
            try
            {
                var listaRetorno = new Collection<EstoqueConsumoGrupoDTO>();

                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    var sqlPrefixoMercadologico = string.Empty;
                    var sqlJoinMercadologico = string.Empty;
                    var sqlGroupMercadologico = string.Empty;
                    var sqlMercadologicoFiltro = string.Empty;
                    // Each case builds three matching fragments: the grouping columns, a code
                    // label and a join on the first tipoExibicao keys. The label uses to_char(n,
                    // '000'), which pads to three digits and keeps a leading sign space. For
                    // example, level 2 with keys 1 and 12 gives " 001. 012".
                    switch (tipoExibicao)
                    {
                        case 1:
                            sqlGroupMercadologico = $"m.mercadologico1,";
                            sqlPrefixoMercadologico = $"to_char(m.mercadologico1, '000') AS mercadologico,";
                            sqlJoinMercadologico = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1";
                            break;
                        case 2:
                            sqlGroupMercadologico = $"m.mercadologico1, m.mercadologico2,";
                            sqlPrefixoMercadologico = $"CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000')) AS mercadologico,";
                            sqlJoinMercadologico = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2";
                            break;
                        case 3:
                            sqlGroupMercadologico = $"m.mercadologico1, m.mercadologico2, m.mercadologico3,";
                            sqlPrefixoMercadologico = $"CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000')) AS mercadologico,";
                            sqlJoinMercadologico = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3";
                            break;
                        case 4:
                            sqlGroupMercadologico = $"m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4,";
                            sqlPrefixoMercadologico = $"CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000')) AS mercadologico,";
                            sqlJoinMercadologico = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 AND m.mercadologico4 = p.mercadologico4";
                            break;
                        case 5:
                            sqlGroupMercadologico = $"m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4, m.mercadologico5,";
                            sqlPrefixoMercadologico = $"CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000'), '.' ,to_char(m.mercadologico5, '000')) AS mercadologico,";
                            sqlJoinMercadologico = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 AND m.mercadologico4 = p.mercadologico4 AND m.mercadologico5 = p.mercadologico5";
                            break;
                    }

                    // The product filter applies only when mercadologico1 is greater than zero. A
                    // null mercadologico1 makes the lifted comparison false, so null and 0 both
                    // mean no filter, whatever nivel is.
                    if (mercadologico1 > 0)
                    {
                        switch (nivel)
                        {
                            case 1:
                                sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1}";
                                break;
                            case 2:
                                sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                                break;
                            case 3:
                                sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                                break;
                            case 4:
                                sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                                break;
                            case 5:
                                sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                                break;
                        }
                    }

                    // The prefix and grouping fragments each end with a comma, so they fit between
                    // m.id and m.descricao. m.nivel = tipoExibicao keeps only nodes at the level
                    // being displayed. Rows are ordered by node description.
                    var sqlBase = $@"SELECT
                                    m.id,
                                    {sqlPrefixoMercadologico}
                                    m.descricao,
                                    COALESCE(SUM(c.quantidade), 0) AS quantidade,
                                    COALESCE(SUM(c.custocomimposto * c.quantidade), 0) AS valor
                                    FROM public.consumo c
                                    INNER JOIN produto p ON p.id = c.id_produto
                                    {sqlJoinMercadologico}
                                    WHERE
                                    c.id_loja IN ({string.Join(",", lojasId)})
                                    AND c.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'
                                    {sqlMercadologicoFiltro}
                                    AND m.nivel = {tipoExibicao}
                                    GROUP BY m.id, {sqlGroupMercadologico} m.descricao ORDER BY m.descricao";

                    using var command = new NpgsqlCommand(sqlBase, conn);

                    using (var reader = command.ExecuteReader(CommandBehavior.Default))
                    {
                        while (reader.Read())
                        {
                            // The column positions assume tipoExibicao was 1 to 5, so that column
                            // 1 is the code label. MercadologicoId is the node id, not the product
                            // id.
                            var dadoOutput = new EstoqueConsumoGrupoDTO()
                            {
                                MercadologicoId = reader.GetInt32(0),
                                Mercadologico = reader.GetString(1),
                                Descricao = reader.GetString(2),
                                Quantidade = reader.GetDecimal(3),
                                TotalComImposto = reader.GetDecimal(4)
                            };

                            listaRetorno.Add(dadoOutput);
                        }
                    }

                    return Task.FromResult(listaRetorno);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns one combined cost total for all the listed stores over the inclusive range, with
        /// the same nivel filter and null-key rule as the per-store method. SUM with no GROUP BY
        /// always yields exactly one row, and COALESCE turns an empty result into 0. Valor is
        /// therefore 0, not missing, when nothing matches.
        /// </summary>
        public Task<EstoqueConsumoDTO> BuscarValorTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal,
                                                                            int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var retorno = new EstoqueConsumoDTO();

                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    var sqlBase = $@"SELECT
                                     COALESCE(SUM(e.custocomimposto * e.quantidade), 0) AS valor
                                     FROM public.consumo e
                                     INNER JOIN produto p ON p.id = e.id_produto
                                     WHERE
                                     e.id_loja IN ({string.Join(",", lojasId)})
                                     AND e.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'";

                    var sqlMercadologicoFiltro = string.Empty;
                    switch (nivel)
                    {
                        case 1:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    using var command = new NpgsqlCommand(sqlBase + " " + sqlMercadologicoFiltro, conn);

                    using (var reader = command.ExecuteReader(CommandBehavior.Default))
                    {
                        // The aggregate returns a single row, so this loop assigns Valor once.
                        while (reader.Read())
                            retorno.Valor = reader.GetDecimal(0);
                    }

                    return Task.FromResult(retorno);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sums cost per tipoconsumo for the listed stores and range, with the same mercadologico
        /// filter. Here tipoconsumo is INNER JOINed, so consumption rows without a matching type
        /// are left out. The detailed statement query keeps such rows under an empty label instead.
        /// </summary>
        public Task<Collection<EstoqueConsumoTipoMotivoDTO>> BuscarValorGrupoTipoMotivoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal,
                                                                                            int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var listaRetorno = new Collection<EstoqueConsumoTipoMotivoDTO>();

                using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    var sqlBase = $@"SELECT
                                    c.id_tipoconsumo,
                                    t.descricao,
                                    COALESCE(SUM(c.custocomimposto * c.quantidade), 0) AS valor
                                    FROM public.consumo c
                                    INNER JOIN produto p ON p.id = c.id_produto
                                    INNER JOIN tipoconsumo t ON t.id = c.id_tipoconsumo
                                    WHERE
                                    c.id_loja IN ({string.Join(",", lojasId)})
                                    AND c.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'";

                    var sqlMercadologicoFiltro = string.Empty;
                    switch (nivel)
                    {
                        case 1:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            sqlMercadologicoFiltro = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    // Grouping by both id and description gives one row per tipoconsumo id,
                    // carrying its description for display.
                    using var command = new NpgsqlCommand(sqlBase + " " + sqlMercadologicoFiltro + " GROUP BY c.id_tipoconsumo, t.descricao", conn);

                    using (var reader = command.ExecuteReader(CommandBehavior.Default))
                    {
                        while (reader.Read())
                        {
                            var dadoOutput = new EstoqueConsumoTipoMotivoDTO()
                            {
                                TipoMotivoConsumoId = reader.GetInt32(0),
                                Descricao = reader.GetString(1),
                                Valor = reader.GetDecimal(2),
                            };

                            listaRetorno.Add(dadoOutput);
                        }
                    }

                    return Task.FromResult(listaRetorno);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Turns comma-separated text into an int array for the `&lt;&gt; ALL` parameters. Null
        /// becomes empty text, each piece is trimmed, and pieces that do not parse as int are
        /// dropped without an error. For example, "4, 7,,x, 9" gives [4, 7, 9], and null or ""
        /// gives an empty array, which excludes nothing.
        /// </summary>
        private static int[] ConverterIds(string ids)
        {
            return (ids ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(x => int.TryParse(x.Trim(), out var valor) ? (int?)valor : null)
                .Where(x => x.HasValue)
                .Select(x => x.Value)
                .ToArray();
        }

        /// <summary>
        /// Internal use at cost per store, product and type (tipoconsumo) in the period, for
        /// AnalyticsAppService.GetReports.
        /// </summary>
        public List<EstoqueConsumoDTO> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter)
        {
            // Unlike the methods above, this one binds every value as a parameter, returns its
            // list directly instead of in a Task, and has no try/catch, so Npgsql exceptions reach
            // the caller unchanged.
            var lista = new List<EstoqueConsumoDTO>();
            using var conn = new NpgsqlConnection(AppConnection.ConnectionString);
            conn.Open();
            // Groups by store, product, the product's first mercadologico key and the type
            // description. Two tipoconsumo ids that share a description are merged into one row.
            // Rows with no type gather under an empty string, because of the LEFT JOIN and
            // COALESCE. COALESCE on mercadologico1 and the description lets the reader call
            // GetInt32 and GetString without hitting DBNull.
            using var cmd = new NpgsqlCommand(
                @"SELECT c.id_loja, l.descricao, c.id_produto, COALESCE(p.mercadologico1, 0), COALESCE(t.descricao, ''), COALESCE(SUM(c.quantidade), 0), COALESCE(SUM(c.custocomimposto * c.quantidade), 0)
                FROM public.consumo c INNER JOIN public.loja l ON l.id = c.id_loja INNER JOIN public.produto p ON p.id = c.id_produto LEFT JOIN public.tipoconsumo t ON t.id = c.id_tipoconsumo
                WHERE c.id_loja = ANY(@lojasId) AND c.data BETWEEN @dataInicial AND @dataFinal
                GROUP BY c.id_loja, l.descricao, c.id_produto, p.mercadologico1, t.descricao", conn);
            // A null LojasId becomes an empty array. `= ANY` over an empty array matches nothing,
            // so the method then returns an empty list without an error.
            cmd.Parameters.AddWithValue("lojasId", (filter.LojasId ?? []).ToArray());
            // Both bounds are sent as Date values with the time cut off, so the BETWEEN range
            // includes every row on the first and last day.
            cmd.Parameters.AddWithValue("dataInicial", NpgsqlTypes.NpgsqlDbType.Date, filter.DataInicial.Date);
            cmd.Parameters.AddWithValue("dataFinal", NpgsqlTypes.NpgsqlDbType.Date, filter.DataFinal.Date);
            using var dr = cmd.ExecuteReader();
            // Columns are read by position in SELECT order. LojaApelido is filled from the store's
            // descricao, and Motivo from the tipoconsumo description.
            while (dr.Read())
                lista.Add(new EstoqueConsumoDTO { Id_Loja = dr.GetInt32(0), LojaApelido = dr.GetString(1), ProdutoId = dr.GetInt32(2), MercadologicoId = dr.GetInt32(3), Motivo = dr.GetString(4), Quantidade = dr.GetDecimal(5), Valor = dr.GetDecimal(6) });
            return lista;
        }
    }
}

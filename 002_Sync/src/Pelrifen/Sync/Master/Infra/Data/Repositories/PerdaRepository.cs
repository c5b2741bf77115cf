/*
 * Reads loss records from the PostgreSQL perda table and aggregates them into report DTOs: per day
 * and motive for a management statement, per day or per month by category level for loss
 * monitoring, and per store, product, category or grand total for analytics. Every public method
 * opens its own connection from AppConnection.ConnectionString, builds the SQL text by
 * interpolating its arguments, maps each reader row into a DTO by column position, and returns a
 * Task that is already complete because all work runs synchronously. The connection string is the
 * only state they share. Category joins and filters match a leading prefix of the product's
 * mercadologico1 to mercadologico5 codes, and the two monitoring overloads pass their motive-type
 * exclusion list through SanitizarIds before splicing it into a NOT IN clause.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.DTOs.Analytics;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Infra.Data.Entity.BaseGenerics;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// Repositorio de Perda
    /// </summary>
    public class PerdaRepository : RepositoryBase, IPerdaRepository
    {
        /// <summary>
        /// Buscar Perdas por Parametros
        /// </summary>
        /// <param name="id_loja">Id da Loja para consulta</param>
        /// <param name="dreDetalhe">Indica se agrupa por tipo de motivo perda (Mostrar Detalhe = True)</param>
        /// <param name="dataInicial">Data Inicial de pesquisa do periodo</param>
        /// <param name="dataFinal">Data Final de pesquisa do periodo</param>
        /// <returns>Lista Demonstrativo Gerencial Perda</returns>
        public Task<List<DemonstrativoGerencialPerdaOutputDTO>> BuscarPor(int id_loja, bool dreDetalhe, DateTime dataInicial, DateTime dataFinal)
        {
            // Any failure inside, from opening the connection to reading a column, is caught below
            // and rethrown as a general Exception with the same message.
            try
            {
                // Stays empty when the store has no loss in the range.
                List<DemonstrativoGerencialPerdaOutputDTO> perdas = new();

                // The connection is disposed when this block ends, after the command and reader
                // declared inside it, which using declarations release first, in reverse order.
                using (NpgsqlConnection connection = new(AppConnection.ConnectionString))
                {
                    // Open is synchronous, so the calling thread blocks until the server answers;
                    // the returned Task adds no asynchrony.
                    connection.Open();

                    // With dreDetalhe true, rows are split by date and motive description and
                    // labelled "Perda-" plus that description; the LEFT JOIN keeps losses with no
                    // matching motive, and PostgreSQL CONCAT skips the NULL, giving the label
                    // "Perda-". With false, one row per date carries the fixed label PERDA. Each
                    // line's cost times quantity is cast to numeric(14, 4) before summing. Dates
                    // are written as yyyy-MM-dd, so any time part of the arguments is dropped, and
                    // BETWEEN includes both the first and the last day.
                    string selectCommandText = dreDetalhe
                        ? $"SELECT p.id_loja, p.data, CONCAT('Perda-', t.descricao) AS descricao, SUM((p.custocomimposto * p.quantidade)::numeric(14, 4)) AS valortotal " +
                            "FROM public.perda p " +
                            "LEFT JOIN tipomotivoperda t ON t.id = p.id_tipomotivoperda " +
                            $"WHERE p.id_loja = {id_loja} AND p.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' " +
                            "GROUP BY p.id_loja, p.data, t.descricao " +
                            "ORDER BY p.data"
                        : $"SELECT p.id_loja, p.data, 'PERDA' AS descricao, SUM((p.custocomimposto * p.quantidade)::numeric(14, 4)) AS valortotal " +
                            "FROM public.perda p " +
                            $"WHERE p.id_loja = {id_loja} AND p.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' " +
                            "GROUP BY p.id_loja, p.data " +
                            "ORDER BY p.data";

                    using NpgsqlCommand selectCommand = new(selectCommandText, connection);
                    using NpgsqlDataReader npgsqlDataReader = selectCommand.ExecuteReader();

                    // Column positions 0 to 3 follow the SELECT order id_loja, data, descricao,
                    // valortotal; changing either SELECT means changing these indexes.
                    while (npgsqlDataReader.Read())
                    {
                        // Id is set to 0 because each row aggregates many loss records and carries
                        // no single row key. Example: two losses on one day, 2 units at 5.50 and 1
                        // unit at 10.00, give one row with ValorTotal 21.00 when dreDetalhe is
                        // false.
                        DemonstrativoGerencialPerdaOutputDTO perda = new()
                        {
                            Id = 0,
                            Id_Loja = npgsqlDataReader.GetInt32(0),
                            Data = npgsqlDataReader.GetDateTime(1),
                            Descricao = npgsqlDataReader.GetString(2),
                            ValorTotal = npgsqlDataReader.GetDecimal(3)
                        };

                        // Rows are appended in reader order, so the list keeps the query's date
                        // ordering.
                        perdas.Add(perda);
                    }
                }

                // retorna
                return Task.FromResult(perdas);
            }
            catch (Exception ex)
            {
                // Callers receive a general Exception carrying only the original message, not the
                // Npgsql exception object itself.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Buscar Perdas e agrupar por mercadologico informado 1/2/3
        /// </summary>
        /// <param name="id_loja">Id da Loja para consulta</param>
        /// <param name="id_tipomotivoperda">id do Tipo de Motivo Perda</param>
        /// <param name="nivel">Mercadologico: 1/2/3</param>
        /// <param name="data">Data para consulta</param>
        /// <returns>Lista BuscarPor</returns>
        public Task<List<MonitoramentoPerdaOutputDTO>> BuscarPor(int id_loja, string id_tipomotivoperda, int nivel, DateTime data)
        {
            // Same pattern as the previous overload: the whole query and read are wrapped so any
            // failure surfaces as a general Exception with the original message.
            try
            {
                // Holds one entry per category of the requested level that had losses on the given
                // day.
                List<MonitoramentoPerdaOutputDTO> perdas = new();

                using (NpgsqlConnection connection = new(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // Only nivel values 1, 2 and 3 assign a query here; the switch has no default
                    // branch.
                    string selectCommandText = string.Empty;

                    // Each level joins mercadologico on one more of the product's codes; the
                    // m.nivel condition then keeps only the category row of exactly that level,
                    // since deeper category rows share the same leading codes.
                    switch (nivel)
                    {
                        case 1:
                            // Joining on mercadologico1 alone matches the level-1 row and every
                            // deeper row under it; AND m.nivel = 1 keeps the level-1 row, so a
                            // loss is counted against it rather than against every row sharing its
                            // code. Because that condition needs a matching m row, losses whose
                            // product or category is missing drop out despite the LEFT JOINs. The
                            // date test is an equality on one day, and motive types listed in
                            // id_tipomotivoperda are excluded after SanitizarIds keeps only its
                            // numeric entries. ROUND(..., 2) rounds each category's daily sum to
                            // two decimals.
                            selectCommandText = @$"SELECT q.id_loja, m.id AS id_mercadologico, m.nivel, q.data, ROUND(SUM(q.custocomimposto * q.quantidade), 2) AS custocomimposto
                                                     FROM perda q
                                                     LEFT JOIN produto p
                                                            ON p.id = q.id_produto
                                                     LEFT JOIN mercadologico m
                                                            ON m.mercadologico1 = p.mercadologico1
                                                    WHERE q.id_loja = {id_loja}
                                                      AND q.data = '{data.ToString("yyyy-MM-dd")}'
                                                      AND q.id_tipomotivoperda NOT IN ({SanitizarIds(id_tipomotivoperda)})
                                                      AND m.nivel = 1
                                                    GROUP BY q.id_loja, m.id, q.data";
                            break;
                        case 2:
                            // Level 2 matches both mercadologico1 and mercadologico2, so a loss
                            // lands in the level-2 category for its product's first two codes, and
                            // m.nivel = 2 excludes level-3 rows sharing those codes.
                            selectCommandText = @$"SELECT q.id_loja, m.id AS id_mercadologico, m.nivel, q.data, ROUND(SUM(q.custocomimposto * q.quantidade), 2) AS custocomimposto
                                                     FROM perda q
                                                     LEFT JOIN produto p
                                                            ON p.id = q.id_produto
                                                     LEFT JOIN mercadologico m
                                                            ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2
                                                    WHERE q.id_loja = {id_loja}
                                                      AND q.data = '{data.ToString("yyyy-MM-dd")}'
                                                      AND q.id_tipomotivoperda NOT IN ({SanitizarIds(id_tipomotivoperda)})
                                                      AND m.nivel = 2
                                                    GROUP BY q.id_loja, m.id, q.data";
                            break;
                        case 3:
                            // Level 3 matches all three codes; the columns stay in the same order
                            // as the other levels, so the reader below uses the same positions for
                            // every level.
                            selectCommandText = @$"SELECT q.id_loja, m.id AS id_mercadologico, m.nivel, q.data, ROUND(SUM(q.custocomimposto * q.quantidade), 2) AS custocomimposto
                                                     FROM perda q
                                                     LEFT JOIN produto p
                                                            ON p.id = q.id_produto
                                                     LEFT JOIN mercadologico m
                                                            ON m.mercadologico1 = p.mercadologico1
                                                           AND m.mercadologico2 = p.mercadologico2
                                                           AND m.mercadologico3 = p.mercadologico3
                                                    WHERE q.id_loja = {id_loja}
                                                      AND q.data = '{data.ToString("yyyy-MM-dd")}'
                                                      AND q.id_tipomotivoperda NOT IN ({SanitizarIds(id_tipomotivoperda)})
                                                      AND m.nivel = 3
                                                    GROUP BY q.id_loja, m.id, q.data";
                            break;
                    }

                    using NpgsqlCommand selectCommand = new(selectCommandText, connection);
                    using NpgsqlDataReader npgsqlDataReader = selectCommand.ExecuteReader();

                    // Columns read are id_loja, id_mercadologico, nivel, data and the rounded
                    // cost, in that order, matching each of the three SELECTs.
                    while (npgsqlDataReader.Read())
                    {
                        // Id is 0 since each row is a per-category aggregate. Example: at level 1,
                        // a single loss of 3 units at 1.335 gives 4.005, which ROUND turns into
                        // 4.01 in CustoComImposto.
                        MonitoramentoPerdaOutputDTO perda = new()
                        {
                            Id = 0,
                            Id_Loja = npgsqlDataReader.GetInt32(0),
                            Id_Mercadologico = npgsqlDataReader.GetInt32(1),
                            Nivel = npgsqlDataReader.GetInt32(2),
                            Data = npgsqlDataReader.GetDateTime(3),
                            CustoComImposto = npgsqlDataReader.GetDecimal(4)
                        };

                        perdas.Add(perda);
                    }
                }

                // retorna
                return Task.FromResult(perdas);
            }
            catch (Exception ex)
            {
                // Same rethrow: only the message of the original failure is kept.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Buscar Perdas por mes e agrupar por mercadologico informado 1/2/3
        /// </summary>
        /// <param name="id_loja">Id da Loja para consulta</param>
        /// <param name="id_tipomotivoperda">id do Tipo de Motivo Perda</param>
        /// <param name="mercadologicosId">Lista id de mercadologicos para consulta</param>
        /// <param name="nivel">Mercadologico: 1/2/3</param>
        /// <param name="dataMediaInicial">Data Inicial para filtro</param>
        /// <param name="dataMediaFinal">Data Final para filtro</param>
        /// <returns>Lista BuscarPor</returns>
        public Task<List<MonitoramentoPerdaOutputDTO>> BuscarPor(int id_loja, string id_tipomotivoperda, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal)
        {
            // The monthly overload follows the same connect, build, read and rethrow steps as the
            // daily one, grouping by calendar month instead of by day.
            try
            {
                // One entry per store, category and calendar month within the range that had
                // losses.
                List<MonitoramentoPerdaOutputDTO> perdas = new();

                using (NpgsqlConnection connection = new(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // Holds the SQL text despite its name; it stays empty unless nivel is 1, 2 or
                    // 3.
                    string selectCommand = string.Empty;

                    // As in the daily overload, the join depth and the mercadologico.nivel
                    // condition together pick out the category row of the requested level.
                    switch (nivel)
                    {
                        case 1:
                            // date_trunc('month') turns each loss date into the first day of its
                            // month at midnight, so losses on the 3rd and the 28th of one month
                            // fall into one group; the same expression is repeated in GROUP BY so
                            // grouping and output agree. BETWEEN includes both end dates,
                            // mercadologicosId limits results to the listed category ids joined by
                            // commas, so [5, 9] becomes IN (5,9), and motive types in
                            // id_tipomotivoperda are excluded. ORDER BY sorts by store then
                            // category, so a category's months come out adjacent though not in a
                            // guaranteed month order.
                            selectCommand = @$"SELECT perda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, perda.data::timestamp with time zone) AS data, round(sum(perda.custocomimposto * perda.quantidade), 2) AS custocomimposto
                                                 FROM perda
                                                 LEFT JOIN produto ON produto.id = perda.id_produto
                                                 LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1
                                                WHERE perda.id_loja = {id_loja}
                                                  AND data BETWEEN '{dataMediaInicial.ToString("yyyy-MM-dd")}' AND '{dataMediaFinal.ToString("yyyy-MM-dd")}'
                                                  AND perda.id_tipomotivoperda NOT IN ({SanitizarIds(id_tipomotivoperda)})
                                                  AND mercadologico.id IN ({string.Join(",", mercadologicosId)})
                                                  AND mercadologico.nivel = 1
                                                GROUP BY perda.id_loja, mercadologico.id, (date_trunc('month'::text, perda.data::timestamp with time zone))
                                                ORDER BY perda.id_loja, mercadologico.id";
                            break;
                        case 2:
                            // Level 2 joins on the first two codes; the filters, grouping and
                            // ordering are the same as for level 1.
                            selectCommand = @$"SELECT perda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, perda.data::timestamp with time zone) AS data, round(sum(perda.custocomimposto * perda.quantidade), 2) AS custocomimposto
                                                 FROM perda
                                                 LEFT JOIN produto ON produto.id = perda.id_produto
                                                 LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2
                                                WHERE perda.id_loja = {id_loja}
                                                  AND data BETWEEN '{dataMediaInicial.ToString("yyyy-MM-dd")}' AND '{dataMediaFinal.ToString("yyyy-MM-dd")}'
                                                  AND perda.id_tipomotivoperda NOT IN ({SanitizarIds(id_tipomotivoperda)})
                                                  AND mercadologico.id IN ({string.Join(",", mercadologicosId)})
                                                  AND mercadologico.nivel = 2
                                                GROUP BY perda.id_loja, mercadologico.id, (date_trunc('month'::text, perda.data::timestamp with time zone))
                                                ORDER BY perda.id_loja, mercadologico.id";
                            break;
                        case 3:
                            // Level 3 joins on the first three codes; the SELECT columns keep the
                            // same order so one reader loop serves all levels.
                            selectCommand = @$"SELECT perda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, perda.data::timestamp with time zone) AS data, round(sum(perda.custocomimposto * perda.quantidade), 2) AS custocomimposto
                                                 FROM perda
                                                 LEFT JOIN produto ON produto.id = perda.id_produto
                                                 LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3
                                                WHERE perda.id_loja = {id_loja}
                                                  AND data BETWEEN '{dataMediaInicial.ToString("yyyy-MM-dd")}' AND '{dataMediaFinal.ToString("yyyy-MM-dd")}'
                                                  AND perda.id_tipomotivoperda NOT IN ({SanitizarIds(id_tipomotivoperda)})
                                                  AND mercadologico.id IN ({string.Join(",", mercadologicosId)})
                                                  AND mercadologico.nivel = 3
                                                GROUP BY perda.id_loja, mercadologico.id, (date_trunc('month'::text, perda.data::timestamp with time zone))
                                                ORDER BY perda.id_loja, mercadologico.id";
                            break;
                    }

                    using NpgsqlCommand commandSql = new(selectCommand, connection);
                    using NpgsqlDataReader npgsqlDataReader = commandSql.ExecuteReader();

                    // Data here is the truncated month start read as a DateTime, not an individual
                    // loss date.
                    while (npgsqlDataReader.Read())
                    {
                        // Id is 0 because rows are monthly aggregates; CustoComImposto is the
                        // month's summed cost rounded to two decimals.
                        MonitoramentoPerdaOutputDTO perda = new()
                        {
                            Id = 0,
                            Id_Loja = npgsqlDataReader.GetInt32(0),
                            Id_Mercadologico = npgsqlDataReader.GetInt32(1),
                            Nivel = npgsqlDataReader.GetInt32(2),
                            Data = npgsqlDataReader.GetDateTime(3),
                            CustoComImposto = npgsqlDataReader.GetDecimal(4)
                        };

                        perdas.Add(perda);
                    }
                }
                // retorna
                return Task.FromResult(perdas);
            }
            catch (Exception ex)
            {
                // Any failure surfaces as a general Exception with the original message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Buscar dados de perda para o Analytics no periodo informado, agrupados por loja.
        /// </summary>
        /// <param name="lojasId">Lojas para pesquisa</param>
        /// <param name="dataInicial">Data Inicial para pesquisa</param>
        /// <param name="dataFinal">Data Final para pesquisa</param>
        /// <param name="mercadologico1">Mercadologico nivel 1</param>
        /// <param name="mercadologico2">Mercadologico nivel 2</param>
        /// <param name="mercadologico3">Mercadologico nivel 3</param>
        /// <param name="mercadologico4">Mercadologico nivel 4</param>
        /// <param name="mercadologico5">Mercadologico nivel 5</param>
        /// <param name="nivel">Nivel da pesquisa do mercadologico 1/2/3/4/5</param>
        /// <returns>Lista de EstoquePerdaDTO</returns>
        public Task<Collection<EstoquePerdaDTO>> BuscarValorGrupoLojaPor(
            List<int> lojasId,
            DateTime dataInicial,
            DateTime dataFinal,
            int? mercadologico1 = null,
            int? mercadologico2 = null,
            int? mercadologico3 = null,
            int? mercadologico4 = null,
            int? mercadologico5 = null,
            int nivel = 0)
        {
            // Any failure in the query or the mapping is rethrown below as a general Exception
            // with only its message.
            try
            {
                // One entry per store in lojasId that had at least one loss in the range; stores
                // without losses get no entry rather than a zero.
                Collection<EstoquePerdaDTO> values = new();

                using (NpgsqlConnection connection = new(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // The INNER JOIN with produto drops losses whose product row is missing, and
                    // supplies the category codes used by the level filter appended below. The
                    // store list is joined with commas, so [1, 4] becomes IN (1,4). The dates use
                    // the yyyy-MM-dd format specifier inside the interpolation, so the range
                    // covers whole days with both ends included.
                    string commandText = $"SELECT e.id_loja, " +
                                                 "COALESCE(SUM(e.custocomimposto * e.quantidade), 0) AS valor " +
                                            "FROM public.perda e " +
                                           "INNER JOIN produto p ON p.id = e.id_produto " +
                                           $"WHERE e.id_loja IN ({string.Join(",", lojasId)}) " +
                                             $"AND e.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'";

                    // Stays empty when nivel is 0, its default, or any value outside 1 to 5; then
                    // no category filter applies and all products count.
                    string commandTextNivel = string.Empty;

                    // Each level adds the equality for that level and every level above it,
                    // narrowing to one branch of the category tree. Example: nivel 2 with
                    // mercadologico1 = 4 and mercadologico2 = 7 appends AND p.mercadologico1 = 4
                    // AND p.mercadologico2 = 7, and the deeper arguments are ignored.
                    switch (nivel)
                    {
                        case 1:
                            commandTextNivel = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    using NpgsqlCommand selectCommand = new(commandText + " " + commandTextNivel + " GROUP BY e.id_loja", connection);
                    using NpgsqlDataReader npgsqlDataReader = selectCommand.ExecuteReader();

                    // Columns are id_loja and the summed value, in SELECT order.
                    while (npgsqlDataReader.Read())
                    {
                        // Example: store 1 with losses of 2 units at 3.00 and 5 units at 1.20 in
                        // range yields Valor 12.00; unlike the monitoring queries, this sum is not
                        // rounded.
                        EstoquePerdaDTO _est = new()
                        {
                            Id_Loja = npgsqlDataReader.GetInt32(0),
                            Valor = npgsqlDataReader.GetDecimal(1)
                        };

                        values.Add(_est);
                    }
                }

                // retorna
                return Task.FromResult(values);
            }
            catch (Exception ex)
            {
                // Same rethrow as the other queries: only the message is carried over.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Buscar dados de perda para o Analytics no periodo informado, agrupados por produto.
        /// </summary>
        /// <param name="lojasId">Lojas para pesquisa</param>
        /// <param name="dataInicial">Data Inicial para pesquisa</param>
        /// <param name="dataFinal">Data Final para pesquisa</param>
        /// <param name="mercadologico1">Mercadologico nivel 1</param>
        /// <param name="mercadologico2">Mercadologico nivel 2</param>
        /// <param name="mercadologico3">Mercadologico nivel 3</param>
        /// <param name="mercadologico4">Mercadologico nivel 4</param>
        /// <param name="mercadologico5">Mercadologico nivel 5</param>
        /// <param name="nivel">Nivel da pesquisa do mercadologico 1/2/3/4/5</param>
        /// <returns>Lista de EstoquePerdaGrupoDTO</returns>
        public Task<Collection<EstoquePerdaGrupoDTO>> BuscarValorGrupoProdutoPor(
            List<int> lojasId,
            DateTime dataInicial,
            DateTime dataFinal,
            int? mercadologico1 = null,
            int? mercadologico2 = null,
            int? mercadologico3 = null,
            int? mercadologico4 = null,
            int? mercadologico5 = null,
            int nivel = 0)
        {
            // The query and the reading loop are wrapped so any failure is rethrown as a general
            // Exception with its message.
            try
            {
                // One entry per product with losses in the range, over all listed stores combined,
                // since the store is not part of the grouping.
                Collection<EstoquePerdaGrupoDTO> values = new();

                using (NpgsqlConnection connection = new(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // Quantity and value are summed per product; the description is grouped
                    // alongside the id because it is selected without an aggregate. COALESCE
                    // returns 0 only when every summed value in a group is NULL, since each group
                    // has at least one row.
                    string commandText = $"SELECT e.id_produto, p.descricaocompleta, COALESCE(SUM(e.quantidade), 0) AS quantidade, COALESCE(SUM(e.custocomimposto * e.quantidade), 0) AS valor " +
                                            "FROM public.perda e " +
                                           "INNER JOIN produto p ON p.id = e.id_produto " +
                                           $"WHERE e.id_loja IN ({string.Join(",", lojasId)}) " +
                                             $"AND e.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'";

                    // Empty for nivel 0 or any value outside 1 to 5, leaving all products
                    // included.
                    string commandTextNivel = string.Empty;

                    // Same cumulative category filter as the per-store query: each level requires
                    // its own code and every code above it.
                    switch (nivel)
                    {
                        case 1:
                            commandTextNivel = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    using NpgsqlCommand selectCommand = new(commandText + " " + commandTextNivel + " GROUP BY e.id_produto, p.descricaocompleta", connection);
                    using NpgsqlDataReader npgsqlDataReader = selectCommand.ExecuteReader();

                    // Columns are id_produto, descricaocompleta, summed quantity and summed value;
                    // Quantidade is read as a decimal and the summed cost goes into
                    // TotalComImposto.
                    while (npgsqlDataReader.Read())
                    {
                        // Example: product 10 lost 2 units at 1.50 in one store and 3 units at
                        // 1.50 in another, giving Quantidade 5 and TotalComImposto 7.50.
                        EstoquePerdaGrupoDTO est = new()
                        {
                            ProdutoId = npgsqlDataReader.GetInt32(0),
                            Descricao = npgsqlDataReader.GetString(1),
                            Quantidade = npgsqlDataReader.GetDecimal(2),
                            TotalComImposto = npgsqlDataReader.GetDecimal(3)
                        };

                        values.Add(est);
                    }
                }

                // retorna
                return Task.FromResult(values);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a general Exception with the original message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sums losses of the listed stores over the date range per category, with tipoExibicao
        /// choosing the category level that forms each output row and nivel with mercadologico1 to
        /// mercadologico5 choosing which branch to restrict to. The two can differ: tipoExibicao 3
        /// with nivel 1 and mercadologico1 = 2 lists every level-3 category under level-1 code 2.
        /// Rows are ordered by category description.
        /// </summary>
        public Task<Collection<EstoquePerdaGrupoDTO>> BuscarValorGrupoMercadologicoPor(
            List<int> lojasId,
            DateTime dataInicial,
            DateTime dataFinal,
            int? mercadologico1 = null,
            int? mercadologico2 = null,
            int? mercadologico3 = null,
            int? mercadologico4 = null,
            int? mercadologico5 = null,
            int nivel = 0,
            int tipoExibicao = 0)
        {
            // The query and the reading loop are wrapped so any failure is rethrown as a general
            // Exception with its message.
            try
            {
                // One entry per category of level tipoExibicao that had losses, in description
                // order.
                Collection<EstoquePerdaGrupoDTO> values = new();

                using (NpgsqlConnection connection = new(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // These four fragments start empty and are spliced into one SQL text below;
                    // the two switches fill them.
                    string commandTextSelect = string.Empty;
                    string commandTextInner = string.Empty;
                    string commandGroupBy = string.Empty;
                    string commandTextNivel = string.Empty;

                    // tipoExibicao sets three fragments in step: the join matches that many
                    // leading codes, the select builds a dotted code label from them, and the same
                    // codes are added to GROUP BY. The select and group fragments end with a comma
                    // because they are inserted just before m.descricao. The join depth pairs with
                    // AND m.nivel = tipoExibicao below, so only the category row of that level
                    // joins each product.
                    switch (tipoExibicao)
                    {
                        case 1:
                            commandGroupBy = "m.mercadologico1,";
                            // to_char with the mask '000' pads to three digits and, as PostgreSQL
                            // number formatting does, reserves a leading position for the sign, so
                            // code 7 becomes " 007".
                            commandTextSelect = @$"to_char(m.mercadologico1, '000') AS mercadologico,";
                            commandTextInner = @$"INNER JOIN mercadologico m ON 
                                                    m.mercadologico1 = p.mercadologico1";
                            break;
                        case 2:
                            commandGroupBy = "m.mercadologico1, m.mercadologico2,";
                            // Level 2 labels join the two padded codes with a dot, so codes 7 and
                            // 12 give " 007. 012".
                            commandTextSelect = @$"CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000')) AS mercadologico,";
                            commandTextInner = @$"INNER JOIN mercadologico m ON 
                                                    m.mercadologico1 = p.mercadologico1 AND 
                                                    m.mercadologico2 = p.mercadologico2";
                            break;
                        case 3:
                            commandGroupBy = "m.mercadologico1, m.mercadologico2, m.mercadologico3,";
                            // Level 3 adds a third padded code to the label, the join and the
                            // grouping in step.
                            commandTextSelect = @$"CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000')) AS mercadologico,";
                            commandTextInner = @$"INNER JOIN mercadologico m ON 
                                                    m.mercadologico1 = p.mercadologico1 AND 
                                                    m.mercadologico2 = p.mercadologico2 AND 
                                                    m.mercadologico3 = p.mercadologico3";
                            break;
                        case 4:
                            commandGroupBy = "m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4,";
                            // Level 4 extends the same pattern to four codes.
                            commandTextSelect = @$"CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000')) AS mercadologico,";
                            commandTextInner = @$"INNER JOIN mercadologico m ON 
                                                    m.mercadologico1 = p.mercadologico1 AND 
                                                    m.mercadologico2 = p.mercadologico2 AND 
                                                    m.mercadologico3 = p.mercadologico3 AND
                                                    m.mercadologico4 = p.mercadologico4";
                            break;
                        case 5:
                            commandGroupBy = "m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4, m.mercadologico5,";
                            // Level 5 uses all five codes, matching the deepest filter level
                            // below.
                            commandTextSelect = @$"CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000'), '.' ,to_char(m.mercadologico5, '000')) AS mercadologico,";
                            commandTextInner = @$"INNER JOIN mercadologico m ON 
                                                    m.mercadologico1 = p.mercadologico1 AND 
                                                    m.mercadologico2 = p.mercadologico2 AND 
                                                    m.mercadologico3 = p.mercadologico3 AND
                                                    m.mercadologico4 = p.mercadologico4 AND
                                                    m.mercadologico5 = p.mercadologico5";
                            break;
                    }

                    // A null or non-positive mercadologico1 makes this comparison false in C#, so
                    // no branch filter is added and every category of the display level across the
                    // tree is returned.
                    if (mercadologico1 > 0)
                        switch (nivel)
                        {
                            // nivel 1 restricts to products under one level-1 code; deeper cases
                            // add the lower codes cumulatively, as in the other analytics queries.
                            case 1:
                                commandTextNivel = $"AND p.mercadologico1 = {mercadologico1}";
                                break;
                            case 2:
                                commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                                break;
                            case 3:
                                commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                                break;
                            case 4:
                                commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                                break;
                            case 5:
                                commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                                break;
                        }

                    // The fragments are spliced in this order: the label after m.id, the category
                    // join after the produto join, the branch filter after the date range, and the
                    // grouping codes between m.id and m.descricao. Example: tipoExibicao 1, nivel
                    // 1 and mercadologico1 = 3 return the level-1 category for code 3 with label "
                    // 003" and the total quantity and value of its losses in the listed stores.
                    string _commandText = $@"SELECT m.id, {commandTextSelect} m.descricao, COALESCE(SUM(e.quantidade), 0) AS quantidade, 
                                                    COALESCE(SUM(e.custocomimposto * e.quantidade), 0) AS valor
                                               FROM public.perda e 
                                              INNER JOIN produto p ON p.id = e.id_produto {commandTextInner}
                                              WHERE e.id_loja IN ({string.Join(",", lojasId)}) 
                                                AND e.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' {commandTextNivel} 
                                                AND m.nivel = {tipoExibicao}
                                              GROUP BY m.id, {commandGroupBy} m.descricao
                                              ORDER BY m.descricao";

                    using NpgsqlCommand selectCommand = new(_commandText, connection);
                    using NpgsqlDataReader npgsqlDataReader = selectCommand.ExecuteReader();

                    // Columns are m.id, the dotted label, m.descricao, quantity and value, in that
                    // order, read by position.
                    while (npgsqlDataReader.Read())
                    {
                        // MercadologicoId, Mercadologico and Descricao come from the category row,
                        // while Quantidade and TotalComImposto are sums over all matching losses
                        // of the listed stores.
                        EstoquePerdaGrupoDTO est = new()
                        {
                            MercadologicoId = npgsqlDataReader.GetInt32(0),
                            Mercadologico = npgsqlDataReader.GetString(1),
                            Descricao = npgsqlDataReader.GetString(2),
                            Quantidade = npgsqlDataReader.GetDecimal(3),
                            TotalComImposto = npgsqlDataReader.GetDecimal(4)
                        };

                        values.Add(est);
                    }
                }

                // retorna
                return Task.FromResult(values);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a general Exception with the original message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns one total loss value across all listed stores for the date range, optionally
        /// restricted to one branch of the category tree by nivel and mercadologico1 to
        /// mercadologico5.
        /// </summary>
        public Task<EstoquePerdaDTO> BuscarValorTotalPor(
            List<int> lojasId,
            DateTime dataInicial,
            DateTime dataFinal,
            int? mercadologico1 = null,
            int? mercadologico2 = null,
            int? mercadologico3 = null,
            int? mercadologico4 = null,
            int? mercadologico5 = null,
            int nivel = 0)
        {
            // The query and read are wrapped so any failure is rethrown as a general Exception
            // with its message.
            try
            {
                // Only Valor is set below; Id_Loja is left unfilled because the total spans every
                // listed store.
                EstoquePerdaDTO values = new();

                using (NpgsqlConnection connection = new(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // Without GROUP BY the aggregate yields exactly one row, and COALESCE turns
                    // the NULL sum of an empty match into 0, so no losses in range gives Valor 0.
                    string commandText = $"SELECT COALESCE(SUM(e.custocomimposto * e.quantidade), 0) AS valor " +
                                            "FROM public.perda e " +
                                           "INNER JOIN produto p ON p.id = e.id_produto " +
                                           $"WHERE e.id_loja IN ({string.Join(",", lojasId)}) " +
                                             $"AND e.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'";

                    // Empty for nivel 0 or outside 1 to 5; then the total covers all products.
                    string commandTextNivel = string.Empty;

                    // Cumulative filter: nivel 3, for example, requires the product's first three
                    // codes to equal mercadologico1, mercadologico2 and mercadologico3.
                    switch (nivel)
                    {
                        case 1:
                            commandTextNivel = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            commandTextNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    using NpgsqlCommand selectCommand = new(commandText + " " + commandTextNivel, connection);
                    using NpgsqlDataReader npgsqlDataReader = selectCommand.ExecuteReader();

                    // The loop body runs once, since the single-row aggregate above returns one
                    // row.
                    while (npgsqlDataReader.Read())
                    {
                        // Example: losses of 2 units at 4.00 in one store and 1 unit at 2.50 in
                        // another give Valor 10.50.
                        values.Valor = npgsqlDataReader.GetDecimal(0);
                    }
                }

                // retorna
                return Task.FromResult(values);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a general Exception with the original message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Mantem apenas os ids numericos de uma lista separada por virgula
        /// </summary>
        /// <param name="ids">Lista de ids separada por virgula</param>
        /// <returns>Lista de ids numericos separada por virgula</returns>
        private static string SanitizarIds(string ids)
        {
            // A null, empty or whitespace-only input is returned as it is, without splitting.
            if (string.IsNullOrWhiteSpace(ids))
                return ids;

            // Each comma-separated entry is trimmed and kept only if it parses as a 32-bit
            // integer, and the survivors are rejoined with commas in their original order.
            // Example: "3, 7,x, 12 ,4.5" becomes "3,7,12", since "x" and "4.5" fail int.TryParse.
            // A signed entry such as "-2" parses and is kept.
            return string.Join(",", ids.Split(',')
                                       .Select(id => id.Trim())
                                       .Where(id => int.TryParse(id, out _)));
        }
    }
}

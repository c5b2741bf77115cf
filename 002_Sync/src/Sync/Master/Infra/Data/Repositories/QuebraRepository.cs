/*
 * Reads breakage records (the quebra table) from PostgreSQL and returns them summed as value at
 * cost with tax, which is custocomimposto times quantidade. The sums are grouped in different
 * ways: by store and day, by mercadologico level, by month, by product, by reason, or as a single
 * total. Every method opens its own connection from AppConnection.ConnectionString, runs one query
 * synchronously and maps the rows into DTOs. The result is handed back as an already completed
 * Task through Task.FromResult. Most methods build the SQL by string interpolation, and the nivel
 * or tipoExibicao switches decide how many mercadologico code columns take part in joins or
 * filters. No state is shared between calls.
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
    /// Repository whose methods each open, use and dispose a separate NpgsqlConnection, so no call
    /// depends on another having run first.
    /// </summary>
    public class QuebraRepository : RepositoryBase, IQuebraRepository
    {
        /// <summary>
        /// Returns one row per store and day for the inclusive date range. When dreDetalhe is true,
        /// the rows are split further by the reason's description. Time of day in either date is
        /// dropped because only yyyy-MM-dd is written into the SQL. Rows come back ordered by store
        /// and then by date.
        /// </summary>
        public Task<List<DemonstrativoGerencialQuebraOutputDTO>> BuscarPor(int id_loja, bool dreDetalhe, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<DemonstrativoGerencialQuebraOutputDTO> collection = new List<DemonstrativoGerencialQuebraOutputDTO>();

                // The using block closes the connection even when the return or the catch leaves
                // the method early.
                using (NpgsqlConnection pgConnection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    pgConnection.Open();

                    // In the detailed query, tipomotivoquebra is LEFT JOINed, so breakage with no
                    // matching reason is still counted. CONCAT treats the NULL description as
                    // empty, which labels those rows "Quebra-". Each line's product is cast to
                    // numeric(14,4) before SUM. For example, 2.5 units at 3.10 contribute 7.7500.
                    // The summary branch puts everything under the fixed label 'QUEBRA'.
                    string cSql = dreDetalhe == true ? $@"SELECT q.id_loja, q.data, CONCAT('Quebra-', t.descricao) AS descricao, SUM((q.custocomimposto * q.quantidade)::numeric(14, 4)) AS valortotal FROM quebra q LEFT JOIN tipomotivoquebra t ON t.id = q.id_tipomotivoquebra WHERE q.id_loja = {id_loja} AND q.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' GROUP BY q.id_loja, q.data, t.descricao ORDER BY q.id_loja, q.data" :
                                                       $@"SELECT q.id_loja, q.data, 'QUEBRA' AS descricao, SUM((q.custocomimposto * q.quantidade)::numeric(14, 4)) AS valortotal FROM quebra q WHERE q.id_loja = {id_loja} AND q.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' GROUP BY q.id_loja, q.data ORDER BY q.id_loja, q.data";

                    using (NpgsqlCommand command = new NpgsqlCommand(cSql, pgConnection))
                    {
                        using (NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dataReader.Read())
                            {
                                // Id is fixed at 0 because neither query returns an identifier.
                                // Columns are read by position, so the SELECT column order must
                                // stay in step with these ordinals.
                                collection.Add(new DemonstrativoGerencialQuebraOutputDTO
                                {
                                    Id = 0,
                                    Id_Loja = dataReader.GetInt32(0),
                                    Data = dataReader.GetDateTime(1),
                                    Descricao = dataReader.GetString(2),
                                    ValorTotal = dataReader.GetDecimal(3)
                                });
                            }
                        }
                    }

                    // The list is fully built before the connection is disposed, so the returned
                    // task never touches the database afterwards.
                    return Task.FromResult(collection);
                }
            }
            catch (Exception exception)
            {
                // Callers receive a plain Exception that carries only the original message. The
                // Npgsql exception type and its stack trace are not passed on.
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Sums breakage cost for a single day at mercadologico level 1, 2 or 3. Reason ids listed
        /// in id_tipomotivoquebra are excluded. nivel must be one of those three values, because
        /// the switch sets query text only for them.
        /// </summary>
        public Task<List<MonitoramentoQuebraOutputDTO>> BuscarPor(int id_loja, string id_tipomotivoquebra, int nivel, DateTime data)
        {
            try
            {
                List<MonitoramentoQuebraOutputDTO> collection = new List<MonitoramentoQuebraOutputDTO>();

                using (NpgsqlConnection pgConnection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    pgConnection.Open();

                    string cSql = string.Empty;

                    // Each deeper level adds one more code column to the join, so that the product
                    // is matched to the mercadologico row at that depth. The m.nivel = N filter
                    // then keeps only the row of that level.
                    switch (nivel)
                    {
                        case 1:
                            // The join is a LEFT JOIN, but the WHERE test on m.nivel drops
                            // products with no matching mercadologico, because a NULL nivel never
                            // equals 1. ROUND(..., 2) rounds the daily sum, not each line.
                            cSql = $@"SELECT q.id_loja, m.id AS id_mercadologico, m.nivel, q.data, ROUND(SUM(q.custocomimposto * q.quantidade), 2) AS custocomimposto FROM quebra q LEFT JOIN produto p ON p.id = q.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 WHERE q.id_loja = {id_loja} AND q.data = '{data.ToString("yyyy-MM-dd")}' AND q.id_tipomotivoquebra <> ALL(@id_tipomotivoquebra) AND m.nivel = 1 GROUP BY q.id_loja, m.id, q.data";
                            break;
                        case 2:
                            // Level 2 matches both mercadologico1 and mercadologico2. A product
                            // under 3/7 therefore sums into the level-2 row whose codes are 3 and
                            // 7.
                            cSql = $@"SELECT q.id_loja, m.id AS id_mercadologico, m.nivel, q.data, ROUND(SUM(q.custocomimposto * q.quantidade), 2) AS custocomimposto FROM quebra q LEFT JOIN produto p ON p.id = q.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 WHERE q.id_loja = {id_loja} AND q.data = '{data.ToString("yyyy-MM-dd")}' AND q.id_tipomotivoquebra <> ALL(@id_tipomotivoquebra) AND m.nivel = 2 GROUP BY q.id_loja, m.id, q.data";
                            break;
                        case 3:
                            cSql = $@"SELECT q.id_loja, m.id AS id_mercadologico, m.nivel, q.data, ROUND(SUM(q.custocomimposto * q.quantidade), 2) AS custocomimposto FROM quebra q LEFT JOIN produto p ON p.id = q.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 WHERE q.id_loja = {id_loja} AND q.data = '{data.ToString("yyyy-MM-dd")}' AND q.id_tipomotivoquebra <> ALL(@id_tipomotivoquebra) AND m.nivel = 3 GROUP BY q.id_loja, m.id, q.data";
                            break;
                    }

                    using (NpgsqlCommand command = new NpgsqlCommand(cSql, pgConnection))
                    {
                        // The exclusion list is passed as an integer array for "<>
                        // ALL(@id_tipomotivoquebra)". An empty array makes ALL true for every row,
                        // so passing null or an empty string excludes nothing.
                        command.Parameters.AddWithValue("id_tipomotivoquebra", ParseIds(id_tipomotivoquebra));

                        using (NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dataReader.Read())
                            {
                                collection.Add(new MonitoramentoQuebraOutputDTO
                                {
                                    Id = 0,
                                    Id_Loja = dataReader.GetInt32(0),
                                    Id_Mercadologico = dataReader.GetInt32(1),
                                    Nivel = dataReader.GetInt32(2),
                                    Data = dataReader.GetDateTime(3),
                                    CustoComImposto = dataReader.GetDecimal(4)
                                });
                            }
                        }
                    }

                    return Task.FromResult(collection);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Sums breakage per month for the chosen mercadologico ids between dataMediaInicial and
        /// dataMediaFinal, at level 1, 2 or 3. The excluded-reason rule is the same as in the
        /// single-day overload. mercadologicosId must hold at least one id, because it is written
        /// directly into an IN (...) list.
        /// </summary>
        public Task<List<MonitoramentoQuebraOutputDTO>> BuscarPor(int id_loja, string id_tipomotivoquebra, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal)
        {
            try
            {
                List<MonitoramentoQuebraOutputDTO> collection = new List<MonitoramentoQuebraOutputDTO>();

                using (NpgsqlConnection pgConnection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    pgConnection.Open();

                    string cSql = string.Empty;

                    switch (nivel)
                    {
                        case 1:
                            // date_trunc('month', ...) moves every date to the first day of its
                            // month, and the query groups on that value. With a range from 2
                            // January to 15 March, a store and mercadologico can get up to three
                            // rows, one per month touched. Results are ordered by store and
                            // mercadologico, not by month.
                            cSql = $@"SELECT quebra.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, quebra.data::timestamp with time zone) AS data, round(sum(quebra.custocomimposto * quebra.quantidade), 2) AS custocomimposto FROM quebra LEFT JOIN produto ON produto.id = quebra.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 WHERE quebra.id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial.ToString("yyyy-MM-dd")}' AND '{dataMediaFinal.ToString("yyyy-MM-dd")}' AND quebra.id_tipomotivoquebra <> ALL(@id_tipomotivoquebra) AND mercadologico.id IN ({String.Join(",", mercadologicosId)}) AND mercadologico.nivel = 1 GROUP BY quebra.id_loja, mercadologico.id, (date_trunc('month'::text, quebra.data::timestamp with time zone)) ORDER BY quebra.id_loja, mercadologico.id";
                            break;
                        case 2:
                            cSql = $@"SELECT quebra.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, quebra.data::timestamp with time zone) AS data, round(sum(quebra.custocomimposto * quebra.quantidade), 2) AS custocomimposto FROM quebra LEFT JOIN produto ON produto.id = quebra.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 WHERE quebra.id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial.ToString("yyyy-MM-dd")}' AND '{dataMediaFinal.ToString("yyyy-MM-dd")}' AND quebra.id_tipomotivoquebra <> ALL(@id_tipomotivoquebra) AND mercadologico.id IN ({String.Join(",", mercadologicosId)}) AND mercadologico.nivel = 2 GROUP BY quebra.id_loja, mercadologico.id, (date_trunc('month'::text, quebra.data::timestamp with time zone)) ORDER BY quebra.id_loja, mercadologico.id";
                            break;
                        case 3:
                            cSql = $@"SELECT quebra.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, quebra.data::timestamp with time zone) AS data, round(sum(quebra.custocomimposto * quebra.quantidade), 2) AS custocomimposto FROM quebra LEFT JOIN produto ON produto.id = quebra.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3 WHERE quebra.id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial.ToString("yyyy-MM-dd")}' AND '{dataMediaFinal.ToString("yyyy-MM-dd")}' AND quebra.id_tipomotivoquebra <> ALL(@id_tipomotivoquebra) AND mercadologico.id IN ({String.Join(",", mercadologicosId)}) AND mercadologico.nivel = 3 GROUP BY quebra.id_loja, mercadologico.id, (date_trunc('month'::text, quebra.data::timestamp with time zone)) ORDER BY quebra.id_loja, mercadologico.id";
                            break;
                    }

                    using (NpgsqlCommand command = new NpgsqlCommand(cSql, pgConnection))
                    {
                        // ParseIds turns the comma-separated text into the array that ALL(...)
                        // compares against. Entries that are not numbers are silently skipped.
                        command.Parameters.AddWithValue("id_tipomotivoquebra", ParseIds(id_tipomotivoquebra));

                        using (NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dataReader.Read())
                            {
                                collection.Add(new MonitoramentoQuebraOutputDTO
                                {
                                    Id = 0,
                                    Id_Loja = dataReader.GetInt32(0),
                                    Id_Mercadologico = dataReader.GetInt32(1),
                                    Nivel = dataReader.GetInt32(2),
                                    Data = dataReader.GetDateTime(3),
                                    CustoComImposto = dataReader.GetDecimal(4)
                                });
                            }
                        }
                    }

                    return Task.FromResult(collection);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Returns one total per store in lojasId for the inclusive date range. Products can
        /// optionally be narrowed to a mercadologico branch. With the default nivel of 0, no branch
        /// filter is added. For levels 1 to 5, the codes mercadologico1 up to that level must be
        /// non-null, because each one is written straight into the SQL.
        /// </summary>
        public Task<Collection<EstoqueQuebraDTO>> BuscarValorGrupoLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<EstoqueQuebraDTO> collection = new Collection<EstoqueQuebraDTO>();

                using (NpgsqlConnection pgConnection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    pgConnection.Open();

                    // The INNER JOIN to produto excludes breakage whose product row does not
                    // exist. COALESCE turns a NULL sum into 0.
                    string cSql1 = $@"SELECT e.id_loja, COALESCE(SUM(e.custocomimposto * e.quantidade), 0) AS valor FROM public.quebra e INNER JOIN produto p ON p.id = e.id_produto WHERE e.id_loja IN ({String.Join(",", lojasId)}) AND e.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'";
                    string cSql2 = string.Empty;

                    // Each case repeats the codes of the levels above it, so that a level-3 filter
                    // pins the whole path 1/2/3 rather than only the third code.
                    switch (nivel)
                    {
                        case 1:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    // The fragments are joined with single spaces into one WHERE clause before
                    // GROUP BY. Stores with no matching breakage produce no row at all rather than
                    // a zero.
                    using (NpgsqlCommand command = new NpgsqlCommand(cSql1 + " " + cSql2 + " GROUP BY e.id_loja", pgConnection))
                    {
                        using (NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dataReader.Read())
                            {
                                collection.Add(new EstoqueQuebraDTO
                                {
                                    Id_Loja = dataReader.GetInt32(0),
                                    Valor = dataReader.GetDecimal(1)
                                });
                            }
                        }
                    }

                    return Task.FromResult(collection);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Same filters as the per-store total, but the sums are grouped per product across all
        /// selected stores. Each product's total quantity and cost with tax are returned together
        /// with its full description.
        /// </summary>
        public Task<Collection<EstoqueQuebraGrupoDTO>> BuscarValorGrupoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<EstoqueQuebraGrupoDTO> collection = new Collection<EstoqueQuebraGrupoDTO>();

                using (NpgsqlConnection pgConnection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    pgConnection.Open();

                    // Quantity and value are summed separately. The average cost per unit can
                    // therefore be recovered as valor divided by quantidade. For example, 4 units
                    // totalling 20.00 give 5.00 per unit.
                    string cSql1 = $@"SELECT q.id_produto, p.descricaocompleta, COALESCE(SUM(q.quantidade), 0) AS quantidade, COALESCE(SUM(q.custocomimposto * q.quantidade), 0) AS valor FROM public.quebra q INNER JOIN produto p ON p.id = q.id_produto WHERE q.id_loja IN ({String.Join(",", lojasId)}) AND q.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'";
                    string cSql2 = string.Empty;

                    switch (nivel)
                    {
                        case 1:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    // Grouping also on p.descricaocompleta lets the description be selected. p.id
                    // already identifies the product, so this does not split rows further.
                    using (NpgsqlCommand command = new NpgsqlCommand(cSql1 + " " + cSql2 + " GROUP BY q.id_produto, p.descricaocompleta", pgConnection))
                    {
                        using (NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dataReader.Read())
                            {
                                collection.Add(new EstoqueQuebraGrupoDTO
                                {
                                    ProdutoId = dataReader.GetInt32(0),
                                    Descricao = dataReader.GetString(1),
                                    Quantidade = dataReader.GetDecimal(2),
                                    TotalComImposto = dataReader.GetDecimal(3)
                                });
                            }
                        }
                    }

                    return Task.FromResult(collection);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Groups breakage under the mercadologico rows found at depth tipoExibicao. Each row
        /// carries its id, dotted code, description, quantity and value, ordered by description.
        /// nivel and the mercadologico codes can narrow the products included. tipoExibicao must be
        /// 1 to 5, because only those cases supply the join and the selected columns that the
        /// query's alias m depends on.
        /// </summary>
        public Task<Collection<EstoqueQuebraGrupoDTO>> BuscarValorGrupoMercadologicoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int tipoExibicao = 0)
        {
            try
            {
                Collection<EstoqueQuebraGrupoDTO> collection = new Collection<EstoqueQuebraGrupoDTO>();

                using (NpgsqlConnection pgConnection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    pgConnection.Open();

                    var cField = string.Empty;
                    var cJoin = string.Empty;
                    var cGroup = string.Empty;
                    var cWhere = string.Empty;

                    // These three fragments must stay in step. The fields in cField must appear in
                    // cGroup, and cJoin must match exactly as many code columns as the depth
                    // chosen.
                    switch (tipoExibicao)
                    {
                        case 1:
                            cGroup = "m.mercadologico1,";
                            // to_char with pattern '000' zero-pads each code to three digits, with
                            // PostgreSQL's leading sign position. Deeper levels join the padded
                            // codes with dots, so depth 2 with codes 1 and 12 reads " 001. 012".
                            cField = "to_char(m.mercadologico1, '000') AS mercadologico,";
                            cJoin = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1";
                            break;
                        case 2:
                            cGroup = "m.mercadologico1, m.mercadologico2,";
                            cField = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000')) AS mercadologico,";
                            cJoin = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2";
                            break;
                        case 3:
                            cGroup = "m.mercadologico1, m.mercadologico2, m.mercadologico3,";
                            cField = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000')) AS mercadologico,";
                            cJoin = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3";
                            break;
                        case 4:
                            cGroup = "m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4,";
                            cField = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000')) AS mercadologico,";
                            cJoin = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 AND m.mercadologico4 = p.mercadologico4";
                            break;
                        case 5:
                            cGroup = "m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4, m.mercadologico5,";
                            cField = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000'), '.' ,to_char(m.mercadologico5, '000')) AS mercadologico,";
                            cJoin = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 AND m.mercadologico4 = p.mercadologico4 AND m.mercadologico5 = p.mercadologico5";
                            break;
                    }

                    // A null or non-positive mercadologico1 skips the branch filter entirely,
                    // since a lifted comparison with null is false. In that case, nivel is ignored
                    // and every product at the display depth is included.
                    if (mercadologico1 > 0)
                    {
                        switch (nivel)
                        {
                            case 1:
                                cWhere = $@"AND p.mercadologico1 = {mercadologico1}";
                                break;
                            case 2:
                                cWhere = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                                break;
                            case 3:
                                cWhere = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                                break;
                            case 4:
                                cWhere = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                                break;
                            case 5:
                                cWhere = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                                break;
                        }
                    }

                    // m.nivel = tipoExibicao keeps only the mercadologico row at the display depth
                    // among those matched by cJoin. Without it, a shallow join could also pick up
                    // deeper rows sharing the same leading codes. cField and cGroup each end in a
                    // comma, which is why they sit directly before m.descricao.
                    using (NpgsqlCommand command = new NpgsqlCommand($@"SELECT m.id, {cField} m.descricao, COALESCE(SUM(q.quantidade), 0) AS quantidade, COALESCE(SUM(q.custocomimposto * q.quantidade), 0) AS valor FROM public.quebra q INNER JOIN produto p ON p.id = q.id_produto {cJoin} WHERE q.id_loja IN ({String.Join(",", lojasId)}) AND q.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' {cWhere} AND m.nivel = {tipoExibicao} GROUP BY m.id, {cGroup} m.descricao ORDER BY m.descricao", pgConnection))
                    {
                        using (NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dataReader.Read())
                            {
                                collection.Add(new EstoqueQuebraGrupoDTO
                                {
                                    MercadologicoId = dataReader.GetInt32(0),
                                    Mercadologico = dataReader.GetString(1),
                                    Descricao = dataReader.GetString(2),
                                    Quantidade = dataReader.GetDecimal(3),
                                    TotalComImposto = dataReader.GetDecimal(4)
                                });
                            }
                        }
                    }

                    return Task.FromResult(collection);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Returns a single total over all stores in lojasId, using the same optional branch filter
        /// as the grouped methods. The DTO returned is always non-null, and only Valor is set.
        /// </summary>
        public Task<EstoqueQuebraDTO> BuscarValorTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                EstoqueQuebraDTO collection = new EstoqueQuebraDTO();

                using (NpgsqlConnection pgConnection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    pgConnection.Open();

                    // With no GROUP BY, the aggregate returns exactly one row even when nothing
                    // matches. COALESCE then turns that row's NULL sum into 0.
                    string cSql1 = $@"SELECT COALESCE(SUM(e.custocomimposto * e.quantidade), 0) AS valor FROM public.quebra e INNER JOIN produto p ON p.id = e.id_produto WHERE e.id_loja IN ({String.Join(",", lojasId)}) AND e.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'";
                    string cSql2 = string.Empty;

                    switch (nivel)
                    {
                        case 1:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    using (NpgsqlCommand command = new NpgsqlCommand(cSql1 + " " + cSql2, pgConnection))
                    {
                        using (NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            // The loop runs once, because the query yields a single row. If it
                            // somehow ran more often, the last value read would be kept.
                            while (dataReader.Read())
                            {
                                collection.Valor = dataReader.GetDecimal(0);
                            }
                        }
                    }

                    return Task.FromResult(collection);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Returns totals per breakage reason for the selected stores and period, with the same
        /// optional mercadologico branch filter as the other grouped methods.
        /// </summary>
        public Task<Collection<EstoqueQuebraTipoMotivoDTO>> BuscarValorGrupoTipoMotivoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<EstoqueQuebraTipoMotivoDTO> collection = new Collection<EstoqueQuebraTipoMotivoDTO>();

                using (NpgsqlConnection pgConnection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    pgConnection.Open();

                    // Here tipomotivoquebra is INNER JOINed. Unlike the detailed daily query,
                    // breakage without a matching reason is left out of these totals.
                    string cSql1 = $@"SELECT q.id_tipomotivoquebra, t.descricao, COALESCE(SUM(q.custocomimposto * q.quantidade), 0) AS valor FROM public.quebra q INNER JOIN produto p ON p.id = q.id_produto INNER JOIN tipomotivoquebra t ON t.id = q.id_tipomotivoquebra WHERE q.id_loja IN ({String.Join(",", lojasId)}) AND q.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'";
                    string cSql2 = string.Empty;

                    switch (nivel)
                    {
                        case 1:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            cSql2 = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    // Grouping on the reason id keeps two reasons with the same description as
                    // separate rows.
                    using (NpgsqlCommand command = new NpgsqlCommand(cSql1 + " " + cSql2 + " GROUP BY q.id_tipomotivoquebra, t.descricao", pgConnection))
                    {
                        using (NpgsqlDataReader dataReader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dataReader.Read())
                            {
                                collection.Add(new EstoqueQuebraTipoMotivoDTO
                                {
                                    TipoMotivoQuebraId = dataReader.GetInt32(0),
                                    Descricao = dataReader.GetString(1),
                                    Valor = dataReader.GetDecimal(2)
                                });
                            }
                        }
                    }

                    return Task.FromResult(collection);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Turns a comma-separated id list into an int array. Entries are trimmed, and those that
        /// int.TryParse rejects are dropped. For example, " 3, 5,,x" gives [3, 5], and null gives
        /// an empty array.
        /// </summary>
        private static int[] ParseIds(string ids)
        {
            List<int> values = new List<int>();

            // Replacing null with an empty string lets Split return a single empty item, which
            // fails to parse, so no exception is raised for missing input.
            foreach (string item in (ids ?? string.Empty).Split(','))
            {
                if (int.TryParse(item.Trim(), out int value))
                    values.Add(value);
            }

            // Returned as an array so Npgsql can send it as a PostgreSQL integer array for
            // ALL(...).
            return values.ToArray();
        }

        /// <summary>
        /// Breakage at cost per store, product and reason in the period, with the product's supplier,
        /// for AnalyticsAppService.GetReports.
        /// </summary>
        public Task<List<EstoqueQuebraDTO>> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter)
        {
            // Unlike the other methods, this query uses real parameters and has no try/catch.
            // Database exceptions reach the caller with their original type.
            var lista = new List<EstoqueQuebraDTO>();
            using var conn = new NpgsqlConnection(AppConnection.ConnectionString);
            conn.Open();
            // COALESCE on the LEFT JOINed supplier and reason columns, and on the product
            // description, keeps GetString and GetInt32 from meeting NULL. A product without a
            // supplier is reported with supplier code 0 and an empty name. Rows are grouped per
            // store, product, supplier and reason description, so one product can appear once for
            // each reason.
            using var cmd = new NpgsqlCommand(
                @"SELECT q.id_loja, l.descricao, q.id_produto, COALESCE(p.descricaocompleta, ''), COALESCE(f.id, 0), COALESCE(f.razaosocial, ''), COALESCE(t.descricao, ''), COALESCE(SUM(q.custocomimposto * q.quantidade), 0)
                FROM public.quebra q INNER JOIN public.loja l ON l.id = q.id_loja INNER JOIN public.produto p ON p.id = q.id_produto
                LEFT JOIN public.fornecedor f ON f.id = p.id_fornecedorfabricante LEFT JOIN public.tipomotivoquebra t ON t.id = q.id_tipomotivoquebra
                WHERE q.id_loja = ANY(@lojasId) AND q.data BETWEEN @dataInicial AND @dataFinal
                GROUP BY q.id_loja, l.descricao, q.id_produto, p.descricaocompleta, f.id, f.razaosocial, t.descricao", conn);
            // A null LojasId becomes an empty array. Because "= ANY(empty array)" matches nothing,
            // the query then returns no rows.
            cmd.Parameters.AddWithValue("lojasId", (filter.LojasId ?? []).ToArray());
            // Only the date part is sent, typed as date. BETWEEN therefore includes every breakage
            // record dated on the first and on the last day.
            cmd.Parameters.AddWithValue("dataInicial", NpgsqlTypes.NpgsqlDbType.Date, filter.DataInicial.Date);
            cmd.Parameters.AddWithValue("dataFinal", NpgsqlTypes.NpgsqlDbType.Date, filter.DataFinal.Date);
            using var dr = cmd.ExecuteReader();
            while (dr.Read())
                lista.Add(new EstoqueQuebraDTO { Id_Loja = dr.GetInt32(0), LojaApelido = dr.GetString(1), ProdutoId = dr.GetInt32(2), DescricaoProduto = dr.GetString(3), FornecedorCodigo = dr.GetInt32(4), FornecedorNome = dr.GetString(5), Motivo = dr.GetString(6), Valor = dr.GetDecimal(7) });
            return Task.FromResult(lista);
        }
    }
}

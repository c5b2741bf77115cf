/*
 * Reads loss ("quebra") records from PostgreSQL through Npgsql and totals each row's
 * custocomimposto times quantidade by store, day, month, product or mercadologico node. Every
 * public method follows the same path: open its own connection from
 * AppConnection.ConnectionString, build one SQL text by interpolating the arguments, run a reader,
 * map columns by ordinal into DTOs and hand back an already-completed task. The methods share no
 * state and can be called in any order. The private ListaDeIds helper normalises the
 * comma-separated motive ids used by the two monitoring queries. Any failure comes back to the
 * caller as a plain Exception carrying the original message.
 */
#pragma warning disable CS8625

using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.DTOs.Analytics;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// Holds no fields; each query method builds, runs and closes its own connection, so the class
    /// has no lifetime rules beyond what RepositoryBase may add.
    /// </summary>
    public class QuebraRepository : RepositoryBase, IQuebraRepository
    {
        /// <summary>
        /// Turns a comma-separated id string into the list placed inside the NOT IN clauses of the
        /// monitoring queries.
        /// </summary>
        private static string ListaDeIds(string ids)
        {
            // Null, empty or whitespace-only input yields an empty string instead of being parsed.
            if (string.IsNullOrWhiteSpace(ids))
                return string.Empty;
            // Each piece is trimmed and passed through int.Parse, so only integers reach the SQL.
            // For example, " 3, 7 ,9" becomes "3,7,9". A non-numeric or empty piece, as in "1,,2",
            // throws FormatException; the caller's catch rewraps it.
            return string.Join(",", ids.Split(',').Select(id => int.Parse(id.Trim())));
        }

        /// <summary>
        /// Returns one row per store and day with that day's loss value for a single store across
        /// an inclusive date range. When dreDetalhe is true, each day is also split by loss motive.
        /// </summary>
        public Task<List<DemonstrativoGerencialQuebraOutputDTO>> BuscarPor(int id_loja, bool dreDetalhe, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var query = string.Empty;
                // Filled row by row from the reader; if nothing matches, the method returns an
                // empty list, not null.
                var dataList = new List<DemonstrativoGerencialQuebraOutputDTO>();
                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();
                    // Detailed form: the LEFT JOIN keeps losses with no matching motive row.
                    // PostgreSQL's CONCAT skips NULL arguments, so those rows are labelled
                    // "Quebra-", while a motive described as X gives "Quebra-X". Each product is
                    // cast to numeric(14,4) before summing, which rounds every line to four
                    // decimals and allows at most ten integer digits per line.
                    if (dreDetalhe)
                        query = $@"
                                SELECT q.id_loja,
                                       q.data,
                                       CONCAT('Quebra-', t.descricao) AS descricao,
                                       SUM((q.custocomimposto * q.quantidade)::numeric(14, 4)) AS valortotal
                                FROM quebra q
                                LEFT JOIN tipomotivoquebra t ON t.id = q.id_tipomotivoquebra
                                WHERE q.id_loja = {id_loja}
                                  AND q.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'
                                GROUP BY q.id_loja, q.data, t.descricao
                                ORDER BY q.id_loja, q.data";
                    else
                        query = $@"
                        SELECT q.id_loja,
                               q.data,
                               'QUEBRA' AS descricao,
                               SUM((q.custocomimposto * q.quantidade)::numeric(14, 4)) AS valortotal
                        FROM quebra q
                        WHERE q.id_loja = {id_loja}
                          AND q.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'
                        GROUP BY q.id_loja, q.data
                        ORDER BY q.id_loja, q.data";
                    // Both branches return the same four columns in the same order, so one reader
                    // mapping serves either query text.
                    using (var command = new NpgsqlCommand(query, connection))
                    {
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Columns are read by position (store, date, description, total),
                                // so any change to the SELECT list must keep this order. Id is
                                // fixed at 0 because the aggregated rows have no identity of their
                                // own.
                                dataList.Add(new DemonstrativoGerencialQuebraOutputDTO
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
                    // All database work has already run synchronously at this point; the task only
                    // wraps the finished list.
                    return Task.FromResult(dataList);
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception holding only the message text; the original
                // exception type and its inner exception are not attached.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the loss value for one store on a single day, summed per mercadologico node at
        /// the requested level, leaving out the motive ids listed in id_tipomotivoquebra.
        /// </summary>
        public Task<List<MonitoramentoQuebraOutputDTO>> BuscarPor(int id_loja, string id_tipomotivoquebra, int nivel, DateTime data)
        {
            try
            {
                var list = new List<MonitoramentoQuebraOutputDTO>();
                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();
                    var query = string.Empty;
                    // The id string is normalised before the switch so that all three level
                    // queries share the same exclusion list.
                    var tiposMotivo = ListaDeIds(id_tipomotivoquebra);
                    // Only levels 1, 2 and 3 assign a query; any other value leaves the text
                    // empty.
                    switch (nivel)
                    {
                        // The level-1 join matches every mercadologico row that shares the
                        // product's first code, including deeper nodes. The m.nivel = 1 filter
                        // keeps only the top node, so each loss is counted once. It also drops
                        // products with no node, so the LEFT JOIN acts like an inner join here.
                        case 1:
                            query = $"SELECT q.id_loja, m.id AS id_mercadologico, m.nivel, q.data, ROUND(SUM(q.custocomimposto * q.quantidade), 2) AS custocomimposto FROM quebra q LEFT JOIN produto p ON p.id = q.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 WHERE q.id_loja = {id_loja} AND q.data = '{data.ToString("yyyy-MM-dd")}' AND q.id_tipomotivoquebra NOT IN ({tiposMotivo}) AND m.nivel = 1 GROUP BY q.id_loja, m.id, q.data";
                            break;
                        // The join matches the first two codes, and nivel = 2 restricts the result
                        // to second-level nodes. The values are rounded to two decimals after
                        // summing.
                        case 2:
                            query = $"SELECT q.id_loja, m.id AS id_mercadologico, m.nivel, q.data, ROUND(SUM(q.custocomimposto * q.quantidade), 2) AS custocomimposto FROM quebra q LEFT JOIN produto p ON p.id = q.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 WHERE q.id_loja = {id_loja} AND q.data = '{data.ToString("yyyy-MM-dd")}' AND q.id_tipomotivoquebra NOT IN ({tiposMotivo}) AND m.nivel = 2 GROUP BY q.id_loja, m.id, q.data";
                            break;
                        // The join matches three codes. In all three levels, a loss whose
                        // id_tipomotivoquebra is NULL is excluded, because NULL NOT IN (...) does
                        // not evaluate to true in SQL.
                        case 3:
                            query = $"SELECT q.id_loja, m.id AS id_mercadologico, m.nivel, q.data, ROUND(SUM(q.custocomimposto * q.quantidade), 2) AS custocomimposto FROM quebra q LEFT JOIN produto p ON p.id = q.id_produto LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 WHERE q.id_loja = {id_loja} AND q.data = '{data.ToString("yyyy-MM-dd")}' AND q.id_tipomotivoquebra NOT IN ({tiposMotivo}) AND m.nivel = 3 GROUP BY q.id_loja, m.id, q.data";
                            break;
                    }
                    using (var command = new NpgsqlCommand(query, connection))
                    {
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The five columns are read by position: store, node id, level,
                                // date and rounded value. All three level queries keep this order.
                                list.Add(new MonitoramentoQuebraOutputDTO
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
                    return Task.FromResult(list);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns monthly loss totals for one store and a chosen set of mercadologico node ids at
        /// one level over an inclusive date range. It uses the same motive exclusion as the
        /// single-day overload.
        /// </summary>
        public Task<List<MonitoramentoQuebraOutputDTO>> BuscarPor(int id_loja, string id_tipomotivoquebra, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal)
        {
            try
            {
                var list = new List<MonitoramentoQuebraOutputDTO>();
                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();
                    var query = string.Empty;
                    var tiposMotivo = ListaDeIds(id_tipomotivoquebra);
                    switch (nivel)
                    {
                        // date_trunc('month') turns every day in a month into the first day of
                        // that month at midnight, and grouping on that expression gives one row
                        // per store, node and month. The ORDER BY sorts only by store and node, so
                        // month order within a node is not fixed by the query.
                        case 1:
                            query = $"SELECT quebra.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, quebra.data::timestamp with time zone) AS data, round(sum(quebra.custocomimposto * quebra.quantidade), 2) AS custocomimposto FROM quebra LEFT JOIN produto ON produto.id = quebra.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 WHERE quebra.id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial.ToString("yyyy-MM-dd")}' AND '{dataMediaFinal.ToString("yyyy-MM-dd")}' AND quebra.id_tipomotivoquebra NOT IN ({tiposMotivo}) AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 1 GROUP BY quebra.id_loja, mercadologico.id, (date_trunc('month'::text, quebra.data::timestamp with time zone)) ORDER BY quebra.id_loja, mercadologico.id";
                            break;
                        case 2:
                            // The level-2 variant adds the second code to the join and requires
                            // nivel = 2. Node ids are written into the IN list straight from
                            // mercadologicosId.
                            query = $"SELECT quebra.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, quebra.data::timestamp with time zone) AS data, round(sum(quebra.custocomimposto * quebra.quantidade), 2) AS custocomimposto FROM quebra LEFT JOIN produto ON produto.id = quebra.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 WHERE quebra.id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial.ToString("yyyy-MM-dd")}' AND '{dataMediaFinal.ToString("yyyy-MM-dd")}' AND quebra.id_tipomotivoquebra NOT IN ({tiposMotivo}) AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 2 GROUP BY quebra.id_loja, mercadologico.id, (date_trunc('month'::text, quebra.data::timestamp with time zone)) ORDER BY quebra.id_loja, mercadologico.id";
                            break;
                        case 3:
                            // The level-3 variant matches three codes. Apart from the join depth
                            // and the nivel value, the three texts are identical.
                            query = $"SELECT quebra.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, quebra.data::timestamp with time zone) AS data, round(sum(quebra.custocomimposto * quebra.quantidade), 2) AS custocomimposto FROM quebra LEFT JOIN produto ON produto.id = quebra.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3 WHERE quebra.id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial.ToString("yyyy-MM-dd")}' AND '{dataMediaFinal.ToString("yyyy-MM-dd")}' AND quebra.id_tipomotivoquebra NOT IN ({tiposMotivo}) AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 3 GROUP BY quebra.id_loja, mercadologico.id, (date_trunc('month'::text, quebra.data::timestamp with time zone)) ORDER BY quebra.id_loja, mercadologico.id";
                            break;
                    }
                    using (var command = new NpgsqlCommand(query, connection))
                    {
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The truncated month arrives as a timestamp with time zone and is
                                // read into Data through GetDateTime.
                                list.Add(new MonitoramentoQuebraOutputDTO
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
                    return Task.FromResult(list);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /* Analytics */
        public Task<Collection<EstoqueQuebraDTO>> BuscarValorGrupoLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            // Returns the loss value per store for the stores in lojasId over an inclusive date
            // range. It can be narrowed to products under one mercadologico path when nivel is
            // between 1 and 5. With nivel 0, or any other value, no product filter is applied.
            try
            {
                var queryFilterNivel = string.Empty;
                var invertory = new Collection<EstoqueQuebraDTO>();
                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();
                    // The INNER JOIN to produto leaves out losses whose product row does not
                    // exist. COALESCE turns an all-NULL sum into 0 for a group that does exist.
                    var query = $"SELECT e.id_loja, COALESCE(SUM(e.custocomimposto * e.quantidade), 0) AS valor FROM public.quebra e INNER JOIN produto p ON p.id = e.id_produto WHERE e.id_loja IN ({string.Join(",", lojasId)}) AND e.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'";
                    // For nivel N, the filter compares the product's codes 1 through N, and each
                    // of mercadologico1 through mercadologicoN is written into the SQL text. All
                    // of them therefore need values for that level.
                    switch (nivel)
                    {
                        case 1:
                            queryFilterNivel = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            queryFilterNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            queryFilterNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            queryFilterNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            queryFilterNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }
                    // The filter starts with AND and has no leading space, so the inserted space
                    // is what keeps it apart from the date condition. Stores with no losses in the
                    // range produce no row at all, rather than a row with value 0.
                    using (var command = new NpgsqlCommand(query + " " + queryFilterNivel + " GROUP BY e.id_loja", connection))
                    {
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Only the store id and its total are mapped.
                                invertory.Add(new EstoqueQuebraDTO
                                {
                                    Id_Loja = reader.GetInt32(0),
                                    Valor = reader.GetDecimal(1)
                                });
                            }
                        }
                    }
                    return Task.FromResult(invertory);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns one row per product with its total lost quantity and value across the chosen
        /// stores and dates. It uses the same optional mercadologico filter as the per-store
        /// method.
        /// </summary>
        public Task<Collection<EstoqueQuebraGrupoDTO>> BuscarValorGrupoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var queryFilterNivel = string.Empty;
                var invertory = new Collection<EstoqueQuebraGrupoDTO>();
                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();
                    // Quantity and value are summed separately. Because of the INNER JOIN, only
                    // losses with an existing product row are counted.
                    var query = $"SELECT q.id_produto, p.descricaocompleta, COALESCE(SUM(q.quantidade), 0) AS quantidade, COALESCE(SUM(q.custocomimposto * q.quantidade), 0) AS valor FROM public.quebra q INNER JOIN produto p ON p.id = q.id_produto WHERE q.id_loja IN ({string.Join(",", lojasId)}) AND q.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'";
                    switch (nivel)
                    {
                        case 1:
                            queryFilterNivel = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            queryFilterNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            queryFilterNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            queryFilterNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            queryFilterNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }
                    // Grouping on both the id and the full description gives one row per product,
                    // provided each product id has a single description.
                    using (var command = new NpgsqlCommand(query + " " + queryFilterNivel + " GROUP BY q.id_produto, p.descricaocompleta", connection))
                    {
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Quantity is read as decimal, so the summed quantidade column is
                                // expected to come back as a numeric type.
                                invertory.Add(new EstoqueQuebraGrupoDTO
                                {
                                    ProdutoId = reader.GetInt32(0),
                                    Descricao = reader.GetString(1),
                                    Quantidade = reader.GetDecimal(2),
                                    TotalComImposto = reader.GetDecimal(3),
                                });
                            }
                        }
                    }
                    return Task.FromResult(invertory);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns loss quantity and value per mercadologico node. tipoExibicao chooses the
        /// hierarchy level being listed, while nivel and mercadologico1 through mercadologico5
        /// optionally restrict which products are counted. The two levels are independent.
        /// </summary>
        public Task<Collection<EstoqueQuebraGrupoDTO>> BuscarValorGrupoMercadologicoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int tipoExibicao = 0)
        {
            try
            {
                var invertory = new Collection<EstoqueQuebraGrupoDTO>();
                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();
                    var selectMercadologico = string.Empty;
                    var queryJoinMercadologico = string.Empty;
                    var queryGroupByMercadologico = string.Empty;
                    var queryFilterMercadologico = string.Empty;
                    // Values 1 to 5 fill in three matching pieces: the join depth, the group-by
                    // columns and a dotted code label.
                    switch (tipoExibicao)
                    {
                        case 1:
                            // The group-by and select fragments end with a comma because the outer
                            // statement places m.descricao directly after them.
                            queryGroupByMercadologico = "m.mercadologico1,";
                            // to_char with the '000' mask pads to three digits and reserves a
                            // leading position for the sign. Code 5 therefore prints as " 005",
                            // and codes 1 and 12 at level 2 give " 001. 012".
                            selectMercadologico = "to_char(m.mercadologico1, '000') AS mercadologico,";
                            queryJoinMercadologico = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1";
                            break;
                        case 2:
                            queryGroupByMercadologico = "m.mercadologico1, m.mercadologico2,";
                            selectMercadologico = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000')) AS mercadologico,";
                            queryJoinMercadologico = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2";
                            break;
                        case 3:
                            queryGroupByMercadologico = "m.mercadologico1, m.mercadologico2, m.mercadologico3,";
                            selectMercadologico = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000')) AS mercadologico,";
                            queryJoinMercadologico = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3";
                            break;
                        case 4:
                            queryGroupByMercadologico = "m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4,";
                            selectMercadologico = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000')) AS mercadologico,";
                            queryJoinMercadologico = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 AND m.mercadologico4 = p.mercadologico4";
                            break;
                        case 5:
                            queryGroupByMercadologico = "m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4, m.mercadologico5,";
                            selectMercadologico = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000'), '.' ,to_char(m.mercadologico5, '000')) AS mercadologico,";
                            queryJoinMercadologico = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 AND m.mercadologico4 = p.mercadologico4 AND m.mercadologico5 = p.mercadologico5";
                            break;
                    }
                    // A null mercadologico1 makes this comparison false, as does zero or a
                    // negative value, so the product filter is applied only when a positive
                    // top-level code is supplied.
                    if (mercadologico1 > 0)
                    {
                        // nivel N filters on the product's codes 1 through N, using the same
                        // pattern as the other analytics methods, and is separate from the display
                        // level chosen above.
                        switch (nivel)
                        {
                            case 1:
                                queryFilterMercadologico = $"AND p.mercadologico1 = {mercadologico1}";
                                break;
                            case 2:
                                queryFilterMercadologico = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                                break;
                            case 3:
                                queryFilterMercadologico = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                                break;
                            case 4:
                                queryFilterMercadologico = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                                break;
                            case 5:
                                queryFilterMercadologico = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                                break;
                        }
                    }
                    // m.nivel = tipoExibicao keeps only nodes at the display level, because a
                    // shallower join also matches every deeper node that shares those codes. The
                    // results are sorted by node description.
                    using (var command = new NpgsqlCommand($"SELECT m.id, {selectMercadologico} m.descricao, COALESCE(SUM(q.quantidade), 0) AS quantidade, COALESCE(SUM(q.custocomimposto * q.quantidade), 0) AS valor FROM public.quebra q INNER JOIN produto p ON p.id = q.id_produto {queryJoinMercadologico} WHERE q.id_loja IN ({string.Join(",", lojasId)}) AND q.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' {queryFilterMercadologico} AND m.nivel = {tipoExibicao} GROUP BY m.id, {queryGroupByMercadologico} m.descricao ORDER BY m.descricao", connection))
                    {
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The columns are node id, dotted label, description, quantity and
                                // value, read in that order.
                                invertory.Add(new EstoqueQuebraGrupoDTO
                                {
                                    MercadologicoId = reader.GetInt32(0),
                                    Mercadologico = reader.GetString(1),
                                    Descricao = reader.GetString(2),
                                    Quantidade = reader.GetDecimal(3),
                                    TotalComImposto = reader.GetDecimal(4),
                                });
                            }
                        }
                    }
                    return Task.FromResult(invertory);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns one total loss value across all chosen stores and dates, using the same optional
        /// mercadologico filter as the per-store method.
        /// </summary>
        public Task<EstoqueQuebraDTO> BuscarValorTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var queryFilterNivel = string.Empty;
                // The DTO is created up front, and only Valor is set later; the other members keep
                // their defaults.
                var invertory = new EstoqueQuebraDTO();
                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();
                    // With no GROUP BY, the aggregate returns exactly one row even when nothing
                    // matches, and COALESCE makes that row's value 0.
                    var query = $"SELECT COALESCE(SUM(e.custocomimposto * e.quantidade), 0) AS valor FROM public.quebra e INNER JOIN produto p ON p.id = e.id_produto WHERE e.id_loja IN ({string.Join(",", lojasId)}) AND e.data BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}'";
                    switch (nivel)
                    {
                        case 1:
                            queryFilterNivel = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            queryFilterNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            queryFilterNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            queryFilterNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            queryFilterNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }
                    // Only the filter is appended, because a single overall total needs no
                    // grouping.
                    using (var command = new NpgsqlCommand(query + " " + queryFilterNivel, connection))
                    {
                        using (var reader = command.ExecuteReader())
                        {
                            // The loop body runs once, since the ungrouped aggregate produces a
                            // single row.
                            while (reader.Read())
                            {
                                invertory.Valor = reader.GetDecimal(0);
                            }
                        }
                    }
                    return Task.FromResult(invertory);
                }
            }
            catch (Exception ex)
            {
                // As in every method here, an Npgsql failure or a parse failure from the argument
                // handling reaches the caller as a new Exception with the same message.
                throw new Exception(ex.Message);
            }
        }
    }
}

/*
 * Reads consumption records from PostgreSQL through Npgsql and totals cost times quantity by
 * store, day, month, product or merchandise-hierarchy node. Each public method opens its own
 * connection from AppConnection.ConnectionString and builds one SQL string from its arguments. It
 * reads every returned row into DTOs and wraps the finished result in Task.FromResult, so all
 * database work runs synchronously before the caller gets the task. Integer level arguments decide
 * how many of the five mercadologico columns a join or filter compares. No state is kept between
 * calls, and SanitizarIds is the only shared helper. Any failure is rethrown as a plain Exception
 * that carries only the original message.
 */
using Pelrifen.Sync.Master.Configurations;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.DTOs.Analytics;
using Pelrifen.Sync.Master.Global;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// Instances hold no per-call state: every connection, command and reader is created and
    /// disposed inside a single method call.
    /// </summary>
    public class ConsumoRepository : RepositoryBase, IConsumoRepository
    {
        /// <summary>
        /// Método para buscar movimentos por loja e data (demonstrativo gerencial)
        /// </summary>
        /// <param name="id_loja">E.g. "10"</param>
        public Task<List<DemonstrativoGerencialConsumoOutputDTO>> BuscarPor(int id_loja, bool dreDetalhe, DateTime dataInicial, DateTime dataFinal)
        {
            // Returns per-day totals of custocomimposto × quantidade for one store over a date
            // range that includes both end days, optionally split by consumption type.
            try
            {
                var lista = new List<DemonstrativoGerencialConsumoOutputDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // With dreDetalhe the LEFT JOIN keeps consumption rows that have no
                    // tipoconsumo match, and CONCAT ignores the NULL description, so those rows
                    // are labelled just "Consumo-". Without it there is one 'CONSUMO' row per day.
                    // Each product is cast to numeric(14,4) before SUM, so every line is rounded
                    // to four decimals before it is added. Dates are sent as yyyy-MM-dd with no
                    // time part, so BETWEEN covers the whole first and last day.
                    using (var cmd = new NpgsqlCommand(dreDetalhe ?
                        $"SELECT c.id_loja, c.data, CONCAT('Consumo-', t.descricao) AS descricao, SUM((c.custocomimposto * c.quantidade)::numeric(14, 4)) AS valortotal FROM public.consumo c LEFT JOIN tipoconsumo t ON t.id = c.id_tipoconsumo WHERE c.id_loja = {id_loja} AND c.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' GROUP BY c.id_loja, c.data, t.descricao ORDER BY c.data":
                        $"SELECT c.id_loja, c.data, 'CONSUMO' AS descricao, SUM((c.custocomimposto * c.quantidade)::numeric(14, 4)) AS valortotal FROM public.consumo c WHERE c.id_loja = {id_loja} AND c.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' GROUP BY c.id_loja, c.data ORDER BY c.data"
                        , connection))
                    using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        // Rows arrive ordered by day. Id is set to 0 because neither query selects
                        // an id column.
                        while (reader.Read())
                        {
                            lista.Add(new DemonstrativoGerencialConsumoOutputDTO
                            {
                                Id = 0,
                                Id_Loja = reader.GetInt32(0),
                                Data = reader.GetDateTime(1),
                                Descricao = reader.GetString(2),
                                ValorTotal = reader.GetDecimal(3)
                            });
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
        /// Método para buscar o custo do consumo por loja, data e nivel mercadologico
        /// </summary>
        public Task<List<MonitoramentoConsumoOutputDTO>> BuscarPor(int id_loja, string id_tipoconsumo, int nivel, DateTime data)
        {
            // Returns one row per merchandise node at depth nivel for a single store and a single
            // day, leaving out the consumption types listed in id_tipoconsumo. The total is
            // ROUND(SUM(custo × quantidade), 2).
            try
            {
                var lista = new List<MonitoramentoConsumoOutputDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();
                    // id_tipoconsumo is a comma-separated list. For example, "3, x,7" is reduced
                    // to "3,7" before it is placed inside NOT IN (...), so callers must supply at
                    // least one numeric id for the clause to have content.
                    var tiposConsumo = SanitizarIds(id_tipoconsumo);
                    var sql = string.Empty;
                    // The join widens with the level. Level 1 matches on mercadologico1, level 2
                    // adds mercadologico2 and level 3 adds mercadologico3. Only nivel 1, 2 or 3
                    // produces a query; any other value leaves sql as an empty string.
                    switch (nivel)
                    {
                        case 1:
                            // m.nivel = 1 sits in WHERE, so consumption whose product has no
                            // matching node drops out even though the join is a LEFT JOIN. The
                            // same holds for levels 2 and 3.
                            sql = $"SELECT c.id_loja, m.id AS id_mercadologico, m.nivel, c.data, ROUND(SUM(c.custocomimposto * c.quantidade), 2) AS custocomimposto " +
                                    $"FROM consumo c " +
                                    $"LEFT JOIN produto p ON p.id = c.id_produto " +
                                    $"LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 " +
                                    $"WHERE c.id_loja = {id_loja} AND c.data = '{data:yyyy-MM-dd}' AND c.id_tipoconsumo NOT IN ({tiposConsumo}) AND m.nivel = 1 " +
                                    $"GROUP BY c.id_loja, m.id, c.data";
                            break;
                        case 2:
                            sql = $"SELECT c.id_loja, m.id AS id_mercadologico, m.nivel, c.data, ROUND(SUM(c.custocomimposto * c.quantidade), 2) AS custocomimposto " +
                                    $"FROM consumo c " +
                                    $"LEFT JOIN produto p ON p.id = c.id_produto " +
                                    $"LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 " +
                                    $"WHERE c.id_loja = {id_loja} AND c.data = '{data:yyyy-MM-dd}' AND c.id_tipoconsumo NOT IN ({tiposConsumo}) AND m.nivel = 2 " +
                                    $"GROUP BY c.id_loja, m.id, c.data";
                            break;
                        case 3:
                            sql = $"SELECT c.id_loja, m.id AS id_mercadologico, m.nivel, c.data, ROUND(SUM(c.custocomimposto * c.quantidade), 2) AS custocomimposto " +
                                    $"FROM consumo c " +
                                    $"LEFT JOIN produto p ON p.id = c.id_produto " +
                                    $"LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 " +
                                    $"WHERE c.id_loja = {id_loja} AND c.data = '{data:yyyy-MM-dd}' AND c.id_tipoconsumo NOT IN ({tiposConsumo}) AND m.nivel = 3 " +
                                    $"GROUP BY c.id_loja, m.id, c.data";
                            break;
                    }

                    using (var cmd = new NpgsqlCommand(sql, connection))
                    using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        // GetInt32(1) reads m.id, which cannot be NULL here because the m.nivel
                        // filter removes rows without a node. Id is always 0.
                        while (reader.Read())
                        {
                            lista.Add(new MonitoramentoConsumoOutputDTO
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

                    return Task.FromResult(lista);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Método para buscar o custo do consumo pelo custo médio do produto, por loja, data e nivel mercadologico
        /// </summary>
        public Task<List<MonitoramentoConsumoOutputDTO>> BuscarPor(int id_loja, string id_tipoconsumo, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal)
        {
            // Takes the same level-based join and excluded-type list as the single-day overload.
            // It covers a date range and only the node ids in mercadologicosId, and returns one
            // total per store, node and calendar month.
            try
            {
                var lista = new List<MonitoramentoConsumoOutputDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();
                    // The reduced type list goes into NOT IN and mercadologicosId goes into IN,
                    // both joined with commas. Each must end up with at least one id for its
                    // clause to have content.
                    var tiposConsumo = SanitizarIds(id_tipoconsumo);
                    var sql = string.Empty;
                    switch (nivel)
                    {
                        case 1:
                            // date_trunc('month') casts data to a timestamp with time zone and
                            // cuts it to midnight on the first of its month. Consumption on the
                            // 17th and on the 3rd of the same month therefore add into one row
                            // whose data is the 1st. The GROUP BY repeats that expression so that
                            // each month forms its own group.
                            sql = $"SELECT consumo.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, consumo.data::timestamp with time zone) AS data, round(sum(consumo.custocomimposto * consumo.quantidade), 2) AS custocomimposto " +
                                   $"FROM consumo " +
                                   $"LEFT JOIN produto ON produto.id = consumo.id_produto " +
                                   $"LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 " +
                                   $"WHERE id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial:yyyy-MM-dd}' AND '{dataMediaFinal:yyyy-MM-dd}' AND consumo.id_tipoconsumo NOT IN ({tiposConsumo}) AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 1 " +
                                   $"GROUP BY consumo.id_loja, mercadologico.id, (date_trunc('month'::text, consumo.data::timestamp with time zone)) ORDER BY consumo.id_loja, mercadologico.id";
                            break;
                        case 2:
                            sql = $"SELECT consumo.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, consumo.data::timestamp with time zone) AS data, round(sum(consumo.custocomimposto * consumo.quantidade), 2) AS custocomimposto " +
                                   $"FROM consumo " +
                                   $"LEFT JOIN produto ON produto.id = consumo.id_produto " +
                                   $"LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 " +
                                   $"WHERE id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial:yyyy-MM-dd}' AND '{dataMediaFinal:yyyy-MM-dd}' AND consumo.id_tipoconsumo NOT IN ({tiposConsumo}) AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 2 " +
                                   $"GROUP BY consumo.id_loja, mercadologico.id, (date_trunc('month'::text, consumo.data::timestamp with time zone)) ORDER BY consumo.id_loja, mercadologico.id";
                            break;
                        case 3:
                            sql = $"SELECT consumo.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, consumo.data::timestamp with time zone) AS data, round(sum(consumo.custocomimposto * consumo.quantidade), 2) AS custocomimposto " +
                                   $"FROM consumo " +
                                   $"LEFT JOIN produto ON produto.id = consumo.id_produto " +
                                   $"LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3 " +
                                   $"WHERE id_loja = {id_loja} AND data BETWEEN '{dataMediaInicial:yyyy-MM-dd}' AND '{dataMediaFinal:yyyy-MM-dd}' AND consumo.id_tipoconsumo NOT IN ({tiposConsumo}) AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 3 " +
                                   $"GROUP BY consumo.id_loja, mercadologico.id, (date_trunc('month'::text, consumo.data::timestamp with time zone)) ORDER BY consumo.id_loja, mercadologico.id";
                            break;
                    }

                    using (var cmd = new NpgsqlCommand(sql, connection))
                    using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        // ORDER BY covers only store and node. Rows for the same store and node
                        // are adjacent, but their months come back in no guaranteed order.
                        while (reader.Read())
                        {
                            lista.Add(new MonitoramentoConsumoOutputDTO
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

                    return Task.FromResult(lista);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Método para buscar o valor total agrupado por loja da tabela de consumo
        /// </summary>
        public Task<Collection<EstoqueConsumoDTO>> BuscarValorGrupoLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            // Sums cost × quantity per store for the given stores and date range, optionally
            // limited to one branch of the merchandise hierarchy.
            try
            {
                var lista = new Collection<EstoqueConsumoDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // The INNER JOIN to produto drops consumption rows whose product id has no
                    // produto row. lojasId is joined with commas into IN (...), so it needs at
                    // least one store.
                    var sql =
                        $"SELECT e.id_loja," +
                        $" COALESCE(SUM(e.custocomimposto * e.quantidade), 0) AS valor" +
                        $" FROM public.consumo e" +
                        $" INNER JOIN produto p ON p.id = e.id_produto" +
                        $" WHERE e.id_loja IN ({string.Join(",", lojasId)})" +
                        $" AND e.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'";

                    var postSql = string.Empty;
                    // nivel sets how many leading hierarchy values must match. For example, nivel
                    // 3 with values 2, 5 and 9 adds "AND p.mercadologico1 = 2 AND p.mercadologico2
                    // = 5 AND p.mercadologico3 = 9". nivel 0, the default, or any value outside
                    // 1–5 leaves postSql empty, so no branch filter applies. A null int?
                    // interpolates as empty text, so every value up to nivel has to be supplied.
                    switch (nivel)
                    {
                        case 1:
                            postSql = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            postSql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            postSql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            postSql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            postSql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    // postSql starts with AND and is placed after the WHERE text, before GROUP BY.
                    // A store with no matching rows is missing from the result rather than listed
                    // with 0.
                    using (var cmd = new NpgsqlCommand($"{sql} {postSql} GROUP BY e.id_loja", connection))
                    using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (reader.Read())
                        {
                            // COALESCE turns a NULL sum into 0, so Valor is read with GetDecimal
                            // without a null check.
                            lista.Add(new EstoqueConsumoDTO
                            {
                                Id_Loja = reader.GetInt32(0),
                                Valor = reader.GetDecimal(1)
                            });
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
        /// Método para buscar o valor total agrupado por produto da tabela de consumo
        /// </summary>
        public Task<Collection<EstoqueConsumoGrupoDTO>> BuscarValorGrupoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            // Uses the same store, date and hierarchy filters as the per-store method, but pools
            // all given stores and groups by product. A product consumed in two stores therefore
            // yields one row with the combined quantity and cost.
            try
            {
                var lista = new Collection<EstoqueConsumoGrupoDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    var sql =
                        $"SELECT c.id_produto, p.descricaocompleta," +
                        $" COALESCE(SUM(c.quantidade), 0) AS quantidade," +
                        $" COALESCE(SUM(c.custocomimposto * c.quantidade), 0) AS valor" +
                        $" FROM public.consumo c" +
                        $" INNER JOIN produto p ON p.id = c.id_produto" +
                        $" WHERE c.id_loja IN ({string.Join(",", lojasId)})" +
                        $" AND c.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'";

                    // Same level rule as the per-store method. nivel outside 1–5 applies no branch
                    // filter, and every mercadologico value up to nivel must be non-null.
                    var postSql = string.Empty;
                    switch (nivel)
                    {
                        case 1:
                            postSql = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            postSql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            postSql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            postSql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            postSql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    // descricaocompleta is grouped together with id_produto so that it can be
                    // selected. Row order is not specified because there is no ORDER BY.
                    using (var cmd = new NpgsqlCommand($"{sql} {postSql} GROUP BY c.id_produto, p.descricaocompleta", connection))
                    using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (reader.Read())
                        {
                            lista.Add(new EstoqueConsumoGrupoDTO
                            {
                                ProdutoId = reader.GetInt32(0),
                                Descricao = reader.GetString(1),
                                Quantidade = reader.GetDecimal(2),
                                TotalComImposto = reader.GetDecimal(3)
                            });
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
        /// Método para buscar o valor total agrupado por mercadologico da tabela de consumo
        /// </summary>
        public Task<Collection<EstoqueConsumoGrupoDTO>> BuscarValorGrupoMercadologicoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int tipoExibicao = 0)
        {
            // Groups consumption by merchandise node at depth tipoExibicao, while nivel and the
            // mercadologico values independently filter which branch is counted. For example, a
            // level-1 filter can be broken down into level-3 nodes.
            try
            {
                var lista = new Collection<EstoqueConsumoGrupoDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    var concatSqlSelect = string.Empty;
                    var concatSqlJoin = string.Empty;
                    var concatSqlGroup = string.Empty;
                    var concatSqlWhere = string.Empty;

                    // tipoExibicao sets the join depth, the code label and the grouping columns
                    // together, and later the m.nivel filter as well. It must be 1–5, because
                    // otherwise no join to m is added while the query still selects m.id. The
                    // trailing commas let each fragment sit directly before m.descricao.
                    switch (tipoExibicao)
                    {
                        case 1:
                            concatSqlGroup = "m.mercadologico1,";
                            // In PostgreSQL, to_char with the '000' pattern zero-pads to three
                            // digits and reserves a leading sign position. The level-2 label for
                            // codes 1 and 23 is therefore " 001. 023".
                            concatSqlSelect = "to_char(m.mercadologico1, '000') AS mercadologico,";
                            concatSqlJoin = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1";
                            break;
                        case 2:
                            concatSqlGroup = "m.mercadologico1, m.mercadologico2,";
                            concatSqlSelect = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000')) AS mercadologico,";
                            concatSqlJoin = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2";
                            break;
                        case 3:
                            concatSqlGroup = "m.mercadologico1, m.mercadologico2, m.mercadologico3,";
                            concatSqlSelect = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000')) AS mercadologico,";
                            concatSqlJoin = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3";
                            break;
                        case 4:
                            concatSqlGroup = "m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4,";
                            concatSqlSelect = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000')) AS mercadologico,";
                            concatSqlJoin = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 AND m.mercadologico4 = p.mercadologico4";
                            break;
                        case 5:
                            concatSqlGroup = "m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4, m.mercadologico5,";
                            concatSqlSelect = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000'), '.' ,to_char(m.mercadologico5, '000')) AS mercadologico,";
                            concatSqlJoin = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 AND m.mercadologico4 = p.mercadologico4 AND m.mercadologico5 = p.mercadologico5";
                            break;
                    }

                    // C# lifted comparison makes null > 0 false, so a null or zero mercadologico1
                    // skips the branch filter whatever nivel is. In the other grouped methods,
                    // nivel alone decides whether the filter applies.
                    if (mercadologico1 > 0)
                    {
                        switch (nivel)
                        {
                            case 1:
                                concatSqlWhere = $"AND p.mercadologico1 = {mercadologico1}";
                                break;
                            case 2:
                                concatSqlWhere = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                                break;
                            case 3:
                                concatSqlWhere = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                                break;
                            case 4:
                                concatSqlWhere = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                                break;
                            case 5:
                                concatSqlWhere = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                                break;
                        }
                    }

                    // m.nivel = tipoExibicao keeps only nodes of the requested depth, because the
                    // join columns alone would also match deeper nodes that share the same prefix.
                    // Results are ordered by node description.
                    using (var cmd = new NpgsqlCommand(
                        $"SELECT m.id, {concatSqlSelect} m.descricao," +
                        $" COALESCE(SUM(c.quantidade), 0) AS quantidade," +
                        $" COALESCE(SUM(c.custocomimposto * c.quantidade), 0) AS valor" +
                        $" FROM public.consumo c" +
                        $" INNER JOIN produto p ON p.id = c.id_produto" +
                        $" {concatSqlJoin}" +
                        $" WHERE c.id_loja IN ({string.Join(",", lojasId)})" +
                        $" AND c.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'" +
                        $" {concatSqlWhere}" +
                        $" AND m.nivel = {tipoExibicao}" +
                        $" GROUP BY m.id, {concatSqlGroup} m.descricao ORDER BY m.descricao"
                        , connection))
                    using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (reader.Read())
                        {
                            // Column 1 is the formatted code label and column 2 the node
                            // description. Quantity and value fall back to 0 through COALESCE.
                            lista.Add(new EstoqueConsumoGrupoDTO
                            {
                                MercadologicoId = reader.GetInt32(0),
                                Mercadologico = reader.GetString(1),
                                Descricao = reader.GetString(2),
                                Quantidade = reader.GetDecimal(3),
                                TotalComImposto = reader.GetDecimal(4)
                            });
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
        /// Método para buscar o valor total da tabela de consumo
        /// </summary>
        public Task<EstoqueConsumoDTO> BuscarValorTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            // Returns a single grand total for the given stores, date range and optional hierarchy
            // branch, using the same nivel rule as the grouped methods.
            try
            {
                var dto = new EstoqueConsumoDTO();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // With no GROUP BY the aggregate always yields exactly one row, even when
                    // nothing matches. COALESCE turns that empty sum into 0.
                    var sql =
                        $"SELECT COALESCE(SUM(e.custocomimposto * e.quantidade), 0) AS valor" +
                        $" FROM public.consumo e" +
                        $" INNER JOIN produto p ON p.id = e.id_produto" +
                        $" WHERE e.id_loja IN ({string.Join(",", lojasId)})" +
                        $" AND e.data BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'";

                    var postSql = string.Empty;
                    switch (nivel)
                    {
                        case 1:
                            postSql = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            postSql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            postSql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            postSql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            postSql = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                    }

                    using (var cmd = new NpgsqlCommand($"{sql} {postSql}", connection))
                    using (var reader = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        // The loop runs once because the query returns one row. Valor keeps its
                        // default only if no row is read.
                        while (reader.Read())
                        {
                            dto.Valor = reader.GetDecimal(0);
                        }
                    }

                    return Task.FromResult(dto);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Mantém apenas os identificadores numéricos de uma lista separada por vírgulas
        /// </summary>
        private static string SanitizarIds(string ids)
        {
            // A null, empty or whitespace-only argument returns an empty string.
            if (string.IsNullOrWhiteSpace(ids))
                return string.Empty;

            // Pieces are trimmed and kept only if int.TryParse accepts them, and they are kept as
            // trimmed text rather than re-formatted numbers. For example, "1, 2,abc,,+3" becomes
            // "1,2,+3". Order and duplicates are preserved.
            return string.Join(",", ids.Split(',')
                .Select(s => s.Trim())
                .Where(s => int.TryParse(s, out _)));
        }
    }
}

/*
 * Reads stock figures from the PostgreSQL tables estoque, transferenciainterna and transformado
 * and turns each result row into a DTO. Every method follows the same pattern: it opens a new
 * connection from AppConnection.ConnectionString, builds SQL text with the arguments written into
 * it, runs it through a data reader, maps columns by position, and returns the result wrapped in
 * an already finished Task. Values are costed by multiplying a quantity by custocomimposto and
 * summing. Product categories are matched through the codes mercadologico1 to mercadologico5, and
 * each deeper level adds one more code to the match. No state is kept between calls.
 */
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System.Collections.ObjectModel;
using System.Data;

namespace Sync.Master.Infra.Data.Repositories;

public class EstoqueRepository : RepositoryBase, IEstoqueRepository
{
    /// <summary>
    /// Returns one row per mercadologico node of the requested level for a single store and day.
    /// Each measure is a quantity column times custocomimposto, summed and rounded to 4 places.
    /// Example: two products in the same node, with estoque 10 at cost 2.5 and estoque 4 at cost
    /// 1.25, give estoque 25 + 5 = 30.0000.
    /// </summary>
    public Task<List<EstoqueOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data)
    {
        try
        {
            var estoque = new List<EstoqueOutputDTO>();

            using (NpgsqlConnection conexao = new(AppConnection.ConnectionString))
            {
                conexao.Open();

                var sql = string.Empty;

                // The level decides how many codes the join to mercadologico compares: level 1
                // compares mercadologico1 only, level 2 compares codes 1 and 2, and level 3
                // compares codes 1 to 3. Only 1, 2 and 3 are handled; any other value leaves sql
                // as the empty string.
                switch (nivel)
                {
                    case 1:

                        // Joining on mercadologico1 alone also matches deeper nodes that share
                        // that code. The m.nivel = 1 test in WHERE keeps only the level-1 node and
                        // also drops rows where the left joins found nothing. The date is written
                        // as yyyy-MM-dd, so only the day part of data is compared.
                        sql = $@"SELECT
	                                e.id_loja,
	                                m.id AS id_mercadologico,
	                                m.nivel,
                                    e.data,
	                                ROUND(SUM(e.estoque * e.custocomimposto), 4) AS estoque,
	                                ROUND(SUM(e.quantidadevendamedia * e.custocomimposto), 4) AS quantidadevendamedia,
	                                ROUND(SUM(e.troca * e.custocomimposto), 4) AS troca,
	                                ROUND(SUM(e.cestabasica * e.custocomimposto), 4) AS cestabasica
                                FROM
	                                public.estoque e
                                LEFT JOIN produto p ON p.id = e.id_produto
                                LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1
                                WHERE e.id_loja = {id_loja} AND e.data = '{data:yyyy-MM-dd}' AND m.nivel = 1
                                GROUP BY e.id_loja, m.id, e.data
                                ORDER BY m.id";

                        break;

                    case 2:

                        // Same query with mercadologico2 added to the join, so each product lands
                        // in its level-2 node; m.nivel = 2 keeps only level-2 nodes among the
                        // matches.
                        sql = $@"SELECT
	                                e.id_loja,
	                                m.id AS id_mercadologico,
	                                m.nivel,
                                    e.data,
	                                ROUND(SUM(e.estoque * e.custocomimposto), 4) AS estoque,
	                                ROUND(SUM(e.quantidadevendamedia * e.custocomimposto), 4) AS quantidadevendamedia,
	                                ROUND(SUM(e.troca * e.custocomimposto), 4) AS troca,
	                                ROUND(SUM(e.cestabasica * e.custocomimposto), 4) AS cestabasica
                                FROM
	                                public.estoque e
                                LEFT JOIN produto p ON p.id = e.id_produto
                                LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2
                                WHERE e.id_loja = {id_loja} AND e.data = '{data:yyyy-MM-dd}' AND m.nivel = 2
                                GROUP BY e.id_loja, m.id, e.data
                                ORDER BY m.id";

                        break;

                    case 3:

                        // Adds mercadologico3 to the join; m.nivel = 3 keeps only level-3 nodes.
                        sql = $@"SELECT
	                                e.id_loja,
	                                m.id AS id_mercadologico,
	                                m.nivel,
                                    e.data,
	                                ROUND(SUM(e.estoque * e.custocomimposto), 4) AS estoque,
	                                ROUND(SUM(e.quantidadevendamedia * e.custocomimposto), 4) AS quantidadevendamedia,
	                                ROUND(SUM(e.troca * e.custocomimposto), 4) AS troca,
	                                ROUND(SUM(e.cestabasica * e.custocomimposto), 4) AS cestabasica
                                FROM
	                                public.estoque e
                                LEFT JOIN produto p ON p.id = e.id_produto
                                LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3
                                WHERE e.id_loja = {id_loja} AND e.data = '{data:yyyy-MM-dd}' AND m.nivel = 3
                                GROUP BY e.id_loja, m.id, e.data
                                ORDER BY m.id";

                        break;
                }

                using (NpgsqlCommand cmd = new(sql, conexao))
                {
                    using NpgsqlDataReader reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        // Columns are read by position in SELECT order. Id is set to 0 and is not
                        // read from the query. Only quantidadevendamedia is checked for NULL,
                        // which becomes zero; the other sums are read as they are.
                        estoque.Add(new EstoqueOutputDTO
                        {
                            Id = 0,
                            Id_Loja = reader.GetInt32(0),
                            Id_Mercadologico = reader.GetInt32(1),
                            Nivel = reader.GetInt32(2),
                            Data = reader.GetDateTime(3),
                            Estoque = reader.GetDecimal(4),
                            QuantidadeVendaMedia = reader.IsDBNull(5) ? Decimal.Zero : reader.GetDecimal(5),
                            Troca = reader.GetDecimal(6),
                            CestaBasica = reader.GetDecimal(7),
                        });
                    }
                }

                // The list is complete before this line, so the returned Task has already finished
                // and no I/O is pending.
                return Task.FromResult(estoque);
            }
        }
        catch (Exception ex)
        {
            // Any failure, including a failed Open or a rejected query, is rethrown as a plain
            // Exception that carries only the message, so the caller does not see the original
            // exception type or stack trace.
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Values internal transfers for one store and day. Each row pairs the level-1 node of the
    /// product's own mercadologico1 (id_origem) with the level-1 node of the code stored on the
    /// transfer row (id_destino), and values them as custocomimposto times quantidade.
    /// </summary>
    public Task<List<EstoqueTransferenciaInternaDTO>> BuscarTransferenciaInternaPor(int id_loja, DateTime data)
    {
        try
        {
            var estoque = new List<EstoqueTransferenciaInternaDTO>();

            using (NpgsqlConnection conexao = new(AppConnection.ConnectionString))
            {
                conexao.Open();

                // Grouping includes t.id_produto, so the query returns one row per product, not
                // one per origin and destination pair; totals per pair are not summed here. The
                // scalar subquery must find at most one level-1 node per code, or PostgreSQL
                // raises an error. The IS NOT NULL test leaves out transfers that have no
                // destination code.
                var sql = $@"SELECT
                                t.id_loja,
	                            t.data,
	                            m.id AS id_origem,
	                            (SELECT x.id FROM mercadologico x WHERE x.mercadologico1 = t.mercadologico1 AND x.nivel = 1) AS id_destino,
	                            SUM(t.custocomimposto * t.quantidade) AS valor
                            FROM public.transferenciainterna t
                            LEFT JOIN public.produto p on p.id = t.id_produto
                            LEFT JOIN public.mercadologico m on m.mercadologico1 = p.mercadologico1
                            WHERE t.id_loja = {id_loja} AND t.data = '{data:yyyy-MM-dd}' AND t.mercadologico1 is not null AND m.nivel = 1
                            GROUP BY t.id_loja, t.data, t.id_produto, m.id, t.mercadologico1";

                using (NpgsqlCommand cmd = new(sql, conexao))
                {
                    using NpgsqlDataReader reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        // An origin or destination with no matching node comes back as NULL and is
                        // stored as 0; Valor is read without a NULL check.
                        estoque.Add(new EstoqueTransferenciaInternaDTO
                        {
                            Id_Loja = reader.GetInt32(0),
                            Data = reader.GetDateTime(1),
                            Id_Origem = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                            Id_Destino = reader.IsDBNull(3) ? 0 : reader.GetInt32(3),
                            Valor = reader.GetDecimal(4),
                        });
                    }
                }

                return Task.FromResult(estoque);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Sums estoque, troca and quantidadevendamedia, each multiplied by custocomimposto, over all
    /// listed stores for one day into a single EstoqueDTO. The sum can be limited to one product
    /// category through nivel and the matching mercadologico codes.
    /// </summary>
    public Task<EstoqueDTO> BuscarEstoqueTotalPor(List<int> lojasId,
                                                  DateTime dataFinal,
                                                  int? mercadologico1 = null,
                                                  int? mercadologico2 = null,
                                                  int? mercadologico3 = null,
                                                  int? mercadologico4 = null,
                                                  int? mercadologico5 = null,
                                                  int nivel = 0)
    {
        try
        {
            var estoque = new EstoqueDTO();

            using (NpgsqlConnection conexao = new(AppConnection.ConnectionString))
            {
                conexao.Open();

                // lojasId is joined with commas into the IN list, so [1, 4, 7] becomes IN (1,4,7);
                // an empty list produces IN (), which PostgreSQL rejects. When nothing matches,
                // COALESCE turns the NULL sums into 0. The INNER JOIN counts only stock rows whose
                // product exists in produto.
                var sql =
                        $@"SELECT
	                        COALESCE(ROUND(SUM(e.estoque * e.custocomimposto), 4), 0) AS saldoestoque,
	                        COALESCE(ROUND(SUM(e.troca * e.custocomimposto), 4), 0) AS saldotroca,
	                        COALESCE(ROUND(SUM(e.quantidadevendamedia * e.custocomimposto), 4), 0) AS quantidadevendamedia
                        FROM public.estoque e
                        INNER JOIN public.produto p on p.id = e.id_produto
                        WHERE e.id_loja IN ({string.Join(",", lojasId)}) AND e.data = '{dataFinal:yyyy-MM-dd}'";

                var sqlComplemento = string.Empty;

                // The filter is cumulative: nivel n compares codes 1 to n. Example: nivel 2 with
                // mercadologico1 = 5 and mercadologico2 = 12 adds AND p.mercadologico1 = 5 AND
                // p.mercadologico2 = 12. nivel 0, the default, or any value outside 1 to 5 adds
                // nothing, so every product is totalled. A null code that the level needs is
                // written as nothing, which leaves an = with no value for the database to reject.
                switch (nivel)
                {
                    case 1:
                        sqlComplemento = $@"AND p.mercadologico1 = {mercadologico1}"; break;
                    case 2:
                        sqlComplemento = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}"; break;
                    case 3:
                        sqlComplemento = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}"; break;
                    case 4:
                        sqlComplemento = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}"; break;
                    case 5:
                        sqlComplemento = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}"; break;
                }

                // The space separates the WHERE clause from the complement, which starts with AND.
                using (NpgsqlCommand cmd = new(sql + " " + sqlComplemento, conexao))
                {
                    using NpgsqlDataReader reader = cmd.ExecuteReader();

                    // Without GROUP BY the aggregate returns exactly one row, so the loop sets the
                    // three fields once.
                    while (reader.Read())
                    {
                        estoque.SaldoEstoque = reader.GetDecimal(0);
                        estoque.SaldoTroca = reader.GetDecimal(1);
                        estoque.QuantidadeVendaMedia = reader.GetDecimal(2);
                    }
                }

                return Task.FromResult(estoque);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Uses the same filters as BuscarEstoqueTotalPor but groups by store, giving one EstoqueDTO
    /// with Id_Loja and the three costed sums for each store that has at least one matching stock
    /// row. Stores with no match produce no entry.
    /// </summary>
    public Task<Collection<EstoqueDTO>> BuscarEstoqueGrupoLojaPor(List<int> lojasId,
                                                  DateTime dataFinal,
                                                  int? mercadologico1 = null,
                                                  int? mercadologico2 = null,
                                                  int? mercadologico3 = null,
                                                  int? mercadologico4 = null,
                                                  int? mercadologico5 = null,
                                                  int nivel = 0)
    {
        try
        {
            var estoque = new Collection<EstoqueDTO>();

            using (NpgsqlConnection conexao = new(AppConnection.ConnectionString))
            {
                conexao.Open();

                var sql =
                        $@"SELECT
	                        e.id_loja,
	                        ROUND(SUM(e.estoque * e.custocomimposto), 4) AS saldoestoque,
	                        ROUND(SUM(e.troca * e.custocomimposto), 4) AS saldotroca,
	                        ROUND(SUM(e.quantidadevendamedia * e.custocomimposto), 4) AS quantidadevendamedia
                        FROM public.estoque e
                        INNER JOIN public.produto p on p.id = e.id_produto
                        WHERE e.id_loja IN ({string.Join(",", lojasId)}) AND e.data = '{dataFinal:yyyy-MM-dd}'";

                var sqlComplemento = string.Empty;

                // The level filter is built exactly as in BuscarEstoqueTotalPor.
                switch (nivel)
                {
                    case 1:
                        sqlComplemento = $@"AND p.mercadologico1 = {mercadologico1}"; break;
                    case 2:
                        sqlComplemento = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}"; break;
                    case 3:
                        sqlComplemento = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}"; break;
                    case 4:
                        sqlComplemento = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}"; break;
                    case 5:
                        sqlComplemento = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}"; break;
                }

                // GROUP BY is appended after the complement so the level filter stays inside
                // WHERE. There is no ORDER BY, so stores come back in whatever order PostgreSQL
                // returns them.
                using (NpgsqlCommand cmd = new(sql + " " + sqlComplemento + " GROUP BY e.id_loja", conexao))
                {
                    using NpgsqlDataReader reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        estoque.Add(new EstoqueDTO
                        {
                            Id_Loja = reader.GetInt32(0),
                            SaldoEstoque = reader.GetDecimal(1),
                            SaldoTroca = reader.GetDecimal(2),
                            QuantidadeVendaMedia = reader.GetDecimal(3),
                        });
                    }
                }

                return Task.FromResult(estoque);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Uses the same filters again but groups by product, summing across all listed stores
    /// together. The result has one EstoqueDTO per id_produto, and Id_Loja is not assigned.
    /// </summary>
    public Task<Collection<EstoqueDTO>> BuscarEstoqueGrupoProdutoPor(List<int> lojasId,
                                                  DateTime dataFinal,
                                                  int? mercadologico1 = null,
                                                  int? mercadologico2 = null,
                                                  int? mercadologico3 = null,
                                                  int? mercadologico4 = null,
                                                  int? mercadologico5 = null,
                                                  int nivel = 0)
    {
        try
        {
            var estoque = new Collection<EstoqueDTO>();

            using (NpgsqlConnection conexao = new(AppConnection.ConnectionString))
            {
                conexao.Open();

                var sql =
                        $@"SELECT
	                        e.id_produto,
	                        ROUND(SUM(e.estoque * e.custocomimposto), 4) AS saldoestoque,
	                        ROUND(SUM(e.troca * e.custocomimposto), 4) AS saldotroca,
	                        ROUND(SUM(e.quantidadevendamedia * e.custocomimposto), 4) AS quantidadevendamedia
                        FROM public.estoque e
                        INNER JOIN public.produto p on p.id = e.id_produto
                        WHERE e.id_loja IN ({string.Join(",", lojasId)}) AND e.data = '{dataFinal:yyyy-MM-dd}'";

                var sqlComplemento = string.Empty;

                switch (nivel)
                {
                    case 1:
                        sqlComplemento = $@"AND p.mercadologico1 = {mercadologico1}"; break;
                    case 2:
                        sqlComplemento = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}"; break;
                    case 3:
                        sqlComplemento = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}"; break;
                    case 4:
                        sqlComplemento = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}"; break;
                    case 5:
                        sqlComplemento = $@"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}"; break;
                }

                // Grouping by e.id_produto merges one product's rows from different stores into a
                // single result row; the rows come back in no set order.
                using (NpgsqlCommand cmd = new(sql + " " + sqlComplemento + " GROUP BY e.id_produto", conexao))
                {
                    using NpgsqlDataReader reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        estoque.Add(new EstoqueDTO
                        {
                            Id_Produto = reader.GetInt32(0),
                            SaldoEstoque = reader.GetDecimal(1),
                            SaldoTroca = reader.GetDecimal(2),
                            QuantidadeVendaMedia = reader.GetDecimal(3),
                        });
                    }
                }

                return Task.FromResult(estoque);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Costs the transformations for one store and day whose id_situacaotransformado is 1, per
    /// mercadologico node of the given level. TotalCustoSaida sums quantidade times custocomimposto
    /// of the transformado rows, and TotalCustoEntrada computes the same product over their
    /// transformadoitem rows. Both are rounded to 2 places instead of the 4 used elsewhere.
    /// </summary>
    public Task<List<EstoqueTransformadoDTO>> BuscarTransformadoPor(int id_loja, DateTime data, int nivel)
    {
        try
        {
            var estoque = new List<EstoqueTransformadoDTO>();

            using (NpgsqlConnection conexao = new(AppConnection.ConnectionString))
            {
                conexao.Open();

                var sql = string.Empty;

                // Levels 1 to 3 each add one code to the join, as in BuscarPor, but here the
                // m.nivel test sits in the join condition instead of in WHERE. Any other level
                // leaves sql empty.
                switch (nivel)
                {
                    case 1:
                        // The left join to transformadoitem repeats each transformado row once per
                        // matching item, or keeps it once with NULL item columns when it has none,
                        // and both sums run over these joined rows.
                        sql = $@"SELECT
                                    t.id_loja,
                                    t.data,
                                    m.id AS id_mercadologico,
                                    m.nivel,
                                    ROUND(SUM(t.quantidade * t.custocomimposto), 2) AS TotalCustoSaida,
                                    ROUND(SUM(i.quantidade * i.custocomimposto), 2) AS TotalCustoEntrada
                                FROM transformado t
                                LEFT JOIN transformadoitem i ON i.id_transformado = t.id
                                LEFT JOIN produto p ON p.id = t.id_produto
                                LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.nivel = 1
                                WHERE t.id_loja = {id_loja} AND t.data = '{data:yyyy-MM-dd}' AND t.id_situacaotransformado = 1
                                GROUP BY t.id_loja, m.id, m.nivel, t.data";

                        break;

                    case 2:

                        sql = $@"SELECT
                                    t.id_loja,
                                    t.data,
                                    m.id AS id_mercadologico,
                                    m.nivel,
                                    ROUND(SUM(t.quantidade * t.custocomimposto), 2) AS TotalCustoSaida,
                                    ROUND(SUM(i.quantidade * i.custocomimposto), 2) AS TotalCustoEntrada
                                FROM transformado t
                                LEFT JOIN transformadoitem i ON i.id_transformado = t.id
                                LEFT JOIN produto p ON p.id = t.id_produto
                                LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.nivel = 2
                                WHERE t.id_loja = {id_loja} AND t.data = '{data:yyyy-MM-dd}' AND t.id_situacaotransformado = 1
                                GROUP BY t.id_loja, m.id, m.nivel, t.data";

                        break;

                    case 3:

                        sql = $@"SELECT
                                    t.id_loja,
                                    t.data,
                                    m.id AS id_mercadologico,
                                    m.nivel,
                                    ROUND(SUM(t.quantidade * t.custocomimposto), 2) AS TotalCustoSaida,
                                    ROUND(SUM(i.quantidade * i.custocomimposto), 2) AS TotalCustoEntrada
                                FROM transformado t
                                LEFT JOIN transformadoitem i ON i.id_transformado = t.id
                                LEFT JOIN produto p ON p.id = t.id_produto
                                LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 AND m.nivel = 3
                                WHERE t.id_loja = {id_loja} AND t.data = '{data:yyyy-MM-dd}' AND t.id_situacaotransformado = 1
                                GROUP BY t.id_loja, m.id, m.nivel, t.data";

                        break;
                }

                using (NpgsqlCommand cmd = new(sql, conexao))
                {
                    using NpgsqlDataReader reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        // Either sum can be NULL, for instance when no transformadoitem row
                        // joined, and is then mapped to zero.
                        estoque.Add(new EstoqueTransformadoDTO
                        {
                            Id_Loja = reader.GetInt32(0),
                            Data = reader.GetDateTime(1),
                            Id_Mercadologico = reader.GetInt32(2),
                            Nivel = reader.GetInt32(3),
                            TotalCustoComImpostoSaida = reader.IsDBNull(4) ? Decimal.Zero : reader.GetDecimal(4),
                            TotalCustoComImpostoEntrada = reader.IsDBNull(5) ? Decimal.Zero : reader.GetDecimal(5),
                        });
                    }
                }

                return Task.FromResult(estoque);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}

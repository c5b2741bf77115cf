/*
 * Reads stock figures from PostgreSQL. Each method opens its own Npgsql connection, runs one
 * parameterized SELECT on public.estoque or public.transferenciainterna, maps the reader rows into
 * DTOs and returns them in an already completed Task. Quantities are multiplied by custocomimposto
 * before summing, so results are cost-weighted totals, not unit counts. The category scope comes
 * from produto's mercadologico1..5 columns, and a nivel argument chooses how many of those columns
 * must match. The methods share nothing but AppConnection.ConnectionString, so call order does not
 * matter, and every error reaches the caller as a new Exception that carries only the original
 * message.
 */
using System.Collections.ObjectModel;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.DTOs.Analytics;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories;

public class EstoqueRepository : RepositoryBase, IEstoqueRepository
{
    /// <summary>
    /// Returns one row per mercadologico node of the given level (1, 2 or 3) for one store on one
    /// day. Each row holds estoque, troca, cestabasica and quantidadevendamedia, each summed as
    /// quantity times custocomimposto and rounded to 4 decimals. Products whose category has no
    /// node at that level contribute nothing.
    /// </summary>
    public Task<List<EstoqueOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data)
    {
        try
        {
            var estoqueOutputDTO = new List<EstoqueOutputDTO>();

            // The connection is opened here and disposed when this block ends, after the reader
            // and command have been disposed, so nothing carries over between calls.
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                var sql = string.Empty;

                // The three queries differ only in how many mercadologico columns the join matches
                // and in the nivel filter. For any other nivel, sql stays the empty string set
                // above.
                switch (nivel)
                {
                    // Level 1 joins every mercadologico row that shares the product's
                    // mercadologico1, then WHERE m.nivel = 1 keeps only the top-level node.
                    // Because that filter is on the joined table, estoque rows with no matching
                    // node drop out. Example: in one top category, estoque 10 at cost 2.50 plus
                    // estoque 4 at cost 1.25 gives 25.00 + 5.00 = 30.0000.
                    case 1:
                        sql = $"SELECT e.id_loja, " +
                                     $"m.id AS id_mercadologico, " +
                                     $"m.nivel, " +
                                     $"e.data, " +
                                     $"ROUND(SUM(e.estoque * e.custocomimposto), 4) AS estoque, " +
                                     $"ROUND(SUM(e.quantidadevendamedia * e.custocomimposto), 4) AS quantidadevendamedia, " +
                                     $"ROUND(SUM(e.troca * e.custocomimposto), 4) AS troca, " +
                                     $"ROUND(SUM(e.cestabasica * e.custocomimposto), 4) AS cestabasica " +
                               $"FROM public.estoque e " +
                               $"LEFT JOIN produto p ON p.id = e.id_produto " +
                               $"LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 " +
                              $"WHERE e.id_loja = @id_loja AND e.data = @data " +
                                $"AND m.nivel = 1 " +
                              $"GROUP BY e.id_loja, m.id, e.data " +
                              $"ORDER BY m.id";
                        break;
                    // Level 2 also requires mercadologico2 to match, so each row is a second-level
                    // node. Products that share mercadologico1 but differ in mercadologico2 land
                    // in separate rows.
                    case 2:
                        sql = $"SELECT e.id_loja, " +
                                     $"m.id AS id_mercadologico, " +
                                     $"m.nivel, " +
                                     $"e.data, " +
                                     $"ROUND(SUM(e.estoque * e.custocomimposto), 4) AS estoque, " +
                                     $"ROUND(SUM(e.quantidadevendamedia * e.custocomimposto), 4) AS quantidadevendamedia, " +
                                     $"ROUND(SUM(e.troca * e.custocomimposto), 4) AS troca, " +
                                     $"ROUND(SUM(e.cestabasica * e.custocomimposto), 4) AS cestabasica " +
                               $"FROM public.estoque e " +
                               $"LEFT JOIN produto p ON p.id = e.id_produto " +
                               $"LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 " +
                              $"WHERE e.id_loja = @id_loja AND e.data = @data " +
                                $"AND m.nivel = 2 " +
                              $"GROUP BY e.id_loja, m.id, e.data " +
                              $"ORDER BY m.id";
                        break;
                    // Level 3 matches the first three columns. Store and date are fixed by the
                    // WHERE clause, so the node id alone tells the output rows apart.
                    case 3:
                        sql = $"SELECT e.id_loja, " +
                                     $"m.id AS id_mercadologico, " +
                                     $"m.nivel, " +
                                     $"e.data, " +
                                     $"ROUND(SUM(e.estoque * e.custocomimposto), 4) AS estoque, " +
                                     $"ROUND(SUM(e.quantidadevendamedia * e.custocomimposto), 4) AS quantidadevendamedia, " +
                                     $"ROUND(SUM(e.troca * e.custocomimposto), 4) AS troca, " +
                                     $"ROUND(SUM(e.cestabasica * e.custocomimposto), 4) AS cestabasica " +
                               $"FROM public.estoque e " +
                               $"LEFT JOIN produto p ON p.id = e.id_produto " +
                               $"LEFT JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 " +
                              $"WHERE e.id_loja = @id_loja AND e.data = @data " +
                                $"AND m.nivel = 3 " +
                              $"GROUP BY e.id_loja, m.id, e.data " +
                              $"ORDER BY m.id";
                        break;
                }

                // Every level's query uses the same two named parameters.
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    command.Parameters.AddWithValue("@id_loja", id_loja);
                    // DateOnly drops the time of day, so any DateTime on the same calendar day
                    // selects the same e.data rows.
                    command.Parameters.AddWithValue("@data", DateOnly.FromDateTime(data));

                    using (var dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            // Column indexes follow the SELECT order. Id is always 0 because the
                            // query returns no row id. Only quantidadevendamedia is null-checked
                            // and mapped to 0; the other sums are read directly with GetDecimal,
                            // which expects a non-null value.
                            estoqueOutputDTO.Add(new EstoqueOutputDTO
                            {
                                Id = 0,
                                Id_Loja = dataReader.GetInt32(0),
                                Id_Mercadologico = dataReader.GetInt32(1),
                                Nivel = dataReader.GetInt32(2),
                                Data = dataReader.GetDateTime(3),
                                Estoque = dataReader.GetDecimal(4),
                                QuantidadeVendaMedia = dataReader.IsDBNull(5) ? 0 : dataReader.GetDecimal(5),
                                Troca = dataReader.GetDecimal(6),
                                CestaBasica = dataReader.GetDecimal(7),
                            });
                        }
                    }
                }

                // The list is filled synchronously, so the returned Task is already complete. An
                // empty list means there are no matching stock rows for that store, day and level.
                return Task.FromResult(estoqueOutputDTO);
            }
        }
        catch (Exception ex)
        {
            // Any failure, from opening the connection to reading rows, reaches the caller as a
            // plain Exception with the original message, so callers can only catch Exception
            // itself.
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns internal transfer values for one store and day. Each row pairs the top-level
    /// category the product belongs to (id_origem) with the top-level category named on the
    /// transfer row's mercadologico1 (id_destino), valued as quantity times custocomimposto.
    /// </summary>
    public Task<List<EstoqueTransferenciaInternaDTO>> BuscarTransferenciaInternaPor(int id_loja, DateTime data)
    {
        try
        {
            var estoqueDTO = new List<EstoqueTransferenciaInternaDTO>();

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                // id_destino comes from a scalar subquery, so mercadologico must hold at most one
                // level-1 node per mercadologico1 or PostgreSQL raises an error; no match gives
                // NULL. GROUP BY includes t.id_produto even though it is not selected, so each
                // product gets its own row and one origin/destination pair can appear several
                // times; callers must add those rows to get one value per pair. Valor is not
                // rounded, and transfer rows with a null t.mercadologico1 are skipped.
                var sql = $"SELECT t.id_loja, " +
                                $"t.data, " +
                                $"m.id AS id_origem, " +
                                $"(SELECT x.id FROM mercadologico x WHERE x.mercadologico1 = t.mercadologico1 AND x.nivel = 1) AS id_destino, " +
                                $"SUM(t.custocomimposto * t.quantidade) AS valor " +
                           $"FROM public.transferenciainterna t " +
                          $"LEFT JOIN public.produto p on p.id = t.id_produto " +
                          $"LEFT JOIN public.mercadologico m ON m.mercadologico1 = p.mercadologico1 " +
                          $"WHERE t.id_loja = @id_loja AND t.data = @data " +
                            $"AND t.mercadologico1 is not null AND m.nivel = 1 " +
                          $"GROUP BY t.id_loja, t.data, t.id_produto, m.id, t.mercadologico1";

                using (var command = new NpgsqlCommand(sql, connection))
                {
                    command.Parameters.AddWithValue("@id_loja", id_loja);
                    command.Parameters.AddWithValue("@data", DateOnly.FromDateTime(data));

                    using (var dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            // A NULL origin or destination id is mapped to 0, so 0 means no
                            // category was found. Valor is read directly.
                            estoqueDTO.Add(new EstoqueTransferenciaInternaDTO
                            {
                                Id_Loja = dataReader.GetInt32(0),
                                Data = dataReader.GetDateTime(1),
                                Id_Origem = dataReader.IsDBNull(2) ? 0 : dataReader.GetInt32(2),
                                Id_Destino = dataReader.IsDBNull(3) ? 0 : dataReader.GetInt32(3),
                                Valor = dataReader.GetDecimal(4),
                            });
                        }
                    }
                }

                // Already completed Task. An empty list means no transfers with a destination
                // category for that store and day.
                return Task.FromResult(estoqueDTO);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns one set of cost-weighted totals (estoque, troca, quantidadevendamedia) summed across
    /// every store in lojasId for one day, optionally narrowed to a category path. nivel 0 (the
    /// default), or any value outside 1..5, applies no category filter.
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
            var output = new EstoqueDTO();

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                // With no GROUP BY, the aggregate returns exactly one row even when nothing
                // matches, and COALESCE turns the NULL sums into 0, so an empty match yields
                // totals of 0. The INNER JOIN drops stock rows whose product is absent from
                // produto.
                var sql  = $"SELECT COALESCE(ROUND(SUM(e.estoque * e.custocomimposto), 4), 0) AS saldoestoque, " +
                                 $"COALESCE(ROUND(SUM(e.troca * e.custocomimposto), 4), 0) AS saldotroca, " +
                                 $"COALESCE(ROUND(SUM(e.quantidadevendamedia * e.custocomimposto), 4), 0) AS quantidadevendamedia " +
                           $"FROM public.estoque e " +
                          $"INNER JOIN public.produto p on p.id = e.id_produto " +
                          $"WHERE e.id_loja = ANY(@lojasId) " +
                            $"AND e.data = @dataFinal ";

                // This text is appended after the WHERE clause. Each level adds one more column of
                // the category path; for example, nivel 3 requires mercadologico1, 2 and 3 all to
                // match.
                var whereNivelSql = string.Empty;

                switch (nivel)
                {
                    case 1:
                        whereNivelSql = "AND p.mercadologico1 = @mercadologico1";

                        break;
                    case 2:
                        whereNivelSql = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";

                        break;
                    case 3:
                        whereNivelSql = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";

                        break;
                    case 4:
                        whereNivelSql = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";

                        break;
                    case 5:
                        whereNivelSql = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";

                        break;
                }

                // A space separates the base query from the level filter; with no filter, the text
                // simply ends in spaces.
                using (var command = new NpgsqlCommand(sql + " " + whereNivelSql, connection))
                {
                    // ToArray lets Npgsql send the ids as a PostgreSQL array for ANY. An empty
                    // list matches no store, and a null list throws before the query runs.
                    command.Parameters.AddWithValue("@lojasId", lojasId.ToArray());
                    command.Parameters.AddWithValue("@dataFinal", DateOnly.FromDateTime(dataFinal));
                    // All five category parameters are always bound, even when the chosen level's
                    // SQL does not use them, and a missing value becomes DBNull. If the level uses
                    // a parameter that was left null (for example nivel 2 with mercadologico2
                    // null), the comparison with NULL is never true and every total comes back 0.
                    command.Parameters.AddWithValue("@mercadologico1", (object)mercadologico1 ?? DBNull.Value);
                    command.Parameters.AddWithValue("@mercadologico2", (object)mercadologico2 ?? DBNull.Value);
                    command.Parameters.AddWithValue("@mercadologico3", (object)mercadologico3 ?? DBNull.Value);
                    command.Parameters.AddWithValue("@mercadologico4", (object)mercadologico4 ?? DBNull.Value);
                    command.Parameters.AddWithValue("@mercadologico5", (object)mercadologico5 ?? DBNull.Value);

                    using (var dataReader = command.ExecuteReader())
                    {
                        // The loop runs once, because the aggregate yields a single row.
                        while (dataReader.Read())
                        {
                            output.SaldoEstoque = dataReader.GetDecimal(0);
                            output.SaldoTroca = dataReader.GetDecimal(1);
                            output.QuantidadeVendaMedia = dataReader.GetDecimal(2);
                        }
                    }
                }

                // Already completed Task. Id_Loja and Id_Produto are not set here, since the
                // totals span all stores and products.
                return Task.FromResult(output);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
    /// <summary>
    /// Uses the same filters and sums as BuscarEstoqueTotalPor but returns one EstoqueDTO per store
    /// in lojasId that has matching stock rows. A grouped query yields no row for a store with no
    /// matches, so such a store is absent rather than reported as 0.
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
            var output = new Collection<EstoqueDTO>();

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                var sql  = $"SELECT e.id_loja, " +
                                 $"ROUND(SUM(e.estoque * e.custocomimposto), 4) AS saldoestoque, " +
                                 $"ROUND(SUM(e.troca * e.custocomimposto), 4) AS saldotroca, " +
                                 $"ROUND(SUM(e.quantidadevendamedia * e.custocomimposto), 4) AS quantidadevendamedia " +
                           $"FROM public.estoque e " +
                          $"INNER JOIN public.produto p on p.id = e.id_produto " +
                          $"WHERE e.id_loja = ANY(@lojasId) " +
                            $"AND e.data = @dataFinal ";

                var whereNivelSql = string.Empty;

                // Same cumulative category filter as in BuscarEstoqueTotalPor; there is no ORDER
                // BY, so stores come back in no guaranteed order.
                switch (nivel)
                {
                    case 1:
                        whereNivelSql = "AND p.mercadologico1 = @mercadologico1";

                        break;
                    case 2:
                        whereNivelSql = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";

                        break;
                    case 3:
                        whereNivelSql = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";

                        break;
                    case 4:
                        whereNivelSql = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";

                        break;
                    case 5:
                        whereNivelSql = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";

                        break;
                }

                // GROUP BY is appended after the level filter so the WHERE clause stays complete
                // before grouping.
                using (var command = new NpgsqlCommand(sql + " " + whereNivelSql + " " + "GROUP BY e.id_loja", connection))
                {
                    command.Parameters.AddWithValue("@lojasId", lojasId.ToArray());
                    command.Parameters.AddWithValue("@dataFinal", DateOnly.FromDateTime(dataFinal));
                    command.Parameters.AddWithValue("@mercadologico1", (object)mercadologico1 ?? DBNull.Value);
                    command.Parameters.AddWithValue("@mercadologico2", (object)mercadologico2 ?? DBNull.Value);
                    command.Parameters.AddWithValue("@mercadologico3", (object)mercadologico3 ?? DBNull.Value);
                    command.Parameters.AddWithValue("@mercadologico4", (object)mercadologico4 ?? DBNull.Value);
                    command.Parameters.AddWithValue("@mercadologico5", (object)mercadologico5 ?? DBNull.Value);

                    using (var dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            // Only Id_Loja and the three totals are set. Example: a store with
                            // estoque 10 at cost 2 and 5 at cost 4 gets SaldoEstoque 20 + 20 =
                            // 40.0000.
                            output.Add(new EstoqueDTO
                            {
                                Id_Loja = dataReader.GetInt32(0),
                                SaldoEstoque = dataReader.GetDecimal(1),
                                SaldoTroca = dataReader.GetDecimal(2),
                                QuantidadeVendaMedia = dataReader.GetDecimal(3)
                            });
                        }
                    }
                }

                return Task.FromResult(output);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
    /// <summary>
    /// Like BuscarEstoqueGrupoLojaPor but grouped by product, so each row sums one product over
    /// every store in lojasId. Example: estoque 10 in one store and 5 in another, both at cost 2,
    /// gives SaldoEstoque 30.0000.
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
            var output = new Collection<EstoqueDTO>();

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                // There is no ORDER BY, so product rows arrive in whatever order PostgreSQL
                // returns them.
                var sql = $"SELECT e.id_produto, " +
                                 $"ROUND(SUM(e.estoque * e.custocomimposto), 4) AS saldoestoque, " +
                                 $"ROUND(SUM(e.troca * e.custocomimposto), 4) AS saldotroca, " +
                                 $"ROUND(SUM(e.quantidadevendamedia * e.custocomimposto), 4) AS quantidadevendamedia " +
                           $"FROM public.estoque e " +
                          $"INNER JOIN public.produto p on p.id = e.id_produto " +
                          $"WHERE e.id_loja = ANY(@lojasId) " +
                            $"AND e.data = @dataFinal ";

                var whereNivelSql = string.Empty;

                switch (nivel)
                {
                    case 1:
                        whereNivelSql = "AND p.mercadologico1 = @mercadologico1";

                        break;
                    case 2:
                        whereNivelSql = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";

                        break;
                    case 3:
                        whereNivelSql = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";

                        break;
                    case 4:
                        whereNivelSql = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";

                        break;
                    case 5:
                        whereNivelSql = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";

                        break;
                }

                // Grouping by e.id_produto merges the stores; the level filter still goes before
                // GROUP BY.
                using (var command = new NpgsqlCommand(sql + " " + whereNivelSql + " " + "GROUP BY e.id_produto", connection))
                {
                    command.Parameters.AddWithValue("@lojasId", lojasId.ToArray());
                    command.Parameters.AddWithValue("@dataFinal", DateOnly.FromDateTime(dataFinal));
                    command.Parameters.AddWithValue("@mercadologico1", (object)mercadologico1 ?? DBNull.Value);
                    command.Parameters.AddWithValue("@mercadologico2", (object)mercadologico2 ?? DBNull.Value);
                    command.Parameters.AddWithValue("@mercadologico3", (object)mercadologico3 ?? DBNull.Value);
                    command.Parameters.AddWithValue("@mercadologico4", (object)mercadologico4 ?? DBNull.Value);
                    command.Parameters.AddWithValue("@mercadologico5", (object)mercadologico5 ?? DBNull.Value);

                    using (var dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            // Id_Produto comes from the group key. Id_Loja is not set, because
                            // each row spans several stores.
                            output.Add(new EstoqueDTO
                            {
                                Id_Produto = dataReader.GetInt32(0),
                                SaldoEstoque = dataReader.GetDecimal(1),
                                SaldoTroca = dataReader.GetDecimal(2),
                                QuantidadeVendaMedia = dataReader.GetDecimal(3)
                            });
                        }
                    }
                }

                return Task.FromResult(output);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}

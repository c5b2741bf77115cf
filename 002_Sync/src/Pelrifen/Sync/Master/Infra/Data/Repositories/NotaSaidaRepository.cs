/*
 * Reads outbound invoice data (notasaida and its items) from PostgreSQL through Npgsql and maps
 * the rows into DTOs for three uses: a management statement listing invoices, a per-day monitoring
 * view by product hierarchy level, and cost summaries of outgoing and returned values. Each public
 * method opens its own connection from Configurations.AppConnection, builds its SQL text, runs it
 * synchronously and returns an already completed Task, so calls share no state. Wherever items are
 * aggregated, a value is valortotal + valoripi + valoricmssubstituicao + valorfcpst -
 * valordesconto. ConverterSituacoes turns a comma-separated NFe status string into the array bound
 * to @situacaoNFe in the first two queries, while the cost queries fix that status at 1.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using System.Collections.ObjectModel;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// Keeps no fields of its own; every method works only from its arguments and the configured
    /// connection string.
    /// </summary>
    public class NotaSaidaRepository : RepositoryBase, INotaSaidaRepository
    {
        /// <summary>
        /// Lists the individual outbound invoices of one store whose datasaida falls between
        /// dataInicial and dataFinal, both ends inclusive. Invoices must have id_situacaonotasaida
        /// 1 and an NFe status found in situacaoNFe, and come back ordered by store, then date.
        /// Supplier and exit type names come from LEFT JOINs, so an invoice without a matching
        /// supplier still appears.
        /// </summary>
        public Task<List<DemonstrativoGerencialNotaSaidaOutputDTO>> BuscarPor(int id_loja, string situacaoNFe, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                // Filled row by row below; stays empty when the query matches nothing, so callers
                // get an empty list rather than null.
                List<DemonstrativoGerencialNotaSaidaOutputDTO> entities = new();

                // The using block disposes, and so closes, the connection on every exit path,
                // including the return inside it and an exception thrown while reading.
                using (var npgConnection = new Npgsql.NpgsqlConnection(Configurations.AppConnection.ConnectionString))
                {
                    // Opened before the command is built; the command and reader below both run on
                    // this one connection.
                    npgConnection.Open();

                    // The dates are written with the yyyy-MM-dd format, so only the date part
                    // reaches SQL and any time of day on either argument is dropped. The store id
                    // is interpolated into the text, while the NFe statuses are bound as the
                    // @situacaoNFe array that ANY compares against.
                    string commandText = "SELECT notasaida.id, notasaida.id_loja, notasaida.id_fornecedordestinatario, fornecedor.razaosocial, notasaida.id_tiposaida, tiposaida.descricao, notasaida.numeronota, notasaida.datasaida, notasaida.valortotal "
                                       + "FROM notasaida LEFT JOIN fornecedor ON notasaida.id_fornecedordestinatario = fornecedor.id LEFT JOIN tiposaida ON notasaida.id_tiposaida = tiposaida.id "
                                       + $"WHERE id_loja = {id_loja} " +
                                       $"AND datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' " +
                                        "AND notasaida.id_situacaonotasaida = 1 AND(notasaida.id_situacaonfe = ANY(@situacaoNFe)) " +
                                        "ORDER BY notasaida.id_loja, notasaida.datasaida";

                    using (var npgCommand = new Npgsql.NpgsqlCommand(commandText, npgConnection))
                    {
                        // Binds the parsed status list. For "1,2" the array is {1,2}, and an
                        // invoice matches if its id_situacaonfe is 1 or 2. An empty or blank
                        // string yields an empty array, which ANY matches against nothing, so the
                        // result is empty.
                        npgCommand.Parameters.AddWithValue("situacaoNFe", ConverterSituacoes(situacaoNFe));

                        using (var npgDataReader = npgCommand.ExecuteReader())
                        {
                            while (npgDataReader.Read())
                            {
                                // Reader ordinals follow the SELECT column order, so adding or
                                // reordering columns in commandText means updating these indexes.
                                // A null supplier id becomes 0 and a missing supplier name becomes
                                // "NAO INFORMADO", because the LEFT JOIN leaves those columns null
                                // for invoices without a supplier.
                                entities.Add(new DemonstrativoGerencialNotaSaidaOutputDTO
                                {
                                    Id = npgDataReader.GetInt32(0),
                                    Id_Loja = npgDataReader.GetInt32(1),
                                    Id_FornecedorDestinatario = npgDataReader.IsDBNull(2) ? 0 : npgDataReader.GetInt32(2),
                                    RazaoSocial = npgDataReader.IsDBNull(3) ? "NAO INFORMADO" : npgDataReader.GetString(3),
                                    Id_TipoSaida = npgDataReader.GetInt32(4),
                                    Descricao = npgDataReader.GetString(5),
                                    NumeroNota = npgDataReader.GetInt32(6),
                                    DataSaida = npgDataReader.GetDateTime(7),
                                    ValorTotal = npgDataReader.GetDecimal(8)
                                });
                            }
                        }
                    }
                    // The work is already done when this line runs, so the Task is complete on
                    // return and awaiting it does not free the caller's thread during the query.
                    return Task.FromResult(entities);
                }
            }
            catch (Exception ex)
            {
                // Any failure, from opening the connection to parsing situacaoNFe, reaches callers
                // as a plain Exception carrying only the original message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sums the item values of one store's invoices on a single day, grouped by product
        /// hierarchy node at the requested nivel (1, 2 or 3). It returns one row per node, and the
        /// Id column is the constant 0 in every row. A product is attributed to the mercadologico
        /// row whose leading code columns match its own up to that level.
        /// </summary>
        public Task<List<MonitoramentoNotaSaidaOutputDTO>> BuscarPor(int id_loja, int nivel, string situacaoNFe, DateTime data)
        {
            try
            {
                List<MonitoramentoNotaSaidaOutputDTO> entities = new();

                using (var npgConnection = new Npgsql.NpgsqlConnection(Configurations.AppConnection.ConnectionString))
                {
                    npgConnection.Open();

                    var commandText = string.Empty;
                    // Each level widens the mercadologico join by one more code column and filters
                    // mercadologico.nivel to the same number. A level-2 row therefore matches only
                    // products that share both mercadologico1 and mercadologico2 with it.
                    switch (nivel)
                    {
                        case 1:
                            // The conditions on mercadologico.nivel and notasaidaitem.id_tiposaida
                            // sit in the WHERE clause, so rows without a match in those LEFT JOINs
                            // are dropped rather than kept with nulls. Only items whose exit type
                            // is listed in entradasaidatiposaida count. Example: an item with
                            // valortotal 100, valoripi 5, valoricmssubstituicao 10, valorfcpst 2
                            // and valordesconto 7 adds 110 to valorsaida.
                            commandText = "SELECT 0 AS id, notasaida.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, notasaida.datasaida AS data, "
                                   + "SUM(notasaidaitem.valortotal + notasaidaitem.valoripi + "
                                   + "notasaidaitem.valoricmssubstituicao + "
                                   + "notasaidaitem.valorfcpst - notasaidaitem.valordesconto) AS valorsaida "
                                   + "FROM notasaida "
                                   + "LEFT JOIN notasaidaitem ON notasaidaitem.id_notasaida = notasaida.id "
                                   + "LEFT JOIN produto ON produto.id = notasaidaitem.id_produto "
                                   + "LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 "
                                   + $"WHERE notasaida.id_loja = {id_loja} " +
                                   $"AND notasaida.datasaida = '{data:yyyy-MM-dd}' " +
                                   "AND notasaida.id_situacaonotasaida = 1 AND(notasaida.id_situacaonfe = ANY(@situacaoNFe)) " +
                                   "AND mercadologico.nivel = 1 " +
                                   "AND(notasaidaitem.id_tiposaida IN(SELECT entradasaidatiposaida.id_tiposaida FROM entradasaidatiposaida)) " +
                                   "GROUP BY notasaida.id_loja, mercadologico.id, notasaida.datasaida ORDER BY notasaida.id_loja, mercadologico.id, notasaida.datasaida";
                            break;
                        case 2:
                            // Same as level 1, except the join also requires mercadologico2 to
                            // match and the filter keeps only level-2 hierarchy rows.
                            commandText = "SELECT 0 AS id, notasaida.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, notasaida.datasaida AS data, "
                                   + "SUM(notasaidaitem.valortotal + notasaidaitem.valoripi + "
                                   + "notasaidaitem.valoricmssubstituicao + "
                                   + "notasaidaitem.valorfcpst - notasaidaitem.valordesconto) AS valorsaida "
                                   + "FROM notasaida "
                                   + "LEFT JOIN notasaidaitem ON notasaidaitem.id_notasaida = notasaida.id "
                                   + "LEFT JOIN produto ON produto.id = notasaidaitem.id_produto "
                                   + "LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 "
                                   + "AND mercadologico.mercadologico2 = produto.mercadologico2 "
                                   + $"WHERE notasaida.id_loja = {id_loja} " +
                                   $"AND notasaida.datasaida = '{data:yyyy-MM-dd}' " +
                                   "AND notasaida.id_situacaonotasaida = 1 AND(notasaida.id_situacaonfe = ANY(@situacaoNFe)) " +
                                   "AND mercadologico.nivel = 2 " +
                                   "AND(notasaidaitem.id_tiposaida IN(SELECT entradasaidatiposaida.id_tiposaida FROM entradasaidatiposaida)) " +
                                   "GROUP BY notasaida.id_loja, mercadologico.id, notasaida.datasaida ORDER BY notasaida.id_loja, mercadologico.id, notasaida.datasaida";
                            break;
                        case 3:
                            // Level 3 also matches mercadologico3, so each total belongs to the
                            // third-level node that contains the product.
                            commandText = "SELECT 0 AS id, notasaida.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, notasaida.datasaida AS data, "
                                   + "SUM(notasaidaitem.valortotal + notasaidaitem.valoripi + "
                                   + "notasaidaitem.valoricmssubstituicao + "
                                   + "notasaidaitem.valorfcpst - notasaidaitem.valordesconto) AS valorsaida "
                                   + "FROM notasaida "
                                   + "LEFT JOIN notasaidaitem ON notasaidaitem.id_notasaida = notasaida.id "
                                   + "LEFT JOIN produto ON produto.id = notasaidaitem.id_produto "
                                   + "LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 "
                                   + "AND mercadologico.mercadologico2 = produto.mercadologico2 "
                                   + "AND mercadologico.mercadologico3 = produto.mercadologico3 "
                                   + $"WHERE notasaida.id_loja = {id_loja} " +
                                   $"AND notasaida.datasaida = '{data:yyyy-MM-dd}' " +
                                   "AND notasaida.id_situacaonotasaida = 1 AND(notasaida.id_situacaonfe = ANY(@situacaoNFe)) " +
                                   "AND mercadologico.nivel = 3 " +
                                   "AND(notasaidaitem.id_tiposaida IN(SELECT entradasaidatiposaida.id_tiposaida FROM entradasaidatiposaida)) " +
                                   "GROUP BY notasaida.id_loja, mercadologico.id, notasaida.datasaida ORDER BY notasaida.id_loja, mercadologico.id, notasaida.datasaida";
                            break;
                        default:
                            break;
                    }

                    using (var npgCommand = new Npgsql.NpgsqlCommand(commandText, npgConnection))
                    {
                        // Binds the same comma-separated status list as the statement query. The
                        // monitoring totals therefore follow whatever NFe statuses the caller
                        // passes, unlike the cost queries below, which fix the status at 1.
                        npgCommand.Parameters.AddWithValue("situacaoNFe", ConverterSituacoes(situacaoNFe));

                        using (var npgDataReader = npgCommand.ExecuteReader())
                        {
                            while (npgDataReader.Read())
                            {
                                // Columns map by ordinal: 0 is the constant id, 1 the store, 2 the
                                // mercadologico id, 3 its level, 4 the day and 5 the summed value.
                                entities.Add(new MonitoramentoNotaSaidaOutputDTO
                                {
                                    Id = npgDataReader.GetInt32(0),
                                    Id_Loja = npgDataReader.GetInt32(1),
                                    Id_Mercadologico = npgDataReader.GetInt32(2),
                                    Nivel = npgDataReader.GetInt32(3),
                                    Data = npgDataReader.GetDateTime(4),
                                    ValorSaida = npgDataReader.GetDecimal(5)
                                });
                            }
                        }
                    }
                    // Row order comes from the SQL ORDER BY: store, then hierarchy node, then day.
                    return Task.FromResult(entities);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns one total of outgoing item values across all stores in lojasId for the date
        /// range, optionally narrowed to a product hierarchy node. Only items whose exit type
        /// appears in entradasaidatiposaida count, and only on invoices with id_situacaonotasaida 1
        /// and id_situacaonfe 1.
        /// </summary>
        public Task<NotaSaidaCustoDTO> BuscarSaidaTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                // Created before the query so a DTO is always returned. The ungrouped SUM yields
                // exactly one row in any case.
                NotaSaidaCustoDTO entity = new();

                using (var npgConnection = new Npgsql.NpgsqlConnection(Configurations.AppConnection.ConnectionString))
                {
                    npgConnection.Open();

                    // The INNER JOINs mean invoices without items, and items without a product
                    // row, add nothing. COALESCE turns the NULL that SUM returns for no matching
                    // items into 0, which lets GetDecimal read the value without a null check. The
                    // store ids are joined with commas, so [3, 7] becomes IN (3,7). An empty list
                    // gives IN (), which PostgreSQL rejects, and the call ends in the rethrown
                    // Exception.
                    var commandText = $"SELECT COALESCE(SUM(i.valortotal + i.valoripi + i.valoricmssubstituicao + i.valorfcpst - i.valordesconto), 0) AS valorsaida " +
                                      "FROM public.notasaida n " +
                                      "INNER JOIN public.notasaidaitem i on i.id_notasaida = n.id " +
                                      "INNER JOIN public.produto p on p.id = i.id_produto " +
                                      $"WHERE n.id_loja IN ({string.Join(",", lojasId)}) " +
                                      $"AND n.datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' " +
                                      "AND n.id_situacaonotasaida = 1 AND n.id_situacaonfe = 1 " +
                                      "AND (i.id_tiposaida IN(SELECT entradasaidatiposaida.id_tiposaida FROM entradasaidatiposaida))";

                    var filtroNivel = string.Empty;
                    // Nivel N adds equality filters on p.mercadologico1 through p.mercadologicoN
                    // using the matching arguments, so those arguments are expected to hold values
                    // for the chosen level. Nivel 0, the default, or any value outside 1-5 leaves
                    // the filter empty and totals every product.
                    switch (nivel)
                    {
                        case 1:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;

                    }

                    // The filter is appended, after a space, to a WHERE clause that already ends
                    // with the entradasaidatiposaida condition. There is no GROUP BY here, which
                    // keeps the single-row result.
                    using (var npgCommand = new Npgsql.NpgsqlCommand(commandText + " " + filtroNivel, npgConnection))
                    {
                        using (var npgDataReader = npgCommand.ExecuteReader())
                        {
                            while (npgDataReader.Read())
                            {
                                // The loop runs once for the single aggregate row. ValorSaida is
                                // the only field set; the others keep their defaults.
                                entity.ValorSaida = npgDataReader.GetDecimal(0);
                            }
                        }
                    }
                    return Task.FromResult(entity);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Uses the same filters and level narrowing as BuscarSaidaTotalPor, but groups by store,
        /// so each row gives one store's outgoing total in Id_Loja and ValorSaida. A store with no
        /// matching items produces no row at all rather than a zero row.
        /// </summary>
        public Task<Collection<NotaSaidaCustoDTO>> BuscarSaidaLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<NotaSaidaCustoDTO> entities = new();

                using (var npgConnection = new Npgsql.NpgsqlConnection(Configurations.AppConnection.ConnectionString))
                {
                    npgConnection.Open();

                    // Unlike the total query, this grouped query returns no rows when nothing
                    // matches, so COALESCE only matters for a group whose summed expressions are
                    // all NULL.
                    var commandText = $"SELECT n.id_loja, COALESCE(SUM(i.valortotal + i.valoripi + i.valoricmssubstituicao + i.valorfcpst - i.valordesconto), 0) AS valorsaida " +
                                      "FROM public.notasaida n " +
                                      "INNER JOIN public.notasaidaitem i on i.id_notasaida = n.id " +
                                      "INNER JOIN public.produto p on p.id = i.id_produto " +
                                      $"WHERE n.id_loja IN ({string.Join(",", lojasId)}) " +
                                      $"AND n.datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' " +
                                      "AND n.id_situacaonotasaida = 1 AND n.id_situacaonfe = 1 " +
                                      "AND (i.id_tiposaida IN(SELECT id_tiposaida FROM entradasaidatiposaida))";

                    var filtroNivel = string.Empty;
                    switch (nivel)
                    {
                        case 1:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                        default:
                            break;
                    }

                    // GROUP BY is appended after the level filter because it must follow the whole
                    // WHERE clause; in the other order the SQL would be invalid.
                    using (var npgCommand = new Npgsql.NpgsqlCommand(commandText + " " + filtroNivel + " GROUP BY n.id_loja", npgConnection))
                    {
                        using (var npgDataReader = npgCommand.ExecuteReader())
                        {
                            while (npgDataReader.Read())
                            {
                                // Only Id_Loja and ValorSaida are set on each DTO.
                                entities.Add(new NotaSaidaCustoDTO
                                {
                                    Id_Loja = npgDataReader.GetInt32(0),
                                    ValorSaida = npgDataReader.GetDecimal(1)
                                });
                            }
                        }
                    }

                    // These grouped queries have no ORDER BY, so the collection follows whatever
                    // order PostgreSQL returns.
                    return Task.FromResult(entities);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns outgoing totals per recipient (id_fornecedordestinatario), with the same status,
        /// exit type and hierarchy filters as the store variant. Each recipient's row sums across
        /// all stores in lojasId.
        /// </summary>
        public Task<Collection<NotaSaidaCustoDTO>> BuscarSaidaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<NotaSaidaCustoDTO> entities = new();

                using (var npgConnection = new Npgsql.NpgsqlConnection(Configurations.AppConnection.ConnectionString))
                {
                    npgConnection.Open();

                    // The IS NOT NULL condition keeps invoices without a recipient out of the
                    // grouping, so column 0 is never NULL and GetInt32 can read it directly.
                    var commandText = $"SELECT n.id_fornecedordestinatario, COALESCE(SUM(i.valortotal + i.valoripi + i.valoricmssubstituicao + i.valorfcpst - i.valordesconto), 0) AS valorsaida " +
                                      "FROM public.notasaida n " +
                                      "INNER JOIN public.notasaidaitem i on i.id_notasaida = n.id " +
                                      "INNER JOIN public.produto p on p.id = i.id_produto " +
                                      $"WHERE n.id_loja IN ({string.Join(",", lojasId)}) " +
                                      $"AND n.datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' " +
                                      "AND n.id_situacaonotasaida = 1 AND n.id_situacaonfe = 1 " +
                                      "AND n.id_fornecedordestinatario IS NOT NULL " +
                                      "AND (i.id_tiposaida IN(SELECT id_tiposaida FROM entradasaidatiposaida))";

                    var filtroNivel = string.Empty;
                    switch (nivel)
                    {
                        case 1:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                        default:
                            break;
                    }

                    using (var npgCommand = new Npgsql.NpgsqlCommand(commandText + " " + filtroNivel + " GROUP BY n.id_fornecedordestinatario", npgConnection))
                    {
                        using (var npgDataReader = npgCommand.ExecuteReader())
                        {
                            while (npgDataReader.Read())
                            {
                                // The recipient id is stored in Id_Fornecedor, not Id_Loja.
                                entities.Add(new NotaSaidaCustoDTO
                                {
                                    Id_Fornecedor = npgDataReader.GetInt32(0),
                                    ValorSaida = npgDataReader.GetDecimal(1)
                                });
                            }
                        }
                    }

                    return Task.FromResult(entities);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns outgoing totals per product across the selected stores, one row per id_produto.
        /// The product join also feeds the level filter on the p.mercadologico columns.
        /// </summary>
        public Task<Collection<NotaSaidaCustoDTO>> BuscarSaidaProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<NotaSaidaCustoDTO> entities = new();

                using (var npgConnection = new Npgsql.NpgsqlConnection(Configurations.AppConnection.ConnectionString))
                {
                    npgConnection.Open();

                    // Grouping by i.id_produto gives the same groups as p.id, because the join
                    // condition makes the two equal.
                    var commandText = $"SELECT i.id_produto, COALESCE(SUM(i.valortotal + i.valoripi + i.valoricmssubstituicao + i.valorfcpst - i.valordesconto), 0) AS valorsaida " +
                                      "FROM public.notasaida n " +
                                      "INNER JOIN public.notasaidaitem i on i.id_notasaida = n.id " +
                                      "INNER JOIN public.produto p on p.id = i.id_produto " +
                                      $"WHERE n.id_loja IN ({string.Join(",", lojasId)}) " +
                                      $"AND n.datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' " +
                                      "AND n.id_situacaonotasaida = 1 AND n.id_situacaonfe = 1 " +
                                      "AND (i.id_tiposaida IN(SELECT id_tiposaida FROM entradasaidatiposaida))";

                    var filtroNivel = string.Empty;
                    switch (nivel)
                    {
                        case 1:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                        default:
                            break;
                    }

                    using (var npgCommand = new Npgsql.NpgsqlCommand(commandText + " " + filtroNivel + " GROUP BY i.id_produto", npgConnection))
                    {
                        using (var npgDataReader = npgCommand.ExecuteReader())
                        {
                            while (npgDataReader.Read())
                            {
                                // Id_Produto and ValorSaida are the only fields set here.
                                entities.Add(new NotaSaidaCustoDTO
                                {
                                    Id_Produto = npgDataReader.GetInt32(0),
                                    ValorSaida = npgDataReader.GetDecimal(1)
                                });
                            }
                        }
                    }

                    return Task.FromResult(entities);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Mirrors BuscarSaidaLojaPor for returns: the item's exit type must be listed in
        /// entradasaidatipodevolucaovenda instead of entradasaidatiposaida, and the per-store sum
        /// goes into ValorDevolucao. The value formula, status filters and level narrowing are the
        /// same, so outgoing and return figures from one set of arguments are computed on the same
        /// basis.
        /// </summary>
        public Task<Collection<NotaSaidaCustoDTO>> BuscarDevolucaoLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<NotaSaidaCustoDTO> entities = new();

                using (var npgConnection = new Npgsql.NpgsqlConnection(Configurations.AppConnection.ConnectionString))
                {
                    npgConnection.Open();

                    // Apart from the column alias, the only SQL difference from the outgoing store
                    // query is the exit-type table in the subquery.
                    var commandText = $"SELECT n.id_loja, COALESCE(SUM(i.valortotal + i.valoripi + i.valoricmssubstituicao + i.valorfcpst - i.valordesconto), 0) AS valordevolucao " +
                                      "FROM public.notasaida n " +
                                      "INNER JOIN public.notasaidaitem i on i.id_notasaida = n.id " +
                                      "INNER JOIN public.produto p on p.id = i.id_produto " +
                                      $"WHERE n.id_loja IN ({string.Join(",", lojasId)}) " +
                                      $"AND n.datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' " +
                                      "AND n.id_situacaonotasaida = 1 AND n.id_situacaonfe = 1 " +
                                      "AND (i.id_tiposaida IN(SELECT id_tiposaida FROM entradasaidatipodevolucaovenda))";

                    var filtroNivel = string.Empty;
                    switch (nivel)
                    {
                        case 1:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                        default:
                            break;
                    }

                    using (var npgCommand = new Npgsql.NpgsqlCommand(commandText + " " + filtroNivel + " GROUP BY n.id_loja", npgConnection))
                    {
                        using (var npgDataReader = npgCommand.ExecuteReader())
                        {
                            while (npgDataReader.Read())
                            {
                                // The sum goes to ValorDevolucao and ValorSaida keeps its default.
                                // Id_Loja is the only key these rows share with the
                                // BuscarSaidaLojaPor results.
                                entities.Add(new NotaSaidaCustoDTO
                                {
                                    Id_Loja = npgDataReader.GetInt32(0),
                                    ValorDevolucao = npgDataReader.GetDecimal(1)
                                });
                            }
                        }
                    }

                    return Task.FromResult(entities);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns per recipient, excluding invoices with no id_fornecedordestinatario, with each
        /// sum in ValorDevolucao under Id_Fornecedor.
        /// </summary>
        public Task<Collection<NotaSaidaCustoDTO>> BuscarDevolucaoFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<NotaSaidaCustoDTO> entities = new();

                using (var npgConnection = new Npgsql.NpgsqlConnection(Configurations.AppConnection.ConnectionString))
                {
                    npgConnection.Open();

                    // The IS NOT NULL condition is what allows GetInt32 to read the grouped
                    // recipient column below without a DBNull check.
                    var commandText = $"SELECT n.id_fornecedordestinatario, COALESCE(SUM(i.valortotal + i.valoripi + i.valoricmssubstituicao + i.valorfcpst - i.valordesconto), 0) AS valordevolucao " +
                                      "FROM public.notasaida n " +
                                      "INNER JOIN public.notasaidaitem i on i.id_notasaida = n.id " +
                                      "INNER JOIN public.produto p on p.id = i.id_produto " +
                                      $"WHERE n.id_loja IN ({string.Join(",", lojasId)}) " +
                                      $"AND n.datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' " +
                                      "AND n.id_situacaonotasaida = 1 AND n.id_situacaonfe = 1 " +
                                      "AND n.id_fornecedordestinatario IS NOT NULL " +
                                      "AND (i.id_tiposaida IN(SELECT id_tiposaida FROM entradasaidatipodevolucaovenda))";

                    var filtroNivel = string.Empty;
                    switch (nivel)
                    {
                        case 1:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                        default:
                            break;
                    }

                    using (var npgCommand = new Npgsql.NpgsqlCommand(commandText + " " + filtroNivel + " GROUP BY n.id_fornecedordestinatario", npgConnection))
                    {
                        using (var npgDataReader = npgCommand.ExecuteReader())
                        {
                            while (npgDataReader.Read())
                            {
                                entities.Add(new NotaSaidaCustoDTO
                                {
                                    Id_Fornecedor = npgDataReader.GetInt32(0),
                                    ValorDevolucao = npgDataReader.GetDecimal(1)
                                });
                            }
                        }
                    }

                    return Task.FromResult(entities);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns per product over the selected stores and dates, one row per id_produto, with
        /// each sum in ValorDevolucao.
        /// </summary>
        public Task<Collection<NotaSaidaCustoDTO>> BuscarDevolucaoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<NotaSaidaCustoDTO> entities = new();

                using (var npgConnection = new Npgsql.NpgsqlConnection(Configurations.AppConnection.ConnectionString))
                {
                    npgConnection.Open();

                    var commandText = $"SELECT i.id_produto, COALESCE(SUM(i.valortotal + i.valoripi + i.valoricmssubstituicao + i.valorfcpst - i.valordesconto), 0) AS valordevolucao " +
                                      "FROM public.notasaida n " +
                                      "INNER JOIN public.notasaidaitem i on i.id_notasaida = n.id " +
                                      "INNER JOIN public.produto p on p.id = i.id_produto " +
                                      $"WHERE n.id_loja IN ({string.Join(",", lojasId)}) " +
                                      $"AND n.datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' " +
                                      "AND n.id_situacaonotasaida = 1 AND n.id_situacaonfe = 1 " +
                                      "AND (i.id_tiposaida IN(SELECT id_tiposaida FROM entradasaidatipodevolucaovenda))";

                    var filtroNivel = string.Empty;
                    switch (nivel)
                    {
                        case 1:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1}";
                            break;
                        case 2:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                            break;
                        case 3:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                            break;
                        case 4:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                            break;
                        case 5:
                            filtroNivel = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                            break;
                        default:
                            break;
                    }

                    using (var npgCommand = new Npgsql.NpgsqlCommand(commandText + " " + filtroNivel + " GROUP BY i.id_produto", npgConnection))
                    {
                        using (var npgDataReader = npgCommand.ExecuteReader())
                        {
                            while (npgDataReader.Read())
                            {
                                // Id_Produto and ValorDevolucao are the only fields set here.
                                entities.Add(new NotaSaidaCustoDTO
                                {
                                    Id_Produto = npgDataReader.GetInt32(0),
                                    ValorDevolucao = npgDataReader.GetDecimal(1)
                                });
                            }
                        }
                    }

                    return Task.FromResult(entities);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Parses a comma-separated list of NFe status ids. " 1, 4,,5 " is trimmed and stripped of
        /// empty entries to "1", "4", "5", giving {1, 4, 5}. Any non-numeric entry makes int.Parse
        /// throw FormatException, which the calling method rethrows as a plain Exception. A null
        /// argument throws on the Split call.
        /// </summary>
        private static int[] ConverterSituacoes(string situacaoNFe)
        {
            return situacaoNFe
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(int.Parse)
                .ToArray();
        }
    }
}

/*
 * Reads goods-received notes (notaentrada) and their items from PostgreSQL through Npgsql and
 * turns the rows into DTOs for listings, daily and monthly monitoring, and dashboard totals. Each
 * public method opens its own connection from AppConnection.ConnectionString, runs one
 * parameterized command, maps columns by ordinal position and disposes everything when it returns,
 * so calls share no state and need no particular order. Results are wrapped with Task.FromResult,
 * so all database work runs synchronously on the caller's thread. The dashboard methods append a
 * category filter chosen by nivel to a fixed base query, and most of them bind their values
 * through AddFiltroParameters.
 */
using System.Collections.ObjectModel;
using System.Data;
using Pelrifen.Domain.Dtos.Analytics;
using Npgsql;
using NpgsqlTypes;
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using NotaEntradaCustoDTO = Sync.Master.DTOs.Analytics.NotaEntradaCustoDTO;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// The class keeps no instance state of its own. Every query here depends only on its arguments
    /// and on the connection string, so calls do not affect one another.
    /// </summary>
    public class NotaEntradaRepository : RepositoryBase, INotaEntradaRepository
    {
        /// <summary>
        /// Looks up a note by id and returns it in a list. The list is empty when no note has that
        /// id and otherwise holds whatever rows the query returns. The long id is bound as a
        /// bigint, and column 0 is read back with GetInt64 to match.
        /// </summary>
        public Task<List<NotaEntradaOutputDTO>> Buscar(long id)
        {
            try
            {
                List<NotaEntradaOutputDTO> dtos = new();

                // The connection lives only for this call. Leaving the using block, normally or
                // through an exception, closes it. That also happens after the return statement
                // inside the block has built its task.
                using (NpgsqlConnection conn = new(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // The column order of this SELECT fixes the ordinals used in the mapping
                    // below. Adding or moving a column means renumbering every GetXxx call that
                    // follows it.
                    using (NpgsqlCommand cmd = new(@"SELECT
                        n.id,
                        n.id_loja,
                        n.numeronota,
                        n.id_fornecedor,
                        n.dataentrada,
                        n.dataemissao,
                        n.valortotal 
                    FROM public.notaentrada n
                    WHERE n.id = @id", conn))
                    {
                        // AddWithValue infers the database type from the CLR value, so the long id
                        // is sent as bigint. The name "id" must match @id in the SQL text, because
                        // Npgsql binds parameters by name.
                        cmd.Parameters.AddWithValue("id", id);

                        using (NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            // GetInt32, GetDateTime and GetDecimal throw on SQL NULL. A null in
                            // any mapped column therefore aborts the whole call through the catch
                            // below instead of returning a partial list. A date column comes back
                            // as a DateTime at midnight of that day.
                            while (dr.Read())
                            {
                                dtos.Add(new()
                                {
                                    Id = dr.GetInt64(0),
                                    Id_Loja = dr.GetInt32(1),
                                    NumeroNota = dr.GetInt32(2),
                                    Id_Fornecedor = dr.GetInt32(3),
                                    DataEntrada = dr.GetDateTime(4),
                                    DataEmissao = dr.GetDateTime(5),
                                    ValorTotal = dr.GetDecimal(6)
                                });
                            }
                        }
                    }

                    // Task.FromResult wraps a list that is already complete. No asynchronous I/O
                    // takes place, and awaiting the returned task never yields.
                    return Task.FromResult(dtos);
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown as a plain Exception that carries only the original
                // message. A caller that catches NpgsqlException or InvalidCastException will not
                // see those types from this method and has to catch Exception. The same pattern is
                // used in every method except GetListAnalytics.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the items of one note in ascending item-id order, reading eleven columns per
        /// row. An unknown note id gives an empty list.
        /// </summary>
        public Task<List<NotaEntradaItemOutputDTO>> BuscarItem(long id_notaEntrada)
        {
            try
            {
                List<NotaEntradaItemOutputDTO> dtos = new();

                using (NpgsqlConnection conn = new(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // The WHERE clause tests the item's own foreign key, so the result is every
                    // item row that points at the given note.
                    using (NpgsqlCommand cmd = new(@"SELECT
                        i.id,
                        i.id_notaentrada,
                        i.id_produto,
                        i.quantidade,
                        i.qtdembalagem,
                        i.valor,
                        i.valortotal,
                        i.valortotalfinal,
                        i.custocomimposto,
                        i.custocomimpostoanterior,
                        i.id_tipoentrada
                    FROM public.notaentradaitem i
                    LEFT JOIN notaentrada n ON(i.id_notaentrada = n.id)
                    WHERE i.id_notaEntrada = @idNotaEntrada
                    ORDER BY i.id", conn))
                    {
                        // The parameter name must match @idNotaEntrada in the SQL text exactly, or
                        // the command fails when it executes.
                        cmd.Parameters.AddWithValue("idNotaEntrada", id_notaEntrada);

                        using (NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                // Quantidade and QtdEmbalagem are read as 32-bit integers, and the
                                // four money columns as decimal. A NULL in any of them, including
                                // custocomimposto or custocomimpostoanterior, throws and ends the
                                // call.
                                dtos.Add(new()
                                {
                                    Id = dr.GetInt64(0),
                                    Id_NotaEntrada = dr.GetInt32(1),
                                    Id_Produto = dr.GetInt32(2),
                                    Quantidade = dr.GetInt32(3),
                                    QtdEmbalagem = dr.GetInt32(4),
                                    Valor = dr.GetDecimal(5),
                                    ValorTotal = dr.GetDecimal(6),
                                    ValorTotalFinal = dr.GetDecimal(7),
                                    CustoComImposto = dr.GetDecimal(8),
                                    CustoComImpostoAnterior = dr.GetDecimal(9),
                                    Id_TipoEntrada = dr.GetInt32(10),
                                });
                            }
                        }
                    }

                    return Task.FromResult(dtos);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lists every note of one store whose id_situacaonotaentrada equals 1, ordered by note id.
        /// Notes with any other situation value are left out.
        /// </summary>
        public Task<List<NotaEntradaOutputDTO>> BuscarTodos(int id_loja)
        {
            try
            {
                List<NotaEntradaOutputDTO> dtos = new();

                using (NpgsqlConnection conn = new(AppConnection.ConnectionString))
                {
                    conn.Open();

                    using (NpgsqlCommand cmd = new(@"SELECT
                        n.id,
                        n.id_loja,
                        n.numeronota,
                        n.id_fornecedor,
                        n.dataentrada,
                        n.dataemissao,
                        n.valortotal 
                    FROM public.notaentrada n
                    WHERE n.id_loja = @id_loja AND n.id_situacaonotaentrada = 1
                    ORDER BY n.id", conn))
                    {
                        // id_loja is an int, so it is bound as integer and compared with
                        // n.id_loja.
                        cmd.Parameters.AddWithValue("id_loja", id_loja);

                        using (NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                dtos.Add(new()
                                {
                                    Id = dr.GetInt64(0),
                                    Id_Loja = dr.GetInt32(1),
                                    NumeroNota = dr.GetInt32(2),
                                    Id_Fornecedor = dr.GetInt32(3),
                                    DataEntrada = dr.GetDateTime(4),
                                    DataEmissao = dr.GetDateTime(5),
                                    ValorTotal = dr.GetDecimal(6)
                                });
                            }
                        }
                    }

                    return Task.FromResult(dtos);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the items of all situation-1 notes of a store in a single query. Rows are
        /// ordered by item id and are not grouped by note, so a caller that needs per-note lists
        /// can group them on Id_NotaEntrada.
        /// </summary>
        public Task<List<NotaEntradaItemOutputDTO>> BuscarTodosItens(int id_loja)
        {
            try
            {
                List<NotaEntradaItemOutputDTO> dtos = new();

                using (NpgsqlConnection conn = new(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // The WHERE clause tests columns of n. An item whose note is missing would get
                    // NULLs there and drop out, so in effect the LEFT JOIN keeps only items that
                    // have a matching note.
                    using (NpgsqlCommand cmd = new(@"SELECT
                        i.id,
                        i.id_notaentrada,
                        i.id_produto,
                        i.quantidade,
                        i.qtdembalagem,
                        i.valor,
                        i.valortotal,
                        i.valortotalfinal,
                        i.custocomimposto,
                        i.custocomimpostoanterior,
                        i.id_tipoentrada
                    FROM public.notaentradaitem i
                    LEFT JOIN notaentrada n ON(i.id_notaentrada = n.id)
                    WHERE n.id_loja = @id_loja AND n.id_situacaonotaentrada = 1
                    ORDER BY i.id", conn))
                    {
                        cmd.Parameters.AddWithValue("id_loja", id_loja);

                        using (NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                dtos.Add(new()
                                {
                                    Id = dr.GetInt64(0),
                                    Id_NotaEntrada = dr.GetInt32(1),
                                    Id_Produto = dr.GetInt32(2),
                                    Quantidade = dr.GetInt32(3),
                                    QtdEmbalagem = dr.GetInt32(4),
                                    Valor = dr.GetDecimal(5),
                                    ValorTotal = dr.GetDecimal(6),
                                    ValorTotalFinal = dr.GetDecimal(7),
                                    CustoComImposto = dr.GetDecimal(8),
                                    CustoComImpostoAnterior = dr.GetDecimal(9),
                                    Id_TipoEntrada = dr.GetInt32(10),
                                });
                            }
                        }
                    }

                    return Task.FromResult(dtos);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lists one store's notes entered between two dates, both inclusive. Each row carries the
        /// supplier name and the entry-type description and is sorted by store, then by entry date.
        /// </summary>
        public Task<List<DemonstrativoGerencialNotaEntradaOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<DemonstrativoGerencialNotaEntradaOutputDTO> dtos = new();

                using (NpgsqlConnection conn = new(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // The condition t.tipo = 'E' on the left-joined tipoentrada table drops notes
                    // with no entry type. Only the supplier join can still leave NULLs, and the
                    // mapping below handles those.
                    using (NpgsqlCommand cmd = new(@"SELECT
                        n.id,
                        n.id_loja,
                        n.id_fornecedor,
                        f.razaosocial,
                        n.id_tipoentrada,
                        t.descricao,
                        n.numeronota,
                        n.dataentrada,
                        n.valortotal
                    FROM notaentrada n
                    LEFT JOIN fornecedor f ON n.id_fornecedor = f.id
                    LEFT JOIN tipoentrada t ON n.id_tipoentrada = t.id
                    WHERE n.id_loja = @id_loja AND n.dataentrada BETWEEN @dataInicial AND @dataFinal AND t.tipo = 'E'::bpchar AND n.id_situacaonotaentrada = 1 
                    ORDER BY n.id_loja, n.dataentrada", conn))
                    {
                        cmd.Parameters.AddWithValue("id_loja", id_loja);
                        // Both bounds are cut to the day and sent as date, so BETWEEN covers whole
                        // days. For example, a dataFinal of 18:30 still includes every note of
                        // that final day.
                        cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                // A note without a supplier gets Id_Fornecedor 0 and the
                                // placeholder name instead of throwing on NULL. The remaining
                                // columns are read without null checks.
                                dtos.Add(new()
                                {
                                    Id = dr.GetInt32(0),
                                    Id_Loja = dr.GetInt32(1),
                                    Id_Fornecedor = dr.IsDBNull(2) ? 0 : dr.GetInt32(2),
                                    RazaoSocial = dr.IsDBNull(3) ? "NAO INFORMADO" : dr.GetString(3),
                                    Id_TipoEntrada = dr.GetInt32(4),
                                    Descricao = dr.GetString(5),
                                    NumeroNota = dr.GetInt32(6),
                                    DataEntrada = dr.GetDateTime(7),
                                    ValorTotal = dr.GetDecimal(8)
                                });
                            }
                        }
                    }

                    return Task.FromResult(dtos);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sums item final values per category at the requested level (1, 2 or 3) for one store on
        /// one day. Only items whose entry type appears in entradasaidatipoentrada are counted.
        /// </summary>
        public Task<List<MonitoramentoNotaEntradaOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data)
        {
            try
            {
                List<MonitoramentoNotaEntradaOutputDTO> dtos = new();

                using (NpgsqlConnection conn = new(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string query = string.Empty;

                    // Each level joins produto to mercadologico on one more category column and
                    // keeps only mercadologico rows of that same level. For example, a product
                    // with categories 4, 7 and 2 is summed at level 2 under the row whose first
                    // two columns are 4 and 7 and whose nivel is 2.
                    switch (nivel)
                    {
                        case 1:
                            {
                                // The constant 0 AS id fills the DTO's Id, and rows are told apart
                                // by store, category and date. The WHERE conditions on
                                // mercadologico and notaentradaitem reject the NULLs a missed LEFT
                                // JOIN would produce, so only fully matched rows reach the SUM.
                                query = @"SELECT
                                    0 AS id,
                                    notaentrada.id_loja,
                                    mercadologico.id AS id_mercadologico,
                                    mercadologico.nivel,
                                    notaentrada.dataentrada AS data,
                                    SUM(notaentradaitem.valortotalfinal) AS valorcompra
                                FROM notaentrada
                                LEFT JOIN notaentradaitem ON notaentradaitem.id_notaentrada = notaentrada.id
                                LEFT JOIN produto ON produto.id = notaentradaitem.id_produto
                                LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1   
                                WHERE notaentrada.id_loja = @id_loja AND notaentrada.dataentrada = @data AND notaentrada.id_situacaonotaentrada = 1 AND mercadologico.nivel = 1 AND(notaentradaitem.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))
                                GROUP BY notaentrada.id_loja, mercadologico.id, notaentrada.dataentrada
                                ORDER BY notaentrada.id_loja, mercadologico.id, notaentrada.dataentrada";
                            }
                            break;

                        // Works like level 1 but matches the first two category columns, so each
                        // product counts under its level-2 category.
                        case 2:
                            {
                                query = @"SELECT
                                    0 AS id,
                                    notaentrada.id_loja,
                                    mercadologico.id AS id_mercadologico,
                                    mercadologico.nivel,
                                    notaentrada.dataentrada AS data,
                                    SUM(notaentradaitem.valortotalfinal) AS valorcompra
                                FROM notaentrada
                                LEFT JOIN notaentradaitem ON notaentradaitem.id_notaentrada = notaentrada.id
                                LEFT JOIN produto ON produto.id = notaentradaitem.id_produto 
                                LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2
                                WHERE notaentrada.id_loja = @id_loja AND notaentrada.dataentrada = @data AND notaentrada.id_situacaonotaentrada = 1 AND mercadologico.nivel = 2 AND(notaentradaitem.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))
                                GROUP BY notaentrada.id_loja, mercadologico.id, notaentrada.dataentrada
                                ORDER BY notaentrada.id_loja, mercadologico.id, notaentrada.dataentrada";
                            }
                            break;

                        // Matches the first three category columns and keeps only level-3
                        // mercadologico rows.
                        case 3:
                            {
                                query = @"SELECT
                                    0 AS id,
                                    notaentrada.id_loja,
                                    mercadologico.id AS id_mercadologico,
                                    mercadologico.nivel,
                                    notaentrada.dataentrada AS data,
                                    SUM(notaentradaitem.valortotalfinal) AS valorcompra
                                FROM notaentrada
                                LEFT JOIN notaentradaitem ON notaentradaitem.id_notaentrada = notaentrada.id
                                LEFT JOIN produto ON produto.id = notaentradaitem.id_produto
                                LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3
                                WHERE notaentrada.id_loja = @id_loja AND notaentrada.dataentrada = @data AND notaentrada.id_situacaonotaentrada = 1 AND mercadologico.nivel = 3 AND(notaentradaitem.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))
                                GROUP BY notaentrada.id_loja, mercadologico.id, notaentrada.dataentrada
                                ORDER BY notaentrada.id_loja, mercadologico.id, notaentrada.dataentrada";
                            }
                            break;
                    }

                    using (NpgsqlCommand cmd = new(query, conn))
                    {
                        cmd.Parameters.AddWithValue("id_loja", id_loja);
                        // The date is cut to the day and compared with = against dataentrada, so
                        // exactly one day is summed and every returned row carries that same Data.
                        cmd.Parameters.AddWithValue("data", NpgsqlDbType.Date, data.Date);

                        using (NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                dtos.Add(new()
                                {
                                    Id = dr.GetInt32(0),
                                    Id_Loja = dr.GetInt32(1),
                                    Id_Mercadologico = dr.GetInt32(2),
                                    Nivel = dr.GetInt32(3),
                                    Data = dr.GetDateTime(4),
                                    ValorCompra = dr.GetDecimal(5),
                                });
                            }
                        }
                    }

                    return Task.FromResult(dtos);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns monthly purchase totals for one store over a date range, limited to the given
        /// category ids at the given level. It produces one row per category for each calendar
        /// month that has matching items.
        /// </summary>
        public Task<List<MonitoramentoOrcamentoCompraOutputDTO>> BuscarPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal)
        {
            try
            {
                List<MonitoramentoOrcamentoCompraOutputDTO> dtos = new();

                using (NpgsqlConnection conn = new(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string query = string.Empty;

                    // The category join per level matches the daily monitoring query. The
                    // differences are the month grouping and the ANY filter on the requested
                    // category ids.
                    switch (nivel)
                    {
                        case 1:
                            {
                                // date_trunc('month', ...) maps every entry date to the first
                                // instant of its month. A range covering parts of three months can
                                // therefore yield up to three rows per category. ORDER BY lists
                                // only store and category, so the query does not fix the order of
                                // months within a category.
                                query = @"SELECT
                                    0 AS id,
                                    notaentrada.id_loja,
                                    mercadologico.id AS id_mercadologico,
                                    mercadologico.nivel,
                                    date_trunc('month', notaentrada.dataentrada) AS dataentrada,
                                    SUM(notaentradaitem.valortotalfinal) AS valorcompra
                                FROM notaentrada
                                LEFT JOIN notaentradaitem ON notaentradaitem.id_notaentrada = notaentrada.id
                                LEFT JOIN produto ON produto.id = notaentradaitem.id_produto
                                LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1  
                                WHERE id_loja = @id_loja AND dataentrada BETWEEN @dataMediaInicial AND @dataMediaFinal AND notaentrada.id_situacaonotaentrada = 1 AND mercadologico.id = ANY(@mercadologicosId) AND mercadologico.nivel = 1 AND(notaentradaitem.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))
                                GROUP BY notaentrada.id_loja, mercadologico.id, date_trunc('month', notaentrada.dataentrada)
                                ORDER BY notaentrada.id_loja, mercadologico.id";
                            }
                            break;

                        case 2:
                            {
                                query = @"SELECT
                                    0 AS id,
                                    notaentrada.id_loja,
                                    mercadologico.id AS id_mercadologico,
                                    mercadologico.nivel,
                                    date_trunc('month', notaentrada.dataentrada) AS dataentrada,
                                    SUM(notaentradaitem.valortotalfinal) AS valorcompra
                                FROM notaentrada
                                LEFT JOIN notaentradaitem ON notaentradaitem.id_notaentrada = notaentrada.id
                                LEFT JOIN produto ON produto.id = notaentradaitem.id_produto
                                LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2
                                WHERE id_loja = @id_loja AND dataentrada BETWEEN @dataMediaInicial AND @dataMediaFinal AND notaentrada.id_situacaonotaentrada = 1 AND mercadologico.id = ANY(@mercadologicosId) AND mercadologico.nivel = 2 AND(notaentradaitem.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))
                                GROUP BY notaentrada.id_loja, mercadologico.id, date_trunc('month', notaentrada.dataentrada)
                                ORDER BY notaentrada.id_loja, mercadologico.id";
                            }
                            break;

                        case 3:
                            {
                                query = @"SELECT
                                    0 AS id,
                                    notaentrada.id_loja,
                                    mercadologico.id AS id_mercadologico,
                                    mercadologico.nivel,
                                    date_trunc('month', notaentrada.dataentrada) AS dataentrada,
                                    SUM(notaentradaitem.valortotalfinal) AS valorcompra
                                FROM notaentrada
                                LEFT JOIN notaentradaitem ON notaentradaitem.id_notaentrada = notaentrada.id
                                LEFT JOIN produto ON produto.id = notaentradaitem.id_produto
                                LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3
                                WHERE id_loja = @id_loja AND dataentrada BETWEEN @dataMediaInicial AND @dataMediaFinal AND notaentrada.id_situacaonotaentrada = 1 AND mercadologico.id = ANY(@mercadologicosId) AND mercadologico.nivel = 3 AND(notaentradaitem.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))
                                GROUP BY notaentrada.id_loja, mercadologico.id, date_trunc('month', notaentrada.dataentrada)
                                ORDER BY notaentrada.id_loja, mercadologico.id";
                            }
                            break;
                    }

                    using (NpgsqlCommand cmd = new(query, conn))
                    {
                        cmd.Parameters.AddWithValue("id_loja", id_loja);
                        // Both bounds are cut to the day, so the range includes the whole of its
                        // first and last day.
                        cmd.Parameters.AddWithValue("dataMediaInicial", NpgsqlDbType.Date, dataMediaInicial.Date);
                        cmd.Parameters.AddWithValue("dataMediaFinal", NpgsqlDbType.Date, dataMediaFinal.Date);
                        // The list becomes an int array, bound as an integer array for ANY. An
                        // empty list matches no category and gives an empty result.
                        cmd.Parameters.AddWithValue("mercadologicosId", mercadologicosId.ToArray());

                        using (NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                // DataEntrada receives the month start produced by date_trunc, not
                                // the entry date of any single note.
                                dtos.Add(new()
                                {
                                    Id = dr.GetInt32(0),
                                    Id_Loja = dr.GetInt32(1),
                                    Id_Mercadologico = dr.GetInt32(2),
                                    Nivel = dr.GetInt32(3),
                                    DataEntrada = dr.GetDateTime(4),
                                    ValorCompra = dr.GetDecimal(5),
                                });
                            }
                        }
                    }

                    return Task.FromResult(dtos);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Ranks products by purchased value across a set of stores and a date range and returns
        /// the top entries with summed quantity and value. An optional category path can narrow the
        /// products considered.
        /// </summary>
        public Task<Collection<ListaProdutoDTO>> BuscarListaProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0)
        {
            try
            {
                Collection<ListaProdutoDTO> dtos = new();

                using (NpgsqlConnection conn = new(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // The INNER JOINs keep only items that have both a note and a product, and the
                    // subquery restricts them to entry types listed in entradasaidatipoentrada.
                    // The text ends at the WHERE clause so that the level filter, GROUP BY, ORDER
                    // BY and LIMIT can be appended after it.
                    string query = @"SELECT
                        i.id_produto,
                        p.descricaocompleta,
                        COALESCE(SUM(i.quantidade), 0) AS quantidade,
                        COALESCE(SUM(i.valortotalfinal), 0) AS valortotal
                    FROM public.notaentrada n 
                    INNER JOIN public.notaentradaitem i on i.id_notaentrada = n.id
                    INNER JOIN public.produto p on p.id = i.id_produto 
                    WHERE n.id_loja = ANY(@lojasId) AND n.dataentrada BETWEEN @dataInicial AND @dataFinal AND n.id_situacaonotaentrada = 1 AND(i.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))";

                    string filterByLevel = string.Empty;

                    // nivel sets how many category columns must match, with each level adding the
                    // next one; nivel 3 requires mercadologico1, 2 and 3 to equal the given
                    // values. Any other value, including the default 0, appends nothing and keeps
                    // every category. If a required value is null, the comparison with NULL is
                    // never true and no rows come back.
                    switch (nivel)
                    {
                        case 1:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1";
                            }
                            break;

                        case 2:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                            }
                            break;

                        case 3:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                            }
                            break;

                        case 4:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                            }
                            break;

                        case 5:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                            }
                            break;
                    }

                    // Only fixed fragments are concatenated here. Stores, dates, category values
                    // and the row limit all travel as parameters. Sorting by valortotal DESC
                    // before LIMIT is what makes the result the highest-valued products.
                    using (NpgsqlCommand cmd = new($"{query} {filterByLevel} GROUP BY i.id_produto, p.descricaocompleta ORDER BY valortotal DESC LIMIT @top", conn))
                    {
                        // All five category parameters are bound whatever nivel is, so every
                        // placeholder the chosen filter uses is always present.
                        AddFiltroParameters(cmd, lojasId, dataInicial, dataFinal, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);
                        // top defaults to 0, and LIMIT 0 returns no rows. Callers get an empty
                        // collection unless they pass a positive count; for example, top 10
                        // returns at most ten products.
                        cmd.Parameters.AddWithValue("top", top);

                        using (NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                // In PostgreSQL, SUM over the integer quantidade column yields
                                // bigint, which is why it is read with GetInt64. Each group holds
                                // at least one item row, so the COALESCEd sums are never NULL
                                // here.
                                dtos.Add(new()
                                {
                                    ProdutoId = dr.GetInt32(0),
                                    Descricao = dr.GetString(1),
                                    Quantidade = dr.GetInt64(2),
                                    Valor = dr.GetDecimal(3),
                                });
                            }
                        }
                    }

                    return Task.FromResult(dtos);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Ranks suppliers by purchased value and returns the top entries. It uses the same store,
        /// date, entry-type and category filters as the product ranking.
        /// </summary>
        public Task<Collection<ListaCompraFornecedorDTO>> BuscarListaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0)
        {
            try
            {
                Collection<ListaCompraFornecedorDTO> dtos = new();

                using (NpgsqlConnection conn = new(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // The fornecedor join is INNER, so notes without a supplier are left out here.
                    // The demonstrativo query instead keeps them under a placeholder name. produto
                    // is joined so that the category filter can test the p columns.
                    string query = @"SELECT
                        n.id_fornecedor,
                        f.razaosocial,
                        COALESCE(SUM(i.valortotalfinal), 0) AS valortotal
                    FROM public.notaentrada n 
                    INNER JOIN public.notaentradaitem i on i.id_notaentrada = n.id
                    INNER JOIN public.produto p on p.id = i.id_produto  
                    INNER JOIN public.fornecedor f on f.id = n.id_fornecedor  
                    WHERE n.id_loja = ANY(@lojasId) AND n.dataentrada BETWEEN @dataInicial AND @dataFinal AND n.id_situacaonotaentrada = 1 AND(i.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))";

                    string filterByLevel = string.Empty;

                    switch (nivel)
                    {
                        case 1:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1";
                            }
                            break;

                        case 2:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                            }
                            break;

                        case 3:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                            }
                            break;

                        case 4:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                            }
                            break;

                        case 5:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                            }
                            break;
                    }

                    // Grouping on supplier id and name gives one row per supplier. LIMIT @top
                    // keeps the largest values and returns nothing with the default top of 0.
                    using (NpgsqlCommand cmd = new($"{query} {filterByLevel} GROUP BY n.id_fornecedor, f.razaosocial ORDER BY valortotal DESC LIMIT @top", conn))
                    {
                        AddFiltroParameters(cmd, lojasId, dataInicial, dataFinal, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);
                        cmd.Parameters.AddWithValue("top", top);

                        using (NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                dtos.Add(new()
                                {
                                    FornecedorId = dr.GetInt32(0),
                                    RazaoSocial = dr.GetString(1),
                                    Valor = dr.GetDecimal(2),
                                });
                            }
                        }
                    }

                    return Task.FromResult(dtos);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns a single total for the given stores, period and category: the summed item final
        /// value and the summed cost with tax. Each sum is 0 when nothing matches.
        /// </summary>
        public Task<NotaEntradaCustoDTO> BuscarCompraTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                NotaEntradaCustoDTO dto = new();

                using (NpgsqlConnection conn = new(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // Cost with tax is stored per unit, so it is multiplied by quantity for each
                    // item before summing. For example, an item of 4 units at 2.50 adds 10.00 to
                    // custocomimposto, while its valortotalfinal is added unchanged to
                    // valorcompra.
                    string query = @"SELECT
                        COALESCE(SUM(i.valortotalfinal), 0) AS valorcompra,
                        COALESCE(SUM(i.custocomimposto * i.quantidade), 0) AS custocomimposto
                    FROM public.notaentrada n 
                    INNER JOIN public.notaentradaitem i on i.id_notaentrada = n.id
                    INNER JOIN public.produto p on p.id = i.id_produto 
                    WHERE n.id_loja = ANY(@lojasId) AND n.dataentrada BETWEEN @dataInicial AND @dataFinal AND n.id_situacaonotaentrada = 1 AND (i.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))";
                    
                    string filterByLevel = string.Empty;

                    switch (nivel)
                    {
                        case 1:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1";
                            }
                            break;

                        case 2:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                            }
                            break;

                        case 3:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                            }
                            break;

                        case 4:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                            }
                            break;

                        case 5:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                            }
                            break;
                    }

                    // No GROUP BY is appended, so this aggregate query always yields exactly one
                    // row, even when no item matches. COALESCE turns the empty sums into 0.
                    using (NpgsqlCommand cmd = new($"{query} {filterByLevel}", conn))
                    {
                        AddFiltroParameters(cmd, lojasId, dataInicial, dataFinal, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);

                        using (NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            // The loop runs once, for that single row, and sets the two fields of
                            // the fresh DTO. The DTO's other fields keep their defaults.
                            while (dr.Read())
                            {
                                dto.ValorEntrada = dr.GetDecimal(0);
                                dto.CustoComImposto = dr.GetDecimal(1);
                            }
                        }
                    }

                    return Task.FromResult(dto);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Breaks the same two totals down per store. It returns one DTO for each store that has at
        /// least one matching item, so stores without matching items are absent rather than listed
        /// with 0.
        /// </summary>
        public Task<Collection<NotaEntradaCustoDTO>> BuscarEntradaLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<NotaEntradaCustoDTO> dtos = new();

                using (NpgsqlConnection conn = new(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string query = @"SELECT
                        n.id_loja,
                        COALESCE(SUM(i.valortotalfinal), 0) AS valorentrada,
                        COALESCE(SUM(i.custocomimposto * i.quantidade), 0) AS custocomimposto
                    FROM public.notaentrada n 
                    INNER JOIN public.notaentradaitem i on i.id_notaentrada = n.id
                    INNER JOIN public.produto p on p.id = i.id_produto
                    WHERE n.id_loja = ANY(@lojasId) AND n.dataentrada BETWEEN @dataInicial AND @dataFinal AND n.id_situacaonotaentrada = 1 AND (i.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))";
                    
                        string filterByLevel = string.Empty;

                        switch (nivel)
                        {
                            case 1:
                                {
                                    filterByLevel = "AND p.mercadologico1 = @mercadologico1";
                                }
                                break;

                            case 2:
                                {
                                    filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                                }
                                break;

                            case 3:
                                {
                                    filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                                }
                                break;

                            case 4:
                                {
                                    filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                                }
                                break;

                            case 5:
                                {
                                    filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                                }
                                break;
                        }

                    // GROUP BY must follow the complete WHERE clause in SQL, so it is appended
                    // after the category filter.
                    using (NpgsqlCommand cmd = new($"{query} {filterByLevel} GROUP BY n.id_loja", conn))
                    {
                        AddFiltroParameters(cmd, lojasId, dataInicial, dataFinal, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);

                        using (NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                // Id_Loja comes from column 0, and the two sums follow in SELECT
                                // order.
                                dtos.Add(new NotaEntradaCustoDTO()
                                {
                                    Id_Loja = dr.GetInt32(0),
                                    ValorEntrada = dr.GetDecimal(1),
                                    CustoComImposto = dr.GetDecimal(2)
                                });
                            }
                        }
                    }

                    return Task.FromResult(dtos);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Totals the entered value per supplier for the given stores, period and category, with no
        /// ranking or limit. Each supplier with at least one matching item appears exactly once.
        /// </summary>
        public Task<Collection<DashboardFornecedorItemDTO>> BuscarEntradaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<DashboardFornecedorItemDTO> dtos = new();

                using (NpgsqlConnection conn = new(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string query = @"SELECT
                        n.id_fornecedor,
                        f.razaosocial,
                        COALESCE(SUM(i.valortotalfinal), 0) AS valorentrada,
                        COALESCE(SUM(i.custocomimposto * i.quantidade), 0) AS custocomimposto
                    FROM public.notaentrada n 
                    INNER JOIN public.notaentradaitem i on i.id_notaentrada = n.id
                    INNER JOIN public.produto p on p.id = i.id_produto  
                    INNER JOIN public.fornecedor f on f.id = n.id_fornecedor  
                    WHERE n.id_loja = ANY(@lojasId) AND n.dataentrada BETWEEN @dataInicial AND @dataFinal AND n.id_situacaonotaentrada = 1 AND (i.id_tipoentrada IN(SELECT id_tipoentrada FROM entradasaidatipoentrada))";
                    
                    string filterByLevel = string.Empty;

                    switch (nivel)
                    {
                        case 1:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1";
                            }
                            break;

                        case 2:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                            }
                            break;

                        case 3:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                            }
                            break;

                        case 4:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                            }
                            break;

                        case 5:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                            }
                            break;
                    }

                    // As in the ranking query, the INNER join to fornecedor leaves out notes that
                    // have no supplier.
                    using (NpgsqlCommand cmd = new($"{query} {filterByLevel} GROUP BY n.id_fornecedor, f.razaosocial", conn))
                    {
                        AddFiltroParameters(cmd, lojasId, dataInicial, dataFinal, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);

                        using (NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                // Only supplier id, name and entered value are set; the DTO's
                                // other fields keep their defaults.
                                dtos.Add(new DashboardFornecedorItemDTO()
                                {
                                    FornecedorId = dr.GetInt32(0),
                                    RazaoSocial = dr.GetString(1),
                                    ValorEntrada = dr.GetDecimal(2)
                                });
                            }
                        }
                    }

                    return Task.FromResult(dtos);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Totals entered value and cost with tax per product for the given stores, period and
        /// category. The result is unranked, with one DTO per product.
        /// </summary>
        public Task<Collection<NotaEntradaCustoDTO>> BuscarEntradaProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<NotaEntradaCustoDTO> dtos = new();

                using (NpgsqlConnection conn = new(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string query = @"SELECT
                        i.id_produto,
                        p.descricaocompleta,
                        COALESCE(SUM(i.valortotalfinal), 0) AS valorentrada,
                        COALESCE(SUM(i.custocomimposto * i.quantidade), 0) AS custocomimposto
                    FROM public.notaentrada n 
                    INNER JOIN public.notaentradaitem i on i.id_notaentrada = n.id
                    INNER JOIN public.produto p on p.id = i.id_produto
                    WHERE n.id_loja = ANY(@lojasId) AND n.dataentrada BETWEEN @dataInicial AND @dataFinal AND n.id_situacaonotaentrada = 1 AND (i.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))";
                    
                    string filterByLevel = string.Empty;

                    switch (nivel)
                    {
                        case 1:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1";
                            }
                            break;

                        case 2:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                            }
                            break;

                        case 3:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                            }
                            break;

                        case 4:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                            }
                            break;

                        case 5:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                            }
                            break;
                    }

                    using (NpgsqlCommand cmd = new($"{query} {filterByLevel} GROUP BY i.id_produto, p.descricaocompleta", conn))
                    {
                        AddFiltroParameters(cmd, lojasId, dataInicial, dataFinal, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);

                        using (NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                // Ordinals follow the SELECT list. The description sits at column
                                // 1, so the two sums are columns 2 and 3, and the description is
                                // not copied into the DTO.
                                dtos.Add(new NotaEntradaCustoDTO()
                                {
                                    Id_Produto = dr.GetInt32(0),
                                    ValorEntrada = dr.GetDecimal(2),
                                    CustoComImposto = dr.GetDecimal(3)
                                });
                            }
                        }
                    }

                    return Task.FromResult(dtos);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Computes the average number of days between a purchase order's date and the entry date
        /// of the notes linked to it. Only orders of the given stores placed within the period are
        /// considered, and only notes with situation 1 count.
        /// </summary>
        public Task<int> BuscarLeadTime(List<int> lojasId, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                int leadTime = 0;

                using (NpgsqlConnection conn = new(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // With both columns of type date, subtraction gives whole days. AVG turns
                    // those into numeric, and ROUND(..., 0) rounds halves away from zero, so links
                    // of 3 and 6 days average 4.5 and give 5. With no matching link AVG is NULL,
                    // and the outer COALESCE returns 0.
                    using (NpgsqlCommand cmd = new(@"SELECT COALESCE(ROUND(AVG(n.dataentrada - p.datacompra), 0), 0) AS leadTime
                    FROM notaentradapedido e
                    INNER JOIN public.pedido p ON p.id = e.id_pedido
                    INNER JOIN public.notaentrada n ON n.id = e.id_notaentrada
                    WHERE p.id_loja = ANY(@lojasId) AND p.datacompra BETWEEN @dataInicial AND @dataFinal AND n.id_situacaonotaentrada = 1", conn))
                    {
                        // The store filter applies to the order's store, and the period applies to
                        // the order's purchase date rather than the note's entry date. A note
                        // entered after dataFinal still counts if its order was placed within the
                        // range.
                        cmd.Parameters.AddWithValue("lojasId", lojasId.ToArray());
                        cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            // The aggregate query yields exactly one row, and its value replaces
                            // the initial 0.
                            while (dr.Read())
                            {
                                leadTime = dr.GetInt32(0);
                            }
                        }
                    }

                    return Task.FromResult(leadTime);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sums, per supplier, the final value of items whose CFOP is flagged bonificado in the
        /// cfop table. The usual store, period and category filters apply.
        /// </summary>
        public Task<Collection<DashboardFornecedorItemDTO>> BuscarBonificacaoFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<DashboardFornecedorItemDTO> dtos = new();

                using (NpgsqlConnection conn = new(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // This query uses the cfop join in place of the entradasaidatipoentrada
                    // filter. An item counts only when a cfop row with its code has bonificado
                    // true, and it counts once for each such row.
                    string query = @"SELECT
                        n.id_fornecedor,
                        f.razaosocial,
                        COALESCE(SUM(i.valortotalfinal), 0) AS valorbonificacao
                    FROM public.notaentrada n 
                    INNER JOIN public.notaentradaitem i on i.id_notaentrada = n.id
                    INNER JOIN public.produto p on p.id = i.id_produto  
                    INNER JOIN public.fornecedor f on f.id = n.id_fornecedor 
                    INNER JOIN cfop ON cfop.cfop = i.cfop AND cfop.bonificado = true  
                    WHERE n.id_loja = ANY(@lojasId) AND n.dataentrada BETWEEN @dataInicial AND @dataFinal AND n.id_situacaonotaentrada = 1";
                    
                    string filterByLevel = string.Empty;

                    switch (nivel)
                    {
                        case 1:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1";
                            }
                            break;

                        case 2:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                            }
                            break;

                        case 3:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                            }
                            break;

                        case 4:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                            }
                            break;

                        case 5:
                            {
                                filterByLevel = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                            }
                            break;
                    }

                    using (NpgsqlCommand cmd = new($"{query} {filterByLevel} GROUP BY n.id_fornecedor, f.razaosocial", conn))
                    {
                        AddFiltroParameters(cmd, lojasId, dataInicial, dataFinal, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);

                        using (NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                // The sum goes into ValorBonificacao, and ValorEntrada keeps its
                                // default value in these DTOs.
                                dtos.Add(new DashboardFornecedorItemDTO()
                                {
                                    FornecedorId = dr.GetInt32(0),
                                    RazaoSocial = dr.GetString(1),
                                    ValorBonificacao = dr.GetDecimal(2)
                                });
                            }
                        }
                    }

                    return Task.FromResult(dtos);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Binds the parameters shared by the dashboard queries: store ids as an integer array for
        /// ANY, both dates cut to the day and sent as date, and the five category values. The names
        /// must match the placeholders in the base queries and in every filterByLevel fragment.
        /// </summary>
        private static void AddFiltroParameters(NpgsqlCommand cmd, List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1, int? mercadologico2, int? mercadologico3, int? mercadologico4, int? mercadologico5)
        {
            // A null lojasId makes ToArray throw, and the calling method's catch reports that as a
            // plain Exception. An empty list binds an empty array, for which ANY is never true.
            // The list queries then return nothing, and BuscarCompraTotalPor returns zero totals.
            cmd.Parameters.AddWithValue("lojasId", lojasId.ToArray());
            cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);
            // The cast to object lets ?? combine an int? with DBNull.Value, so a null category
            // becomes SQL NULL. Giving NpgsqlDbType.Integer explicitly types the parameter even
            // when its value is DBNull.
            cmd.Parameters.AddWithValue("mercadologico1", NpgsqlDbType.Integer, (object)mercadologico1 ?? DBNull.Value);
            cmd.Parameters.AddWithValue("mercadologico2", NpgsqlDbType.Integer, (object)mercadologico2 ?? DBNull.Value);
            cmd.Parameters.AddWithValue("mercadologico3", NpgsqlDbType.Integer, (object)mercadologico3 ?? DBNull.Value);
            cmd.Parameters.AddWithValue("mercadologico4", NpgsqlDbType.Integer, (object)mercadologico4 ?? DBNull.Value);
            cmd.Parameters.AddWithValue("mercadologico5", NpgsqlDbType.Integer, (object)mercadologico5 ?? DBNull.Value);
        }

        /// <summary>
        /// Goods in per store, product and entry type (RelatorioConta) in the period, with the
        /// product's stock value at cost on the first and last day, for AnalyticsAppService.GetReports.
        /// </summary>
        public Task<List<NotaEntradaCustoDTO>> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter)
        {
            // This method has no try/catch, unlike the others in this class, so Npgsql and cast
            // exceptions reach the caller with their own types.
            var lista = new List<NotaEntradaCustoDTO>();
            // The using declarations dispose the reader, the command and the connection, in that
            // order, when the method returns.
            using var conn = new NpgsqlConnection(AppConnection.ConnectionString);
            conn.Open();
            // Each row is one combination of store, product, category-1 value and entry-type
            // description, so one product under two entry types gives two rows. The correlated
            // subqueries can use n.id_loja and i.id_produto because both are GROUP BY columns.
            // Each subquery sums stock times unit cost on exactly one day (10 units at 3.00 give
            // 30.00) and yields 0 when no stock row exists. These stock values repeat on every
            // entry-type row of the same store and product.
            using var cmd = new NpgsqlCommand(
                @"SELECT n.id_loja, l.descricao, i.id_produto, COALESCE(p.mercadologico1, 0), COALESCE(t.descricao, ''), COALESCE(SUM(i.valortotalfinal), 0), COALESCE(SUM(i.custocomimposto * i.quantidade), 0),
                    COALESCE((SELECT SUM(e.estoque * e.custocomimposto) FROM public.estoque e WHERE e.id_loja = n.id_loja AND e.id_produto = i.id_produto AND e.data = @dataInicial), 0),
                    COALESCE((SELECT SUM(e.estoque * e.custocomimposto) FROM public.estoque e WHERE e.id_loja = n.id_loja AND e.id_produto = i.id_produto AND e.data = @dataFinal), 0)
                FROM public.notaentrada n INNER JOIN public.notaentradaitem i ON i.id_notaentrada = n.id INNER JOIN public.loja l ON l.id = n.id_loja
                INNER JOIN public.produto p ON p.id = i.id_produto LEFT JOIN public.tipoentrada t ON t.id = i.id_tipoentrada
                WHERE n.id_loja = ANY(@lojasId) AND n.dataentrada BETWEEN @dataInicial AND @dataFinal AND n.id_situacaonotaentrada = 1 AND i.id_tipoentrada IN (SELECT id_tipoentrada FROM public.entradasaidatipoentrada)
                GROUP BY n.id_loja, l.descricao, i.id_produto, p.mercadologico1, t.descricao", conn);
            // A null LojasId becomes an empty array, which matches no store, so the result is an
            // empty list rather than an exception.
            cmd.Parameters.AddWithValue("lojasId", (filter.LojasId ?? []).ToArray());
            // The same two date parameters serve both the BETWEEN range and the stock subqueries,
            // so the stock snapshots are taken on the first and last day of the range.
            cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, filter.DataInicial.Date);
            cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, filter.DataFinal.Date);
            using var dr = cmd.ExecuteReader();
            // COALESCE in the SQL guarantees non-null values for the category and entry-type
            // columns, so they are read without checks. Column 2 fills both Id_Produto and
            // ProdutoId. Column 1 is the store's descricao, stored in LojaApelido, and column 4 is
            // the entry-type description, stored in RelatorioConta.
            while (dr.Read())
                lista.Add(new NotaEntradaCustoDTO { Id_Loja = dr.GetInt32(0), LojaApelido = dr.GetString(1), Id_Produto = dr.GetInt32(2), ProdutoId = dr.GetInt32(2), MercadologicoId = dr.GetInt32(3), RelatorioConta = dr.GetString(4), ValorEntrada = dr.GetDecimal(5), CustoComImposto = dr.GetDecimal(6), ValorEstoqueInicial = dr.GetDecimal(7), ValorEstoqueFinal = dr.GetDecimal(8) });
            // The list is complete before it is wrapped, so the returned task has already
            // finished.
            return Task.FromResult(lista);
        }
    }
}

/*
 * Reads incoming invoice notes (notaentrada) and their items from PostgreSQL through Npgsql and
 * maps the rows into output DTOs. The results range from raw note and item rows to totals grouped
 * by category level, product, supplier, store and month, plus an average lead time. Every method
 * opens its own connection from AppConnection.ConnectionString, builds its SQL text by
 * interpolating its arguments, reads the rows synchronously and returns the finished result
 * through Task.FromResult. Nothing is shared between calls, so no call order is required. Failures
 * reach the caller as a new Exception that carries only the original message.
 */
using Pelrifen.Domain.Dtos.Analytics;
using Pelrifen.Sync.Master.DTOs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Npgsql;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.DTOs.Analytics;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// Declares no fields of its own. Each method is self-contained: it creates, uses and disposes
    /// its own connection, command and reader, so methods can be called in any order.
    /// </summary>
    public class NotaEntradaRepository : RepositoryBase, INotaEntradaRepository
    {
        /// <summary>
        /// Loads one note header by id with no situation filter, so the note is returned whatever
        /// its situation. The list is empty when no row has that id. Columns are read by position,
        /// so the SELECT order and the Get calls below must change together.
        /// </summary>
        public Task<List<NotaEntradaOutputDTO>> Buscar(long id)
        {
            try
            {
                // The list is filled completely before any Task exists; callers receive data only
                // after the whole read has finished.
                List<NotaEntradaOutputDTO> list = [];
                using NpgsqlConnection conn = new(AppConnection.ConnectionString);
                // The connection opens here, and the using declarations close the connection,
                // command and reader when the method returns or throws, including on the rethrow
                // path.
                conn.Open();
                using NpgsqlCommand cmd = new($"SELECT n.id, n.id_loja, n.numeronota, n.id_fornecedor, n.dataentrada, n.dataemissao, n.valortotal " +
                                              $" FROM public.notaentrada n " +
                                              $" WHERE n.id = {id}", conn);
                using NpgsqlDataReader reader = cmd.ExecuteReader();
                // Each row becomes one DTO. None of these getters checks for NULL, so a NULL in
                // any of the seven columns makes the getter throw, and the catch below turns that
                // into a plain Exception.
                while (reader.Read())
                {
                    list.Add(new NotaEntradaOutputDTO
                    {
                        Id = reader.GetInt64(0),
                        Id_Loja = reader.GetInt32(1),
                        NumeroNota = reader.GetInt32(2),
                        Id_Fornecedor = reader.GetInt32(3),
                        DataEntrada = reader.GetDateTime(4),
                        DataEmissao = reader.GetDateTime(5),
                        ValorTotal = reader.GetDecimal(6),
                    });
                }
                // Task.FromResult wraps a list that is already computed. Awaiting the task
                // completes at once, because all database work ran synchronously on the calling
                // thread.
                return Task.FromResult(list);
            }
            catch (Exception ex)
            {
                // Rethrows as a base Exception built from the message text alone. The original
                // exception is not attached as the inner exception, so callers cannot catch
                // Npgsql-specific exception types. Every method in this class handles errors the
                // same way.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the items of one note, filtered on the item's own note reference and sorted by
        /// item id. The list is empty for a note without items and for an unknown note id. There is
        /// no situation filter, matching Buscar.
        /// </summary>
        public Task<List<NotaEntradaItemOutputDTO>> BuscarItem(long id_notaEntrada)
        {
            try
            {
                List<NotaEntradaItemOutputDTO> list = [];
                using NpgsqlConnection conn = new(AppConnection.ConnectionString);
                conn.Open();
                using NpgsqlCommand cmd = new($"SELECT i.id, i.id_notaentrada, i.id_produto, i.quantidade, i.qtdembalagem, i.valor, i.valortotal, i.valortotalfinal," +
                                              $" i.custocomimposto, i.custocomimpostoanterior, i.id_tipoentrada FROM public.notaentradaitem i" +
                                              $" LEFT JOIN notaentrada n ON i.id_notaentrada = n.id" +
                                              $" WHERE i.id_notaEntrada = {id_notaEntrada} ORDER BY i.id", conn);
                using NpgsqlDataReader reader = cmd.ExecuteReader();
                // Maps eleven positional columns. Quantities and ids other than the item id are
                // read as 32-bit ints, and the monetary and cost columns as decimals. Any NULL
                // among them throws.
                while (reader.Read())
                {
                    list.Add(new NotaEntradaItemOutputDTO
                    {
                        Id = reader.GetInt64(0),
                        Id_NotaEntrada = reader.GetInt32(1),
                        Id_Produto = reader.GetInt32(2),
                        Quantidade = reader.GetInt32(3),
                        QtdEmbalagem = reader.GetInt32(4),
                        Valor = reader.GetDecimal(5),
                        ValorTotal = reader.GetDecimal(6),
                        ValorTotalFinal = reader.GetDecimal(7),
                        CustoComImposto = reader.GetDecimal(8),
                        CustoComImpostoAnterior = reader.GetDecimal(9),
                        Id_TipoEntrada = reader.GetInt32(10),
                    });
                }
                return Task.FromResult(list);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lists every note of one store whose situation id is 1, sorted by note id. It produces
        /// the same column layout and DTO as Buscar, so the two readers must stay aligned when a
        /// column is added.
        /// </summary>
        public Task<List<NotaEntradaOutputDTO>> BuscarTodos(int id_loja)
        {
            try
            {
                List<NotaEntradaOutputDTO> list = [];
                using NpgsqlConnection conn = new(AppConnection.ConnectionString);
                conn.Open();
                using NpgsqlCommand cmd = new($"SELECT n.id, n.id_loja, n.numeronota, n.id_fornecedor, n.dataentrada, n.dataemissao, n.valortotal " +
                                              $" FROM public.notaentrada n " +
                                              $" WHERE n.id_loja = {id_loja} AND n.id_situacaonotaentrada = 1 ORDER BY n.id", conn);
                using NpgsqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    list.Add(new NotaEntradaOutputDTO
                    {
                        Id = reader.GetInt64(0),
                        Id_Loja = reader.GetInt32(1),
                        NumeroNota = reader.GetInt32(2),
                        Id_Fornecedor = reader.GetInt32(3),
                        DataEntrada = reader.GetDateTime(4),
                        DataEmissao = reader.GetDateTime(5),
                        ValorTotal = reader.GetDecimal(6),
                    });
                }
                return Task.FromResult(list);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the items of every situation-1 note of the store. The join to notaentrada is
        /// what lets the store and situation filters reach the items. Rows are sorted by item id
        /// across all notes, not grouped by note, so callers combining this with BuscarTodos must
        /// pair items with notes by Id_NotaEntrada.
        /// </summary>
        public Task<List<NotaEntradaItemOutputDTO>> BuscarTodosItens(int id_loja)
        {
            try
            {
                List<NotaEntradaItemOutputDTO> list = [];
                using NpgsqlConnection conn = new(AppConnection.ConnectionString);
                conn.Open();
                using NpgsqlCommand cmd = new($"SELECT i.id, i.id_notaentrada, i.id_produto, i.quantidade, i.qtdembalagem, i.valor, i.valortotal, i.valortotalfinal," +
                                              $" i.custocomimposto, i.custocomimpostoanterior, i.id_tipoentrada FROM public.notaentradaitem i" +
                                              $" LEFT JOIN notaentrada n ON i.id_notaentrada = n.id" +
                                              $" WHERE n.id_loja = {id_loja} AND n.id_situacaonotaentrada = 1 ORDER BY i.id", conn);
                using NpgsqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    list.Add(new NotaEntradaItemOutputDTO
                    {
                        Id = reader.GetInt64(0),
                        Id_NotaEntrada = reader.GetInt32(1),
                        Id_Produto = reader.GetInt32(2),
                        Quantidade = reader.GetInt32(3),
                        QtdEmbalagem = reader.GetInt32(4),
                        Valor = reader.GetDecimal(5),
                        ValorTotal = reader.GetDecimal(6),
                        ValorTotalFinal = reader.GetDecimal(7),
                        CustoComImposto = reader.GetDecimal(8),
                        CustoComImpostoAnterior = reader.GetDecimal(9),
                        Id_TipoEntrada = reader.GetInt32(10),
                    });
                }
                return Task.FromResult(list);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Builds the management statement: notes of one store whose entry date lies between the
        /// two dates. Both bounds are included, and the dates are written as yyyy-MM-dd, so any
        /// time of day in the arguments is dropped. The filter on t.tipo applies to the left-joined
        /// tipoentrada row, so notes without a matching entry type are excluded, while a missing
        /// supplier is kept. Results are sorted by store, then entry date.
        /// </summary>
        public Task<List<DemonstrativoGerencialNotaEntradaOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<DemonstrativoGerencialNotaEntradaOutputDTO> list = [];
                using NpgsqlConnection conn = new(AppConnection.ConnectionString);
                conn.Open();
                using NpgsqlCommand cmd = new($"SELECT n.id, n.id_loja, n.id_fornecedor, f.razaosocial, n.id_tipoentrada, t.descricao, n.numeronota, n.dataentrada, n.valortotal " +
                                              $" FROM notaentrada n" +
                                              $" LEFT JOIN fornecedor f ON n.id_fornecedor = f.id" +
                                              $" LEFT JOIN tipoentrada t ON n.id_tipoentrada = t.id" +
                                              $" WHERE n.id_loja = {id_loja} AND n.dataentrada BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND t.tipo = 'E'::bpchar AND n.id_situacaonotaentrada = 1" +
                                              $" ORDER BY n.id_loja, n.dataentrada", conn);
                using NpgsqlDataReader reader = cmd.ExecuteReader();
                // The supplier id and name come from a LEFT JOIN and may be NULL. A missing
                // supplier is stored as id 0 with the text "NAO INFORMADO" instead of throwing.
                // The remaining columns are read without a NULL check.
                while (reader.Read())
                {
                    list.Add(new DemonstrativoGerencialNotaEntradaOutputDTO
                    { 
                        Id = reader.GetInt32(0),
                        Id_Loja = reader.GetInt32(1),
                        Id_Fornecedor = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                        RazaoSocial = reader.IsDBNull(3) ? "NAO INFORMADO" : reader.GetString(3),
                        Id_TipoEntrada = reader.GetInt32(4),
                        Descricao = reader.GetString(5),
                        NumeroNota = reader.GetInt32(6),
                        DataEntrada = reader.GetDateTime(7),
                        ValorTotal = reader.GetDecimal(8),
                    });
                }
                return Task.FromResult(list);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sums, for one store and a single entry date, the final item value per category at the
        /// requested level. Only situation-1 notes count, and only items whose entry type is listed
        /// in entradasaidatipoentrada.
        /// </summary>
        public Task<List<MonitoramentoNotaEntradaOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data)
        {
            try
            {
                List<MonitoramentoNotaEntradaOutputDTO> list = [];
                using NpgsqlConnection conn = new(AppConnection.ConnectionString);
                conn.Open();
                string SQL = string.Empty;
                // Only levels 1, 2 and 3 have a query. The three texts differ only in how many
                // mercadologico code columns link a product to a category row, and in the nivel
                // value required. Example: at level 2, a product with codes 3 and 7 is summed
                // under the category row whose first two codes are 3 and 7 and whose nivel is 2.
                switch (nivel)
                {
                    case 1:
                        // Although mercadologico is left-joined, the WHERE test on
                        // mercadologico.nivel drops items whose product has no category row at
                        // this level. The IN test on the item's entry type likewise drops notes
                        // without items. The constant 0 AS id fills the Id column, because grouped
                        // rows have no single source id.
                        SQL =  $"SELECT 0 AS id, notaentrada.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, notaentrada.dataentrada AS data, sum(notaentradaitem.valortotalfinal) AS valorcompra" +
                               $" FROM notaentrada" +
                               $" LEFT JOIN notaentradaitem ON notaentradaitem.id_notaentrada = notaentrada.id" +
                               $" LEFT JOIN produto ON produto.id = notaentradaitem.id_produto" +
                               $" LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1" +
                               $" WHERE notaentrada.id_loja = {id_loja} AND notaentrada.dataentrada = '{data:yyyy-MM-dd}' AND notaentrada.id_situacaonotaentrada = 1 AND mercadologico.nivel = 1 AND (notaentradaitem.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))" +
                               $" GROUP BY notaentrada.id_loja, mercadologico.id, notaentrada.dataentrada" +
                               $" ORDER BY notaentrada.id_loja, mercadologico.id, notaentrada.dataentrada";
                        break;
                    case 2:
                        SQL = $"SELECT 0 AS id, notaentrada.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, notaentrada.dataentrada AS data, sum(notaentradaitem.valortotalfinal) AS valorcompra" +
                              $" FROM notaentrada" +
                              $" LEFT JOIN notaentradaitem ON notaentradaitem.id_notaentrada = notaentrada.id" +
                              $" LEFT JOIN produto ON produto.id = notaentradaitem.id_produto" +
                              $" LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2" +
                              $" WHERE notaentrada.id_loja = {id_loja} AND notaentrada.dataentrada = '{data:yyyy-MM-dd}' AND notaentrada.id_situacaonotaentrada = 1 AND mercadologico.nivel = 2 AND (notaentradaitem.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))" +
                              $" GROUP BY notaentrada.id_loja, mercadologico.id, notaentrada.dataentrada" +
                              $" ORDER BY notaentrada.id_loja, mercadologico.id, notaentrada.dataentrada";
                        break;
                    case 3:
                        SQL = $"SELECT 0 AS id, notaentrada.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, notaentrada.dataentrada AS data, sum(notaentradaitem.valortotalfinal) AS valorcompra" +
                              $" FROM notaentrada" +
                              $" LEFT JOIN notaentradaitem ON notaentradaitem.id_notaentrada = notaentrada.id" +
                              $" LEFT JOIN produto ON produto.id = notaentradaitem.id_produto" +
                              $" LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3" +
                              $" WHERE notaentrada.id_loja = {id_loja} AND notaentrada.dataentrada = '{data:yyyy-MM-dd}' AND notaentrada.id_situacaonotaentrada = 1 AND mercadologico.nivel = 3 AND (notaentradaitem.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))" +
                              $" GROUP BY notaentrada.id_loja, mercadologico.id, notaentrada.dataentrada" +
                              $" ORDER BY notaentrada.id_loja, mercadologico.id, notaentrada.dataentrada";
                        break;
                }
                using NpgsqlCommand cmd = new(SQL, conn);
                using NpgsqlDataReader reader = cmd.ExecuteReader();
                // Each row is one store, category and date group. Id is always 0 from the constant
                // column, and Data is the entry date that was asked for.
                while (reader.Read())
                {
                    list.Add(new MonitoramentoNotaEntradaOutputDTO
                    {
                        Id = reader.GetInt32(0),
                        Id_Loja = reader.GetInt32(1),
                        Id_Mercadologico = reader.GetInt32(2),
                        Nivel = reader.GetInt32(3),
                        Data = reader.GetDateTime(4),
                        ValorCompra = reader.GetDecimal(5)
                    });
                }
                return Task.FromResult(list);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sums final item values per store, category and calendar month between the two dates, for
        /// the listed categories at the given level only. The id list must not be empty:
        /// string.Join on an empty list produces IN (), which PostgreSQL rejects, so the call
        /// throws.
        /// </summary>
        public Task<List<MonitoramentoOrcamentoCompraOutputDTO>> BuscarPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal)
        {
            try
            {
                List<MonitoramentoOrcamentoCompraOutputDTO> list = [];
                using NpgsqlConnection conn = new(AppConnection.ConnectionString);
                conn.Open();
                string SQL = string.Empty;
                // Same three levels, with the same join widths as the daily query above. The date
                // range, the category id list and the month grouping are what differ here.
                switch (nivel)
                {
                    case 1:
                        // date_trunc('month') groups by month: entries on the 5th and on the 28th
                        // of the same month both land in one row dated the first of that month.
                        // The ORDER BY covers only store and category, so the query does not fix
                        // the order of months within a category.
                        SQL = $"SELECT 0 AS id, notaentrada.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, notaentrada.dataentrada::timestamp with time zone) AS dataentrada, sum(notaentradaitem.valortotalfinal) AS valorcompra" +
                              $" FROM notaentrada" +
                              $" LEFT JOIN notaentradaitem ON notaentradaitem.id_notaentrada = notaentrada.id" +
                              $" LEFT JOIN produto ON produto.id = notaentradaitem.id_produto" +
                              $" LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1" +
                              $" WHERE id_loja = {id_loja} AND dataentrada BETWEEN '{dataMediaInicial:yyyy-MM-dd}' AND '{dataMediaFinal:yyyy-MM-dd}' AND notaentrada.id_situacaonotaentrada = 1 AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 1 AND (notaentradaitem.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))" +
                              $" GROUP BY notaentrada.id_loja, mercadologico.id, (date_trunc('month'::text, notaentrada.dataentrada::timestamp with time zone))" +
                              $" ORDER BY notaentrada.id_loja, mercadologico.id";
                        break;
                    case 2:
                        SQL = $"SELECT 0 AS id, notaentrada.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, notaentrada.dataentrada::timestamp with time zone) AS dataentrada, sum(notaentradaitem.valortotalfinal) AS valorcompra" +
                              $" FROM notaentrada" +
                              $" LEFT JOIN notaentradaitem ON notaentradaitem.id_notaentrada = notaentrada.id" +
                              $" LEFT JOIN produto ON produto.id = notaentradaitem.id_produto" +
                              $" LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2" +
                              $" WHERE id_loja = {id_loja} AND dataentrada BETWEEN '{dataMediaInicial:yyyy-MM-dd}' AND '{dataMediaFinal:yyyy-MM-dd}' AND notaentrada.id_situacaonotaentrada = 1 AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 2 AND (notaentradaitem.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))" +
                              $" GROUP BY notaentrada.id_loja, mercadologico.id, (date_trunc('month'::text, notaentrada.dataentrada::timestamp with time zone))" +
                              $" ORDER BY notaentrada.id_loja, mercadologico.id";
                        break;
                    case 3:
                        SQL = $"SELECT 0 AS id, notaentrada.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, notaentrada.dataentrada::timestamp with time zone) AS dataentrada, sum(notaentradaitem.valortotalfinal) AS valorcompra" +
                              $" FROM notaentrada" +
                              $" LEFT JOIN notaentradaitem ON notaentradaitem.id_notaentrada = notaentrada.id" +
                              $" LEFT JOIN produto ON produto.id = notaentradaitem.id_produto" +
                              $" LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3" +
                              $" WHERE id_loja = {id_loja} AND dataentrada BETWEEN '{dataMediaInicial:yyyy-MM-dd}' AND '{dataMediaFinal:yyyy-MM-dd}' AND notaentrada.id_situacaonotaentrada = 1 AND mercadologico.id IN ({string.Join(",", mercadologicosId)}) AND mercadologico.nivel = 3 AND (notaentradaitem.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))" +
                              $" GROUP BY notaentrada.id_loja, mercadologico.id, (date_trunc('month'::text, notaentrada.dataentrada::timestamp with time zone))" +
                              $" ORDER BY notaentrada.id_loja, mercadologico.id";
                        break;
                }
                using NpgsqlCommand cmd = new(SQL, conn);
                using NpgsqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // DataEntrada receives the month start produced by date_trunc, not an actual
                    // entry date. ValorCompra is that month's sum.
                    list.Add(new MonitoramentoOrcamentoCompraOutputDTO
                    {
                        Id = reader.GetInt32(0),
                        Id_Loja = reader.GetInt32(1),
                        Id_Mercadologico = reader.GetInt32(2),
                        Nivel = reader.GetInt32(3),
                        DataEntrada = reader.GetDateTime(4),
                        ValorCompra = reader.GetDecimal(5)
                    });
                }
                return Task.FromResult(list);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Ranks products by purchase value across a set of stores and a date range, optionally
        /// narrowed to one category path. top goes straight into LIMIT. The default of 0 gives
        /// LIMIT 0, which returns no rows, so callers must pass a positive count. lojasId must be
        /// non-empty, for the same IN () reason as above.
        /// </summary>
        public Task<Collection<ListaProdutoDTO>> BuscarListaProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0)
        {
            try
            {
                Collection<ListaProdutoDTO> list = [];
                using NpgsqlConnection conn = new(AppConnection.ConnectionString);
                conn.Open();
                // The INNER JOINs count only notes that have items and items whose product row
                // exists. Quantities and values are summed per product, and COALESCE turns an
                // all-NULL sum into 0.
                string mainSQL = $"SELECT i.id_produto, p.descricaocompleta, COALESCE(SUM(i.quantidade), 0) AS quantidade, COALESCE(SUM(i.valortotalfinal), 0) AS valortotal" +
                                 $" FROM public.notaentrada n" +
                                 $" INNER JOIN public.notaentradaitem i on i.id_notaentrada = n.id" +
                                 $" INNER JOIN public.produto p on p.id = i.id_produto " +
                                 $" WHERE n.id_loja IN ({string.Join(",", lojasId)}) AND n.dataentrada BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND n.id_situacaonotaentrada = 1 AND (i.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))";
                string mercadologicoSQL = string.Empty;
                // nivel sets how many leading mercadologico arguments are compared. nivel 0, the
                // default, or any value outside 1 to 5, adds no filter and covers all categories.
                // Example: nivel 2 with mercadologico1 = 3 and mercadologico2 = 7 appends AND
                // p.mercadologico1 = 3 AND p.mercadologico2 = 7. Each compared argument must be
                // non-null, because a null int? interpolates as empty text and leaves the
                // comparison without a value.
                switch (nivel)
                {
                    case 1:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1}";
                        break;
                    case 2:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;
                    case 3:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;
                    case 4:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;
                    case 5:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }
                using NpgsqlCommand cmd = new($"{mainSQL} {mercadologicoSQL} GROUP BY i.id_produto, p.descricaocompleta ORDER BY valortotal DESC LIMIT {top}", conn);
                using NpgsqlDataReader reader = cmd.ExecuteReader();
                // Quantidade is read with GetInt64 because SUM over an integer column yields
                // bigint in PostgreSQL. Rows arrive with the highest valortotal first.
                while (reader.Read())
                {
                    list.Add(new ListaProdutoDTO
                    {
                        ProdutoId = reader.GetInt32(0),
                        Descricao = reader.GetString(1),
                        Quantidade = reader.GetInt64(2),
                        Valor = reader.GetDecimal(3)
                    });
                }
                return Task.FromResult(list);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Ranks suppliers by purchase value using the same store, date, situation, entry-type and
        /// category filters as the product ranking. The INNER JOIN to fornecedor leaves out notes
        /// without a supplier row, unlike the management statement above. top behaves the same way:
        /// 0 returns nothing.
        /// </summary>
        public Task<Collection<ListaCompraFornecedorDTO>> BuscarListaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0)
        {
            try
            {
                Collection<ListaCompraFornecedorDTO> list = [];
                using NpgsqlConnection conn = new(AppConnection.ConnectionString);
                conn.Open();
                string mainSQL = $"SELECT n.id_fornecedor, f.razaosocial, COALESCE(SUM(i.valortotalfinal), 0) AS valortotal" +
                                 $" FROM public.notaentrada n" +
                                 $" INNER JOIN public.notaentradaitem i on i.id_notaentrada = n.id" +
                                 $" INNER JOIN public.produto p on p.id = i.id_produto" +
                                 $" INNER JOIN public.fornecedor f on f.id = n.id_fornecedor" +
                                 $" WHERE n.id_loja IN ({string.Join(",", lojasId)}) AND n.dataentrada BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND n.id_situacaonotaentrada = 1 AND (i.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))";
                string mercadologicoSQL = string.Empty;
                // Same category filter builder as in the product ranking; a change to the category
                // rules has to be repeated in each copy in this class.
                switch (nivel)
                {
                    case 1:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1}";
                        break;
                    case 2:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;
                    case 3:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;
                    case 4:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;
                    case 5:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }
                using NpgsqlCommand cmd = new($"{mainSQL} {mercadologicoSQL} GROUP BY n.id_fornecedor, f.razaosocial ORDER BY valortotal DESC LIMIT {top}", conn);
                using NpgsqlDataReader reader = cmd.ExecuteReader();
                // Suppliers arrive in descending order of summed value, at most top of them,
                // grouped by supplier id and name.
                while (reader.Read())
                {
                    list.Add(new ListaCompraFornecedorDTO
                    {
                        FornecedorId = reader.GetInt32(0),
                        RazaoSocial = reader.GetString(1),
                        Valor = reader.GetDecimal(2)
                    });
                }
                return Task.FromResult(list);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns one overall total for the stores, range and category filter. The total is the
        /// summed final item value and the tax-inclusive cost, where cost is unit cost times
        /// quantity per item. Example: an item with custocomimposto 2.50 and quantidade 4 adds
        /// 10.00 to CustoComImposto.
        /// </summary>
        public Task<NotaEntradaCustoDTO> BuscarCompraTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                NotaEntradaCustoDTO? dto = new();
                using NpgsqlConnection conn = new(AppConnection.ConnectionString);
                conn.Open();
                // An aggregate without GROUP BY yields exactly one row even when nothing matches,
                // and COALESCE turns its NULL sums into 0. The loop below therefore runs once, and
                // an empty range gives a DTO holding zeros.
                string mainSQL = $"SELECT COALESCE(SUM(i.valortotalfinal), 0) AS valorcompra, COALESCE(SUM(i.custocomimposto * i.quantidade), 0) AS custocomimposto" +
                                 $" FROM public.notaentrada n" +
                                 $" INNER JOIN public.notaentradaitem i on i.id_notaentrada = n.id" +
                                 $" INNER JOIN public.produto p on p.id = i.id_produto " +
                                 $" WHERE n.id_loja IN ({string.Join(",", lojasId)}) AND n.dataentrada BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND n.id_situacaonotaentrada = 1 AND (i.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))";
                string mercadologicoSQL = string.Empty;
                switch (nivel)
                {
                    case 1:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1}";
                        break;
                    case 2:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;
                    case 3:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;
                    case 4:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;
                    case 5:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }
                using NpgsqlCommand cmd = new($"{mainSQL} {mercadologicoSQL}", conn);
                using NpgsqlDataReader reader = cmd.ExecuteReader();
                // Copies the single aggregate row into the DTO created above. The loop form also
                // tolerates a result with no rows, which would leave the DTO at its defaults.
                while (reader.Read())
                {
                    dto.ValorEntrada = reader.GetDecimal(0);
                    dto.CustoComImposto = reader.GetDecimal(1);
                }
                return Task.FromResult(dto);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same totals as BuscarCompraTotalPor, split into one entry per store. A store with no
        /// matching items in the range gets no entry at all rather than a zero entry.
        /// </summary>
        public Task<Collection<NotaEntradaCustoDTO>> BuscarEntradaLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<NotaEntradaCustoDTO> list = [];
                using NpgsqlConnection conn = new(AppConnection.ConnectionString);
                conn.Open();
                string mainSQL = $"SELECT n.id_loja, COALESCE(SUM(i.valortotalfinal), 0) AS valorentrada, COALESCE(SUM(i.custocomimposto * i.quantidade), 0) AS custocomimposto" +
                                 $" FROM public.notaentrada n " +
                                 $" INNER JOIN public.notaentradaitem i on i.id_notaentrada = n.id " +
                                 $" INNER JOIN public.produto p on p.id = i.id_produto " +
                                 $" WHERE n.id_loja IN ({string.Join(",", lojasId)}) AND n.dataentrada BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND n.id_situacaonotaentrada = 1 AND (i.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))";
                string mercadologicoSQL = string.Empty;
                switch (nivel)
                {
                    case 1:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1}";
                        break;
                    case 2:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;
                    case 3:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;
                    case 4:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;
                    case 5:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }
                using NpgsqlCommand cmd = new($"{mainSQL} {mercadologicoSQL} GROUP BY n.id_loja", conn);
                using NpgsqlDataReader reader = cmd.ExecuteReader();
                // Each row fills Id_Loja and the two sums; the other DTO fields keep their
                // defaults.
                while (reader.Read())
                {
                    list.Add(new NotaEntradaCustoDTO
                    {
                        Id_Loja = reader.GetInt32(0),
                        ValorEntrada = reader.GetDecimal(1),
                        CustoComImposto = reader.GetDecimal(2)
                    });
                }
                return Task.FromResult(list);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sums final item values and tax-inclusive cost per supplier under the shared filters.
        /// Only notes with an existing supplier row are counted, because of the INNER JOIN.
        /// </summary>
        public Task<Collection<DashboardFornecedorItemDTO>> BuscarEntradaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<DashboardFornecedorItemDTO> list = [];
                using NpgsqlConnection conn = new(AppConnection.ConnectionString);
                conn.Open();
                // The unqualified id_tipoentrada inside the subquery resolves to
                // entradasaidatipoentrada's own column, so the test matches the qualified form
                // used by the other methods.
                string mainSQL = $"SELECT n.id_fornecedor, f.razaosocial, COALESCE(SUM(i.valortotalfinal), 0) AS valorentrada, COALESCE(SUM(i.custocomimposto * i.quantidade), 0) AS custocomimposto" +
                                 $" FROM public.notaentrada n" +
                                 $" INNER JOIN public.notaentradaitem i on i.id_notaentrada = n.id" +
                                 $" INNER JOIN public.produto p on p.id = i.id_produto" +
                                 $" INNER JOIN public.fornecedor f on f.id = n.id_fornecedor" +
                                 $" WHERE n.id_loja IN ({string.Join(",", lojasId)}) AND n.dataentrada BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND n.id_situacaonotaentrada = 1 AND (i.id_tipoentrada IN(SELECT id_tipoentrada FROM entradasaidatipoentrada))";
                string mercadologicoSQL = string.Empty;
                switch (nivel)
                {
                    case 1:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1}";
                        break;
                    case 2:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;
                    case 3:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;
                    case 4:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;
                    case 5:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }
                using NpgsqlCommand cmd = new($"{mainSQL} {mercadologicoSQL} GROUP BY n.id_fornecedor, f.razaosocial", conn);
                using NpgsqlDataReader reader = cmd.ExecuteReader();
                // Maps the supplier id, the name and the summed entry value into each dashboard
                // item.
                while (reader.Read())
                {
                    list.Add(new DashboardFornecedorItemDTO
                    {
                        FornecedorId = reader.GetInt32(0),
                        RazaoSocial = reader.GetString(1),
                        ValorEntrada = reader.GetDecimal(2),
                    });
                }
                return Task.FromResult(list);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sums final item values and tax-inclusive cost per product under the shared filters,
        /// grouped by product id and description.
        /// </summary>
        public Task<Collection<NotaEntradaCustoDTO>> BuscarEntradaProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<NotaEntradaCustoDTO> list = [];
                using NpgsqlConnection conn = new(AppConnection.ConnectionString);
                conn.Open();
                string mainSQL = $"SELECT i.id_produto, p.descricaocompleta, COALESCE(SUM(i.valortotalfinal), 0) AS valorentrada, COALESCE(SUM(i.custocomimposto * i.quantidade), 0) AS custocomimposto" +
                                 $" FROM public.notaentrada n" +
                                 $" INNER JOIN public.notaentradaitem i on i.id_notaentrada = n.id" +
                                 $" INNER JOIN public.produto p on p.id = i.id_produto" +
                                 $" WHERE n.id_loja IN ({string.Join(",", lojasId)}) AND n.dataentrada BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND n.id_situacaonotaentrada = 1 AND (i.id_tipoentrada IN(SELECT entradasaidatipoentrada.id_tipoentrada FROM entradasaidatipoentrada))";
                string mercadologicoSQL = string.Empty;
                switch (nivel)
                {
                    case 1:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1}";
                        break;
                    case 2:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;
                    case 3:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;
                    case 4:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;
                    case 5:
                        mercadologicoSQL = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }
                using NpgsqlCommand cmd = new($"{mainSQL} {mercadologicoSQL} GROUP BY i.id_produto, p.descricaocompleta", conn);
                using NpgsqlDataReader reader = cmd.ExecuteReader();
                // Reads columns 0, 2 and 3 into Id_Produto, ValorEntrada and CustoComImposto; the
                // description at position 1 is not copied into the DTO.
                while (reader.Read())
                {
                    list.Add(new NotaEntradaCustoDTO
                    {
                        Id_Produto = reader.GetInt32(0),
                        ValorEntrada = reader.GetDecimal(2),
                        CustoComImposto = reader.GetDecimal(3)
                    });
                }
                return Task.FromResult(list);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Averages the days between a purchase order's date and the entry date of each note linked
        /// to it through notaentradapedido. Orders are filtered by their own store and purchase
        /// date, not by the note's entry date. With date columns the difference is a day count:
        /// links of 3 and 6 days average 4.5, which ROUND turns into 5. lojasId must be non-empty.
        /// </summary>
        public Task<int> BuscarLeadTime(List<int> lojasId, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                int value = 0;
                using NpgsqlConnection conn = new(AppConnection.ConnectionString);
                conn.Open();
                // COALESCE returns 0 when no linked pairs match, so the aggregate row never
                // carries NULL into GetInt32.
                string SQL = $"SELECT COALESCE(ROUND(AVG(n.dataentrada - p.datacompra), 0), 0) AS leadTime " +
                             $" FROM notaentradapedido e " +
                             $" INNER JOIN public.pedido p ON p.id = e.id_pedido " +
                             $" INNER JOIN public.notaentrada n ON n.id = e.id_notaentrada " +
                             $" WHERE p.id_loja IN ({string.Join(",", lojasId)}) AND p.datacompra BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND n.id_situacaonotaentrada = 1";
                using NpgsqlCommand cmd = new(SQL, conn);
                using NpgsqlDataReader reader = cmd.ExecuteReader();
                // The aggregate returns a single row, so the loop assigns value once; value keeps
                // its starting 0 only if no row is read.
                while (reader.Read())
                {
                    value = reader.GetInt32(0);
                }
                return Task.FromResult(value);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}

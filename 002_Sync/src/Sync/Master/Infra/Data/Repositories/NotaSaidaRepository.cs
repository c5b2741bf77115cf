/*
 * Reads rows of the notasaida table and its notasaidaitem items from PostgreSQL through Npgsql and
 * turns them into DTOs, either as note listings or as sums of item values. Every public method
 * opens its own connection from AppConnection.ConnectionString, builds one SQL command, reads the
 * result set into a new list or collection and returns it through Task.FromResult, so the query
 * has already run synchronously when the caller gets the task. The aggregating queries share one
 * item value formula and one product filter chosen by nivel. The Devolucao methods differ from the
 * matching Saida methods only in the table that supplies the allowed id_tiposaida values and in
 * the DTO field they fill.
 */
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// No fields are declared here and each call creates and disposes its connection, command and
    /// reader through using declarations, so methods do not depend on each other or on call order,
    /// and the connection is closed when a method returns or throws.
    /// </summary>
    public class NotaSaidaRepository : RepositoryBase, INotaSaidaRepository
    {
        /// <summary>
        /// Turns a comma-separated list such as " 1, 2,,3 " into [1, 2, 3]: empty pieces are
        /// dropped and each piece is trimmed before int.Parse. A null or blank input yields an
        /// empty array, and a piece that is not an integer makes int.Parse throw a FormatException,
        /// which the calling BuscarPor methods rewrap like any other error.
        /// </summary>
        private static int[] ParseSituacoes(string situacaoNFe)
        {
            // The array is bound as an integer array parameter so the queries can test membership
            // with = ANY(@situacaoNFe); an empty array matches no row, so a null or empty
            // situacaoNFe gives an empty result rather than an unfiltered one.
            return (situacaoNFe ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(int.Parse)
                .ToArray();
        }

        /// <summary>
        /// Lists each note of one id_loja whose datasaida falls in the period, with
        /// id_situacaonotasaida equal to 1 and id_situacaonfe among the values in situacaoNFe,
        /// ordered by id_loja and then datasaida. The fornecedor and tiposaida columns come from
        /// LEFT JOINs, so a note with no matching fornecedor row still appears in the list.
        /// </summary>
        public Task<List<DemonstrativoGerencialNotaSaidaOutputDTO>> BuscarPor(int id_loja, string situacaoNFe, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var dto = new List<DemonstrativoGerencialNotaSaidaOutputDTO>();
                using var connection = new NpgsqlConnection(AppConnection.ConnectionString);
                // Opening the connection inside the try means a connection failure is rewrapped
                // the same way as a query error.
                connection.Open();
                // BETWEEN is inclusive on both ends and only the yyyy-MM-dd part of each DateTime
                // is written into the SQL, so notes dated on the day of dataFinal are included
                // whatever time of day dataFinal carries. Only situacaoNFe travels as a parameter;
                // id_loja and the dates are written into the text.
                using var command = new NpgsqlCommand($"SELECT notasaida.id, notasaida.id_loja, notasaida.id_fornecedordestinatario, fornecedor.razaosocial, notasaida.id_tiposaida, tiposaida.descricao, notasaida.numeronota, notasaida.datasaida, notasaida.valortotal FROM notasaida LEFT JOIN fornecedor ON notasaida.id_fornecedordestinatario = fornecedor.id LEFT JOIN tiposaida ON notasaida.id_tiposaida = tiposaida.id WHERE id_loja = {id_loja} AND datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND notasaida.id_situacaonotasaida = 1 AND(notasaida.id_situacaonfe = ANY(@situacaoNFe)) ORDER BY notasaida.id_loja, notasaida.datasaida", connection);
                // The parameter name must match the @situacaoNFe placeholder in the SQL text for
                // ANY to receive the parsed array.
                command.Parameters.AddWithValue("situacaoNFe", ParseSituacoes(situacaoNFe));
                using var dataReader = command.ExecuteReader(CommandBehavior.Default);
                // Values are read by position in the SELECT list; a NULL id_fornecedordestinatario
                // becomes 0, and a NULL razaosocial, which is what the LEFT JOIN yields when no
                // fornecedor row matches, becomes "NAO INFORMADO".
                while (dataReader.Read())
                    dto.Add(new DemonstrativoGerencialNotaSaidaOutputDTO
                    {
                        Id = dataReader.GetInt32(0),
                        Id_Loja = dataReader.GetInt32(1),
                        Id_FornecedorDestinatario = !dataReader.IsDBNull(2) ? dataReader.GetInt32(2) : 0,
                        RazaoSocial = !dataReader.IsDBNull(3) ? dataReader.GetString(3) : "NAO INFORMADO",
                        Id_TipoSaida = dataReader.GetInt32(4),
                        Descricao = dataReader.GetString(5),
                        NumeroNota = dataReader.GetInt32(6),
                        DataSaida = dataReader.GetDateTime(7),
                        ValorTotal = dataReader.GetDecimal(8)
                    });

                // The list is complete at this point; the returned Task wraps an already finished
                // result.
                return Task.FromResult(dto);
            }
            catch (Exception ex)
            {
                // Any failure, including connection and SQL errors, reaches the caller as a plain
                // Exception carrying only the original message, so callers cannot catch by the
                // original exception type.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sums item values of one id_loja on a single datasaida, grouped by mercadologico row, for
        /// the hierarchy level chosen by nivel. Only items whose id_tiposaida is listed in
        /// entradasaidatiposaida count, and notes are filtered on id_situacaonotasaida and the
        /// situacaoNFe list as in the period listing. The first selected column is the literal 0,
        /// so each returned DTO has Id 0.
        /// </summary>
        public Task<List<MonitoramentoNotaSaidaOutputDTO>> BuscarPor(int id_loja, int nivel, string situacaoNFe, DateTime data)
        {
            try
            {
                var dto = new List<MonitoramentoNotaSaidaOutputDTO>();
                using var connection = new NpgsqlConnection(AppConnection.ConnectionString);
                connection.Open();

                var sql = string.Empty;
                // Cases 1, 2 and 3 each carry their own query; they differ only in how many
                // mercadologico columns must match the produto row and in the mercadologico.nivel
                // they keep. Level 1 matches mercadologico1, level 2 adds mercadologico2 and level
                // 3 adds mercadologico3.
                switch (@nivel)
                {
                    case 1:
                        // An item's summed value is valortotal + valoripi + valoricmssubstituicao
                        // + valorfcpst - valordesconto; for example 100 + 10 + 5 + 1 - 6 gives
                        // 110. Although notasaidaitem and mercadologico are LEFT JOINed, the WHERE
                        // conditions on mercadologico.nivel and notasaidaitem.id_tiposaida discard
                        // rows where those joins found nothing, so only matched items reach the
                        // SUM.
                        sql = $"SELECT 0 AS id, notasaida.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, notasaida.datasaida AS data, SUM(notasaidaitem.valortotal + notasaidaitem.valoripi + notasaidaitem.valoricmssubstituicao + notasaidaitem.valorfcpst - notasaidaitem.valordesconto) AS valorsaida FROM notasaida LEFT JOIN notasaidaitem ON notasaidaitem.id_notasaida = notasaida.id LEFT JOIN produto ON produto.id = notasaidaitem.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 WHERE notasaida.id_loja = {id_loja} AND notasaida.datasaida = '{data:yyyy-MM-dd}' AND notasaida.id_situacaonotasaida = 1 AND(notasaida.id_situacaonfe = ANY(@situacaoNFe)) AND mercadologico.nivel = 1 AND(notasaidaitem.id_tiposaida IN(SELECT entradasaidatiposaida.id_tiposaida FROM entradasaidatiposaida)) GROUP BY notasaida.id_loja, mercadologico.id, notasaida.datasaida ORDER BY notasaida.id_loja, mercadologico.id, notasaida.datasaida";
                        break;
                    case 2:
                        // Joining on mercadologico1 and mercadologico2 together keeps only the
                        // mercadologico rows whose first two codes both equal the product's;
                        // matching on mercadologico2 alone would also pair rows that carry a
                        // different mercadologico1.
                        sql = $"SELECT 0 AS id, notasaida.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, notasaida.datasaida AS data, SUM(notasaidaitem.valortotal + notasaidaitem.valoripi + notasaidaitem.valoricmssubstituicao + notasaidaitem.valorfcpst - notasaidaitem.valordesconto) AS valorsaida FROM notasaida LEFT JOIN notasaidaitem ON notasaidaitem.id_notasaida = notasaida.id LEFT JOIN produto ON produto.id = notasaidaitem.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 WHERE notasaida.id_loja = {id_loja} AND notasaida.datasaida = '{data:yyyy-MM-dd}' AND notasaida.id_situacaonotasaida = 1 AND(notasaida.id_situacaonfe = ANY(@situacaoNFe)) AND mercadologico.nivel = 2 AND(notasaidaitem.id_tiposaida IN(SELECT entradasaidatiposaida.id_tiposaida FROM entradasaidatiposaida)) GROUP BY notasaida.id_loja, mercadologico.id, notasaida.datasaida ORDER BY notasaida.id_loja, mercadologico.id, notasaida.datasaida";
                        break;
                    case 3:
                        // The same pattern extended to three codes, with mercadologico.nivel = 3
                        // keeping only level-3 rows for the product.
                        sql = $"SELECT 0 AS id, notasaida.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, notasaida.datasaida AS data, SUM(notasaidaitem.valortotal + notasaidaitem.valoripi + notasaidaitem.valoricmssubstituicao + notasaidaitem.valorfcpst - notasaidaitem.valordesconto) AS valorsaida FROM notasaida LEFT JOIN notasaidaitem ON notasaidaitem.id_notasaida = notasaida.id LEFT JOIN produto ON produto.id = notasaidaitem.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3 WHERE notasaida.id_loja = {id_loja} AND notasaida.datasaida = '{data:yyyy-MM-dd}' AND notasaida.id_situacaonotasaida = 1 AND(notasaida.id_situacaonfe = ANY(@situacaoNFe)) AND mercadologico.nivel = 3 AND(notasaidaitem.id_tiposaida IN(SELECT entradasaidatiposaida.id_tiposaida FROM entradasaidatiposaida)) GROUP BY notasaida.id_loja, mercadologico.id, notasaida.datasaida ORDER BY notasaida.id_loja, mercadologico.id, notasaida.datasaida";
                        break;
                }

                using var command = new NpgsqlCommand(sql, connection);
                // Bound the same way as in the period listing, so an empty or null situacaoNFe
                // again yields no rows.
                command.Parameters.AddWithValue("situacaoNFe", ParseSituacoes(situacaoNFe));
                using var dataReader = command.ExecuteReader(CommandBehavior.Default);
                // Rows arrive ordered by id_loja, mercadologico.id and data; since one id_loja and
                // one date are queried, the order is in effect by mercadologico.id.
                while (dataReader.Read())
                    dto.Add(new MonitoramentoNotaSaidaOutputDTO
                    {
                        Id = dataReader.GetInt32(0),
                        Id_Loja = dataReader.GetInt32(1),
                        Id_Mercadologico = dataReader.GetInt32(2),
                        Nivel = dataReader.GetInt32(3),
                        Data = dataReader.GetDateTime(4),
                        ValorSaida = dataReader.GetDecimal(5)
                    });

                return Task.FromResult(dto);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns one DTO whose ValorSaida is the summed item value across all id_loja values in
        /// lojasId over the period, optionally narrowed to products of one mercadologico branch.
        /// Here id_situacaonfe is fixed to 1 in the SQL instead of coming from a list. The
        /// mercadologico arguments from 1 up to nivel must have values, because each is written
        /// straight into the SQL text.
        /// </summary>
        public Task<NotaSaidaCustoDTO> BuscarSaidaTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var dto = new NotaSaidaCustoDTO();
                using var connection = new NpgsqlConnection(AppConnection.ConnectionString);
                connection.Open();

                // lojasId is joined with commas into the IN list, so [1, 4, 7] becomes IN (1,4,7).
                // INNER JOINs mean only notes that have items with an existing produto are summed,
                // and COALESCE turns the NULL sum of an empty set into 0.
                var sql = $"SELECT COALESCE(SUM(i.valortotal + i.valoripi + i.valoricmssubstituicao + i.valorfcpst - i.valordesconto), 0) AS valorsaida FROM public.notasaida n INNER JOIN public.notasaidaitem i on i.id_notasaida = n.id INNER JOIN public.produto p on p.id = i.id_produto WHERE n.id_loja IN ({string.Join(",", lojasId)}) AND n.datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND n.id_situacaonotasaida = 1 AND n.id_situacaonfe = 1 AND (i.id_tiposaida IN(SELECT entradasaidatiposaida.id_tiposaida FROM entradasaidatiposaida))";
                var where = string.Empty;
                // nivel selects how many leading mercadologico codes must match: nivel 2 with
                // mercadologico1 = 3 and mercadologico2 = 8 appends "AND p.mercadologico1 = 3 AND
                // p.mercadologico2 = 8". The default 0, or any value outside 1 to 5, leaves where
                // empty and sums every product.
                switch (nivel)
                {
                    // Each deeper case repeats all shallower conditions, so the filter narrows to
                    // one branch from mercadologico1 down to the chosen level.
                    case 1:
                        where = $"AND p.mercadologico1 = {mercadologico1}";
                        break;

                    case 2:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;

                    case 3:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;

                    case 4:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;

                    case 5:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }

                // The space between sql and where keeps the appended AND apart from the closing
                // parenthesis that ends the base query.
                using var command = new NpgsqlCommand($"{sql} {where}", connection);
                using var dataReader = command.ExecuteReader(CommandBehavior.Default);
                // An aggregate without GROUP BY returns exactly one row, so the loop assigns
                // ValorSaida once; with no matching items that value is the 0 from COALESCE.
                while (dataReader.Read())
                    dto.ValorSaida = dataReader.GetDecimal(0);

                return Task.FromResult(dto);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same filters and value formula as BuscarSaidaTotalPor, but grouped by n.id_loja so each
        /// id_loja with at least one matching item gets its own DTO; an id_loja in lojasId with no
        /// matching items is absent from the collection rather than returned with 0.
        /// </summary>
        public Task<Collection<NotaSaidaCustoDTO>> BuscarSaidaLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var dto = new Collection<NotaSaidaCustoDTO>();
                using var connection = new NpgsqlConnection(AppConnection.ConnectionString);
                connection.Open();

                var sql = $"SELECT n.id_loja, COALESCE(SUM(i.valortotal + i.valoripi + i.valoricmssubstituicao + i.valorfcpst - i.valordesconto), 0) AS valorsaida FROM public.notasaida n INNER JOIN public.notasaidaitem i on i.id_notasaida = n.id INNER JOIN public.produto p on p.id = i.id_produto WHERE n.id_loja IN ({string.Join(",", lojasId)}) AND n.datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND n.id_situacaonotasaida = 1 AND n.id_situacaonfe = 1 AND (i.id_tiposaida IN(SELECT id_tiposaida FROM entradasaidatiposaida))";
                var where = string.Empty;
                switch (nivel)
                {
                    case 1:
                        where = $"AND p.mercadologico1 = {mercadologico1}";
                        break;

                    case 2:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;

                    case 3:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;

                    case 4:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;

                    case 5:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }

                // GROUP BY has to follow the optional mercadologico conditions, which is why it is
                // appended after where instead of being part of sql.
                using var command = new NpgsqlCommand($"{sql} {where} GROUP BY n.id_loja", connection);
                using var dataReader = command.ExecuteReader(CommandBehavior.Default);
                while (dataReader.Read())
                    dto.Add(new NotaSaidaCustoDTO
                    {
                        Id_Loja = dataReader.GetInt32(0),
                        ValorSaida = dataReader.GetDecimal(1)
                    });

                return Task.FromResult(dto);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Groups the same summed value by n.id_fornecedordestinatario, filling Id_Fornecedor
        /// instead of Id_Loja; totals from several id_loja values in lojasId merge into one row per
        /// fornecedor.
        /// </summary>
        public Task<Collection<NotaSaidaCustoDTO>> BuscarSaidaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var dto = new Collection<NotaSaidaCustoDTO>();
                using var connection = new NpgsqlConnection(AppConnection.ConnectionString);
                connection.Open();

                // The IS NOT NULL condition keeps notes without a destination out of the groups,
                // so column 0 is never NULL when GetInt32 reads it.
                var sql = $"SELECT n.id_fornecedordestinatario, COALESCE(SUM(i.valortotal + i.valoripi + i.valoricmssubstituicao + i.valorfcpst - i.valordesconto), 0) AS valorsaida FROM public.notasaida n INNER JOIN public.notasaidaitem i on i.id_notasaida = n.id INNER JOIN public.produto p on p.id = i.id_produto WHERE n.id_loja IN ({string.Join(",", lojasId)}) AND n.datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND n.id_situacaonotasaida = 1 AND n.id_situacaonfe = 1 AND n.id_fornecedordestinatario IS NOT NULL AND (i.id_tiposaida IN(SELECT id_tiposaida FROM entradasaidatiposaida))";
                var where = string.Empty;
                switch (nivel)
                {
                    case 1:
                        where = $"AND p.mercadologico1 = {mercadologico1}";
                        break;

                    case 2:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;

                    case 3:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;

                    case 4:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;

                    case 5:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }

                using var command = new NpgsqlCommand($"{sql} {where} GROUP BY n.id_fornecedordestinatario", connection);
                using var dataReader = command.ExecuteReader(CommandBehavior.Default);
                while (dataReader.Read())
                    dto.Add(new NotaSaidaCustoDTO
                    {
                        Id_Fornecedor = dataReader.GetInt32(0),
                        ValorSaida = dataReader.GetDecimal(1)
                    });

                return Task.FromResult(dto);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Groups by i.id_produto, giving one DTO per product with Id_Produto and ValorSaida;
        /// values from every id_loja in lojasId are added together.
        /// </summary>
        public Task<Collection<NotaSaidaCustoDTO>> BuscarSaidaProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var dto = new Collection<NotaSaidaCustoDTO>();
                using var connection = new NpgsqlConnection(AppConnection.ConnectionString);
                connection.Open();

                var sql = $"SELECT i.id_produto, COALESCE(SUM(i.valortotal + i.valoripi + i.valoricmssubstituicao + i.valorfcpst - i.valordesconto), 0) AS valorsaida FROM public.notasaida n INNER JOIN public.notasaidaitem i on i.id_notasaida = n.id INNER JOIN public.produto p on p.id = i.id_produto WHERE n.id_loja IN ({string.Join(",", lojasId)}) AND n.datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND n.id_situacaonotasaida = 1 AND n.id_situacaonfe = 1 AND (i.id_tiposaida IN(SELECT id_tiposaida FROM entradasaidatiposaida))";
                var where = string.Empty;
                switch (nivel)
                {
                    case 1:
                        where = $"AND p.mercadologico1 = {mercadologico1}";
                        break;

                    case 2:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;

                    case 3:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;

                    case 4:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;

                    case 5:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }

                using var command = new NpgsqlCommand($"{sql} {where} GROUP BY i.id_produto", connection);
                using var dataReader = command.ExecuteReader(CommandBehavior.Default);
                while (dataReader.Read())
                    dto.Add(new NotaSaidaCustoDTO
                    {
                        Id_Produto = dataReader.GetInt32(0),
                        ValorSaida = dataReader.GetDecimal(1)
                    });

                return Task.FromResult(dto);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Mirrors BuscarSaidaLojaPor but counts only items whose id_tiposaida appears in
        /// entradasaidatipodevolucaovenda, and stores the per-id_loja sum in ValorDevolucao,
        /// leaving ValorSaida unset.
        /// </summary>
        public Task<Collection<NotaSaidaCustoDTO>> BuscarDevolucaoLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var dto = new Collection<NotaSaidaCustoDTO>();
                using var connection = new NpgsqlConnection(AppConnection.ConnectionString);
                connection.Open();

                // Only the subquery table and the column alias differ from the Saida query; the
                // alias is never read, since the reader takes columns by position.
                var sql = $"SELECT n.id_loja, COALESCE(SUM(i.valortotal + i.valoripi + i.valoricmssubstituicao + i.valorfcpst - i.valordesconto), 0) AS valordevolucao FROM public.notasaida n INNER JOIN public.notasaidaitem i on i.id_notasaida = n.id INNER JOIN public.produto p on p.id = i.id_produto WHERE n.id_loja IN ({string.Join(",", lojasId)}) AND n.datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND n.id_situacaonotasaida = 1 AND n.id_situacaonfe = 1 AND (i.id_tiposaida IN(SELECT id_tiposaida FROM entradasaidatipodevolucaovenda))";
                var where = string.Empty;
                switch (nivel)
                {
                    case 1:
                        where = $"AND p.mercadologico1 = {mercadologico1}";
                        break;

                    case 2:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;

                    case 3:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;

                    case 4:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;

                    case 5:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }

                using var command = new NpgsqlCommand($"{sql} {where} GROUP BY n.id_loja", connection);
                using var dataReader = command.ExecuteReader(CommandBehavior.Default);
                while (dataReader.Read())
                    dto.Add(new NotaSaidaCustoDTO
                    {
                        Id_Loja = dataReader.GetInt32(0),
                        ValorDevolucao = dataReader.GetDecimal(1)
                    });

                return Task.FromResult(dto);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Devolucao sum grouped by n.id_fornecedordestinatario, with NULL destinations excluded as
        /// in BuscarSaidaFornecedorPor, filling Id_Fornecedor and ValorDevolucao.
        /// </summary>
        public Task<Collection<NotaSaidaCustoDTO>> BuscarDevolucaoFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var dto = new Collection<NotaSaidaCustoDTO>();
                using var connection = new NpgsqlConnection(AppConnection.ConnectionString);
                connection.Open();

                var sql = $"SELECT n.id_fornecedordestinatario, COALESCE(SUM(i.valortotal + i.valoripi + i.valoricmssubstituicao + i.valorfcpst - i.valordesconto), 0) AS valordevolucao FROM public.notasaida n INNER JOIN public.notasaidaitem i on i.id_notasaida = n.id INNER JOIN public.produto p on p.id = i.id_produto WHERE n.id_loja IN ({string.Join(",", lojasId)}) AND n.datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND n.id_situacaonotasaida = 1 AND n.id_situacaonfe = 1 AND n.id_fornecedordestinatario IS NOT NULL AND (i.id_tiposaida IN(SELECT id_tiposaida FROM entradasaidatipodevolucaovenda))";
                var where = string.Empty;
                switch (nivel)
                {
                    case 1:
                        where = $"AND p.mercadologico1 = {mercadologico1}";
                        break;

                    case 2:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;

                    case 3:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;

                    case 4:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;

                    case 5:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }

                using var command = new NpgsqlCommand($"{sql} {where} GROUP BY n.id_fornecedordestinatario", connection);
                using var dataReader = command.ExecuteReader(CommandBehavior.Default);
                while (dataReader.Read())
                    dto.Add(new NotaSaidaCustoDTO
                    {
                        Id_Fornecedor = dataReader.GetInt32(0),
                        ValorDevolucao = dataReader.GetDecimal(1)
                    });

                return Task.FromResult(dto);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Devolucao sum grouped by i.id_produto, filling Id_Produto and ValorDevolucao; as in the
        /// other grouped methods, products with no matching items do not appear.
        /// </summary>
        public Task<Collection<NotaSaidaCustoDTO>> BuscarDevolucaoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                var dto = new Collection<NotaSaidaCustoDTO>();
                using var connection = new NpgsqlConnection(AppConnection.ConnectionString);
                connection.Open();

                var sql = $"SELECT i.id_produto, COALESCE(SUM(i.valortotal + i.valoripi + i.valoricmssubstituicao + i.valorfcpst - i.valordesconto), 0) AS valordevolucao FROM public.notasaida n INNER JOIN public.notasaidaitem i on i.id_notasaida = n.id INNER JOIN public.produto p on p.id = i.id_produto WHERE n.id_loja IN ({string.Join(",", lojasId)}) AND n.datasaida BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND n.id_situacaonotasaida = 1 AND n.id_situacaonfe = 1 AND (i.id_tiposaida IN(SELECT id_tiposaida FROM entradasaidatipodevolucaovenda))";
                var where = string.Empty;
                switch (nivel)
                {
                    case 1:
                        where = $"AND p.mercadologico1 = {mercadologico1}";
                        break;

                    case 2:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2}";
                        break;

                    case 3:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3}";
                        break;

                    case 4:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4}";
                        break;

                    case 5:
                        where = $"AND p.mercadologico1 = {mercadologico1} AND p.mercadologico2 = {mercadologico2} AND p.mercadologico3 = {mercadologico3} AND p.mercadologico4 = {mercadologico4} AND p.mercadologico5 = {mercadologico5}";
                        break;
                }

                using var command = new NpgsqlCommand($"{sql} {where} GROUP BY i.id_produto", connection);
                using var dataReader = command.ExecuteReader(CommandBehavior.Default);
                while (dataReader.Read())
                    dto.Add(new NotaSaidaCustoDTO
                    {
                        Id_Produto = dataReader.GetInt32(0),
                        ValorDevolucao = dataReader.GetDecimal(1)
                    });

                return Task.FromResult(dto);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Goods out per store, product and exit type (RelatorioConta) in the period, with the
        /// product's stock value at cost on the first and last day, for AnalyticsAppService.GetReports.
        /// </summary>
        public Task<List<NotaSaidaCustoDTO>> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter)
        {
            // Unlike the methods above, this one has no try/catch, so Npgsql and mapping
            // exceptions reach the caller with their own type, and the id_loja list and both dates
            // are bound as parameters instead of written into the SQL.
            var lista = new List<NotaSaidaCustoDTO>();
            using var conn = new NpgsqlConnection(AppConnection.ConnectionString);
            conn.Open();
            // Each group is one id_loja, product and t.descricao, so a product whose items carry
            // two tiposaida descriptions yields two rows. The value here is SUM(nsi.valortotal)
            // alone, without the tax and discount terms the other queries use. Each correlated
            // subquery adds estoque * custocomimposto for the group's id_loja and product on
            // exactly that day: 10 units at 2.5 give 25, and a day with no estoque row gives 0.
            using var cmd = new NpgsqlCommand(
                @"SELECT ns.id_loja, l.descricao, nsi.id_produto, COALESCE(p.mercadologico1, 0), COALESCE(t.descricao, ''), COALESCE(SUM(nsi.valortotal), 0),
                    COALESCE((SELECT SUM(e.estoque * e.custocomimposto) FROM public.estoque e WHERE e.id_loja = ns.id_loja AND e.id_produto = nsi.id_produto AND e.data = @dataInicial), 0),
                    COALESCE((SELECT SUM(e.estoque * e.custocomimposto) FROM public.estoque e WHERE e.id_loja = ns.id_loja AND e.id_produto = nsi.id_produto AND e.data = @dataFinal), 0)
                FROM public.notasaida ns INNER JOIN public.notasaidaitem nsi ON nsi.id_notasaida = ns.id INNER JOIN public.loja l ON l.id = ns.id_loja
                INNER JOIN public.produto p ON p.id = nsi.id_produto LEFT JOIN public.tiposaida t ON t.id = nsi.id_tiposaida
                WHERE ns.id_loja = ANY(@lojasId) AND ns.datasaida BETWEEN @dataInicial AND @dataFinal AND ns.id_situacaonotasaida = 1 AND ns.id_situacaonfe = 1 AND nsi.id_tiposaida IN (SELECT id_tiposaida FROM public.entradasaidatiposaida)
                GROUP BY ns.id_loja, l.descricao, nsi.id_produto, p.mercadologico1, t.descricao", conn);
            // A null LojasId becomes an empty array, for which ANY matches nothing and the method
            // returns an empty list.
            cmd.Parameters.AddWithValue("lojasId", (filter.LojasId ?? []).ToArray());
            // Binding as NpgsqlDbType.Date after taking .Date drops the time of day, so BETWEEN
            // covers whole days at both ends and the estoque lookups compare against a plain date.
            cmd.Parameters.AddWithValue("dataInicial", NpgsqlTypes.NpgsqlDbType.Date, filter.DataInicial.Date);
            cmd.Parameters.AddWithValue("dataFinal", NpgsqlTypes.NpgsqlDbType.Date, filter.DataFinal.Date);
            using var dr = cmd.ExecuteReader();
            // Column 2 fills both Id_Produto and ProdutoId; a product with NULL mercadologico1 is
            // reported with MercadologicoId 0, and an item with no tiposaida row gets an empty
            // RelatorioConta from COALESCE.
            while (dr.Read())
                lista.Add(new NotaSaidaCustoDTO { Id_Loja = dr.GetInt32(0), LojaApelido = dr.GetString(1), Id_Produto = dr.GetInt32(2), ProdutoId = dr.GetInt32(2), MercadologicoId = dr.GetInt32(3), RelatorioConta = dr.GetString(4), ValorSaida = dr.GetDecimal(5), ValorEstoqueInicial = dr.GetDecimal(6), ValorEstoqueFinal = dr.GetDecimal(7) });
            return Task.FromResult(lista);
        }
    }
}

/*
 * Reads receivables (recebercaixa) and their payment items (recebercaixaitem) from PostgreSQL
 * through Npgsql and turns them into per-store, per-date totals for financial statements,
 * cash-flow entries, average collection term and card-fee reports. Each public method opens its
 * own connection, builds one SQL text, binds the receivable-type id list as an integer array where
 * the SQL uses one, and maps each result row by column position into a DTO. Several methods pick
 * between a due-date variant, which starts from recebercaixa, and a payment-date variant, which
 * starts from recebercaixaitem. The only shared piece is ConverterIdsTipoRecebivel, which every
 * array-binding method uses to turn the caller's id string into that array. Results come back
 * already ordered by store and date, wrapped in a completed Task.
 */
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.Enums;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// Every method opens and closes its own connection from AppConnection.ConnectionString and
    /// keeps nothing in fields, so calls share no state and can run in any order or at the same
    /// time.
    /// </summary>
    public class ReceberCaixaRepository : RepositoryBase, IReceberCaixaRepository
    {
        private static int[] ConverterIdsTipoRecebivel(string ids)
        {
            // Null, empty or blank input gives an empty array. Bound into = ANY it matches no row,
            // so those methods return an empty list. Bound into <> ALL it lets every row through.
            if (string.IsNullOrWhiteSpace(ids))
                return new int[0];

            // RemoveEmptyEntries drops the gaps left by doubled or trailing commas, and Trim
            // strips spaces, so "3, 7,,12," becomes [3, 7, 12]. A piece that is not a whole number
            // makes int.Parse throw FormatException, which the calling method's catch rewraps.
            return ids.Split(',', StringSplitOptions.RemoveEmptyEntries)
                      .Select(x => int.Parse(x.Trim()))
                      .ToArray();
        }

        /// <summary>
        /// Returns daily totals for the receivable types listed in id_tiporecebivel, by due date or
        /// by payment date. Deduction and addition are the literal 0 in both SQL variants, so
        /// ValorLiquido always equals ValorParcela here.
        /// </summary>
        public Task<List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>> BuscarTipoRecebivelPor(int id_loja, string id_tiporecebivel, DateTime dataInicial, DateTime dataFinal, string tipoData)
        {
            // The try spans parsing the id list, opening the connection, running the query and
            // reading rows, so a failure in any of them leaves through the catch below.
            try
            {
                var query = string.Empty;
                // Filled row by row from the reader. It stays an empty list, never null, when no
                // receivable matches.
                List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO> demonstrativoFinanceiroRecebimentoCaixaOutput = new List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>();

                // The using block closes the connection both when the method returns and when an
                // exception escapes.
                using (NpgsqlConnection sqlCon = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    sqlCon.Open();

                    // The comparison is exact and case-sensitive. Only "V" groups recebercaixa
                    // rows by datavencimento; "v", null or any other text takes the second query,
                    // which sums recebercaixaitem values grouped by datapagamento under the column
                    // name datavencimento.
                    if (tipoData == "V")
                        query = $"SELECT 0 AS id, id_loja, datavencimento, SUM(valor) AS valorparcela, 0 AS valordeducao, 0 AS valoracrescimo, SUM(valor) AS valorliquido " +
                                $"FROM( SELECT r.id_loja, r.id_tiporecebivel, v.descricao, r.datavencimento, r.valor " +
                                $"FROM recebercaixa r LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                                $"WHERE r.id_loja = {id_loja} AND r.datavencimento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND id_tiporecebivel = ANY(@id_tiporecebivel)) AS recebercaixa " +
                                $"GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento";
                    else
                        query = $"SELECT 0 AS id, r.id_loja, i.datapagamento AS datavencimento, SUM(i.valor) AS valorparcela, 0 AS valordeducao, 0 AS valoracrescimo, SUM(i.valor) AS valorliquido " +
                                $"FROM recebercaixaitem i LEFT JOIN recebercaixa r ON r.id = i.id_recebercaixa " +
                                $"LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                                $"WHERE r.id_loja = {id_loja} and i.datapagamento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' " +
                                $"AND r.id_tiporecebivel = ANY(@id_tiporecebivel) GROUP BY r.id_loja, i.datapagamento ORDER BY r.id_loja, i.datapagamento";

                    // Both date bounds are written as yyyy-MM-dd, so any time of day is dropped,
                    // and BETWEEN includes both end days. A range from one day to the same day
                    // therefore covers that whole day.
                    using (NpgsqlCommand cmd = new NpgsqlCommand(query, sqlCon))
                    {
                        // AddWithValue with an int[] sends a PostgreSQL integer array. The name
                        // without "@" matches the @id_tiporecebivel placeholder in the SQL text.
                        cmd.Parameters.AddWithValue("id_tiporecebivel", ConverterIdsTipoRecebivel(id_tiporecebivel));

                        // Rows arrive sorted by store and then date, because of the ORDER BY, and
                        // the list keeps that order.
                        using (NpgsqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (rdr.Read())
                            {
                                // The ordinals follow the SELECT list exactly: id, store, date,
                                // parcela, deducao, acrescimo, liquido. Adding or reordering SQL
                                // columns requires shifting these indexes too.
                                demonstrativoFinanceiroRecebimentoCaixaOutput.Add(new DemonstrativoFinanceiroRecebimentoCaixaOutputDTO()
                                {
                                    Id = rdr.GetInt32(0),
                                    Id_Loja = rdr.GetInt32(1),
                                    DataVencimento = rdr.GetDateTime(2),
                                    ValorParcela = rdr.GetDecimal(3),
                                    ValorDeducao = rdr.GetDecimal(4),
                                    ValorAcrescimo = rdr.GetDecimal(5),
                                    ValorLiquido = rdr.GetDecimal(6)
                            });
                            }
                        }
                    }

                    // All database work has already finished by this point, so the caller receives
                    // an already completed Task.
                    return Task.FromResult(demonstrativoFinanceiroRecebimentoCaixaOutput);
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception carrying only the original message.
                // Callers cannot catch Npgsql or FormatException types by name.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns daily card totals for one card kind (id_tipocartaotef), leaving out the
        /// receivable types listed in id_tiporecebivel. Deductions, additions and a net value come
        /// from the payment items.
        /// </summary>
        public Task<List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>> BuscarCartaoPor(int id_loja, string id_tiporecebivel, int id_tipocartaotef, DateTime dataInicial, DateTime dataFinal, string tipoData)
        {
            try
            {
                var query = string.Empty;
                List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO> demonstrativoFinanceiroRecebimentoCaixaOutput = new List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>();

                using (NpgsqlConnection sqlCon = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    sqlCon.Open();

                    // The due-date variant sums each receivable's item multa, juros, desconto and
                    // taxa in correlated subqueries. COALESCE makes a receivable with no items
                    // count 0 rather than null. Example: valor 100 with items totalling juros 2,
                    // multa 1, desconto 5 and taxa 3 gives parcela 100, deducao 8, acrescimo 2 and
                    // liquido 100+2+1-5-3 = 95. Multa adds to liquido but not to valoracrescimo.
                    if (tipoData == "V")
                        query = $"SELECT 0 AS id, id_loja, datavencimento, SUM(valor) AS valorparcela, SUM(valordesconto + valortaxa) AS valordeducao, SUM(valorjuros) AS valoracrescimo, SUM(valor + valorjuros + valormulta - valordesconto - valortaxa) AS valorliquido " +
                                $"FROM( SELECT r.id_loja, r.id_tiporecebivel, v.descricao, r.datavencimento, r.valor, " +
                                $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valormulta, " +
                                $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valorjuros, " +
                                $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valordesconto, " +
                                $"(SELECT COALESCE(SUM(valortaxa), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valortaxa " +
                                $"FROM recebercaixa r LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                                $"WHERE r.id_loja = {id_loja} AND r.datavencimento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND id_tipocartaotef = ({id_tipocartaotef}) AND id_tiporecebivel <> ALL(@id_tiporecebivel)) AS recebercaixa " +
                                $"GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento";
                    else
                        query = $"SELECT 0 AS id, r.id_loja, i.datapagamento AS datavencimento, SUM(i.valor) AS valorparcela, SUM(i.valordesconto + i.valortaxa) AS valordeducao, SUM(i.valorjuros) AS valoracrescimo, SUM(i.valor + i.valorjuros + i.valormulta - i.valordesconto - i.valortaxa) AS valorliquido " +
                                $"FROM recebercaixaitem i LEFT JOIN recebercaixa r ON r.id = i.id_recebercaixa " +
                                $"LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                                $"WHERE r.id_loja = {id_loja} and i.datapagamento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' " +
                                $"AND v.id_tipocartaotef = ({id_tipocartaotef}) AND r.id_tiporecebivel <> ALL(@id_tiporecebivel) GROUP BY r.id_loja, i.datapagamento ORDER BY r.id_loja, i.datapagamento";

                    // In the payment-date variant, every figure comes from the items themselves,
                    // grouped by datapagamento, so valorparcela is the sum of item values paid
                    // that day rather than the receivable's own valor. The WHERE on r.id_loja
                    // drops items whose parent receivable is missing.
                    using (NpgsqlCommand cmd = new NpgsqlCommand(query, sqlCon))
                    {
                        // Here the array is used with <> ALL, so listed types are excluded. An
                        // empty or blank id string excludes nothing and keeps every receivable of
                        // the chosen card kind.
                        cmd.Parameters.AddWithValue("id_tiporecebivel", ConverterIdsTipoRecebivel(id_tiporecebivel));

                        using (NpgsqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (rdr.Read())
                            {
                                // The same seven-column layout as in BuscarTipoRecebivelPor, but
                                // here deducao, acrescimo and liquido come from real item sums.
                                demonstrativoFinanceiroRecebimentoCaixaOutput.Add(new DemonstrativoFinanceiroRecebimentoCaixaOutputDTO()
                                {
                                    Id = rdr.GetInt32(0),
                                    Id_Loja = rdr.GetInt32(1),
                                    DataVencimento = rdr.GetDateTime(2),
                                    ValorParcela = rdr.GetDecimal(3),
                                    ValorDeducao = rdr.GetDecimal(4),
                                    ValorAcrescimo = rdr.GetDecimal(5),
                                    ValorLiquido = rdr.GetDecimal(6)
                                });
                            }
                        }
                    }

                    // Returned as a completed Task, so the sorted list is fully built before the
                    // caller sees it.
                    return Task.FromResult(demonstrativoFinanceiroRecebimentoCaixaOutput);
                }
            }
            catch (Exception ex)
            {
                // Failures are wrapped the same way as in the other methods, keeping only the
                // message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the same statement as the card query but for receivables whose card kind is
        /// null. Those are the non-card receivables, minus the types listed in id_tiporecebivel.
        /// </summary>
        public Task<List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>> BuscarOutrosPor(int id_loja, string id_tiporecebivel, DateTime dataInicial, DateTime dataFinal, string tipoData)
        {
            try
            {
                var query = string.Empty;
                List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO> demonstrativoFinanceiroRecebimentoCaixaOutput = new List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>();

                using (NpgsqlConnection sqlCon = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    sqlCon.Open();

                    // ISNULL is PostgreSQL's postfix form of IS NULL. It is the only filter that
                    // differs from the card method, whose SQL compares id_tipocartaotef with a
                    // given kind instead.
                    if (tipoData == "V")
                        query = $"SELECT 0 AS id, id_loja, datavencimento, SUM(valor) AS valorparcela, SUM(valordesconto + valortaxa) AS valordeducao, SUM(valorjuros) AS valoracrescimo, SUM(valor + valorjuros + valormulta - valordesconto - valortaxa) AS valorliquido " +
                                $"FROM( SELECT r.id_loja, r.id_tiporecebivel, v.descricao, r.datavencimento, r.valor, " +
                                $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valormulta, " +
                                $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valorjuros, " +
                                $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valordesconto, " +
                                $"(SELECT COALESCE(SUM(valortaxa), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valortaxa " +
                                $"FROM recebercaixa r LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                                $"WHERE r.id_loja = {id_loja} AND r.datavencimento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND id_tipocartaotef ISNULL AND id_tiporecebivel <> ALL(@id_tiporecebivel)) AS recebercaixa " +
                                $"GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento";
                    else
                        query = $"SELECT 0 AS id, r.id_loja, i.datapagamento AS datavencimento, SUM(i.valor) AS valorparcela, SUM(i.valordesconto + i.valortaxa) AS valordeducao, SUM(i.valorjuros) AS valoracrescimo, SUM(i.valor + i.valorjuros + i.valormulta - i.valordesconto - i.valortaxa) AS valorliquido " +
                                $"FROM recebercaixaitem i LEFT JOIN recebercaixa r ON r.id = i.id_recebercaixa " +
                                $"LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                                $"WHERE r.id_loja = {id_loja} and i.datapagamento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' " +
                                $"AND v.id_tipocartaotef ISNULL AND r.id_tiporecebivel <> ALL(@id_tiporecebivel) GROUP BY r.id_loja, i.datapagamento ORDER BY r.id_loja, i.datapagamento";

                    using (NpgsqlCommand cmd = new NpgsqlCommand(query, sqlCon))
                    {
                        // With an empty id string the <> ALL filter keeps every non-card
                        // receivable in the store and date range.
                        cmd.Parameters.AddWithValue("id_tiporecebivel", ConverterIdsTipoRecebivel(id_tiporecebivel));

                        using (NpgsqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (rdr.Read())
                            {
                                // The ordinals and formulas match the card statement, so the
                                // liquido rule (valor + juros + multa − desconto − taxa) holds
                                // here too.
                                demonstrativoFinanceiroRecebimentoCaixaOutput.Add(new DemonstrativoFinanceiroRecebimentoCaixaOutputDTO()
                                {
                                    Id = rdr.GetInt32(0),
                                    Id_Loja = rdr.GetInt32(1),
                                    DataVencimento = rdr.GetDateTime(2),
                                    ValorParcela = rdr.GetDecimal(3),
                                    ValorDeducao = rdr.GetDecimal(4),
                                    ValorAcrescimo = rdr.GetDecimal(5),
                                    ValorLiquido = rdr.GetDecimal(6)
                                });
                            }
                        }
                    }

                    return Task.FromResult(demonstrativoFinanceiroRecebimentoCaixaOutput);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns daily sums of the receivable valor, by due date only, for the types listed in
        /// id_tiporecebivel. Every row is tagged as Dinheiro.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarDinheiroPor(int id_loja, string id_tiporecebivel, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var query = string.Empty;
                List<MovimentoFinanceiroOutputDTO> movimentoFinanceiroOutput = new List<MovimentoFinanceiroOutputDTO>();

                using (NpgsqlConnection sqlCon = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    sqlCon.Open();

                    // No item adjustments are applied, so ValorLiquido is just the sum of
                    // recebercaixa.valor per store and due date. For example, receivables of 50
                    // and 30 due on the same day give one row of 80.
                    query = $"SELECT 0 AS id, recebercaixa.id_loja, recebercaixa.datavencimento, SUM(recebercaixa.valor) AS valorliquido FROM recebercaixa WHERE id_loja = {id_loja} AND datavencimento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND id_tiporecebivel = ANY(@id_tiporecebivel) GROUP BY recebercaixa.id_loja, recebercaixa.datavencimento ORDER BY recebercaixa.id_loja, recebercaixa.datavencimento";

                    using (NpgsqlCommand cmd = new NpgsqlCommand(query, sqlCon))
                    {
                        // Bound with = ANY, so an empty or blank id string returns an empty list.
                        cmd.Parameters.AddWithValue("id_tiporecebivel", ConverterIdsTipoRecebivel(id_tiporecebivel));

                        using (NpgsqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (rdr.Read())
                            {
                                // Tipo is set in code, not read from SQL, and the column ordinals
                                // stop at 3 because the query selects four columns.
                                movimentoFinanceiroOutput.Add(new MovimentoFinanceiroOutputDTO()
                                {
                                    Id = rdr.GetInt32(0),
                                    Id_Loja = rdr.GetInt32(1),
                                    Tipo = ETipoFinanceiro.Dinheiro,
                                    DataVencimento = rdr.GetDateTime(2),
                                    ValorLiquido = rdr.GetDecimal(3)
                                });
                            }
                        }
                    }

                    return Task.FromResult(movimentoFinanceiroOutput);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same totals as BuscarDinheiroPor for the listed types, tagged as CarteiraDigital.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarCarteiraDigitalPor(int id_loja, string id_tiporecebivel, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var query = string.Empty;
                List<MovimentoFinanceiroOutputDTO> movimentoFinanceiroOutput = new List<MovimentoFinanceiroOutputDTO>();

                using (NpgsqlConnection sqlCon = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    sqlCon.Open();

                    // This SELECT has no constant id column, so store, date and value sit at
                    // ordinals 0–2, one position earlier than in the cash query.
                    query = $"SELECT recebercaixa.id_loja, recebercaixa.datavencimento, SUM(recebercaixa.valor) AS valorliquido FROM recebercaixa WHERE id_loja = {id_loja} AND datavencimento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND id_tiporecebivel = ANY(@id_tiporecebivel) GROUP BY recebercaixa.id_loja, recebercaixa.datavencimento ORDER BY recebercaixa.id_loja, recebercaixa.datavencimento";

                    using (NpgsqlCommand cmd = new NpgsqlCommand(query, sqlCon))
                    {
                        cmd.Parameters.AddWithValue("id_tiporecebivel", ConverterIdsTipoRecebivel(id_tiporecebivel));

                        using (NpgsqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (rdr.Read())
                            {
                                // Id is fixed at 0 in code to line up with the other movement
                                // rows, whose id column is the SQL literal 0.
                                movimentoFinanceiroOutput.Add(new MovimentoFinanceiroOutputDTO()
                                {
                                    Id = 0,
                                    Id_Loja = rdr.GetInt32(0),
                                    Tipo = ETipoFinanceiro.CarteiraDigital,
                                    DataVencimento = rdr.GetDateTime(1),
                                    ValorLiquido = rdr.GetDecimal(2)
                                });
                            }
                        }
                    }

                    return Task.FromResult(movimentoFinanceiroOutput);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns daily net card values for one card kind by due date, without the breakdown
        /// columns. The types listed in id_tiporecebivel are excluded.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarCartaoPor(int id_loja, string id_tiporecebivel, int id_tipocartaotef, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var query = string.Empty;
                List<MovimentoFinanceiroOutputDTO> movimentoFinanceiroOutput = new List<MovimentoFinanceiroOutputDTO>();

                using (NpgsqlConnection sqlCon = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    sqlCon.Open();

                    // The inner query yields one row per receivable, with its item multa, juros,
                    // desconto and taxa totals. The outer query sums valor + juros + multa −
                    // desconto − taxa per store and due date. Example: two receivables due the
                    // same day, 100 with an item fee of 3 and 50 with no items, give 147.
                    query = $"SELECT 0 AS id, " +
                            $"id_loja, " +
                            $"datavencimento, SUM(valor + valorjuros + valormulta - valordesconto - valortaxa) AS valorliquido " +
                            $"FROM( SELECT r.id, r.id_loja, r.datavencimento, r.valor, " +
                            $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valormulta, " +
                            $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valorjuros, " +
                            $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valordesconto, " +
                            $"(SELECT COALESCE(SUM(valortaxa), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valortaxa " +
                            $"FROM recebercaixa r LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel  " +
                            $"WHERE id_loja = {id_loja} AND datavencimento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND id_tipocartaotef = ({id_tipocartaotef}) AND id_tiporecebivel <> ALL(@id_tiporecebivel) GROUP BY r.id, r.id_loja, r.datavencimento, r.valor) AS recebercaixa " +
                            $"GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento";

                    using (NpgsqlCommand cmd = new NpgsqlCommand(query, sqlCon))
                    {
                        cmd.Parameters.AddWithValue("id_tiporecebivel", ConverterIdsTipoRecebivel(id_tiporecebivel));

                        using (NpgsqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (rdr.Read())
                            {
                                // The card kind passed in, not a column read from the row, sets
                                // Tipo: 0 maps to CartaoCredito and any other value to
                                // CartaoDebito. Every row of one call gets the same Tipo.
                                movimentoFinanceiroOutput.Add(new MovimentoFinanceiroOutputDTO()
                                {
                                    Id = rdr.GetInt32(0),
                                    Id_Loja = rdr.GetInt32(1),
                                    Tipo = (id_tipocartaotef == 0) ? ETipoFinanceiro.CartaoCredito : ETipoFinanceiro.CartaoDebito,
                                    DataVencimento = rdr.GetDateTime(2),
                                    ValorLiquido = rdr.GetDecimal(3)
                                });
                            }
                        }
                    }

                    return Task.FromResult(movimentoFinanceiroOutput);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns, per store, the average number of days between emission and due date for
        /// receivables that fall due in the range.
        /// </summary>
        public Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var query = string.Empty;
                List<PrazoMedioRecebimentoOutputDTO> prazoMedioRecebimentoOutput = new List<PrazoMedioRecebimentoOutputDTO>();

                using (NpgsqlConnection sqlCon = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    sqlCon.Open();

                    // ROUND(AVG(...), 0) rounds to a whole number of days. Gaps of 30, 30 and 45
                    // average 35. Gaps of 30 and 31 average 30.5, which PostgreSQL rounds to 31.
                    // The query gives at most one row, since it groups only by the single store,
                    // and no row when nothing is due in the range.
                    query = $"SELECT 0 AS id, r.id_loja, ROUND(AVG(r.datavencimento - r.dataemissao), 0) AS prazomedio " +
                            $"FROM recebercaixa r WHERE r.id_loja = {id_loja} AND r.datavencimento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' GROUP BY r.id_loja";

                    using (NpgsqlCommand cmd = new NpgsqlCommand(query, sqlCon))
                    {
                        using (NpgsqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (rdr.Read())
                            {
                                // No id parameter is bound here, because this query has no array
                                // filter.
                                prazoMedioRecebimentoOutput.Add(new PrazoMedioRecebimentoOutputDTO()
                                {
                                    Id = rdr.GetInt32(0),
                                    Id_Loja = rdr.GetInt32(1),
                                    PrazoMedio = rdr.GetInt32(2)
                                });
                            }
                        }
                    }

                    return Task.FromResult(prazoMedioRecebimentoOutput);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns, per store and emission date, the fee already recorded on payment items and a
        /// predicted fee from the configured rate. The SQL applies no card filter, so every
        /// receivable with a matching recebivelconfiguracao rate takes part.
        /// </summary>
        public Task<List<DemonstrativoGerencialRecebimentoTaxaOutputDTO>> BuscarTaxaCartaoPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var query = string.Empty;
                List<DemonstrativoGerencialRecebimentoTaxaOutputDTO> demonstrativoGerencialRecebimentoTaxaOutput = new List<DemonstrativoGerencialRecebimentoTaxaOutputDTO>();

                using (NpgsqlConnection sqlCon = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    sqlCon.Open();

                    // For each receivable: with no recorded item fee, the predicted fee is valor ×
                    // taxa / 100; otherwise it is (valor − sum of item values) × taxa / 100.
                    // Example with a 2.5 rate: valor 200 with no items gives 5.00, and the same
                    // receivable with items paying 150 and a fee recorded gives 1.25. With no
                    // configuration row the rate is null and the result becomes 0.
                    query = $"SELECT 0 AS id, id_loja, dataemissao, SUM(valortaxa) AS valortaxa, SUM(taxaprevista) AS taxaprevista FROM(" +
                            $"SELECT r.id, r.id_loja, r.dataemissao, " +
                            $"COALESCE(SUM(i.valortaxa), 0)::numeric(18, 2) AS valortaxa, " +
                            $"CASE WHEN SUM(i.valortaxa) isnull THEN COALESCE(r.valor * c.taxa / 100, 0)::numeric(18, 2) ELSE COALESCE((r.valor - SUM(i.valor)) * c.taxa / 100, 0)::numeric(18, 2) END AS taxaprevista " +
                            $"FROM recebercaixa r LEFT JOIN recebercaixaitem i ON i.id_recebercaixa = r.id " +
                            $"LEFT JOIN recebivelconfiguracao c ON c.id_loja = r.id_loja AND c.id_tiporecebivel = r.id_tiporecebivel " +
                            $"WHERE r.id_loja = {id_loja} AND r.dataemissao BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' " +
                            $"GROUP BY  r.id, r.id_loja, r.dataemissao, c.taxa) AS recebercaixa GROUP BY id_loja, dataemissao ORDER BY id_loja, dataemissao";

                    using (NpgsqlCommand cmd = new NpgsqlCommand(query, sqlCon))
                    {
                        using (NpgsqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (rdr.Read())
                            {
                                // Both amounts were cast to numeric(18,2) per receivable before
                                // the outer SUM, so each daily total adds already-rounded cents.
                                demonstrativoGerencialRecebimentoTaxaOutput.Add(new DemonstrativoGerencialRecebimentoTaxaOutputDTO()
                                {
                                    Id = rdr.GetInt32(0),
                                    Id_Loja = rdr.GetInt32(1),
                                    DataEmissao = rdr.GetDateTime(2),
                                    ValorTaxa = rdr.GetDecimal(3),
                                    TaxaPrevista = rdr.GetDecimal(4),
                                });
                            }
                        }
                    }

                    return Task.FromResult(demonstrativoGerencialRecebimentoTaxaOutput);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns cash-flow entries for non-card receivables of several stores. It lists open
        /// receivables (situacao 0) by due date, or paid ones (situacao 1) by payment date, one row
        /// per store, date and receivable description.
        /// </summary>
        public Task<List<FluxoFinanceiroEntradaDTO>> BuscarReceberCaixaPor(List<int> lojasId, Domain.Enums.ETipoData tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var query = string.Empty;
                List<FluxoFinanceiroEntradaDTO> fluxoFinanceiroEntradaDTO = new List<FluxoFinanceiroEntradaDTO>();

                using (NpgsqlConnection sqlCon = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    sqlCon.Open();

                    // Any ETipoData value other than DataVencimento selects the payment-date query
                    // in the else branch.
                    if (tipoData == Domain.Enums.ETipoData.DataVencimento)
                    {
                        // The store ids are written straight into IN (...). An empty list produces
                        // IN (), which PostgreSQL rejects, so the call throws. Valorrecebido is
                        // each receivable's net item total. Valortaxaprevista applies the
                        // configured rate to the part still outstanding. Example with a 3 rate:
                        // valor 100 and one item of 40 with taxa 1 give recebido 39, outstanding
                        // 100−1−39 = 60, and a predicted fee of 1.80. Taxaprevista in the output
                        // is the sum of the rates of the receivables in each group.
                        query = $"SELECT id_loja, descricao, datavencimento, SUM(valor) As valor, SUM(valorjuros) AS valorjuros, SUM(valormulta) AS valormulta, SUM(valordesconto) AS valordesconto, COALESCE(SUM(valortaxa), 0) AS valortaxa, SUM(valorrecebido) AS valorrecebido, COALESCE(SUM(taxaprevista), 0) AS taxaprevista, COALESCE(SUM((valor + valorjuros + valormulta - valordesconto - valortaxa - valorrecebido) * taxaprevista / 100), 0)::numeric(18, 2) AS valortaxaprevista FROM(" +
                                $"SELECT r.id, r.id_loja, r.id_tiporecebivel, v.descricao, r.datavencimento, id_tipocartaotef, r.valor, " +
                                $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebercaixaitem a WHERE a.id_recebercaixa = r.id) AS valormulta, " +
                                $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebercaixaitem a WHERE a.id_recebercaixa = r.id) AS valorjuros, " +
                                $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebercaixaitem a WHERE a.id_recebercaixa = r.id) AS valordesconto, " +
                                $"(SELECT COALESCE(SUM(valortaxa), 0) FROM recebercaixaitem a WHERE a.id_recebercaixa = r.id) AS valortaxa, " +
                                $"(SELECT COALESCE(taxa, 0) FROM recebivelconfiguracao a WHERE a.id_loja = r.id_loja AND a.id_tiporecebivel = r.id_tiporecebivel ) AS taxaprevista, " +
                                $"(SELECT COALESCE(SUM(valor + valorjuros + valormulta - valordesconto - valortaxa), 0) FROM recebercaixaitem a WHERE a.id_recebercaixa = r.id) AS valorrecebido " +
                                $"FROM recebercaixa r LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                                $"WHERE r.id_loja IN ({string.Join(",", lojasId)}) AND r.datavencimento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND v.id_tipocartaotef IS NUll AND id_situacaorecebercaixa = 0 GROUP BY r.id, r.id_loja, r.id_tiporecebivel, v.descricao, r.datavencimento, v.id_tipocartaotef) AS recebercaixa " +
                                $"GROUP BY id_loja, datavencimento, id_tiporecebivel, descricao, id_tipocartaotef ORDER BY id_loja, datavencimento";

                        using (NpgsqlCommand cmd = new NpgsqlCommand(query, sqlCon))
                        {
                            using (NpgsqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.Default))
                            {
                                while (rdr.Read())
                                {
                                    // TipoData echoes the caller's choice, so consumers can tell
                                    // the due-date rows from the payment-date rows.
                                    fluxoFinanceiroEntradaDTO.Add(new FluxoFinanceiroEntradaDTO()
                                    {
                                        Id_Loja = rdr.GetInt32(0),
                                        TipoRecebivel = rdr.GetString(1),
                                        TipoData = tipoData,
                                        Data = rdr.GetDateTime(2),
                                        Valor = rdr.GetDecimal(3),
                                        ValorJuros = rdr.GetDecimal(4),
                                        ValorMulta = rdr.GetDecimal(5),
                                        ValorDesconto = rdr.GetDecimal(6),
                                        ValorTaxa = rdr.GetDecimal(7),
                                        ValorRecebido = rdr.GetDecimal(8),
                                        TaxaPrevista = rdr.GetDecimal(9),
                                        ValorTaxaPrevista = rdr.GetDecimal(10)
                                });
                                }
                            }
                        }
                    }
                    else
                    {
                        // The payment-date query reads paid receivables from their items grouped
                        // by datapagamento. Valorrecebido is the sum of item values, and no
                        // predicted-fee columns are selected.
                        query = $"SELECT r.id_loja, v.descricao, i.datapagamento, SUM(r.valor) AS valor, SUM(valorjuros) AS valorjuros, SUM(valormulta) AS valormulta, SUM(i.valordesconto) AS valordesconto, COALESCE(SUM(i.valortaxa), 0) AS valortaxa, SUM(i.valor) AS valorrecebido " +
                                $"FROM recebercaixaitem i LEFT JOIN recebercaixa r ON r.id = i.id_recebercaixa " +
                                $"LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                                $"WHERE r.id_loja IN ({string.Join(",", lojasId)}) AND i.datapagamento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND v.id_tipocartaotef IS NUll AND id_situacaorecebercaixa = 1 " +
                                $"GROUP BY r.id_loja, v.descricao, i.datapagamento ORDER BY r.id_loja, i.datapagamento";

                        using (NpgsqlCommand cmd = new NpgsqlCommand(query, sqlCon))
                        {
                            using (NpgsqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.Default))
                            {
                                while (rdr.Read())
                                {
                                    // With only nine columns read, TaxaPrevista and
                                    // ValorTaxaPrevista are left unassigned for payment-date rows.
                                    fluxoFinanceiroEntradaDTO.Add(new FluxoFinanceiroEntradaDTO()
                                    {
                                        Id_Loja = rdr.GetInt32(0),
                                        TipoRecebivel = rdr.GetString(1),
                                        TipoData = tipoData,
                                        Data = rdr.GetDateTime(2),
                                        Valor = rdr.GetDecimal(3),
                                        ValorJuros = rdr.GetDecimal(4),
                                        ValorMulta = rdr.GetDecimal(5),
                                        ValorDesconto = rdr.GetDecimal(6),
                                        ValorTaxa = rdr.GetDecimal(7),
                                        ValorRecebido = rdr.GetDecimal(8)
                                });
                                }
                            }
                        }
                    }

                    return Task.FromResult(fluxoFinanceiroEntradaDTO);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The card counterpart of BuscarReceberCaixaPor. It keeps only receivables whose type has
        /// a card kind and reports each card kind, type id and type description separately.
        /// </summary>
        public Task<List<FluxoFinanceiroEntradaDTO>> BuscarReceberCaixaCreditoDebitoPor(List<int> lojasId, Domain.Enums.ETipoData tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var query = string.Empty;
                List<FluxoFinanceiroEntradaDTO> fluxoFinanceiroEntradaDTO = new List<FluxoFinanceiroEntradaDTO>();

                using (NpgsqlConnection sqlCon = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    sqlCon.Open();

                    // As in the non-card method, any value other than DataVencimento selects the
                    // payment-date branch.
                    if (tipoData == Domain.Enums.ETipoData.DataVencimento)
                    {
                        // The due-date logic matches the non-card version: open receivables, item
                        // sums per receivable and a predicted fee on the outstanding part.
                        // Grouping also by card kind and type id keeps credit and debit, and each
                        // brand, on separate rows.
                        query = $"SELECT id_loja, id_tipocartaotef, id_tiporecebivel, descricao, datavencimento, SUM(valor) As valor, SUM(valorjuros) AS valorjuros, SUM(valormulta) AS valormulta, SUM(valordesconto) AS valordesconto, SUM(valortaxa) AS valortaxa, SUM(valorrecebido) AS valorrecebido, COALESCE(SUM(taxaprevista), 0) AS taxaprevista, COALESCE(SUM((valor + valorjuros + valormulta - valordesconto - valortaxa - valorrecebido) * taxaprevista / 100), 0)::numeric(18, 2) AS valortaxaprevista FROM(" +
                                $"SELECT r.id, r.id_loja, r.datavencimento, id_tipocartaotef, r.id_tiporecebivel, v.descricao, r.valor, " +
                                $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebercaixaitem a WHERE a.id_recebercaixa = r.id) AS valormulta, " +
                                $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebercaixaitem a WHERE a.id_recebercaixa = r.id) AS valorjuros, " +
                                $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebercaixaitem a WHERE a.id_recebercaixa = r.id) AS valordesconto, " +
                                $"(SELECT COALESCE(SUM(valortaxa), 0) FROM recebercaixaitem a WHERE a.id_recebercaixa = r.id) AS valortaxa, " +
                                $"(SELECT COALESCE(taxa, 0) FROM recebivelconfiguracao a WHERE a.id_loja = r.id_loja AND a.id_tiporecebivel = r.id_tiporecebivel ) AS taxaprevista, " +
                                $"(SELECT COALESCE(SUM(valor + valorjuros + valormulta - valordesconto - valortaxa), 0) FROM recebercaixaitem a WHERE a.id_recebercaixa = r.id) AS valorrecebido " +
                                $"FROM recebercaixa r LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                                $"WHERE r.id_loja IN ({string.Join(",", lojasId)}) AND r.datavencimento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND id_situacaorecebercaixa = 0 AND v.id_tipocartaotef IS NOT NUll GROUP BY r.id, r.id_loja, r.datavencimento, v.id_tipocartaotef, r.id_tiporecebivel, v.descricao) AS recebercaixa " +
                                $"GROUP BY id_loja, datavencimento, id_tipocartaotef, id_tiporecebivel, descricao ORDER BY id_loja, datavencimento";

                        using (NpgsqlCommand cmd = new NpgsqlCommand(query, sqlCon))
                        {
                            using (NpgsqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.Default))
                            {
                                while (rdr.Read())
                                {
                                    // The card kind becomes display text: 0 gives "CARTÃO CRÉDITO"
                                    // and any other value gives "CARTÃO DÉBITO". The type
                                    // description goes to Bandeira rather than TipoRecebivel.
                                    fluxoFinanceiroEntradaDTO.Add(new FluxoFinanceiroEntradaDTO()
                                    {
                                        Id_Loja = rdr.GetInt32(0),
                                        TipoRecebivel = (rdr.GetInt32(1) == 0) ? "CARTÃO CRÉDITO" : "CARTÃO DÉBITO",
                                        Id_TipoRecebivel = rdr.GetInt32(2),
                                        Bandeira = rdr.GetString(3),
                                        TipoData = tipoData,
                                        Data = rdr.GetDateTime(4),
                                        Valor = rdr.GetDecimal(5),
                                        ValorJuros = rdr.GetDecimal(6),
                                        ValorMulta = rdr.GetDecimal(7),
                                        ValorDesconto = rdr.GetDecimal(8),
                                        ValorTaxa = rdr.GetDecimal(9),
                                        ValorRecebido = rdr.GetDecimal(10),
                                        TaxaPrevista = rdr.GetDecimal(11),
                                        ValorTaxaPrevista = rdr.GetDecimal(12),
                                });
                                }
                            }
                        }
                    }
                    else
                    {
                        // In the payment-date card query, both valor and valorrecebido are
                        // SUM(i.valor), so they always match. The fee is COALESCEd to 0 when items
                        // carry none.
                        query = $"SELECT r.id_loja, v.id_tipocartaotef, r.id_tiporecebivel, v.descricao, i.datapagamento, SUM(i.valor) AS valor, SUM(i.valorjuros) AS valorjuros, SUM(valormulta) AS valormulta, SUM(i.valordesconto) AS valordesconto, COALESCE(SUM(i.valortaxa), 0) AS valortaxa, SUM(i.valor) AS valorrecebido " +
                                $"FROM recebercaixaitem i LEFT JOIN recebercaixa r ON r.id = i.id_recebercaixa " +
                                $"LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                                $"WHERE r.id_loja IN ({string.Join(",", lojasId)}) AND i.datapagamento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND v.id_tipocartaotef IS NOT NUll AND id_situacaorecebercaixa = 1 " +
                                $"GROUP BY r.id_loja, i.datapagamento, v.id_tipocartaotef, r.id_tiporecebivel, v.descricao ORDER BY r.id_loja, i.datapagamento";

                        using (NpgsqlCommand cmd = new NpgsqlCommand(query, sqlCon))
                        {
                            using (NpgsqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.Default))
                            {
                                while (rdr.Read())
                                {
                                    // Mapped with the same ordinals as the due-date card rows
                                    // minus the last two, so the predicted-fee fields stay
                                    // unassigned here.
                                    fluxoFinanceiroEntradaDTO.Add(new FluxoFinanceiroEntradaDTO()
                                    {
                                        Id_Loja = rdr.GetInt32(0),
                                        TipoRecebivel = (rdr.GetInt32(1) == 0) ? "CARTÃO CRÉDITO" : "CARTÃO DÉBITO",
                                        Id_TipoRecebivel = rdr.GetInt32(2),
                                        Bandeira = rdr.GetString(3),
                                        TipoData = tipoData,
                                        Data = rdr.GetDateTime(4),
                                        Valor = rdr.GetDecimal(5),
                                        ValorJuros = rdr.GetDecimal(6),
                                        ValorMulta = rdr.GetDecimal(7),
                                        ValorDesconto = rdr.GetDecimal(8),
                                        ValorTaxa = rdr.GetDecimal(9),
                                        ValorRecebido = rdr.GetDecimal(10)
                                });
                                }
                            }
                        }
                    }

                    // Only one branch fills the list, so every row in a result shares the same
                    // TipoData.
                    return Task.FromResult(fluxoFinanceiroEntradaDTO);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}

/*
 * Reads receivables from a PostgreSQL database through Npgsql and turns them into per-store,
 * per-date totals for financial reports. Each public method opens its own connection from
 * AppConnection.ConnectionString and builds one SQL statement. Most methods then bind the
 * receivable-type id list as the array parameter @ids, produced by ConverterIds. Result rows are
 * read by column position into output DTOs, and the list is returned in an already completed Task.
 * The methods share no instance state, so they can be called in any order, and any failure is
 * rethrown as a plain Exception that carries only the message.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Enums;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// Every query here filters on one store id and an inclusive BETWEEN date range. The range
    /// bounds are written into the SQL as yyyy-MM-dd, so any time-of-day part of dataInicial and
    /// dataFinal is dropped.
    /// </summary>
    public class ReceberCaixaRepository : RepositoryBase, IReceberCaixaRepository
    {
        private static int[] ConverterIds(string ids)
        {
            List<int> lista = new List<int>();

            if (!string.IsNullOrWhiteSpace(ids))
            {
                foreach (string parte in ids.Split(','))
                {
                    // The trims run in this order so that quoted and padded forms both parse. For
                    // example, "' 5'" becomes " 5" after the quotes are removed and "5" after the
                    // second trim. Text that overflows int, such as "99999999999", fails TryParse
                    // and is dropped like any other bad part.
                    if (int.TryParse(parte.Trim().Trim('\'').Trim(), out int valor))
                        lista.Add(valor);
                }
            }

            // Npgsql sends an int[] as a PostgreSQL integer array, which the ANY and ALL operators
            // in the queries compare against.
            return lista.ToArray();
        }

        /// <summary>
        /// Totals receivables whose type is in the id list, per store and date. tipoData "V" groups
        /// receivables by due date, and any other value, including null, groups paid items by
        /// payment date. Deduction and addition are always 0 here, so net equals gross.
        /// </summary>
        public Task<List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>> BuscarTipoRecebivelPor(int id_loja, string id_tiporecebivel, DateTime dataInicial, DateTime dataFinal, string tipoData)
        {
            try
            {
                List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO> resultado = new List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>();

                using (NpgsqlConnection connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // The due-date form sums recebercaixa.valor per (id_loja, datavencimento). For
                    // example, receivables of 100 and 50 due on the same day give one row with
                    // valorparcela 150 and valorliquido 150. The constant columns keep the
                    // seven-column shape that the reader below expects.
                    string sql = $"SELECT 0 AS id, id_loja, datavencimento, SUM(valor) AS valorparcela, 0 AS valordeducao, 0 AS valoracrescimo, SUM(valor) AS valorliquido " +
                                 $"FROM( " +
                                 $"SELECT r.id_loja, r.id_tiporecebivel, v.descricao, r.datavencimento, r.valor " +
                                 $"FROM recebercaixa r " +
                                 $"LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                                 $"WHERE r.id_loja = {id_loja} AND r.datavencimento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND id_tiporecebivel = ANY(@ids)) AS recebercaixa " +
                                 $"GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento";

                    // The comparison is exact and case-sensitive, so "v" takes the payment-date
                    // branch.
                    if (tipoData != "V")
                    {
                        // Each recebercaixaitem row adds its own valor on its datapagamento. That
                        // date is aliased as datavencimento so the same reader mapping applies.
                        // Items with no matching recebercaixa have a NULL r.id_loja, fail the
                        // store filter and are left out.
                        sql = $"SELECT 0 AS id, r.id_loja, i.datapagamento AS datavencimento, SUM(i.valor) AS valorparcela, 0 AS valordeducao, 0 AS valoracrescimo, SUM(i.valor) AS valorliquido " +
                              $"FROM recebercaixaitem i " +
                              $"LEFT JOIN recebercaixa r ON r.id = i.id_recebercaixa " +
                              $"LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                              $"WHERE r.id_loja = {id_loja} and i.datapagamento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND r.id_tiporecebivel = ANY(@ids) " +
                              $"GROUP BY r.id_loja, i.datapagamento ORDER BY r.id_loja, i.datapagamento";
                    }

                    using (NpgsqlCommand comando = new NpgsqlCommand(sql, connection))
                    {
                        // The same parameter name serves both SQL forms, because each form
                        // references @ids exactly once.
                        comando.Parameters.AddWithValue("ids", ConverterIds(id_tiporecebivel));

                        // Column ordinals 0 to 6 must stay in the order of the SELECT list.
                        // Reordering the SQL columns without changing these reads would put values
                        // into the wrong properties.
                        using (NpgsqlDataReader registro = comando.ExecuteReader(CommandBehavior.Default))
                        {
                            while (registro.Read())
                            {
                                resultado.Add(new DemonstrativoFinanceiroRecebimentoCaixaOutputDTO()
                                {
                                    Id = registro.GetInt32(0),
                                    Id_Loja = registro.GetInt32(1),
                                    DataVencimento = registro.GetDateTime(2),
                                    ValorParcela = registro.GetDecimal(3),
                                    ValorDeducao = registro.GetDecimal(4),
                                    ValorAcrescimo = registro.GetDecimal(5),
                                    ValorLiquido = registro.GetDecimal(6),
                                });
                            }
                        }
                    }

                    // All database work has already finished by this point, so callers awaiting
                    // the task get no asynchrony from it.
                    return Task.FromResult(resultado);
                }
            }
            catch (Exception ex)
            {
                // The new exception keeps only the message text. The original exception type,
                // inner exception and stack trace are not carried over.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Totals card receivables of one card type while excluding the listed receivable types.
        /// Deduction is discount plus fee, and addition is interest only. Net is valor + juros +
        /// multa − desconto − taxa, so a fine raises net without showing in the addition column.
        /// For example, valor 100, juros 2, multa 1, desconto 3 and taxa 4 give deduction 7,
        /// addition 2 and net 96.
        /// </summary>
        public Task<List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>> BuscarCartaoPor(int id_loja, string id_tiporecebivel, int id_tipocartaotef, DateTime dataInicial, DateTime dataFinal, string tipoData)
        {
            try
            {
                List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO> resultado = new List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>();

                using (NpgsqlConnection connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // The correlated subqueries sum each receivable's item adjustments, and
                    // COALESCE turns a receivable with no items into zeros instead of NULL. Rows
                    // whose card type is NULL never equal the given id and are excluded. With a
                    // non-empty list, rows with a NULL id_tiporecebivel compare as unknown under
                    // "<> ALL" and are also dropped.
                    string sql = $"SELECT 0 AS id, id_loja, datavencimento, SUM(valor) AS valorparcela, SUM(valordesconto + valortaxa) AS valordeducao, SUM(valorjuros) AS valoracrescimo, SUM(valor + valorjuros + valormulta - valordesconto - valortaxa) AS valorliquido " +
                                 $"FROM( " +
                                 $"SELECT r.id_loja, r.id_tiporecebivel, v.descricao, r.datavencimento, r.valor, " +
                                 $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valormulta, " +
                                 $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valorjuros, " +
                                 $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valordesconto, " +
                                 $"(SELECT COALESCE(SUM(valortaxa), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valortaxa " +
                                 $"FROM recebercaixa r " +
                                 $"LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                                 $"WHERE r.id_loja = {id_loja} AND r.datavencimento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND id_tipocartaotef = ({id_tipocartaotef}) AND id_tiporecebivel <> ALL(@ids)) AS recebercaixa " +
                                 $"GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento";

                    // The payment-date form works directly on item amounts grouped by each item's
                    // datapagamento. It takes the card type from the joined tiporecebivel row.
                    if (tipoData != "V")
                    {
                        sql = $"SELECT 0 AS id, r.id_loja, i.datapagamento AS datavencimento, SUM(i.valor) AS valorparcela, SUM(i.valordesconto + i.valortaxa) AS valordeducao, SUM(i.valorjuros) AS valoracrescimo, SUM(i.valor + i.valorjuros + i.valormulta - i.valordesconto - i.valortaxa) AS valorliquido " +
                              $"FROM recebercaixaitem i " +
                              $"LEFT JOIN recebercaixa r ON r.id = i.id_recebercaixa " +
                              $"LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                              $"WHERE r.id_loja = {id_loja} and i.datapagamento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND v.id_tipocartaotef = ({id_tipocartaotef}) AND r.id_tiporecebivel <> ALL(@ids) " +
                              $"GROUP BY r.id_loja, i.datapagamento ORDER BY r.id_loja, i.datapagamento";
                    }

                    using (NpgsqlCommand comando = new NpgsqlCommand(sql, connection))
                    {
                        comando.Parameters.AddWithValue("ids", ConverterIds(id_tiporecebivel));

                        using (NpgsqlDataReader registro = comando.ExecuteReader(CommandBehavior.Default))
                        {
                            while (registro.Read())
                            {
                                resultado.Add(new DemonstrativoFinanceiroRecebimentoCaixaOutputDTO()
                                {
                                    Id = registro.GetInt32(0),
                                    Id_Loja = registro.GetInt32(1),
                                    DataVencimento = registro.GetDateTime(2),
                                    ValorParcela = registro.GetDecimal(3),
                                    ValorDeducao = registro.GetDecimal(4),
                                    ValorAcrescimo = registro.GetDecimal(5),
                                    ValorLiquido = registro.GetDecimal(6),
                                });
                            }
                        }
                    }

                    return Task.FromResult(resultado);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same totals as the card method, but for receivables whose card-type column is NULL,
        /// still excluding the listed types. ISNULL is PostgreSQL's postfix form of IS NULL.
        /// </summary>
        public Task<List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>> BuscarOutrosPor(int id_loja, string id_tiporecebivel, DateTime dataInicial, DateTime dataFinal, string tipoData)
        {
            try
            {
                List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO> resultado = new List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>();

                using (NpgsqlConnection connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // The due-date form uses the same per-receivable subqueries as the card query,
                    // so a receivable with no items contributes its valor with zero adjustments.
                    string sql = $"SELECT 0 AS id, id_loja, datavencimento, SUM(valor) AS valorparcela, SUM(valordesconto + valortaxa) AS valordeducao, SUM(valorjuros) AS valoracrescimo, SUM(valor + valorjuros + valormulta - valordesconto - valortaxa) AS valorliquido " +
                                 $"FROM( " +
                                 $"SELECT r.id_loja, r.id_tiporecebivel, v.descricao, r.datavencimento, r.valor, " +
                                 $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valormulta, " +
                                 $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valorjuros, " +
                                 $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valordesconto, " +
                                 $"(SELECT COALESCE(SUM(valortaxa), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valortaxa " +
                                 $"FROM recebercaixa r " +
                                 $"LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                                 $"WHERE r.id_loja = {id_loja} AND r.datavencimento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND id_tipocartaotef ISNULL AND id_tiporecebivel <> ALL(@ids)) AS recebercaixa " +
                                 $"GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento";

                    // In the payment-date branch, a receivable whose type has no tiporecebivel row
                    // gets a NULL v.id_tipocartaotef through the LEFT JOIN and is therefore
                    // counted here.
                    if (tipoData != "V")
                    {
                        sql = $"SELECT 0 AS id, r.id_loja, i.datapagamento AS datavencimento, SUM(i.valor) AS valorparcela, SUM(i.valordesconto + i.valortaxa) AS valordeducao, SUM(i.valorjuros) AS valoracrescimo, SUM(i.valor + i.valorjuros + i.valormulta - i.valordesconto - i.valortaxa) AS valorliquido " +
                              $"FROM recebercaixaitem i " +
                              $"LEFT JOIN recebercaixa r ON r.id = i.id_recebercaixa " +
                              $"LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                              $"WHERE r.id_loja = {id_loja} and i.datapagamento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND v.id_tipocartaotef ISNULL AND r.id_tiporecebivel <> ALL(@ids) " +
                              $"GROUP BY r.id_loja, i.datapagamento ORDER BY r.id_loja, i.datapagamento";
                    }

                    using (NpgsqlCommand comando = new NpgsqlCommand(sql, connection))
                    {
                        comando.Parameters.AddWithValue("ids", ConverterIds(id_tiporecebivel));

                        using (NpgsqlDataReader registro = comando.ExecuteReader(CommandBehavior.Default))
                        {
                            while (registro.Read())
                            {
                                resultado.Add(new DemonstrativoFinanceiroRecebimentoCaixaOutputDTO()
                                {
                                    Id = registro.GetInt32(0),
                                    Id_Loja = registro.GetInt32(1),
                                    DataVencimento = registro.GetDateTime(2),
                                    ValorParcela = registro.GetDecimal(3),
                                    ValorDeducao = registro.GetDecimal(4),
                                    ValorAcrescimo = registro.GetDecimal(5),
                                    ValorLiquido = registro.GetDecimal(6),
                                });
                            }
                        }
                    }

                    return Task.FromResult(resultado);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sums recebercaixa.valor per due date for the listed types and tags each row as Dinheiro.
        /// It filters by due date only, and item interest, fines, discounts and fees do not enter
        /// the total.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarDinheiroPor(int id_loja, string id_tiporecebivel, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<MovimentoFinanceiroOutputDTO> resultado = new List<MovimentoFinanceiroOutputDTO>();

                using (NpgsqlConnection connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // Only four columns are selected, so the reader below uses ordinals 0 to 3.
                    string sql = $"SELECT 0 AS id, recebercaixa.id_loja, recebercaixa.datavencimento, SUM(recebercaixa.valor) AS valorliquido " +
                                 $"FROM recebercaixa WHERE id_loja = {id_loja} AND datavencimento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND id_tiporecebivel = ANY(@ids) GROUP BY recebercaixa.id_loja, recebercaixa.datavencimento ORDER BY recebercaixa.id_loja, recebercaixa.datavencimento";

                    using (NpgsqlCommand comando = new NpgsqlCommand(sql, connection))
                    {
                        comando.Parameters.AddWithValue("ids", ConverterIds(id_tiporecebivel));

                        using (NpgsqlDataReader registro = comando.ExecuteReader(CommandBehavior.Default))
                        {
                            while (registro.Read())
                            {
                                resultado.Add(new MovimentoFinanceiroOutputDTO()
                                {
                                    Id = registro.GetInt32(0),
                                    Id_Loja = registro.GetInt32(1),
                                    Tipo = ETipoFinanceiro.Dinheiro,
                                    DataVencimento = registro.GetDateTime(2),
                                    ValorLiquido = registro.GetDecimal(3)
                                });
                            }
                        }
                    }

                    return Task.FromResult(resultado);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Uses the same query shape as the cash method and tags rows as CarteiraDigital.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarCarteiraDigitalPor(int id_loja, string id_tiporecebivel, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<MovimentoFinanceiroOutputDTO> resultado = new List<MovimentoFinanceiroOutputDTO>();

                using (NpgsqlConnection connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // This SELECT has no constant id column, so every ordinal below is one lower
                    // than in the cash method, and Id is set in code instead.
                    string sql = $"SELECT recebercaixa.id_loja, recebercaixa.datavencimento, SUM(recebercaixa.valor) AS valorliquido " +
                                 $"FROM recebercaixa WHERE id_loja = {id_loja} AND datavencimento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND id_tiporecebivel = ANY(@ids) GROUP BY recebercaixa.id_loja, recebercaixa.datavencimento ORDER BY recebercaixa.id_loja, recebercaixa.datavencimento";

                    using (NpgsqlCommand comando = new NpgsqlCommand(sql, connection))
                    {
                        comando.Parameters.AddWithValue("ids", ConverterIds(id_tiporecebivel));

                        using (NpgsqlDataReader registro = comando.ExecuteReader(CommandBehavior.Default))
                        {
                            while (registro.Read())
                            {
                                // Id_Loja is read from ordinal 0, date from 1 and value from 2,
                                // matching the three-column SELECT above.
                                resultado.Add(new MovimentoFinanceiroOutputDTO()
                                {
                                    Id = 0,
                                    Id_Loja = registro.GetInt32(0),
                                    Tipo = ETipoFinanceiro.CarteiraDigital,
                                    DataVencimento = registro.GetDateTime(1),
                                    ValorLiquido = registro.GetDecimal(2)
                                });
                            }
                        }
                    }

                    return Task.FromResult(resultado);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Gives net card totals per due date for one card type, excluding the listed types, with
        /// no payment-date option. The inner GROUP BY r.id keeps one row per receivable before the
        /// outer sum per store and date.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarCartaoPor(int id_loja, string id_tiporecebivel, int id_tipocartaotef, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<MovimentoFinanceiroOutputDTO> resultado = new List<MovimentoFinanceiroOutputDTO>();

                using (NpgsqlConnection connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // Net per receivable is valor + juros + multa − desconto − taxa, with the item
                    // sums defaulting to 0. For example, two receivables due the same day with
                    // nets 96 and 50 give one row with value 146.
                    string sql = $"SELECT 0 AS id, id_loja, datavencimento, SUM(valor + valorjuros + valormulta - valordesconto - valortaxa) AS valorliquido " +
                                 $"FROM( " +
                                 $"SELECT r.id, r.id_loja, r.datavencimento, r.valor, " +
                                 $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valormulta, " +
                                 $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valorjuros, " +
                                 $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valordesconto, " +
                                 $"(SELECT COALESCE(SUM(valortaxa), 0) FROM recebercaixaitem a where a.id_recebercaixa = r.id) AS valortaxa " +
                                 $"FROM recebercaixa r " +
                                 $"LEFT JOIN tiporecebivel v ON v.id = r.id_tiporecebivel " +
                                 $"WHERE id_loja = {id_loja} AND datavencimento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND id_tipocartaotef = ({id_tipocartaotef}) AND id_tiporecebivel <> ALL(@ids) GROUP BY r.id, r.id_loja, r.datavencimento, r.valor) AS recebercaixa " +
                                 $"GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento";

                    using (NpgsqlCommand comando = new NpgsqlCommand(sql, connection))
                    {
                        comando.Parameters.AddWithValue("ids", ConverterIds(id_tiporecebivel));

                        using (NpgsqlDataReader registro = comando.ExecuteReader(CommandBehavior.Default))
                        {
                            while (registro.Read())
                            {
                                // The financial type is chosen in C# from the argument, not from
                                // the data. An id_tipocartaotef of 0 maps to CartaoDebito, and any
                                // other value maps to CartaoCredito.
                                resultado.Add(new MovimentoFinanceiroOutputDTO()
                                {
                                    Id = registro.GetInt32(0),
                                    Id_Loja = registro.GetInt32(1),
                                    Tipo = id_tipocartaotef == 0 ? ETipoFinanceiro.CartaoDebito : ETipoFinanceiro.CartaoCredito,
                                    DataVencimento = registro.GetDateTime(2),
                                    ValorLiquido = registro.GetDecimal(3)
                                });
                            }
                        }
                    }

                    return Task.FromResult(resultado);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Averages the gap between emission and due date over receivables due in the range,
        /// rounded to zero decimals. For example, gaps of 30, 30 and 31 average 30.33 and give 30.
        /// Grouping on the single filtered store yields at most one row, and an empty list when
        /// nothing is due in the range.
        /// </summary>
        public Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<PrazoMedioRecebimentoOutputDTO> resultado = new List<PrazoMedioRecebimentoOutputDTO>();

                using (NpgsqlConnection connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // This query takes no @ids parameter, so all receivable types are counted.
                    string sql = $"SELECT 0 AS id, r.id_loja, ROUND(AVG(r.datavencimento - r.dataemissao), 0) AS prazomedio FROM recebercaixa r WHERE r.id_loja = {id_loja} AND r.datavencimento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' GROUP BY r.id_loja";

                    using (NpgsqlCommand comando = new NpgsqlCommand(sql, connection))
                    {
                        using (NpgsqlDataReader registro = comando.ExecuteReader(CommandBehavior.Default))
                        {
                            while (registro.Read())
                            {
                                resultado.Add(new PrazoMedioRecebimentoOutputDTO()
                                {
                                    Id = registro.GetInt32(0),
                                    Id_Loja = registro.GetInt32(1),
                                    PrazoMedio = registro.GetInt32(2)
                                });
                            }
                        }
                    }

                    return Task.FromResult(resultado);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Compares card fees actually recorded with the fees the configuration predicts, per store
        /// and emission date. It filters on dataemissao rather than datavencimento.
        /// </summary>
        public Task<List<DemonstrativoGerencialRecebimentoTaxaOutputDTO>> BuscarTaxaCartaoPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<DemonstrativoGerencialRecebimentoTaxaOutputDTO> resultado = new List<DemonstrativoGerencialRecebimentoTaxaOutputDTO>();

                using (NpgsqlConnection connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // For each receivable, valortaxa is the sum of its item fees, or 0 when it has
                    // none. When that sum is NULL, taxaprevista is valor × taxa / 100. Otherwise
                    // it is (valor − sum of item values) × taxa / 100. For example, valor 200 at
                    // taxa 2.5 gives 5.00 with no items, and 2.00 after items totalling 120. A
                    // missing configuration makes c.taxa NULL, and COALESCE then yields 0. Both
                    // values are cast to numeric(18,2) before the outer sum per emission date.
                    string sql = $"SELECT 0 AS id, id_loja, dataemissao, SUM(valortaxa) AS valortaxa, SUM(taxaprevista) AS taxaprevista " +
                                    $"FROM(SELECT " +
                                    $"r.id, r.id_loja, r.dataemissao, COALESCE(SUM(i.valortaxa), 0)::numeric(18, 2) AS valortaxa, CASE WHEN SUM(i.valortaxa) isnull THEN COALESCE(r.valor * c.taxa / 100, 0)::numeric(18, 2) ELSE COALESCE((r.valor - SUM(i.valor)) * c.taxa / 100, 0)::numeric(18, 2) END AS taxaprevista " +
                                    $"FROM recebercaixa r " +
                                    $"LEFT JOIN recebercaixaitem i ON i.id_recebercaixa = r.id " +
                                    $"LEFT JOIN recebivelconfiguracao c ON c.id_loja = r.id_loja AND c.id_tiporecebivel = r.id_tiporecebivel WHERE r.id_loja = {id_loja} AND r.dataemissao BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' GROUP BY  r.id, r.id_loja, r.dataemissao, c.taxa) AS recebercaixa GROUP BY id_loja, dataemissao ORDER BY id_loja, dataemissao";

                    using (NpgsqlCommand comando = new NpgsqlCommand(sql, connection))
                    {
                        using (NpgsqlDataReader registro = comando.ExecuteReader(CommandBehavior.Default))
                        {
                            while (registro.Read())
                            {
                                // Ordinals 0 to 4 follow the outer SELECT, and dataemissao fills
                                // DataEmissao.
                                resultado.Add(new DemonstrativoGerencialRecebimentoTaxaOutputDTO()
                                {
                                    Id = registro.GetInt32(0),
                                    Id_Loja = registro.GetInt32(1),
                                    DataEmissao = registro.GetDateTime(2),
                                    ValorTaxa = registro.GetDecimal(3),
                                    TaxaPrevista = registro.GetDecimal(4)
                                });
                            }
                        }
                    }

                    return Task.FromResult(resultado);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}

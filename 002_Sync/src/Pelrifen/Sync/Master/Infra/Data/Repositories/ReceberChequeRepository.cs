/*
 * Reads cheque receivables for one store from PostgreSQL and turns them into report DTOs: a
 * statement per cheque, a net cash movement per deposit day, and an average number of days until
 * payment. Every method follows the same path. It opens its own NpgsqlConnection, binds the store
 * id and a date range as parameters, reads rows by ordinal into a list, and returns that list
 * through Task.FromResult. Multa, juros and desconto are not columns of recebercheque; they are
 * summed from receberchequeitem by correlated subqueries keyed on the cheque id. No state is kept
 * between calls, so the methods can be called in any order.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    public class ReceberChequeRepository : RepositoryBase, IReceberChequeRepository
    {
        /// <summary>
        /// tipoData chooses which date drives both the filter and the Data field. Exactly "V" uses
        /// the cheque's datadeposito and accepts situation codes 0 and 1. Any other value, null
        /// included, uses the item's datapagamento and accepts only code 1. In that branch rows are
        /// grouped by the payment date, so a cheque whose items were paid on different days yields
        /// one row per day.
        /// </summary>
        public Task<List<DemonstrativoFinanceiroRecebimentoChequeOutputDTO>> BuscarPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var resultado = new List<DemonstrativoFinanceiroRecebimentoChequeOutputDTO>();

                // The connection is created per call and disposed when the using block ends. The
                // reader and command therefore have to finish before the return inside the block.
                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // The LEFT JOIN keeps cheques that have no items, and COALESCE in each
                    // subquery turns their missing sums into 0 so the outer arithmetic never sees
                    // NULL. For a cheque with a single item, valor 100, multa 2, juros 1 and
                    // desconto 5 give valoracrescimo 3 and valorliquido 100 + (1 + 2 − 5) = 98. In
                    // the non-"V" branch the BETWEEN on i.datapagamento excludes rows whose item
                    // date is NULL, so cheques with no items are dropped there.
                    using (NpgsqlCommand sql = 
                        new NpgsqlCommand(tipoData == "V" ?
                            $"SELECT id, id_loja, datadeposito AS data, valor, valordesconto AS valorabatimento, SUM(valorjuros + valormulta) AS valoracrescimo, valor + SUM(valorjuros + valormulta - valordesconto) AS valorliquido FROM(" +

                            $"SELECT r.id, r.id_loja, r.datadeposito, r.valor, " +

                            $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valormulta, " +

                            $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valorjuros, " +

                            $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valordesconto " +

                            $"FROM recebercheque r " +

                            $"LEFT JOIN receberchequeitem i ON i.id_recebercheque = r.id " +

                            $"WHERE r.id_loja = @id_loja AND r.datadeposito BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercheque IN (0,1)" +

                            $") AS recebercheque GROUP BY id, id_loja, datadeposito, valor, valordesconto ORDER BY id_loja, datadeposito"
                        :
                            $"SELECT id, id_loja, datadeposito AS data, valor, valordesconto AS valorabatimento, SUM(valorjuros + valormulta) AS valoracrescimo, valor + SUM(valorjuros + valormulta - valordesconto) AS valorliquido FROM(" +

                            $"SELECT r.id, r.id_loja, i.datapagamento AS datadeposito, r.valor, " +

                            $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valormulta, " +

                            $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valorjuros, " +

                            $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valordesconto " +

                            $"FROM recebercheque r " +

                            $"LEFT JOIN receberchequeitem i ON i.id_recebercheque = r.id " +

                            $"WHERE r.id_loja = @id_loja AND i.datapagamento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercheque = 1" +

                            $") AS recebercheque GROUP BY id, id_loja, datadeposito, valor, valordesconto ORDER BY id_loja, datadeposito"

                        , connection))
                    {
                        // Names are bound without the @ prefix, and Npgsql matches them to
                        // @id_loja, @dataInicial and @dataFinal. DateOnly.FromDateTime discards
                        // the time of day, and BETWEEN is inclusive at both ends.
                        sql.Parameters.AddWithValue("id_loja", id_loja);
                        sql.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                        sql.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                        // Reader ordinals follow the SELECT list: id, id_loja, data, valor,
                        // valorabatimento, valoracrescimo, valorliquido.
                        using (NpgsqlDataReader reader = sql.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                resultado.Add(new DemonstrativoFinanceiroRecebimentoChequeOutputDTO() {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Data = reader.GetDateTime(2),
                                    Valor = reader.GetDecimal(3),
                                    ValorAbatimento = reader.GetDecimal(4),
                                    ValorAcrescimo = reader.GetDecimal(5),
                                    ValorLiquido = reader.GetDecimal(6)
                                });
                            }
                        }
                    }

                    // The query has already run synchronously, so the task is complete when it is
                    // returned. The list is empty when no cheque matches.
                    return Task.FromResult(resultado);
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether opening the connection, running the SQL or reading a
                // column, is rethrown as a plain Exception that carries only the original message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Produces net cheque cash per store and deposit day, in the same
        /// MovimentoFinanceiroOutputDTO shape the contract and conveniado repositories return. Only
        /// situation codes 0 and 1 are counted.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarChequePor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var resultado = new List<MovimentoFinanceiroOutputDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // The inner GROUP BY r.id collapses each cheque to one row whatever its item
                    // count. The outer query then sums the net per store and day. For example, two
                    // cheques deposited the same day, one of 100 with multa 2 and one of 50 with
                    // desconto 5, give 102 + 45 = 147.
                    using (NpgsqlCommand sql =
                        new NpgsqlCommand($"SELECT 0 AS id, id_loja, datadeposito AS datavencimento, SUM(valor + valorjuros + valormulta - valordesconto) AS valorliquido FROM(" +

                            $"SELECT r.id, r.id_loja, r.datadeposito, r.valor, " +

                            $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valormulta, " +

                            $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valorjuros, " +

                            $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valordesconto " +

                            $"FROM recebercheque r " +

                            $"LEFT JOIN receberchequeitem i ON i.id_recebercheque = r.id " +

                            $"WHERE r.id_loja = @id_loja AND r.datadeposito BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercheque IN (0,1) " +
                            $"GROUP BY r.id, r.id_loja, r.datadeposito" +

                            $") AS recebercheque GROUP BY id_loja, datadeposito ORDER BY id_loja, datadeposito"

                        , connection))
                    {
                        sql.Parameters.AddWithValue("id_loja", id_loja);
                        sql.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                        sql.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                        using (NpgsqlDataReader reader = sql.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                // Tipo is not read from the database; every row is stamped Cheque.
                                // Id is the constant 0 from the SELECT because each row covers a
                                // whole day, not a single cheque.
                                resultado.Add(new MovimentoFinanceiroOutputDTO()
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Tipo = Enums.ETipoFinanceiro.Cheque,
                                    DataVencimento = reader.GetDateTime(2),
                                    ValorLiquido = reader.GetDecimal(3)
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
        /// Averages the gap between a cheque's data and its items' datapagamento, for cheques whose
        /// data falls in the range. No situation filter applies here. Because id_loja is fixed by
        /// the WHERE, the result has at most one row, and no rows when no cheque falls in the
        /// range.
        /// </summary>
        public Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var resultado = new List<PrazoMedioRecebimentoOutputDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // AVG skips items with a NULL datapagamento and cheques with no items.
                    // COALESCE returns 0 when nothing is left to average. For example, gaps of 10
                    // and 15 average 12.5, which ROUND to 0 places turns into 13.
                    using (NpgsqlCommand sql =
                        new NpgsqlCommand($"SELECT 0 AS id, r.id_loja, COALESCE(ROUND(AVG(i.datapagamento - r.data), 0), 0) AS prazomedio " +
                            $"FROM recebercheque r " +
                            $"LEFT JOIN receberchequeitem i ON i.id_recebercheque = r.id " +
                            $"WHERE r.id_loja = @id_loja AND r.data BETWEEN @dataInicial AND @dataFinal " +
                            $"GROUP BY r.id_loja"
                        , connection))
                    {
                        sql.Parameters.AddWithValue("id_loja", id_loja);
                        sql.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                        sql.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                        using (NpgsqlDataReader reader = sql.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                resultado.Add(new PrazoMedioRecebimentoOutputDTO()
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    PrazoMedio = reader.GetInt32(2)
                                });
                            }
                        }
                    }

                    // The list holds zero or one element, so callers must handle the empty case.
                    return Task.FromResult(resultado);
                }
            }
            catch (Exception ex)
            {
                // Errors surface as a plain Exception with the original message only.
                throw new Exception(ex.Message);
            }
        }
    }
}

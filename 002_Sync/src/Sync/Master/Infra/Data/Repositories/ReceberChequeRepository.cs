/*
 * Reads cheque receivables from PostgreSQL for financial reports: a per-cheque statement, daily
 * net totals, cash-flow entries across several stores and the average number of days to payment.
 * Every method opens its own connection from AppConnection.ConnectionString and runs one
 * parameterised query joining recebercheque to its receberchequeitem rows. It maps each reader row
 * by column position into a DTO and disposes the connection before returning. The work is
 * synchronous, so the returned Task is already completed, and nothing is kept between calls. Date
 * bounds are sent as dates, so every range covers whole days and includes both ends.
 */
using Npgsql;
using NpgsqlTypes;
using Sync.Master.DTOs;
using Sync.Master.Enums;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.Master.Infra.Data.Repositories
{
    public class ReceberChequeRepository : RepositoryBase, IReceberChequeRepository
    {
        /// <summary>
        /// Builds a per-cheque statement for one store. tipoData "V" picks cheques in situation 0
        /// or 1 whose deposit date falls in the range. Any other value picks cheques in situation 1
        /// whose items were paid in the range, and reports the item payment date as Data. Item
        /// juros and multa form the addition and item desconto the deduction. Example with one
        /// item: valor 100, juros 5, multa 2 and desconto 3 give ValorAcrescimo 7 and ValorLiquido
        /// 100 + (5 + 2 - 3) = 104.
        /// </summary>
        public Task<List<DemonstrativoFinanceiroRecebimentoChequeOutputDTO>> BuscarPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<DemonstrativoFinanceiroRecebimentoChequeOutputDTO> registros = [];

                using (NpgsqlConnection database = new(AppConnection.ConnectionString))
                {
                    database.Open();

                    // In the "V" query a cheque with no items still appears, because the LEFT JOIN
                    // keeps it and the COALESCE subqueries give 0, so its net value equals valor.
                    // In the other query the BETWEEN on i.datapagamento drops such cheques,
                    // because a missing item has a null payment date.
                    using (NpgsqlCommand command = new(tipoData == "V" ? @"SELECT id, id_loja, datadeposito AS data, valor, valordesconto AS valorabatimento, SUM(valorjuros + valormulta) AS valoracrescimo, valor + SUM(valorjuros + valormulta - valordesconto) AS valorliquido FROM( SELECT r.id, r.id_loja, r.datadeposito, r.valor, (SELECT COALESCE(SUM(valormulta), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valormulta, (SELECT COALESCE(SUM(valorjuros), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valorjuros, (SELECT COALESCE(SUM(valordesconto), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valordesconto FROM recebercheque r LEFT JOIN receberchequeitem i ON i.id_recebercheque = r.id WHERE r.id_loja = @id_loja AND r.datadeposito BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercheque IN (0,1)) AS recebercheque GROUP BY id, id_loja, datadeposito, valor, valordesconto ORDER BY id_loja, datadeposito" : @"SELECT id, id_loja, datadeposito AS data, valor, valordesconto AS valorabatimento, SUM(valorjuros + valormulta) AS valoracrescimo, valor + SUM(valorjuros + valormulta - valordesconto) AS valorliquido FROM(SELECT r.id, r.id_loja, i.datapagamento AS datadeposito, r.valor, (SELECT COALESCE(SUM(valormulta), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valormulta, (SELECT COALESCE(SUM(valorjuros), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valorjuros, (SELECT COALESCE(SUM(valordesconto), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valordesconto FROM recebercheque r LEFT JOIN receberchequeitem i ON i.id_recebercheque = r.id WHERE r.id_loja = @id_loja AND i.datapagamento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercheque = 1) AS recebercheque GROUP BY id, id_loja, datadeposito, valor, valordesconto ORDER BY id_loja, datadeposito", database))
                    {
                        command.Parameters.AddWithValue("id_loja", id_loja);
                        // .Date strips the time and NpgsqlDbType.Date sends only the day. A call
                        // from 10:30 on the first day to 08:00 on the last day therefore still
                        // covers both days in full.
                        command.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        command.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (NpgsqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The ordinals follow the SELECT list order. Reordering the SQL
                                // columns without updating these indexes maps values to the wrong
                                // properties or throws a cast error.
                                registros.Add(new()
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Data = reader.GetDateTime(2),
                                    Valor = reader.GetDecimal(3),
                                    ValorAbatimento = reader.GetDecimal(4),
                                    ValorAcrescimo = reader.GetDecimal(5),
                                    ValorLiquido = reader.GetDecimal(6),
                                });
                            }
                        }
                    }

                    // The list is fully built at this point. An empty list is returned when no row
                    // matches.
                    return Task.FromResult(registros);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including connection and SQL errors, reaches the caller as a plain
                // Exception carrying only the original message. The original type and inner
                // exception are not attached.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Produces one net cash movement per deposit day for one store, using cheques in situation
        /// 0 or 1. The inner query groups by cheque id, so each cheque yields one row whatever its
        /// item count. The outer query then sums valor + juros + multa - desconto per day. Example:
        /// a cheque of 100 with 5 juros and a cheque of 50 with 2 desconto, both deposited the same
        /// day, give one row of 153. Id is always 0 and Tipo is fixed to Cheque.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<MovimentoFinanceiroOutputDTO> movimentosFinanceiros = [];

                using (NpgsqlConnection database = new(AppConnection.ConnectionString))
                {
                    database.Open();

                    using (NpgsqlCommand command = new(@"SELECT 0 AS id, id_loja, datadeposito AS datavencimento, SUM(valor + valorjuros + valormulta - valordesconto) AS valorliquido FROM( SELECT r.id, r.id_loja, r.datadeposito, r.valor, (SELECT COALESCE(SUM(valormulta), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valormulta, (SELECT COALESCE(SUM(valorjuros), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valorjuros, (SELECT COALESCE(SUM(valordesconto), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valordesconto FROM recebercheque r LEFT JOIN receberchequeitem i ON i.id_recebercheque = r.id WHERE r.id_loja = @id_loja AND r.datadeposito BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercheque IN (0,1) GROUP BY r.id, r.id_loja, r.datadeposito) AS recebercheque GROUP BY id_loja, datadeposito ORDER BY id_loja, datadeposito", database))
                    {
                        command.Parameters.AddWithValue("id_loja", id_loja);
                        command.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        command.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (NpgsqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                movimentosFinanceiros.Add(new()
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Tipo = ETipoFinanceiro.Cheque,
                                    DataVencimento = reader.GetDateTime(2),
                                    ValorLiquido = reader.GetDecimal(3),
                                });
                            }
                        }
                    }

                    return Task.FromResult(movimentosFinanceiros);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lists cheque entries for a cash-flow view across several stores. VENCIMENTO filters on
        /// the cheque date r.data and keeps only situation 0. Any other ETipoData value filters on
        /// the item payment date, keeps only situation 1 and orders by that date. The selected id
        /// column is not copied into the DTO.
        /// </summary>
        public Task<List<FluxoFinanceiroEntradaDTO>> BuscarPor(List<int> lojasId, Domain.Enums.ETipoData tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<FluxoFinanceiroEntradaDTO> registros = [];

                using (NpgsqlConnection database = new(AppConnection.ConnectionString))
                {
                    database.Open();

                    if (tipoData == Domain.Enums.ETipoData.VENCIMENTO)
                    {
                        using (NpgsqlCommand command = new(@"SELECT id, id_loja, data, valor, valordesconto, valorjuros, valormulta FROM(SELECT r.id, r.id_loja, r.data, r.valor, (SELECT COALESCE(SUM(valormulta), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valormulta, (SELECT COALESCE(SUM(valorjuros), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valorjuros, (SELECT COALESCE(SUM(valordesconto), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valordesconto FROM recebercheque r LEFT JOIN receberchequeitem i ON i.id_recebercheque = r.id WHERE r.id_loja = ANY(@lojasId) AND r.data BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercheque = 0) AS recebercheque ORDER BY id", database))
                        {
                            // The store ids are sent as an integer array and matched with
                            // ANY(@lojasId). An empty list matches no store and yields an empty
                            // result. A null list throws inside the try and is rethrown as a plain
                            // Exception.
                            command.Parameters.AddWithValue("lojasId", NpgsqlDbType.Array | NpgsqlDbType.Integer, lojasId.ToArray());
                            command.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                            command.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                            using (NpgsqlDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // TipoData echoes the caller's enum value, so consumers can
                                    // tell which date Data holds: r.data here, and the item
                                    // payment date in the other branch.
                                    registros.Add(new()
                                    {
                                        Id_Loja = reader.GetInt32(1),
                                        TipoRecebivel = "CHEQUE",
                                        TipoData = tipoData,
                                        Data = reader.GetDateTime(2),
                                        Valor = reader.GetDecimal(3),
                                        ValorDesconto = reader.GetDecimal(4),
                                        ValorJuros = reader.GetDecimal(5),
                                        ValorMulta = reader.GetDecimal(6)
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        using (NpgsqlCommand command = new(@"SELECT id, id_loja, datapagamento, valor, valordesconto, valorjuros, valormulta FROM(SELECT r.id, r.id_loja, i.datapagamento, r.valor, (SELECT COALESCE(SUM(valormulta), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valormulta, (SELECT COALESCE(SUM(valorjuros), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valorjuros, (SELECT COALESCE(SUM(valordesconto), 0) FROM receberchequeitem a where a.id_recebercheque = r.id) AS valordesconto FROM recebercheque r LEFT JOIN receberchequeitem i ON i.id_recebercheque = r.id WHERE r.id_loja = ANY(@lojasId) AND i.datapagamento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercheque = 1) AS recebercheque ORDER BY datapagamento", database))
                        {
                            command.Parameters.AddWithValue("lojasId", NpgsqlDbType.Array | NpgsqlDbType.Integer, lojasId.ToArray());
                            command.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                            command.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                            using (NpgsqlDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    registros.Add(new()
                                    {
                                        Id_Loja = reader.GetInt32(1),
                                        TipoRecebivel = "CHEQUE",
                                        TipoData = tipoData,
                                        Data = reader.GetDateTime(2),
                                        Valor = reader.GetDecimal(3),
                                        ValorDesconto = reader.GetDecimal(4),
                                        ValorJuros = reader.GetDecimal(5),
                                        ValorMulta = reader.GetDecimal(6)
                                    });
                                }
                            }
                        }
                    }
                    return Task.FromResult(registros);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// For one store, averages the days between each cheque's date and its items' payment
        /// dates, over cheques dated in the range whatever their situation. Subtracting two
        /// PostgreSQL dates gives whole days, and AVG skips items without a payment date as well as
        /// cheques without items. Example: a cheque dated the 1st with items paid on the 11th and
        /// the 31st gives (10 + 30) / 2 = 20. When there are no paid items, AVG is null and
        /// COALESCE turns it into 0.
        /// </summary>
        public Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<PrazoMedioRecebimentoOutputDTO> prazosMedios = [];

                using (NpgsqlConnection database = new(AppConnection.ConnectionString))
                {
                    database.Open();

                    // Grouping by id_loja while filtering on a single store yields at most one
                    // row. The list is empty when the store has no cheque dated in the range.
                    using (NpgsqlCommand command = new(@"SELECT 0 AS id, r.id_loja, COALESCE(ROUND(AVG(i.datapagamento - r.data), 0), 0) AS prazomedio FROM recebercheque r LEFT JOIN receberchequeitem i ON i.id_recebercheque = r.id WHERE r.id_loja = @id_loja AND r.data BETWEEN @dataInicial AND @dataFinal GROUP BY r.id_loja", database))
                    {
                        command.Parameters.AddWithValue("id_loja", id_loja);
                        command.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        command.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (NpgsqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {

                                prazosMedios.Add(new()
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    PrazoMedio = reader.GetInt32(2)
                                });
                            }
                        }
                    }

                    return Task.FromResult(prazosMedios);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}

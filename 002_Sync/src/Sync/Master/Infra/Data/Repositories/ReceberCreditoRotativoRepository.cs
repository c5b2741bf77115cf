/*
 * Reads rows of the recebercreditorotativo header table and its recebercreditorotativoitem rows
 * from PostgreSQL for a report, a movement list, a screen flow and an average-term figure. Every
 * method opens its own connection from AppConnection.ConnectionString, binds a store filter and a
 * DateOnly date range, runs one query, maps rows by column position into DTOs and returns them
 * inside an already completed Task. Multa and desconto come from the items, while juros always
 * comes from the header's valorjuros column. Failures reach the caller as a plain Exception
 * carrying only the original message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Pelrifen.Domain.Enums;
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.Enums;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// Declares no fields; each method creates and disposes its own connection, command and reader,
    /// so calls share no connection or transaction.
    /// </summary>
    public class ReceberCreditoRotativoRepository : RepositoryBase, IReceberCreditoRotativoRepository
    {
        // REPORT
        public Task<List<DemonstrativoFinanceiroRecebimentoCreditoRotativoOutputDTO>> BuscarPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            // Report for a single store, one row per store and day. tipoData "V" sums headers with
            // situacao 0 or 1 by due date; any other string sums item rows of settled headers
            // (situacao 1) by payment date. Id is set to 0 because every row is an aggregate
            // rather than a single record.
            try
            {
                List<DemonstrativoFinanceiroRecebimentoCreditoRotativoOutputDTO> demonstrativosFinanceirosRecebimentosCreditosRotativos = new List<DemonstrativoFinanceiroRecebimentoCreditoRotativoOutputDTO>();

                using NpgsqlConnection connection = new NpgsqlConnection(AppConnection.ConnectionString);
                // Opened synchronously and disposed by the using declaration when the method
                // exits, including when it throws.
                connection.Open();

                using NpgsqlCommand sqlCommand = new NpgsqlCommand(
                    tipoData == "V" ?
						"SELECT id_loja, datavencimento, SUM(valor) AS valor, SUM(valordesconto) AS valorabatimento, SUM(valorjuros + valormulta) AS valoracrescimo, SUM(valor) + SUM(valorjuros + valormulta - valordesconto) AS valorliquido FROM(SELECT r.id, r.id_loja, r.datavencimento, r.valor, r.valorjuros, (SELECT COALESCE(SUM(valormulta), 0) FROM recebercreditorotativoitem a where a.id_recebercreditorotativo = r.id) AS valormulta, (SELECT COALESCE(SUM(valordesconto), 0) FROM recebercreditorotativoitem a where a.id_recebercreditorotativo = r.id) AS valordesconto FROM recebercreditorotativo r LEFT JOIN recebercreditorotativoitem i ON i.id_recebercreditorotativo = r.id WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercreditorotativo IN (0,1) GROUP BY r.id, r.id_loja, r.datavencimento) AS recebercreditorotativo GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento"
                    :
					"SELECT r.id_loja, i.datapagamento AS datavencimento, SUM(i.valor) AS valor, SUM(i.valordesconto) AS valorabatimento, (SUM(r.valorjuros) + SUM(i.valormulta)) AS valoracrescimo, SUM(i.valortotal) AS valorliquido FROM recebercreditorotativoitem i LEFT JOIN recebercreditorotativo r ON r.id = i.id_recebercreditorotativo WHERE r.id_loja = @id_loja AND i.datapagamento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercreditorotativo = 1 GROUP BY r.id_loja, i.datapagamento ORDER BY r.id_loja, i.datapagamento",
					connection);
                // In the "V" query the inner GROUP BY r.id keeps one row per header, and
                // valorliquido is SUM(valor) plus SUM(juros + multa - desconto): a header of valor
                // 200, valorjuros 10, item multa 4 and desconto 14 gives 200. In the payment query
                // SUM(r.valorjuros) is taken over item rows, so a header with juros 10 and two
                // items paid on the same day adds 20 to valoracrescimo.
                sqlCommand.Parameters.AddWithValue("id_loja", id_loja);
                // DateOnly.FromDateTime drops the time of day, so both end days count in full
                // under BETWEEN.
                sqlCommand.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                sqlCommand.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                using NpgsqlDataReader reader = sqlCommand.ExecuteReader(CommandBehavior.Default);

                // Rows are ordered by store and then date; with one store filtered, effectively by
                // date.
                while (reader.Read())
                {
                    // The six ordinals follow the select list of both queries, which share column
                    // order; no company or observation columns exist here.
                    demonstrativosFinanceirosRecebimentosCreditosRotativos.Add(
                        new DemonstrativoFinanceiroRecebimentoCreditoRotativoOutputDTO
                        {
                            Id = 0,
                            Id_Loja = reader.GetInt32(0),
                            DataVencimento = reader.GetDateTime(1),
                            Valor = reader.GetDecimal(2),
                            ValorAbatimento = reader.GetDecimal(3),
                            ValorAcrescimo = reader.GetDecimal(4),
                            ValorLiquido = reader.GetDecimal(5)
                        });
                }

                // Returns the list in an already completed Task.
                return Task.FromResult(demonstrativosFinanceirosRecebimentosCreditosRotativos);
            }
            catch (Exception e)
            {
                // Only the message survives; the original type and stack trace are dropped.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns one net value per store and due date for one store's headers with situacao 0 or
        /// 1. The inner GROUP BY r.id collapses the item join, and COALESCE gives 0 for headers
        /// without items. A header of valor 100, valorjuros 5, item multa 2 and desconto 7 nets
        /// 100; two such headers due on the same day yield one row of 200.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<MovimentoFinanceiroOutputDTO> movimentos = new List<MovimentoFinanceiroOutputDTO>();

                using NpgsqlConnection connection = new NpgsqlConnection(AppConnection.ConnectionString);
                connection.Open();

                using NpgsqlCommand sqlCommand = new NpgsqlCommand(
					"SELECT 0 AS id, id_loja, datavencimento, SUM(valor + valorjuros + valormulta - valordesconto) AS valorliquido FROM( " +
					"SELECT r.id, r.id_loja, r.datavencimento, r.valor, r.valorjuros, (SELECT COALESCE(SUM(valormulta), 0) FROM recebercreditorotativoitem a where a.id_recebercreditorotativo = r.id) AS valormulta, (SELECT COALESCE(SUM(valordesconto), 0) FROM recebercreditorotativoitem a where a.id_recebercreditorotativo = r.id) AS valordesconto FROM recebercreditorotativo r LEFT JOIN recebercreditorotativoitem i ON i.id_recebercreditorotativo = r.id WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercreditorotativo IN (0,1) GROUP BY r.id, r.id_loja, r.datavencimento) AS recebercreditorotativo GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento",
                    connection);
                // Unlike the conveniado movement query, id_loja here filters the WHERE clause and
                // is read back from the stored column.
                sqlCommand.Parameters.AddWithValue("id_loja", id_loja);
                sqlCommand.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                sqlCommand.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                using NpgsqlDataReader reader = sqlCommand.ExecuteReader(CommandBehavior.Default);

                // Rows are ordered by store and due date.
                while (reader.Read())
                {
                    // Tipo is fixed to ETipoFinanceiro.CreditoRotativo; Id is the constant 0
                    // selected by the query.
                    movimentos.Add(new MovimentoFinanceiroOutputDTO
                    {
                        Id = reader.GetInt32(0),
                        Id_Loja = reader.GetInt32(1),
                        Tipo = ETipoFinanceiro.CreditoRotativo,
                        DataVencimento = reader.GetDateTime(2),
                        ValorLiquido = reader.GetDecimal(3)
                    });
                }

                // Returns an already completed Task holding the list.
                return Task.FromResult(movimentos);
            }
            catch (Exception e)
            {
                // Rethrows with the message only.
                throw new Exception(e.Message);
            }
        }
        // REPORT

        // TELA
        public Task<List<FluxoFinanceiroEntradaDTO>> BuscarPor(List<int> lojasId, ETipoData tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            // Screen rows for a set of stores matched with ANY over lojasId, so an empty list
            // returns nothing. Vencimento reads open headers (situacao 0) by due date, summing
            // each header's item valortotal as valorrecebido. Any other ETipoData reads item rows
            // by payment date with no situacao filter.
            try
            {
                List<FluxoFinanceiroEntradaDTO> fluxosFinanceiros = new List<FluxoFinanceiroEntradaDTO>();

                using NpgsqlConnection connection = new NpgsqlConnection(AppConnection.ConnectionString);
                connection.Open();

                // Only ETipoData.Vencimento takes this branch.
                if (tipoData == ETipoData.Vencimento)
                {
                    using NpgsqlCommand sqlCommand = new NpgsqlCommand(
                        "SELECT id_loja, datavencimento, SUM(valor) AS valorreceber, SUM(valordesconto) AS valordesconto, SUM(valorjuros) AS valorjuros, SUM(valormulta) AS valormulta, SUM(valorrecebido) AS valorrecebido FROM(SELECT r.id, r.id_loja, r.datavencimento, r.valor, r.valorjuros, (SELECT COALESCE(SUM(valormulta), 0) FROM recebercreditorotativoitem a where a.id_recebercreditorotativo = r.id) AS valormulta, (SELECT COALESCE(SUM(valordesconto), 0) FROM recebercreditorotativoitem a where a.id_recebercreditorotativo = r.id) AS valordesconto, (SELECT COALESCE(SUM(valortotal), 0) FROM recebercreditorotativoitem a where a.id_recebercreditorotativo = r.id) AS valorrecebido FROM recebercreditorotativo r INNER JOIN recebercreditorotativoitem i ON i.id_recebercreditorotativo = r.id WHERE r.id_loja = ANY(@lojasId) AND r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercreditorotativo = 0 GROUP BY r.id, r.id_loja, r.datavencimento) AS recebercreditorotativo GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento",
                    connection);
                    // Npgsql sends the List<int> as an integer array for ANY(@lojasId).
                    sqlCommand.Parameters.AddWithValue("lojasId", lojasId);
                    sqlCommand.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                    sqlCommand.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                    using NpgsqlDataReader reader = sqlCommand.ExecuteReader(CommandBehavior.Default);

                    // This query uses an INNER JOIN, so a header with no items is left out. Its
                    // select order is valorreceber, valordesconto, valorjuros, valormulta,
                    // valorrecebido, so ordinal 4 is juros and 5 is multa, the reverse of the
                    // conveniado repository.
                    while (reader.Read())
                    {
                        fluxosFinanceiros.Add(new FluxoFinanceiroEntradaDTO
                        {
                            Id_Loja = reader.GetInt32(0),
                            TipoRecebivel = "CREDITO ROTATIVO",
                            TipoData = tipoData,
                            Data = reader.GetDateTime(1),
                            Valor = reader.GetDecimal(2),
                            ValorDesconto = reader.GetDecimal(3),
                            ValorJuros = reader.GetDecimal(4),
                            ValorMulta = reader.GetDecimal(5),
                            ValorRecebido = reader.GetDecimal(6)
                        });
                    };
                }
                else
                {
                    using NpgsqlCommand sqlCommand = new NpgsqlCommand(
                        "SELECT r.id_loja, i.datapagamento, SUM(i.valor) AS valor, SUM(i.valordesconto) AS valordesconto, SUM(r.valorjuros) AS valorjuros, SUM(i.valormulta) AS valormulta, SUM(i.valortotal) AS valorrecebido FROM recebercreditorotativoitem i LEFT JOIN recebercreditorotativo r ON r.id = i.id_recebercreditorotativo WHERE r.id_loja = ANY(@lojasId) AND i.datapagamento BETWEEN @dataInicial AND @dataFinal GROUP BY r.id_loja, i.datapagamento",
                        connection);
                    // The payment-date query filters stores through the header, so items whose
                    // header is missing are excluded by the WHERE on r.id_loja despite the LEFT
                    // JOIN.
                    sqlCommand.Parameters.AddWithValue("lojasId", lojasId);
                    sqlCommand.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                    sqlCommand.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));
                    using NpgsqlDataReader reader = sqlCommand.ExecuteReader(CommandBehavior.Default);

                    // This query has no ORDER BY, so row order is whatever PostgreSQL returns.
                    while (reader.Read())
                    {
                        // Ordinals match the select list: valor, valordesconto, valorjuros,
                        // valormulta, valorrecebido. Juros is SUM(r.valorjuros) per item row, so a
                        // header's juros counts once for each of its items paid that day.
                        fluxosFinanceiros.Add(new FluxoFinanceiroEntradaDTO
                        {
                            Id_Loja = reader.GetInt32(0),
                            TipoRecebivel = "CREDITO ROTATIVO",
                            TipoData = tipoData,
                            Data = reader.GetDateTime(1),
                            Valor = reader.GetDecimal(2),
                            ValorDesconto = reader.GetDecimal(3),
                            ValorJuros = reader.GetDecimal(4),
                            ValorMulta = reader.GetDecimal(5),
                            ValorRecebido = reader.GetDecimal(6)
                        });
                    };
                }
                // Returns the list from whichever branch ran, in a completed Task.
                return Task.FromResult(fluxosFinanceiros);
            }
            catch (Exception e)
            {
                // Rethrows with the message only.
                throw new Exception(e.Message);
            }
        }
        // TELA

        // SYNC
        public Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            // Averages datavencimento minus dataemissao over one store's headers due in the range,
            // with no situacao filter, and ROUND(..., 0) brings it to a whole number: gaps of 30
            // and 45 average 37.5 and round to 38. Grouping by the single filtered store gives at
            // most one row, and none when no header is due in the range, which leaves the list
            // empty.
            try
            {
                List<PrazoMedioRecebimentoOutputDTO> prazosMedios = new List<PrazoMedioRecebimentoOutputDTO>();

                using NpgsqlConnection connection = new NpgsqlConnection(AppConnection.ConnectionString);
                connection.Open();

                using NpgsqlCommand sqlCommand = new NpgsqlCommand(
                    "SELECT 0 AS id, r.id_loja, ROUND(AVG(r.datavencimento - r.dataemissao), 0) AS prazomedio FROM recebercreditorotativo r WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal GROUP BY r.id_loja",
                    connection);
                sqlCommand.Parameters.AddWithValue("id_loja", id_loja);
                sqlCommand.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                sqlCommand.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                using NpgsqlDataReader reader = sqlCommand.ExecuteReader(CommandBehavior.Default);

                // Loops at most once, given the single-store filter and grouping.
                while (reader.Read())
                {
                    // Id is the constant 0 from the query, and PrazoMedio is the rounded average.
                    prazosMedios.Add(new PrazoMedioRecebimentoOutputDTO
                    {
                        Id = reader.GetInt32(0),
                        Id_Loja = reader.GetInt32(1),
                        PrazoMedio = reader.GetInt32(2)
                    });
                }

                // Returns the list in an already completed Task.
                return Task.FromResult(prazosMedios);
            }
            catch (Exception e)
            {
                // Rethrows with the message only.
                throw new Exception(e.Message);
            }
        }
        // SYNC
    }
}

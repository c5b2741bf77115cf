/*
 * Reads rows of the receberconveniado table and its receberconveniadoitem rows from PostgreSQL for
 * two reports and a screen flow. Each BuscarPor overload opens its own connection from
 * AppConnection.ConnectionString, binds the date range as DateOnly values, runs one query, maps
 * every row by column position into a DTO and returns the list inside an already completed Task,
 * so the database work runs synchronously on the caller's thread. Queries by due date read header
 * rows, while queries by payment date read item rows. Any failure reaches the caller as a plain
 * Exception carrying only the original message.
 */
#pragma warning disable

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
    /// Declares no fields; every method builds and disposes its own connection, command and reader,
    /// so the methods share no connection or transaction and can be called in any order.
    /// </summary>
    public class ReceberConveniadoRepository : RepositoryBase, IReceberConveniadoRepository
    {
        // REPORTS
        public Task<List<DemonstrativoFinanceiroRecebimentoConveniadoOutputDTO>> BuscarPor(string tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            // The try covers the whole call, so a failed Open, a SQL error or a mapping error all
            // end in the catch below.
            try
            {
                // Stays empty and is returned empty when no row matches the filters.
                List<DemonstrativoFinanceiroRecebimentoConveniadoOutputDTO> demonstrativosFinanceirosRecebimentosCreditosRotativos = new List<DemonstrativoFinanceiroRecebimentoConveniadoOutputDTO>();

                using NpgsqlConnection connection = new NpgsqlConnection(AppConnection.ConnectionString);
                // Opened synchronously; the using declarations dispose the reader, command and
                // connection when the method exits, on both the return and the throw paths.
                connection.Open();

                using NpgsqlCommand sqlCommand = new NpgsqlCommand(
                    tipoData == "V" ?
                        @"SELECT
                                id, id_empresa, razaosocial, datavencimento, valor, valordesconto AS valorabatimento, (valormulta + valorjuros) AS valoracrescimo, SUM(valor + valorjuros + valormulta - valordesconto) AS valorliquido, observacao
                            FROM(
                            SELECT r.id, 
                                    r.id_empresa,
                                    e.razaosocial, 
                                    r.datavencimento, 
                                    r.valor, 
                                    r.observacao,
                                    (SELECT COALESCE(SUM(valormulta), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valormulta,
                                    (SELECT COALESCE(SUM(valorjuros), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valorjuros,
                                    (SELECT COALESCE(SUM(valordesconto), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valordesconto
                            FROM 
                                receberconveniado r
                            LEFT JOIN
                                empresa e ON e.id = r.id_empresa
                            LEFT JOIN
                                receberconveniadoitem i ON i.id_receberconveniado = r.id
                            WHERE r.datavencimento BETWEEN @dataInicial AND @dataFinal
                            AND r.id_situacaoreceberconveniado IN (0,1) 
                            ) AS receberconveniado
                            GROUP BY id, id_empresa, razaosocial, datavencimento, valor, valordesconto, valormulta, valorjuros, observacao
                            ORDER BY datavencimento, razaosocial"
                        :
                    
                        @"SELECT i.id,
                                r.id_empresa,
                                f.razaosocial,
                                i.datapagamento AS datavencimento,
                                i.valor,
                                i.valordesconto AS valorabatimento,
                                (i.valorjuros + i.valormulta) AS valoracrescimo,
                                i.valortotal AS valorliquido,
                                i.observacao
                            FROM 
                                receberconveniadoitem i
                            LEFT JOIN
                                receberconveniado r ON r.id = i.id_receberconveniado
                            LEFT JOIN
                                empresa f ON f.id = r.id_empresa
                            WHERE i.datapagamento BETWEEN @dataInicial AND @dataFinal
                            AND r.id_situacaoreceberconveniado = 1
                            ORDER BY i.datapagamento",
                    connection);
                // tipoData "V" picks the first query, which reads headers with situacao 0 or 1 by
                // due date and takes multa, juros and desconto from per-header subqueries over the
                // items, with COALESCE giving 0 when a header has none. Any other string picks the
                // second query: one row per item by its payment date, only for headers with
                // situacao 1, using the item's own valortotal as valorliquido. In both,
                // valorabatimento is the discount and valoracrescimo is multa plus juros, so multa
                // 2 and juros 3 give 5.
                sqlCommand.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                // DateOnly.FromDateTime drops the time of day, so BETWEEN includes both end days
                // in full: a range from the 1st at 18:00 to the 3rd at 08:00 still covers the 1st
                // through the 3rd.
                sqlCommand.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                using NpgsqlDataReader reader = sqlCommand.ExecuteReader(CommandBehavior.Default);

                // Rows arrive ordered by date and then company name for "V", or by payment date
                // otherwise.
                while (reader.Read())
                {
                    // Both queries return the same nine columns in the same order, which lets one
                    // mapping serve either branch. The empresa join is a LEFT JOIN, so a missing
                    // company comes back as NULL and is mapped to Id_Empresa 0 and RazaoSocial
                    // "NAO INFORMADO".
                    demonstrativosFinanceirosRecebimentosCreditosRotativos.Add(
                        new DemonstrativoFinanceiroRecebimentoConveniadoOutputDTO
                        {
                            Id = reader.GetInt32(0),
                            Id_Empresa = reader.IsDBNull(1) ? 0 : reader.GetInt32(1),
                            RazaoSocial = reader.IsDBNull(2) ? "NAO INFORMADO" : reader.GetString(2),
                            DataVencimento = reader.GetDateTime(3),
                            Valor = reader.GetDecimal(4),
                            ValorAbatimento = reader.GetDecimal(5),
                            ValorAcrescimo = reader.GetDecimal(6),
                            ValorLiquido = reader.GetDecimal(7),
                            Observacao = reader.GetString(8)
                        });
                }

                // Task.FromResult wraps the finished list; awaiting it does not yield.
                return Task.FromResult(demonstrativosFinanceirosRecebimentosCreditosRotativos);
            }
            catch (Exception e)
            {
                // Only the message is kept: the original exception type, inner exception and stack
                // trace are not attached to the new Exception.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns one MovimentoFinanceiroOutputDTO per due date, summing the net value of headers
        /// with situacao 0 or 1 due in the range. The inner GROUP BY r.id collapses the item join
        /// to one row per header, and the COALESCE subqueries give 0 for headers without items. A
        /// header of valor 100 with item multa 2, juros 3 and desconto 5 nets 100 + 3 + 2 - 5 =
        /// 100; two such headers due on the same day yield a single row of 200.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<MovimentoFinanceiroOutputDTO> movimentos = new List<MovimentoFinanceiroOutputDTO>();

                using NpgsqlConnection connection = new NpgsqlConnection(AppConnection.ConnectionString);
                connection.Open();

                using NpgsqlCommand sqlCommand = new NpgsqlCommand(
                    @"SELECT 0 AS id, @id_loja AS id_loja, datavencimento, SUM(valor + valorjuros + valormulta - valordesconto) AS valorliquido
                            FROM(
                            SELECT r.id,
                             r.datavencimento, 
                             r.valor,
                            (SELECT COALESCE(SUM(valormulta), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valormulta,
                            (SELECT COALESCE(SUM(valorjuros), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valorjuros,
                            (SELECT COALESCE(SUM(valordesconto), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valordesconto
                            FROM 
                                receberconveniado r
                            LEFT JOIN
                                receberconveniadoitem i ON i.id_receberconveniado = r.id
                            WHERE r.datavencimento BETWEEN @dataInicial AND @dataFinal
                            AND r.id_situacaoreceberconveniado IN (0,1)
                            GROUP BY r.id, r.datavencimento
                            ) AS receberconveniado
                            GROUP BY datavencimento
                            ORDER BY datavencimento",
                    connection);
                // @id_loja appears only in the select list, so every row echoes the caller's value
                // instead of a stored one; the id column is the constant 0.
                sqlCommand.Parameters.AddWithValue("id_loja", id_loja);
                sqlCommand.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                sqlCommand.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                using NpgsqlDataReader reader = sqlCommand.ExecuteReader(CommandBehavior.Default);

                // Rows come ordered by due date, one per distinct date with at least one matching
                // header.
                while (reader.Read())
                {
                    // Tipo is fixed to ETipoFinanceiro.Conveniado for every row produced here.
                    movimentos.Add(new MovimentoFinanceiroOutputDTO
                    {
                        Id = reader.GetInt32(0),
                        Id_Loja = reader.GetInt32(1),
                        Tipo = ETipoFinanceiro.Conveniado,
                        DataVencimento = reader.GetDateTime(2),
                        ValorLiquido = reader.GetDecimal(3)
                    });
                }

                // Returns an already completed Task holding the list.
                return Task.FromResult(movimentos);
            }
            catch (Exception e)
            {
                // Rethrows with the message only, as in the other methods.
                throw new Exception(e.Message);
            }
        }
        // REPORTS

        // TELA
        public Task<List<FluxoFinanceiroEntradaDTO>> BuscarPor(List<int> lojasId, ETipoData tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            // Builds screen rows for a set of stores. ETipoData.Vencimento groups open headers
            // (situacao 0) by store and due date; any other ETipoData value groups settled headers
            // (situacao 1) by store and item payment date. Both queries match stores with ANY over
            // the lojasId array, so an empty list returns no rows.
            try
            {
                List<FluxoFinanceiroEntradaDTO> fluxosFinanceiros = new List<FluxoFinanceiroEntradaDTO>();

                using NpgsqlConnection connection = new NpgsqlConnection(AppConnection.ConnectionString);
                connection.Open();

                // Only Vencimento takes this branch; every other enum value falls to the
                // payment-date query.
                if (tipoData == ETipoData.Vencimento)
                {
                    using NpgsqlCommand sqlCommand = new NpgsqlCommand(
                        @"SELECT id_loja, datavencimento, SUM(valor) AS valorreceber, SUM(valordesconto) AS valordesconto, SUM(valormulta) AS valormulta, SUM(valorjuros) AS valorjuros FROM(SELECT r.id, r.id_loja, r.datavencimento, r.valor, (SELECT COALESCE(SUM(valormulta), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valormulta, (SELECT COALESCE(SUM(valorjuros), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valorjuros, (SELECT COALESCE(SUM(valordesconto), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valordesconto FROM receberconveniado r LEFT JOIN receberconveniadoitem i ON i.id_receberconveniado = r.id WHERE r.id_loja = ANY(@lojasId) AND r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaoreceberconveniado = 0) AS receberconveniado GROUP BY id_loja, datavencimento",
                    connection);
                    // Npgsql sends the List<int> as a PostgreSQL integer array, which is what
                    // ANY(@lojasId) expects.
                    sqlCommand.Parameters.AddWithValue("lojasId", lojasId);
                    sqlCommand.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                    sqlCommand.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                    using NpgsqlDataReader reader = sqlCommand.ExecuteReader(CommandBehavior.Default);

                    // Neither query has ORDER BY, so row order is whatever PostgreSQL returns.
                    while (reader.Read())
                    {
                        // The select list order is valorreceber, valordesconto, valormulta,
                        // valorjuros, so ordinal 5 feeds ValorJuros and ordinal 4 feeds
                        // ValorMulta; move these ordinals together with the SQL columns.
                        // ValorRecebido is left unset in this branch.
                        fluxosFinanceiros.Add(new FluxoFinanceiroEntradaDTO
                        {
                            Id_Loja = reader.GetInt32(0),
                            TipoRecebivel = "CONVÊNIO",
                            TipoData = tipoData,
                            Data = reader.GetDateTime(1),
                            Valor = reader.GetDecimal(2),
                            ValorDesconto = reader.GetDecimal(3),
                            ValorJuros = reader.GetDecimal(5),
                            ValorMulta = reader.GetDecimal(4)
                        });
                    };
                } else {
                    using NpgsqlCommand sqlCommand = new NpgsqlCommand(
                        @"SELECT id_loja, datapagamento, SUM(valor) AS valorreceber, SUM(valordesconto) AS valordesconto, SUM(valormulta) AS valormulta, SUM(valorjuros) AS valorjuros, SUM(valorrecebido) AS valorrecebido FROM(SELECT r.id, r.id_loja, i.datapagamento, r.valor, i.valor AS valorrecebido, (SELECT COALESCE(SUM(valormulta), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valormulta, (SELECT COALESCE(SUM(valorjuros), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valorjuros, (SELECT COALESCE(SUM(valordesconto), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valordesconto FROM receberconveniado r LEFT JOIN receberconveniadoitem i ON i.id_receberconveniado = r.id WHERE r.id_loja = ANY(@lojasId) AND i.datapagamento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaoreceberconveniado = 1) AS receberconveniado GROUP BY id_loja, datapagamento",
                    connection);
                    // This query adds a seventh column, valorrecebido, summed from the items'
                    // valor per store and payment date.
                    sqlCommand.Parameters.AddWithValue("lojasId", lojasId);
                    sqlCommand.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                    sqlCommand.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                    using NpgsqlDataReader reader = sqlCommand.ExecuteReader(CommandBehavior.Default);

                    while (reader.Read())
                    {
                        // Same mapping as the due-date branch, plus ordinal 6 for ValorRecebido.
                        fluxosFinanceiros.Add(new FluxoFinanceiroEntradaDTO
                        {
                            Id_Loja = reader.GetInt32(0),
                            TipoRecebivel = "CONVÊNIO",
                            TipoData = tipoData,
                            Data = reader.GetDateTime(1),
                            Valor = reader.GetDecimal(2),
                            ValorDesconto = reader.GetDecimal(3),
                            ValorJuros = reader.GetDecimal(5),
                            ValorMulta = reader.GetDecimal(4),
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
    }
}

#pragma warning restore

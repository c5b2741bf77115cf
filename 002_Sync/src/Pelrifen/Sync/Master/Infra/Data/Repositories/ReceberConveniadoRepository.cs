/*
 * Reads conveniado receivables (receberconveniado and receberconveniadoitem, with the company
 * taken from empresa) from PostgreSQL through two BuscarPor overloads. One overload builds a
 * statement per account or per paid item; the other builds the net cash movement per due date.
 * Each call opens its own connection, binds the date range, maps rows by ordinal and returns a
 * completed task. Neither query filters by store.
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
    public class ReceberConveniadoRepository : RepositoryBase, IReceberConveniadoRepository
    {
        /// <summary>
        /// Exactly "V" gives one row per account, filtered on datavencimento with codes 0 and 1;
        /// any other value gives one row per item, filtered on datapagamento with code 1. Unlike
        /// contracts, abatimento here is only the items' summed desconto. Observacao comes from the
        /// account in the first branch and from the item in the second.
        /// </summary>
        public Task<List<DemonstrativoFinanceiroRecebimentoConveniadoOutputDTO>> BuscarPor(string tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var resultado = new List<DemonstrativoFinanceiroRecebimentoConveniadoOutputDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // For an account with a single item, valor 300, multa 6, juros 4 and desconto
                    // 10 give 300 + 4 + 6 − 10 = 300. In the item branch, the situation condition
                    // in the WHERE drops items whose account row is missing.
                    using (NpgsqlCommand sql =
                        new NpgsqlCommand(tipoData == "V" ?
                            $"SELECT id, id_empresa, razaosocial, datavencimento, valor, valordesconto AS valorabatimento, (valormulta + valorjuros) AS valoracrescimo, SUM(valor + valorjuros + valormulta - valordesconto) AS valorliquido, observacao FROM(" +

                            $"SELECT r.id, r.id_empresa, e.razaosocial, r.datavencimento, r.valor, r.observacao, " +

                            $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valormulta, " +

                            $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valorjuros, " +

                            $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valordesconto " +

                            $"FROM receberconveniado r " +

                            $"LEFT JOIN empresa e ON e.id = r.id_empresa " +

                            $"LEFT JOIN receberconveniadoitem i ON i.id_receberconveniado = r.id " +

                            $"WHERE r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaoreceberconveniado IN (0,1)" +

                            $") AS receberconveniado GROUP BY id, id_empresa, razaosocial, datavencimento, valor, valordesconto, valormulta, valorjuros, observacao ORDER BY datavencimento, razaosocial"
                        :
                            $"SELECT i.id, r.id_empresa, f.razaosocial, i.datapagamento AS datavencimento, i.valor, i.valordesconto AS valorabatimento, (i.valorjuros + i.valormulta) AS valoracrescimo, i.valortotal AS valorliquido, i.observacao FROM receberconveniadoitem i " +

                            $"LEFT JOIN receberconveniado r ON r.id = i.id_receberconveniado " +

                            $"LEFT JOIN empresa f ON f.id = r.id_empresa " +

                            $"WHERE i.datapagamento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaoreceberconveniado = 1 ORDER BY i.datapagamento"

                        , connection))
                    {
                        // Only the two dates are bound, converted to DateOnly so the time of day
                        // is ignored.
                        sql.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                        sql.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                        using (NpgsqlDataReader reader = sql.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                // Columns that can be NULL through the LEFT JOINs fall back to
                                // defaults: company id 0, name "NAO INFORMADO", and observacao
                                // string.Empty.
                                resultado.Add(new DemonstrativoFinanceiroRecebimentoConveniadoOutputDTO()
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Empresa = reader.IsDBNull(1) ? 0 : reader.GetInt32(1),
                                    RazaoSocial = reader.IsDBNull(2) ? "NAO INFORMADO" : reader.GetString(2),
                                    DataVencimento = reader.GetDateTime(3),
                                    Valor = reader.GetDecimal(4),
                                    ValorAbatimento = reader.GetDecimal(5),
                                    ValorAcrescimo = reader.GetDecimal(6),
                                    ValorLiquido = reader.GetDecimal(7),
                                    Observacao = reader.IsDBNull(8) ? string.Empty : reader.GetString(8)
                                });
                            }
                        }
                    }

                    // The task is returned already completed, and the list is empty when nothing
                    // matches.
                    return Task.FromResult(resultado);
                }
            }
            catch (Exception ex)
            {
                // Any error is rethrown as a plain Exception with the original message only.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Produces the net conveniado movement per due date for codes 0 and 1. id_loja is only
        /// echoed into each row, not used as a filter.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var resultado = new List<MovimentoFinanceiroOutputDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // The inner GROUP BY r.id gives one row per account, and the outer query sums
                    // per datavencimento. For example, accounts of 120 with multa 3 and 60 with
                    // desconto 6 due the same day give 123 + 54 = 177.
                    using (NpgsqlCommand sql =
                        new NpgsqlCommand($"SELECT 0 AS id, @id_loja AS id_loja, datavencimento, SUM(valor + valorjuros + valormulta - valordesconto) AS valorliquido FROM(" +

                           $"SELECT r.id, r.datavencimento, r.valor, " +

                            $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valormulta, " +

                            $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valorjuros, " +

                            $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberconveniadoitem a where a.id_receberconveniado = r.id) AS valordesconto " +

                            $"FROM receberconveniado r " +

                            $"LEFT JOIN receberconveniadoitem i ON i.id_receberconveniado = r.id " +

                            $"WHERE r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaoreceberconveniado IN (0,1) " +
                            $"GROUP BY r.id, r.datavencimento" +
                            $") AS receberconveniado GROUP BY datavencimento ORDER BY datavencimento"

                        , connection))
                    {
                        // The bound int comes back as an integer column, which GetInt32(1) reads.
                        sql.Parameters.AddWithValue("id_loja", id_loja);
                        sql.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                        sql.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                        using (NpgsqlDataReader reader = sql.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                // Id is always 0 and Tipo is fixed to Conveniado, matching the
                                // daily rows of the other repositories.
                                resultado.Add(new MovimentoFinanceiroOutputDTO()
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Tipo = Enums.ETipoFinanceiro.Conveniado,
                                    DataVencimento = reader.GetDateTime(2),
                                    ValorLiquido = reader.GetDecimal(3)
                                });
                            }
                        }
                    }

                    // The list is empty when no account is due in the range.
                    return Task.FromResult(resultado);
                }
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a plain Exception carrying only the message.
                throw new Exception(ex.Message);
            }
        }
    }
}

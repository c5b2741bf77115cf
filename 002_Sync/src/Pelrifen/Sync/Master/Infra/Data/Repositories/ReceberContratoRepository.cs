/*
 * Reads contract receivables (recebercontrato and its recebercontratoitem rows) from PostgreSQL
 * for three reports: a managerial total per supplier and emission day, a financial statement per
 * contract or per paid item, and a net cash movement per due date. None of the queries filters by
 * store. Each method opens its own connection, runs one parameterized query, maps rows by ordinal
 * into DTOs and returns an already-completed task. Supplier data comes through a LEFT JOIN to
 * fornecedor, so a contract without a matching supplier still appears, with id 0 and the name "NAO
 * INFORMADO".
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
    public class ReceberContratoRepository : RepositoryBase, IReceberContratoRepository
    {
        /// <summary>
        /// Sums contract valor per supplier and emission day for situation codes 0 and 1, ordered
        /// by day and then by supplier name. The item table is not involved, so multa, juros and
        /// desconto are not part of this total.
        /// </summary>
        public Task<List<DemonstrativoGerencialRecebimentoContratoOutputDTO>> BuscarGerencialPor(DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var resultado = new List<DemonstrativoGerencialRecebimentoContratoOutputDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // Contracts with a NULL id_fornecedor fall into a single group per emission
                    // day, and that group is later labelled "NAO INFORMADO".
                    using (NpgsqlCommand sql =
                        new NpgsqlCommand($"SELECT r.id_fornecedor, f.razaosocial, r.dataemissao, SUM(r.valor) valorliquido FROM recebercontrato r LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
                            $"WHERE r.dataemissao BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercontrato IN (0,1) " +
                            $"GROUP BY id_fornecedor, razaosocial, dataemissao ORDER BY dataemissao, razaosocial"
                        , connection))
                    {
                        sql.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                        sql.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                        using (NpgsqlDataReader reader = sql.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                // A NULL supplier id becomes 0 and a NULL name becomes "NAO
                                // INFORMADO". The date and the sum are read without null checks.
                                resultado.Add(new DemonstrativoGerencialRecebimentoContratoOutputDTO()
                                {
                                    Id_Fornecedor = reader.IsDBNull(0) ? 0 : reader.GetInt32(0),
                                    RazaoSocial = reader.IsDBNull(1) ? "NAO INFORMADO" : reader.GetString(1),
                                    DataEmissao = reader.GetDateTime(2),
                                    Valor = reader.GetDecimal(3)
                                });
                            }
                        }
                    }

                    // The task is returned already completed. The list is empty when no contract
                    // matches.
                    return Task.FromResult(resultado);
                }
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a plain Exception holding only the original message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Exactly "V" gives one row per contract, filtered on datavencimento with codes 0 and 1.
        /// Any other value gives one row per item, filtered on datapagamento with code 1 only. Id
        /// therefore holds a contract id in the first case and an item id in the second.
        /// </summary>
        public Task<List<DemonstrativoFinanceiroRecebimentoContratoOutputDTO>> BuscarFinanceiroPor(string tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var resultado = new List<DemonstrativoFinanceiroRecebimentoContratoOutputDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // In the "V" branch, valorabatimento adds the contract's own abatimento to the
                    // items' summed desconto. For a contract with one item, valor 200, abatimento
                    // 10, desconto 5, multa 3 and juros 2 give 200 + 3 + 2 − 10 − 5 = 190. In the
                    // other branch valorliquido is the item's valortotal as stored. The condition
                    // on r.id_situacaorecebercontrato also drops items that have no matching
                    // contract, despite the LEFT JOIN.
                    using (NpgsqlCommand sql =
                        new NpgsqlCommand(tipoData == "V" ?
                            $"SELECT id, id_fornecedor, razaosocial, datavencimento, valor, (valorabatimento + valordesconto) AS valorabatimento, (valormulta + valorjuros) AS valoracrescimo, SUM(valor + valormulta + valorjuros - valorabatimento - valordesconto) AS valorliquido FROM(" +

                            $"SELECT r.id, r.id_fornecedor, f.razaosocial, r.datavencimento, r.valor, r.valorabatimento, " +

                            $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebercontratoitem a where a.id_recebercontrato = r.id) AS valormulta, " +

                            $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebercontratoitem a where a.id_recebercontrato = r.id) AS valorjuros, " +

                            $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebercontratoitem a where a.id_recebercontrato = r.id) AS valordesconto " +

                            $"FROM recebercontrato r " +

                            $"LEFT JOIN recebercontratoitem i ON i.id_recebercontrato = r.id " +

                            $"LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +

                            $"WHERE r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercontrato IN (0,1)" +

                            $") AS recebercontrato GROUP BY id, id_fornecedor, razaosocial, datavencimento, valor, valorabatimento, valordesconto, valormulta, valorjuros ORDER BY datavencimento, razaosocial"
                        :
                            $"SELECT i.id, r.id_fornecedor, f.razaosocial, i.datapagamento AS datavencimento, i.valor, (r.valorabatimento + i.valordesconto) AS valorabatimento, (i.valorjuros + i.valormulta) AS valoracrescimo, i.valortotal AS valorliquido FROM recebercontratoitem i " +

                            $"LEFT JOIN recebercontrato r ON r.id = i.id_recebercontrato " +

                            $"LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +

                            $"WHERE i.datapagamento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercontrato = 1 ORDER BY i.datapagamento"

                        , connection))
                    {
                        // Only the date range is bound; a DateOnly value drops the time of day,
                        // and BETWEEN includes both ends.
                        sql.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                        sql.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                        using (NpgsqlDataReader reader = sql.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                // Ordinals 1 and 2 come from the LEFT JOIN to fornecedor and may
                                // be NULL, so they fall back to 0 and "NAO INFORMADO".
                                resultado.Add(new DemonstrativoFinanceiroRecebimentoContratoOutputDTO() {
                                    Id = reader.GetInt32(0),
                                    Id_Fornecedor = reader.IsDBNull(1) ? 0 : reader.GetInt32(1),
                                    RazaoSocial = reader.IsDBNull(2) ? "NAO INFORMADO" : reader.GetString(2),
                                    DataVencimento = reader.GetDateTime(3),
                                    Valor = reader.GetDecimal(4),
                                    ValorAbatimento = reader.GetDecimal(5),
                                    ValorAcrescimo = reader.GetDecimal(6),
                                    ValorLiquido = reader.GetDecimal(7)
                                });
                            }
                        }
                    }

                    // A completed task wraps the list, which is empty when nothing matches.
                    return Task.FromResult(resultado);
                }
            }
            catch (Exception ex)
            {
                // Errors are rethrown as a plain Exception with the message alone.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Produces the net contract movement per due date for codes 0 and 1, with every row tagged
        /// Contrato. id_loja is never part of the WHERE; it is only echoed back into the id_loja
        /// column of each row.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var resultado = new List<MovimentoFinanceiroOutputDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // The inner query collapses each contract to a single row, and the outer query
                    // sums the net per datavencimento. For example, two contracts due the same
                    // day, one of 100 with abatimento 10 and one of 80 with juros 4, give 90 + 84
                    // = 174.
                    using (NpgsqlCommand sql =
                        new NpgsqlCommand($"SELECT 0 AS id, @id_loja AS id_loja, datavencimento, SUM(valor + valormulta + valorjuros - valorabatimento - valordesconto) AS valorliquido FROM(" +

                           $"SELECT r.id, r.datavencimento, r.valor, r.valorabatimento, " +

                            $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebercontratoitem a where a.id_recebercontrato = r.id) AS valormulta, " +

                            $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebercontratoitem a where a.id_recebercontrato = r.id) AS valorjuros, " +

                            $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebercontratoitem a where a.id_recebercontrato = r.id) AS valordesconto " +

                            $"FROM recebercontrato r " +

                            $"LEFT JOIN recebercontratoitem i ON i.id_recebercontrato = r.id " +

                            $"WHERE r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercontrato IN (0,1) " +
                            $"GROUP BY r.id, r.datavencimento " +
                            $") AS recebercontrato GROUP BY datavencimento ORDER BY datavencimento"

                        , connection))
                    {
                        // @id_loja appears only in the SELECT list. Npgsql types it as integer
                        // from the C# int, and that is what GetInt32(1) reads back.
                        sql.Parameters.AddWithValue("id_loja", id_loja);
                        sql.Parameters.AddWithValue("dataInicial", DateOnly.FromDateTime(dataInicial));
                        sql.Parameters.AddWithValue("dataFinal", DateOnly.FromDateTime(dataFinal));

                        using (NpgsqlDataReader reader = sql.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                // Id is the constant 0 and Tipo is fixed to Contrato; neither
                                // comes from a table.
                                resultado.Add(new MovimentoFinanceiroOutputDTO() {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Tipo = Enums.ETipoFinanceiro.Contrato,
                                    DataVencimento = reader.GetDateTime(2),
                                    ValorLiquido = reader.GetDecimal(3)
                                });
                            }
                        }
                    }

                    // The task is already completed, and the list is empty when no contract is due
                    // in the range.
                    return Task.FromResult(resultado);
                }
            }
            catch (Exception ex)
            {
                // Failures become a plain Exception carrying the original message.
                throw new Exception(ex.Message);
            }
        }
    }
}

/*
 * Reads contract receivables from PostgreSQL for reports. These cover a managerial total per
 * supplier and emission date, a financial statement by due date or by payment, and daily net
 * totals for the cash view. Each method opens its own connection and runs one parameterised query
 * over recebercontrato, joined as needed to recebercontratoitem and fornecedor. It then maps the
 * reader by column position into a DTO. None of the queries restricts rows by store. The work is
 * synchronous, each returned Task is already completed, and failures come back as a plain
 * Exception holding only the original message.
 */
using Npgsql;
using NpgsqlTypes;
using Sync.Master.DTOs;
using Sync.Master.Enums;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.Master.Infra.Data.Repositories
{
    public class ReceberContratoRepository : RepositoryBase, IReceberContratoRepository
    {
        /// <summary>
        /// Totals contract values per supplier and emission date, for contracts in situation 0 or 1
        /// emitted in the range. Example: two contracts of 300 and 200 for the same supplier on the
        /// same day give one row of 500. The LEFT JOIN keeps contracts without a matching supplier,
        /// so the supplier columns can be null.
        /// </summary>
        public Task<List<DemonstrativoGerencialRecebimentoContratoOutputDTO>> BuscarGerencialPor(DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<DemonstrativoGerencialRecebimentoContratoOutputDTO> registros = [];

                using (NpgsqlConnection database = new(AppConnection.ConnectionString))
                {
                    database.Open();

                    using (NpgsqlCommand command = new(@"SELECT r.id_fornecedor, f.razaosocial, r.dataemissao, SUM(r.valor) valorliquido FROM recebercontrato r LEFT JOIN fornecedor f ON f.id = r.id_fornecedor 
WHERE r.dataemissao BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercontrato IN (0,1) GROUP BY id_fornecedor, razaosocial, dataemissao ORDER BY dataemissao, razaosocial", database))
                    {
                        command.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        command.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (NpgsqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                registros.Add(new()
                                {
                                    Id_Fornecedor = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                                    RazaoSocial = !reader.IsDBNull(1) ? reader.GetString(1) : "NAO INFORMADO",
                                    DataEmissao = reader.GetDateTime(2),
                                    Valor = reader.GetDecimal(3),
                                });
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
        /// Builds the financial statement. tipoData "V" gives one row per contract in situation 0
        /// or 1 due in the range, with abatimento plus item desconto as the deduction and item
        /// multa plus juros as the addition. Example with one item: valor 1000, abatimento 50,
        /// desconto 10, juros 20 and multa 5 give 60, 25 and a net of 1000 + 5 + 20 - 50 - 10 =
        /// 965. Any other value gives one row per item paid in the range on a contract in situation
        /// 1. In that branch Id is the item id and the net value is the stored valortotal.
        /// </summary>
        public Task<List<DemonstrativoFinanceiroRecebimentoContratoOutputDTO>> BuscarFinanceiroPor(string tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<DemonstrativoFinanceiroRecebimentoContratoOutputDTO> registros = [];

                using (NpgsqlConnection database = new(AppConnection.ConnectionString))
                {
                    database.Open();

                    // In the payment query the WHERE on r.id_situacaorecebercontrato also drops
                    // items whose contract row is missing, because the LEFT JOIN would leave that
                    // column null.
                    using (NpgsqlCommand command = new(tipoData == "V" ? @"SELECT id, id_fornecedor, razaosocial, datavencimento, valor, (valorabatimento + valordesconto) AS valorabatimento, (valormulta + valorjuros) AS valoracrescimo, SUM(valor + valormulta + valorjuros - valorabatimento - valordesconto) AS valorliquido FROM(SELECT r.id, r.id_fornecedor, f.razaosocial, r.datavencimento, r.valor, r.valorabatimento, (SELECT COALESCE(SUM(valormulta), 0) FROM recebercontratoitem a where a.id_recebercontrato = r.id) AS valormulta, (SELECT COALESCE(SUM(valorjuros), 0) FROM recebercontratoitem a where a.id_recebercontrato = r.id) AS valorjuros, (SELECT COALESCE(SUM(valordesconto), 0) FROM recebercontratoitem a where a.id_recebercontrato = r.id) AS valordesconto FROM recebercontrato r LEFT JOIN recebercontratoitem i ON i.id_recebercontrato = r.id LEFT JOIN fornecedor f ON f.id = r.id_fornecedor WHERE r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercontrato IN (0,1)) AS recebercontrato GROUP BY id, id_fornecedor, razaosocial, datavencimento, valor, valorabatimento, valordesconto, valormulta, valorjuros ORDER BY datavencimento, razaosocial" : @"SELECT i.id, r.id_fornecedor, f.razaosocial, i.datapagamento AS datavencimento, i.valor, (r.valorabatimento + i.valordesconto) AS valorabatimento, (i.valorjuros + i.valormulta) AS valoracrescimo, i.valortotal AS valorliquido FROM recebercontratoitem i LEFT JOIN recebercontrato r ON r.id = i.id_recebercontrato LEFT JOIN fornecedor f ON f.id = r.id_fornecedor WHERE i.datapagamento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercontrato = 1 ORDER BY i.datapagamento", database))
                    {
                        command.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        command.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (NpgsqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Only the supplier columns are checked for null. Id, date and
                                // amount columns must be non-null or the typed getters throw.
                                registros.Add(new()
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Fornecedor = !reader.IsDBNull(1) ? reader.GetInt32(1) : 0,
                                    RazaoSocial = !reader.IsDBNull(2) ? reader.GetString(2) : "NAO INFORMADO",
                                    DataVencimento = reader.GetDateTime(3),
                                    Valor = reader.GetDecimal(4),
                                    ValorAbatimento = reader.GetDecimal(5),
                                    ValorAcrescimo = reader.GetDecimal(6),
                                    ValorLiquido = reader.GetDecimal(7),
                                });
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
        /// Produces one net movement per due date, using contracts in situation 0 or 1. The inner
        /// query collapses each contract to one row. The outer query sums valor + multa + juros -
        /// abatimento - desconto per day. Example: a contract of 400 with 10 juros and a contract
        /// of 100 with 20 abatimento, both due the same day, give 490. Id is always 0 and Tipo is
        /// fixed to Contrato.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<MovimentoFinanceiroOutputDTO> movimentosFinanceiros = [];

                using (NpgsqlConnection database = new(AppConnection.ConnectionString))
                {
                    database.Open();

                    // @id_loja only echoes the caller's store into each row. It does not limit
                    // which contracts are read.
                    using (NpgsqlCommand command = new(@"SELECT 0 AS id, @id_loja AS id_loja, datavencimento, SUM(valor + valormulta + valorjuros - valorabatimento - valordesconto) AS valorliquido FROM( SELECT r.id, r.datavencimento, r.valor, r.valorabatimento, (SELECT COALESCE(SUM(valormulta), 0) FROM recebercontratoitem a where a.id_recebercontrato = r.id) AS valormulta, (SELECT COALESCE(SUM(valorjuros), 0) FROM recebercontratoitem a where a.id_recebercontrato = r.id) AS valorjuros, (SELECT COALESCE(SUM(valordesconto), 0) FROM recebercontratoitem a where a.id_recebercontrato = r.id) AS valordesconto FROM recebercontrato r LEFT JOIN recebercontratoitem i ON i.id_recebercontrato = r.id WHERE r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercontrato IN (0,1) GROUP BY r.id, r.datavencimento ) AS recebercontrato GROUP BY datavencimento ORDER BY datavencimento", database))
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
                                    Tipo = ETipoFinanceiro.Contrato,
                                    DataVencimento = reader.GetDateTime(2),
                                    ValorLiquido = reader.GetDecimal(3),
                                });
                            }
                        }
                    }

                    // The list is complete here, and it is empty when no contract falls due in the
                    // range.
                    return Task.FromResult(movimentosFinanceiros);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}

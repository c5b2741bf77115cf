/*
 * Reads returns of goods to be received back from a PostgreSQL database and turns them into report
 * rows. One method lists single entries for a store and date range, either one per receivable by
 * due date or one per paid item by payment date. The other adds receivables into one total per
 * store and due date. Each method opens its own connection from AppConnection.ConnectionString,
 * runs one SQL statement, maps every reader row into a DTO and returns the list in an already
 * completed task. No state is kept between calls.
 */
using Microsoft.VisualBasic;
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System.Data;

namespace Sync.Master.Infra.Data.Repositories
{
    public class ReceberDevolucaoRepository : RepositoryBase, IReceberDevolucaoRepository
    {
        /// <summary>
        /// Builds the financial statement lines for the returns of one store. With tipoData "V",
        /// each receivable header whose due date is in range and whose situation is 0 or 1 gives
        /// one row. Any other value, null included, takes the other branch, which gives one row per
        /// paid item whose header has situation 1, dated by the item's payment date. The work runs
        /// synchronously on the caller's thread, and Task.FromResult only wraps the finished list.
        /// </summary>
        public Task<List<DemonstrativoFinanceiroRecebimentoDevolucaoOutputDTO>> BuscarPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<DemonstrativoFinanceiroRecebimentoDevolucaoOutputDTO> devolucoes = new List<DemonstrativoFinanceiroRecebimentoDevolucaoOutputDTO>();

                using (NpgsqlConnection con = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    con.Open();

                    // In the due-date branch the inner query adds up each header's item fines,
                    // interest and discounts through correlated subqueries, and COALESCE gives
                    // zeros to a header with no items. The outer GROUP BY lists every column, so
                    // each SUM covers a single row. Example: valor 100, valorabatimento 5, item
                    // discounts 10, fines 2 and interest 3 give valorliquido 100 - 5 - 10 + 2 + 3
                    // = 90. ValorAbatimento then shows only the 10, and ValorAcrescimo only the 3
                    // of interest. BETWEEN includes both date bounds.
                    string Query = tipoData == "V" ?
                        $"SELECT id, id_loja, id_fornecedor, razaosocial, numeronota, datavencimento, valor, valordesconto AS valorabatimento, valorjuros AS valoracrescimo, " +
                        $" SUM(valor - valorabatimento - valordesconto + valormulta + valorjuros) AS valorliquido, observacao " +
                        $"FROM(SELECT r.id, r.id_loja, r.id_fornecedor, f.razaosocial, r.numeronota, r.datavencimento, r.valor, r.valorabatimento, r.observacao, " +
                        $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberdevolucaoitem a where a.id_receberdevolucao = r.id) AS valormulta, " +
                        $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberdevolucaoitem a where a.id_receberdevolucao = r.id) AS valorjuros, " +
                        $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberdevolucaoitem a where a.id_receberdevolucao = r.id) AS valordesconto " +
                        $"FROM receberdevolucao r " +
                        $"LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
                        $"WHERE r.id_loja = {id_loja} AND r.datavencimento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND r.id_situacaoreceberdevolucao IN (0,1)) AS receberdevolucao " +

                        // Agrupamento
                        $"GROUP BY id, id_loja, id_fornecedor, razaosocial, numeronota, datavencimento, valor, valordesconto, valorjuros, observacao " +

                        // Ordenação
                        $"ORDER BY id_loja, datavencimento"
                        :
                         $"SELECT i.id, r.id_loja, r.id_fornecedor, f.razaosocial, r.numeronota, i.datapagamento AS datavencimento, i.valor, i.valordesconto AS valorabatimento, (i.valorjuros + i.valormulta) AS valoracrescimo, " +
                         $"i.valortotal AS valorliquido, i.observacao " +
                         $"FROM receberdevolucaoitem i " +
                         $"LEFT JOIN receberdevolucao r ON r.id = i.id_receberdevolucao " +
                         $"LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
                         $"WHERE r.id_loja = {id_loja} AND i.datapagamento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND r.id_situacaoreceberdevolucao = 1 " +

                         // Ordenação
                         $"ORDER BY i.datapagamento";

                    using (NpgsqlCommand command = new NpgsqlCommand(Query, con))
                    {
                        using (NpgsqlDataReader reader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            // Both branches return the same eleven columns in the same order, so
                            // one set of indexes reads either result. A supplier missing from the
                            // LEFT JOIN becomes Id_Fornecedor 0 and RazaoSocial "NAO INFORMADO".
                            while (reader.Read())
                            {
                                var devolucao = new DemonstrativoFinanceiroRecebimentoDevolucaoOutputDTO()
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Id_Fornecedor = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                                    RazaoSocial = reader.IsDBNull(3) ? "NAO INFORMADO" : reader.GetString(3),
                                    NumeroNota = reader.GetInt32(4),
                                    DataVencimento = reader.GetDateTime(5),
                                    Valor = reader.GetDecimal(6),
                                    ValorAbatimento = reader.GetDecimal(7),
                                    ValorAcrescimo = reader.GetDecimal(8),
                                    ValorLiquido = reader.GetDecimal(9),
                                    Observacao = reader.GetString(10)
                                };
                                devolucoes.Add(devolucao);
                            }
                        }
                    }

                    return Task.FromResult(devolucoes);
                }
            }
            catch (Exception ex)
            {

                // Any failure, from opening the connection to reading a row, is rethrown as a
                // plain Exception that holds only the original message.
                throw new Exception(ex.Message); ;
            }
        }
        /// <summary>
        /// Gives one total per store and due date for receivables with situation 0 or 1, for the
        /// cash-movement view. Id is always 0 and Tipo is always Devolucao, since each row is a sum
        /// rather than a single record.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<MovimentoFinanceiroOutputDTO> devolucoes = new List<MovimentoFinanceiroOutputDTO>();

                using (NpgsqlConnection con = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    con.Open();

                    // The LEFT JOIN to items repeats a header once per item, and the inner GROUP
                    // BY r.id folds those copies back into one row, so the header's valor is
                    // counted once. Fines, interest and discounts come from correlated subqueries,
                    // so the join does not multiply them either. The outer query then adds the
                    // headers per day: headers of 90 and 50 on the same due date give one row of
                    // 140.
                    string Query = $"SELECT 0 AS id, id_loja, datavencimento, SUM(valor + valormulta + valorjuros - valorabatimento - valordesconto) AS valorliquido " +
                        $"FROM( SELECT r.id, r.id_loja, r.datavencimento, r.valor, r.valorabatimento, " +
                        $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberdevolucaoitem a where a.id_receberdevolucao = r.id) AS valormulta, " +
                        $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberdevolucaoitem a where a.id_receberdevolucao = r.id) AS valorjuros, " +
                        $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberdevolucaoitem a where a.id_receberdevolucao = r.id) AS valordesconto " +
                        $"FROM receberdevolucao r " +
                        $"LEFT JOIN receberdevolucaoitem i ON i.id_receberdevolucao = r.id " +
                        $"WHERE r.id_loja = {id_loja} AND r.datavencimento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' " +
                        $"AND r.id_situacaoreceberdevolucao IN (0,1) " +
                        $"GROUP BY r.id, r.id_loja, r.datavencimento) AS receberdevolucao " +

                        // Agrupamento
                        $"GROUP BY id_loja, datavencimento " +

                        // Ordenação
                        $"ORDER BY id_loja, datavencimento";

                    using (NpgsqlCommand command = new NpgsqlCommand(Query, con))
                    {
                        using (NpgsqlDataReader reader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                var devolucao = new MovimentoFinanceiroOutputDTO()
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Tipo = Enums.ETipoFinanceiro.Devolucao,
                                    DataVencimento = reader.GetDateTime(2),
                                    ValorLiquido = reader.GetDecimal(3)
                                };
                                devolucoes.Add(devolucao);
                            }
                        }
                    }

                    return Task.FromResult(devolucoes);
                }
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message); ;
            }
        }
    }
}

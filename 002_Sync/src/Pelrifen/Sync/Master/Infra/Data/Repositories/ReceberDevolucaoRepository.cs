/*
 * Reads return receivables for one store from PostgreSQL as report rows. Each method opens its own
 * connection, runs one parameterized query and maps reader rows by column position into DTOs. The
 * first BuscarPor lists one row per header by datavencimento when tipoData is "V", and otherwise
 * one row per paid item by datapagamento. The second BuscarPor totals liquido per day and tags the
 * rows as Devolucao. Results come back as completed Tasks, and errors are rethrown as a plain
 * Exception with only the message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;
using NpgsqlTypes;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories;

public class ReceberDevolucaoRepository : RepositoryBase, IReceberDevolucaoRepository
{
    /// <summary>
    /// Unlike the revolving-credit version, this returns single titles or items with supplier data,
    /// not daily totals. Any tipoData other than exactly "V" selects the item branch.
    /// </summary>
    public Task<List<DemonstrativoFinanceiroRecebimentoDevolucaoOutputDTO>> BuscarPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            List<DemonstrativoFinanceiroRecebimentoDevolucaoOutputDTO> LDados = new();

            using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString!))
            {
                conn.Open();

                // In the "V" branch the outer GROUP BY lists every output column, and each inner
                // row is one header, so each header stays its own row. Its SUM then evaluates just
                // that header: for valor 200, valorabatimento 20, desconto 5, multa 3 and juros 2,
                // liquido is 180, while the returned abatimento is the item desconto 5 and
                // acrescimo is juros 2. The item branch keeps headers in situation 1 only and
                // orders the rows by datapagamento alone.
                string comandoSQL = tipoData == "V"
                    ? "SELECT id, id_loja, id_fornecedor, razaosocial, numeronota, datavencimento, valor, valordesconto AS valorabatimento, valorjuros AS valoracrescimo, " +
                      "SUM(valor - valorabatimento - valordesconto + valormulta + valorjuros) AS valorliquido, observacao " +
                      "FROM (" +
                      $"SELECT r.id, r.id_loja, r.id_fornecedor, f.razaosocial, r.numeronota, r.datavencimento, r.valor, r.valorabatimento, r.observacao, (SELECT COALESCE(SUM(valormulta), 0) FROM receberdevolucaoitem a where a.id_receberdevolucao = r.id) AS valormulta, (SELECT COALESCE(SUM(valorjuros), 0) FROM receberdevolucaoitem a where a.id_receberdevolucao = r.id) AS valorjuros, (SELECT COALESCE(SUM(valordesconto), 0) FROM receberdevolucaoitem a where a.id_receberdevolucao = r.id) AS valordesconto " +
                       "FROM receberdevolucao r " +
                       "LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
                      $"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaoreceberdevolucao IN (0,1)" +
                      ") AS receberdevolucao " +
                      "GROUP BY id, id_loja, id_fornecedor, razaosocial, numeronota, datavencimento, valor, valordesconto, valorjuros, observacao " +
                      "ORDER BY id_loja, datavencimento"
                    : $"SELECT i.id, r.id_loja, r.id_fornecedor, f.razaosocial, r.numeronota, i.datapagamento AS datavencimento, i.valor, i.valordesconto AS valorabatimento, (i.valorjuros + i.valormulta) AS valoracrescimo, i.valortotal AS valorliquido, i.observacao " +
                      $"FROM receberdevolucaoitem i LEFT JOIN receberdevolucao r ON r.id = i.id_receberdevolucao LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
                      $"WHERE r.id_loja = @id_loja AND i.datapagamento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaoreceberdevolucao = 1 " +
                      $"ORDER BY i.datapagamento";

                using (NpgsqlCommand cmd = new NpgsqlCommand(comandoSQL, conn))
                {
                    cmd.Parameters.AddWithValue("id_loja", id_loja);
                    // The time part is dropped on both ends, so BETWEEN covers the first and last
                    // day in full.
                    cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                    cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                    using (var dr = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (dr.Read())
                        {
                            // A header without a matching supplier yields Id_Fornecedor 0 and
                            // RazaoSocial "NAO INFORMADO", because the supplier comes from a LEFT
                            // JOIN. The column positions 0 to 10 must match both SQL branches.
                            LDados.Add(new()
                            {
                                Id = dr.GetInt32(0),
                                Id_Loja = dr.GetInt32(1),
                                Id_Fornecedor = dr.IsDBNull(2) ? 0 : dr.GetInt32(2),
                                RazaoSocial = dr.IsDBNull(3) ? "NAO INFORMADO" : dr.GetString(3),
                                NumeroNota = dr.GetInt32(4),
                                DataVencimento = dr.GetDateTime(5),
                                Valor = dr.GetDecimal(6),
                                ValorAbatimento = dr.GetDecimal(7),
                                ValorAcrescimo = dr.GetDecimal(8),
                                ValorLiquido = dr.GetDecimal(9),
                                Observacao = dr.GetString(10)
                            });
                        }
                    }
                }

                return Task.FromResult(LDados);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Feeds the movement list with one liquido total per store and datavencimento, for headers in
    /// situation 0 or 1.
    /// </summary>
    public Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            List<MovimentoFinanceiroOutputDTO> LDados = new();

            using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString!))
            {
                conn.Open();

                // GROUP BY r.id collapses the item join to one row per header, and the subqueries
                // add that header's multa, juros and desconto, or 0 if it has no items. For valor
                // 200, multa 3, juros 2, abatimento 20 and desconto 5, that header adds 180 to the
                // day.
                string comandoSQL = $"SELECT 0 AS id, id_loja, datavencimento, SUM(valor + valormulta + valorjuros - valorabatimento - valordesconto) AS valorliquido " +
                    "FROM (" +
                    $"SELECT r.id, r.id_loja, r.datavencimento, r.valor, r.valorabatimento, (SELECT COALESCE(SUM(valormulta), 0) FROM receberdevolucaoitem a where a.id_receberdevolucao = r.id) AS valormulta, (SELECT COALESCE(SUM(valorjuros), 0) FROM receberdevolucaoitem a where a.id_receberdevolucao = r.id) AS valorjuros, (SELECT COALESCE(SUM(valordesconto), 0) FROM receberdevolucaoitem a where a.id_receberdevolucao = r.id) AS valordesconto " +
                    "FROM receberdevolucao r " +
                    "LEFT JOIN receberdevolucaoitem i ON i.id_receberdevolucao = r.id " +
                    $"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial " +
                    $"AND @dataFinal AND r.id_situacaoreceberdevolucao IN (0,1) " +
                    "GROUP BY r.id, r.id_loja, r.datavencimento" +
                    ") AS receberdevolucao " +
                    "GROUP BY id_loja, datavencimento " +
                    "ORDER BY id_loja, datavencimento";

                using (NpgsqlCommand cmd = new NpgsqlCommand(comandoSQL, conn))
                {
                    cmd.Parameters.AddWithValue("id_loja", id_loja);
                    cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                    cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                    using (var dr = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (dr.Read())
                        {
                            // Every row is tagged Devolucao, so the caller can tell these totals
                            // apart after merging them with other sources.
                            LDados.Add(new()
                            {
                                Id = dr.GetInt32(0),
                                Id_Loja = dr.GetInt32(1),
                                Tipo = Master.Enums.ETipoFinanceiro.Devolucao,
                                DataVencimento = dr.GetDateTime(2),
                                ValorLiquido = dr.GetDecimal(3)
                            });
                        }
                    }
                }

                return Task.FromResult(LDados);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}

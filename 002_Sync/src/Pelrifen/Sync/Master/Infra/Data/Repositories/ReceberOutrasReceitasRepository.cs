/*
 * Reads other-revenue receivables for one store from PostgreSQL in three shapes.
 * BuscarGerencialPor lists headers by dataemissao with a description. BuscarFinanceiroPor lists
 * headers by datavencimento or paid items by datapagamento, naming the supplier or occasional
 * client. BuscarPor totals liquido per day and tags the rows as OutrasReceitas. Each method opens
 * its own connection, binds the store and a day-only date range, maps reader rows by position and
 * returns a completed Task. Failures are rethrown as a plain Exception holding only the message.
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

public class ReceberOutrasReceitasRepository : RepositoryBase, IReceberOutrasReceitasRepository
{
    /// <summary>
    /// Filters on dataemissao rather than datavencimento and applies no situation filter, so every
    /// header issued in the range appears. It reads only header valor and never the item tables.
    /// </summary>
    public Task<List<DemonstrativoGerencialRecebimentoOutraReceitaOutputDTO>> BuscarGerencialPor(int id_loja, bool dreDetalhaORs, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            List<DemonstrativoGerencialRecebimentoOutraReceitaOutputDTO> LDados = new();

            using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString!))
            {
                conn.Open();

                // When dreDetalhaORs is true, the description is "OR-" joined to the type's
                // descricao. CONCAT treats a missing type as empty text, so such a row reads just
                // "OR-". When dreDetalhaORs is false, every row carries the fixed text "OUTRAS
                // RECEITAS", and the tiporeceita join is skipped.
                string comandoSQL = (dreDetalhaORs
                    ? $"SELECT r.id, r.id_loja, r.id_fornecedor, f.razaosocial, CONCAT('OR-', t.descricao) AS descricao, r.dataemissao, r.valor, r.observacao " +
                      "FROM receberoutrasreceitas r LEFT JOIN fornecedor f ON f.id = r.id_fornecedor LEFT JOIN tiporeceita t ON t.id = r.id_tiporeceita " +
                     $"WHERE r.id_loja = @id_loja AND r.dataemissao BETWEEN @dataInicial AND @dataFinal " +
                      "ORDER BY r.id_loja, r.dataemissao"
                    : $"SELECT r.id, r.id_loja, r.id_fornecedor, f.razaosocial, 'OUTRAS RECEITAS' AS descricao, r.dataemissao, r.valor, r.observacao " +
                      "FROM receberoutrasreceitas r LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
                     $"WHERE r.id_loja = @id_loja AND r.dataemissao BETWEEN @dataInicial AND @dataFinal " +
                      "ORDER BY r.id_loja, r.dataemissao");

                using (NpgsqlCommand cmd = new NpgsqlCommand(comandoSQL, conn))
                {
                    cmd.Parameters.AddWithValue("id_loja", id_loja);
                    cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                    cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                    using (var dr = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (dr.Read())
                        {
                            // A missing supplier becomes Id_Fornecedor 0 and "NAO INFORMADO". The
                            // eight ordinals follow the SELECT list shared by both branches.
                            LDados.Add(new()
                            {
                                Id = dr.GetInt32(0),
                                Id_Loja = dr.GetInt32(1),
                                Id_Fornecedor = dr.IsDBNull(2) ? 0 : dr.GetInt32(2),
                                RazaoSocial = dr.IsDBNull(3) ? "NAO INFORMADO" : dr.GetString(3),
                                Descricao = dr.GetString(4),
                                DataEmissao = dr.GetDateTime(5),
                                Valor = dr.GetDecimal(6),
                                Observacao = dr.GetString(7)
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
    /// Any tipoData other than exactly "V" selects the paid-item branch. Each row is either one
    /// header or one item, never a daily total.
    /// </summary>
    public Task<List<DemonstrativoFinanceiroRecebimentoOutraReceitaOutputDTO>> BuscarFinanceiroPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            List<DemonstrativoFinanceiroRecebimentoOutraReceitaOutputDTO> LDados = new();

            using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString!))
            {
                conn.Open();

                // id_pessoa and razaosocial come from CONCAT over supplier and occasional-client
                // columns, where NULL counts as empty. So a header with only a client id 42 gets
                // id_pessoa 42 and the client's nome. In the "V" branch each inner row is one
                // header, and the outer grouping keeps it separate: valor 150, multa 4, juros 6
                // and desconto 10 give acrescimo 10 and liquido 150. The item branch keeps headers
                // in situation 1 only and uses the item's own valortotal.
                string comandoSQL = tipoData == "V"
                    ? "SELECT id, id_loja, id_pessoa, razaosocial, datavencimento, valor, valordesconto AS valorabatimento, SUM(valorjuros + valormulta) AS valoracrescimo, SUM(valor + valormulta + valorjuros - valordesconto) AS valorliquido, observacao " +
                      "FROM (" +
                      $"SELECT r.id, r.id_loja, CONCAT(r.id_fornecedor, r.id_clienteeventual)::int AS id_pessoa, CONCAT(f.razaosocial, c.nome) AS razaosocial, r.datavencimento, r.valor, r.observacao, (SELECT COALESCE(SUM(valormulta), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valormulta, (SELECT COALESCE(SUM(valorjuros), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valorjuros, (SELECT COALESCE(SUM(valordesconto), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valordesconto " +
                       "FROM receberoutrasreceitas r LEFT JOIN clienteeventual c ON c.id = r.id_clienteeventual LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
                      $"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaoreceberoutrasreceitas IN (0,1)" +
                      ") AS receberoutrasreceitas " +
                      "GROUP BY id, id_loja, id_pessoa, razaosocial, datavencimento, valor, valorabatimento, observacao " +
                      "ORDER BY id_loja, datavencimento"
                    : $"SELECT i.id, r.id_loja, CONCAT(r.id_fornecedor, r.id_clienteeventual)::int AS id_pessoa, CONCAT(f.razaosocial, c.nome) AS razaosocial, i.datapagamento AS datavencimento, i.valor, i.valordesconto AS valorabatimento, (i.valorjuros + i.valormulta) AS valoracrescimo, i.valortotal AS valorliquido, i.observacao " +
                      $"FROM receberoutrasreceitasitem i LEFT JOIN receberoutrasreceitas r ON r.id = i.id_receberoutrasreceitas LEFT JOIN clienteeventual c ON c.id = r.id_clienteeventual LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
                      $"WHERE r.id_loja = @id_loja AND i.datapagamento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaoreceberoutrasreceitas = 1 " +
                      $"ORDER BY i.datapagamento";

                using (NpgsqlCommand cmd = new NpgsqlCommand(comandoSQL, conn))
                {
                    cmd.Parameters.AddWithValue("id_loja", id_loja);
                    // The Date type with .Date sends only the day, so rows on the last day of the
                    // range are included whatever their time.
                    cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                    cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                    using (var dr = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (dr.Read())
                        {
                            // IsDBNull on id_pessoa maps a NULL to 0. A NULL razaosocial becomes
                            // "NAO INFORMADO". Ordinals 0 to 9 must match both SQL branches.
                            LDados.Add(new()
                            {
                                Id = dr.GetInt32(0),
                                Id_Loja = dr.GetInt32(1),
                                Id_Pessoa = dr.IsDBNull(2) ? 0 : dr.GetInt32(2),
                                RazaoSocial = dr.IsDBNull(3) ? "NAO INFORMADO" : dr.GetString(3),
                                DataVencimento = dr.GetDateTime(4),
                                Valor = dr.GetDecimal(5),
                                ValorAbatimento = dr.GetDecimal(6),
                                ValorAcrescimo = dr.GetDecimal(7),
                                ValorLiquido = dr.GetDecimal(8),
                                Observacao = dr.GetString(9)
                            });
                        }
                    }
                }

                return Task.FromResult(LDados);
            }
        }
        catch (Exception ex)
        {
            // Only the message survives; the caller sees a plain Exception with no inner exception
            // attached.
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

                // The inner query collapses the item join to one row per header via GROUP BY r.id,
                // and the correlated subqueries supply multa, juros and desconto, with 0 when
                // there are no items. The outer query adds valor + multa + juros - desconto per
                // day, for example 150 + 4 + 6 - 10 = 150.
                string comandoSQL = $"SELECT 0 AS id, id_loja, datavencimento, SUM(valor + valormulta + valorjuros - valordesconto) AS valorliquido " +
                     "FROM ( " +
                     $"SELECT r.id, r.id_loja, r.datavencimento, r.valor, (SELECT COALESCE(SUM(valormulta), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valormulta, (SELECT COALESCE(SUM(valorjuros), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valorjuros, (SELECT COALESCE(SUM(valordesconto), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valordesconto " +
                      "FROM receberoutrasreceitas r LEFT JOIN receberoutrasreceitasitem i ON i.id_receberoutrasreceitas = r.id " +
                     $"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaoreceberoutrasreceitas IN (0,1) " +
                     $"GROUP BY r.id, r.id_loja, r.datavencimento " +
                     ") AS receberoutrasreceitas " +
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
                            // The id column is the literal 0, and Tipo marks the rows as
                            // OutrasReceitas so they stay distinguishable after merging.
                            LDados.Add(new()
                            {
                                Id = dr.GetInt32(0),
                                Id_Loja = dr.GetInt32(1),
                                Tipo = Master.Enums.ETipoFinanceiro.OutrasReceitas,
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

/*
 * Reads revolving-credit receivables for one store from PostgreSQL and turns them into report
 * rows. Each method opens its own connection, runs one parameterized query and maps each reader
 * row into a DTO by column position. The first BuscarPor totals either headers by datavencimento
 * (tipoData "V") or paid items by datapagamento. The second BuscarPor always uses the
 * datavencimento totals and tags rows as CreditoRotativo. BuscarPrazoMedioPor averages the day gap
 * between dataemissao and datavencimento. All work runs synchronously and is handed back as an
 * already completed Task.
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

public class ReceberCreditoRotativoRepository : RepositoryBase, IReceberCreditoRotativoRepository
{
    /// <summary>
    /// Returns one total row per day inside the inclusive date range, with Id fixed at 0 because
    /// each row sums several titles. Any tipoData other than exactly "V" (the comparison is
    /// case-sensitive) takes the datapagamento branch.
    /// </summary>
    public Task<List<DemonstrativoFinanceiroRecebimentoCreditoRotativoOutputDTO>> BuscarPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            List<DemonstrativoFinanceiroRecebimentoCreditoRotativoOutputDTO> LDados = new();

            // The using block disposes the connection even though the method returns from inside
            // it.
            using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString!))
            {
                conn.Open();

                // In the "V" branch the inner query yields one row per header: GROUP BY r.id
                // collapses the rows from the item join, and the correlated subqueries total
                // valormulta and valordesconto per header, with COALESCE giving 0 for a header
                // with no items. The outer query then sums per store and datavencimento; for valor
                // 100, juros 5, multa 2 and desconto 10 this gives acrescimo 7 and liquido 97. The
                // other branch sums item rows of headers in situation 1 only and takes liquido
                // from i.valortotal, and its WHERE on r.id_loja drops items without a header
                // despite the LEFT JOIN.
                string comandoSQL = tipoData == "V"
                    ? $"SELECT id_loja, datavencimento, SUM(valor) AS valor, SUM(valordesconto) AS valorabatimento, SUM(valorjuros + valormulta) AS valoracrescimo, SUM(valor) + SUM(valorjuros + valormulta - valordesconto) AS valorliquido " +
                       "FROM (" +
                       $"SELECT r.id, r.id_loja, r.datavencimento, r.valor, r.valorjuros, (SELECT COALESCE(SUM(valormulta), 0) FROM recebercreditorotativoitem a where a.id_recebercreditorotativo = r.id) AS valormulta, (SELECT COALESCE(SUM(valordesconto), 0) FROM recebercreditorotativoitem a where a.id_recebercreditorotativo = r.id) AS valordesconto FROM recebercreditorotativo r LEFT JOIN recebercreditorotativoitem i ON i.id_recebercreditorotativo = r.id " +
                      $"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercreditorotativo IN (0,1) GROUP BY r.id, r.id_loja, r.datavencimento" +
                       ") AS recebercreditorotativo " +
                       "GROUP BY id_loja, datavencimento " +
                       "ORDER BY id_loja, datavencimento"
                    : $"SELECT r.id_loja, i.datapagamento AS datavencimento, SUM(i.valor) AS valor, SUM(i.valordesconto) AS valorabatimento, (SUM(r.valorjuros) + SUM(i.valormulta)) AS valoracrescimo, SUM(i.valortotal) AS valorliquido " +
                      $"FROM recebercreditorotativoitem i LEFT JOIN recebercreditorotativo r ON r.id = i.id_recebercreditorotativo " +
                      $"WHERE r.id_loja = @id_loja AND i.datapagamento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercreditorotativo = 1 GROUP BY r.id_loja, i.datapagamento " +
                      $"ORDER BY r.id_loja, i.datapagamento";

                using (NpgsqlCommand cmd = new NpgsqlCommand(comandoSQL, conn))
                {
                    cmd.Parameters.AddWithValue("id_loja", id_loja);
                    // .Date removes the time and the Date type sends only the day, so BETWEEN
                    // includes both end days whole: a range from day 1 to day 31 still includes
                    // rows dated day 31.
                    cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                    cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                    using (var dr = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (dr.Read())
                        {
                            // The ordinals 0 to 5 follow the SELECT list, so both SQL branches
                            // must keep the same column order, or every field shifts.
                            LDados.Add(new()
                            {
                                Id = 0,
                                Id_Loja = dr.GetInt32(0),
                                DataVencimento = dr.GetDateTime(1),
                                Valor = dr.GetDecimal(2),
                                ValorAbatimento = dr.GetDecimal(3),
                                ValorAcrescimo = dr.GetDecimal(4),
                                ValorLiquido = dr.GetDecimal(5)
                            });
                        }
                    }
                }

                // The list is wrapped in a completed Task, so a caller that awaits it gets no
                // asynchrony.
                return Task.FromResult(LDados);
            }
        }
        catch (Exception ex)
        {
            // Callers receive a plain Exception that carries only the original message, without
            // its type or an inner exception.
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Feeds the combined movement list with one liquido total per store and datavencimento,
    /// covering headers in situation 0 or 1.
    /// </summary>
    public Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            List<MovimentoFinanceiroOutputDTO> LDados = new();

            using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString!))
            {
                conn.Open();

                // Each header contributes valor + valorjuros + valormulta - valordesconto, with
                // multa and desconto summed from its items. For example, 100 + 5 + 2 - 10 adds 97
                // to that day's total.
                string comandoSQL = $"SELECT 0 AS id, id_loja, datavencimento, SUM(valor + valorjuros + valormulta - valordesconto) AS valorliquido " +
                   "FROM (" +
                   $"SELECT r.id, r.id_loja, r.datavencimento, r.valor, r.valorjuros, (SELECT COALESCE(SUM(valormulta), 0) FROM recebercreditorotativoitem a where a.id_recebercreditorotativo = r.id) AS valormulta, (SELECT COALESCE(SUM(valordesconto), 0) FROM recebercreditorotativoitem a where a.id_recebercreditorotativo = r.id) AS valordesconto FROM recebercreditorotativo r LEFT JOIN recebercreditorotativoitem i ON i.id_recebercreditorotativo = r.id " +
                  $"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebercreditorotativo IN (0,1) GROUP BY r.id, r.id_loja, r.datavencimento" +
                   ") AS recebercreditorotativo " +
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
                            // The id column is the literal 0 in the SQL, so Id is always 0 here.
                            LDados.Add(new()
                            {
                                Id = dr.GetInt32(0),
                                Id_Loja = dr.GetInt32(1),
                                Tipo = Master.Enums.ETipoFinanceiro.CreditoRotativo,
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

    /// <summary>
    /// Returns at most one row, because the query filters on a single store and groups by it. It
    /// returns an empty list when no header falls in the range.
    /// </summary>
    public Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            List<PrazoMedioRecebimentoOutputDTO> LDados = new();

            using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString!))
            {
                conn.Open();

                // No situation filter applies, so headers in every situation count. Subtracting
                // two dates gives whole days; for titles with 30 and 45 days, AVG gives 37.5 and
                // ROUND to 0 decimals gives 38.
                string comandoSQL =
                    $"SELECT 0 AS id, r.id_loja, ROUND(AVG(r.datavencimento - r.dataemissao), 0) AS prazomedio " +
                    "FROM recebercreditorotativo r " +
                   $"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal GROUP BY r.id_loja";

                using (NpgsqlCommand cmd = new NpgsqlCommand(comandoSQL, conn))
                {
                    cmd.Parameters.AddWithValue("id_loja", id_loja);
                    cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                    cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                    using (var dr = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (dr.Read())
                        {
                            LDados.Add(new()
                            {
                                Id = dr.GetInt32(0),
                                Id_Loja = dr.GetInt32(1),
                                PrazoMedio = dr.GetInt32(2)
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

/*
 * Reads supplier rebates from PostgreSQL: receberverba titles and their receberverbaitem payments.
 * It shapes them into management and financial statements, per-day movement totals, received
 * amounts per supplier and an analytics list. Each method opens its own connection, binds a store
 * id or store array and two dates truncated to whole days, then reads columns by position into a
 * list. Multa, juros and desconto are summed from the items per title, while valorabatimento is
 * read from the title itself. The Task-returning methods run synchronously and rethrow failures as
 * a plain Exception with only the message. GetListAnalytics returns the list directly and lets
 * exceptions pass unchanged.
 */
namespace Sync.Master.Infra.Data.Repositories;

using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using Sync.Master.Infra.Data.Configurations;
using Npgsql;
using NpgsqlTypes;
using System;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Interfaces;
using System.Threading.Tasks;
using System.Data;
using Sync.Master.Enums;

/// <summary>
/// Holds no fields; each method works alone and needs no earlier call.
/// </summary>
public class ReceberVerbaRepository : RepositoryBase, IReceberVerbaRepository
{
    /// <summary>
    /// Management statement of rebates issued in the period for one store, filtered by dataemissao
    /// rather than due date. It covers every situation and uses "NAO INFORMADO" when no supplier is
    /// linked.
    /// </summary>
    public Task<List<DemonstrativoGerencialRecebimentoVerbaOutputDTO>> BuscarGerencialPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var retorno = new List<DemonstrativoGerencialRecebimentoVerbaOutputDTO>();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                // The inner query has one row per title, since items enter only through
                // subqueries, so the outer SUMs equal that title's own amounts. The column named
                // valorabatimento adds multa, juros, abatimento and desconto. Valorliquido adds
                // multa and juros and subtracts the other two. For valor 100, multa 2, juros 1,
                // abatimento 5 and desconto 3, these give 11 and 95.
                string lSql = $"SELECT id, id_loja, id_fornecedor, razaosocial, dataemissao, valor, " +
                                $"SUM(valormulta + valorjuros + valorabatimento + valordesconto) AS valorabatimento, " +
                                $"SUM(valor + valormulta + valorjuros - valorabatimento - valordesconto) AS valorliquido, observacao FROM(" +
                               $"SELECT " +
                               $"r.id, " +
                               $"r.id_loja, " +
                               $"r.id_fornecedor, " +
                               $"f.razaosocial, " +
                               $"r.dataemissao, " +
                               $"r.valor, " +
                               $"r.valorabatimento, " +
                               $"r.observacao, " +
                               $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valormulta, " +
                               $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valorjuros, " +
                               $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valordesconto " +
                               $"FROM receberverba r " +
                               $"LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
                               $"WHERE r.id_loja = @id_loja AND r.dataemissao BETWEEN @dataInicial AND @dataFinal) AS receberverba " +
                               $"GROUP BY id, id_loja, id_fornecedor, razaosocial, dataemissao, valor, observacao ORDER BY id_loja, dataemissao";

                using (NpgsqlCommand cmd = new NpgsqlCommand(lSql, conn))
                {
                    cmd.Parameters.AddWithValue("id_loja", id_loja);
                    // Dates go as SQL date without time, so BETWEEN covers both end days
                    // completely.
                    cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                    cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                    using (var dataReader = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (dataReader.Read())
                        {
                            // Columns are read by position from the SELECT above, with observacao
                            // as column 8.
                            retorno.Add(new DemonstrativoGerencialRecebimentoVerbaOutputDTO
                            {
                                Id = dataReader.GetInt32(0),
                                Id_Loja = dataReader.GetInt32(1),
                                Id_Fornecedor = dataReader.IsDBNull(2) ? 0 : dataReader.GetInt32(2),
                                RazaoSocial = dataReader.IsDBNull(3) ? "NAO INFORMADO" : dataReader.GetString(3),
                                DataEmissao = dataReader.GetDateTime(4),
                                Valor = dataReader.GetDecimal(5),
                                ValorAbatimento = dataReader.GetDecimal(6),
                                ValorLiquido = dataReader.GetDecimal(7),
                                Observacao = dataReader.GetString(8),
                            });
                        }
                    }
                }

                return Task.FromResult(retorno);
            }
        }
        catch (Exception ex)
        {
            // Only the message survives; the caller gets a plain Exception without the original
            // type or inner exception.
            throw new Exception($"{ex.Message}");
        }
    }
    /// <summary>
    /// Financial statement for one store. tipoData "V" lists titles by due date with their totals.
    /// Any other value, null included, lists paid items by payment date, with the item id in Id.
    /// </summary>
    public Task<List<DemonstrativoFinanceiroRecebimentoVerbaOutputDTO>> BuscarFinanceiroPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var retorno = new List<DemonstrativoFinanceiroRecebimentoVerbaOutputDTO>();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                // In the "V" query each title is one inner row, so the SUMs reduce to per-title
                // values. For valor 200, desconto 10, abatimento 5, juros 4 and multa 6, they give
                // abatimento 15, acrescimo 10 and liquido 195. The other query reads the item's
                // own valordesconto, juros plus multa and valortotal, and applies no situation
                // filter.
                var lSql = tipoData == "V" 
                    ? $"SELECT id, id_loja, id_fornecedor, razaosocial, datavencimento, valor, SUM(valordesconto + valorabatimento) AS valorabatimento, SUM(valorjuros + valormulta) AS valoracrescimo, " +
                        $"SUM(valor + valormulta + valorjuros - valorabatimento - valordesconto) AS valorliquido, observacao FROM( " +
                        $"SELECT " +
                        $"r.id, " +
                        $"r.id_loja, " +
                        $"r.id_fornecedor, " +
                        $"f.razaosocial, " +
                        $"r.datavencimento, " +
                        $"r.valor, " +
                        $"r.valorabatimento, " +
                        $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valormulta, " +
                        $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valorjuros, " +
                        $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valordesconto, " +
                        $"r.observacao " +
                        $"FROM receberverba r " +
                        $"LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
                        $"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal) AS receberverba " +
                           "GROUP BY id, id_loja, id_fornecedor, razaosocial, datavencimento, valor, valorjuros, observacao ORDER BY id_loja, datavencimento"
                    : $"SELECT " +
                        $"i.id, " +
                        $"r.id_loja, " +
                        $"r.id_fornecedor, " +
                        $"f.razaosocial, " +
                        $"i.datapagamento AS datavencimento, " +
                        $"i.valor, " +
                        $"i.valordesconto AS valorabatimento, " +
                        $"(i.valorjuros + i.valormulta) AS valoracrescimo, " +
                        $"i.valortotal AS valorliquido, " +
                        $"i.observacao " +
                        $"FROM receberverbaitem i " +
                        $"LEFT JOIN receberverba r ON r.id = i.id_receberverba " +
                        $"LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
                        $"WHERE r.id_loja = @id_loja AND i.datapagamento BETWEEN @dataInicial AND @dataFinal ORDER BY i.datapagamento";

                using (NpgsqlCommand cmd = new NpgsqlCommand(lSql, conn))
                {
                    cmd.Parameters.AddWithValue("id_loja", id_loja);
                    cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                    cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                    using (var dataReader = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (dataReader.Read())
                        {
                            // Both queries must keep the same ten-column order, since the same
                            // positional reads serve either branch.
                            retorno.Add(new DemonstrativoFinanceiroRecebimentoVerbaOutputDTO
                            {
                                Id = dataReader.GetInt32(0),
                                Id_Loja = dataReader.GetInt32(1),
                                Id_Fornecedor = dataReader.IsDBNull(2) ? 0 : dataReader.GetInt32(2),
                                RazaoSocial = dataReader.IsDBNull(3) ? "NAO INFORMADO" : dataReader.GetString(3),
                                DataVencimento = dataReader.GetDateTime(4),
                                Valor = dataReader.GetDecimal(5),
                                ValorAbatimento = dataReader.GetDecimal(6),
                                ValorAcrescimo = dataReader.GetDecimal(7),
                                ValorLiquido = dataReader.GetDecimal(8),
                                Observacao = dataReader.GetString(9),
                            });
                        }
                    }
                }

                return Task.FromResult(retorno);
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"{ex.Message}");
        }
    }
    /// <summary>
    /// Per-day net totals of rebates due in the period for one store, tagged as Verba movement with
    /// Id 0; all situations are included.
    /// </summary>
    public Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var retorno = new List<MovimentoFinanceiroOutputDTO>();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                // Net is valor plus multa and juros minus abatimento and desconto, taken per title
                // and then summed per store and due date. Two rebates due the same day netting 80
                // and 20 give one row of 100.
                string lSql = $"SELECT 0 AS id, id_loja, datavencimento, SUM(valor + valormulta + valorjuros - valorabatimento - valordesconto) AS valorliquido FROM( " +
                                $"SELECT r.id, r.id_loja, " +
                                    $"r.datavencimento, r.valor, r.valorabatimento, " +
                                    $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valormulta, " +
                                    $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valorjuros, " +
                                    $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valordesconto " +
                                    $"FROM receberverba r " +
                                    $"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal GROUP BY r.id, r.id_loja, r.datavencimento, r.valor) AS receberverba " +
                                    $"GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento";

                using (NpgsqlCommand cmd = new NpgsqlCommand(lSql, conn))
                {
                    cmd.Parameters.AddWithValue("id_loja", id_loja);
                    cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                    cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                    using (var dataReader = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (dataReader.Read())
                        {
                            retorno.Add(new MovimentoFinanceiroOutputDTO
                            {
                                Id = dataReader.GetInt32(0),
                                Id_Loja = dataReader.GetInt32(1),
                                Tipo = Sync.Master.Enums.ETipoFinanceiro.Verba,
                                DataVencimento = dataReader.GetDateTime(2),
                                ValorLiquido = dataReader.GetDecimal(3)
                            });
                        }
                    }
                }

                return Task.FromResult(retorno);
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"{ex.Message}");
        }
    }
    /// <summary>
    /// Amount received per supplier across the given stores. It sums item valortotal for items paid
    /// in the period whose rebate is in situation 1. Rows are per supplier, not per store, so one
    /// supplier present in two stores yields a single summed row. An empty store list returns
    /// nothing.
    /// </summary>
    public Task<List<ReceberVerbaFornecedorDTO>> BuscarVerbaRecebidaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var retorno = new List<ReceberVerbaFornecedorDTO>();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                string lSql = $"SELECT v.id_fornecedor, SUM(i.valortotal) AS valor FROM public.receberverbaitem i " +
                                  $"INNER JOIN public.receberverba v ON v.id = i.id_receberverba " +
                                  $"WHERE v.id_loja = ANY(@lojasId) AND i.datapagamento BETWEEN @dataInicial AND @dataFinal " +
                                  $"AND v.id_situacaoreceberverba = 1 " +
                                  $"GROUP BY v.id_fornecedor";

                using (NpgsqlCommand cmd = new NpgsqlCommand(lSql, conn))
                {
                    cmd.Parameters.AddWithValue("lojasId", lojasId.ToArray());
                    cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                    cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                    using (var dataReader = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (dataReader.Read())
                        {
                            retorno.Add(new ReceberVerbaFornecedorDTO
                            {
                                FornecedorId = dataReader.GetInt32(0),
                                Valor = dataReader.GetDecimal(1)
                            });
                        }
                    }
                }

                return Task.FromResult(retorno);
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"{ex.Message}");
        }
    }

    /// <summary>
    /// Supplier rebates (receberverba) issued in the period per store, for AnalyticsAppService.GetReports.
    /// Fin_CodigoTipoConta tells how a rebate is settled: "cx" received (a paid item), "abatimento"
    /// deducted from the supplier, otherwise "aberto".
    /// </summary>
    public List<ReceberVerbaFornecedorDTO> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter)
    {
        var lista = new List<ReceberVerbaFornecedorDTO>();
        // The using declarations keep the connection, command and reader open until the method
        // returns. Nothing is caught here, so database errors reach the caller with their own
        // type.
        using var conn = new NpgsqlConnection(AppConnection.ConnectionString);
        conn.Open();
        // The CASE is tested in order, so a rebate with any paid item is 'cx' even when
        // valorabatimento is also positive. One paid item with abatimento 20 gives 'cx'; no paid
        // item with abatimento 20 gives 'abatimento'; neither gives 'aberto'. Supplier and value
        // fall back to 0 when NULL. The inner join drops rebates whose store row is absent.
        using var cmd = new NpgsqlCommand(
            @"SELECT r.id_loja, l.descricao, COALESCE(r.id_fornecedor, 0), COALESCE(r.valor, 0),
                CASE WHEN EXISTS (SELECT 1 FROM public.receberverbaitem i WHERE i.id_receberverba = r.id AND i.datapagamento IS NOT NULL) THEN 'cx' WHEN r.valorabatimento > 0 THEN 'abatimento' ELSE 'aberto' END
            FROM public.receberverba r INNER JOIN public.loja l ON l.id = r.id_loja
            WHERE r.id_loja = ANY(@lojasId) AND r.dataemissao BETWEEN @dataInicial AND @dataFinal", conn);
        // A null LojasId becomes an empty array, so the query matches no store and an empty list
        // is returned instead of failing.
        cmd.Parameters.AddWithValue("lojasId", (filter.LojasId ?? []).ToArray());
        cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, filter.DataInicial.Date);
        cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, filter.DataFinal.Date);
        using var dr = cmd.ExecuteReader();
        while (dr.Read())
            lista.Add(new ReceberVerbaFornecedorDTO { Id_Loja = dr.GetInt32(0), LojaApelido = dr.GetString(1), FornecedorId = dr.GetInt32(2), Valor = dr.GetDecimal(3), Fin_CodigoTipoConta = dr.GetString(4) });
        return lista;
    }
}

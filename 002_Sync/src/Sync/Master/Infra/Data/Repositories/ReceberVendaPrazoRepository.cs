/*
 * Reads installment-sale receivables from PostgreSQL for one or more stores and turns them into
 * report DTOs. These are the recebervendaprazo titles and their recebervendaprazoitem rows. The
 * results are a per-title or per-payment statement, per-day totals for cash movement, entry rows
 * for cash flow and an average term. Each method opens its own connection from
 * AppConnection.ConnectionString, runs one parameterised query, reads columns by position into a
 * list and returns it in an already completed Task. Multa, juros and desconto come from per-title
 * subqueries over the items. Any failure is rethrown as a plain Exception holding only the
 * message.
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

/// <summary>
/// Holds no fields, so each call stands alone and needs no earlier call.
/// </summary>
public class ReceberVendaPrazoRepository : RepositoryBase, IReceberVendaPrazoRepository
{
    /// <summary>
    /// Statement of receivables for one store between two dates. tipoData "V" selects titles by due
    /// date with their totals. Any other value, null included, selects paid items by payment date.
    /// All work runs synchronously before the completed Task is returned.
    /// </summary>
    public Task<List<DemonstrativoFinanceiroRecebimentoVendaPrazoOutputDTO>> BuscarPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var retorno = new List<DemonstrativoFinanceiroRecebimentoVendaPrazoOutputDTO>();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                // In the "V" query the inner select joins the items, so a title with three items
                // yields three identical rows. The outer GROUP BY over every column folds them
                // back to one row per title. Net is valor plus multa and juros minus desconto,
                // e.g. 100 + 2 + 1 - 5 = 98. Only titles in situation 0 or 1 are kept. The other
                // query gives one row per item of titles in situation 1, with the item id as Id
                // and its payment date in the datavencimento column.
                var lSql = tipoData == "V"
                    ? $"SELECT id, id_loja, id_clienteeventual, nome, datavencimento, valor, valordesconto AS valorabatimento, (valormulta + valorjuros) AS valoracrescimo, (valor + valormulta + valorjuros - valordesconto) AS valorliquido FROM(" +
                        $"SELECT " +
                        $"r.id, " +
                        $"r.id_loja, " +
                        $"id_clienteeventual, " +
                        $"nome, " +
                        $"r.datavencimento, " +
                        $"r.valor, " +
                        $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valormulta, " +
                        $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valorjuros, " +
                        $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valordesconto " +
                        $"FROM recebervendaprazo r " +
                        $"LEFT JOIN recebervendaprazoitem i ON i.id_recebervendaprazo = r.id " +
                        $"LEFT JOIN clienteeventual c ON c.id = r.id_clienteeventual " +
                        $"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebervendaprazo IN (0,1)) AS recebervendaprazo " +
                           "GROUP BY id, id_loja, id_clienteeventual, nome, datavencimento, valor, valordesconto, valormulta, valorjuros ORDER BY id_loja, datavencimento"
                    :
                        $"SELECT " +
                        $"i.id, " +
                        $"r.id_loja, " +
                        $"r.id_clienteeventual, " +
                        $"f.nome, " +
                        $"i.datapagamento AS datavencimento, " +
                        $"i.valor, " +
                        $"i.valordesconto AS valorabatimento, " +
                        $"(i.valorjuros + i.valormulta) AS valoracrescimo, " +
                        $"i.valortotal AS valorliquido, " +
                        $"i.observacao " +
                        $"FROM recebervendaprazoitem i " +
                        $"LEFT JOIN recebervendaprazo r ON r.id = i.id_recebervendaprazo " +
                        $"LEFT JOIN clienteeventual f ON f.id = r.id_clienteeventual " +
                        $"WHERE r.id_loja = @id_loja AND i.datapagamento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebervendaprazo = 1 ORDER BY i.datapagamento";

                using (NpgsqlCommand cmd = new NpgsqlCommand(lSql, conn))
                {
                    cmd.Parameters.AddWithValue("id_loja", id_loja);
                    // Both dates are cut to their day and sent as SQL date, so BETWEEN includes
                    // the whole first and last day. A dataFinal carrying an 18:30 time still
                    // matches rows on that day.
                    cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                    cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                    using (var dataReader = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (dataReader.Read())
                        {
                            // Columns are read by position, so the SELECT order must stay as
                            // written in both queries. A title without a client gets
                            // Id_ClienteEventual 0 and the name "NAO INFORMADO" instead of failing
                            // on NULL.
                            retorno.Add(new DemonstrativoFinanceiroRecebimentoVendaPrazoOutputDTO
                            {
                                Id = dataReader.GetInt32(0),
                                Id_Loja = dataReader.GetInt32(1),
                                Id_ClienteEventual = dataReader.IsDBNull(2) ? 0 : dataReader.GetInt32(2),
                                Nome = dataReader.IsDBNull(3) ? "NAO INFORMADO" : dataReader.GetString(3),
                                DataVencimento = dataReader.GetDateTime(4),
                                Valor = dataReader.GetDecimal(5),
                                ValorAbatimento = dataReader.GetDecimal(6),
                                ValorAcrescimo = dataReader.GetDecimal(7),
                                ValorLiquido = dataReader.GetDecimal(8)
                            });
                        }
                    }
                }

                // Returned inside the using block, so the connection is closed once the list is
                // fully built.
                return Task.FromResult(retorno);
            }
        }
        catch (Exception ex)
        {
            // Callers receive a plain Exception with only the original message; the original
            // exception type, inner exception and stack trace are not carried over.
            throw new Exception($"{ex.Message}");
        }
    }
    /// <summary>
    /// Per-day net totals of titles in situations 0 and 1 for one store, tagged as VendaPrazo
    /// movement. Id is always 0 because each row is a sum rather than a title.
    /// </summary>
    public Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var retorno = new List<MovimentoFinanceiroOutputDTO>();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                // The inner GROUP BY per title collapses the duplicate rows made by the item join.
                // The outer query then sums the net value per store and due date. Two titles due
                // the same day netting 100 and 50 give one row of 150.
                string lSql = $"SELECT 0 AS id, id_loja, datavencimento, " +
                                $"SUM(valor + valormulta + valorjuros - valordesconto) AS valorliquido FROM( SELECT r.id, r.id_loja, r.datavencimento, r.valor, " +
                                    $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valormulta, " +
                                    $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valorjuros, " +
                                    $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valordesconto " +
                                    $"FROM recebervendaprazo r " +
                                    $"LEFT JOIN recebervendaprazoitem i ON i.id_recebervendaprazo = r.id " +
                                    $"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebervendaprazo IN (0,1) GROUP BY r.id, r.id_loja, r.datavencimento) AS recebervendaprazo " +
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
                                Tipo = Sync.Master.Enums.ETipoFinanceiro.VendaPrazo,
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
    /// Cash-flow entries for several stores at once. lojasId is bound as an int array and matched
    /// with ANY, so an empty list returns no rows. A null list fails at ToArray inside the try and
    /// surfaces as the rethrown Exception.
    /// </summary>
    public Task<List<FluxoFinanceiroEntradaDTO>> BuscarPor(List<int> lojasId, Domain.Enums.ETipoData tipoData, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var retorno = new List<FluxoFinanceiroEntradaDTO>();
            string lSql = String.Empty;

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                // Due-date mode keeps titles in situation 0 dated by datavencimento. Any other
                // ETipoData value uses items of titles in situation 1 dated by datapagamento.
                if(tipoData == Domain.Enums.ETipoData.DataVencimento)
                {
                    lSql = $"SELECT id, id_loja, datavencimento, valor, valordesconto, valormulta, valorjuros FROM(SELECT r.id, " +
                                $"r.id_loja, r.datavencimento, r.valor, " +
                                $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valormulta, " +
                                $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valorjuros, " +
                                $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valordesconto " +
                                $"FROM recebervendaprazo r " +
                                $"LEFT JOIN recebervendaprazoitem i ON i.id_recebervendaprazo = r.id " +
                                $"WHERE r.id_loja = ANY(@lojasId) AND r.datavencimento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebervendaprazo = 0) AS recebervendaprazo ORDER BY id_loja, datavencimento";

                    using (NpgsqlCommand cmd = new NpgsqlCommand(lSql, conn))
                    {
                        cmd.Parameters.AddWithValue("lojasId", lojasId.ToArray());
                        cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (var dataReader = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dataReader.Read())
                            {
                                // Id is not copied. Each entry carries the store, the fixed label
                                // "VENDA PRAZO" and the requested date type, so callers can merge
                                // it with other receivable kinds.
                                retorno.Add(new FluxoFinanceiroEntradaDTO
                                {
                                    Id_Loja = dataReader.GetInt32(1),
                                    TipoRecebivel = "VENDA PRAZO",
                                    TipoData = tipoData,
                                    Data = dataReader.GetDateTime(2),
                                    Valor = dataReader.GetDecimal(3),
                                    ValorDesconto = dataReader.GetDecimal(4),
                                    ValorJuros = dataReader.GetDecimal(5),
                                    ValorMulta = dataReader.GetDecimal(6),
                                });
                            }
                        }
                    }
                }
                else
                {
                    // Because the item's payment date is filtered, a title with no item never
                    // passes BETWEEN on NULL, so this branch only returns titles that have items.
                    // Each matching item adds a row with its own payment date but the title's
                    // valor and the title-wide item totals.
                    lSql = $"SELECT id, id_loja, datapagamento, valor, valordesconto, valormulta, valorjuros FROM(" +
                        $"SELECT r.id, r.id_loja, i.datapagamento, r.valor, " +
                        $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valormulta, " +
                        $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valorjuros, " +
                        $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valordesconto " +
                        $"FROM recebervendaprazo r " +
                        $"LEFT JOIN recebervendaprazoitem i ON i.id_recebervendaprazo = r.id " +
                        $"WHERE r.id_loja = ANY(@lojasId) AND i.datapagamento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebervendaprazo = 1) AS recebervendaprazo ORDER BY id_loja, datapagamento";

                    using (NpgsqlCommand cmd = new NpgsqlCommand(lSql, conn))
                    {
                        cmd.Parameters.AddWithValue("lojasId", lojasId.ToArray());
                        cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (var dataReader = cmd.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dataReader.Read())
                            {
                                retorno.Add(new FluxoFinanceiroEntradaDTO
                                {
                                    Id_Loja = dataReader.GetInt32(1),
                                    TipoRecebivel = "VENDA PRAZO",
                                    TipoData = tipoData,
                                    Data = dataReader.GetDateTime(2),
                                    Valor = dataReader.GetDecimal(3),
                                    ValorDesconto = dataReader.GetDecimal(4),
                                    ValorJuros = dataReader.GetDecimal(5),
                                    ValorMulta = dataReader.GetDecimal(6),
                                });
                            }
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
    /// Average term in days between emission and due date for one store's titles due in the period,
    /// with no situation filter. Terms of 30 and 45 days average 37.5, which ROUND turns into 38.
    /// Grouping by the single store yields at most one row, and none when no title is due in the
    /// period.
    /// </summary>
    public Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var retorno = new List<PrazoMedioRecebimentoOutputDTO>();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                string lSql = $"SELECT 0 AS id, r.id_loja, ROUND(AVG(r.datavencimento - r.dataemissao), 0) AS prazomedio FROM recebervendaprazo r WHERE r.id_loja = @id_loja " +
                                $"AND r.datavencimento BETWEEN @dataInicial AND @dataFinal GROUP BY r.id_loja";

                using (NpgsqlCommand cmd = new NpgsqlCommand(lSql, conn))
                {
                    cmd.Parameters.AddWithValue("id_loja", id_loja);
                    cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                    cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                    using (var dataReader = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (dataReader.Read())
                        {
                            retorno.Add(new PrazoMedioRecebimentoOutputDTO
                            {
                                Id = dataReader.GetInt32(0),
                                Id_Loja = dataReader.GetInt32(1),
                                PrazoMedio = dataReader.GetInt32(2)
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
}

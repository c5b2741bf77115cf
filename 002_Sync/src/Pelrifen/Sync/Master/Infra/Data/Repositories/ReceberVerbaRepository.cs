/*
 * Reads supplier allowance receivables (receberverba titles and their receberverbaitem payment
 * rows) from PostgreSQL in four shapes. These are a management statement by emission date, a
 * financial statement by due or payment date, daily due totals for the movement list, and paid
 * totals per supplier across several stores. Each method opens and disposes its own connection,
 * binds the store filter and a date range cut to whole days, and maps each row to a DTO by column
 * position. Returned Tasks are already completed, and failures resurface as a plain Exception
 * holding only the original message.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Enums;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;
using NpgsqlTypes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
  public class ReceberVerbaRepository : RepositoryBase, IReceberVerbaRepository
  {
    /// <summary>
    /// Builds the management statement for one store, filtered on dataemissao, with all situations
    /// included. Item multa, juros and desconto are summed per title by correlated subqueries, and
    /// no item join is made, so each title yields one row. The reported valorabatimento is multa +
    /// juros - abatimento + desconto, and valorliquido is valor + multa + juros - abatimento -
    /// desconto. Example: valor 200, abatimento 10, item multa 4 and desconto 6 give valorliquido
    /// 188.
    /// </summary>
    public Task<List<DemonstrativoGerencialRecebimentoVerbaOutputDTO>> BuscarGerencialPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
      try
      {
        List<DemonstrativoGerencialRecebimentoVerbaOutputDTO> items = new List<DemonstrativoGerencialRecebimentoVerbaOutputDTO>();

        using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
        {
          conn.Open();

          using (NpgsqlCommand command = new NpgsqlCommand(
$"SELECT id, id_loja, id_fornecedor, razaosocial, dataemissao, valor, SUM(valormulta + valorjuros - valorabatimento + valordesconto) AS valorabatimento, SUM(valor + valormulta + valorjuros - valorabatimento - valordesconto) AS valorliquido, observacao " +
$"FROM(SELECT r.id, r.id_loja, r.id_fornecedor, f.razaosocial, r.dataemissao, r.valor, r.valorabatimento, r.observacao, " +
               $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valormulta, " +
               $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valorjuros, " +
               $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valordesconto " +
               $"FROM receberverba r " +
               $"LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
               $"WHERE r.id_loja = @id_loja AND r.dataemissao BETWEEN @dataInicial AND @dataFinal) AS receberverba " +
               $"GROUP BY id, id_loja, id_fornecedor, razaosocial, dataemissao, valor, observacao ORDER BY id_loja, dataemissao", conn))
          {
            command.Parameters.AddWithValue("id_loja", id_loja);
            command.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            command.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

            using (NpgsqlDataReader dr = command.ExecuteReader(CommandBehavior.Default))
            {
              while (dr.Read())
              {
                // A null supplier id maps to 0. A null razaosocial maps to "NAO INFORMADO", which
                // includes the case where the LEFT JOIN finds no fornecedor row.
                items.Add(new DemonstrativoGerencialRecebimentoVerbaOutputDTO()
                {
                  Id = dr.GetInt32(0),
                  Id_Loja = dr.GetInt32(1),
                  Id_Fornecedor = (dr.IsDBNull(2)) ? 0 : dr.GetInt32(2),
                  RazaoSocial = (dr.IsDBNull(3)) ? "NAO INFORMADO" : dr.GetString(3),
                  DataEmissao = dr.GetDateTime(4),
                  Valor = dr.GetDecimal(5),
                  ValorAbatimento = dr.GetDecimal(6),
                  ValorLiquido = dr.GetDecimal(7),
                  Observacao = dr.GetString(8)
                });
              }
            }
          }

          return Task.FromResult(items);
        }
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }
    }

    /// <summary>
    /// Builds the financial statement for one store. A tipoData of "V" returns one row per title
    /// due in the range, with desconto plus abatimento as valorabatimento and multa plus juros as
    /// valoracrescimo. Any other value returns one row per payment item whose datapagamento falls
    /// in the range, carrying the item id, its valortotal as valorliquido and the payment date in
    /// DataVencimento. Unlike the credit-sale repository, neither branch filters on situation.
    /// </summary>
    public Task<List<DemonstrativoFinanceiroRecebimentoVerbaOutputDTO>> BuscarFinanceiroPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
    {
      try
      {
        List<DemonstrativoFinanceiroRecebimentoVerbaOutputDTO> items = new List<DemonstrativoFinanceiroRecebimentoVerbaOutputDTO>();

        using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
        {
          conn.Open();

          // The outer SUMs run over exactly one row per title, because the inner query joins no
          // item rows, so they only combine that title's own values.
          using (NpgsqlCommand command = new NpgsqlCommand(tipoData == "V" ?
"SELECT id, id_loja, id_fornecedor, razaosocial, datavencimento, valor, SUM(valordesconto + valorabatimento) AS valorabatimento, SUM(valorjuros + valormulta) AS valoracrescimo, SUM(valor + valormulta + valorjuros - valorabatimento - valordesconto) AS valorliquido, observacao " +
$"FROM( SELECT r.id, r.id_loja, r.id_fornecedor, f.razaosocial, r.datavencimento, r.valor, r.valorabatimento, " +
               $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valormulta, " +
               $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valorjuros, " +
               $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valordesconto, r.observacao " +
               $"FROM receberverba r " +
               $"LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
               $"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal) AS receberverba " +
               $"GROUP BY id, id_loja, id_fornecedor, razaosocial, datavencimento, valor, valorjuros, observacao ORDER BY id_loja, datavencimento" :
$"SELECT i.id, r.id_loja, r.id_fornecedor, f.razaosocial, i.datapagamento AS datavencimento, i.valor, i.valordesconto AS valorabatimento, (i.valorjuros + i.valormulta) AS valoracrescimo, i.valortotal AS valorliquido, i.observacao " +
$"FROM receberverbaitem i " +
$"LEFT JOIN receberverba r ON r.id = i.id_receberverba " +
$"LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
$"WHERE r.id_loja = @id_loja AND i.datapagamento BETWEEN @dataInicial AND @dataFinal ORDER BY i.datapagamento", conn))
          {
            command.Parameters.AddWithValue("id_loja", id_loja);
            command.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            // Both bounds are truncated and sent as SQL date, so BETWEEN covers the first and last
            // day in full.
            command.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

            using (NpgsqlDataReader dr = command.ExecuteReader(CommandBehavior.Default))
            {
              while (dr.Read())
              {
                items.Add(new DemonstrativoFinanceiroRecebimentoVerbaOutputDTO()
                {
                  Id = dr.GetInt32(0),
                  Id_Loja = dr.GetInt32(1),
                  Id_Fornecedor = (dr.IsDBNull(2)) ? 0 : dr.GetInt32(2),
                  RazaoSocial = (dr.IsDBNull(3)) ? "NAO INFORMADO" : dr.GetString(3),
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

          return Task.FromResult(items);
        }
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }
    }

    /// <summary>
    /// Totals due amounts per day for the movement list. The inner query gives one row per title
    /// with its item multa, juros and desconto, and the outer query sums valor + multa + juros -
    /// abatimento - desconto per due date. Example: a title of 300 with abatimento 20 and a title
    /// of 100 with item juros 5, both due the same day, give 385.
    /// </summary>
    public Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
      try
      {
        List<MovimentoFinanceiroOutputDTO> items = new List<MovimentoFinanceiroOutputDTO>();

        using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
        {
          conn.Open();

          using (NpgsqlCommand command = new NpgsqlCommand(
$"SELECT 0 AS id, id_loja, datavencimento, SUM(valor + valormulta + valorjuros - valorabatimento - valordesconto) AS valorliquido " +
$"FROM( SELECT r.id, r.id_loja, r.datavencimento, r.valor, r.valorabatimento, " +
               $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valormulta, " +
               $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valorjuros, " +
               $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberverbaitem a where a.id_receberverba = r.id) AS valordesconto " +
               $"FROM receberverba r " +
               $"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal " +
               $"GROUP BY r.id, r.id_loja, r.datavencimento, r.valor) AS receberverba GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento", conn))
          {
            command.Parameters.AddWithValue("id_loja", id_loja);
            command.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            command.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

            using (NpgsqlDataReader dr = command.ExecuteReader(CommandBehavior.Default))
            {
              while (dr.Read())
              {
                items.Add(new MovimentoFinanceiroOutputDTO()
                {
                  Id = dr.GetInt32(0),
                  Id_Loja = dr.GetInt32(1),
                  Tipo = ETipoFinanceiro.Verba,
                  DataVencimento = dr.GetDateTime(2),
                  ValorLiquido = dr.GetDecimal(3)
                });
              }
            }
          }

          return Task.FromResult(items);
        }
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }
    }

    /// <summary>
    /// Sums paid item totals (valortotal) per supplier across the given stores, for items paid in
    /// the range whose title is in situation 1. The store ids are sent as one integer array matched
    /// with ANY, so an empty list returns no rows. A null list fails in ToArray before the command
    /// executes.
    /// </summary>
    public Task<List<ReceberVerbaFornecedorDTO>> BuscarVerbaRecebidaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal)
    {
      try
      {
        List<ReceberVerbaFornecedorDTO> items = new List<ReceberVerbaFornecedorDTO>();

        using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
        {
          conn.Open();

          // The INNER JOIN drops items without a matching title. Grouping only by id_fornecedor
          // merges a supplier's payments from all listed stores into one row.
          using (NpgsqlCommand command = new NpgsqlCommand(
$"SELECT v.id_fornecedor, " +
       $"SUM(i.valortotal) AS valor " +
       $"FROM public.receberverbaitem i " +
       $"INNER JOIN public.receberverba v ON v.id = i.id_receberverba " +
       $"WHERE v.id_loja = ANY(@lojasId) AND i.datapagamento BETWEEN @dataInicial AND @dataFinal AND v.id_situacaoreceberverba = 1 " +
       $"GROUP BY v.id_fornecedor"
          , conn))
          {
            command.Parameters.AddWithValue("lojasId", NpgsqlDbType.Array | NpgsqlDbType.Integer, lojasId.ToArray());
            command.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            command.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

            using (NpgsqlDataReader dr = command.ExecuteReader(CommandBehavior.Default))
            {
              while (dr.Read())
              {
                items.Add(new ReceberVerbaFornecedorDTO()
                {
                  FornecedorId = dr.GetInt32(0),
                  Valor = dr.GetDecimal(1),
                });
              }
            }
          }

          return Task.FromResult(items);
        }
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }
    }
  }
}

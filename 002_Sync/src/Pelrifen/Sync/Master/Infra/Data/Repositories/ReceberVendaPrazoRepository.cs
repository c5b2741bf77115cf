/*
 * Reads credit-sale receivables (recebervendaprazo titles and their recebervendaprazoitem payment
 * rows) for one store from PostgreSQL and maps each result row to a DTO by column position. Each
 * public method opens its own connection from AppConnection.ConnectionString, runs one
 * parameterized query bound to the store id and a date range, reads every row into a list and
 * disposes the reader, command and connection before returning. Nothing is shared between calls,
 * so the methods can be called in any order. The work is synchronous; the returned Task is already
 * completed, and any failure resurfaces as a plain Exception carrying the original message.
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
  public class ReceberVendaPrazoRepository : RepositoryBase, IReceberVendaPrazoRepository
  {
    /// <summary>
    /// Builds the statement for one store. A tipoData of "V" selects titles by due date in
    /// situations 0 and 1. Any other value, null included, selects payment items by datapagamento
    /// whose title is in situation 1. In the payment branch Id is the item id and DataVencimento
    /// holds the payment date, so rows from the two branches don't share key meaning.
    /// </summary>
    public Task<List<DemonstrativoFinanceiroRecebimentoVendaPrazoOutputDTO>> BuscarPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
    {
      try
      {
        List<DemonstrativoFinanceiroRecebimentoVendaPrazoOutputDTO> items = new List<DemonstrativoFinanceiroRecebimentoVendaPrazoOutputDTO>();

        using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
        {
          conn.Open();

          // In the due-date branch, multa, juros and desconto come from correlated subqueries
          // summed per title, not from the joined item rows. They are exposed as valoracrescimo
          // (multa + juros) and valorabatimento (desconto).
          using (NpgsqlCommand command = new NpgsqlCommand(tipoData == "V" ?
$"SELECT id, id_loja, id_clienteeventual, nome, datavencimento, valor, valordesconto AS valorabatimento, (valormulta + valorjuros) AS valoracrescimo, SUM(valor + valormulta + valorjuros - valordesconto) AS valorliquido " +
$"FROM(SELECT r.id, r.id_loja, id_clienteeventual, nome, r.datavencimento, r.valor, " +
               $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valormulta, " +
               $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valorjuros, " +
               $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valordesconto " +
$"FROM recebervendaprazo r " +
$"LEFT JOIN recebervendaprazoitem i ON i.id_recebervendaprazo = r.id " +
$"LEFT JOIN clienteeventual c ON c.id = r.id_clienteeventual " +
$"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal " +
$"AND r.id_situacaorecebervendaprazo IN (0,1)) AS recebervendaprazo " +
$"GROUP BY id, id_loja, id_clienteeventual, nome, datavencimento, valor, valordesconto, valormulta, valorjuros ORDER BY id_loja, datavencimento" :
$"SELECT i.id, r.id_loja, r.id_clienteeventual, f.nome, i.datapagamento AS datavencimento, i.valor, i.valordesconto AS valorabatimento, (i.valorjuros + i.valormulta) AS valoracrescimo, i.valortotal AS valorliquido, i.observacao " +
$"FROM recebervendaprazoitem i " +
$"LEFT JOIN recebervendaprazo r ON r.id = i.id_recebervendaprazo " +
$"LEFT JOIN clienteeventual f ON f.id = r.id_clienteeventual " +
$"WHERE r.id_loja = @id_loja AND i.datapagamento BETWEEN @dataInicial AND @dataFinal AND r.id_situacaorecebervendaprazo = 1 ORDER BY i.datapagamento", conn))
          {
            command.Parameters.AddWithValue("id_loja", id_loja);
            // Both bounds are cut to their date part and sent as SQL date, and BETWEEN includes
            // both ends, so a final bound carrying an evening time still covers that whole day.
            command.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            command.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

            using (NpgsqlDataReader dr = command.ExecuteReader(CommandBehavior.Default))
            {
              while (dr.Read())
              {
                // Reads by position, matching the SELECT of both branches: a null customer id
                // becomes 0, and a null name becomes "NAO INFORMADO". The name is also null when
                // the LEFT JOIN finds no clienteeventual.
                items.Add(new DemonstrativoFinanceiroRecebimentoVendaPrazoOutputDTO()
                {
                  Id = dr.GetInt32(0),
                  Id_Loja = dr.GetInt32(1),
                  Id_ClienteEventual = (dr.IsDBNull(2)) ? 0 : dr.GetInt32(2),
                  Nome = (dr.IsDBNull(3)) ? "NAO INFORMADO" : dr.GetString(3),
                  DataVencimento = dr.GetDateTime(4),
                  Valor = dr.GetDecimal(5),
                  ValorAbatimento = dr.GetDecimal(6),
                  ValorAcrescimo = dr.GetDecimal(7),
                  ValorLiquido = dr.GetDecimal(8),
                });
              }
            }
          }

          return Task.FromResult(items);
        }
      }
      catch (Exception ex)
      {
        // Only the message text reaches the caller; neither the Npgsql exception type nor an inner
        // exception is kept.
        throw new Exception(ex.Message);
      }
    }

    /// <summary>
    /// Totals receivables per due date for the movement list. The inner query groups by title, so
    /// each title yields one row with its summed item multa, juros and desconto despite the item
    /// join. The outer query then adds valor + multa + juros - desconto across titles due on the
    /// same day. Example: titles of 100 and 50 due the same day, the first with an item carrying
    /// multa 2 and desconto 5, give 147.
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
$"SELECT 0 AS id, id_loja, datavencimento, SUM(valor + valormulta + valorjuros - valordesconto) AS valorliquido " +
$"FROM( SELECT r.id, r.id_loja, r.datavencimento, r.valor, " +
               $"(SELECT COALESCE(SUM(valormulta), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valormulta, " +
               $"(SELECT COALESCE(SUM(valorjuros), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valorjuros, " +
               $"(SELECT COALESCE(SUM(valordesconto), 0) FROM recebervendaprazoitem a where a.id_recebervendaprazo = r.id) AS valordesconto " +
               $"FROM recebervendaprazo r " +
               $"LEFT JOIN recebervendaprazoitem i ON i.id_recebervendaprazo = r.id " +
               $"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal " +
               $"AND r.id_situacaorecebervendaprazo IN (0,1) " +
               $"GROUP BY r.id, r.id_loja, r.datavencimento) AS recebervendaprazo GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento", conn))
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
                  Tipo = ETipoFinanceiro.VendaPrazo,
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
    /// Averages the term in days between emission and due date for titles due in the range, with no
    /// situation filter. PostgreSQL date subtraction yields whole days and ROUND(…, 0) rounds the
    /// mean, so terms of 30 and 45 days average 37.5 and give 38. Grouping by the single requested
    /// store yields one row, or an empty list when no title falls in the range.
    /// </summary>
    public Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
      try
      {
        List<PrazoMedioRecebimentoOutputDTO> items = new List<PrazoMedioRecebimentoOutputDTO>();

        using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
        {
          conn.Open();

          using (NpgsqlCommand command = new NpgsqlCommand(
$"SELECT 0 AS id, r.id_loja, ROUND(AVG(r.datavencimento - r.dataemissao), 0) AS prazomedio " +
$"FROM recebervendaprazo r " +
$"WHERE r.id_loja = @id_loja AND r.datavencimento BETWEEN @dataInicial AND @dataFinal " +
$"GROUP BY r.id_loja", conn))
          {
            command.Parameters.AddWithValue("id_loja", id_loja);
            command.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            command.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

            using (NpgsqlDataReader dr = command.ExecuteReader(CommandBehavior.Default))
            {
              while (dr.Read())
              {
                items.Add(new PrazoMedioRecebimentoOutputDTO()
                {
                  Id = dr.GetInt32(0),
                  Id_Loja = dr.GetInt32(1),
                  PrazoMedio = dr.GetInt32(2)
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

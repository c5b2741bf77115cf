/*
 * Reads entry types (tipoentrada) from PostgreSQL, either all of them or those matching one id,
 * and each call opens and disposes its own connection. Both methods use the same column list and
 * mapping, so a column change must be made in both. The returned Task is already completed when
 * the method returns.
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
  public class TipoEntradaRepository : RepositoryBase, ITipoEntradaRepository
  {
    /// <summary>
    /// Returns every entry type ordered by id, or an empty list when the table has none.
    /// </summary>
    public Task<List<TipoEntradaOutputDTO>> Buscar()
    {
      try
      {
        List<TipoEntradaOutputDTO> items = new List<TipoEntradaOutputDTO>();

        using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
        {
          conn.Open();
          using (NpgsqlCommand command = new NpgsqlCommand("SELECT e.id, e.descricao, e.tipo, e.id_situacaocadastro, e.contabilizapelrifen " +
                                                           "FROM public.tipoentrada e " +
                                                           "ORDER BY e.id", conn))
          {
            using (NpgsqlDataReader dr = command.ExecuteReader(CommandBehavior.Default))
            {
              while (dr.Read())
              {
                // A null contabilizapelrifen reads as false. The && short-circuits, so GetBoolean
                // is never called on a null column.
                items.Add(new TipoEntradaOutputDTO()
                {
                  Id = dr.GetInt32(0),
                  Descricao = dr.GetString(1),
                  Tipo = dr.GetString(2),
                  Id_SituacaoCadastro = dr.GetInt32(3),
                  ContabilizaPelrifen = !dr.IsDBNull(4) && dr.GetBoolean(4)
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
    /// Returns the entry types whose id equals the argument as a list, which is empty when none
    /// matches, so callers check its count rather than expect one element.
    /// </summary>
    public Task<List<TipoEntradaOutputDTO>> BuscarPor(int id)
    {
      try
      {
        List<TipoEntradaOutputDTO> items = new List<TipoEntradaOutputDTO>();


        using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
        {
          conn.Open();
          using (NpgsqlCommand command = new NpgsqlCommand("SELECT e.id, e.descricao, e.tipo, e.id_situacaocadastro, e.contabilizapelrifen " +
                                                           "FROM public.tipoentrada e WHERE e.id = @id " +
                                                           "ORDER BY e.id", conn))
          {
            command.Parameters.AddWithValue("id", id);

            using (NpgsqlDataReader dr = command.ExecuteReader(CommandBehavior.Default))
            {
              while (dr.Read())
              {
                items.Add(new TipoEntradaOutputDTO()
                {
                  Id = dr.GetInt32(0),
                  Descricao = dr.GetString(1),
                  Tipo = dr.GetString(2),
                  Id_SituacaoCadastro = dr.GetInt32(3),
                  ContabilizaPelrifen = !dr.IsDBNull(4) && dr.GetBoolean(4)
                });
              }
            }
          }

          return Task.FromResult(items);
        }
      }
      catch (Exception ex)
      {
        // Failures are rethrown as a new Exception that keeps only the original message.
        throw new Exception(ex.Message);
      }
    }
  }
}

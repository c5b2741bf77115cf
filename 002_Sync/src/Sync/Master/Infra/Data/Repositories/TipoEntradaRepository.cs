/*
 * Reads rows of public.tipoentrada into TipoEntradaOutputDTO lists, either all rows or only those
 * with one id, each ordered by id. Each method opens its own Npgsql connection from
 * AppConnection.ConnectionString, runs one query synchronously, maps the five columns by position
 * and returns an already completed Task. The using blocks dispose the connection, command and
 * reader. Any failure is rethrown as a plain Exception that carries only the original message.
 */
using Npgsql;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.Master.Infra.Data.Repositories;

public class TipoEntradaRepository : RepositoryBase, ITipoEntradaRepository
{
    /// <summary>
    /// Runs synchronously despite the Task return type; an empty table yields an empty list.
    /// </summary>
    public Task<List<TipoEntradaOutputDTO>> Buscar()
    {
        try
        {
            var listRetorno = new List<TipoEntradaOutputDTO>();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                using (var cmd = new NpgsqlCommand($@"SELECT e.id, e.descricao, e.tipo, e.id_situacaocadastro, e.contabilizapelrifen FROM public.tipoentrada e ORDER BY e.id", conn))
                {
                    using (var oReader = cmd.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            // Columns are read by ordinal, so the SELECT column order must match
                            // this mapping. Descricao, tipo and id_situacaocadastro are read with
                            // no null check, so a NULL in any of them makes the getter throw,
                            // while a NULL contabilizapelrifen maps to false.
                            listRetorno.Add(new TipoEntradaOutputDTO
                            {
                                Id = oReader.GetInt32(0),
                                Descricao = oReader.GetString(1),
                                Tipo = oReader.GetString(2),
                                Id_SituacaoCadastro = oReader.GetInt32(3),
                                ContabilizaPelrifen = !oReader.IsDBNull(4) && oReader.GetBoolean(4)
                            });
                        }
                    }
                }

                return Task.FromResult(listRetorno);
            }
        }
        catch (Exception e)
        {
            // The new Exception keeps the message but not the original exception type or inner
            // exception.
            throw new Exception(e.Message);
        }
    }

    public Task<List<TipoEntradaOutputDTO>> BuscarPor(int id)
    {
        try
        {
            var listRetorno = new List<TipoEntradaOutputDTO>();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                using (var cmd = new NpgsqlCommand(@"SELECT e.id, e.descricao, e.tipo, e.id_situacaocadastro, e.contabilizapelrifen FROM public.tipoentrada e WHERE e.id = @id ORDER BY e.id", conn))
                {
                    // Binds the id as a parameter instead of placing it in the SQL text; an
                    // unmatched id returns an empty list, not null.
                    cmd.Parameters.AddWithValue("@id", id);

                    using (var oReader = cmd.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            listRetorno.Add(new TipoEntradaOutputDTO
                            {
                                Id = oReader.GetInt32(0),
                                Descricao = oReader.GetString(1),
                                Tipo = oReader.GetString(2),
                                Id_SituacaoCadastro = oReader.GetInt32(3),
                                ContabilizaPelrifen = !oReader.IsDBNull(4) && oReader.GetBoolean(4)
                            });
                        }
                    }
                }

                return Task.FromResult(listRetorno);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
}

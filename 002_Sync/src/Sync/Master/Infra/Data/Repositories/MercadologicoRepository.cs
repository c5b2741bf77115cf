/*
 * Reads rows of the mercadologico table in id order. Each row carries its id, five columns
 * mercadologico1 to mercadologico5, a nivel and a descricao. The four lookups differ only in their
 * WHERE clause: nivel 1 to 5, one nivel, a list of ids at one nivel, or a single id at any nivel.
 * Each opens and disposes its own Npgsql connection, runs synchronously, returns a completed Task
 * and rethrows failures as a plain Exception with only the original message.
 */
using System.Data;
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.Master.Infra.Data.Repositories;

public class MercadologicoRepository : RepositoryBase, IMercadologicoRepository
{
    /// <summary>
    /// BETWEEN is inclusive, so rows at nivel 1 and nivel 5 are returned. Any other nivel, such as
    /// 0 or 6, is left out.
    /// </summary>
    public Task<List<MercadologicoOutputDTO>> Buscar()
    {
        try
        {
            List<MercadologicoOutputDTO> mercadologicos = [];

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                using (var command = new NpgsqlCommand(@"
                    SELECT
                        m.id,
                        m.mercadologico1,
                        m.mercadologico2,
                        m.mercadologico3,
                        m.mercadologico4,
                        m.mercadologico5,
                        m.nivel,
                        m.descricao
                    FROM mercadologico m
                    WHERE m.nivel BETWEEN 1 AND 5
                    ORDER BY m.id", connection))
                {
                    using var reader = command.ExecuteReader(CommandBehavior.Default);

                    while (reader.Read())
                    {
                        // Ordinals 0 to 7 follow the SELECT list that all four methods share. All
                        // five mercadologico columns are read with GetInt32 and none is checked
                        // for NULL, so a NULL in any of them makes the read throw and the whole
                        // call fail.
                        mercadologicos.Add(new MercadologicoOutputDTO()
                        {
                            Id = reader.GetInt32(0),
                            Mercadologico1 = reader.GetInt32(1),
                            Mercadologico2 = reader.GetInt32(2),
                            Mercadologico3 = reader.GetInt32(3),
                            Mercadologico4 = reader.GetInt32(4),
                            Mercadologico5 = reader.GetInt32(5),
                            Nivel = reader.GetInt32(6),
                            Descricao = reader.GetString(7),
                        });
                    }
                }

                // The list is complete before the connection is disposed on leaving this block. An
                // empty list means no row had a nivel between 1 and 5.
                return Task.FromResult(mercadologicos);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// nivel is written into the SQL as a number. A nivel that no row has, such as 0, gives an
    /// empty list rather than an error.
    /// </summary>
    public Task<List<MercadologicoOutputDTO>> Buscar(int nivel)
    {
        try
        {
            List<MercadologicoOutputDTO> mercadologicos = [];

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                using (var command = new NpgsqlCommand($@"
                    SELECT
                        m.id,
                        m.mercadologico1,
                        m.mercadologico2,
                        m.mercadologico3,
                        m.mercadologico4,
                        m.mercadologico5,
                        m.nivel,
                        m.descricao
                    FROM mercadologico m
                    WHERE m.nivel = {nivel}
                    ORDER BY m.id", connection))
                {
                    using var reader = command.ExecuteReader(CommandBehavior.Default);

                    while (reader.Read())
                    {
                        // Same mapping as in Buscar above, and it must change together with it.
                        mercadologicos.Add(new MercadologicoOutputDTO()
                        {
                            Id = reader.GetInt32(0),
                            Mercadologico1 = reader.GetInt32(1),
                            Mercadologico2 = reader.GetInt32(2),
                            Mercadologico3 = reader.GetInt32(3),
                            Mercadologico4 = reader.GetInt32(4),
                            Mercadologico5 = reader.GetInt32(5),
                            Nivel = reader.GetInt32(6),
                            Descricao = reader.GetString(7),
                        });
                    }
                }

                return Task.FromResult(mercadologicos);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Both conditions must hold, so an id whose row sits at a different nivel is dropped. For
    /// example, ids [10, 20] with only 10 at the requested nivel return one row. Repeated ids do
    /// not repeat rows. An empty list renders as IN (), and the statement fails.
    /// </summary>
    public Task<List<MercadologicoOutputDTO>> Buscar(List<int> mercadologicosId, int nivel)
    {
        try
        {
            List<MercadologicoOutputDTO> mercadologicos = [];

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                using (var command = new NpgsqlCommand($@"
                    SELECT
                        m.id,
                        m.mercadologico1,
                        m.mercadologico2,
                        m.mercadologico3,
                        m.mercadologico4,
                        m.mercadologico5,
                        m.nivel,
                        m.descricao
                    FROM mercadologico m
                    WHERE m.id IN ({string.Join(",", mercadologicosId)}) AND m.nivel = {nivel}
                    ORDER BY m.id", connection))
                {
                    using var reader = command.ExecuteReader(CommandBehavior.Default);

                    while (reader.Read())
                    {
                        // Same ordinal mapping as the other three methods.
                        mercadologicos.Add(new MercadologicoOutputDTO()
                        {
                            Id = reader.GetInt32(0),
                            Mercadologico1 = reader.GetInt32(1),
                            Mercadologico2 = reader.GetInt32(2),
                            Mercadologico3 = reader.GetInt32(3),
                            Mercadologico4 = reader.GetInt32(4),
                            Mercadologico5 = reader.GetInt32(5),
                            Nivel = reader.GetInt32(6),
                            Descricao = reader.GetString(7),
                        });
                    }
                }

                return Task.FromResult(mercadologicos);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Applies no nivel filter and no ORDER BY, and wraps the result in a list. The list is empty
    /// when no row has this id.
    /// </summary>
    public Task<List<MercadologicoOutputDTO>> BuscarPor(int id)
    {
        try
        {
            List<MercadologicoOutputDTO> mercadologicos = [];

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                using (var command = new NpgsqlCommand($@"
                    SELECT
                        m.id,
                        m.mercadologico1,
                        m.mercadologico2,
                        m.mercadologico3,
                        m.mercadologico4,
                        m.mercadologico5,
                        m.nivel,
                        m.descricao
                    FROM mercadologico m
                    WHERE m.id = {id}", connection))
                {
                    using var reader = command.ExecuteReader(CommandBehavior.Default);

                    while (reader.Read())
                    {
                        // Same mapping as above. A NULL in any mercadologico column of the
                        // requested row makes this call throw.
                        mercadologicos.Add(new MercadologicoOutputDTO()
                        {
                            Id = reader.GetInt32(0),
                            Mercadologico1 = reader.GetInt32(1),
                            Mercadologico2 = reader.GetInt32(2),
                            Mercadologico3 = reader.GetInt32(3),
                            Mercadologico4 = reader.GetInt32(4),
                            Mercadologico5 = reader.GetInt32(5),
                            Nivel = reader.GetInt32(6),
                            Descricao = reader.GetString(7),
                        });
                    }
                }

                return Task.FromResult(mercadologicos);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
}

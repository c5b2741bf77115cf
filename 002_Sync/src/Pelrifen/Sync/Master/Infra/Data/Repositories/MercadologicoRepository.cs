/*
 * Reads the mercadologico table, whose rows each carry a nivel, the five codes mercadologico1 to
 * mercadologico5 and a description. The four methods run the same eight-column select with
 * different filters: every level from 1 to 5, one level, a set of ids at one level, or a single
 * id. Each method opens its own connection, maps rows by position with no null checks and returns
 * an already completed task.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories;

public class MercadologicoRepository : RepositoryBase, IMercadologicoRepository
{
    public Task<List<MercadologicoOutputDTO>> Buscar()
    {
        try
        {
            List<MercadologicoOutputDTO> itens = [];
            using NpgsqlConnection connection = new(AppConnection.ConnectionString);

            connection.Open();
            // BETWEEN is inclusive, so levels 1 and 5 are both returned and rows with any other
            // nivel are left out.
            using (NpgsqlCommand command = new NpgsqlCommand($"SELECT m.id, m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4, m.mercadologico5, m.nivel, m.descricao FROM mercadologico m WHERE m.nivel BETWEEN 1 AND 5 ORDER BY m.id", connection))
            {
                using NpgsqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // All eight columns are read as non-null, and the field order must match the
                    // SELECT list.
                    itens.Add(new MercadologicoOutputDTO() { Id = reader.GetInt32(0), Mercadologico1 = reader.GetInt32(1), Mercadologico2 = reader.GetInt32(2), Mercadologico3 = reader.GetInt32(3), Mercadologico4 = reader.GetInt32(4), Mercadologico5 = reader.GetInt32(5), Nivel = reader.GetInt32(6), Descricao = reader.GetString(7) });
                }
                return Task.FromResult(itens);
            }
        }
        catch (Exception ex)
        {
            // Only the message survives in the rethrown exception, as in the other methods.
            throw new Exception(ex.Message);
        }
    }

    public Task<List<MercadologicoOutputDTO>> Buscar(int nivel)
    {
        try
        {
            List<MercadologicoOutputDTO> itens = [];
            using NpgsqlConnection connection = new(AppConnection.ConnectionString);

            connection.Open();
            // A level with no stored rows returns an empty list, not an error.
            using (NpgsqlCommand command = new NpgsqlCommand($"SELECT m.id, m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4, m.mercadologico5, m.nivel, m.descricao FROM mercadologico m WHERE m.nivel = @nivel ORDER BY m.id", connection))
            {
                command.Parameters.AddWithValue("nivel", nivel);
                using NpgsqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    itens.Add(new MercadologicoOutputDTO() { Id = reader.GetInt32(0), Mercadologico1 = reader.GetInt32(1), Mercadologico2 = reader.GetInt32(2), Mercadologico3 = reader.GetInt32(3), Mercadologico4 = reader.GetInt32(4), Mercadologico5 = reader.GetInt32(5), Nivel = reader.GetInt32(6), Descricao = reader.GetString(7) });
                }
                return Task.FromResult(itens);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Both filters apply together, so an id whose nivel differs from the argument is dropped. For
    /// ids [10, 11] with nivel 2, only those of the two stored at level 2 come back.
    /// </summary>
    public Task<List<MercadologicoOutputDTO>> Buscar(List<int> mercadologicosId, int nivel)
    {
        try
        {
            List<MercadologicoOutputDTO> itens = [];
            using NpgsqlConnection connection = new(AppConnection.ConnectionString);

            connection.Open();
            using (NpgsqlCommand command = new NpgsqlCommand($"SELECT m.id, m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4, m.mercadologico5, m.nivel, m.descricao FROM mercadologico m WHERE m.id = ANY(@mercadologicosId) AND m.nivel = @nivel ORDER BY m.id", connection))
            {
                // Sent as an int array for ANY; an empty list returns an empty result.
                command.Parameters.AddWithValue("mercadologicosId", mercadologicosId.ToArray());
                command.Parameters.AddWithValue("nivel", nivel);
                using NpgsqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    itens.Add(new MercadologicoOutputDTO() { Id = reader.GetInt32(0), Mercadologico1 = reader.GetInt32(1), Mercadologico2 = reader.GetInt32(2), Mercadologico3 = reader.GetInt32(3), Mercadologico4 = reader.GetInt32(4), Mercadologico5 = reader.GetInt32(5), Nivel = reader.GetInt32(6), Descricao = reader.GetString(7) });
                }
                return Task.FromResult(itens);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns a list rather than a single item, empty when no row has that id. Unlike Buscar(), no
    /// nivel filter applies here.
    /// </summary>
    public Task<List<MercadologicoOutputDTO>> BuscarPor(int id)
    {
        try
        {
            List<MercadologicoOutputDTO> itens = [];
            using NpgsqlConnection connection = new(AppConnection.ConnectionString);

            connection.Open();
            using (NpgsqlCommand command = new NpgsqlCommand($"SELECT m.id, m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4, m.mercadologico5, m.nivel, m.descricao FROM mercadologico m WHERE m.id = @id", connection))
            {
                command.Parameters.AddWithValue("id", id);
                using NpgsqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    itens.Add(new MercadologicoOutputDTO() { Id = reader.GetInt32(0), Mercadologico1 = reader.GetInt32(1), Mercadologico2 = reader.GetInt32(2), Mercadologico3 = reader.GetInt32(3), Mercadologico4 = reader.GetInt32(4), Mercadologico5 = reader.GetInt32(5), Nivel = reader.GetInt32(6), Descricao = reader.GetString(7) });
                }
                return Task.FromResult(itens);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}

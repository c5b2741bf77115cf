/*
 * Reads product families from public.familiaproduto. Buscar returns every row and BuscarPor only
 * the rows with a given id, both ordered by id; each opens and disposes its own connection and
 * returns an already completed Task.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories;

public class FamiliaProdutoRepository : RepositoryBase, IFamiliaProdutoRepository
{
    /// <summary>
    /// Returns all families sorted by id; an empty table gives an empty list, not null.
    /// </summary>
    public Task<List<FamiliaProdutoOutputDTO>> Buscar()
    {
        try
        {
            var familiaProdutoDTO = new List<FamiliaProdutoOutputDTO>();

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                // No parameters, so the SQL text runs as it stands.
                var sql = "SELECT f.id, " +
                                "f.descricao, " +
                                "f.id_situacaocadastro " +
                            "FROM public.familiaproduto f " +
                           "ORDER BY f.id";

                using (var command = new NpgsqlCommand(sql, connection))
                {
                    using (var dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            // Columns map by position. Descricao and Id_SituacaoCadastro are read
                            // with GetString and GetInt32, which expect non-null values.
                            familiaProdutoDTO.Add(new FamiliaProdutoOutputDTO
                            {
                                Id = dataReader.GetInt32(0),
                                Descricao = dataReader.GetString(1),
                                Id_SituacaoCadastro = dataReader.GetInt32(2)
                            });
                        }
                    }
                }

                return Task.FromResult(familiaProdutoDTO);
            }
        }
        catch (Exception ex)
        {
            // Any failure reaches the caller as a plain Exception carrying only the original
            // message.
            throw new Exception(ex.Message);
        }
    }
    /// <summary>
    /// Returns a list rather than a single item: it is empty when no family has this id and holds
    /// one entry per matching row otherwise.
    /// </summary>
    public Task<List<FamiliaProdutoOutputDTO>> BuscarPor(int id)
    {
        try
        {
            var familiaProdutoDTO = new List<FamiliaProdutoOutputDTO>();

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                var sql = $"SELECT f.id, " +
                                 $"f.descricao, " +
                                 $"f.id_situacaocadastro " +
                            $"FROM public.familiaproduto f " +
                           $"WHERE f.id = @id " +
                           $"ORDER BY f.id";

                using (var command = new NpgsqlCommand(sql, connection))
                {
                    // The id is bound as a parameter, not written into the SQL text.
                    command.Parameters.AddWithValue("@id", id);

                    using (var dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            familiaProdutoDTO.Add(new FamiliaProdutoOutputDTO
                            {
                                Id = dataReader.GetInt32(0),
                                Descricao = dataReader.GetString(1),
                                Id_SituacaoCadastro = dataReader.GetInt32(2)
                            });
                        }
                    }
                }

                // Already completed Task; callers check Count to tell found from not found.
                return Task.FromResult(familiaProdutoDTO);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}

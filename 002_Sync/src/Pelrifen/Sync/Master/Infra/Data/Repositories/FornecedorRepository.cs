/*
 * Reads suppliers from public.fornecedor. Buscar returns every row and BuscarPor only the rows
 * with one id, both ordered by id. Each call opens and disposes its own connection, maps six
 * columns by position into FornecedorOutputDTO and returns an already completed Task.
 */
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories;

public class FornecedorRepository : RepositoryBase, IFornecedorRepository
{
    /// <summary>
    /// Loads the whole table into memory in one pass; an empty table gives an empty list.
    /// </summary>
    public Task<List<FornecedorOutputDTO>> Buscar()
    {
        try
        {
            var fornecedorDTO = new List<FornecedorOutputDTO>();

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                // The column order here fixes the reader indexes 0 to 5 used below, so adding or
                // moving a column means updating both places.
                var sql = $"SELECT f.id, " +
                                 $"f.id_situacaocadastro, " +
                                 $"f.razaosocial, " + 
                                 $"f.nomefantasia, " +
                                 $"f.id_municipio, " +
                                 $"f.id_estado " +
                             $"FROM public.fornecedor f " +
                           $"ORDER BY f.id";

                using (var command = new NpgsqlCommand(sql, connection))
                {
                    using (var dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            // All six columns are read without null checks, so razaosocial,
                            // nomefantasia, id_municipio and id_estado must be non-null for a row
                            // to map.
                            fornecedorDTO.Add(new FornecedorOutputDTO
                            {
                                Id = dataReader.GetInt32(0),
                                Id_SituacaoCadastro = dataReader.GetInt32(1),
                                RazaoSocial = dataReader.GetString(2),
                                NomeFantasia = dataReader.GetString(3),
                                Id_Municipio = dataReader.GetInt32(4),
                                Id_Estado = dataReader.GetInt32(5)
                            });
                        }
                    }
                }

                return Task.FromResult(fornecedorDTO);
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
    /// Returns a list that is empty when no supplier has this id; the ORDER BY only matters if
    /// several rows share it.
    /// </summary>
    public Task<List<FornecedorOutputDTO>> BuscarPor(int id)
    {
        try
        {
            var fornecedorDTO = new List<FornecedorOutputDTO>();

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                var sql = $"SELECT f.id, " +
                                 $"f.id_situacaocadastro, " +
                                 $"f.razaosocial, " +
                                 $"f.nomefantasia, " +
                                 $"f.id_municipio, " +
                                 $"f.id_estado " +
                            $"FROM public.fornecedor f " +
                           $"WHERE f.id = @id " +
                           $"ORDER BY f.id";

                using (var command = new NpgsqlCommand(sql, connection))
                {
                    // The id travels as a bound parameter, so the SQL text is identical for every
                    // call.
                    command.Parameters.AddWithValue("@id", id);

                    using (var dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            // Same positional mapping as in Buscar; both queries must keep the
                            // same column order.
                            fornecedorDTO.Add(new FornecedorOutputDTO
                            {
                                Id = dataReader.GetInt32(0),
                                Id_SituacaoCadastro = dataReader.GetInt32(1),
                                RazaoSocial = dataReader.GetString(2),
                                NomeFantasia = dataReader.GetString(3),
                                Id_Municipio = dataReader.GetInt32(4),
                                Id_Estado = dataReader.GetInt32(5)
                            });
                        }
                    }
                }

                // Already completed Task; callers check Count to tell found from not found.
                return Task.FromResult(fornecedorDTO);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}

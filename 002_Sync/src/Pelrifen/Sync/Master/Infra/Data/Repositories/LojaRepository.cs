/*
 * Reads active stores, those with id_situacaocadastro = 1, from PostgreSQL, each joined to its
 * fornecedor row for legal name, address, tax numbers and contact data. All four methods share the
 * same join and active filter. The three list methods also share one 18-column select and an
 * identical positional mapping, so a column change must be repeated in every query and every
 * mapping. Each method opens a fresh connection, works synchronously and returns a completed task.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories;

public class LojaRepository : RepositoryBase, ILojaRepository
{
    public Task<List<LojaOutputDTO>> Buscar()
    {
        try
        {
            List<LojaOutputDTO> itens = [];
            using NpgsqlConnection connection = new(AppConnection.ConnectionString);

            connection.Open();
            // Results are ordered by store id. Because the join is LEFT, the mapping below depends
            // on every fornecedor column being non-null except complemento, inscricaoestadual and
            // observacao, which are the only ones checked.
            using (NpgsqlCommand command = new NpgsqlCommand($@"SELECT a.id, a.id_fornecedor, a.id_situacaocadastro, b.razaosocial, a.descricao AS nomefantasia, b.endereco, b.numero, b.complemento, b.bairro, b.id_municipio, b.id_estado, b.cep, b.id_pais, b.cnpj, b.inscricaoestadual, b.telefone, b.datacadastro, b.observacao FROM public.loja a LEFT JOIN fornecedor b ON b.id = a.id_fornecedor WHERE a.id_situacaocadastro = 1 ORDER BY a.id", connection))
            {
                using NpgsqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // Columns are read by position, so the field order here must match the SELECT
                    // list. Cep and Cnpj are read as numbers, so any leading zeros are not part of
                    // the value.
                    itens.Add(new LojaOutputDTO()
                    {
                        Id = reader.GetInt32(0),
                        Id_Fornecedor = reader.GetInt32(1),
                        Id_SituacaoCadastro = reader.GetInt32(2),
                        RazaoSocial = reader.GetString(3),
                        NomeFantasia = reader.GetString(4),
                        Endereco = reader.GetString(5),
                        Numero = reader.GetString(6),
                        Complemento = reader.IsDBNull(7) ? null : reader.GetString(7),
                        Bairro = reader.GetString(8),
                        Id_Municipio = reader.GetInt32(9),
                        Id_Estado = reader.GetInt32(10),
                        Cep = reader.GetInt32(11),
                        Id_Pais = reader.GetInt32(12),
                        Cnpj = reader.GetInt64(13),
                        InscricaoEstadual = reader.IsDBNull(14) ? null : reader.GetString(14),
                        Telefone = reader.GetString(15),
                        DataCadastro = reader.GetDateTime(16),
                        Observacao = reader.IsDBNull(17) ? null : reader.GetString(17)
                    });
                }
                return Task.FromResult(itens);
            }
        }
        catch (Exception ex)
        {
            // As in every method here, only the message survives in the rethrown exception.
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// The argument is matched against a.id_fornecedor, not the store id, so this returns the
    /// active stores linked to that fornecedor. The list is empty when none match.
    /// </summary>
    public Task<List<LojaOutputDTO>> BuscarPor(int id)
    {
        try
        {
            List<LojaOutputDTO> itens = [];
            using NpgsqlConnection connection = new(AppConnection.ConnectionString);

            connection.Open();
            using (NpgsqlCommand command = new NpgsqlCommand($@"SELECT a.id, a.id_fornecedor, a.id_situacaocadastro, b.razaosocial, a.descricao AS nomefantasia, b.endereco, b.numero, b.complemento, b.bairro, b.id_municipio, b.id_estado, b.cep, b.id_pais, b.cnpj, b.inscricaoestadual, b.telefone, b.datacadastro, b.observacao FROM public.loja a LEFT JOIN fornecedor b ON b.id = a.id_fornecedor WHERE a.id_fornecedor = @id AND a.id_situacaocadastro = 1 ORDER BY a.id", connection))
            {
                command.Parameters.AddWithValue("id", id);
                using NpgsqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    itens.Add(new LojaOutputDTO()
                    {
                        Id = reader.GetInt32(0),
                        Id_Fornecedor = reader.GetInt32(1),
                        Id_SituacaoCadastro = reader.GetInt32(2),
                        RazaoSocial = reader.GetString(3),
                        NomeFantasia = reader.GetString(4),
                        Endereco = reader.GetString(5),
                        Numero = reader.GetString(6),
                        Complemento = reader.IsDBNull(7) ? null : reader.GetString(7),
                        Bairro = reader.GetString(8),
                        Id_Municipio = reader.GetInt32(9),
                        Id_Estado = reader.GetInt32(10),
                        Cep = reader.GetInt32(11),
                        Id_Pais = reader.GetInt32(12),
                        Cnpj = reader.GetInt64(13),
                        InscricaoEstadual = reader.IsDBNull(14) ? null : reader.GetString(14),
                        Telefone = reader.GetString(15),
                        DataCadastro = reader.GetDateTime(16),
                        Observacao = reader.IsDBNull(17) ? null : reader.GetString(17)
                    });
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
    /// Selects active stores by their own id. Ids that are inactive or absent are just missing from
    /// the result, and a repeated id in the input does not repeat a row.
    /// </summary>
    public Task<List<LojaOutputDTO>> BuscarPor(List<int> ids)
    {
        try
        {
            List<LojaOutputDTO> itens = [];
            using NpgsqlConnection connection = new(AppConnection.ConnectionString);

            connection.Open();
            using (NpgsqlCommand command = new NpgsqlCommand($@"SELECT a.id, a.id_fornecedor, a.id_situacaocadastro, b.razaosocial, a.descricao AS nomefantasia, b.endereco, b.numero, b.complemento, b.bairro, b.id_municipio, b.id_estado, b.cep, b.id_pais, b.cnpj, b.inscricaoestadual, b.telefone, b.datacadastro, b.observacao FROM public.loja a LEFT JOIN fornecedor b ON b.id = a.id_fornecedor WHERE a.id = ANY(@ids) AND a.id_situacaocadastro = 1 ORDER BY a.id", connection))
            {
                // Sent as an int array for ANY; an empty list matches nothing and returns an empty
                // list.
                command.Parameters.AddWithValue("ids", ids.ToArray());
                using NpgsqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    itens.Add(new LojaOutputDTO()
                    {
                        Id = reader.GetInt32(0),
                        Id_Fornecedor = reader.GetInt32(1),
                        Id_SituacaoCadastro = reader.GetInt32(2),
                        RazaoSocial = reader.GetString(3),
                        NomeFantasia = reader.GetString(4),
                        Endereco = reader.GetString(5),
                        Numero = reader.GetString(6),
                        Complemento = reader.IsDBNull(7) ? null : reader.GetString(7),
                        Bairro = reader.GetString(8),
                        Id_Municipio = reader.GetInt32(9),
                        Id_Estado = reader.GetInt32(10),
                        Cep = reader.GetInt32(11),
                        Id_Pais = reader.GetInt32(12),
                        Cnpj = reader.GetInt64(13),
                        InscricaoEstadual = reader.IsDBNull(14) ? null : reader.GetString(14),
                        Telefone = reader.GetString(15),
                        DataCadastro = reader.GetDateTime(16),
                        Observacao = reader.IsDBNull(17) ? null : reader.GetString(17)
                    });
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
    /// Checks by fornecedor id, like BuscarPor(int id). The result is true only when exactly one
    /// active store is linked. A count of 0 gives false, and a count of 2 or more also gives false.
    /// </summary>
    public Task<bool> Existe(int id)
    {
        try
        {
            bool existe = false;
            using NpgsqlConnection connection = new(AppConnection.ConnectionString);

            connection.Open();
            using (NpgsqlCommand command = new NpgsqlCommand($@"SELECT COUNT(a.id) AS quantidade FROM public.loja a LEFT JOIN fornecedor b ON b.id = a.id_fornecedor WHERE a.id_fornecedor = @id AND a.id_situacaocadastro = 1", connection))
            {
                command.Parameters.AddWithValue("id", id);
                using NpgsqlDataReader reader = command.ExecuteReader();
                // COUNT without GROUP BY always returns one row, so this loop runs once and existe
                // holds that single comparison.
                while (reader.Read())
                {
                    existe = reader.GetInt32(0) == 1;
                }
                return Task.FromResult(existe);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}

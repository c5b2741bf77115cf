/*
 * Reads active lojas (id_situacaocadastro = 1) joined to their fornecedor row. The fornecedor row
 * supplies the legal name, address, tax and contact data, while the loja's own descricao becomes
 * NomeFantasia. Three lookups return the same 18-column shape: every loja, the lojas of one
 * fornecedor, or the lojas for a list of ids. Existe only counts. Every method opens and disposes
 * its own Npgsql connection, works synchronously, returns a completed Task and rewraps failures as
 * a plain Exception holding only the message.
 */
using System.Data;
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.Master.Infra.Data.Repositories;

public class LojaRepository : RepositoryBase, ILojaRepository
{
    /// <summary>
    /// Returns every active loja ordered by id. Lojas with any other id_situacaocadastro never
    /// appear.
    /// </summary>
    public Task<List<LojaOutputDTO>> Buscar()
    {
        try
        {
            List<LojaOutputDTO> lojas = [];

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                // Open is synchronous, so a connection failure throws here and reaches the catch,
                // where it is rewrapped without its NpgsqlException type.
                connection.Open();

                using (var command = new NpgsqlCommand(@"
                    SELECT
                        a.id,
                        a.id_fornecedor,
                        a.id_situacaocadastro,
                        b.razaosocial,
                        a.descricao AS nomefantasia,
                        b.endereco,
                        b.numero,
                        b.complemento,
                        b.bairro,
                        b.id_municipio,
                        b.id_estado,
                        b.cep,
                        b.id_pais,
                        b.cnpj,
                        b.inscricaoestadual,
                        b.telefone,
                        b.datacadastro,
                        b.observacao
                    FROM public.loja a
                    LEFT JOIN fornecedor b ON b.id = a.id_fornecedor
                    WHERE a.id_situacaocadastro = 1
                    ORDER BY a.id", connection))
                {
                    using var reader = command.ExecuteReader(CommandBehavior.Default);

                    while (reader.Read())
                    {
                        // Reader ordinals 0 to 17 follow the SELECT list, so adding or reordering
                        // a column means shifting every index here and in the two matching mappers
                        // below. Only complemento, inscricaoestadual and observacao are checked
                        // for NULL. If a loja's id_fornecedor has no fornecedor row, the LEFT JOIN
                        // yields NULLs and the direct getters throw. Cep is read as int and Cnpj
                        // as long, so those columns must come back as integers.
                        lojas.Add(new LojaOutputDTO()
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
                            Observacao = reader.IsDBNull(17) ? null : reader.GetString(17),
                        });
                    }
                }

                // The list is fully built before the connection is disposed on leaving this block,
                // so the caller holds no open database resources.
                return Task.FromResult(lojas);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Despite the parameter name, id is compared with a.id_fornecedor, not with the loja id. The
    /// list therefore holds every active loja of that fornecedor, and it is empty when none match.
    /// </summary>
    public Task<List<LojaOutputDTO>> BuscarPor(int id)
    {
        try
        {
            List<LojaOutputDTO> lojas = [];

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                using (var command = new NpgsqlCommand($@"
                    SELECT
                        a.id,
                        a.id_fornecedor,
                        a.id_situacaocadastro,
                        b.razaosocial,
                        a.descricao AS nomefantasia,
                        b.endereco,
                        b.numero,
                        b.complemento,
                        b.bairro,
                        b.id_municipio,
                        b.id_estado,
                        b.cep,
                        b.id_pais,
                        b.cnpj,
                        b.inscricaoestadual,
                        b.telefone,
                        b.datacadastro,
                        b.observacao
                    FROM public.loja a
                    LEFT JOIN fornecedor b ON b.id = a.id_fornecedor
                    WHERE a.id_fornecedor = {id} AND a.id_situacaocadastro = 1
                    ORDER BY a.id", connection))
                {
                    using var reader = command.ExecuteReader(CommandBehavior.Default);

                    while (reader.Read())
                    {
                        // Same ordinal mapping as in Buscar. Any change to one of the three SELECT
                        // lists has to be mirrored in all three mappers.
                        lojas.Add(new LojaOutputDTO()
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
                            Observacao = reader.IsDBNull(17) ? null : reader.GetString(17),
                        });
                    }
                }

                return Task.FromResult(lojas);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Filters on the loja id itself, joining the ids with commas, so [3, 7] becomes IN (3,7). A
    /// repeated id still yields one row per loja. Inactive lojas are dropped, so the result can be
    /// shorter than ids. An empty list gives IN (), which the database rejects.
    /// </summary>
    public Task<List<LojaOutputDTO>> BuscarPor(List<int> ids)
    {
        try
        {
            List<LojaOutputDTO> lojas = [];

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                using (var command = new NpgsqlCommand(@"
                    SELECT
                        a.id,
                        a.id_fornecedor,
                        a.id_situacaocadastro,
                        b.razaosocial,
                        a.descricao AS nomefantasia,
                        b.endereco,
                        b.numero,
                        b.complemento,
                        b.bairro,
                        b.id_municipio,
                        b.id_estado,
                        b.cep,
                        b.id_pais,
                        b.cnpj,
                        b.inscricaoestadual,
                        b.telefone,
                        b.datacadastro,
                        b.observacao
                    FROM public.loja a
                    LEFT JOIN fornecedor b ON b.id = a.id_fornecedor
                    WHERE a.id IN (" + string.Join(",", ids) + ") AND a.id_situacaocadastro = 1 ORDER BY a.id", connection))
                {
                    using var reader = command.ExecuteReader(CommandBehavior.Default);

                    while (reader.Read())
                    {
                        // Same mapping as the two methods above, kept in step with the shared
                        // SELECT list.
                        lojas.Add(new LojaOutputDTO()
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
                            Observacao = reader.IsDBNull(17) ? null : reader.GetString(17),
                        });
                    }
                }

                return Task.FromResult(lojas);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Counts the active lojas whose id_fornecedor equals id and answers true only when the count
    /// is exactly 1. Zero lojas and two lojas of the same fornecedor both give false.
    /// </summary>
    public Task<bool> Existe(int id)
    {
        try
        {
            bool existe = false;

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                using (var command = new NpgsqlCommand($@"
                    SELECT
                        COUNT(a.id) AS quantidade
                    FROM public.loja a
                    LEFT JOIN fornecedor b ON b.id = a.id_fornecedor
                    WHERE a.id_fornecedor = {id} AND a.id_situacaocadastro = 1", connection))
                {
                    // A COUNT with no GROUP BY returns exactly one row even when nothing matches,
                    // so the loop body runs once.
                    using var reader = command.ExecuteReader(CommandBehavior.Default);

                    while (reader.Read())
                    {
                        existe = reader.GetInt32(0) == 1;
                    }
                }

                return Task.FromResult(existe);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
}

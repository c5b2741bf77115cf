/*
 * Reads suppliers from the PostgreSQL table fornecedor, either every row ordered by id or only the
 * rows whose id equals the argument. Each query opens its own connection, maps six columns by
 * position into FornecedorOutputDTO, and returns the finished list in a completed Task. Failures
 * surface as a plain Exception that carries only the original message.
 */
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System.Data;
using System.Text;

namespace Sync.Master.Infra.Data.Repositories;

public class FornecedorRepository : RepositoryBase, IFornecedorRepository
{
    public Task<List<FornecedorOutputDTO>> Buscar()
    {
        try
        {
            var fornecedores = new List<FornecedorOutputDTO>();

            using (NpgsqlConnection conexao = new(AppConnection.ConnectionString))
            {
                conexao.Open();

                // The six columns are read by position in SELECT order, so any change to the
                // column list has to be matched in the mapping below.
                var sql = $@"SELECT f.id, f.id_situacaocadastro, f.razaosocial, f.nomefantasia, f.id_municipio, f.id_estado FROM public.fornecedor f ORDER BY f.id";

                using (NpgsqlCommand cmd = new(sql, conexao))
                {
                    using NpgsqlDataReader reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        // nomefantasia, id_municipio and id_estado are read without NULL checks. A
                        // supplier row with a NULL in any of them makes the whole call fail
                        // instead of skipping that row.
                        fornecedores.Add(new FornecedorOutputDTO
                        {
                            Id = reader.GetInt32(0),
                            Id_SituacaoCadastro = reader.GetInt32(1),
                            RazaoSocial = reader.GetString(2),
                            NomeFantasia = reader.GetString(3),
                            Id_Municipio = reader.GetInt32(4),
                            Id_Estado = reader.GetInt32(5),
                        });
                    }
                }

                return Task.FromResult(fornecedores);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    public Task<List<FornecedorOutputDTO>> BuscarPor(int id)
    {
        try
        {
            var fornecedores = new List<FornecedorOutputDTO>();

            using (NpgsqlConnection conexao = new(AppConnection.ConnectionString))
            {
                conexao.Open();

                // Filtering on f.id gives an empty list, not null, when the id is unknown.
                var sql = $@"SELECT f.id, f.id_situacaocadastro, f.razaosocial, f.nomefantasia, f.id_municipio, f.id_estado FROM public.fornecedor f WHERE f.id = {id} ORDER BY f.id";

                using (NpgsqlCommand cmd = new(sql, conexao))
                {
                    using NpgsqlDataReader reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        // The mapping is identical to Buscar, so both places must change together
                        // if a column is added.
                        fornecedores.Add(new FornecedorOutputDTO
                        {
                            Id = reader.GetInt32(0),
                            Id_SituacaoCadastro = reader.GetInt32(1),
                            RazaoSocial = reader.GetString(2),
                            NomeFantasia = reader.GetString(3),
                            Id_Municipio = reader.GetInt32(4),
                            Id_Estado = reader.GetInt32(5),
                        });
                    }
                }

                return Task.FromResult(fornecedores);
            }
        }
        catch (Exception ex)
        {
            // The rethrown Exception keeps only the message, not the original type or stack trace.
            throw new Exception(ex.Message);
        }
    }
}

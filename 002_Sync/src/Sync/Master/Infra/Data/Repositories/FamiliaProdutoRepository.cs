/*
 * Reads product families from the PostgreSQL table familiaproduto, either all of them ordered by
 * id or only those whose id equals the argument. Both queries open their own connection, map id,
 * descricao and id_situacaocadastro by position into FamiliaProdutoOutputDTO, and return the
 * finished list in a completed Task.
 */
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System.Data;
using System.Text;

namespace Sync.Master.Infra.Data.Repositories;

public class FamiliaProdutoRepository : RepositoryBase, IFamiliaProdutoRepository
{
    public Task<List<FamiliaProdutoOutputDTO>> Buscar()
    {
        try
        {
            var familiaProduto = new List<FamiliaProdutoOutputDTO>();

            using (NpgsqlConnection conexao = new(AppConnection.ConnectionString))
            {
                conexao.Open();

                // No filter is applied, so every family is loaded regardless of
                // id_situacaocadastro.
                var sql = $@"SELECT f.id, f.descricao, f.id_situacaocadastro FROM public.familiaproduto f ORDER BY f.id";

                using (NpgsqlCommand cmd = new(sql, conexao))
                {
                    using NpgsqlDataReader reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        // Columns map by position in SELECT order. A NULL in any of them makes
                        // GetInt32 or GetString throw, and the catch rethrows that as a plain
                        // Exception that carries only the message.
                        familiaProduto.Add(new FamiliaProdutoOutputDTO
                        {
                            Id = reader.GetInt32(0),
                            Descricao = reader.GetString(1),
                            Id_SituacaoCadastro = reader.GetInt32(2)
                        });
                    }
                }

                return Task.FromResult(familiaProduto);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    public Task<List<FamiliaProdutoOutputDTO>> BuscarPor(int id)
    {
        try
        {
            var familiaProduto = new List<FamiliaProdutoOutputDTO>();

            using (NpgsqlConnection conexao = new(AppConnection.ConnectionString))
            {
                conexao.Open();

                // id is an int written straight into the SQL text. When no row matches, the result
                // is an empty list, not null.
                var sql = $@"SELECT f.id, f.descricao, f.id_situacaocadastro FROM public.familiaproduto f WHERE f.id = {id} ORDER BY f.id";

                using (NpgsqlCommand cmd = new(sql, conexao))
                {
                    using NpgsqlDataReader reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        familiaProduto.Add(new FamiliaProdutoOutputDTO
                        {
                            Id = reader.GetInt32(0),
                            Descricao = reader.GetString(1),
                            Id_SituacaoCadastro = reader.GetInt32(2)
                        });
                    }
                }

                // The list is already filled, so the Task is finished when returned.
                return Task.FromResult(familiaProduto);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}

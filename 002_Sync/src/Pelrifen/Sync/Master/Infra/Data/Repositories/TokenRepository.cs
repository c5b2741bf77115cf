/*
 * Stores and fetches key records in the token table. Buscar returns the row with the highest id,
 * and Incluir inserts a row using the id and key the caller supplies.
 */
using System;
using System.Threading.Tasks;
using Pelrifen.Sync.Base.Infra.Repositories.Base;
using Pelrifen.Sync.Master.Entities;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories;

public class TokenRepository : RepositoryBase, ITokenRepository
{
    public Task<Token> Buscar()
    {
        try
        {
            // Returned unchanged when the table is empty, so callers get a default Token instead
            // of null.
            var entity = new Token();

            using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
            conexao.Open();

            const string textSQL = "SELECT id, chave FROM c360.token ORDER BY id DESC LIMIT 1";

            using var comando = new NpgsqlCommand(textSQL, conexao);
            using var reader = comando.ExecuteReader();

            // LIMIT 1 means this body runs at most once, replacing the default Token.
            while (reader.Read())
                entity = new Token
                    {
                        Id = reader.GetInt32(0),
                        Chave = reader.GetString(1)
                    }
                ;

            return Task.FromResult(entity);
        }
        catch (Exception erro)
        {
            throw new Exception(erro.Message);
        }
    }

    public Task<bool> Incluir(Token token)
    {
        try
        {
            using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
            conexao.Open();

            const string textSQL = "INSERT INTO c360.token (id, chave) VALUES (@id, @chave)";

            using var comando = new NpgsqlCommand(textSQL, conexao);

            // The id is written as given, not generated by the query. Any database error is
            // thrown, so the method returns true whenever it returns at all.
            comando.Parameters.AddWithValue("@id", token.Id);
            comando.Parameters.AddWithValue("@chave", token.Chave);

            comando.ExecuteNonQuery();

            return Task.FromResult(true);
        }
        catch (Exception erro)
        {
            throw new Exception(erro.Message);
        }
    }
}

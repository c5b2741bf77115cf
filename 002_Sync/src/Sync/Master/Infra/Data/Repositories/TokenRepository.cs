/*
 * Stores and reads keys in c360.token, where the row with the highest id is treated as the current
 * one. Both methods open a fresh connection, run one statement synchronously and return a
 * completed Task, rethrowing any failure as a plain Exception.
 */
using Sync.Master.Infra.Data.Configurations;
using Npgsql;
using Sync.Master.Entities;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.Master.Infra.Data.Repositories;

public class TokenRepository : RepositoryBase, ITokenRepository
{
    public Task<Token> Buscar()
    {
        try
        {
            // If the table is empty the read loop never runs, and this default Token is returned
            // instead of null.
            Token token = new Token();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                // ORDER BY id DESC LIMIT 1 picks whichever row has the largest id as the current
                // key.
                using (var cmd = new NpgsqlCommand(@"SELECT id, chave FROM c360.token ORDER BY id DESC LIMIT 1", conn))
                {
                    using (var oReader = cmd.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            token = new Token
                            {
                                Id = oReader.GetInt32(0),
                                Chave = oReader.GetString(1)
                            };
                        }
                    }
                }

                return Task.FromResult(token);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    public Task<bool> Incluir(Token token)
    {
        try
        {
            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                using (var cmd = new NpgsqlCommand(@"INSERT INTO c360.token (id, chave) VALUES (@id, @chave)", conn))
                {
                    cmd.Parameters.AddWithValue("@id", token.Id);
                    cmd.Parameters.AddWithValue("@chave", token.Chave);

                    cmd.ExecuteNonQuery();
                }

                // True only means ExecuteNonQuery returned; a database error throws instead of
                // yielding false.
                return Task.FromResult(true);
            }
        }
        catch(Exception e)
        {
            throw new Exception(e.Message);
        }
    }
}

/*
 * Reads the tiposaida table from PostgreSQL into lists of TipoSaidaOutputDTO, either every row or
 * only the rows matching one id. Each call opens its own connection from
 * AppConnection.ConnectionString, runs a synchronous query, maps columns by position and returns
 * an already-completed task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelrifen.Sync.Base.Infra.Repositories.Base;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories;

public class TipoSaidaRepository : RepositoryBase, ITipoSaidaRepository
{
    public Task<List<TipoSaidaOutputDTO>> Buscar()
    {
        try
        {
            var listDTO = new List<TipoSaidaOutputDTO>();

            // The using declaration disposes the connection when the method returns, after the
            // reader and command declared below it are disposed in reverse order.
            using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
            conexao.Open();

            const string textSQL =
                """
                SELECT
                   s.id
                  ,s.descricao
                  ,s.tipo
                  ,s.id_situacaocadastro
                  ,s.adicionavenda
                  ,s.gerareceber
                FROM public.tiposaida s
                ORDER BY s.id
                """;

            using var comando = new NpgsqlCommand(textSQL, conexao);
            using var reader = comando.ExecuteReader();

            // Fields are read by ordinal, so the SELECT column order must stay in step with these
            // indexes. No field is null-checked, so a NULL in any column makes its Get call throw.
            while (reader.Read())
                listDTO.Add(new TipoSaidaOutputDTO
                {
                    Id = reader.GetInt32(0),
                    Descricao = reader.GetString(1),
                    Tipo = reader.GetString(2),
                    Id_SituacaoCadastro = reader.GetInt32(3),
                    AdicionaVenda = reader.GetBoolean(4),
                    GeraReceber = reader.GetBoolean(5)
                });

            // Task.FromResult wraps work that has already finished, so the query runs on the
            // caller's thread before any await.
            return Task.FromResult(listDTO);
        }
        catch (Exception erro)
        {
            // Failures are rethrown as a plain Exception that carries only the original message.
            throw new Exception(erro.Message);
        }
    }

    public Task<List<TipoSaidaOutputDTO>> BuscarPor(int id)
    {
        try
        {
            var listDTO = new List<TipoSaidaOutputDTO>();

            using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
            conexao.Open();

            const string textSQL =
                """
                SELECT
                   s.id
                  ,s.descricao
                  ,s.tipo
                  ,s.id_situacaocadastro
                  ,s.adicionavenda
                  ,s.gerareceber
                FROM public.tiposaida s
                WHERE s.id = @id
                ORDER BY s.id
                """;

            using var comando = new NpgsqlCommand(textSQL, conexao);

            // The id is bound as a parameter rather than spliced into the SQL. The list comes back
            // empty when no row has that id.
            comando.Parameters.AddWithValue("@id", id);

            using var reader = comando.ExecuteReader();

            while (reader.Read())
                listDTO.Add(new TipoSaidaOutputDTO
                {
                    Id = reader.GetInt32(0),
                    Descricao = reader.GetString(1),
                    Tipo = reader.GetString(2),
                    Id_SituacaoCadastro = reader.GetInt32(3),
                    AdicionaVenda = reader.GetBoolean(4),
                    GeraReceber = reader.GetBoolean(5)
                });

            return Task.FromResult(listDTO);
        }
        catch (Exception erro)
        {
            throw new Exception(erro.Message);
        }
    }
}

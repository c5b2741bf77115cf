/*
 * Reads rows of public.tiposaida into TipoSaidaOutputDTO lists, either every row or only those
 * with a given id, each ordered by id. Each call opens a fresh Npgsql connection from
 * AppConnection.ConnectionString, runs one query synchronously, maps the six columns by ordinal
 * and wraps the list in an already completed Task. The using blocks dispose the connection,
 * command and reader, and any failure is rethrown as a plain Exception.
 */
using Npgsql;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.Master.Infra.Data.Repositories;

public class TipoSaidaRepository : RepositoryBase, ITipoSaidaRepository
{
    public Task<List<TipoSaidaOutputDTO>> Buscar()
    {
        try
        {
            var listRetorno = new List<TipoSaidaOutputDTO>();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                using (var cmd = new NpgsqlCommand($@"SELECT s.id, s.descricao, s.tipo, s.id_situacaocadastro, s.adicionavenda, s.gerareceber FROM public.tiposaida s ORDER BY s.id", conn))
                {
                    using (var oReader = cmd.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            // Adicionavenda and gerareceber are read with GetBoolean and no
                            // IsDBNull guard, so a NULL in either column throws and aborts the
                            // whole read. Descricao and tipo are also read with no null check.
                            listRetorno.Add(new TipoSaidaOutputDTO
                            {
                                Id = oReader.GetInt32(0),
                                Descricao = oReader.GetString(1),
                                Tipo = oReader.GetString(2),
                                Id_SituacaoCadastro = oReader.GetInt32(3),
                                AdicionaVenda = oReader.GetBoolean(4),
                                GeraReceber = oReader.GetBoolean(5)
                            });
                        }
                    }
                }

                return Task.FromResult(listRetorno);
            }
        }
        catch (Exception e)
        {
            // Rethrown as a plain Exception with only the message text, so callers cannot tell
            // Npgsql errors apart by type.
            throw new Exception(e.Message);
        }
    }

    public Task<List<TipoSaidaOutputDTO>> BuscarPor(int id)
    {
        try
        {
            var listRetorno = new List<TipoSaidaOutputDTO>();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                using (var cmd = new NpgsqlCommand(@"SELECT s.id, s.descricao, s.tipo, s.id_situacaocadastro, s.adicionavenda, s.gerareceber FROM public.tiposaida s WHERE s.id = @id ORDER BY s.id", conn))
                {
                    cmd.Parameters.AddWithValue("@id", id);

                    using (var oReader = cmd.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            listRetorno.Add(new TipoSaidaOutputDTO
                            {
                                Id = oReader.GetInt32(0),
                                Descricao = oReader.GetString(1),
                                Tipo = oReader.GetString(2),
                                Id_SituacaoCadastro = oReader.GetInt32(3),
                                AdicionaVenda = oReader.GetBoolean(4),
                                GeraReceber = oReader.GetBoolean(5)
                            });
                        }
                    }
                }

                return Task.FromResult(listRetorno);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
}

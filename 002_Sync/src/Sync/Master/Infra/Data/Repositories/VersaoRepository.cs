/*
 * Fetches the newest version row for program 0 from public.versao: the query keeps id_programa =
 * 0, sorts by id descending and takes one row, so the list holds zero or one element. Like the
 * other repositories, it opens a fresh connection per call, returns a completed Task and rethrows
 * failures with the message only.
 */
using Npgsql;
using Sync.Master.Entities;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System.Data;

namespace Sync.Master.Infra.Data.Repositories
{
    public class VersaoRepository : RepositoryBase, IVersaoRepository
    {
        public Task<List<Versao>> Buscar()
        {
            try
            {
                List<Versao> List = new List<Versao>();

                using NpgsqlConnection Connection = new NpgsqlConnection(AppConnection.ConnectionString);
                Connection.Open();

                using NpgsqlCommand cmd = new NpgsqlCommand(@"SELECT v.id, v.versao, v.id_programa FROM public.versao v WHERE v.id_programa = 0 ORDER BY v.id DESC LIMIT 1", Connection);
                using NpgsqlDataReader Reader = cmd.ExecuteReader(CommandBehavior.Default);
                while (Reader.Read())
                {
                    Versao versao = new Versao
                    {
                        Id = (int)Reader.GetInt32(0),
                        versao = (string)Reader.GetString(1),
                        Id_Programa = (int)Reader.GetInt32(2)
                    };

                    List.Add(versao);
                }

                return Task.FromResult(List);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
    }
}

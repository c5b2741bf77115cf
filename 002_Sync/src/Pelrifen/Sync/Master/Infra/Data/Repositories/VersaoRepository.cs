/*
 * Fetches the latest version row for id_programa 0 from public.versao. Buscar takes the row with
 * the highest id among those rows and returns it in a list, so the list holds one item, or none
 * when no such row exists. Like the other repositories, it opens its own connection, runs
 * synchronously, returns a completed Task and rethrows failures as a plain Exception carrying only
 * the message.
 */
using System;
using System.Data.Common;
using Pelrifen.Sync.Master.Infra.Data.Repositories;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    public class VersaoRepository : RepositoryBase, Master.Interfaces.Repositories.IVersaoRepository
    {
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Master.Entities.Versao>> Buscar()
        {

            try
            {
                var versaos = new System.Collections.Generic.List<Master.Entities.Versao>();

                using (var connection = new Npgsql.NpgsqlConnection(Master.Infra.Data.Configurations.AppConnection.ConnectionString))
                {
                    connection.Open();

                    var comando = $@"SELECT v.id, v.versao, v.id_programa FROM public.versao v WHERE v.id_programa = 0 ORDER BY v.id DESC LIMIT 1";

                    using (Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand(comando, connection))
                    {
                        using (Npgsql.NpgsqlDataReader dtreader = cmd.ExecuteReader())
                        {
                            while (dtreader.Read())
                            {
                                // A NULL versao makes GetString throw, and that error surfaces
                                // through the catch below.
                                var Versao = new Master.Entities.Versao()
                                {

                                    Id = dtreader.GetInt32(0),
                                    versao = dtreader.GetString(1),
                                    Id_Programa = dtreader.GetInt32(2),

                                };

                                versaos.Add(Versao);
                            }
                        }
                    }

                    return System.Threading.Tasks.Task.FromResult(versaos);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

        }

    }
}

/*
 * Reports whether a PostgreSQL connection opens with AppConnection.ConnectionString. It returns
 * true only when the opened connection's state is Open, disposes the connection, and turns any
 * exception into false.
 */
using System.Data;
using Pelrifen.Sync.Master.Configurations;
using Pelrifen.Sync.Master.Global;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    public class DataBaseTestRepository : RepositoryBase, IDataBaseTestRepository
    {
        /// <summary>
        /// Método que faz a verificação de conexão do banco de dados
        /// </summary>
        public bool IsConnection()
        {
            try
            {
                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();
                    if (connection.State == ConnectionState.Open)
                        return true;
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}

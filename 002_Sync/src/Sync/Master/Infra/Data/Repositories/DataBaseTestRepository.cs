/*
 * Checks whether the PostgreSQL database named by AppConnection.ConnectionString can be reached by
 * opening a connection, which is disposed on return.
 */
using Npgsql;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.Master.Infra.Data.Repositories
{
    public class DataBaseTestRepository : RepositoryBase, IDataBaseTestRepository
    {
        public bool IsConnection()
        {
            try
            {
                using NpgsqlConnection conexao = new(AppConnection.ConnectionString);
                conexao.Open();
                return conexao.State == System.Data.ConnectionState.Open;
            }
            catch (Exception)
            {
                // Any exception, such as an unreachable server or a bad connection string, is
                // reported as false instead of being thrown.
                return false;
            }
        }
    }
}

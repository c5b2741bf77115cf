/*
 * Manages pedidolimitesemanamercadologico records, each holding a description, a start and end
 * date and an id_tipoorcamentocompra. It can list records by start date, insert one and return its
 * new id, delete one by id, and check whether any record falls on a date range. Each method opens
 * its own connection, runs one parameterized statement and returns an already completed Task; a
 * failure becomes a plain Exception carrying only the message.
 */
using Pelrifen.Sync.Master.Entities;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;
using NpgsqlTypes;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    public class PedidoLimiteSemanaMercadologicoRepository : RepositoryBase, IPedidoLimiteSemanaMercadologicoRepository
    {
        /// <summary>
        /// Returns the records whose start date falls inside the inclusive range, sorted by id. The
        /// end date is not tested, so a record that starts on the last day of the range is included
        /// however long it runs.
        /// </summary>
        public Task<List<PedidoLimiteSemanaMercadologico>> BuscarPor(DateTime dataInicio, DateTime dataTermino)
        {
            try
            {
                var pedidosLimitesSemanasMercadologicos = new List<PedidoLimiteSemanaMercadologico>();

                using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
                conexao.Open();
                
                using var comando = new NpgsqlCommand($"SELECT id, descricao, datainicio, datatermino, id_tipoorcamentocompra FROM public.pedidolimitesemanamercadologico WHERE datainicio " +
                                                      $"BETWEEN @dataInicio AND @dataTermino ORDER BY id", conexao);
                comando.Parameters.AddWithValue("@dataInicio", NpgsqlDbType.Date, dataInicio.Date);
                comando.Parameters.AddWithValue("@dataTermino", NpgsqlDbType.Date, dataTermino.Date);
                using var reader = comando.ExecuteReader();

                while (reader.Read())
                {
                    pedidosLimitesSemanasMercadologicos.Add(new PedidoLimiteSemanaMercadologico
                    {
                        Id = reader.GetInt32(0),
                        Descricao = reader.GetString(1),
                        DataInicio = reader.GetDateTime(2),
                        DataTermino = reader.GetDateTime(3),
                        Id_TipoOrcamentoCompra = reader.GetInt32(4)
                    });
                }
                return Task.FromResult(pedidosLimitesSemanasMercadologicos);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Inserts a record and returns the id produced by RETURNING id, which ExecuteScalar hands
        /// back and is cast to int. Item lines refer to this id through
        /// id_pedidolimitesemanamercadologico.
        /// </summary>
        public Task<int> Incluir(PedidoLimiteSemanaMercadologico pedidoLimiteSemanaMercadologico)
        {
            try
            {
                using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
                conexao.Open();
                
                var id = 0;
                var sql = $"INSERT INTO public.pedidolimitesemanamercadologico " +
                          $"(descricao, datainicio, datatermino, id_tipoorcamentocompra) VALUES " +
                          $"(@descricao, @datainicio, @datatermino, @id_tipoorcamentocompra) RETURNING id";
                
                using (var cmd = new NpgsqlCommand(sql, conexao))
                {
                    cmd.Parameters.AddWithValue("@descricao", pedidoLimiteSemanaMercadologico.Descricao);
                    // These dates are bound as given, without the Date type hint or the .Date
                    // truncation that the queries in this class use.
                    cmd.Parameters.AddWithValue("@datainicio", pedidoLimiteSemanaMercadologico.DataInicio);
                    cmd.Parameters.AddWithValue("@datatermino", pedidoLimiteSemanaMercadologico.DataTermino);
                    cmd.Parameters.AddWithValue("@id_tipoorcamentocompra", pedidoLimiteSemanaMercadologico.Id_TipoOrcamentoCompra);

                    id = (int)cmd.ExecuteScalar()!;
                }
                return Task.FromResult(id);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        
        /// <summary>
        /// Deletes the record with the given Id and returns true whether or not a row was removed.
        /// </summary>
        public Task<bool> Excluir(PedidoLimiteSemanaMercadologico pedidoLimiteSemanaMercadologico)
        {
            try
            {
                using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
                conexao.Open();
                
                var sql = $"DELETE FROM public.pedidolimitesemanamercadologico WHERE id = @id";
                
                using var cmd = new NpgsqlCommand(sql, conexao);
                
                cmd.Parameters.AddWithValue("@id", pedidoLimiteSemanaMercadologico.Id);
                
                cmd.ExecuteNonQuery();

                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        
        /// <summary>
        /// Reports whether any record starts or ends inside the inclusive range. For a range from
        /// the 10th to the 15th, a record running from the 14th to the 20th counts, because its
        /// start falls inside.
        /// </summary>
        public Task<bool> Existe(DateTime dataInicio, DateTime dataTermino)
        {
            try
            {
                bool existe = false;

                using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
                conexao.Open();
                
                using var comando = new NpgsqlCommand($"SELECT id FROM public.pedidolimitesemanamercadologico WHERE datainicio " +
                                                      $"BETWEEN @dataInicio AND @dataTermino " +
                                                      $"OR datatermino BETWEEN @dataInicio AND @dataTermino", conexao);
                comando.Parameters.AddWithValue("@dataInicio", NpgsqlDbType.Date, dataInicio.Date);
                comando.Parameters.AddWithValue("@dataTermino", NpgsqlDbType.Date, dataTermino.Date);
                using var reader = comando.ExecuteReader();

                // existe is overwritten on every row, so it holds the result for the last row
                // read, and it stays false when no row matches.
                while (reader.Read())
                {
                    existe = !(reader.IsDBNull(0));
                }
                
                return Task.FromResult(existe);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}

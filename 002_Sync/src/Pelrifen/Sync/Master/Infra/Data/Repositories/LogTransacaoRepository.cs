/*
 * Reads the transaction log table in PostgreSQL, limited to a fixed set of four form ids, and
 * joins in the form and transaction-type descriptions. The first overload returns one grouped row
 * per store, reference, form and type inside a time window for the given stores. The second
 * returns per-user detail rows over whole days. Each call opens its own connection, runs
 * synchronously and returns an already completed task, so any failure is thrown by the call itself
 * rather than when the task is awaited.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories;

public class LogTransacaoRepository : RepositoryBase, ILogTransacaoRepository
{
    public Task<List<LogTransacaoDTO>> BuscarPor(List<int> id_lojas, DateTime dataHora, DateTime dataHoraLimite)
    {
        try
        {
            List<LogTransacaoDTO> itens = [];
            using NpgsqlConnection connection = new(AppConnection.ConnectionString);

            connection.Open();
            // The window is open at the start and closed at the end, so a next call that uses the
            // previous dataHoraLimite as its dataHora neither repeats nor skips a row. Both bounds
            // are written to the second, which drops fractions. Grouping merges repeated entries
            // into one row whose datahora is the latest of them, and the ordering uses that value.
            using (NpgsqlCommand command = new NpgsqlCommand($@"SELECT a.id_loja, a.referencia, a.id_referencia, a.id_formulario, b.descricao AS formulario, a.id_tipotransacao, c.descricao AS tipotransacao, MAX(a.datahora) AS datahora FROM logtransacao a LEFT JOIN formulario b ON b.id = a.id_formulario LEFT JOIN tipotransacao c ON c.id = a.id_tipotransacao WHERE id_loja = ANY(@id_lojas) AND a.id_formulario IN (32, 178, 180, 144) AND datahora > '{dataHora:yyyy-MM-dd HH:mm:ss}' AND datahora <= '{dataHoraLimite:yyyy-MM-dd HH:mm:ss}' GROUP BY a.id_loja, a.referencia, a.id_referencia, a.id_formulario, b.descricao, a.id_tipotransacao, c.descricao, a.id_tipotransacao ORDER BY datahora", connection))
            {
                // The list goes to PostgreSQL as an array for ANY, so an empty list matches
                // nothing and returns an empty result.
                command.Parameters.AddWithValue("id_lojas", id_lojas.ToArray());
                using NpgsqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // Id is not selected and is always 0, and a null id_referencia becomes 0.
                    itens.Add(new LogTransacaoDTO()
                    {
                        Id = 0,
                        Id_Loja = reader.GetInt32(0),
                        Referencia = reader.GetInt64(1),
                        Id_Referencia = reader.IsDBNull(2) ? 0 : reader.GetInt64(2),
                        Id_Formulario = reader.GetInt32(3),
                        Formulario = reader.GetString(4),
                        Id_TipoTransacao = reader.GetInt32(5),
                        TipoTransacao = reader.GetString(6),
                        DataHora = reader.GetDateTime(7)
                    });
                }
                return Task.FromResult(itens);
            }
        }
        catch (Exception ex)
        {
            // Only the message is carried into the new exception; the original type and stack
            // trace are not.
            throw new Exception(ex.Message);
        }
    }

    public Task<List<LogTransacaoOutputDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            List<LogTransacaoOutputDTO> itens = [];
            using NpgsqlConnection connection = new(AppConnection.ConnectionString);

            connection.Open();
            // The time part of the inputs is ignored. The range runs from the start of
            // dataInicial's day to 23:59:59 of dataFinal's day, both inclusive, so passing the
            // same day twice covers that one day. CONCAT skips a null observacao, which leaves the
            // type description followed by a space. Grouping on every selected column drops exact
            // duplicate rows.
            using (NpgsqlCommand command = new NpgsqlCommand($@"SELECT a.datahora, u.nome, a.id_loja, b.descricao AS formulario, CONCAT(c.descricao, ' ', a.observacao) AS tipotransacao, a.referencia FROM logtransacao a LEFT JOIN formulario b ON b.id = a.id_formulario LEFT JOIN tipotransacao c ON c.id = a.id_tipotransacao LEFT JOIN usuario u ON u.id = a.id_usuario WHERE a.id_formulario IN (32, 178, 180, 144) AND datahora BETWEEN '{dataInicial:yyyy-MM-dd} 00:00:00' AND '{dataFinal:yyyy-MM-dd} 23:59:59' GROUP BY a.datahora, u.nome, a.id_loja, a.referencia, b.descricao, c.descricao, a.observacao ORDER BY a.datahora", connection))
            {
                using NpgsqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    itens.Add(new LogTransacaoOutputDTO()
                    {
                        DataHora = reader.GetDateTime(0),
                        Nome = reader.GetString(1),
                        Id_Loja = reader.GetInt32(2),
                        Formulario = reader.GetString(3),
                        TipoTransacao = reader.GetString(4),
                        Referencia = reader.GetInt64(5)
                    });
                }
                return Task.FromResult(itens);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}

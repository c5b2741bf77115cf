/*
 * Queries the logtransacao table, joined to formulario and tipotransacao for their descriptions,
 * limited to a fixed set of id_formulario values. One overload returns grouped entries for given
 * lojas inside a time window. The other returns a per-day listing that includes the user's name.
 * Both open and dispose their own Npgsql connection, run synchronously and return a completed
 * Task, and both rethrow errors as a plain Exception holding only the message.
 */
using System.Data;
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.Master.Infra.Data.Repositories;

public class LogTransacaoRepository : RepositoryBase, ILogTransacaoRepository
{
    /// <summary>
    /// The window is open at the start and closed at the end (datahora &gt; dataHora and &lt;=
    /// dataHoraLimite), so passing one call's dataHoraLimite as the next call's dataHora reads no
    /// row twice. Bounds are formatted to whole seconds: with a row at 10:00:00.5 and
    /// dataHoraLimite at 10:00:00.7, the limit becomes 10:00:00 and the row falls to the next
    /// window. GROUP BY merges repeated entries for one loja, referencia, form and type into a
    /// single row carrying the latest datahora, and ORDER BY uses that MAX. An empty id_lojas gives
    /// IN () and the statement fails.
    /// </summary>
    public Task<List<LogTransacaoDTO>> BuscarPor(List<int> id_lojas, DateTime dataHora, DateTime dataHoraLimite)
    {
        try
        {
            List<LogTransacaoDTO> logTransacoes = [];

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                using (var command = new NpgsqlCommand($@"
                    SELECT
                        a.id_loja,
                        a.referencia,
                        a.id_referencia,
                        a.id_formulario,
                        b.descricao AS formulario,
                        a.id_tipotransacao,
                        c.descricao AS tipotransacao,
                        MAX(a.datahora) AS datahora
                    FROM logtransacao a
                    LEFT JOIN formulario b ON b.id = a.id_formulario
                    LEFT JOIN tipotransacao c ON c.id = a.id_tipotransacao
                    WHERE id_loja IN ({string.Join(",", id_lojas)})
                        AND a.id_formulario IN (32, 178, 180, 144)
                        AND datahora > '{dataHora:yyyy-MM-dd HH:mm:ss}'
                        AND datahora <= '{dataHoraLimite:yyyy-MM-dd HH:mm:ss}'
                    GROUP BY a.id_loja, a.referencia, a.id_referencia, a.id_formulario, b.descricao, a.id_tipotransacao, c.descricao, a.id_tipotransacao
                    ORDER BY datahora", connection))
                {
                    using var reader = command.ExecuteReader(CommandBehavior.Default);

                    while (reader.Read())
                    {
                        // Id is not selected, so it is set to 0, and a NULL id_referencia becomes
                        // 0. A formulario or tipotransacao row missing from the LEFT JOINs leaves
                        // a NULL that GetString rejects.
                        logTransacoes.Add(new LogTransacaoDTO
                        {
                            Id = 0,
                            Id_Loja = reader.GetInt32(0),
                            Referencia = reader.GetInt64(1),
                            Id_Referencia = reader.IsDBNull(2) ? 0 : reader.GetInt64(2),
                            Id_Formulario = reader.GetInt32(3),
                            Formulario = reader.GetString(4),
                            Id_TipoTransacao = reader.GetInt32(5),
                            TipoTransacao = reader.GetString(6),
                            DataHora = reader.GetDateTime(7),
                        });
                    }
                }

                return Task.FromResult(logTransacoes);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Covers whole days across all lojas. The bounds use only the date parts, running from
    /// 00:00:00 of dataInicial to 23:59:59 of dataFinal. Grouping by every selected column
    /// collapses identical rows. CONCAT skips a NULL observacao, which leaves the description
    /// followed by a single space.
    /// </summary>
    public Task<List<LogTransacaoOutputDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            List<LogTransacaoOutputDTO> logTransacoes = [];

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                using (var command = new NpgsqlCommand($@"
                    SELECT
                        a.datahora,
                        u.nome,
                        a.id_loja,
                        b.descricao AS formulario,
                        CONCAT(c.descricao, ' ', a.observacao) AS tipotransacao,
                        a.referencia
                    FROM logtransacao a
                    LEFT JOIN formulario b ON b.id = a.id_formulario
                    LEFT JOIN tipotransacao c ON c.id = a.id_tipotransacao
                    LEFT JOIN usuario u ON u.id = a.id_usuario
                    WHERE a.id_formulario IN (32, 178, 180, 144)
                        AND datahora BETWEEN '{dataInicial:yyyy-MM-dd} 00:00:00' AND '{dataFinal:yyyy-MM-dd} 23:59:59'
                    GROUP BY a.datahora, u.nome, a.id_loja, a.referencia, b.descricao, c.descricao, a.observacao
                    ORDER BY a.datahora", connection))
                {
                    using var reader = command.ExecuteReader(CommandBehavior.Default);

                    while (reader.Read())
                    {
                        // Nome comes through a LEFT JOIN on usuario, so an entry with no matching
                        // user yields NULL here and GetString throws.
                        logTransacoes.Add(new LogTransacaoOutputDTO
                        {
                            DataHora = reader.GetDateTime(0),
                            Nome = reader.GetString(1),
                            Id_Loja = reader.GetInt32(2),
                            Formulario = reader.GetString(3),
                            TipoTransacao = reader.GetString(4),
                            Referencia = reader.GetInt64(5),
                        });
                    }
                }

                return Task.FromResult(logTransacoes);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
}

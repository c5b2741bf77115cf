/*
 * Reads one store's advance-payment rows whose payment date falls in a date range and whose
 * situation id equals 1, adds the supplier's name through a join, and returns them as DTOs ordered
 * by payment date. The query runs synchronously on a connection that is opened and closed inside
 * the call. The finished list is wrapped in a completed task.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;
using NpgsqlTypes;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    public class PagarAdiantamentoRepository : RepositoryBase, IPagarAdiantamentoRepository
    {
        public Task<List<DemonstrativoFinanceiroPagarAdiantamentoOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var arrayReturn = new List<DemonstrativoFinanceiroPagarAdiantamentoOutputDTO>();
                var connectionString = AppConnection.ConnectionString;

                using (var conn = new NpgsqlConnection(connectionString))
                {
                    conn.Open();

                    using (var cmd = new NpgsqlCommand("SELECT a.id, a.id_loja, " +
                        "a.id_fornecedor, f.razaosocial, a.numerodocumento, a.datapagamento, " +
                        "a.valor, a.observacao " +
                        "FROM pagaradiantamento a " +
                        "LEFT JOIN fornecedor f ON f.id = a.id_fornecedor " +
                        "WHERE a.id_loja = @id_loja " +
                        "AND a.datapagamento BETWEEN @dataInicial AND @dataFinal " +
                        "AND a.id_situacaopagaradiantamento = 1 " +
                        "ORDER BY a.datapagamento", conn))
                    {
                        cmd.Parameters.AddWithValue("id_loja", id_loja);
                        // Both bounds lose their time part and are sent as SQL dates. BETWEEN
                        // includes both ends, so equal start and end dates return exactly that
                        // day's rows.
                        cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (var result = cmd.ExecuteReader())
                        {
                            while (result.Read())
                            {
                                arrayReturn.Add(new DemonstrativoFinanceiroPagarAdiantamentoOutputDTO
                                {
                                    Id = result.GetInt32(0),
                                    Id_Loja = result.GetInt32(1),
                                    Id_Fornecedor = result.IsDBNull(2) ? 0 : result.GetInt32(2),
                                    RazaoSocial = result.IsDBNull(3) ? "NAO INFORMADO" : result.GetString(3),
                                    NumeroDocumento = result.GetInt32(4),
                                    DataPagamento = result.GetDateTime(5),
                                    Valor = result.GetDecimal(6),
                                    Observacao = result.GetString(7)
                                });
                            }
                        }
                    }

                    // An empty list means no advance matched; it is not an error.
                    return Task.FromResult(arrayReturn);
                }
            }
            catch (Exception ex)
            {
                // Any failure, connection errors included, reaches the caller as a plain Exception
                // carrying only the original message. The original exception type and stack trace
                // are not attached.
                throw new Exception(ex.Message);
            }
        }
    }
}

/*
 * Reads, for one date, the last reconciled balance of each active bank account from PostgreSQL and
 * returns them as DTO rows. BuscarPor opens its own connection from
 * AppConnection.ConnectionString, runs one parameterised query and maps each row by column
 * position, so the SELECT list and the DTO mapping must change together. The work runs
 * synchronously, and the returned Task is already completed when handed back.
 */
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System.Data;

namespace Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// Reads the reconciled balance of each store bank account (contacorrente) from the bank
    /// reconciliation (conciliacaobancaria).
    /// </summary>
    public class ConciliacaoBancariaRepository : RepositoryBase, IConciliacaoBancariaRepository
    {
        /// <summary>
        /// One row per active account: the balance of its latest reconciliation on or before data.
        /// Accounts never reconciled up to that date are left out. Ordered by store, bank and
        /// account.
        /// </summary>
        public Task<List<ConciliacaoBancariaDTO>> BuscarPor(DateTime data)
        {
            try
            {
                var lista = new List<ConciliacaoBancariaDTO>();

                using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    connection.Open();

                    // DISTINCT ON (c.id) keeps the first row per account in the inner ORDER BY,
                    // which puts the newest reconciliation first; the outer query then re-sorts
                    // for display. Example: reconciliations on the 3rd and the 10th, with data on
                    // the 8th, keep the 3rd's balance.
                    using (var command = new NpgsqlCommand(@"SELECT id_loja, banco, agencia, conta, saldo FROM (
                        SELECT DISTINCT ON (c.id) c.id_loja, b.descricao AS banco, c.agencia, c.conta, s.saldo
                        FROM public.contacorrente c
                        INNER JOIN public.banco b ON b.id = c.id_banco
                        INNER JOIN public.conciliacaobancaria s ON s.id_contacorrente = c.id AND s.data <= @data
                        WHERE c.id_situacaocadastro = 1
                        ORDER BY c.id, s.data DESC) AS saldo
                        ORDER BY id_loja, banco, conta", connection))
                    {
                        // Only the date part is sent, typed as Date, so a time of day in data
                        // still includes reconciliations made on that same day.
                        command.Parameters.AddWithValue("data", NpgsqlTypes.NpgsqlDbType.Date, data.Date);

                        using (var reader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                // Columns are read by ordinal; a NULL in any of them makes its Get
                                // call throw, which lands in the catch below.
                                lista.Add(new ConciliacaoBancariaDTO
                                {
                                    Id_Loja = reader.GetInt32(0),
                                    Banco = reader.GetString(1),
                                    Agencia = reader.GetString(2),
                                    Conta = reader.GetString(3),
                                    Saldo = reader.GetDecimal(4)
                                });
                            }
                        }
                    }
                }

                return Task.FromResult(lista);
            }
            catch (Exception exception)
            {
                // Only the message is carried over, so callers get a plain Exception without the
                // original type or stack trace.
                throw new Exception(exception.Message);
            }
        }
    }
}

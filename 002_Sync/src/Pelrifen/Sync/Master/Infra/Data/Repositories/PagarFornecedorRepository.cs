/*
 * Runs read-only reporting queries over supplier installments in PostgreSQL and maps each result
 * row into a DTO. Three methods net each installment the same way: installment value plus
 * surcharge, minus the sums of the linked abatimento, adiantamento, cheque, contrato, devolucao
 * and verba rows. Each of those sums defaults to 0 through COALESCE. Two other methods average the
 * days between an entry's emission date and its installment due dates, either per store or per
 * supplier. Every method opens its own connection from AppConnection, reads synchronously, and
 * returns the list inside a completed task.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.DTOs.Analytics;
using Pelrifen.Sync.Master.Enums;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;
using NpgsqlTypes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// Declares no fields, so the methods share no state and may be called in any order. Each call
    /// creates, opens and disposes its own connection.
    /// </summary>
    public class PagarFornecedorRepository : RepositoryBase, IPagarFornecedorRepository
    {
        /// <summary>
        /// Returns one row per installment of entries whose entry type code is 'D', with gross
        /// value, total deductions, surcharge and net value. tipoData decides which date both
        /// filters and orders the rows.
        /// </summary>
        public Task<List<DemonstrativoGerencialPagamentoFornecedorOutputDTO>> BuscarGerencialPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var arrayReturn = new List<DemonstrativoGerencialPagamentoFornecedorOutputDTO>();
                var connectionString = AppConnection.ConnectionString;

                using (var conn = new NpgsqlConnection(connectionString))
                {
                    conn.Open();

                    // tipoData "E" filters and orders by the entry header's dataemissao. Any other
                    // value, null included, uses the installment's datavencimento aliased as
                    // dataemissao, so column 7 reads the same in both branches. The outer GROUP BY
                    // includes the installment id, so each group holds one inner row and the SUMs
                    // just add that row's columns. Example: valorparcela 1000, acrescimo 20,
                    // abatimento 50, adiantamento 100 and the other deductions 0 give
                    // valorabatimento 150 and valorliquido 870.
                    using (var cmd = new NpgsqlCommand(
                        tipoData == "E"
                        ? @"SELECT id, id_loja, id_fornecedor, razaosocial, id_tipoentrada, descricao, numerodocumento, dataemissao, valorparcela, SUM(valorabatimento + valoradiantamento + valorcheque + valorcontrato + valordevolucao + valorverba) AS valorabatimento, valoracrescimo, SUM(valorparcela + valoracrescimo - valorabatimento - valoradiantamento - valorcheque - valorcontrato - valordevolucao - valorverba) AS valorliquido, observacao FROM(SELECT p.id, f.id_loja, f.id_fornecedor, r.razaosocial, f.id_tipoentrada, t.descricao, CONCAT(f.numerodocumento, '-', p.numeroparcela) AS numerodocumento, f.dataemissao, p.valor AS valorparcela, p.valoracrescimo, p.observacao, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaabatimento a where a.id_pagarfornecedorparcela = p.id) AS valorabatimento, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaadiantamento a where a.id_pagarfornecedorparcela = p.id) AS valoradiantamento, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacheque a where a.id_pagarfornecedorparcela = p.id) AS valorcheque, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacontrato a where a.id_pagarfornecedorparcela = p.id) AS valorcontrato, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparceladevolucao d where d.id_pagarfornecedorparcela = p.id) AS valordevolucao, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaverba a where a.id_pagarfornecedorparcela = p.id) AS valorverba
                        FROM pagarfornecedorparcela p 
                        LEFT JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor 
                        LEFT JOIN fornecedor r ON r.id = f.id_fornecedor 
                        LEFT JOIN tipoentrada t ON t.id = f.id_tipoentrada
                        WHERE f.id_loja = @id_loja 
                        AND f.dataemissao BETWEEN @dataInicial AND @dataFinal 
                        AND t.tipo = 'D'::bpchar 
                        ) AS pagarfornecedor 
                        GROUP BY id, id_loja, dataemissao, id_fornecedor, razaosocial, id_tipoentrada, descricao, numerodocumento, valorparcela, valoracrescimo, observacao ORDER BY id_loja, dataemissao"
                        :
                        @"SELECT id, id_loja, id_fornecedor, razaosocial, id_tipoentrada, descricao, numerodocumento, datavencimento AS dataemissao, valorparcela, SUM(valorabatimento + valoradiantamento + valorcheque + valorcontrato + valordevolucao + valorverba) AS valorabatimento, valoracrescimo, SUM(valorparcela + valoracrescimo - valorabatimento - valoradiantamento - valorcheque - valorcontrato - valordevolucao - valorverba) AS valorliquido, observacao FROM(SELECT p.id, f.id_loja, f.id_fornecedor, r.razaosocial, f.id_tipoentrada, t.descricao, CONCAT(f.numerodocumento, '-', p.numeroparcela) AS numerodocumento, p.datavencimento, p.valor AS valorparcela, p.valoracrescimo, p.observacao, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaabatimento a where a.id_pagarfornecedorparcela = p.id) AS valorabatimento, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaadiantamento a where a.id_pagarfornecedorparcela = p.id) AS valoradiantamento, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacheque a where a.id_pagarfornecedorparcela = p.id) AS valorcheque, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacontrato a where a.id_pagarfornecedorparcela = p.id) AS valorcontrato, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparceladevolucao d where d.id_pagarfornecedorparcela = p.id) AS valordevolucao, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaverba a where a.id_pagarfornecedorparcela = p.id) AS valorverba
                        FROM pagarfornecedorparcela p 
                        LEFT JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor 
                        LEFT JOIN fornecedor r ON r.id = f.id_fornecedor 
                        LEFT JOIN tipoentrada t ON t.id = f.id_tipoentrada
                        WHERE f.id_loja = @id_loja
                        AND p.datavencimento BETWEEN @dataInicial AND @dataFinal
                        AND t.tipo = 'D'::bpchar
                        ) AS pagarfornecedor
                        GROUP BY id, id_loja, datavencimento, id_fornecedor, razaosocial, id_tipoentrada, descricao, numerodocumento, valorparcela, valoracrescimo, observacao ORDER BY id_loja, datavencimento", conn))
                    {
                        // Both query texts use the same three parameter names, so one binding
                        // block serves either branch.
                        cmd.Parameters.AddWithValue("id_loja", id_loja);
                        // The time part of each bound is dropped and the range is inclusive at
                        // both ends.
                        cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (var result = cmd.ExecuteReader())
                        {
                            while (result.Read())
                            {
                                // The field order here must follow the SELECT list. Because the
                                // WHERE tests f.id_loja and t.tipo, installments with no header or
                                // entry type are excluded despite the LEFT JOINs. Only the
                                // supplier join can still yield nulls, which map to 0 and NAO
                                // INFORMADO. NumeroDocumento is text made of the header number, a
                                // hyphen and the installment number, for example 1234-2.
                                arrayReturn.Add(new DemonstrativoGerencialPagamentoFornecedorOutputDTO
                                {
                                    Id = result.GetInt32(0),
                                    Id_Loja = result.GetInt32(1),
                                    Id_Fornecedor = result.IsDBNull(2) ? 0 : result.GetInt32(2),
                                    RazaoSocial = result.IsDBNull(3) ? "NAO INFORMADO" : result.GetString(3),
                                    Id_TipoEntrada = result.GetInt32(4),
                                    Descricao = result.GetString(5),
                                    NumeroDocumento = result.GetString(6),
                                    DataEmissao = result.GetDateTime(7),
                                    ValorParcela = result.GetDecimal(8),
                                    ValorAbatimento = result.GetDecimal(9),
                                    ValorAcrescimo = result.GetDecimal(10),
                                    ValorLiquido = result.GetDecimal(11),
                                    Observacao = result.GetString(12)
                                });
                            }
                        }
                    }

                    // The list is fully read before being wrapped. An empty list means no matching
                    // installments.
                    return Task.FromResult(arrayReturn);
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception with the original message. The original
                // exception is not attached as an inner exception, so its type cannot be tested.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same netting as BuscarGerencialPor, but with no filter on the entry type code, so
        /// installments of every entry type are returned. tipoData chooses between due date and
        /// payment date.
        /// </summary>
        public Task<List<DemonstrativoFinanceiroPagamentoFornecedorOutputDTO>> BuscarFinanceiroPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var arrayReturn = new List<DemonstrativoFinanceiroPagamentoFornecedorOutputDTO>();
                var connectionString = AppConnection.ConnectionString;

                using (var conn = new NpgsqlConnection(connectionString))
                {
                    conn.Open();

                    // tipoData "V" filters and orders by datavencimento. Any other value filters
                    // by datapagamento, keeps only installments whose situation id is 1, and
                    // returns datapagamento under the name datavencimento. In that case the DTO's
                    // DataVencimento holds the payment date. The inner GROUP BY includes p.id, so
                    // it still yields one row per installment, and the outer grouping adds each
                    // row's own columns as in BuscarGerencialPor.
                    using (var cmd = new NpgsqlCommand(
                        tipoData == "V"
                        ? @"SELECT id, id_loja, id_fornecedor, razaosocial, id_tipoentrada, descricao, numerodocumento, datavencimento, valorparcela, SUM(valorabatimento + valoradiantamento + valorcheque + valorcontrato + valordevolucao + valorverba) AS valorabatimento, valoracrescimo, SUM(valorparcela + valoracrescimo - valorabatimento - valoradiantamento - valorcheque - valorcontrato - valordevolucao - valorverba) AS valorliquido, observacao FROM(SELECT p.id, f.id_loja, f.id_fornecedor, r.razaosocial, f.id_tipoentrada, t.descricao, CONCAT(f.numerodocumento, '-', p.numeroparcela) AS numerodocumento, p.datavencimento, p.valor AS valorparcela, p.valoracrescimo, p.observacao, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaabatimento a where a.id_pagarfornecedorparcela = p.id) AS valorabatimento, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaadiantamento a where a.id_pagarfornecedorparcela = p.id) AS valoradiantamento, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacheque a where a.id_pagarfornecedorparcela = p.id) AS valorcheque, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacontrato a where a.id_pagarfornecedorparcela = p.id) AS valorcontrato, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparceladevolucao d where d.id_pagarfornecedorparcela = p.id) AS valordevolucao, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaverba a where a.id_pagarfornecedorparcela = p.id) AS valorverba
                        FROM pagarfornecedorparcela p 
                        LEFT JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor 
                        LEFT JOIN fornecedor r ON r.id = f.id_fornecedor 
                        LEFT JOIN tipoentrada t ON t.id = f.id_tipoentrada
                        WHERE f.id_loja = @id_loja
                        AND p.datavencimento BETWEEN @dataInicial AND @dataFinal 
                        GROUP BY p.id, f.id_loja, p.datavencimento, f.id_fornecedor, r.razaosocial, f.id_tipoentrada, t.descricao, f.numerodocumento, p.numeroparcela, p.valoracrescimo
                        ) AS pagarfornecedor 
                        GROUP BY id, id_loja, datavencimento, id_fornecedor, razaosocial, id_tipoentrada, descricao, numerodocumento, valorparcela, valoracrescimo, observacao ORDER BY id_loja, datavencimento"
                        :
                        @"SELECT id, id_loja, id_fornecedor, razaosocial, id_tipoentrada, descricao, numerodocumento, datavencimento, valorparcela, SUM(valorabatimento + valoradiantamento + valorcheque + valorcontrato + valordevolucao + valorverba) AS valorabatimento, valoracrescimo, SUM(valorparcela + valoracrescimo - valorabatimento - valoradiantamento - valorcheque - valorcontrato - valordevolucao - valorverba) AS valorliquido, observacao FROM(SELECT p.id, f.id_loja, f.id_fornecedor, r.razaosocial, f.id_tipoentrada, t.descricao, CONCAT(f.numerodocumento, '-', p.numeroparcela) AS numerodocumento, p.datapagamento AS datavencimento, p.valor AS valorparcela, p.valoracrescimo, p.observacao, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaabatimento a where a.id_pagarfornecedorparcela = p.id) AS valorabatimento, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaadiantamento a where a.id_pagarfornecedorparcela = p.id) AS valoradiantamento, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacheque a where a.id_pagarfornecedorparcela = p.id) AS valorcheque, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacontrato a where a.id_pagarfornecedorparcela = p.id) AS valorcontrato, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparceladevolucao d where d.id_pagarfornecedorparcela = p.id) AS valordevolucao, 
                        (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaverba a where a.id_pagarfornecedorparcela = p.id) AS valorverba
                        FROM pagarfornecedorparcela p 
                        LEFT JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor 
                        LEFT JOIN fornecedor r ON r.id = f.id_fornecedor 
                        LEFT JOIN tipoentrada t ON t.id = f.id_tipoentrada
                        WHERE f.id_loja = @id_loja
                        AND p.datapagamento BETWEEN @dataInicial AND @dataFinal 
                        AND p.id_situacaopagarfornecedorparcela = 1
                        GROUP BY p.id, f.id_loja, p.datapagamento, f.id_fornecedor, r.razaosocial, f.id_tipoentrada, t.descricao, f.numerodocumento, p.numeroparcela, p.valoracrescimo
                        ) AS pagarfornecedor 
                        GROUP BY id, id_loja, datavencimento, id_fornecedor, razaosocial, id_tipoentrada, descricao, numerodocumento, valorparcela, valoracrescimo, observacao ORDER BY id_loja, datavencimento", conn))
                    {
                        // All three parameters are bound whichever branch was chosen, since both
                        // texts reference them.
                        cmd.Parameters.AddWithValue("id_loja", id_loja);
                        cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (var result = cmd.ExecuteReader())
                        {
                            while (result.Read())
                            {
                                // Column 7 is the due date or the payment date depending on
                                // tipoData, as chosen above.
                                arrayReturn.Add(new DemonstrativoFinanceiroPagamentoFornecedorOutputDTO
                                {
                                    Id = result.GetInt32(0),
                                    Id_Loja = result.GetInt32(1),
                                    Id_Fornecedor = result.IsDBNull(2) ? 0 : result.GetInt32(2),
                                    RazaoSocial = result.IsDBNull(3) ? "NAO INFORMADO" : result.GetString(3),
                                    Id_TipoEntrada = result.GetInt32(4),
                                    Descricao = result.GetString(5),
                                    NumeroDocumento = result.GetString(6),
                                    DataVencimento = result.GetDateTime(7),
                                    ValorParcela = result.GetDecimal(8),
                                    ValorAbatimento = result.GetDecimal(9),
                                    ValorAcrescimo = result.GetDecimal(10),
                                    ValorLiquido = result.GetDecimal(11),
                                    Observacao = result.GetString(12)
                                });
                            }
                        }
                    }

                    return Task.FromResult(arrayReturn);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Nets installments per store and due date for one entry type code, counting only entry
        /// types flagged contabilizapelrifen.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, string tipo, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var arrayReturn = new List<MovimentoFinanceiroOutputDTO>();
                var connectionString = AppConnection.ConnectionString;

                using (var conn = new NpgsqlConnection(connectionString))
                {
                    conn.Open();

                    // The inner query groups by store, due date and installment id, so it computes
                    // one net amount per installment with its six deduction sums. The outer query
                    // then adds those amounts per store and due date, and id is the constant 0
                    // because each row is a total. Only entry types with contabilizapelrifen true
                    // count. Example: two installments due the same day netting 870 and 130 yield
                    // one row with valorliquido 1000.
                    using (var cmd = new NpgsqlCommand(
                        @"SELECT 0 AS id, id_loja, datavencimento, SUM(valorparcela + valoracrescimo - valorabatimento - valoradiantamento - valorcheque - valorcontrato - valordevolucao - valorverba) AS valorliquido FROM(SELECT p.id, f.id_loja, p.datavencimento, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaabatimento a where a.id_pagarfornecedorparcela = p.id) AS valorabatimento, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaadiantamento a where a.id_pagarfornecedorparcela = p.id) AS valoradiantamento, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacheque a where a.id_pagarfornecedorparcela = p.id) AS valorcheque, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacontrato a where a.id_pagarfornecedorparcela = p.id) AS valorcontrato, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparceladevolucao d where d.id_pagarfornecedorparcela = p.id) AS valordevolucao, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaverba a where a.id_pagarfornecedorparcela = p.id) AS valorverba, COALESCE(SUM(p.valoracrescimo), 0::numeric) AS valoracrescimo, COALESCE(SUM(p.valor), 0::numeric) AS valorparcela    FROM pagarfornecedorparcela p LEFT JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor LEFT JOIN tipoentrada t ON t.id = f.id_tipoentrada WHERE f.id_loja = @id_loja AND p.datavencimento BETWEEN @dataInicial AND @dataFinal AND t.tipo = @tipo::bpchar AND t.contabilizapelrifen = true GROUP BY f.id_loja, p.datavencimento, p.id) AS pagarfornecedor GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento", conn))
                    {
                        cmd.Parameters.AddWithValue("id_loja", id_loja);
                        cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);
                        // tipo is bound as text and cast to bpchar in the SQL. A null tipo becomes
                        // DBNull, and comparing t.tipo with NULL matches no row, so the list is
                        // then empty.
                        cmd.Parameters.AddWithValue("tipo", NpgsqlDbType.Text, (object)tipo ?? DBNull.Value);

                        using (var result = cmd.ExecuteReader())
                        {
                            while (result.Read())
                            {
                                // Tipo comes from the argument, not from the row. "E" maps to
                                // ETipoFinanceiro.Normal, and any other code, null included, maps
                                // to ETipoFinanceiro.Migracao.
                                arrayReturn.Add(new MovimentoFinanceiroOutputDTO
                                {
                                    Id = result.GetInt32(0),
                                    Id_Loja = result.GetInt32(1),
                                    Tipo = tipo == "E" ? ETipoFinanceiro.Normal : ETipoFinanceiro.Migracao,
                                    DataVencimento = result.GetDateTime(2),
                                    ValorLiquido = result.GetDecimal(3)
                                });
                            }
                        }
                    }

                    return Task.FromResult(arrayReturn);
                }
            }
            catch (Exception ex)
            {
                // As elsewhere in this class, only the message of the failure is passed on.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Averages, for one store, the days from each entry's emission date to each of its
        /// installment due dates. It covers installments due in the range whose entry type code is
        /// 'E'.
        /// </summary>
        public Task<List<PrazoMedioPagamentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var arrayReturn = new List<PrazoMedioPagamentoOutputDTO>();
                var connectionString = AppConnection.ConnectionString;

                using (var conn = new NpgsqlConnection(connectionString))
                {
                    conn.Open();

                    // Subtracting two PostgreSQL dates gives whole days, and the average is
                    // rounded to 0 decimals. Example: installments 30 and 45 days after emission
                    // average 37.5, which rounds to 38. Each installment counts once, so entries
                    // with more installments weigh more. With one store filtered and grouping by
                    // f.id_loja, the list has at most one row, and none when nothing matches.
                    using (var cmd = new NpgsqlCommand(
                        @"SELECT 0 AS id, f.id_loja, ROUND(AVG(p.datavencimento - f.dataemissao), 0) AS prazomedio FROM pagarfornecedorparcela p LEFT JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor LEFT JOIN tipoentrada t ON t.id = f.id_tipoentrada WHERE f.id_loja = @id_loja AND p.datavencimento BETWEEN @dataInicial AND @dataFinal AND t.tipo = 'E'::bpchar GROUP BY f.id_loja", conn))
                    {
                        cmd.Parameters.AddWithValue("id_loja", id_loja);
                        cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (var result = cmd.ExecuteReader())
                        {
                            while (result.Read())
                            {
                                arrayReturn.Add(new PrazoMedioPagamentoOutputDTO
                                {
                                    Id = result.GetInt32(0),
                                    Id_Loja = result.GetInt32(1),
                                    PrazoMedio = result.GetInt32(2)
                                });
                            }
                        }
                    }

                    return Task.FromResult(arrayReturn);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Computes the same rounded day average per supplier across several stores. It selects by
        /// the entry's dataemissao rather than the installment's due date, so the two averages can
        /// differ for the same period.
        /// </summary>
        public Task<Collection<PrazoMedioPagamentoFornecedorDTO>> BuscarPrazoMedioPagamentoFornecedoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var arrayReturn = new Collection<PrazoMedioPagamentoFornecedorDTO>();
                var connectionString = AppConnection.ConnectionString;

                using (var conn = new NpgsqlConnection(connectionString))
                {
                    conn.Open();

                    // The INNER JOINs drop installments lacking a header, entry type or supplier,
                    // so every row has a supplier id. Rows from all listed stores merge into one
                    // row per supplier id and name. The query has no ORDER BY, so row order is not
                    // fixed.
                    using (var cmd = new NpgsqlCommand(
                        @"SELECT f.id_fornecedor, r.razaosocial, ROUND(AVG(p.datavencimento - f.dataemissao), 0) AS prazomedio FROM pagarfornecedorparcela p INNER JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor INNER JOIN tipoentrada t ON t.id = f.id_tipoentrada INNER JOIN fornecedor r ON r.id = f.id_fornecedor WHERE f.id_loja = ANY(@lojasId) AND f.dataemissao BETWEEN @dataInicial AND @dataFinal AND t.tipo = 'E'::bpchar GROUP BY f.id_fornecedor, r.razaosocial", conn))
                    {
                        // Npgsql sends the List<int> as an integer array, which the SQL matches
                        // with ANY. An empty list matches no store and gives an empty collection.
                        cmd.Parameters.AddWithValue("lojasId", lojasId);
                        cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (var result = cmd.ExecuteReader())
                        {
                            while (result.Read())
                            {
                                arrayReturn.Add(new PrazoMedioPagamentoFornecedorDTO
                                {
                                    FornecedorId = result.GetInt32(0),
                                    RazaoSocial = result.GetString(1),
                                    PrazoMedio = result.GetInt32(2)
                                });
                            }
                        }
                    }

                    // This method returns a Collection rather than a List, unlike the others here.
                    return Task.FromResult(arrayReturn);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}

/*
 * Reads supplier payable installments from PostgreSQL and turns them into report rows: management
 * and financial statements per installment, a cash-out flow, daily net totals, and average payment
 * terms per store or per supplier. Every public method runs the same sequence. It opens a new
 * connection from AppConnection.ConnectionString, picks or builds a SQL string from its arguments,
 * reads the result synchronously into a list or collection, and returns it already completed
 * through Task.FromResult. No state is kept between calls, so the methods can be called in any
 * order. An installment's net value is its amount plus surcharge, minus the sums of its linked
 * abatimento, cheque, contrato, devolucao and verba rows, and in some queries also its
 * adiantamento rows. Each of those subqueries yields 0 when no rows exist. Any failure is rethrown
 * as a plain Exception that carries only the original message.
 */
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using Sync.Master.Enums;
using System.Collections.ObjectModel;
using Pelrifen.Domain.Enums;
using Sync.Master.Infra.Data.Interfaces;
using Sync.Master.Infra.Data.Configurations;

namespace Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// The members shown declare no fields and read the connection string only from the static
    /// AppConnection, so one instance can serve any number of calls.
    /// </summary>
    public class PagarFornecedorRepository : RepositoryBase, IPagarFornecedorRepository
    {
        /// <summary>
        /// Builds the management view for one store. It covers installments whose entry type has
        /// tipo 'D' and splits each installment by the cost-center percentage that assigns it to
        /// that store. When tipoData is "E", the query filters on and returns the emission date;
        /// any other value uses the installment due date. Both range ends are inclusive through
        /// BETWEEN, and the yyyy-MM-dd format drops the time of day.
        /// </summary>
        public Task<List<DemonstrativoGerencialPagamentoFornecedorOutputDTO>> BuscarGerencialPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<DemonstrativoGerencialPagamentoFornecedorOutputDTO> demonstrativos = new List<DemonstrativoGerencialPagamentoFornecedorOutputDTO>();
                // Each call opens its own connection. The using block closes it when the method
                // returns or when the query or reader throws.
                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    // The connection opens synchronously, so the caller's thread blocks until the
                    // database answers, even though the method returns a Task.
                    conn.Open();

                    // The store comes from the first cost-center table that has a row (other
                    // expenses, expense note, entry note) and falls back to the payable's own
                    // store. An installment whose cost-center rows name several stores therefore
                    // yields one row per store, and only the row matching id_loja is kept. The
                    // rateio column falls back to 100 when no cost-center row gives a percentage,
                    // so the whole installment is assigned to the store.
                    string sql = tipoData == "E" ?
                    $"SELECT p.id, COALESCE(c.id_loja, d.id_loja, e.id_loja, f.id_loja) AS id_loja, f.id_fornecedor, r.razaosocial, f.id_tipoentrada, t.descricao, CONCAT(f.numerodocumento, '-', p.numeroparcela) AS numerodocumento, f.dataemissao, COALESCE(c.percentual, e.percentual, d.percentual, 100) AS rateio, SUM(p.valor) AS valorparcela, SUM(p.valoracrescimo) AS valoracrescimo, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaabatimento a WHERE a.id_pagarfornecedorparcela = p.id) AS valorabatimento, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacheque a WHERE a.id_pagarfornecedorparcela = p.id) AS valorcheque, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacontrato a WHERE a.id_pagarfornecedorparcela = p.id) AS valorcontrato, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparceladevolucao d WHERE d.id_pagarfornecedorparcela = p.id) AS valordevolucao, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaverba a WHERE a.id_pagarfornecedorparcela = p.id) AS valorverba, p.observacao FROM pagarfornecedorparcela p LEFT JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor LEFT JOIN notaentradacentrocusto e ON e.id_notaentrada = f.id_notaentrada\nLEFT JOIN notadespesacentrocusto d ON d.id_notadespesa = f.id_notadespesa\nLEFT JOIN pagaroutrasdespesascentrocusto c ON c.id_pagaroutrasdespesas = f.id_pagaroutrasdespesas LEFT JOIN fornecedor r ON r.id = f.id_fornecedor LEFT JOIN tipoentrada t ON t.id = f.id_tipoentrada WHERE COALESCE(c.id_loja, d.id_loja, e.id_loja, f.id_loja) = {id_loja} AND t.tipo = 'D'::bpchar AND f.dataemissao BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' GROUP BY p.id, COALESCE(c.id_loja, d.id_loja, e.id_loja, f.id_loja), f.id_fornecedor, r.razaosocial, f.id_tipoentrada, t.descricao, CONCAT(f.numerodocumento, '-', p.numeroparcela), f.dataemissao, COALESCE(c.percentual, e.percentual, d.percentual, 100), p.observacao"
                    : $"SELECT p.id, COALESCE(c.id_loja, d.id_loja, e.id_loja, f.id_loja) AS id_loja, f.id_fornecedor, r.razaosocial, f.id_tipoentrada, t.descricao, CONCAT(f.numerodocumento, '-', p.numeroparcela) AS numerodocumento, p.datavencimento, COALESCE(c.percentual, e.percentual, d.percentual, 100) AS rateio, SUM(p.valor) AS valorparcela, SUM(p.valoracrescimo) AS valoracrescimo, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaabatimento a WHERE a.id_pagarfornecedorparcela = p.id) AS valorabatimento, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacheque a WHERE a.id_pagarfornecedorparcela = p.id) AS valorcheque, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacontrato a WHERE a.id_pagarfornecedorparcela = p.id) AS valorcontrato, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparceladevolucao d WHERE d.id_pagarfornecedorparcela = p.id) AS valordevolucao, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaverba a WHERE a.id_pagarfornecedorparcela = p.id) AS valorverba, p.observacao FROM pagarfornecedorparcela p LEFT JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor LEFT JOIN notaentradacentrocusto e ON e.id_notaentrada = f.id_notaentrada LEFT JOIN notadespesacentrocusto d ON d.id_notadespesa = f.id_notadespesa LEFT JOIN pagaroutrasdespesascentrocusto c ON c.id_pagaroutrasdespesas = f.id_pagaroutrasdespesas LEFT JOIN fornecedor r ON r.id = f.id_fornecedor LEFT JOIN tipoentrada t ON t.id = f.id_tipoentrada WHERE COALESCE(c.id_loja, d.id_loja, e.id_loja, f.id_loja) = {id_loja} AND t.tipo = 'D'::bpchar AND p.datavencimento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' GROUP BY p.id, COALESCE(c.id_loja, d.id_loja, e.id_loja, f.id_loja), f.id_fornecedor, r.razaosocial, f.id_tipoentrada, t.descricao, CONCAT(f.numerodocumento, '-', p.numeroparcela), p.datavencimento, COALESCE(c.percentual, e.percentual, d.percentual, 100), p.observacao";

                    using (NpgsqlCommand comm = new NpgsqlCommand(sql, conn))
                    {
                        using (NpgsqlDataReader reader = comm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Column 8 is the percentage; columns 9 to 15 are amounts, each
                                // scaled by percentage/100 and rounded to cents. Example: 1000.00
                                // installment, 10.00 surcharge, 60.00 in deductions, rateio 25
                                // gives ValorParcela 250.00, ValorAcrescimo 2.50, ValorAbatimento
                                // 15.00, ValorLiquido 237.50. ValorLiquido is rounded once from
                                // the unrounded total, so it can differ by a cent from the rounded
                                // parts combined. Column 7 holds whichever date tipoData selected,
                                // but always goes into DataEmissao. A missing supplier becomes id
                                // 0 and "NAO INFORMADO", and a blank or whitespace observation
                                // becomes null.
                                demonstrativos.Add(new DemonstrativoGerencialPagamentoFornecedorOutputDTO
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Id_Fornecedor = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                                    RazaoSocial = reader.IsDBNull(3) ? "NAO INFORMADO" : reader.GetString(3),
                                    Id_TipoEntrada = reader.GetInt32(4),
                                    Descricao = reader.GetString(5),
                                    NumeroDocumento = reader.GetString(6),
                                    DataEmissao = reader.GetDateTime(7),
                                    ValorParcela = Math.Round(reader.GetDecimal(9) * reader.GetDecimal(8)/100, 2),
                                    ValorAcrescimo = Math.Round(reader.GetDecimal(10) * reader.GetDecimal(8) / 100, 2),
                                    ValorAbatimento = Math.Round((reader.GetDecimal(11) + reader.GetDecimal(12) + reader.GetDecimal(13) + reader.GetDecimal(14) + reader.GetDecimal(15)) * reader.GetDecimal(8) / 100, 2),
                                    ValorLiquido = Math.Round(((reader.GetDecimal(9) + reader.GetDecimal(10) - reader.GetDecimal(11) - reader.GetDecimal(12) - reader.GetDecimal(13) - reader.GetDecimal(14) - reader.GetDecimal(15)) * reader.GetDecimal(8) / 100), 2),
                                    Observacao = reader.IsDBNull(16) || string.IsNullOrEmpty(reader.GetString(16)) || string.IsNullOrWhiteSpace(reader.GetString(16)) ? null : reader.GetString(16)
                                });
                            }
                        }
                    }
                    // The list is fully filled before this point, so the returned Task is already
                    // complete. When no rows match, the result is an empty list, not null.
                    return Task.FromResult(demonstrativos);
                }

            }
            catch (Exception e)
            {
                // Callers receive a plain Exception holding only the original message. The
                // original exception's type and inner exception are not attached.
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Financial view for one store, filtered on the payable's own store with no cost-center
        /// split and no scaling. When tipoData is "V", installments are selected by due date
        /// whatever their situacao. Any other value selects only installments with
        /// id_situacaopagarfornecedorparcela = 1, by payment date, and also deducts their
        /// adiantamento rows.
        /// </summary>
        public Task<List<DemonstrativoFinanceiroPagamentoFornecedorOutputDTO>> BuscarFinanceiroPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<DemonstrativoFinanceiroPagamentoFornecedorOutputDTO> demonstrativos = new List<DemonstrativoFinanceiroPagamentoFornecedorOutputDTO>();
                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // The inner query yields one row per installment with its deduction subtotals.
                    // The outer query groups by the installment id and its descriptive columns,
                    // and its SUMs combine those subtotals into the total deduction and the net
                    // amount. Rows come back ordered by store and then by the chosen date.
                    string sql = tipoData == "V" ?
                    $"SELECT id, id_loja, id_fornecedor, razaosocial, id_tipoentrada, descricao, numerodocumento, datavencimento, valorparcela, SUM(valorabatimento + valorcheque + valorcontrato + valordevolucao + valorverba) AS valorabatimento, valoracrescimo, SUM(valorparcela + valoracrescimo - valorabatimento - valorcheque - valorcontrato - valordevolucao - valorverba) AS valorliquido, observacao FROM(SELECT p.id, f.id_loja, f.id_fornecedor, r.razaosocial, f.id_tipoentrada, t.descricao, CONCAT(f.numerodocumento, '-', p.numeroparcela) AS numerodocumento, p.datavencimento, p.valor AS valorparcela, p.valoracrescimo, p.observacao, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaabatimento a where a.id_pagarfornecedorparcela = p.id) AS valorabatimento, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacheque a where a.id_pagarfornecedorparcela = p.id) AS valorcheque, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacontrato a where a.id_pagarfornecedorparcela = p.id) AS valorcontrato, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparceladevolucao d where d.id_pagarfornecedorparcela = p.id) AS valordevolucao, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaverba a where a.id_pagarfornecedorparcela = p.id) AS valorverba FROM pagarfornecedorparcela p LEFT JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor LEFT JOIN fornecedor r ON r.id = f.id_fornecedor LEFT JOIN tipoentrada t ON t.id = f.id_tipoentrada WHERE f.id_loja = {id_loja} AND p.datavencimento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' GROUP BY p.id, f.id_loja, p.datavencimento, f.id_fornecedor, r.razaosocial, f.id_tipoentrada, t.descricao, f.numerodocumento, p.numeroparcela) AS pagarfornecedor GROUP BY id, id_loja, datavencimento, id_fornecedor, razaosocial, id_tipoentrada, descricao, numerodocumento, valorparcela, valoracrescimo, observacao ORDER BY id_loja, datavencimento"
                    : $"SELECT id, id_loja, id_fornecedor, razaosocial, id_tipoentrada, descricao, numerodocumento, datapagamento, valorparcela, SUM(valorabatimento + valoradiantamento + valorcheque + valorcontrato + valordevolucao + valorverba) AS valorabatimento, valoracrescimo, SUM(valorparcela + valoracrescimo - valorabatimento - valoradiantamento - valorcheque - valorcontrato - valordevolucao - valorverba) AS valorliquido, observacao FROM(SELECT p.id, f.id_loja, f.id_fornecedor, r.razaosocial, f.id_tipoentrada, t.descricao, CONCAT(f.numerodocumento, '-', p.numeroparcela) AS numerodocumento, p.datapagamento, p.valor AS valorparcela, p.valoracrescimo, p.observacao, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaabatimento a where a.id_pagarfornecedorparcela = p.id) AS valorabatimento, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaadiantamento a where a.id_pagarfornecedorparcela = p.id) AS valoradiantamento, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacheque a where a.id_pagarfornecedorparcela = p.id) AS valorcheque, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacontrato a where a.id_pagarfornecedorparcela = p.id) AS valorcontrato, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparceladevolucao d where d.id_pagarfornecedorparcela = p.id) AS valordevolucao, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaverba a where a.id_pagarfornecedorparcela = p.id) AS valorverba FROM pagarfornecedorparcela p LEFT JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor LEFT JOIN fornecedor r ON r.id = f.id_fornecedor LEFT JOIN tipoentrada t ON t.id = f.id_tipoentrada WHERE f.id_loja = {id_loja} AND p.datapagamento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND p.id_situacaopagarfornecedorparcela = 1 GROUP BY p.id, f.id_loja, p.datapagamento, f.id_fornecedor, r.razaosocial, f.id_tipoentrada, t.descricao, f.numerodocumento, p.numeroparcela) AS pagarfornecedor GROUP BY id, id_loja, datapagamento, id_fornecedor, razaosocial, id_tipoentrada, descricao, numerodocumento, valorparcela, valoracrescimo, observacao ORDER BY id_loja, datapagamento";

                    using (NpgsqlCommand comm = new NpgsqlCommand(sql, conn))
                    {
                        using (NpgsqlDataReader reader = comm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Column 7 holds the due date or the payment date, depending on
                                // tipoData, but always goes into DataVencimento. Amounts are
                                // returned as the database computed them, without rounding. Unlike
                                // the management view, an empty or whitespace-only observation is
                                // kept as it is.
                                demonstrativos.Add(new DemonstrativoFinanceiroPagamentoFornecedorOutputDTO
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Id_Fornecedor = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                                    RazaoSocial = reader.IsDBNull(3) ? "NAO INFORMADO" : reader.GetString(3),
                                    Id_TipoEntrada = reader.GetInt32(4),
                                    Descricao = reader.GetString(5),
                                    NumeroDocumento = reader.GetString(6),
                                    DataVencimento = reader.GetDateTime(7),
                                    ValorParcela = reader.GetDecimal(8),
                                    ValorAbatimento = reader.GetDecimal(9),
                                    ValorAcrescimo = reader.GetDecimal(10),
                                    ValorLiquido = reader.GetDecimal(11),
                                    Observacao = reader.IsDBNull(12) ? null : reader.GetString(12)
                                });
                            }
                        }
                    }
                    return Task.FromResult(demonstrativos);
                }

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Cash-out flow for several stores. ETipoData.VENCIMENTO lists installments with situacao
        /// 0 by due date; any other value lists those with situacao 1 by payment date. Both
        /// branches deduct adiantamento, and no entry-type filter is applied, so installments of
        /// every tipo come back.
        /// </summary>
        public Task<List<FluxoFinanceiroSaidaDTO>> BuscarPor(List<int> id_lojas, ETipoData tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<FluxoFinanceiroSaidaDTO> demonstrativos = new List<FluxoFinanceiroSaidaDTO>();
                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // id_lojas is written into the IN list as comma-separated integers; for stores
                    // 3 and 7 the filter reads f.id_loja IN (3,7). An empty list produces IN (),
                    // which PostgreSQL rejects, so the call ends in the rethrown exception.
                    string sql = tipoData == ETipoData.VENCIMENTO ?
                    $"SELECT id, id_loja, id_fornecedor, razaosocial, tipo, id_tipoentrada, descricao, numerodocumento, numeroparcela, datavencimento, valorparcela, SUM(valorabatimento + valoradiantamento + valorcheque + valorcontrato + valordevolucao + valorverba) AS valorabatimento, valoracrescimo, SUM(valorparcela + valoracrescimo - valorabatimento - valoradiantamento - valorcheque - valorcontrato - valordevolucao - valorverba) AS valorliquido, observacao FROM(SELECT p.id, f.id_loja, f.id_fornecedor, r.razaosocial, t.tipo, f.id_tipoentrada, t.descricao, f.numerodocumento, p.numeroparcela, p.datavencimento, p.valor AS valorparcela, p.valoracrescimo, p.observacao, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaabatimento a where a.id_pagarfornecedorparcela = p.id) AS valorabatimento, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaadiantamento a where a.id_pagarfornecedorparcela = p.id) AS valoradiantamento, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacheque a where a.id_pagarfornecedorparcela = p.id) AS valorcheque, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacontrato a where a.id_pagarfornecedorparcela = p.id) AS valorcontrato, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparceladevolucao d where d.id_pagarfornecedorparcela = p.id) AS valordevolucao, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaverba a where a.id_pagarfornecedorparcela = p.id) AS valorverba FROM pagarfornecedorparcela p LEFT JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor LEFT JOIN fornecedor r ON r.id = f.id_fornecedor LEFT JOIN tipoentrada t ON t.id = f.id_tipoentrada WHERE f.id_loja IN ({string.Join(",", id_lojas)}) AND p.datavencimento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND  p.id_situacaopagarfornecedorparcela = 0 GROUP BY p.id, f.id_loja, p.datavencimento, f.id_fornecedor, r.razaosocial, t.tipo, f.id_tipoentrada, t.descricao, f.numerodocumento, p.numeroparcela, p.valoracrescimo) AS pagarfornecedor GROUP BY id, id_loja, datavencimento, id_fornecedor, razaosocial, tipo, id_tipoentrada, descricao, numerodocumento, numeroparcela, valorparcela, valoracrescimo, observacao ORDER BY id_loja, datavencimento"
                    : $"SELECT id, id_loja, id_fornecedor, razaosocial, tipo, id_tipoentrada, descricao, numerodocumento, numeroparcela, datapagamento, valorparcela, SUM(valorabatimento + valoradiantamento + valorcheque + valorcontrato + valordevolucao + valorverba) AS valorabatimento, valoracrescimo, SUM(valorparcela + valoracrescimo - valorabatimento - valoradiantamento - valorcheque - valorcontrato - valordevolucao - valorverba) AS valorliquido, observacao FROM(SELECT p.id, f.id_loja, f.id_fornecedor, r.razaosocial, t.tipo, f.id_tipoentrada, t.descricao, f.numerodocumento, p.numeroparcela, p.datapagamento, p.valor AS valorparcela, p.valoracrescimo, p.observacao, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaabatimento a where a.id_pagarfornecedorparcela = p.id) AS valorabatimento, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaadiantamento a where a.id_pagarfornecedorparcela = p.id) AS valoradiantamento, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacheque a where a.id_pagarfornecedorparcela = p.id) AS valorcheque, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacontrato a where a.id_pagarfornecedorparcela = p.id) AS valorcontrato, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparceladevolucao d where d.id_pagarfornecedorparcela = p.id) AS valordevolucao, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaverba a where a.id_pagarfornecedorparcela = p.id) AS valorverba FROM pagarfornecedorparcela p LEFT JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor LEFT JOIN fornecedor r ON r.id = f.id_fornecedor LEFT JOIN tipoentrada t ON t.id = f.id_tipoentrada WHERE f.id_loja IN ({string.Join(",", id_lojas)}) AND p.datapagamento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND p.id_situacaopagarfornecedorparcela = 1 GROUP BY p.id, f.id_loja, p.datapagamento, f.id_fornecedor, r.razaosocial, t.tipo, f.id_tipoentrada, t.descricao, f.numerodocumento, p.numeroparcela, p.valoracrescimo) AS pagarfornecedor GROUP BY id, id_loja, datapagamento, id_fornecedor, razaosocial, tipo, id_tipoentrada, descricao, numerodocumento, numeroparcela, valorparcela, valoracrescimo, observacao ORDER BY id_loja, datapagamento";

                    using (NpgsqlCommand comm = new NpgsqlCommand(sql, conn))
                    {
                        using (NpgsqlDataReader reader = comm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The raw tipo column sets TipoPagamento: "D" maps to
                                // PAGARFORNECEDOR and any other value to PAGAROUTRASDESPESAS.
                                // Document and installment numbers come back as separate nullable
                                // integers rather than the combined "number-installment" text of
                                // the statement queries. TipoData echoes the argument, so a
                                // consumer knows whether Data is a due date or a payment date.
                                demonstrativos.Add(new FluxoFinanceiroSaidaDTO
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Id_Fornecedor = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                                    RazaoSocial = reader.IsDBNull(3) ? "NAO INFORMADO" : reader.GetString(3),
                                    TipoPagamento = reader.GetString(4) == "D" ? ETipoPagamento.PAGARFORNECEDOR : ETipoPagamento.PAGAROUTRASDESPESAS,
                                    Id_TipoEntrada = reader.GetInt32(5),
                                    Descricao = reader.GetString(6),
                                    NumeroDocumento = reader.IsDBNull(7) ? null : reader.GetInt32(7),
                                    NumeroParcela = reader.IsDBNull(8) ? null : reader.GetInt32(8),
                                    TipoData = tipoData,
                                    Data = reader.GetDateTime(9),
                                    ValorParcela = reader.GetDecimal(10),
                                    ValorAbatimento = reader.GetDecimal(11),
                                    ValorAcrescimo = reader.GetDecimal(12),
                                    ValorLiquido = reader.GetDecimal(13),
                                    Observacao = reader.IsDBNull(14) ? null : reader.GetString(14)
                                });
                            }
                        }
                    }
                    return Task.FromResult(demonstrativos);
                }

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Returns one net total per store and due date for entry types of the given tipo that have
        /// contabilizapelrifen set. Id is always 0 because rows are aggregates.
        /// </summary>
        public Task<List<Sync.Master.DTOs.MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, string tipo, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<Sync.Master.DTOs.MovimentoFinanceiroOutputDTO> demonstrativos = new List<Sync.Master.DTOs.MovimentoFinanceiroOutputDTO>();
                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // The inner query produces one row per installment with its amount, surcharge
                    // and deduction subtotals; the outer query adds up their net values per store
                    // and due date. For example, two installments due the same day of 500.00 and
                    // 300.00, the second with a 50.00 abatimento, give one row of 750.00. Only
                    // entry types with the requested tipo and contabilizapelrifen = true are
                    // counted, and situacao is not filtered.
                    string sql = $"SELECT 0 AS id, id_loja, datavencimento, SUM(valorparcela + valoracrescimo - valorabatimento - valoradiantamento - valorcheque - valorcontrato - valordevolucao - valorverba) AS valorliquido FROM(SELECT p.id, f.id_loja, p.datavencimento, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaabatimento a where a.id_pagarfornecedorparcela = p.id) AS valorabatimento, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaadiantamento a where a.id_pagarfornecedorparcela = p.id) AS valoradiantamento, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacheque a where a.id_pagarfornecedorparcela = p.id) AS valorcheque, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelacontrato a where a.id_pagarfornecedorparcela = p.id) AS valorcontrato, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparceladevolucao d where d.id_pagarfornecedorparcela = p.id) AS valordevolucao, (SELECT COALESCE(SUM(valor), 0) FROM pagarfornecedorparcelaverba a where a.id_pagarfornecedorparcela = p.id) AS valorverba, COALESCE(SUM(p.valoracrescimo), 0::numeric) AS valoracrescimo, COALESCE(SUM(p.valor), 0::numeric) AS valorparcela    FROM pagarfornecedorparcela p LEFT JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor LEFT JOIN tipoentrada t ON t.id = f.id_tipoentrada WHERE f.id_loja = {id_loja} AND p.datavencimento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND t.tipo = @tipo::bpchar AND t.contabilizapelrifen = true GROUP BY f.id_loja, p.datavencimento, p.id) AS pagarfornecedor GROUP BY id_loja, datavencimento ORDER BY id_loja, datavencimento";

                    using (NpgsqlCommand comm = new NpgsqlCommand(sql, conn))
                    {
                        // tipo is bound as a parameter and cast to bpchar in the SQL. A null tipo
                        // is sent as an empty string, not as a database null.
                        comm.Parameters.AddWithValue("tipo", tipo ?? string.Empty);
                        using (NpgsqlDataReader reader = comm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Tipo comes from the argument, not from a column: "E" maps to
                                // PAGARFORNECEDOR and anything else, including "D", maps to
                                // PAGAROUTRASDESPESAS. The list-based BuscarPor instead maps a "D"
                                // column value to PAGARFORNECEDOR.
                                demonstrativos.Add(new Sync.Master.DTOs.MovimentoFinanceiroOutputDTO
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Tipo = tipo == "E" ? ETipoFinanceiro.PAGARFORNECEDOR : ETipoFinanceiro.PAGAROUTRASDESPESAS,
                                    DataVencimento = reader.GetDateTime(2),
                                    ValorLiquido = reader.GetDecimal(3)
                                });
                            }
                        }
                    }
                    return Task.FromResult(demonstrativos);
                }

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Average term for one store. For installments of entry tipo 'E' due within the range, it
        /// averages the day difference between the payable's emission date and each installment's
        /// due date, rounded to whole days. Example: a payable emitted on the 1st with installments
        /// due on the 31st and the 61st gives (30 + 60) / 2 = 45. Grouping by store after filtering
        /// to one store yields at most one row, and an empty list when nothing matches.
        /// </summary>
        public Task<List<PrazoMedioPagamentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<PrazoMedioPagamentoOutputDTO> demonstrativos = new List<PrazoMedioPagamentoOutputDTO>();
                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // 0 AS id fills the DTO's Id because the row is an aggregate, not a single
                    // installment.
                    string sql = $"SELECT 0 AS id, f.id_loja, ROUND(AVG(p.datavencimento - f.dataemissao), 0) AS prazomedio FROM pagarfornecedorparcela p LEFT JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor LEFT JOIN tipoentrada t ON t.id = f.id_tipoentrada WHERE f.id_loja = {id_loja} AND p.datavencimento BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND t.tipo = 'E'::bpchar GROUP BY f.id_loja";

                    using (NpgsqlCommand comm = new NpgsqlCommand(sql, conn))
                    {
                        using (NpgsqlDataReader reader = comm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                demonstrativos.Add(new PrazoMedioPagamentoOutputDTO
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    PrazoMedio = reader.GetInt32(2)
                                });
                            }
                        }
                    }
                    return Task.FromResult(demonstrativos);
                }

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Average term per supplier across several stores. Unlike BuscarPrazoMedioPor,
        /// installments are selected by the payable's emission date rather than the due date. Inner
        /// joins drop installments that lack a payable, an entry type or a supplier, which is why
        /// RazaoSocial and the supplier id are read without null checks.
        /// </summary>
        public Task<Collection<PrazoMedioPagamentoFornecedorDTO>> BuscarPrazoMedioPagamentoFornecedoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                var prazoMedios = new Collection<PrazoMedioPagamentoFornecedorDTO>();
                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // lojasId is written into the IN list the same way as in the list-based
                    // BuscarPor, so an empty list also ends in the rethrown exception. Each
                    // supplier is averaged over its installments in all listed stores together,
                    // not per store.
                    string sql = $"SELECT f.id_fornecedor, r.razaosocial, ROUND(AVG(p.datavencimento - f.dataemissao), 0) AS prazomedio FROM pagarfornecedorparcela p INNER JOIN pagarfornecedor f ON f.id = p.id_pagarfornecedor INNER JOIN tipoentrada t ON t.id = f.id_tipoentrada INNER JOIN fornecedor r ON r.id = f.id_fornecedor WHERE f.id_loja IN ({string.Join(",", lojasId)}) AND f.dataemissao BETWEEN '{dataInicial.ToString("yyyy-MM-dd")}' AND '{dataFinal.ToString("yyyy-MM-dd")}' AND t.tipo = 'E'::bpchar GROUP BY f.id_fornecedor, r.razaosocial";

                    using (NpgsqlCommand comm = new NpgsqlCommand(sql, conn))
                    {
                        using (NpgsqlDataReader reader = comm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                prazoMedios.Add(new PrazoMedioPagamentoFornecedorDTO()
                                {
                                    FornecedorId = reader.GetInt32(0),
                                    RazaoSocial = reader.GetString(1),
                                    PrazoMedio = reader.GetInt32(2)
                                });
                            }
                        }
                    }
                    // Returns a Collection rather than a List, matching this method's declared
                    // result type; it is already complete when returned.
                    return Task.FromResult(prazoMedios);
                }

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}

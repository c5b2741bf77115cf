/*
 * Reads other-income receivables from PostgreSQL for three kinds of report. The management
 * statement lists each entry by issue date. The financial statement lists entries by due date or
 * paid items by payment date. The cash-movement and cash-flow views add amounts per store and day.
 * Every method opens its own connection, builds one SQL string from its arguments, walks the
 * reader and maps each row into a DTO. It returns the list through Task.FromResult, so the work
 * runs synchronously on the caller's thread. Failures are rethrown as a plain Exception carrying
 * only the original message.
 */
using Microsoft.VisualBasic;
using Npgsql;
using Sync.Master.DTOs;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System.Data;

namespace Sync.Master.Infra.Data.Repositories
{
    public class ReceberOutrasReceitasRepository : RepositoryBase, IReceberOutrasReceitasRepository
    {
        /// <summary>
        /// Lists every other-income entry of one store whose issue date lies in the inclusive
        /// range, with no filter on situation. When dreDetalhaORs is true, the description is "OR-"
        /// followed by the income type's description, so each type can show as its own line. CONCAT
        /// skips a NULL, so an entry without a type reads just "OR-". When it is false, every row
        /// carries the fixed description "OUTRAS RECEITAS". A missing supplier becomes
        /// Id_Fornecedor 0 and "NAO INFORMADO".
        /// </summary>
        public Task<List<DemonstrativoGerencialRecebimentoOutraReceitaOutputDTO>> BuscarGerencialPor(int id_loja, bool dreDetalhaORs, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<DemonstrativoGerencialRecebimentoOutraReceitaOutputDTO> outrasReceitas = [];

                using (NpgsqlConnection con = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    con.Open();

                    string Query = dreDetalhaORs ? $"SELECT r.id, r.id_loja, r.id_fornecedor, f.razaosocial, CONCAT('OR-', t.descricao) AS descricao, r.dataemissao, r.valor, r.observacao " +
                        $"FROM receberoutrasreceitas r " +
                        $"LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
                        $"LEFT JOIN tiporeceita t ON t.id = r.id_tiporeceita " +
                        $"WHERE r.id_loja = {id_loja} AND r.dataemissao BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' " +
                        $"ORDER BY r.id_loja, r.dataemissao"
                        :
                         $"SELECT r.id, r.id_loja, r.id_fornecedor, f.razaosocial, 'OUTRAS RECEITAS' AS descricao, r.dataemissao, r.valor, r.observacao " +
                         $"FROM receberoutrasreceitas r " +
                         $"LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
                         $"WHERE r.id_loja = {id_loja} AND r.dataemissao BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' " +
                         $"ORDER BY r.id_loja, r.dataemissao";

                    using (NpgsqlCommand command = new NpgsqlCommand(Query, con))
                    {
                        using (NpgsqlDataReader reader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                // Both branches return the same eight columns in the same order,
                                // so this one mapping reads either result.
                                var outraReceita = new DemonstrativoGerencialRecebimentoOutraReceitaOutputDTO()
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Id_Fornecedor = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                                    RazaoSocial = reader.IsDBNull(3) ? "NAO INFORMADO" : reader.GetString(3),
                                    Descricao = reader.GetString(4),
                                    DataEmissao = reader.GetDateTime(5),
                                    Valor = reader.GetDecimal(6),
                                    Observacao = reader.GetString(7)
                                };
                                outrasReceitas.Add(outraReceita);
                            }
                        }
                    }

                    return Task.FromResult(outrasReceitas);
                }
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message); ;
            }
        }
        /// <summary>
        /// Builds the financial statement lines. tipoData "V" gives one row per receivable due in
        /// range with situation 0 or 1. Any other value gives one row per item paid in range whose
        /// receivable has situation 1, with the item's id as Id and its payment date as
        /// DataVencimento.
        /// </summary>
        public Task<List<DemonstrativoFinanceiroRecebimentoOutraReceitaOutputDTO>> BuscarFinanceiroPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<DemonstrativoFinanceiroRecebimentoOutraReceitaOutputDTO> outrasReceitas = [];

                using (NpgsqlConnection con = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    con.Open();

                    // The payer may be a supplier or an occasional customer. CONCAT skips NULLs,
                    // so when only one of the two ids is set, id_pessoa is that id, and the name
                    // is built the same way from the supplier's corporate name or the customer's
                    // name. In the due-date branch, correlated subqueries add up the item fines,
                    // interest and discounts per header, giving zero when there are no items.
                    // Because the outer GROUP BY includes id, each SUM covers one header's row.
                    // Example: valor 200, fines 4, interest 6 and discounts 10 give
                    // valorabatimento 10, valoracrescimo 10 and valorliquido 200 + 4 + 6 - 10 =
                    // 200.
                    string Query = tipoData == "V" ?
                        $"SELECT id, id_loja, id_pessoa, razaosocial, datavencimento, valor, valordesconto AS valorabatimento, SUM(valorjuros + valormulta) AS valoracrescimo, " +
                        $"SUM(valor + valormulta + valorjuros - valordesconto) AS valorliquido, observacao " +
                        $"FROM( SELECT r.id, r.id_loja, CONCAT(r.id_fornecedor, r.id_clienteeventual)::int AS id_pessoa, " +
                        $"CONCAT(f.razaosocial, c.nome) AS razaosocial, r.datavencimento, r.valor, r.observacao, " +
                        $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valormulta, " +
                        $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valorjuros, " +
                        $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valordesconto " +
                        $"FROM receberoutrasreceitas r " +
                        $"LEFT JOIN clienteeventual c ON c.id = r.id_clienteeventual " +
                        $"LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
                        $"WHERE r.id_loja = {id_loja} AND r.datavencimento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' " +
                        $"AND r.id_situacaoreceberoutrasreceitas IN (0,1)) AS receberoutrasreceitas " +

                        // Agrupamento
                        $"GROUP BY id, id_loja, id_pessoa, razaosocial, datavencimento, valor, valorabatimento, observacao " +

                        // Ordenação
                        $"ORDER BY id_loja, datavencimento" :

                         $"SELECT i.id, r.id_loja, CONCAT(r.id_fornecedor, r.id_clienteeventual)::int AS id_pessoa, CONCAT(f.razaosocial, c.nome) AS razaosocial, " +
                         $"i.datapagamento AS datavencimento, i.valor, i.valordesconto AS valorabatimento, (i.valorjuros + i.valormulta) AS valoracrescimo, " +
                         $"i.valortotal AS valorliquido, i.observacao " +
                         $"FROM receberoutrasreceitasitem i " +
                         $"LEFT JOIN receberoutrasreceitas r ON r.id = i.id_receberoutrasreceitas " +
                         $"LEFT JOIN clienteeventual c ON c.id = r.id_clienteeventual " +
                         $"LEFT JOIN fornecedor f ON f.id = r.id_fornecedor " +
                         $"WHERE r.id_loja = {id_loja} AND i.datapagamento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND r.id_situacaoreceberoutrasreceitas = 1 " +

                         // Ordenação
                         $"ORDER BY i.datapagamento"
                         ;

                    using (NpgsqlCommand command = new NpgsqlCommand(Query, con))
                    {
                        using (NpgsqlDataReader reader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            // Both branches return the same ten columns in the same order, from id
                            // to observacao, so the indexes below fit either result.
                            while (reader.Read())
                            {
                                var outraReceita = new DemonstrativoFinanceiroRecebimentoOutraReceitaOutputDTO()
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Id_Pessoa = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                                    RazaoSocial = reader.IsDBNull(3) ? "NAO INFORMADO" : reader.GetString(3),
                                    DataVencimento = reader.GetDateTime(4),
                                    Valor = reader.GetDecimal(5),
                                    ValorAbatimento = reader.GetDecimal(6),
                                    ValorAcrescimo = reader.GetDecimal(7),
                                    ValorLiquido = reader.GetDecimal(8),
                                    Observacao = reader.GetString(9)
                                };
                                outrasReceitas.Add(outraReceita);
                            }
                        }
                    }

                    return Task.FromResult(outrasReceitas);
                }
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message); ;
            }
        }
        /// <summary>
        /// Adds other-income receivables with situation 0 or 1 into one row per store and due date
        /// for the cash-movement view. Each row is tagged OutrasReceitas, with Id fixed at 0.
        /// </summary>
        public Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<MovimentoFinanceiroOutputDTO> outrasReceitas = [];

                using (NpgsqlConnection con = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    con.Open();

                    // There is no abatement column here, so the daily figure is valor plus item
                    // fines and interest minus item discounts. The items join repeats a header
                    // once per item, and the inner GROUP BY r.id folds the copies back, so each
                    // header's valor enters the daily SUM once. The correlated subqueries keep the
                    // item totals from being multiplied by the join. Example: valor 200, fines 4,
                    // interest 6 and discounts 10 add 200 to that day.
                    string Query = $"SELECT 0 AS id, id_loja, datavencimento, SUM(valor + valormulta + valorjuros - valordesconto) AS valorliquido " +
                        $"FROM( SELECT r.id, r.id_loja, r.datavencimento, r.valor, " +
                        $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valormulta, " +
                        $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valorjuros, " +
                        $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valordesconto " +
                        $"FROM receberoutrasreceitas r " +
                        $"LEFT JOIN receberoutrasreceitasitem i ON i.id_receberoutrasreceitas = r.id " +
                        $"WHERE r.id_loja = {id_loja} AND r.datavencimento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' " +
                        $"AND r.id_situacaoreceberoutrasreceitas IN (0,1) " +
                        $"GROUP BY r.id, r.id_loja, r.datavencimento ) AS receberoutrasreceitas " +

                        // Agrupamento
                        $"GROUP BY id_loja, datavencimento " +

                        // Ordenação
                        $"ORDER BY id_loja, datavencimento";

                    using (NpgsqlCommand command = new NpgsqlCommand(Query, con))
                    {
                        using (NpgsqlDataReader reader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                var outraReceita = new MovimentoFinanceiroOutputDTO()
                                {
                                    Id = reader.GetInt32(0),
                                    Id_Loja = reader.GetInt32(1),
                                    Tipo = Enums.ETipoFinanceiro.OutrasReceitas,
                                    DataVencimento = reader.GetDateTime(2),
                                    ValorLiquido = reader.GetDecimal(3)
                                };
                                outrasReceitas.Add(outraReceita);
                            }
                        }
                    }

                    return Task.FromResult(outrasReceitas);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message); ;
            }
        }
        /// <summary>
        /// Feeds the cash-flow view for several stores at once, one row per store and date. With
        /// ETipoData.Vencimento it takes receivables with situation 0, filtered and grouped by due
        /// date. With any other value it takes receivables with situation 1 whose items were paid
        /// in range, grouped by the item's payment date. The store ids are joined with commas into
        /// an IN list. An empty list produces IN(), which PostgreSQL rejects, and that error comes
        /// out through the catch below.
        /// </summary>
        public Task<List<FluxoFinanceiroEntradaDTO>> BuscarPor(List<int> lojasId, Domain.Enums.ETipoData tipoData, DateTime dataInicial, DateTime dataFinal)
        {
            var query = string.Empty;

            try
            {
                var recebiveis = new List<FluxoFinanceiroEntradaDTO>();

                using (var con = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    con.Open();

                    // Both branches return seven columns: store, date, amount to receive,
                    // discount, fine, interest and amount received. In the due-date branch,
                    // valorrecebido is the sum of the joined item values, and COALESCE turns a day
                    // with no items into 0.
                    if (tipoData == Domain.Enums.ETipoData.Vencimento)
                        query = "SELECT id_loja, datavencimento, SUM(valor) AS valorreceber, SUM(valordesconto) AS valordesconto, " +
                        $"SUM(valormulta) AS valormulta, SUM(valorjuros) AS valorjuros, COALESCE(SUM(valorrecebido), 0) AS valorrecebido " +
                        $"FROM(SELECT r.id, r.id_loja, r.datavencimento, r.valor, i.valor AS valorrecebido, " +
                        $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valormulta, " +
                        $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valorjuros, " +
                        $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valordesconto " +
                        $"FROM receberoutrasreceitas r " +
                        $"LEFT JOIN receberoutrasreceitasitem i ON i.id_receberoutrasreceitas = r.id " +
                        $"WHERE r.id_loja IN({string.Join(",", lojasId)}) AND r.datavencimento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' " +
                        $"AND r.id_situacaoreceberoutrasreceitas = 0) AS receberoutrasreceitas " +

                        // Agrupamento
                        $"GROUP BY id_loja, datavencimento";
                    else
                        query = "SELECT id_loja, datapagamento, SUM(valor) AS valorreceber, SUM(valordesconto) AS valordesconto, " +
                        $"SUM(valormulta) AS valormulta, SUM(valorjuros) AS valorjuros, SUM(valorrecebido) AS valorrecebido " +
                        $"FROM(SELECT r.id, r.id_loja, i.datapagamento, r.valor, i.valor AS valorrecebido, " +
                        $"(SELECT COALESCE(SUM(valormulta), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valormulta, " +
                        $"(SELECT COALESCE(SUM(valorjuros), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valorjuros, " +
                        $"(SELECT COALESCE(SUM(valordesconto), 0) FROM receberoutrasreceitasitem a where a.id_receberoutrasreceitas = r.id) AS valordesconto " +
                        $"FROM receberoutrasreceitas r " +
                        $"LEFT JOIN receberoutrasreceitasitem i ON i.id_receberoutrasreceitas = r.id " +
                        $"WHERE r.id_loja IN({string.Join(",", lojasId)}) AND i.datapagamento BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' AND " +
                        $"r.id_situacaoreceberoutrasreceitas = 1) AS receberoutrasreceitas " +

                        // Agrupamento
                        $"GROUP BY id_loja, datapagamento";

                    using (var command = new NpgsqlCommand(query, con))
                    {
                        using (NpgsqlDataReader reader = command.ExecuteReader(CommandBehavior.Default))
                        {
                            while (reader.Read())
                            {
                                // Fields are read by position: index 4 is the fine and index 5 the
                                // interest, following the SELECT order rather than the order of
                                // these assignments. TipoRecebivel is always the text "OUTRAS
                                // RECEITAS", and TipoData repeats the argument.
                                var recebivel = new FluxoFinanceiroEntradaDTO()
                                {
                                    Id_Loja = reader.GetInt32(0),
                                    TipoRecebivel = "OUTRAS RECEITAS",
                                    TipoData = tipoData,
                                    Data = reader.GetDateTime(1),
                                    Valor = reader.GetDecimal(2),
                                    ValorDesconto = reader.GetDecimal(3),
                                    ValorJuros = reader.GetDecimal(5),
                                    ValorMulta = reader.GetDecimal(4)
                                };

                                // ValorRecebido is set only in payment-date mode; in due-date mode
                                // the field keeps whatever value the DTO starts with.
                                if (tipoData != Domain.Enums.ETipoData.Vencimento)
                                    recebivel.ValorRecebido = reader.GetDecimal(6);

                                recebiveis.Add(recebivel);
                            }
                        }
                    }

                    return Task.FromResult(recebiveis);
                }
            }
            catch (Exception ex)
            {
                // The original exception's type, stack and inner exception are not carried over,
                // only its message.
                throw new Exception(ex.Message); ;
            }
        }
    }
}

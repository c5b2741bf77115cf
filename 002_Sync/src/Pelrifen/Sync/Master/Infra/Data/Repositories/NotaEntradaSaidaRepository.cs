/*
 * Reads purchasing analytics from PostgreSQL for a set of stores and a date range: per-supplier
 * delivery delay from notes linked to orders, and per-product totals of entries, exits, sales and
 * returns, optionally narrowed by product category levels. Each method opens its own connection
 * from AppConnection.ConnectionString, runs one parameterized query synchronously, maps every row
 * to a DTO and returns the collection as an already-completed Task. The two methods share no
 * state, so they can be called in any order. Any failure comes back as a plain Exception carrying
 * only the original message.
 */
using Pelrifen.Sync.Master.DTOs.Analytics;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;
using NpgsqlTypes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Pelrifen.Domain.Dtos.Analytics;
using Npgsql.PostgresTypes;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories;

public class NotaEntradaSaidaRepository : RepositoryBase, INotaEntradaSaidaRepository
{
    /// <summary>
    /// Builds one TempoEntregaFornecedorDTO per supplier that has at least one qualifying entry
    /// note linked to an order in the period; suppliers with no such notes are absent rather than
    /// zero.
    /// </summary>
    public Task<Collection<TempoEntregaFornecedorDTO>> BuscarTempoEntregaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var lista = new Collection<TempoEntregaFornecedorDTO>();

            // The connection is created, opened and disposed inside this call, so nothing stays
            // open after the method returns or throws.
            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                // PostgreSQL date subtraction yields whole days, and the per-supplier figure is
                // their sum, not an average. For example, one order received 3 days after its
                // expected date and another received 2 days early give 3 + (-2) = 1. Only notes
                // with id_situacaonotaentrada = 1 count.
                string sql = @"SELECT n.id_fornecedor, COALESCE(ROUND(SUM(n.dataentrada - p.dataentrega), 1), 0) AS tempoentrega FROM public.pedido p INNER JOIN public.notaentradapedido nep ON p.id = nep.id_pedido INNER JOIN public.notaentrada n ON nep.id_notaentrada = n.id WHERE n.id_loja = ANY(@lojasId) AND n.dataentrada BETWEEN @dataInicial AND @dataFinal AND n.id_situacaonotaentrada = 1 GROUP BY n.id_fornecedor";

                using (var command = new NpgsqlCommand(sql, connection))
                {
                    // The list is sent as an integer array for ANY, so an empty list matches no
                    // store and yields an empty result. A null list throws inside the try and is
                    // rethrown by the catch below.
                    command.Parameters.AddWithValue("lojasId", lojasId.ToArray());
                    // Both bounds lose their time of day and BETWEEN includes both ends, so a
                    // final value at 18:30 still covers that whole day.
                    command.Parameters.Add("dataInicial", NpgsqlDbType.Date).Value = dataInicial.Date;
                    command.Parameters.Add("dataFinal", NpgsqlDbType.Date).Value = dataFinal.Date;

                    using (var dr = command.ExecuteReader(CommandBehavior.Default))
                    {
                        while (dr.Read())
                        {
                            lista.Add(new TempoEntregaFornecedorDTO()
                            {
                                FornecedorId = dr.GetInt32(0),
                                TempoEntrega = dr.GetInt32(1)
                            });
                        }
                    }
                }

                // All the work has already run synchronously, so the caller receives a completed
                // task.
                return Task.FromResult(lista);
            }
        }
        catch (Exception erro)
        {
            // The rethrow keeps only the message: the original exception type, inner exception and
            // stack trace are lost to callers.
            throw new Exception(erro.Message);
        }
    }

    /// <summary>
    /// Returns one row per product with summed entry, exit, sale, sale-cost and return values. The
    /// nivel argument selects how many category levels, starting from mercadologico1, must match.
    /// </summary>
    public Task<Collection<DashboardCompraItemDTO>> BuscarEntradaSaidaProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
    {
        try
        {
            var lista = new Collection<DashboardCompraItemDTO>();

            using (var connection = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                connection.Open();

                // Four grouped subqueries are FULL JOINed: exits (item value plus ICMS ST, FCP ST
                // with null as 0, and IPI, minus discount), entries (valortotalfinal), sale
                // returns (exit items whose type is listed in entradasaidatipodevolucaovenda) and
                // sales (value, and quantity times custocomimposto as cost). The nested COALESCE
                // takes the first non-null product id. The outer query sums these again per
                // product and rounds to 2 decimals.
                var sql = @"SELECT entradasaida.id_produto, produto.descricaocompleta, ROUND(SUM(entradasaida.entrada), 2) AS entrada, ROUND(SUM(entradasaida.saida), 2) AS saida, ROUND(SUM(entradasaida.custovenda), 2) AS custocomimposto, ROUND(SUM(entradasaida.venda), 2) AS venda, ROUND(SUM(entradasaida.devolucao), 2) AS devolucao FROM ( SELECT COALESCE(COALESCE(COALESCE(saida.id_produto, entrada.id_produto), venda.id_produto), devolucao.id_produto) AS id_produto, COALESCE(SUM(entrada.valortotal), 0) AS entrada, COALESCE(SUM(saida.valortotal), 0) AS saida, COALESCE(SUM(venda.valortotal), 0) AS venda, COALESCE(SUM(devolucao.valortotal), 0) AS devolucao, COALESCE(SUM(venda.custovenda), 0) AS custovenda FROM (SELECT nsi.id_produto, SUM(nsi.quantidade * nsi.qtdembalagem) AS quantidade, SUM(nsi.valortotal + nsi.valoricmssubstituicao + COALESCE(nsi.valorfcpst, 0) + nsi.valoripi - nsi.valordesconto) AS valortotal FROM notasaidaitem AS nsi INNER JOIN notasaida AS ns ON ns.id = nsi.id_notasaida INNER JOIN produto AS p ON p.id = nsi.id_produto WHERE ns.id_situacaonotasaida = 1 AND ns.id_situacaonfe = 1 AND nsi.id_tiposaida IN (SELECT id_tiposaida FROM entradasaidatiposaida) AND ns.id_loja = ANY(@lojasId) AND ns.datasaida BETWEEN @dataInicial AND @dataFinal GROUP BY nsi.id_produto) AS saida FULL JOIN (SELECT nei.id_produto, SUM(nei.quantidade * nei.qtdembalagem) AS quantidade, SUM(nei.valortotalfinal) AS valortotal FROM notaentradaitem AS nei INNER JOIN notaentrada AS ne ON ne.id = nei.id_notaentrada INNER JOIN produto AS p ON p.id = nei.id_produto WHERE ne.id_situacaonotaentrada = 1 AND nei.id_tipoentrada IN (SELECT id_tipoentrada FROM entradasaidatipoentrada) AND ne.id_loja = ANY(@lojasId) AND ne.dataentrada BETWEEN @dataInicial AND @dataFinal GROUP BY nei.id_produto) AS entrada ON entrada.id_produto = saida.id_produto FULL JOIN (SELECT nsi.id_produto, SUM(nsi.quantidade * nsi.qtdembalagem) AS quantidade, SUM(nsi.valortotal) AS valortotal FROM notasaidaitem AS nsi INNER JOIN notasaida AS ns ON ns.id = nsi.id_notasaida INNER JOIN produto AS p ON p.id = nsi.id_produto WHERE ns.id_situacaonotasaida = 1 AND ns.id_situacaonfe = 1 AND nsi.id_tiposaida IN (SELECT id_tiposaida FROM entradasaidatipodevolucaovenda) AND ns.id_loja = ANY(@lojasId) AND ns.datasaida BETWEEN @dataInicial AND @dataFinal GROUP BY nsi.id_produto) AS devolucao ON devolucao.id_produto = saida.id_produto FULL JOIN (SELECT v.id_produto, SUM(v.valortotal) AS valortotal, SUM(v.quantidade * v.custocomimposto) AS custovenda, SUM(v.quantidade) AS quantidade FROM venda AS v INNER JOIN produto AS p ON p.id = v.id_produto WHERE 1 = 1 AND v.id_loja = ANY(@lojasId) AND v.data BETWEEN @dataInicial AND @dataFinal GROUP BY v.id_produto) AS venda ON venda.id_produto = saida.id_produto GROUP BY COALESCE(COALESCE(COALESCE(saida.id_produto, entrada.id_produto), venda.id_produto), devolucao.id_produto), entrada.quantidade, saida.quantidade, venda.quantidade, devolucao.quantidade) AS entradasaida INNER JOIN produto ON produto.id = entradasaida.id_produto";
                var condicao = string.Empty;

                // Level n adds equality filters for levels 1 through n. For example, nivel = 2
                // requires mercadologico1 and mercadologico2 to match. The default 0, or any value
                // outside 1 to 5, adds no filter.
                switch (nivel)
                {
                    case 1:
                        condicao = "AND produto.mercadologico1 = @mercadologico1";
                        break;
                    case 2:
                        condicao = "AND produto.mercadologico1 = @mercadologico1 AND produto.mercadologico2 = @mercadologico2";
                        break;
                    case 3:
                        condicao = "AND produto.mercadologico1 = @mercadologico1 AND produto.mercadologico2 = @mercadologico2 AND produto.mercadologico3 = @mercadologico3";
                        break;
                    case 4:
                        condicao = "AND produto.mercadologico1 = @mercadologico1 AND produto.mercadologico2 = @mercadologico2 AND produto.mercadologico3 = @mercadologico3 AND produto.mercadologico4 = @mercadologico4";
                        break;
                    case 5:
                        condicao = "AND produto.mercadologico1 = @mercadologico1 AND produto.mercadologico2 = @mercadologico2 AND produto.mercadologico3 = @mercadologico3 AND produto.mercadologico4 = @mercadologico4 AND produto.mercadologico5 = @mercadologico5";
                        break;
                }

                // The filter text is placed straight after the final INNER JOIN's ON condition, so
                // it narrows that join, and the GROUP BY and ORDER BY are added after it. The
                // result is ordered by product description.
                using (var command = new NpgsqlCommand($"{sql} {condicao} GROUP BY entradasaida.id_produto, produto.descricaocompleta ORDER BY produto.descricaocompleta", connection))
                {
                    command.Parameters.AddWithValue("lojasId", lojasId.ToArray());
                    command.Parameters.Add("dataInicial", NpgsqlDbType.Date).Value = dataInicial.Date;
                    command.Parameters.Add("dataFinal", NpgsqlDbType.Date).Value = dataFinal.Date;
                    // A null level is sent as SQL NULL. If the chosen nivel uses that level, the
                    // comparison with NULL is never true, so no rows are returned. All five
                    // parameters are bound whatever nivel is.
                    command.Parameters.Add("mercadologico1", NpgsqlDbType.Integer).Value = (object)mercadologico1 ?? DBNull.Value;
                    command.Parameters.Add("mercadologico2", NpgsqlDbType.Integer).Value = (object)mercadologico2 ?? DBNull.Value;
                    command.Parameters.Add("mercadologico3", NpgsqlDbType.Integer).Value = (object)mercadologico3 ?? DBNull.Value;
                    command.Parameters.Add("mercadologico4", NpgsqlDbType.Integer).Value = (object)mercadologico4 ?? DBNull.Value;
                    command.Parameters.Add("mercadologico5", NpgsqlDbType.Integer).Value = (object)mercadologico5 ?? DBNull.Value;

                    using (var dr = command.ExecuteReader(CommandBehavior.Default))
                    {
                        while (dr.Read())
                        {
                            // The ordinals follow the SELECT list: product id, description, entry,
                            // exit, cost with tax, sale, return.
                            lista.Add(new DashboardCompraItemDTO()
                            {
                                ProdutoId = dr.GetInt32(0),
                                Descricao = dr.GetString(1),
                                ValorEntrada = dr.GetDecimal(2),
                                ValorSaida = dr.GetDecimal(3),
                                CustoComImposto = dr.GetDecimal(4),
                                ValorVenda = dr.GetDecimal(5),
                                ValorDevolucao = dr.GetDecimal(6),
                            });
                        }
                    }
                }

                return Task.FromResult(lista);
            }
        }
        catch (Exception erro)
        {

            // As in the first method, only the message of the original error survives this
            // rethrow.
            throw new Exception(erro.Message);
        }
    }
}

/*
 * Reads purchasing analytics from PostgreSQL for a set of stores and a date range: the average
 * delivery gap per supplier, and per-product totals of entries, exits, sales, sale cost and
 * returns, optionally narrowed to one branch of the mercadologico hierarchy. Each public method
 * opens its own connection, builds one command, binds the shared store-list and date parameters
 * through AdicionarParametros, and copies the reader rows into a collection of DTOs. The query
 * runs synchronously and the finished collection is wrapped in an already completed Task. Any
 * error is rethrown as a plain Exception that carries only the original message.
 */
using System.Collections.ObjectModel;
using Npgsql;
using NpgsqlTypes;
using Sync.Master.DTOs.Analytics;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using DashboardCompraItemDTO = Pelrifen.Domain.Dtos.Analytics.DashboardCompraItemDTO;

namespace Sync.Master.Infra.Data.Repositories;

public class NotaEntradaSaidaRepository : RepositoryBase, INotaEntradaSaidaRepository
{
    /// <summary>
    /// Returns one row per supplier: the mean gap between a note's entry date and the delivery date
    /// of its linked order. Only entry notes with situation 1, from the given stores and with an
    /// entry date inside the range, are counted.
    /// </summary>
    public Task<Collection<TempoEntregaFornecedorDTO>> BuscarTempoEntregaFornecedorPor(List<int> lojasId, DateTime dataInicial,DateTime dataFinal)
    {
        try
        {
            var tempoEntregaFornecedor = new Collection<TempoEntregaFornecedorDTO>();

            // An order linked to several notes, or a note linked to several orders, adds one gap
            // per link to the average. For example, gaps of 2 and 3 average to 2.5, which
            // ROUND(..., 1) keeps as 2.5. COALESCE gives 0 when every gap in a group is null.
            var commandText =
                @"SELECT n.id_fornecedor, COALESCE(ROUND(AVG(n.dataentrada - p.dataentrega), 1), 0) AS tempoentrega
                                       FROM public.pedido p
                                       INNER JOIN public.notaentradapedido nep ON p.id = nep.id_pedido
                                       INNER JOIN public.notaentrada n ON nep.id_notaentrada = n.id
                                       WHERE n.id_loja = ANY(@lojasId) and n.dataentrada between @dataInicial and @dataFinal and n.id_situacaonotaentrada = 1
                                       GROUP BY n.id_fornecedor";

            // The using declarations dispose the connection, command and reader when the method
            // ends, after all rows have been copied.
            using var connection = new NpgsqlConnection(AppConnection.ConnectionString);
            connection.Open();
            using var command = new NpgsqlCommand(commandText, connection);
            AdicionarParametros(command, lojasId, dataInicial, dataFinal);
            using var reader = command.ExecuteReader();

            while (reader.Read())
            {
                tempoEntregaFornecedor.Add(new TempoEntregaFornecedorDTO
                {
                    FornecedorId = reader.GetInt32(0),
                    TempoEntrega = reader.GetInt32(1)
                });
            }

            return Task.FromResult(tempoEntregaFornecedor);
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Builds one totals row per product over the period. nivel selects how many mercadologico
    /// levels must match; the matching mercadologico arguments supply the values.
    /// </summary>
    public Task<Collection<DashboardCompraItemDTO>> BuscarEntradaSaidaProdutoPor(List<int> lojasId, DateTime dataInicial,
        DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
    {
        try
        {
            var entradaSaidaProdutos = new Collection<DashboardCompraItemDTO>();

            using var connection = new NpgsqlConnection(AppConnection.ConnectionString);
            connection.Open();
            
            // The inner query builds four per-product aggregates. saida covers exit items whose
            // type is listed in entradasaidatiposaida, valued with ICMS ST, FCP ST (0 when null)
            // and IPI, less discount. entrada covers entry items whose type is listed in
            // entradasaidatipoentrada, valued by valortotalfinal. devolucao covers exit items
            // whose type is listed in entradasaidatipodevolucaovenda. venda covers sales, with
            // cost computed as quantity times custocomimposto. The FULL OUTER JOINs keep a product
            // that appears in only some of these sets. The COALESCE chain then takes the first
            // non-null product id, and missing sums become 0.
            var commandText = @"SELECT entradasaida.id_produto, produto.descricaocompleta, CONCAT(t.descricao, '/', produto.qtdembalagem) AS embalagem, ROUND(SUM(entradasaida.entrada),2) as entrada,
                                       ROUND(SUM(entradasaida.saida),2) as saida, ROUND(SUM(entradasaida.custovenda), 2) as custocomimposto, ROUND(SUM(entradasaida.venda),2) as venda, 
                                       ROUND(SUM(entradasaida.devolucao),2) as devolucao
                                       FROM 
                                       (SELECT COALESCE(COALESCE(COALESCE(saida.id_produto, entrada.id_produto), venda.id_produto), devolucao.id_produto) AS id_produto,
                                       COALESCE(SUM(entrada.valortotal), 0) as entrada, COALESCE(SUM(saida.valortotal), 0) as saida, COALESCE(SUM(venda.valortotal), 0) as venda, COALESCE(SUM(devolucao.valortotal), 0) as devolucao,
                                       COALESCE(SUM(venda.custovenda), 0) as custovenda
                                       FROM (SELECT nsi.id_produto, SUM(nsi.quantidade * nsi.qtdembalagem) AS quantidade, SUM(nsi.valortotal + nsi.valoricmssubstituicao + coalesce(nsi.valorfcpst,0) + nsi.valoripi - nsi.valordesconto) AS valortotal
                                         FROM notasaidaitem AS nsi
                                         INNER JOIN notasaida AS ns ON ns.id = nsi.id_notasaida
                                         INNER JOIN produto AS p ON p.id = nsi.id_produto
                                         WHERE ns.id_situacaonotasaida = 1 AND ns.id_situacaonfe = 1 AND nsi.id_tiposaida IN (SELECT id_tiposaida FROM entradasaidatiposaida)
                                         AND ns.id_loja = ANY(@lojasId) AND ns.datasaida between @dataInicial and @dataFinal
                                         GROUP BY nsi.id_produto) as saida
                                       FULL OUTER JOIN (SELECT nei.id_produto, SUM(nei.quantidade * nei.qtdembalagem) AS quantidade, SUM(nei.valortotalfinal) AS valortotal
                                         FROM notaentradaitem AS nei
                                         INNER JOIN notaentrada AS ne ON ne.id = nei.id_notaentrada
                                         INNER JOIN produto AS p ON p.id = nei.id_produto
                                         WHERE ne.id_situacaonotaentrada = 1 AND nei.id_tipoentrada IN (SELECT id_tipoentrada FROM entradasaidatipoentrada)
                                         AND ne.id_loja = ANY(@lojasId) AND ne.dataentrada between @dataInicial and @dataFinal
                                         GROUP BY nei.id_produto) as entrada ON entrada.id_produto = saida.id_produto
                                       FULL OUTER JOIN (SELECT nsi.id_produto, SUM(nsi.quantidade * nsi.qtdembalagem) AS quantidade, SUM(nsi.valortotal) AS valortotal
                                         FROM notasaidaitem AS nsi
                                         INNER JOIN notasaida AS ns ON ns.id = nsi.id_notasaida
                                         INNER JOIN produto AS p ON p.id = nsi.id_produto
                                         WHERE ns.id_situacaonotasaida = 1 AND ns.id_situacaonfe = 1 AND nsi.id_tiposaida IN (SELECT id_tiposaida FROM entradasaidatipodevolucaovenda)
                                         AND ns.id_loja = ANY(@lojasId) AND ns.datasaida between @dataInicial and @dataFinal
                                         GROUP BY nsi.id_produto) as devolucao ON devolucao.id_produto = saida.id_produto
                                       FULL OUTER JOIN (SELECT v.id_produto, SUM(v.valortotal) AS valortotal, SUM(v.quantidade * v.custocomimposto) as custovenda, SUM(v.quantidade) AS quantidade
                                         FROM venda AS v                                                                     
                                         INNER JOIN produto AS p ON p.id = v.id_produto
                                         WHERE 1 = 1 AND v.id_loja = ANY(@lojasId) AND v.data between @dataInicial and @dataFinal
                                         GROUP BY v.id_produto) AS venda ON venda.id_produto = saida.id_produto
                                       GROUP BY COALESCE(COALESCE(COALESCE(saida.id_produto, entrada.id_produto), venda.id_produto), devolucao.id_produto),
                                         entrada.quantidade, saida.quantidade, venda.quantidade, devolucao.quantidade) as entradasaida
                                         INNER JOIN produto on produto.id = entradasaida.id_produto
                                         INNER JOIN tipoembalagem t on t.id = produto.id_tipoembalagem";

            var filtro = string.Empty;

            // nivel 1 to 5 adds equality filters from mercadologico1 up to that level; for
            // example, nivel 3 requires mercadologico1, 2 and 3 to match. nivel 0, the default, or
            // any other value leaves filtro empty, so all products are returned.
            switch (nivel)
            {
                case 1:
                    filtro = @"AND produto.mercadologico1 = @mercadologico1";
                    break;
                case 2:
                    filtro = @"AND produto.mercadologico1 = @mercadologico1 AND produto.mercadologico2 = @mercadologico2";
                    break;
                case 3:
                    filtro = @"AND produto.mercadologico1 = @mercadologico1 AND produto.mercadologico2 = @mercadologico2 AND produto.mercadologico3 = @mercadologico3";
                    break;
                case 4:
                    filtro = @"AND produto.mercadologico1 = @mercadologico1 AND produto.mercadologico2 = @mercadologico2 AND produto.mercadologico3 = @mercadologico3 AND produto.mercadologico4 = @mercadologico4";
                    break;
                case 5:
                    filtro = @"AND produto.mercadologico1 = @mercadologico1 AND produto.mercadologico2 = @mercadologico2 AND produto.mercadologico3 = @mercadologico3 AND produto.mercadologico4 = @mercadologico4 AND produto.mercadologico5 = @mercadologico5";
                    break;
            }

            // The filter text follows the last INNER JOIN's ON condition and becomes part of it.
            // For an inner join, that drops non-matching products just as a WHERE clause would.
            // The outer GROUP BY then folds the inner rows of each product into one line, and the
            // rows are sorted by description.
            using var command = new NpgsqlCommand(commandText + " " + filtro + " GROUP BY entradasaida.id_produto, produto.descricaocompleta, t.descricao, produto.qtdembalagem ORDER BY produto.descricaocompleta",
                connection);
            AdicionarParametros(command, lojasId, dataInicial, dataFinal);
            // All five category parameters are bound on every call, even when filtro does not
            // reference them. A null argument becomes DBNull, and an SQL equality against NULL
            // matches no row. So nivel 2 with a null mercadologico2 returns an empty collection.
            command.Parameters.Add("mercadologico1", NpgsqlDbType.Integer).Value = (object?)mercadologico1 ?? DBNull.Value;
            command.Parameters.Add("mercadologico2", NpgsqlDbType.Integer).Value = (object?)mercadologico2 ?? DBNull.Value;
            command.Parameters.Add("mercadologico3", NpgsqlDbType.Integer).Value = (object?)mercadologico3 ?? DBNull.Value;
            command.Parameters.Add("mercadologico4", NpgsqlDbType.Integer).Value = (object?)mercadologico4 ?? DBNull.Value;
            command.Parameters.Add("mercadologico5", NpgsqlDbType.Integer).Value = (object?)mercadologico5 ?? DBNull.Value;
            using var reader = command.ExecuteReader();

            while (reader.Read())
            {
                // Columns are read by position in SELECT order. Volume is the packaging
                // description, a slash and qtdembalagem, for example "CX/12".
                entradaSaidaProdutos.Add(new DashboardCompraItemDTO
                {
                    ProdutoId = reader.GetInt32(0),
                    Descricao = reader.GetString(1),
                    Volume = reader.GetString(2),
                    ValorEntrada = reader.GetDecimal(3),
                    ValorSaida = reader.GetDecimal(4),
                    CustoComImposto = reader.GetDecimal(5),
                    ValorVenda = reader.GetDecimal(6),
                    ValorDevolucao = reader.GetDecimal(7)
                });
            }

            return Task.FromResult(entradaSaidaProdutos);
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    private static void AdicionarParametros(NpgsqlCommand command, List<int> lojasId, DateTime dataInicial, DateTime dataFinal)
    {
        command.Parameters.Add("lojasId", NpgsqlDbType.Array | NpgsqlDbType.Integer).Value = lojasId;
        command.Parameters.Add("dataInicial", NpgsqlDbType.Date).Value = dataInicial.Date;
        command.Parameters.Add("dataFinal", NpgsqlDbType.Date).Value = dataFinal.Date;
    }
}

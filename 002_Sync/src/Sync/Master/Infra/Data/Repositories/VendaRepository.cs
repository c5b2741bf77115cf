/*
 * Reads sales, cost, sell-out, return, offer and stock figures from PostgreSQL through Npgsql and
 * maps the result rows into DTOs. Every public method opens its own connection from
 * AppConnection.ConnectionString, builds one SQL text, binds typed parameters, reads columns by
 * position and returns the filled list or object. The work is synchronous, and Task.FromResult
 * only wraps a result that is already complete. Many methods choose SQL fragments from a level
 * number that narrows products through the mercadologico1..5 columns. Two private helpers bind the
 * store-list, period and category parameters that those fragments reference, and the analytics
 * methods at the end share one row reader with a fixed ten-column layout.
 */
using Pelrifen.Domain.Dtos.Analytics;
using Npgsql;
using NpgsqlTypes;
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using VendaCustoDTO = Sync.Master.DTOs.Analytics.VendaCustoDTO;
using EstoqueDTO = Sync.Master.DTOs.Analytics.EstoqueDTO;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Sync.Master.Infra.Data.Repositories
{
    /// <summary>
    /// Declares no fields of its own, and every method creates and disposes its connection, command
    /// and reader inside the call. Calls therefore share no open database objects, and a failed
    /// call leaves nothing open for the next one.
    /// </summary>
    public class VendaRepository : RepositoryBase, IVendaRepository
    {
        /// <summary>
        /// Returns the net sale of one store on one day. The query filters to a single store and
        /// date and groups by both, so the list holds at most one row. It is empty, rather than
        /// holding a zero, when the store has no sale rows that day. Id is always 0 because the SQL
        /// selects a constant. The method finishes before it returns, so any error is thrown at
        /// call time and not when the task is awaited.
        /// </summary>
        public Task<List<VendaOutputDTO>> BuscarPor(int id_loja, DateTime dia)
        {
            try
            {
                List<VendaOutputDTO> lista = new List<VendaOutputDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string sQuery =
                        "SELECT 0 AS id, v.id_loja, v.data, SUM(v.valortotal) AS vendaliquida FROM public.venda v WHERE v.id_loja = @id_loja AND v.data = @dia GROUP BY v.id_loja, v.data";

                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQuery, conn))
                    {
                        npgsqlCommand.Parameters.AddWithValue("id_loja", id_loja);
                        // .Date drops the time part and NpgsqlDbType.Date sends a pure date. A
                        // DateTime of a day at 15:40 therefore still matches the rows stored under
                        // that day in v.data = @dia.
                        npgsqlCommand.Parameters.AddWithValue("dia", NpgsqlDbType.Date, dia.Date);

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            // Each getter reads by ordinal, so the number must follow the SELECT
                            // column order. If the SELECT is reordered, a getter either throws a
                            // cast error or silently fills the wrong property. The same rule holds
                            // for every reader loop in this class.
                            while (dr.Read())
                            {
                                lista.Add
                                (
                                    new VendaOutputDTO()
                                    {
                                        Id = dr.GetInt32(0),
                                        Id_Loja = dr.GetInt32(1),
                                        Data = dr.GetDateTime(2),
                                        VendaLiquida = dr.GetDecimal(3)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere from opening the connection to reading a column is rethrown
                // as a plain Exception that carries only the message text. Callers that catch
                // NpgsqlException or PostgresException by type will not see one from this method,
                // or from any other method here that has this catch.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the sell-out amount earned per day for one store over an inclusive date range,
        /// ordered by day. Only days with at least one sale line of positive quantity produce a
        /// row. Sell-out windows come from the verbasellout tables, joined by product, store and a
        /// date inside the window.
        /// </summary>
        public Task<List<VendaValorSellOutDTO>> BuscarValorSellOutPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<VendaValorSellOutDTO> lista = new List<VendaValorSellOutDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // The innermost query adds up item values per product, window start, window
                    // end and store. The middle query attaches to each positive-quantity sale
                    // every window covering its date, so overlapping windows add together. The
                    // outer query multiplies by quantity and totals per day. Example: 3 units sold
                    // on a day covered by two windows worth 0.50 and 0.20 give 3 × 0.70 = 2.10.
                    string sQuery =
                        "SELECT venda.data, COALESCE(ROUND(SUM(venda.quantidade * valorsellout), 4), 0) AS valorsellout FROM (" +
                        "SELECT venda.data, venda.id_produto, venda.quantidade, SUM(sellout.valor) AS valorsellout FROM public.venda LEFT JOIN (" +
                        "SELECT SUM(vsoi.valor) AS valor, vsoi.id_produto, vso.datainicio, vso.datatermino, vsol.id_loja FROM verbaselloutitem vsoi LEFT JOIN verbasellout vso ON vso.id = vsoi.id_verbasellout LEFT JOIN verbaselloutloja vsol ON vso.id = vsol.id_verbasellout GROUP BY " +
                        "vsoi.id_produto, vso.datainicio, vso.datatermino, vsol.id_loja) AS sellout ON venda.id_produto = sellout.id_produto AND (venda.data BETWEEN sellout.datainicio AND sellout.datatermino) AND venda.id_loja = sellout.id_loja WHERE 1 = 1 AND venda.id_loja = @id_loja AND venda.data BETWEEN @dataInicial AND @dataFinal AND venda.quantidade > 0 " +
                        "GROUP BY venda.data, venda.id_produto, venda.quantidade, venda.custocomimposto) AS venda GROUP BY venda.data ORDER BY venda.data";

                    // The LEFT JOIN keeps sales that fall in no window; their product term is null
                    // and SUM skips it. When no sale of a day had a window, the daily SUM is null
                    // and COALESCE reports 0. Rounding to 4 places happens after summing, inside
                    // COALESCE.
                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQuery, conn))
                    {
                        npgsqlCommand.Parameters.AddWithValue("id_loja", id_loja);
                        // Both bounds pass through .Date and BETWEEN includes them. The whole of
                        // dataFinal's day is counted whatever time it carries, and a dataInicial
                        // later than dataFinal matches nothing.
                        npgsqlCommand.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        npgsqlCommand.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                lista.Add
                                (
                                    new VendaValorSellOutDTO()
                                    {
                                        Data = dr.GetDateTime(0),
                                        ValorSellOut = dr.GetDecimal(1)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Builds one row per category for one store and day. Each row has the net sale, the offer
        /// and non-offer split, cost with and without tax, ICMS and PIS/COFINS debits, the
        /// operating charge and the sell-out value. nivel picks the category depth: 1 (section), 2
        /// (group) or 3 (subgroup). Only those three values assign sQuery. Rows are ordered by
        /// category id.
        /// </summary>
        public Task<List<VendaCustoMercadologicoOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data)
        {
            try
            {
                List<VendaCustoMercadologicoOutputDTO> lista = new List<VendaCustoMercadologicoOutputDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string sQuery = string.Empty;

                    // The three query texts differ only in the mercadologico join. Level n matches
                    // the product's first n code columns and also requires mercadologico.nivel =
                    // n. That condition matters because a deeper category row repeats its
                    // ancestors' leading codes. Without it, a section join would also match every
                    // group and subgroup under that section and count each sale several times.
                    switch (nivel)
                    {
                        // Seção
                        case 1:
                            // The inner query makes one row per sale line, with that line's
                            // sell-out total already summed and COALESCEd to 0. Its inner joins to
                            // produto, comprador, loja and fornecedor drop lines whose product,
                            // buyer, store or product supplier row is missing. The outer query
                            // finds the consumer tax rate for the product in the state of the
                            // store's own supplier record. Lines with no such rate are left out of
                            // every total.
                            sQuery = "SELECT venda.id_loja,venda.id_mercadologico,venda.nivel,venda.data,ROUND(SUM(venda.valortotal),4) AS vendaliquida,SUM(CASE WHEN venda.oferta = True THEN venda.valortotal ELSE 0 END) AS vendacomoferta,SUM(CASE WHEN venda.oferta = False THEN venda.valortotal ELSE 0 END) AS vendasemoferta,ROUND(SUM(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto,ROUND(SUM(venda.custosemimposto * venda.quantidade), 2) AS custosemimposto,ROUND(SUM((venda.valortotal * (venda.icmsdebito / 100))),4) AS icmsdebito,ROUND(SUM(( CASE WHEN a.situacaotributaria = 0 OR a.situacaotributaria = 20 THEN ((venda.valortotal - (venda.valortotal * (venda.icmsdebito / 100))) * (venda.piscofins / 100)) ELSE (venda.valortotal * (venda.piscofins / 100)) END )),4) AS piscofinsdebito,ROUND(SUM(((venda.valortotal * (0.0 / 100)))),4) AS valorparametroadicional,ROUND(SUM((venda.valortotal * (venda.operacional / 100))),4) AS operacional,ROUND(SUM(venda.quantidade * valorsellout),4) AS valorsellout FROM (SELECT venda.id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, venda.data, venda.id_produto, venda.quantidade, venda.custocomimposto, venda.valortotal, venda.oferta, venda.icmsdebito, venda.piscofins, venda.operacional, COALESCE(SUM(sellout.valor), 0) AS valorsellout, venda.custosemimposto, venda.precovenda, comprador.id AS id_comprador, produto.id_fornecedorfabricante, produto.id_tipoembalagem FROM venda INNER JOIN produto ON venda.id_produto = produto.id INNER JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.nivel = 1 INNER JOIN comprador ON comprador.id = venda.id_comprador INNER JOIN loja ON loja.id = venda.id_loja INNER JOIN fornecedor ON fornecedor.id = produto.id_fornecedorfabricante LEFT JOIN ( SELECT  SUM(vsoi.valor) AS valor,  vsoi.id_produto,  vso.datainicio,  vso.datatermino,  vsol.id_loja FROM  verbaselloutitem vsoi LEFT JOIN verbasellout vso ON vso.id = vsoi.id_verbasellout LEFT JOIN verbaselloutloja vsol ON vso.id = vsol.id_verbasellout GROUP BY  vsoi.id_produto,  vso.datainicio,  vso.datatermino,  vsol.id_loja ) AS sellout ON venda.id_produto = sellout.id_produto AND (venda.data BETWEEN sellout.datainicio AND sellout.datatermino) AND venda.id_loja = sellout.id_loja WHERE 1 = 1 AND venda.id_loja = @id_loja AND venda.data = @data AND venda.quantidade > 0 GROUP BY venda.id, venda.id_loja, mercadologico.id, mercadologico.nivel, venda.data, venda.id_produto, venda.quantidade, venda.custocomimposto, venda.valortotal, venda.oferta, venda.icmsdebito, venda.piscofins, venda.operacional, venda.custosemimposto, venda.precovenda, comprador.id,   produto.id_fornecedorfabricante, produto.id_tipoembalagem) AS venda INNER JOIN loja AS l ON l.id = venda.id_loja INNER JOIN fornecedor fl ON fl.id = l.id_fornecedor INNER JOIN produtoaliquota AS pa ON pa.id_produto = venda.id_produto AND pa.id_estado = fl.id_estado INNER JOIN aliquota AS a ON a.id = pa.id_aliquotaconsumidor GROUP BY venda.id_loja, venda.id_mercadologico, venda.nivel, venda.data ORDER BY venda.id_mercadologico";
                            break;
                        // Grupo
                        case 2:
                            // Column formulas are the same at every level. ICMS debit is
                            // valortotal × icmsdebito / 100. PIS/COFINS is taken on the value net
                            // of ICMS when situacaotributaria is 0 or 20, and on the full value
                            // otherwise. Example: a 100.00 line with ICMS 18 and PIS/COFINS 9.25
                            // gives ICMS 18.0000, and PIS/COFINS of (100 − 18) × 0.0925 = 7.5850
                            // in the first case or 9.2500 in the second. Operacional is valortotal
                            // × operacional / 100.
                            sQuery = "SELECT venda.id_loja,venda.id_mercadologico,venda.nivel,venda.data,ROUND(SUM(venda.valortotal),4) AS vendaliquida,SUM(CASE WHEN venda.oferta = True THEN venda.valortotal ELSE 0 END) AS vendacomoferta,SUM(CASE WHEN venda.oferta = False THEN venda.valortotal ELSE 0 END) AS vendasemoferta,ROUND(SUM(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto,ROUND(SUM(venda.custosemimposto * venda.quantidade), 2) AS custosemimposto,ROUND(SUM((venda.valortotal * (venda.icmsdebito / 100))),4) AS icmsdebito,ROUND(SUM(( CASE WHEN a.situacaotributaria = 0 OR a.situacaotributaria = 20 THEN ((venda.valortotal - (venda.valortotal * (venda.icmsdebito / 100))) * (venda.piscofins / 100)) ELSE (venda.valortotal * (venda.piscofins / 100)) END )),4) AS piscofinsdebito,ROUND(SUM(((venda.valortotal * (0.0 / 100)))),4) AS valorparametroadicional,ROUND(SUM((venda.valortotal * (venda.operacional / 100))),4) AS operacional,ROUND(SUM(venda.quantidade * valorsellout),4) AS valorsellout FROM (SELECT venda.id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, venda.data, venda.id_produto, venda.quantidade, venda.custocomimposto, venda.valortotal, venda.oferta, venda.icmsdebito, venda.piscofins, venda.operacional, COALESCE(SUM(sellout.valor), 0) AS valorsellout, venda.custosemimposto, venda.precovenda, comprador.id AS id_comprador, produto.id_fornecedorfabricante, produto.id_tipoembalagem FROM venda INNER JOIN produto ON venda.id_produto = produto.id INNER JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.nivel = 2 INNER JOIN comprador ON comprador.id = venda.id_comprador INNER JOIN loja ON loja.id = venda.id_loja INNER JOIN fornecedor ON fornecedor.id = produto.id_fornecedorfabricante LEFT JOIN ( SELECT  SUM(vsoi.valor) AS valor,  vsoi.id_produto,  vso.datainicio,  vso.datatermino,  vsol.id_loja FROM  verbaselloutitem vsoi LEFT JOIN verbasellout vso ON vso.id = vsoi.id_verbasellout LEFT JOIN verbaselloutloja vsol ON vso.id = vsol.id_verbasellout GROUP BY  vsoi.id_produto,  vso.datainicio,  vso.datatermino,  vsol.id_loja ) AS sellout ON venda.id_produto = sellout.id_produto AND (venda.data BETWEEN sellout.datainicio AND sellout.datatermino) AND venda.id_loja = sellout.id_loja WHERE 1 = 1 AND venda.id_loja = @id_loja AND venda.data = @data AND venda.quantidade > 0 GROUP BY venda.id, venda.id_loja, mercadologico.id, mercadologico.nivel, venda.data, venda.id_produto, venda.quantidade, venda.custocomimposto, venda.valortotal, venda.oferta, venda.icmsdebito, venda.piscofins, venda.operacional, venda.custosemimposto, venda.precovenda, comprador.id,   produto.id_fornecedorfabricante, produto.id_tipoembalagem) AS venda INNER JOIN loja AS l ON l.id = venda.id_loja INNER JOIN fornecedor fl ON fl.id = l.id_fornecedor INNER JOIN produtoaliquota AS pa ON pa.id_produto = venda.id_produto AND pa.id_estado = fl.id_estado INNER JOIN aliquota AS a ON a.id = pa.id_aliquotaconsumidor GROUP BY venda.id_loja, venda.id_mercadologico, venda.nivel, venda.data ORDER BY venda.id_mercadologico";
                            break;
                        // Subgrupo
                        case 3:
                            // valorparametroadicional multiplies by 0.0 / 100, so it comes out 0
                            // at every level. Costs are rounded to 2 places and the tax, net-sale
                            // and sell-out figures to 4. The offer and non-offer sums are not
                            // rounded. A line whose oferta is null falls into neither of them.
                            sQuery = "SELECT venda.id_loja,venda.id_mercadologico,venda.nivel,venda.data,ROUND(SUM(venda.valortotal),4) AS vendaliquida,SUM(CASE WHEN venda.oferta = True THEN venda.valortotal ELSE 0 END) AS vendacomoferta,SUM(CASE WHEN venda.oferta = False THEN venda.valortotal ELSE 0 END) AS vendasemoferta,ROUND(SUM(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto,ROUND(SUM(venda.custosemimposto * venda.quantidade), 2) AS custosemimposto,ROUND(SUM((venda.valortotal * (venda.icmsdebito / 100))),4) AS icmsdebito,ROUND(SUM(( CASE WHEN a.situacaotributaria = 0 OR a.situacaotributaria = 20 THEN ((venda.valortotal - (venda.valortotal * (venda.icmsdebito / 100))) * (venda.piscofins / 100)) ELSE (venda.valortotal * (venda.piscofins / 100)) END )),4) AS piscofinsdebito,ROUND(SUM(((venda.valortotal * (0.0 / 100)))),4) AS valorparametroadicional,ROUND(SUM((venda.valortotal * (venda.operacional / 100))),4) AS operacional,ROUND(SUM(venda.quantidade * valorsellout),4) AS valorsellout FROM (SELECT venda.id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, venda.data, venda.id_produto, venda.quantidade, venda.custocomimposto, venda.valortotal, venda.oferta, venda.icmsdebito, venda.piscofins, venda.operacional, COALESCE(SUM(sellout.valor), 0) AS valorsellout, venda.custosemimposto, venda.precovenda, comprador.id AS id_comprador, produto.id_fornecedorfabricante, produto.id_tipoembalagem FROM venda INNER JOIN produto ON venda.id_produto = produto.id INNER JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3 AND mercadologico.nivel = 3 INNER JOIN comprador ON comprador.id = venda.id_comprador INNER JOIN loja ON loja.id = venda.id_loja INNER JOIN fornecedor ON fornecedor.id = produto.id_fornecedorfabricante LEFT JOIN ( SELECT  SUM(vsoi.valor) AS valor,  vsoi.id_produto,  vso.datainicio,  vso.datatermino,  vsol.id_loja FROM  verbaselloutitem vsoi LEFT JOIN verbasellout vso ON vso.id = vsoi.id_verbasellout LEFT JOIN verbaselloutloja vsol ON vso.id = vsol.id_verbasellout GROUP BY  vsoi.id_produto,  vso.datainicio,  vso.datatermino,  vsol.id_loja ) AS sellout ON venda.id_produto = sellout.id_produto AND (venda.data BETWEEN sellout.datainicio AND sellout.datatermino) AND venda.id_loja = sellout.id_loja WHERE 1 = 1 AND venda.id_loja = @id_loja AND venda.data = @data AND venda.quantidade > 0 GROUP BY venda.id, venda.id_loja, mercadologico.id, mercadologico.nivel, venda.data, venda.id_produto, venda.quantidade, venda.custocomimposto, venda.valortotal, venda.oferta, venda.icmsdebito, venda.piscofins, venda.operacional, venda.custosemimposto, venda.precovenda, comprador.id,   produto.id_fornecedorfabricante, produto.id_tipoembalagem) AS venda INNER JOIN loja AS l ON l.id = venda.id_loja INNER JOIN fornecedor fl ON fl.id = l.id_fornecedor INNER JOIN produtoaliquota AS pa ON pa.id_produto = venda.id_produto AND pa.id_estado = fl.id_estado INNER JOIN aliquota AS a ON a.id = pa.id_aliquotaconsumidor GROUP BY venda.id_loja, venda.id_mercadologico, venda.nivel, venda.data ORDER BY venda.id_mercadologico";
                            break;
                    }

                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQuery, conn))
                    {
                        npgsqlCommand.Parameters.AddWithValue("id_loja", id_loja);
                        // Only id_loja and data are bound; the three query texts use no other
                        // parameter.
                        npgsqlCommand.Parameters.AddWithValue("data", NpgsqlDbType.Date, data.Date);

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                // Fourteen columns are read in SELECT order, from store id at 0 to
                                // sell-out at 13. Adding a column to the query means shifting
                                // these ordinals to match, in all three level variants at once.
                                lista.Add
                                (
                                    new VendaCustoMercadologicoOutputDTO()
                                    {
                                        Id_Loja = dr.GetInt32(0),
                                        Id_Mercadologico = dr.GetInt32(1),
                                        Nivel = dr.GetInt32(2),
                                        Data = dr.GetDateTime(3),
                                        VendaLiquida = dr.GetDecimal(4),
                                        VendaComOferta = dr.GetDecimal(5),
                                        VendaSemOferta = dr.GetDecimal(6),
                                        CustoComImposto = dr.GetDecimal(7),
                                        CustoSemImposto = dr.GetDecimal(8),
                                        IcmsDebito = dr.GetDecimal(9),
                                        PisCofinsDebito = dr.GetDecimal(10),
                                        ValorParametroAdicional = dr.GetDecimal(11),
                                        Operacional = dr.GetDecimal(12),
                                        ValorSellOut = dr.GetDecimal(13)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns, per store and day over an inclusive range, the cost of goods sold with and
        /// without tax, each as unit cost × quantity summed. The store and its supplier record are
        /// LEFT JOINed only to fetch the company name. A missing record keeps the sales and yields
        /// a null name, which the reader maps to null through IsDBNull.
        /// </summary>
        public Task<List<DemonstrativoGerencialVendaCustoOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<DemonstrativoGerencialVendaCustoOutputDTO> lista = new List<DemonstrativoGerencialVendaCustoOutputDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // IN(@id_loja) receives a single int, so it acts as an equality test on one
                    // store. Id is the constant 0. Grouping by razaosocial does not split rows,
                    // because each store links to one supplier record.
                    string sQuery =
                        "SELECT 0 AS id, v.id_loja, f.razaosocial, v.data, SUM(v.custocomimposto * v.quantidade) AS custocomimposto, SUM(v.custosemimposto * v.quantidade) AS custosemimposto FROM public.venda v LEFT JOIN loja ON loja.id = v.id_loja LEFT JOIN fornecedor f ON f.id = loja.id_fornecedor WHERE v.id_loja IN(@id_loja) AND v.data BETWEEN @dataInicial AND @dataFinal GROUP BY v.id_loja, f.razaosocial, v.data ORDER BY id";

                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQuery, conn))
                    {
                        npgsqlCommand.Parameters.AddWithValue("id_loja", id_loja);
                        npgsqlCommand.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        npgsqlCommand.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                lista.Add
                                (
                                    new DemonstrativoGerencialVendaCustoOutputDTO()
                                    {
                                        Id = dr.GetInt32(0),
                                        Id_Loja = dr.GetInt32(1),
                                        RazaoSocial = !dr.IsDBNull(2) ? dr.GetString(2) : null,
                                        Data = dr.GetDateTime(3),
                                        CustoComImposto = dr.GetDecimal(4),
                                        CustoSemImposto = dr.GetDecimal(5)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the daily net sale of one store over an inclusive range, ordered by store and
        /// day. Only days that have sale rows appear. A gap in the dates means no sales that day,
        /// not a zero row.
        /// </summary>
        public Task<List<MonitoramentoOrcamentoAnaliseOutputDTO>> BuscarMonitoramentoOrcamentoAnalisePor(int id_loja, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<MonitoramentoOrcamentoAnaliseOutputDTO> lista = new List<MonitoramentoOrcamentoAnaliseOutputDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string sQuery =
                        "SELECT 0 AS id, venda.id_loja, venda.data, sum(venda.valortotal) AS valor FROM venda WHERE id_loja = @id_loja AND data BETWEEN @dataInicial AND @dataFinal GROUP BY venda.id_loja, venda.data ORDER BY venda.id_loja, venda.data";

                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQuery, conn))
                    {
                        npgsqlCommand.Parameters.AddWithValue("id_loja", id_loja);
                        npgsqlCommand.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        npgsqlCommand.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                lista.Add
                                (
                                    new MonitoramentoOrcamentoAnaliseOutputDTO()
                                    {
                                        Id = dr.GetInt32(0),
                                        Id_Loja = dr.GetInt32(1),
                                        Data = dr.GetDateTime(2),
                                        Valor = dr.GetDecimal(3)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the monthly net sale and cost with tax for a chosen set of categories at level
        /// nivel (1 to 3) in one store. The dataMediaInicial..dataMediaFinal range is inclusive.
        /// Each row is one category and one month, ordered by store, category and month, with Id
        /// fixed at 0.
        /// </summary>
        public Task<List<MonitoramentoOrcamentoVendaCustoMesOutputDTO>> BuscarMonitoramentoOrcamentoVendaCustoMesPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal)
        {
            try
            {
                List<MonitoramentoOrcamentoVendaCustoMesOutputDTO> lista = new List<MonitoramentoOrcamentoVendaCustoMesOutputDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string sQuery = string.Empty;

                    // The LEFT JOINs behave as inner joins here, because the WHERE clause requires
                    // mercadologico.id to be in the list and mercadologico.nivel to equal the
                    // level. Sales whose product matches no listed category are dropped. Only
                    // nivel 1, 2 and 3 assign sQuery.
                    switch (nivel)
                    {

                        // Seção - 1
                        case 1:
                            // date_trunc('month') maps every day of a month to the first of that
                            // month at midnight. A sale on the 17th is totalled with the rest of
                            // its month, and Data holds the 1st. The same expression is repeated
                            // in GROUP BY and ORDER BY so that all three agree.
                            sQuery =
                                "SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, venda.data::timestamp with time zone) AS data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 WHERE venda.id_loja = @id_loja AND data BETWEEN @dataMediaInicial AND @dataMediaFinal AND mercadologico.id = ANY(@mercadologicosId) AND mercadologico.nivel = 1 GROUP BY venda.id_loja, mercadologico.id, (date_trunc('month'::text, venda.data::timestamp with time zone)) ORDER BY venda.id_loja, mercadologico.id, (date_trunc('month'::text, venda.data::timestamp with time zone))";
                            break;

                        // Grupo - 2
                        case 2:
                            sQuery =
                                "SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, venda.data::timestamp with time zone) AS data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 WHERE venda.id_loja = @id_loja AND data BETWEEN @dataMediaInicial AND @dataMediaFinal AND mercadologico.id = ANY(@mercadologicosId) AND mercadologico.nivel = 2 GROUP BY venda.id_loja, mercadologico.id, (date_trunc('month'::text, venda.data::timestamp with time zone)) ORDER BY venda.id_loja, mercadologico.id, (date_trunc('month'::text, venda.data::timestamp with time zone))";
                            break;

                        // Subgrupo - 3
                        case 3:
                            sQuery =
                                "SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, date_trunc('month'::text, venda.data::timestamp with time zone) AS data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3 WHERE venda.id_loja = @id_loja AND data BETWEEN @dataMediaInicial AND @dataMediaFinal AND mercadologico.id = ANY(@mercadologicosId) AND mercadologico.nivel = 3 GROUP BY venda.id_loja, mercadologico.id, (date_trunc('month'::text, venda.data::timestamp with time zone)) ORDER BY venda.id_loja, mercadologico.id, (date_trunc('month'::text, venda.data::timestamp with time zone))";
                            break;
                    }

                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQuery, conn))
                    {
                        npgsqlCommand.Parameters.AddWithValue("id_loja", id_loja);
                        npgsqlCommand.Parameters.AddWithValue("dataMediaInicial", NpgsqlDbType.Date, dataMediaInicial.Date);
                        npgsqlCommand.Parameters.AddWithValue("dataMediaFinal", NpgsqlDbType.Date, dataMediaFinal.Date);
                        // The id list is sent as an integer array for ANY(@mercadologicosId). An
                        // empty list matches no category and returns no rows. A category id listed
                        // twice still yields one row per month.
                        npgsqlCommand.Parameters.AddWithValue("mercadologicosId", mercadologicosId?.ToArray());

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                lista.Add
                                (
                                    new MonitoramentoOrcamentoVendaCustoMesOutputDTO()
                                    {
                                        Id = dr.GetInt32(0),
                                        Id_Loja = dr.GetInt32(1),
                                        Id_Mercadologico = dr.GetInt32(2),
                                        Nivel = dr.GetInt32(3),
                                        Data = dr.GetDateTime(4),
                                        VendaLiquida = dr.GetDecimal(5),
                                        CustoComImposto = dr.GetDecimal(6)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Daily version of the monthly query above. It returns net sale and cost per selected
        /// category and per day over an inclusive range, with the same level rules for nivel and
        /// the same array filter on mercadologicosId. Only days on which a selected category sold
        /// appear.
        /// </summary>
        public Task<List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO>> BuscarMonitoramentoOrcamentoVendaCustoDiaPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO> lista = new List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string sQuery = string.Empty;

                    // Level n joins on the first n product codes. The WHERE test on
                    // mercadologico.nivel keeps a sale from matching deeper categories that share
                    // those codes, which would repeat its value.
                    switch (nivel)
                    {

                        // Seção - 1
                        case 1:
                            sQuery =
                                "SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, venda.data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 WHERE id_loja = @id_loja AND data BETWEEN @dataInicial AND @dataFinal AND mercadologico.id = ANY(@mercadologicosId) AND mercadologico.nivel = 1 GROUP BY venda.id_loja, mercadologico.id, venda.data ORDER BY venda.id_loja, mercadologico.id, venda.data";
                            break;

                        // Grupo - 2
                        case 2:
                            sQuery =
                                "SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, venda.data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 WHERE id_loja = @id_loja AND data BETWEEN @dataInicial AND @dataFinal AND mercadologico.id = ANY(@mercadologicosId) AND mercadologico.nivel = 2 GROUP BY venda.id_loja, mercadologico.id, venda.data ORDER BY venda.id_loja, mercadologico.id, venda.data";
                            break;

                        // Subgrupo - 3
                        case 3:
                            sQuery =
                                "SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, venda.data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3 WHERE id_loja = @id_loja AND data BETWEEN @dataInicial AND @dataFinal AND mercadologico.id = ANY(@mercadologicosId) AND mercadologico.nivel = 3 GROUP BY venda.id_loja, mercadologico.id, venda.data ORDER BY venda.id_loja, mercadologico.id, venda.data";
                            break;
                    }

                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQuery, conn))
                    {
                        npgsqlCommand.Parameters.AddWithValue("id_loja", id_loja);
                        npgsqlCommand.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        npgsqlCommand.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);
                        // As in the monthly query, an empty mercadologicosId gives an empty
                        // result, because ANY over an empty array is false for every row.
                        npgsqlCommand.Parameters.AddWithValue("mercadologicosId", mercadologicosId?.ToArray());

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                lista.Add
                                (
                                    new MonitoramentoOrcamentoVendaCustoDiaOutputDTO()
                                    {
                                        Id = dr.GetInt32(0),
                                        Id_Loja = dr.GetInt32(1),
                                        Id_Mercadologico = dr.GetInt32(2),
                                        Nivel = dr.GetInt32(3),
                                        Data = dr.GetDateTime(4),
                                        VendaLiquida = dr.GetDecimal(5),
                                        CustoComImposto = dr.GetDecimal(6)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same per-category figures as the range overload, restricted to exactly one day. The
        /// result has at most one row per selected category, since store and date are fixed and the
        /// rows are grouped by category.
        /// </summary>
        public Task<List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO>> BuscarMonitoramentoOrcamentoVendaCustoDiaPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dia)
        {
            try
            {
                List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO> lista = new List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string sQuery = string.Empty;

                    switch (nivel)
                    {

                        // Seção - 1
                        case 1:
                            sQuery =
                                "SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, venda.data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 WHERE id_loja = @id_loja AND data = @dia AND mercadologico.id = ANY(@mercadologicosId) AND mercadologico.nivel = 1 GROUP BY venda.id_loja, mercadologico.id, venda.data ORDER BY venda.id_loja, mercadologico.id, venda.data";
                            break;

                        // Grupo - 2
                        case 2:
                            sQuery =
                                "SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, venda.data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 WHERE id_loja = @id_loja AND data = @dia AND mercadologico.id = ANY(@mercadologicosId) AND mercadologico.nivel = 2 GROUP BY venda.id_loja, mercadologico.id, venda.data ORDER BY venda.id_loja, mercadologico.id, venda.data";
                            break;

                        // Subgrupo - 3
                        case 3:
                            sQuery =
                                "SELECT 0 AS id, venda.id_loja, mercadologico.id AS id_mercadologico, mercadologico.nivel, venda.data, sum(venda.valortotal) AS vendaliquida, round(sum(venda.custocomimposto * venda.quantidade), 2) AS custocomimposto FROM venda LEFT JOIN produto ON produto.id = venda.id_produto LEFT JOIN mercadologico ON mercadologico.mercadologico1 = produto.mercadologico1 AND mercadologico.mercadologico2 = produto.mercadologico2 AND mercadologico.mercadologico3 = produto.mercadologico3 WHERE id_loja = @id_loja AND data = @dia AND mercadologico.id = ANY(@mercadologicosId) AND mercadologico.nivel = 3 GROUP BY venda.id_loja, mercadologico.id, venda.data ORDER BY venda.id_loja, mercadologico.id, venda.data";
                            break;
                    }

                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQuery, conn))
                    {
                        npgsqlCommand.Parameters.AddWithValue("id_loja", id_loja);
                        // The single day goes in as a pure date, so the time of dia plays no part
                        // in the equality test on venda.data.
                        npgsqlCommand.Parameters.AddWithValue("dia", NpgsqlDbType.Date, dia.Date);
                        npgsqlCommand.Parameters.AddWithValue("mercadologicosId", mercadologicosId?.ToArray());

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                lista.Add
                                (
                                    new MonitoramentoOrcamentoVendaCustoDiaOutputDTO()
                                    {
                                        Id = dr.GetInt32(0),
                                        Id_Loja = dr.GetInt32(1),
                                        Id_Mercadologico = dr.GetInt32(2),
                                        Nivel = dr.GetInt32(3),
                                        Data = dr.GetDateTime(4),
                                        VendaLiquida = dr.GetDecimal(5),
                                        CustoComImposto = dr.GetDecimal(6)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #region Web - Analytics

        // Lista Produtos Venda //
        public Task<Collection<ListaProdutoDTO>> BuscarListaVendaProdutoPor(List<int>? lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0)
        {
            // Ranks products by net sale across the stores in lojasId over an inclusive period,
            // optionally narrowed to one category path, and returns at most top rows. The base
            // SELECT ends at the period test. The level fragment, GROUP BY, ORDER BY and LIMIT are
            // appended after spaces, so each fragment starts with AND and adds only conditions.
            try
            {
                Collection<ListaProdutoDTO> lista = new Collection<ListaProdutoDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string sQueryBasica =
                        "SELECT v.id_produto, p.descricaocompleta, COALESCE(SUM(v.quantidade), 0) AS Quantidade, COALESCE(SUM(v.valortotal), 0) AS Valor FROM public.venda v INNER JOIN public.produto p on p.id = v.id_produto WHERE v.id_loja = ANY(@lojasId) AND v.data BETWEEN @dataInicial AND @dataFinal";

                    string sQuery = string.Empty;

                    // nivel n adds equality tests on mercadologico1 through mercadologicoN, so the
                    // caller must pass codes for every level up to n. A null code is bound as
                    // NULL, and p.mercadologicoN = NULL is never true, so that call returns an
                    // empty list. nivel 0, the default, or any value above 5 adds no category
                    // test.
                    switch (nivel)
                    {
                        // Seção - 1 //
                        case 1:
                            sQuery = "AND p.mercadologico1 = @mercadologico1";
                            break;
                        // Grupo - 2 //
                        case 2:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                            break;
                        // Subgrupo - 3 //
                        case 3:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                            break;
                        // Categoria - 4 //
                        case 4:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                            break;
                        // Segmento - 5 //
                        case 5:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                            break;
                    }

                    // LIMIT takes top, whose default is 0, and LIMIT 0 returns no rows; callers
                    // must pass a positive top to get any result. PostgreSQL rejects a negative
                    // LIMIT with an error, which reaches the caller through the catch below. Ties
                    // in Valor come back in no fixed order.
                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQueryBasica + " " + sQuery + " GROUP BY v.id_produto, p.descricaocompleta ORDER BY Valor DESC LIMIT @top", conn))
                    {
                        // The store, period and all five category parameters are bound whatever
                        // nivel is. Each query text references only the ones its fragment uses.
                        AdicionarParametrosPeriodoLojas(npgsqlCommand, lojasId, dataInicial, dataFinal);
                        AdicionarParametrosMercadologico(npgsqlCommand, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);
                        npgsqlCommand.Parameters.AddWithValue("top", top);

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                // The quantity sum is read as a 64-bit integer, unlike the decimal
                                // reads of quantity sums elsewhere in this class. The description
                                // is read without a null check, so it relies on descricaocompleta
                                // being filled.
                                lista.Add
                                (
                                    new ListaProdutoDTO()
                                    {
                                        ProdutoId = dr.GetInt32(0),
                                        Descricao = dr.GetString(1),
                                        Quantidade = dr.GetInt64(2),
                                        Valor = dr.GetDecimal(3)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        // Lista Produtos Contribuicao //
        public Task<Collection<ListaProdutoDTO>> BuscarListaContribuicaoProdutoPor(List<int>? lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0)
        {
            // Same ranking as the net-sale list above, but by contribution: net sale minus cost
            // with tax × quantity, summed per product. Example: 10 units sold for 50.00 at a unit
            // cost of 3.20 give 50.00 − 32.00 = 18.00. Products sold below cost have negative
            // values and sort last under ORDER BY Valor DESC.
            try
            {
                Collection<ListaProdutoDTO> lista = new Collection<ListaProdutoDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string sQueryBasica =
                        "SELECT v.id_produto, p.descricaocompleta, COALESCE(SUM(v.quantidade), 0) AS Quantidade, COALESCE((SUM(v.valortotal) - SUM(v.custocomimposto * v.quantidade)), 0) AS Valor FROM public.venda v INNER JOIN public.produto p on p.id = v.id_produto WHERE v.id_loja = ANY(@lojasId) AND v.data BETWEEN @dataInicial AND @dataFinal";

                    string sQuery = string.Empty;

                    // The level fragments match the other web queries: nivel n requires the first
                    // n category codes, nivel 0 filters nothing, and any null code required by the
                    // chosen level empties the result.
                    switch (nivel)
                    {
                        // Seção - 1 //
                        case 1:
                            sQuery = "AND p.mercadologico1 = @mercadologico1";
                            break;
                        // Grupo - 2 //
                        case 2:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                            break;
                        // Subgrupo - 3 //
                        case 3:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                            break;
                        // Categoria - 4 //
                        case 4:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                            break;
                        // Segmento - 5 //
                        case 5:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                            break;
                    }

                    // As with the net-sale list, LIMIT @top returns nothing for the default top of
                    // 0.
                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQueryBasica + " " + sQuery + " GROUP BY v.id_produto, p.descricaocompleta ORDER BY Valor DESC LIMIT @top", conn))
                    {
                        AdicionarParametrosPeriodoLojas(npgsqlCommand, lojasId, dataInicial, dataFinal);
                        AdicionarParametrosMercadologico(npgsqlCommand, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);
                        npgsqlCommand.Parameters.AddWithValue("top", top);

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                lista.Add
                                (
                                    new ListaProdutoDTO()
                                    {
                                        ProdutoId = dr.GetInt32(0),
                                        Descricao = dr.GetString(1),
                                        Quantidade = dr.GetInt64(2),
                                        Valor = dr.GetDecimal(3)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Totals net sale, offer sale and cost with tax for the filtered stores, period and
        /// category path into one object. An aggregate with no GROUP BY always yields exactly one
        /// row, and COALESCE turns the null sums of an empty match into 0. The loop therefore runs
        /// once, and a period with no sales returns zeros instead of an empty result.
        /// </summary>
        public Task<VendaCustoDTO> BuscarVendaCustoTotalPor(List<int>? lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                VendaCustoDTO vendaCusto = new VendaCustoDTO();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string sQueryBasica =
                        "SELECT COALESCE(SUM(v.valortotal), 0) AS vendaliquida, COALESCE(SUM(CASE WHEN v.oferta = True THEN v.valortotal ELSE 0 END), 0) AS vendaoferta, COALESCE(SUM(v.custocomimposto * v.quantidade), 0) AS custocomimposto FROM public.venda v INNER JOIN public.produto p on p.id = v.id_produto WHERE v.id_loja = ANY(@lojasId) AND v.data BETWEEN @dataInicial AND @dataFinal";

                    string sQuery = string.Empty;

                    switch (nivel)
                    {
                        // Seção - 1 //
                        case 1:
                            sQuery = "AND p.mercadologico1 = @mercadologico1";
                            break;
                        // Grupo - 2 //
                        case 2:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                            break;
                        // Subgrupo - 3 //
                        case 3:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                            break;
                        // Categoria - 4 //
                        case 4:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                            break;
                        // Segmento - 5 //
                        case 5:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                            break;
                    }

                    // No GROUP BY is appended here, so the level fragment is the last text of the
                    // statement and the result stays a single row.
                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQueryBasica + " " + sQuery, conn))
                    {
                        AdicionarParametrosPeriodoLojas(npgsqlCommand, lojasId, dataInicial, dataFinal);
                        AdicionarParametrosMercadologico(npgsqlCommand, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                // Only the three figures are filled; the remaining properties of
                                // the new VendaCustoDTO keep whatever values its constructor gives
                                // them.
                                vendaCusto.VendaLiquida = dr.GetDecimal(0);
                                vendaCusto.VendaComOferta = dr.GetDecimal(1);
                                vendaCusto.CustoComImposto = dr.GetDecimal(2);
                            }
                        }
                    }
                    return Task.FromResult(vendaCusto);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same figures as the total above, split by store. Only stores with at least one matching
        /// sale line appear. A store in lojasId that has no sales in the period is absent, so
        /// callers that join against the store list must treat a missing store as zero.
        /// </summary>
        public Task<Collection<VendaCustoDTO>> BuscarVendaCustoGrupoLojaPor(List<int>? lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<VendaCustoDTO> lista = new Collection<VendaCustoDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string sQueryBasica =
                        "SELECT v.id_loja, COALESCE(SUM(v.valortotal), 0) AS vendaliquida, COALESCE(SUM(CASE WHEN v.oferta = True THEN v.valortotal ELSE 0 END), 0) AS vendaoferta, COALESCE(SUM(v.custocomimposto * v.quantidade), 0) AS custocomimposto FROM public.venda v INNER JOIN public.produto p on p.id = v.id_produto WHERE v.id_loja = ANY(@lojasId) AND v.data BETWEEN @dataInicial AND @dataFinal";

                    string sQuery = string.Empty;

                    switch (nivel)
                    {
                        // Seção - 1 //
                        case 1:
                            sQuery = "AND p.mercadologico1 = @mercadologico1";
                            break;
                        // Grupo - 2 //
                        case 2:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                            break;
                        // Subgrupo - 3 //
                        case 3:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                            break;
                        // Categoria - 4 //
                        case 4:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                            break;
                        // Segmento - 5 //
                        case 5:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                            break;
                    }

                    // Grouping by v.id_loja alone gives one row per store; the rows are not
                    // ordered.
                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQueryBasica + " " + sQuery + " GROUP BY v.id_loja", conn))
                    {
                        AdicionarParametrosPeriodoLojas(npgsqlCommand, lojasId, dataInicial, dataFinal);
                        AdicionarParametrosMercadologico(npgsqlCommand, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                lista.Add
                                (
                                    new VendaCustoDTO()
                                    {
                                        Id_Loja = dr.GetInt32(0),
                                        VendaLiquida = dr.GetDecimal(1),
                                        VendaComOferta = dr.GetDecimal(2),
                                        CustoComImposto = dr.GetDecimal(3)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lists every matching product with packaging text, quantity, net sale, number of distinct
        /// sale days and cost with tax, ordered by net sale descending. The inner join to
        /// tipoembalagem drops any product whose packaging type row is missing.
        /// </summary>
        public Task<Collection<VendaCustoDTO>> BuscarVendaCustoGrupoProdutoPor(List<int>? lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<VendaCustoDTO> lista = new Collection<VendaCustoDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // CONCAT joins the packaging description and the pack quantity with a slash. A
                    // description UN with quantity 1 gives UN/1, and a null part is treated as
                    // empty text. quantidadediasvendido counts distinct sale dates, so five sale
                    // lines spread over three days give 3.
                    string sQueryBasica =
                        "SELECT v.id_produto, p.descricaocompleta, CONCAT(t.descricao, '/', p.qtdembalagem) AS embalagem, COALESCE(SUM(v.quantidade), 0) AS quantidade, COALESCE(SUM(v.valortotal), 0) AS vendaliquida, COALESCE(COUNT(DISTINCT(v.data)), 0) AS quantidadediasvendido, COALESCE(SUM(v.custocomimposto * v.quantidade), 0) AS custocomimposto FROM public.venda v INNER JOIN public.produto p on p.id = v.id_produto INNER JOIN public.tipoembalagem t on t.id = p.id_tipoembalagem WHERE v.id_loja = ANY(@lojasId) AND v.data BETWEEN @dataInicial AND @dataFinal";

                    string sQuery = string.Empty;

                    switch (nivel)
                    {
                        // Seção - 1 //
                        case 1:
                            sQuery = "AND p.mercadologico1 = @mercadologico1";
                            break;
                        // Grupo - 2 //
                        case 2:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                            break;
                        // Subgrupo - 3 //
                        case 3:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                            break;
                        // Categoria - 4 //
                        case 4:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                            break;
                        // Segmento - 5 //
                        case 5:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                            break;
                    }

                    // t.descricao and p.qtdembalagem are grouped because they feed the embalagem
                    // expression, and PostgreSQL requires every non-aggregated column in GROUP BY.
                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQueryBasica + " " + sQuery + " GROUP BY v.id_produto, p.descricaocompleta, t.descricao, p.qtdembalagem ORDER BY vendaliquida DESC", conn))
                    {
                        AdicionarParametrosPeriodoLojas(npgsqlCommand, lojasId, dataInicial, dataFinal);
                        AdicionarParametrosMercadologico(npgsqlCommand, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                lista.Add
                                (
                                    new VendaCustoDTO()
                                    {
                                        ProdutoId = dr.GetInt32(0),
                                        Descricao = dr.GetString(1),
                                        Volume = dr.GetString(2),
                                        Quantidade = dr.GetDecimal(3),
                                        VendaLiquida = dr.GetDecimal(4),
                                        QuantidadeDiasVendido = dr.GetDecimal(5),
                                        CustoComImposto = dr.GetDecimal(6)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Uses two separate levels. tipoExibicao selects the category depth that rows are grouped
        /// and labelled by; nivel, together with the mercadologico codes, selects how deep the
        /// filter reaches. A call can, for example, filter to one section (nivel 1) and show its
        /// subgroups (tipoExibicao 3). Both default to 1.
        /// </summary>
        public Task<Collection<VendaCustoDTO>> BuscarVendaCustoGrupoMercadologicoPor(List<int>? lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 1, int tipoExibicao = 1)
        {
            try
            {
                Collection<VendaCustoDTO> lista = new Collection<VendaCustoDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string campoMercadologicoId = string.Empty;
                    string inner = string.Empty;
                    string groupBy = string.Empty;
                    string where = string.Empty;

                    // Each case sets three matching pieces for the SQL template: the code columns
                    // to group by, the formatted code column and the join on the first n product
                    // codes. groupBy and campoMercadologicoId end in a comma because the template
                    // places further columns after them.
                    switch (tipoExibicao)
                    {
                        case 1:
                            groupBy = "m.mercadologico1,";
                            // to_char with '000' pads to three digits behind a leading sign
                            // position. mercadologico1 = 5 gives ' 005', and at level 2 with
                            // mercadologico2 = 12 the joined code reads ' 005. 012'. The formatted
                            // text is read into Mercadologico.
                            campoMercadologicoId = "to_char(m.mercadologico1, '000') AS mercadologicoId,";
                            inner = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1";
                            break;
                        case 2:
                            groupBy = "m.mercadologico1, m.mercadologico2,";
                            campoMercadologicoId = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000')) AS mercadologicoId,";
                            inner = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2";
                            break;
                        case 3:
                            groupBy = "m.mercadologico1, m.mercadologico2, m.mercadologico3,";
                            campoMercadologicoId = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000')) AS mercadologicoId,";
                            inner = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3";
                            break;
                        case 4:
                            groupBy = "m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4,";
                            campoMercadologicoId = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000')) AS mercadologicoId,";
                            inner = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 AND m.mercadologico4 = p.mercadologico4";
                            break;
                        case 5:
                            groupBy = "m.mercadologico1, m.mercadologico2, m.mercadologico3, m.mercadologico4, m.mercadologico5,";
                            campoMercadologicoId = "CONCAT(to_char(m.mercadologico1, '000'), '.' ,to_char(m.mercadologico2, '000'), '.' ,to_char(m.mercadologico3, '000'), '.' ,to_char(m.mercadologico4, '000'), '.' ,to_char(m.mercadologico5, '000')) AS mercadologicoId,";
                            inner = "INNER JOIN mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 AND m.mercadologico4 = p.mercadologico4 AND m.mercadologico5 = p.mercadologico5";
                            break;
                    }

                    // The category filter is built only when mercadologico1 is positive. A null or
                    // zero first code leaves where empty, so every product of the stores and
                    // period is grouped whatever nivel says. With a positive first code, nivel
                    // adds equality tests down to that level, as in the other web queries.
                    if (mercadologico1 > 0 && mercadologico1 != null)
                    {
                        switch (nivel)
                        {
                            // Seção - 1 //
                            case 1:
                                where = "AND p.mercadologico1 = @mercadologico1";
                                break;
                            // Grupo - 2 //
                            case 2:
                                where = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                                break;
                            // Subgrupo - 3 //
                            case 3:
                                where = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                                break;
                            // Categoria - 4 //
                            case 4:
                                where = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                                break;
                            // Segmento - 5 //
                            case 5:
                                where = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                                break;
                        }
                    }

                    // Joining on the leading codes alone would also match deeper category rows
                    // that share those codes. Keeping only rows whose m.nivel equals tipoExibicao
                    // gives each sale one category row, so its value is counted once. The
                    // interpolated pieces are fixed strings from the switches above, and every
                    // caller value is bound as a parameter.
                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand($"SELECT m.id, {campoMercadologicoId} m.descricao, COALESCE(SUM(v.quantidade), 0) AS quantidade, COALESCE(SUM(v.valortotal), 0) AS vendaliquida, COALESCE(SUM(v.custocomimposto * v.quantidade), 0) AS custocomimposto FROM public.venda v INNER JOIN public.produto p on p.id = v.id_produto {inner} WHERE v.id_loja = ANY(@lojasId) AND v.data BETWEEN @dataInicial AND @dataFinal {where} AND m.nivel = @tipoExibicao GROUP BY m.id, {groupBy} m.descricao ORDER BY m.descricao", conn))
                    {
                        AdicionarParametrosPeriodoLojas(npgsqlCommand, lojasId, dataInicial, dataFinal);
                        AdicionarParametrosMercadologico(npgsqlCommand, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);
                        // tipoExibicao is bound as an int for m.nivel and is also used above to
                        // choose the interpolated fragments, so both must describe the same level.
                        npgsqlCommand.Parameters.AddWithValue("tipoExibicao", tipoExibicao);

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                lista.Add
                                (
                                    new VendaCustoDTO()
                                    {
                                        MercadologicoId = dr.GetInt32(0),
                                        Mercadologico = dr.GetString(1),
                                        Descricao = dr.GetString(2),
                                        Quantidade = dr.GetDecimal(3),
                                        VendaLiquida = dr.GetDecimal(4),
                                        CustoComImposto = dr.GetDecimal(5)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the net sale and cost with tax of one store over an inclusive period. As with
        /// the multi-store total, the aggregate without GROUP BY always returns one row, and
        /// COALESCE turns an empty period into zeros.
        /// </summary>
        public Task<VendaCustoDTO> BuscarVendaCustoPor(int lojaId, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                VendaCustoDTO vendaCusto = new VendaCustoDTO();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand("SELECT COALESCE(SUM(v.valortotal), 0) AS vendaliquida, COALESCE(SUM(v.custocomimposto * v.quantidade), 0) AS custocomimposto FROM public.venda v WHERE v.id_loja = @lojaId AND v.data BETWEEN @dataInicial AND @dataFinal", conn))
                    {
                        npgsqlCommand.Parameters.AddWithValue("lojaId", lojaId);
                        npgsqlCommand.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
                        npgsqlCommand.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                vendaCusto.VendaLiquida = dr.GetDecimal(0);
                                vendaCusto.CustoComImposto = dr.GetDecimal(1);
                            }
                        }
                    }
                    return Task.FromResult(vendaCusto);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public Task<Collection<ProdutoEvolucaoPrecoDTO>> BuscarProdutoEvolucaoPrecoPor(List<int>? lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<ProdutoEvolucaoPrecoDTO> lista = new Collection<ProdutoEvolucaoPrecoDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // Takes each product's highest unit sale price per month over the stores and
                    // period. Example: prices of 4.50, 4.99 and 4.79 sold in one month give 4.99
                    // for that month. A product with no sale in a month has no row for it.
                    string sQueryBasica =
                        "SELECT v.id_produto, p.descricaocompleta, DATE_TRUNC('month', v.data) AS periodo, MAX(v.precovenda) AS precovenda FROM public.venda v INNER JOIN public.produto p ON p.id = v.id_produto WHERE v.id_loja = ANY(@lojasId) AND v.data BETWEEN @dataInicial AND @dataFinal";

                    string sQuery = string.Empty;

                    switch (nivel)
                    {
                        // Seção - 1 //
                        case 1:
                            sQuery = "AND p.mercadologico1 = @mercadologico1";
                            break;
                        // Grupo - 2 //
                        case 2:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                            break;
                        // Subgrupo - 3 //
                        case 3:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                            break;
                        // Categoria - 4 //
                        case 4:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                            break;
                        // Segmento - 5 //
                        case 5:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                            break;
                    }

                    // ORDER BY covers only the product id. Callers that need a product's months in
                    // sequence must sort them by Periodo themselves.
                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQueryBasica + " " + sQuery + " GROUP BY v.id_produto, p.descricaocompleta, DATE_TRUNC('month', v.data) ORDER BY v.id_produto", conn))
                    {
                        AdicionarParametrosPeriodoLojas(npgsqlCommand, lojasId, dataInicial, dataFinal);
                        AdicionarParametrosMercadologico(npgsqlCommand, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                lista.Add
                                (
                                    new ProdutoEvolucaoPrecoDTO()
                                    {
                                        ProdutoId = dr.GetInt32(0),
                                        Descricao = dr.GetString(1),
                                        Periodo = dr.GetDateTime(2),
                                        PrecoVenda = dr.GetDecimal(3)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sums, per store, the value of outgoing invoice items whose exit type is listed in
        /// entradasaidatipodevolucaovenda. Only invoices with both status columns equal to 1 count.
        /// The period is tested on the invoice's datasaida, and the category path filters through
        /// the item's product.
        /// </summary>
        public Task<Collection<VendaDevolucaoDTO>> BuscarVendaDevolucaoPor(List<int>? lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                Collection<VendaDevolucaoDTO> lista = new Collection<VendaDevolucaoDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    string sQueryBasica =
                        "SELECT ns.id_loja, SUM(nsi.valortotal) AS valortotal FROM notasaidaitem AS nsi INNER JOIN notasaida AS ns ON ns.id = nsi.id_notasaida INNER JOIN produto AS p ON p.id = nsi.id_produto WHERE ns.id_situacaonotasaida = 1 AND ns.id_situacaonfe = 1 AND nsi.id_tiposaida IN (SELECT id_tiposaida FROM entradasaidatipodevolucaovenda) AND ns.id_loja = ANY(@lojasId) AND ns.datasaida BETWEEN @dataInicial AND @dataFinal";

                    string sQuery = string.Empty;

                    switch (nivel)
                    {
                        // Seção - 1 //
                        case 1:
                            sQuery = "AND p.mercadologico1 = @mercadologico1";
                            break;
                        // Grupo - 2 //
                        case 2:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                            break;
                        // Subgrupo - 3 //
                        case 3:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                            break;
                        // Categoria - 4 //
                        case 4:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                            break;
                        // Segmento - 5 //
                        case 5:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                            break;
                    }

                    // Grouping by store alone gives one row per store with returns. Stores without
                    // returns are absent rather than zero.
                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQueryBasica + " " + sQuery + " GROUP BY ns.id_loja", conn))
                    {
                        AdicionarParametrosPeriodoLojas(npgsqlCommand, lojasId, dataInicial, dataFinal);
                        AdicionarParametrosMercadologico(npgsqlCommand, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                lista.Add
                                (
                                    new VendaDevolucaoDTO()
                                    {
                                        Id_Loja = dr.GetInt32(0),
                                        Valor = dr.GetDecimal(1)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lists, per product, the sales made on offer over the stores and period: quantity, value,
        /// cost with tax, lowest, highest and mean unit price, and the number of distinct days
        /// sold. Rows are ordered by product description.
        /// </summary>
        public Task<List<VendaOfertaDTO>> BuscarOfertaPor(List<int>? lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0)
        {
            try
            {
                List<VendaOfertaDTO> lista = new List<VendaOfertaDTO>();

                using (NpgsqlConnection conn = new NpgsqlConnection(AppConnection.ConnectionString))
                {
                    conn.Open();

                    // The literal 'true' is read by PostgreSQL as boolean true, so only offer
                    // lines are kept. AVG takes the plain mean of the line prices, not a mean
                    // weighted by quantity. Lines at 4.00 and 6.00 average 5.00 whatever
                    // quantities they carry.
                    string sQueryBasica =
                        "SELECT v.id_produto, p.descricaocompleta, SUM(v.quantidade) AS quantidade, SUM(v.valortotal) AS valortotal, SUM(v.quantidade * v.custocomimposto) AS custocomimposto, MIN(v.precovenda) AS precomin,  MAX(v.precovenda) AS precomax,  AVG(v.precovenda) AS precomedio, COUNT(DISTINCT(v.data)) AS diasefetivosvenda FROM public.venda v INNER JOIN public.produto p ON p.id = v.id_produto WHERE v.id_loja = ANY(@lojasId) AND v.data BETWEEN @dataInicial AND @dataFinal AND v.oferta = 'true'";

                    string sQuery = string.Empty;

                    switch (nivel)
                    {
                        // Seção - 1 //
                        case 1:
                            sQuery = "AND p.mercadologico1 = @mercadologico1";
                            break;

                        // Grupo - 2 //
                        case 2:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2";
                            break;

                        // Subgrupo - 3 //
                        case 3:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3";
                            break;

                        // Categoria - 4 //
                        case 4:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4";
                            break;

                        // Segmento - 5 //
                        case 5:
                            sQuery = "AND p.mercadologico1 = @mercadologico1 AND p.mercadologico2 = @mercadologico2 AND p.mercadologico3 = @mercadologico3 AND p.mercadologico4 = @mercadologico4 AND p.mercadologico5 = @mercadologico5";
                            break;
                    }

                    // The product's category codes in GROUP BY do not split rows, because each
                    // product id carries one set of codes.
                    using (NpgsqlCommand npgsqlCommand = new NpgsqlCommand(sQueryBasica + " " + sQuery + " GROUP BY v.id_produto, p.descricaocompleta, p.mercadologico1, p.mercadologico2, p.mercadologico3, p.mercadologico4, p.mercadologico5 ORDER BY p.descricaocompleta", conn))
                    {
                        AdicionarParametrosPeriodoLojas(npgsqlCommand, lojasId, dataInicial, dataFinal);
                        AdicionarParametrosMercadologico(npgsqlCommand, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5);

                        using (NpgsqlDataReader dr = npgsqlCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            while (dr.Read())
                            {
                                lista.Add
                                (
                                    new VendaOfertaDTO()
                                    {
                                        Id_Produto = dr.GetInt32(0),
                                        Produto = dr.GetString(1),
                                        Quantidade = dr.GetDecimal(2),
                                        TotalVendaOferta = dr.GetDecimal(3),
                                        CustoComImposto = dr.GetDecimal(4),
                                        PrecoMinimo = dr.GetDecimal(5),
                                        PrecoMaximo = dr.GetDecimal(6),
                                        PrecoMedio = dr.GetDecimal(7),
                                        DiasEfetivosVenda = dr.GetInt32(8)
                                    }
                                );
                            }
                        }
                    }
                    return Task.FromResult(lista);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion

        private static void AdicionarParametrosPeriodoLojas(NpgsqlCommand npgsqlCommand, List<int>? lojasId, DateTime dataInicial, DateTime dataFinal)
        {
            npgsqlCommand.Parameters.AddWithValue("lojasId", lojasId?.ToArray());
            npgsqlCommand.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            npgsqlCommand.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);
        }

        /// <summary>
        /// Binds all five category codes on every call, and turns a null int? into DBNull.Value so
        /// Npgsql sends SQL NULL. The cast to object is needed because int? and DBNull share no
        /// type for the ?? operator.
        /// </summary>
        private static void AdicionarParametrosMercadologico(NpgsqlCommand npgsqlCommand, int? mercadologico1, int? mercadologico2, int? mercadologico3, int? mercadologico4, int? mercadologico5)
        {
            npgsqlCommand.Parameters.AddWithValue("mercadologico1", (object)mercadologico1 ?? DBNull.Value);
            npgsqlCommand.Parameters.AddWithValue("mercadologico2", (object)mercadologico2 ?? DBNull.Value);
            npgsqlCommand.Parameters.AddWithValue("mercadologico3", (object)mercadologico3 ?? DBNull.Value);
            npgsqlCommand.Parameters.AddWithValue("mercadologico4", (object)mercadologico4 ?? DBNull.Value);
            npgsqlCommand.Parameters.AddWithValue("mercadologico5", (object)mercadologico5 ?? DBNull.Value);
        }


        #region Analytics (AnalyticsAppService.GetReports)

        /// <summary>
        /// Sales per store, product and day of filter.LojasId in the period, with the POS coupons
        /// that held the product that day.
        /// </summary>
        public Task<List<Domain.Dtos.Analytics.VendaCustoDTO>> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter)
        {
            // The correlated subquery counts distinct POS coupons of the same store, product and
            // day where neither the coupon nor the item is cancelled. c.data is cast to date so
            // that it compares with v.data by day. Each row is already one day, so the days-sold
            // column is 1 per row. The ::int casts turn the bigint counts into the int the reader
            // expects.
            return Task.FromResult(ListarVendaCustoAnalytics(filter,
                @"SELECT v.id_loja, l.descricao, v.id_produto, v.data, p.mercadologico1, COALESCE(SUM(v.quantidade), 0), COALESCE(SUM(v.valortotal), 0), COALESCE(SUM(v.custocomimposto * v.quantidade), 0), COUNT(DISTINCT v.data)::int,
                    (SELECT COUNT(DISTINCT c.id) FROM pdv.venda c INNER JOIN pdv.vendaitem ci ON ci.id_venda = c.id WHERE c.id_loja = v.id_loja AND ci.id_produto = v.id_produto AND c.data::date = v.data AND c.cancelado = False AND ci.cancelado = False)::int
                FROM public.venda v INNER JOIN public.loja l ON l.id = v.id_loja INNER JOIN public.produto p ON p.id = v.id_produto
                WHERE v.id_loja = ANY(@lojasId) AND v.data BETWEEN @dataInicial AND @dataFinal
                GROUP BY v.id_loja, l.descricao, v.id_produto, v.data, p.mercadologico1"));
        }

        /// <summary>
        /// Sales adjustments: items of valid outgoing invoices whose exit type adds to sales
        /// (tiposaida.adicionavenda), per store, product and day, at the store's product cost.
        /// </summary>
        public List<Domain.Dtos.Analytics.VendaCustoDTO> GetListAcertoAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter)
        {
            // Runs synchronously and returns the list itself, not a Task. Cost comes from the
            // store's produtocomplemento row, and a product without that row adds nothing to the
            // cost sum. Coupons are the constant 0, since invoices carry no POS coupons. Days sold
            // is 1 per row because each row is one date.
            return ListarVendaCustoAnalytics(filter,
                @"SELECT ns.id_loja, l.descricao, nsi.id_produto, ns.datasaida, p.mercadologico1, COALESCE(SUM(nsi.quantidade), 0), COALESCE(SUM(nsi.valortotal), 0), COALESCE(SUM(pc.custocomimposto * nsi.quantidade), 0), COUNT(DISTINCT ns.datasaida)::int, 0
                FROM public.notasaidaitem nsi INNER JOIN public.notasaida ns ON ns.id = nsi.id_notasaida INNER JOIN public.tiposaida ts ON ts.id = nsi.id_tiposaida
                INNER JOIN public.loja l ON l.id = ns.id_loja INNER JOIN public.produto p ON p.id = nsi.id_produto LEFT JOIN public.produtocomplemento pc ON pc.id_loja = ns.id_loja AND pc.id_produto = nsi.id_produto
                WHERE ts.adicionavenda = True AND ns.id_situacaonotasaida = 1 AND ns.id_situacaonfe = 1 AND ns.id_loja = ANY(@lojasId) AND ns.datasaida BETWEEN @dataInicial AND @dataFinal
                GROUP BY ns.id_loja, l.descricao, nsi.id_produto, ns.datasaida, p.mercadologico1");
        }

        /// <summary>
        /// POS sales per store and hour (DataMovto is the day plus the hour the coupon ended), with
        /// the coupons of that hour.
        /// </summary>
        public Task<List<Domain.Dtos.Analytics.VendaCustoDTO>> GetListHoraAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter)
        {
            // The product is the constant 0 and the category is NULL::int, which the reader maps
            // to a null MercadologicoId. Adding the end time to the coupon's date gives a
            // timestamp that is truncated to the hour, so a coupon ending at 14:37 falls in that
            // day's 14:00 row. Coupons with no end time are excluded, since date + NULL would be
            // NULL.
            return Task.FromResult(ListarVendaCustoAnalytics(filter,
                @"SELECT c.id_loja, l.descricao, 0, DATE_TRUNC('hour', c.data::date + c.horatermino), NULL::int, COALESCE(SUM(ci.quantidade), 0), COALESCE(SUM(ci.valortotal), 0), COALESCE(SUM(ci.custocomimposto * ci.quantidade), 0), COUNT(DISTINCT c.data::date)::int, COUNT(DISTINCT c.id)::int
                FROM pdv.venda c INNER JOIN pdv.vendaitem ci ON ci.id_venda = c.id INNER JOIN public.loja l ON l.id = c.id_loja
                WHERE c.id_loja = ANY(@lojasId) AND c.data::date BETWEEN @dataInicial AND @dataFinal AND c.horatermino IS NOT NULL AND c.cancelado = False AND ci.cancelado = False
                GROUP BY c.id_loja, l.descricao, DATE_TRUNC('hour', c.data::date + c.horatermino)"));
        }

        /// <summary>
        /// Sales returns per store and product (the exit types in entradasaidatipodevolucaovenda, as
        /// BuscarVendaDevolucaoPor). ValorTotal and CustoComImposto come negative, so that adding
        /// them to the sales nets the returns out; Valor and QuantidadeDevolvida are positive.
        /// </summary>
        public List<VendaDevolucaoDTO> GetListDevolucaoAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter)
        {
            // Unlike the web version of this query, this one has no category filter and no
            // try/catch, so Npgsql exceptions reach the caller unwrapped. It returns the list
            // directly.
            var lista = new List<VendaDevolucaoDTO>();
            using var conn = new NpgsqlConnection(AppConnection.ConnectionString);
            conn.Open();
            // The cost comes from the store's produtocomplemento row through a LEFT JOIN. Items
            // without that row keep their value and quantity but add nothing to the cost, and
            // COALESCE makes an all-missing cost 0.
            using var cmd = new NpgsqlCommand(
                @"SELECT ns.id_loja, nsi.id_produto, COALESCE(SUM(nsi.quantidade), 0), COALESCE(SUM(nsi.valortotal), 0), COALESCE(SUM(pc.custocomimposto * nsi.quantidade), 0)
                FROM public.notasaidaitem nsi INNER JOIN public.notasaida ns ON ns.id = nsi.id_notasaida LEFT JOIN public.produtocomplemento pc ON pc.id_loja = ns.id_loja AND pc.id_produto = nsi.id_produto
                WHERE ns.id_situacaonotasaida = 1 AND ns.id_situacaonfe = 1 AND nsi.id_tiposaida IN (SELECT id_tiposaida FROM public.entradasaidatipodevolucaovenda) AND ns.id_loja = ANY(@lojasId) AND ns.datasaida BETWEEN @dataInicial AND @dataFinal
                GROUP BY ns.id_loja, nsi.id_produto", conn);
            // Only lojasId, dataInicial and dataFinal are referenced, and a null LojasId becomes
            // an empty array, which returns no rows.
            AdicionarParametrosPeriodoLojas(cmd, filter.LojasId ?? [], filter.DataInicial, filter.DataFinal);
            using var dr = cmd.ExecuteReader();
            // Column 3 fills both value fields: Valor positive and ValorTotal negated. Cost is
            // negated too. A return of 2 units worth 30.00 at a unit cost of 11.00 gives Valor
            // 30.00, ValorTotal −30.00 and CustoComImposto −22.00.
            while (dr.Read())
                lista.Add(new VendaDevolucaoDTO { Id_Loja = dr.GetInt32(0), ProdutoId = dr.GetInt32(1), QuantidadeDevolvida = dr.GetDecimal(2), Valor = dr.GetDecimal(3), ValorTotal = -dr.GetDecimal(3), CustoComImposto = -dr.GetDecimal(4) });
            return lista;
        }

        /// <summary>
        /// Stock at cost per store and product on the period's last day: stock, stock with
        /// exchanges (troca) and average daily sale, as the EstoqueRepository totals.
        /// </summary>
        public Task<List<EstoqueDTO>> GetListEstoqueAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter)
        {
            // Values stock, exchange stock and average daily sale at cost with tax for each store
            // and product, taken from the estoque rows dated exactly on the period's last day. A
            // store or product with no row on that date is absent.
            var lista = new List<EstoqueDTO>();
            using var conn = new NpgsqlConnection(AppConnection.ConnectionString);
            conn.Open();
            // Each quantity is multiplied by custocomimposto before summing and is rounded to 4
            // places; 12 units at 2.50 give 30.0000. COALESCE on p.mercadologico1 turns a missing
            // category into 0, so the reader can use GetInt32 without a null check.
            using var cmd = new NpgsqlCommand(
                @"SELECT e.id_loja, l.descricao, e.id_produto, COALESCE(p.mercadologico1, 0), COALESCE(ROUND(SUM(e.estoque * e.custocomimposto), 4), 0), COALESCE(ROUND(SUM(e.troca * e.custocomimposto), 4), 0), COALESCE(ROUND(SUM(e.quantidadevendamedia * e.custocomimposto), 4), 0)
                FROM public.estoque e INNER JOIN public.loja l ON l.id = e.id_loja INNER JOIN public.produto p ON p.id = e.id_produto
                WHERE e.id_loja = ANY(@lojasId) AND e.data = @dataFinal
                GROUP BY e.id_loja, l.descricao, e.id_produto, p.mercadologico1", conn);
            // The shared helper also binds dataInicial, which this query does not reference; only
            // @dataFinal selects the stock date.
            AdicionarParametrosPeriodoLojas(cmd, filter.LojasId ?? [], filter.DataInicial, filter.DataFinal);
            using var dr = cmd.ExecuteReader();
            while (dr.Read())
                lista.Add(new EstoqueDTO { Id_Loja = dr.GetInt32(0), LojaApelido = dr.GetString(1), ProdutoId = dr.GetInt32(2), MercadologicoId = dr.GetInt32(3), SaldoEstoque = dr.GetDecimal(4), SaldoTroca = dr.GetDecimal(5), QuantidadeVendaMedia = dr.GetDecimal(6) });
            return Task.FromResult(lista);
        }

        /// <summary>
        /// Runs one of the analytics sales queries, whose columns are: store, store name, product,
        /// date, category (mercadologico1), quantity, net sale, cost, days sold, coupons.
        /// </summary>
        private static List<Domain.Dtos.Analytics.VendaCustoDTO> ListarVendaCustoAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter, string sql)
        {
            // Runs the given SQL and binds only lojasId, dataInicial and dataFinal, so every query
            // passed in must use exactly those parameter names. The connection, command and reader
            // are disposed when the method returns, after all rows are in the list.
            var lista = new List<Domain.Dtos.Analytics.VendaCustoDTO>();
            using var conn = new NpgsqlConnection(AppConnection.ConnectionString);
            conn.Open();
            using var cmd = new NpgsqlCommand(sql, conn);
            AdicionarParametrosPeriodoLojas(cmd, filter.LojasId ?? [], filter.DataInicial, filter.DataFinal);
            using var dr = cmd.ExecuteReader();
            // Columns are read by position in the order store, store name, product, date,
            // category, quantity, net sale, cost, days sold and coupons. Only the category may be
            // null. Days and coupons must arrive as int, which is why the analytics queries cast
            // their counts with ::int.
            while (dr.Read())
                lista.Add(new Domain.Dtos.Analytics.VendaCustoDTO
                {
                    Id_Loja = dr.GetInt32(0), LojaApelido = dr.GetString(1), ProdutoId = dr.GetInt32(2), DataMovto = dr.GetDateTime(3), MercadologicoId = dr.IsDBNull(4) ? null : dr.GetInt32(4),
                    Quantidade = dr.GetDecimal(5), VendaLiquida = dr.GetDecimal(6), CustoComImposto = dr.GetDecimal(7), QuantidadeDiasVendido = dr.GetInt32(8), QuantidadeCupom = dr.GetInt32(9)
                });
            return lista;
        }

        #endregion
    }
}

/*
 * Builds the Analytics dashboards inside the Sync from repository queries and reports progress
 * over a SignalR hub connection to one client. GetDashboard first checks the report code. For some
 * codes it hands off to one builder (products, purchases, suppliers or losses) and serializes that
 * builder's result. Otherwise it builds the store dashboard from two BuscarLojas calls, one per
 * period, plus four top lists. Each builder folds repository rows into a dictionary keyed by
 * store, product, supplier or mercadológico, then derives totals and ratios, with each division
 * guarded against a zero divisor. Exceptions are caught and end up in Message instead of
 * propagating.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System.Text.Json;

namespace Sync.AppServices.Services
{
    /// <summary>
    /// The dashboards that the UI's Analytics pages read (ReportCode 0 to 3, 5 and 6; see GetDashboard), handed on by GetReports.
    /// </summary>
    public partial class AnalyticsAppService
    {
        /// <summary>
        /// Builds the report asked for by filter.ReportCode and returns it as JSON in JsonValue.
        /// Report 0 is the store dashboard (DashboardLojaDTO): one AnaliseLoja row per store in
        /// filter.LojasId for the period and the previous period, plus the top lists. Report 1 is the
        /// same for the mercadológico of filter.Mercadologico1-5/Nivel (DashboardMercadologicoDTO, the
        /// same members). Report 2 is the product list of that mercadológico (List of
        /// DashboardProdutoDTO, current and previous period), report 3 its purchases (DashboardCompraDTO),
        /// report 5 the supplier dashboard of the stores (DashboardFornecedorDTO), report 6 its sales
        /// against losses, breakage and internal use (List of ListaEstoquePerdaItemDTO).
        /// Other codes are answered with IsSuccess false and a message. Progress goes to forConnectionId.
        /// </summary>
        private async Task<Pelrifen.Domain.Dtos.Analytics.AnalyticsDTO> GetDashboard(HubConnection hubConnection, string forConnectionId, Domain.Filters.AnalyticsHubFilter filter)
        {
            // StartQueryTime is stamped before any check, so together with the finally block the
            // timing covers every path, including the unsupported-code return.
            var retorno = new Pelrifen.Domain.Dtos.Analytics.AnalyticsDTO { ReportCode = filter.ReportCode, StartQueryTime = DateTime.Now };
            try
            {
                // Code 4, negative codes and codes above 6 stop here. JsonValue stays unset and
                // IsSuccess is never set on this path.
                if (filter.ReportCode is not (0 or 1 or 2 or 3 or 5 or 6))
                {
                    retorno.Message = $"Relatório {filter.ReportCode} não disponível nesta versão do Sync.";
                    return retorno;
                }

                // A null store list becomes empty, so the Distinct calls and dictionary seeding
                // below don't throw. With no stores, the loop at 356 adds no AnaliseLoja rows.
                var lojasId = filter.LojasId ?? [];
                // These four reports are each built by one helper and serialized as that helper's
                // own type. The switch's default arm serves only code 6, because this condition
                // admits nothing else.
                if (filter.ReportCode is 2 or 3 or 5 or 6)
                {
                    retorno.JsonValue = filter.ReportCode switch
                    {
                        2 => JsonSerializer.Serialize(await BuscarProdutos(hubConnection, forConnectionId, filter, lojasId)),
                        3 => JsonSerializer.Serialize(await BuscarCompra(hubConnection, forConnectionId, filter, lojasId)),
                        5 => JsonSerializer.Serialize(await BuscarFornecedores(hubConnection, forConnectionId, filter, lojasId)),
                        _ => JsonSerializer.Serialize(await BuscarEstoquePerda(hubConnection, forConnectionId, filter, lojasId)),
                    };
                    // Returning here skips the store dashboard below; the finally block still
                    // stamps EndQueryTime.
                    retorno.IsSuccess = true;
                    return retorno;
                }
                // Reports 0 and 1 both fill this object. For report 1, its members are copied into
                // a DashboardMercadologicoDTO at the end.
                var dashboard = new Pelrifen.Domain.Dtos.Analytics.DashboardLojaDTO();
                // The last argument is the progress base. The current period reports 10, then 40
                // (base + 30), and the previous period 50, then 80, before the final 100 at 397.
                // The calls run one after the other, so the percentages rise in order.
                var periodo = await BuscarLojas(hubConnection, forConnectionId, filter, lojasId, filter.DataInicial, filter.DataFinal, 10);
                var anterior = await BuscarLojas(hubConnection, forConnectionId, filter, lojasId, filter.DataAnteriorInicial, filter.DataAnteriorFinal, 50);
                // The participation share uses the current period's total over all stores. Stores
                // selling 300 and 100 get 0.75 and 0.25.
                var vendaTotal = periodo.Values.Sum(x => x.Venda);

                // Distinct matches how BuscarLojas seeds its keys, so every indexer lookup below
                // finds its store. A store id repeated in the filter yields a single row.
                foreach (var lojaId in lojasId.Distinct())
                {
                    var p = periodo[lojaId];
                    var a = anterior[lojaId];
                    // The ratios are derived from raw totals. Margin is (sale − cost) / sale: a
                    // sale of 200 with cost 150 gives 0.25. Ticket is sale / coupons: 200 over 40
                    // coupons gives 5. Each ratio is 0 when its divisor is 0, instead of throwing
                    // DivideByZeroException.
                    dashboard.AnaliseLoja.Add(new Pelrifen.Domain.Dtos.Analytics.AnaliseLojaDTO
                    {
                        LojaId = lojaId,
                        NumeroLoja = lojaId.ToString(),
                        VendaPeriodo = p.Venda,
                        VendaAnterior = a.Venda,
                        VendaDevolucaoPeriodo = p.Devolucao,
                        VendaDevolucaoAnterior = a.Devolucao,
                        ParticipacaoVendaPeriodo = vendaTotal != 0 ? (double)(p.Venda / vendaTotal) : 0,
                        ContribuicaoPeriodo = p.Venda - p.Custo,
                        ContribuicaoAnterior = a.Venda - a.Custo,
                        CompraPeriodo = p.Compra,
                        CompraAnterior = a.Compra,
                        MargemPeriodo = p.Venda != 0 ? (p.Venda - p.Custo) / p.Venda : 0,
                        MargemAnterior = a.Venda != 0 ? (a.Venda - a.Custo) / a.Venda : 0,
                        CMVPeriodo = p.Custo,
                        CMVAnterior = a.Custo,
                        OfertaPeriodo = p.Oferta,
                        OfertaAnterior = a.Oferta,
                        QuantidadeCupomPeriodo = p.Cupom,
                        QuantidadeCupomAnterior = a.Cupom,
                        TicketMedioPeriodo = p.Cupom != 0 ? p.Venda / p.Cupom : 0,
                        TicketMedioAnterior = a.Cupom != 0 ? a.Venda / a.Cupom : 0,
                        PerdaPeriodo = p.Perda,
                        PerdaAnterior = a.Perda,
                        QuebraPeriodo = p.Quebra,
                        QuebraAnterior = a.Quebra,
                        ConsumoPeriodo = p.Consumo,
                        ConsumoAnterior = a.Consumo,
                    });
                }

                // Top lists cover the current period only; TopLista is the number of rows.
                dashboard.TopVendaProduto = await _vendaRepository.BuscarListaVendaProdutoPor(lojasId, filter.DataInicial, filter.DataFinal, filter.Mercadologico1, filter.Mercadologico2, filter.Mercadologico3, filter.Mercadologico4, filter.Mercadologico5, filter.Nivel, filter.TopLista);
                dashboard.TopContribuicaoProduto = await _vendaRepository.BuscarListaContribuicaoProdutoPor(lojasId, filter.DataInicial, filter.DataFinal, filter.Mercadologico1, filter.Mercadologico2, filter.Mercadologico3, filter.Mercadologico4, filter.Mercadologico5, filter.Nivel, filter.TopLista);
                // The purchase and supplier top lists come from the goods-in repository, the two
                // sales lists from the sales repository. All four take the same stores, dates,
                // mercadológico levels and row count.
                dashboard.TopCompraProduto = await _notaEntradaRepository.BuscarListaProdutoPor(lojasId, filter.DataInicial, filter.DataFinal, filter.Mercadologico1, filter.Mercadologico2, filter.Mercadologico3, filter.Mercadologico4, filter.Mercadologico5, filter.Nivel, filter.TopLista);
                dashboard.TopFornecedor = await _notaEntradaRepository.BuscarListaFornecedorPor(lojasId, filter.DataInicial, filter.DataFinal, filter.Mercadologico1, filter.Mercadologico2, filter.Mercadologico3, filter.Mercadologico4, filter.Mercadologico5, filter.Nivel, filter.TopLista);
                // Sent only after every query has returned. The message text names the report by
                // its code: 0 is stores, anything else here is the mercadológico.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 100, "P", "Sql", "Ok", $"Analytics: dashboard {(filter.ReportCode == 0 ? "de lojas" : "do mercadológico")} concluído.");

                // Report 1 gets the same five members in the mercadológico type. The data is
                // identical; only the serialized type differs by code.
                retorno.JsonValue = filter.ReportCode == 0 ? JsonSerializer.Serialize(dashboard) : JsonSerializer.Serialize(new Pelrifen.Domain.Dtos.Analytics.DashboardMercadologicoDTO
                {
                    AnaliseLoja = dashboard.AnaliseLoja,
                    TopVendaProduto = dashboard.TopVendaProduto,
                    TopContribuicaoProduto = dashboard.TopContribuicaoProduto,
                    TopCompraProduto = dashboard.TopCompraProduto,
                    TopFornecedor = dashboard.TopFornecedor,
                });
                // IsSuccess is set only after JsonValue. An exception in any query, progress call
                // or serialization leaves it unset and fills Message instead.
                retorno.IsSuccess = true;
            }
            catch (Exception e)
            {
                // Only the exception's message reaches the caller; the type and stack trace are
                // dropped.
                retorno.Message = e.Message;
            }
            finally
            {
                // Runs on success, on failure and on both early returns.
                retorno.EndQueryTime = DateTime.Now;
            }
            return retorno;
        }

        /// <summary>
        /// Per-store totals of one period, every store of lojasId present (zero when it has no
        /// rows). Losses, breakage and internal use are read only when the filter shows them.
        /// </summary>
        private async Task<Dictionary<int, TotalLoja>> BuscarLojas(HubConnection hubConnection, string forConnectionId, Domain.Filters.AnalyticsHubFilter filter, List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int progresso)
        {
            // Seeding every distinct store with zeros lets GetDashboard index periodo and anterior
            // without a check. The ContainsKey filters below then drop rows for stores not asked
            // for.
            var totais = lojasId.Distinct().ToDictionary(x => x, x => new TotalLoja());
            // Copied into locals only to shorten the repository calls; the values are the
            // filter's.
            int m1 = filter.Mercadologico1, m2 = filter.Mercadologico2, m3 = filter.Mercadologico3, m4 = filter.Mercadologico4, m5 = filter.Mercadologico5, nivel = filter.Nivel;

            // Rows are added per store, so several rows for one store (for example one per group
            // or day) sum up. Sale, offer and cost all come from the same row.
            foreach (var venda in (await _vendaRepository.BuscarVendaCustoGrupoLojaPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel)).Where(x => totais.ContainsKey(x.Id_Loja)))
            {
                totais[venda.Id_Loja].Venda += venda.VendaLiquida;
                totais[venda.Id_Loja].Oferta += venda.VendaComOferta;
                totais[venda.Id_Loja].Custo += venda.CustoComImposto;
            }
            foreach (var devolucao in (await _vendaRepository.BuscarVendaDevolucaoPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel)).Where(x => totais.ContainsKey(x.Id_Loja)))
                totais[devolucao.Id_Loja].Devolucao += devolucao.Valor;
            // One coupon query per store. The call takes only the store and dates, so coupon
            // counts are not narrowed by the mercadológico filter.
            foreach (var lojaId in totais.Keys)
                totais[lojaId].Cupom = (await _vendaPdvRepository.BuscarQuantidadeCupomLojaPor(lojaId, dataInicial, dataFinal)).Sum(x => x.QuantidadeCupom);
            // First mark of this period: the base itself, 10 for the current period or 50 for the
            // previous one.
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, progresso, "P", "Sql", "Ok", $"Analytics: vendas de {dataInicial:dd/MM/yyyy} a {dataFinal:dd/MM/yyyy}.");

            foreach (var entrada in (await _notaEntradaRepository.BuscarEntradaLojaPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel)).Where(x => totais.ContainsKey(x.Id_Loja)))
                totais[entrada.Id_Loja].Compra += entrada.ValorEntrada;
            // When a display flag is off, that total stays at its seeded 0. The dashboard then
            // shows zero for it instead of leaving it out.
            if (filter.ExibirPerda)
                foreach (var perda in (await _perdaRepository.BuscarValorGrupoLojaPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel)).Where(x => totais.ContainsKey(x.Id_Loja)))
                    totais[perda.Id_Loja].Perda += perda.Valor;
            if (filter.ExibirQuebra)
                foreach (var quebra in (await _quebraRepository.BuscarValorGrupoLojaPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel)).Where(x => totais.ContainsKey(x.Id_Loja)))
                    totais[quebra.Id_Loja].Quebra += quebra.Valor;
            if (filter.ExibirConsumo)
                foreach (var consumo in (await _consumoRepository.BuscarValorGrupoLojaPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel)).Where(x => totais.ContainsKey(x.Id_Loja)))
                    totais[consumo.Id_Loja].Consumo += consumo.Valor;
            // Second mark of this period: base + 30, that is 40 or 80.
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, progresso + 30, "P", "Sql", "Ok", $"Analytics: compras, perdas, quebras e consumo de {dataInicial:dd/MM/yyyy} a {dataFinal:dd/MM/yyyy}.");
            return totais;
        }

        /// <summary>
        /// One row per product sold in either period (current period's best sellers first): quantity,
        /// sales, days sold, contribution (sales less cost), margin (contribution over sales), coupons
        /// that held the product in the selected stores and the average ticket (sales over coupons).
        /// </summary>
        private async Task<List<Pelrifen.Domain.Dtos.Analytics.DashboardProdutoDTO>> BuscarProdutos(HubConnection hubConnection, string forConnectionId, Domain.Filters.AnalyticsHubFilter filter, List<int> lojasId)
        {
            // Keyed by product id, so both periods write into one row per product.
            var produtos = new Dictionary<int, Pelrifen.Domain.Dtos.Analytics.DashboardProdutoDTO>();
            int m1 = filter.Mercadologico1, m2 = filter.Mercadologico2, m3 = filter.Mercadologico3, m4 = filter.Mercadologico4, m5 = filter.Mercadologico5, nivel = filter.Nivel;

            // The current period (false) runs first, then the previous one. A product sold only in
            // the previous period still gets a row, with its current-period fields left at their
            // defaults.
            foreach (var anterior in new[] { false, true })
            {
                var (dataInicial, dataFinal) = anterior ? (filter.DataAnteriorInicial, filter.DataAnteriorFinal) : (filter.DataInicial, filter.DataFinal);
                // Coupons are rebuilt for each period and summed over the stores. A product in 30
                // coupons at one store and 20 at another counts 50.
                var cupons = new Dictionary<int, int>();
                // One coupon query per store per period, so the number of round trips grows with
                // the store count.
                foreach (var lojaId in lojasId.Distinct())
                    foreach (var cupom in await _vendaPdvRepository.BuscarQuantidadeCupomProdutoPor(lojaId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel))
                        cupons[cupom.ProdutoId] = cupons.GetValueOrDefault(cupom.ProdutoId) + cupom.QuantidadeCupom;

                foreach (var venda in await _vendaRepository.BuscarVendaCustoGrupoProdutoPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel))
                {
                    // Whichever period returns a product first creates its row, with that row's
                    // description and volume.
                    if (!produtos.TryGetValue(venda.ProdutoId, out var produto))
                        produtos[venda.ProdutoId] = produto = new Pelrifen.Domain.Dtos.Analytics.DashboardProdutoDTO { ProdutoId = venda.ProdutoId, Descricao = venda.Descricao, Volume = venda.Volume };
                    var contribuicao = venda.VendaLiquida - venda.CustoComImposto;
                    var margem = venda.VendaLiquida != 0 ? contribuicao / venda.VendaLiquida : 0;
                    var cupom = cupons.GetValueOrDefault(venda.ProdutoId);
                    // The ticket is the product's sale over the coupons that held it: 100 over 50
                    // coupons gives 2.
                    var ticket = cupom != 0 ? venda.VendaLiquida / cupom : 0;
                    // The tuple assignment overwrites instead of adding. A second row for the same
                    // product in one period would replace the first.
                    if (anterior)
                        (produto.QuantidadeAnterior, produto.VendaAnterior, produto.QuantidadeDiasVendidoAnterior, produto.ContribuicaoAnterior, produto.MargemAnterior, produto.QuantidadeCupomAnterior, produto.TicketMedioAnterior) =
                            (venda.Quantidade, venda.VendaLiquida, venda.QuantidadeDiasVendido, contribuicao, margem, cupom, ticket);
                    else
                        (produto.QuantidadePeriodo, produto.VendaPeriodo, produto.QuantidadeDiasVendidoPeriodo, produto.ContribuicaoPeriodo, produto.MargemPeriodo, produto.QuantidadeCupomPeriodo, produto.TicketMedioPeriodo) =
                            (venda.Quantidade, venda.VendaLiquida, venda.QuantidadeDiasVendido, contribuicao, margem, cupom, ticket);
                }
                // 45 after the current period and 90 after the previous one; the caller sends no
                // later mark for this report.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, anterior ? 90 : 45, "P", "Sql", "Ok", $"Analytics: vendas por produto de {dataInicial:dd/MM/yyyy} a {dataFinal:dd/MM/yyyy}.");
            }
            return produtos.Values.ToList();
        }

        /// <summary>
        /// Purchases of the period per product (entries, exits, sales, sale cost and returns), with the
        /// stock and exchange balances at the period's last day; DDV is the days of sales the stock
        /// covers (stock over the average daily sale, both at cost). LeadTime is the stores' average
        /// days from order to entry.
        /// </summary>
        private async Task<Pelrifen.Domain.Dtos.Analytics.DashboardCompraDTO> BuscarCompra(HubConnection hubConnection, string forConnectionId, Domain.Filters.AnalyticsHubFilter filter, List<int> lojasId)
        {
            int m1 = filter.Mercadologico1, m2 = filter.Mercadologico2, m3 = filter.Mercadologico3, m4 = filter.Mercadologico4, m5 = filter.Mercadologico5, nivel = filter.Nivel;
            // LeadTime is read over all stores and the period's dates only, without the
            // mercadológico filter.
            var compra = new Pelrifen.Domain.Dtos.Analytics.DashboardCompraDTO { LeadTime = await _notaEntradaRepository.BuscarLeadTime(lojasId, filter.DataInicial, filter.DataFinal) };
            // Stock is taken at DataFinal and keyed by product. ToDictionary throws
            // ArgumentException if a product comes back twice, and the whole report then fails
            // into Message.
            var estoque = (await _estoqueRepository.BuscarEstoqueGrupoProdutoPor(lojasId, filter.DataFinal, m1, m2, m3, m4, m5, nivel)).ToDictionary(x => x.Id_Produto);
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, "P", "Sql", "Ok", $"Analytics: estoque em {filter.DataFinal:dd/MM/yyyy}.");

            // Sums the average daily sale of products that have a stock row, for the overall DDV
            // at 523.
            decimal vendaMedia = 0;
            foreach (var item in await _notaEntradaSaidaRepository.BuscarEntradaSaidaProdutoPor(lojasId, filter.DataInicial, filter.DataFinal, m1, m2, m3, m4, m5, nivel))
            {
                // Products with no stock row keep the stock, exchange and DDV values they came
                // with, and add nothing to vendaMedia.
                if (estoque.TryGetValue(item.ProdutoId, out var e))
                {
                    (item.SaldoEstoque, item.SaldoTroca) = (e.SaldoEstoque, e.SaldoTroca);
                    // The cast truncates. A stock of 95 against an average daily sale of 10 gives
                    // 9 days, not 9.5.
                    item.DDV = e.QuantidadeVendaMedia != 0 ? (int)(e.SaldoEstoque / e.QuantidadeVendaMedia) : 0;
                    vendaMedia += e.QuantidadeVendaMedia;
                }
                compra.Itens.Add(item);
            }
            // The totals run over every item, including those without a stock row.
            compra.TotalVenda = compra.Itens.Sum(x => x.ValorVenda);
            compra.TotalEntrada = compra.Itens.Sum(x => x.ValorEntrada);
            compra.TotalSaida = compra.Itens.Sum(x => x.ValorSaida);
            compra.TotalSaldoTroca = compra.Itens.Sum(x => x.SaldoTroca);
            compra.TotalSaldoEstoque = compra.Itens.Sum(x => x.SaldoEstoque);
            // The overall DDV is total stock over the summed average sales, not the mean of the
            // item DDVs. Items at 100/10 and 50/25 give 150/35, which truncates to 4.
            compra.DDV = vendaMedia != 0 ? (int)(compra.TotalSaldoEstoque / vendaMedia) : 0;
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 90, "P", "Sql", "Ok", $"Analytics: compras de {filter.DataInicial:dd/MM/yyyy} a {filter.DataFinal:dd/MM/yyyy}.");
            return compra;
        }

        /// <summary>
        /// Supplier dashboard of the period, one row per supplier: past-due orders (count and value, and
        /// the count of each fulfilment type), entries less exits to the supplier, returns, bonuses,
        /// rebates received, average payment term and TempoEntrega (average days delivered after the
        /// delivery date; 9999, shown as "-", when none of its orders was delivered). The totals add
        /// the rows up; the exchange balance is the stock's at the period's last day and PrazoMedio the
        /// average of the suppliers' terms.
        /// </summary>
        private async Task<Pelrifen.Domain.Dtos.Analytics.DashboardFornecedorDTO> BuscarFornecedores(HubConnection hubConnection, string forConnectionId, Domain.Filters.AnalyticsHubFilter filter, List<int> lojasId)
        {
            int m1 = filter.Mercadologico1, m2 = filter.Mercadologico2, m3 = filter.Mercadologico3, m4 = filter.Mercadologico4, m5 = filter.Mercadologico5, nivel = filter.Nivel;
            DateTime dataInicial = filter.DataInicial, dataFinal = filter.DataFinal;
            // Keyed by supplier id. A supplier seen in any source below gets exactly one row.
            var itens = new Dictionary<int, Pelrifen.Domain.Dtos.Analytics.DashboardFornecedorItemDTO>();
            // Creates a row the first time a supplier appears, with TempoEntrega at 9999. That
            // no-delivery marker is replaced only if a delivery time arrives at 575.
            Pelrifen.Domain.Dtos.Analytics.DashboardFornecedorItemDTO Item(int fornecedorId, string? razaoSocial = null)
            {
                if (!itens.TryGetValue(fornecedorId, out var item))
                    itens[fornecedorId] = item = new Pelrifen.Domain.Dtos.Analytics.DashboardFornecedorItemDTO { FornecedorId = fornecedorId, TempoEntrega = 9999 };
                // ??= keeps the first non-null name. Sources that pass no name never erase one
                // already set.
                item.RazaoSocial ??= razaoSocial;
                return item;
            }

            // Orders are filtered by stores and dates only, not by mercadológico.
            foreach (var pedido in await _pedidoCompraRepository.BuscarPor(lojasId, dataInicial, dataFinal))
            {
                // Count and value always accumulate. An order whose type is not 0, 1 or 2 adds to
                // QuantidadePedido but to none of the three type counts.
                var item = Item(pedido.Id_Fornecedor);
                (item.QuantidadePedido, item.ValorPedido) = (item.QuantidadePedido + pedido.Quantidade, item.ValorPedido + pedido.ValorPedido);
                // id_tipoatendidopedido: 0 not delivered (the open orders of PedidoCompraRepository); 1 partially and 2 fully delivered are assumed.
                if (pedido.Id_TipoAtendidoPedido == 0)
                    item.NaoEntreguePedido += pedido.Quantidade;
                else if (pedido.Id_TipoAtendidoPedido == 1)
                    item.EntregaParcialPedido += pedido.Quantidade;
                else if (pedido.Id_TipoAtendidoPedido == 2)
                    item.EntregaTotalPedido += pedido.Quantidade;
            }
            // 30 after the orders, then 60 at 571 and 90 at 596.
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, "P", "Sql", "Ok", $"Analytics: pedidos de {dataInicial:dd/MM/yyyy} a {dataFinal:dd/MM/yyyy}.");

            // Only entries, bonuses and payment terms supply a RazaoSocial. A supplier seen only
            // in orders, exits, returns, rebates or delivery times keeps a null name.
            foreach (var entrada in await _notaEntradaRepository.BuscarEntradaFornecedorPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel))
                Item(entrada.FornecedorId, entrada.RazaoSocial).ValorEntrada += entrada.ValorEntrada;
            foreach (var bonificacao in await _notaEntradaRepository.BuscarBonificacaoFornecedorPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel))
                Item(bonificacao.FornecedorId, bonificacao.RazaoSocial).ValorBonificacao += bonificacao.ValorBonificacao;
            foreach (var saida in await _notaSaidaRepository.BuscarSaidaFornecedorPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel))
                Item(saida.Id_Fornecedor).ValorSaida += saida.ValorSaida;
            foreach (var devolucao in await _notaSaidaRepository.BuscarDevolucaoFornecedorPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel))
                Item(devolucao.Id_Fornecedor).ValorDevolucao += devolucao.ValorDevolucao;
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 60, "P", "Sql", "Ok", $"Analytics: compras, devoluções e bonificações de {dataInicial:dd/MM/yyyy} a {dataFinal:dd/MM/yyyy}.");

            // Rebates, like orders and delivery times, are read by stores and dates only.
            foreach (var verba in await _receberVerbaRepository.BuscarVerbaRecebidaFornecedorPor(lojasId, dataInicial, dataFinal))
                Item(verba.FornecedorId).ValorVerba += verba.Valor;
            // Assigned, not added. If a supplier comes back twice, the last row wins.
            foreach (var tempo in await _notaEntradaSaidaRepository.BuscarTempoEntregaFornecedorPor(lojasId, dataInicial, dataFinal))
                Item(tempo.FornecedorId).TempoEntrega = tempo.TempoEntrega;
            // Kept as a list because the overall PrazoMedio averages these rows as returned, not
            // the supplier rows.
            var prazos = await _pagarFornecedorRepository.BuscarPrazoMedioPagamentoFornecedoPor(lojasId, dataInicial, dataFinal);
            foreach (var prazo in prazos)
                Item(prazo.FornecedorId, prazo.RazaoSocial).PrazoMedio = prazo.PrazoMedio;
            // Totals sum the supplier rows, except two. The exchange balance is a separate stock
            // query at dataFinal. PrazoMedio is rounded with Math.Round's default banker's
            // rounding: terms of 28 and 35 average 31.5, which becomes 32.
            var fornecedor = new Pelrifen.Domain.Dtos.Analytics.DashboardFornecedorDTO
            {
                TotalQuantidadePedido = itens.Values.Sum(x => x.QuantidadePedido),
                TotalPedido = itens.Values.Sum(x => x.ValorPedido),
                TotalNaoEntreguePedido = itens.Values.Sum(x => x.NaoEntreguePedido),
                TotalEntregaParcialPedido = itens.Values.Sum(x => x.EntregaParcialPedido),
                TotalEntregaTotalPedido = itens.Values.Sum(x => x.EntregaTotalPedido),
                TotalEntrada = itens.Values.Sum(x => x.ValorEntrada),
                TotalSaida = itens.Values.Sum(x => x.ValorSaida),
                TotalDevolucao = itens.Values.Sum(x => x.ValorDevolucao),
                TotalBonificacao = itens.Values.Sum(x => x.ValorBonificacao),
                TotalVerba = itens.Values.Sum(x => x.ValorVerba),
                TotalSaldoTroca = (await _estoqueRepository.BuscarEstoqueTotalPor(lojasId, dataFinal, m1, m2, m3, m4, m5, nivel)).SaldoTroca,
                PrazoMedio = prazos.Count != 0 ? (int)Math.Round(prazos.Average(x => x.PrazoMedio)) : 0,
                Itens = new(itens.Values.ToList()),
            };
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 90, "P", "Sql", "Ok", $"Analytics: verbas, tempo de entrega e prazos de {dataInicial:dd/MM/yyyy} a {dataFinal:dd/MM/yyyy}.");
            return fornecedor;
        }

        /// <summary>
        /// Sales, losses, breakage and internal use of the period (quantity and value at cost with tax),
        /// one row per product, or per mercadológico of level filter.TipoExibicao when that is not 0
        /// (the row's MercadologicoId is the mercadológico's id, which the page matches to its KPIs).
        /// </summary>
        private async Task<List<Pelrifen.Domain.Dtos.Analytics.ListaEstoquePerdaItemDTO>> BuscarEstoquePerda(HubConnection hubConnection, string forConnectionId, Domain.Filters.AnalyticsHubFilter filter, List<int> lojasId)
        {
            // tipo (TipoExibicao) picks the grouping: 0 means per product, any other value means
            // per mercadológico at that level.
            int m1 = filter.Mercadologico1, m2 = filter.Mercadologico2, m3 = filter.Mercadologico3, m4 = filter.Mercadologico4, m5 = filter.Mercadologico5, nivel = filter.Nivel, tipo = filter.TipoExibicao;
            DateTime dataInicial = filter.DataInicial, dataFinal = filter.DataFinal;
            var itens = new Dictionary<int, Pelrifen.Domain.Dtos.Analytics.ListaEstoquePerdaItemDTO>();
            // The key is the mercadológico id when tipo is not 0, otherwise the product id. The
            // row keeps the ids and texts of whichever source creates it first.
            Pelrifen.Domain.Dtos.Analytics.ListaEstoquePerdaItemDTO Item(int produtoId, int mercadologicoId, string mercadologico, string descricao)
            {
                var chave = tipo != 0 ? mercadologicoId : produtoId;
                if (!itens.TryGetValue(chave, out var item))
                    itens[chave] = item = new Pelrifen.Domain.Dtos.Analytics.ListaEstoquePerdaItemDTO { ProdutoId = produtoId, MercadologicoId = mercadologicoId, Mercadologico = mercadologico, Descricao = descricao };
                return item;
            }

            // Each of the four sources has a per-product and a per-mercadológico query, chosen by
            // the same tipo test, so all four agree on the key.
            var vendas = tipo != 0
                ? await _vendaRepository.BuscarVendaCustoGrupoMercadologicoPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel, tipo)
                : await _vendaRepository.BuscarVendaCustoGrupoProdutoPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel);
            foreach (var venda in vendas)
            {
                // Overwrites, so one row per key is expected. Keys that appear only in losses,
                // breakage or internal use keep zero sales.
                var item = Item(venda.ProdutoId, venda.MercadologicoId, venda.Mercadologico, venda.Descricao);
                (item.Quantidade, item.VendaValor) = (venda.Quantidade, venda.VendaLiquida);
            }
            // 30 after sales and 90 after the other three sources.
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, "P", "Sql", "Ok", $"Analytics: vendas de {dataInicial:dd/MM/yyyy} a {dataFinal:dd/MM/yyyy}.");

            // Loss, breakage and internal-use values take TotalComImposto, the cost with tax, so
            // they compare with sales at the same basis.
            foreach (var perda in tipo != 0 ? await _perdaRepository.BuscarValorGrupoMercadologicoPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel, tipo) : await _perdaRepository.BuscarValorGrupoProdutoPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel))
            {
                var item = Item(perda.ProdutoId, perda.MercadologicoId, perda.Mercadologico, perda.Descricao);
                (item.PerdaQuantidade, item.PerdaValor) = (perda.Quantidade, perda.TotalComImposto);
            }
            foreach (var quebra in tipo != 0 ? await _quebraRepository.BuscarValorGrupoMercadologicoPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel, tipo) : await _quebraRepository.BuscarValorGrupoProdutoPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel))
            {
                var item = Item(quebra.ProdutoId, quebra.MercadologicoId, quebra.Mercadologico, quebra.Descricao);
                (item.QuebraQuantidade, item.QuebraValor) = (quebra.Quantidade, quebra.TotalComImposto);
            }
            foreach (var consumo in tipo != 0 ? await _consumoRepository.BuscarValorGrupoMercadologicoPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel, tipo) : await _consumoRepository.BuscarValorGrupoProdutoPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel))
            {
                var item = Item(consumo.ProdutoId, consumo.MercadologicoId, consumo.Mercadologico, consumo.Descricao);
                (item.ConsumoQuantidade, item.ConsumoValor) = (consumo.Quantidade, consumo.TotalComImposto);
            }
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 90, "P", "Sql", "Ok", $"Analytics: perdas, quebras e consumo de {dataInicial:dd/MM/yyyy} a {dataFinal:dd/MM/yyyy}.");
            // Rows from all four sources come out together; a key present in any one source is
            // listed.
            return itens.Values.ToList();
        }

        /// <summary>
        /// A class rather than a struct, so totais[id].Venda += … updates the stored object in
        /// place. Through a dictionary indexer, a struct field could not be assigned this way.
        /// </summary>
        private sealed class TotalLoja
        {
            public decimal Venda, Oferta, Custo, Devolucao, Compra, Perda, Quebra, Consumo;
            public int Cupom;
        }
    }
}

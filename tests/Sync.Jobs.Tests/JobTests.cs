/*
 * Runs each hub job through its app service, as the hosted service does, against the throwaway ERP
 * database shared by the "erp" collection, with the remote API and the hub client replaced by
 * recording fakes. Because the tests share one database and the static Parameters, the collection
 * makes them run one after another. The constructor clears every ERP table and builds a fresh
 * service provider each time. Each test then inserts its own rows, dated relative to today, runs
 * one job, and checks the JSON in the result DTO, the progress messages, the rows written to the
 * database or the requests sent to the fake API.
 */
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Pelrifen.Domain.Dtos.Analytics;
using Pelrifen.Domain.Dtos.Controller;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Sync.AppServices.Interfaces;
using Sync.Utils;

namespace Sync.Jobs.Tests;

/// <summary>
/// One test per hub job, through the app service as MainHostedService calls it, on rows written
/// by the test into the throwaway ERP database; then the rules they rest on.
/// </summary>
[Collection("erp")]
public class JobTests
{
    /// <summary>
    /// A single instance is shared by every test in the collection; only its tables are reset per
    /// test.
    /// </summary>
    private readonly ErpDatabase erp;
    /// <summary>
    /// xUnit creates a new class instance for each test, so every test gets its own fake API and
    /// its own progress recorder.
    /// </summary>
    private readonly Api api = new();
    private readonly Progress progress = new();
    private readonly ServiceProvider services;
    /// <summary>
    /// Read once per process, so every date inserted and every filter in one run use the same day.
    /// </summary>
    private static readonly DateTime Hoje = DateTime.Today;

    public JobTests(ErpDatabase erp)
    {
        // Every table is emptied before the test's own rows go in, which keeps identities and
        // totals independent of earlier tests.
        this.erp = erp;
        erp.Clear();
        // The provider is wired to this instance's api and progress, so the recorded requests and
        // messages belong to this test alone.
        services = Services.For(api, progress);
        // The remote settings (GET v5/settings) that the jobs below read.
        Parameters.MercadologicoNivel = 1;
        // These are static values shared across tests, so every constructor sets them again to the
        // same values.
        Parameters.TipoRecebivelDinheiro = "1";
        Parameters.TipoRecebivelCarteiraDigital = "0";
        Parameters.DreSituacaoNFe = "1";
        Parameters.MatrizId = "1";
    }

    /// <summary>
    /// The master data every scenario starts from: two stores, each with its own supplier row,
    /// supplier 3 as the distributor, and the product ARROZ sold in units of 1 and placed under
    /// mercadologico path 1/1/1. Level-1 mercadologico 10, MERCEARIA, has mercadologico1 = 1, so it
    /// covers the product.
    /// </summary>
    private const string Cadastro = """
        INSERT INTO fornecedor (id, razaosocial) VALUES (1, 'LOJA 1'), (2, 'LOJA 2'), (3, 'DISTRIBUIDORA');
        INSERT INTO loja (id, descricao, id_fornecedor) VALUES (1, 'LOJA 1', 1), (2, 'LOJA 2', 2);
        INSERT INTO mercadologico (id, descricao, nivel, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5) VALUES (10, 'MERCEARIA', 1, 1, 0, 0, 0, 0);
        INSERT INTO produto (id, descricaocompleta, id_fornecedorfabricante, id_tipoembalagem, qtdembalagem, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5) VALUES (1, 'ARROZ', 3, 1, 1, 1, 1, 1, 0, 0);
        INSERT INTO tipoembalagem (id, descricao) VALUES (1, 'UN');
        INSERT INTO versao (id, versao, id_programa) VALUES (1, '4.2.0', 0);
        """;

    /// <summary>
    /// The current period is the last 7 days including today; the previous period is the 7 days
    /// before that, from -13 to -7.
    /// </summary>
    private AnalyticsHubFilter LojaFilter(bool exibirPerda) => new()
    {
        ReportCode = 0, LojasId = [1, 2], TopLista = 5, ExibirPerda = exibirPerda,
        DataInicial = Hoje.AddDays(-6), DataFinal = Hoje, DataAnteriorInicial = Hoje.AddDays(-13), DataAnteriorFinal = Hoje.AddDays(-7),
    };

    /// <summary>
    /// Store 1 sells 10 units for 100 today and 10 on offer for 100 yesterday, plus 10 for 80 eight
    /// days ago, which falls in the previous period. Store 2 sells 5 units for 50 today, and every
    /// cost is 6 a unit. Store 1 also has three POS coupons today, one of them cancelled, a
    /// purchase note of 70 from supplier 3, and a loss of 2 units at 6.
    /// </summary>
    private void VendasDasLojas() => erp.Execute(Cadastro + $"""
        INSERT INTO venda (id_loja, id_produto, id_comprador, data, quantidade, valortotal, custocomimposto, oferta) VALUES
          (1, 1, 1, '{Hoje:yyyy-MM-dd}', 10, 100, 6, false), (1, 1, 1, '{Hoje.AddDays(-1):yyyy-MM-dd}', 10, 100, 6, true),
          (1, 1, 1, '{Hoje.AddDays(-8):yyyy-MM-dd}', 10, 80, 6, false), (2, 1, 1, '{Hoje:yyyy-MM-dd}', 5, 50, 6, false);
        INSERT INTO pdv.venda (id, id_loja, data, cancelado) VALUES (1, 1, '{Hoje:yyyy-MM-dd}', false), (2, 1, '{Hoje:yyyy-MM-dd}', false), (3, 1, '{Hoje:yyyy-MM-dd}', true);
        INSERT INTO notaentrada (id, id_loja, id_fornecedor, id_tipoentrada, id_situacaonotaentrada, numeronota, dataemissao, dataentrada, valortotal) VALUES (1, 1, 3, 1, 1, 1, '{Hoje:yyyy-MM-dd}', '{Hoje:yyyy-MM-dd}', 70);
        INSERT INTO notaentradaitem (id_notaentrada, id_produto, id_tipoentrada, cfop, quantidade, qtdembalagem, valor, valortotal, valortotalfinal, custocomimposto) VALUES (1, 1, 1, '1102', 10, 1, 7, 70, 70, 7);
        INSERT INTO tipoentrada (id, descricao, tipo) VALUES (1, 'COMPRA', 'C');
        INSERT INTO entradasaidatipoentrada (id_tipoentrada) VALUES (1);
        INSERT INTO perda (id_loja, id_produto, data, quantidade, custocomimposto, id_tipomotivoperda) VALUES (1, 1, '{Hoje:yyyy-MM-dd}', 2, 6, 1);
        """);

    [Fact]
    public async Task AnalitycsHub_StoreDashboard_FromTheStoresRows()
    {
        // Report code 0 with losses shown builds the store dashboard.
        VendasDasLojas();

        var dto = await services.GetRequiredService<IAnalyticsAppService>().GetReports(null!, "ui", LojaFilter(exibirPerda: true));

        Assert.True(dto.IsSuccess, dto.Message);
        var dashboard = JsonSerializer.Deserialize<DashboardLojaDTO>(dto.JsonValue!)!;
        var loja1 = dashboard.AnaliseLoja.Single(x => x.LojaId == 1);
        Assert.Equal([1, 2], dashboard.AnaliseLoja.Select(x => x.LojaId));
        // Store 1 sells 100 + 100 = 200 in the period; the sale eight days ago gives the previous
        // 80.
        Assert.Equal(200m, loja1.VendaPeriodo);
        Assert.Equal(80m, loja1.VendaAnterior);
        // Contribution is 200 - 20 units x 6 = 80, the offer value comes only from yesterday's
        // row, and the purchase is the 70 note.
        Assert.Equal(80m, loja1.ContribuicaoPeriodo);
        Assert.Equal(100m, loja1.OfertaPeriodo);
        Assert.Equal(70m, loja1.CompraPeriodo);
        // The cancelled coupon is left out, so there are 2 coupons and a ticket of 200 / 2 = 100.
        Assert.Equal(2m, loja1.QuantidadeCupomPeriodo);
        Assert.Equal(100m, loja1.TicketMedioPeriodo);
        // The loss is 2 units x 6 = 12, and the total sale of 250 adds store 2's 50.
        Assert.Equal(12m, loja1.PerdaPeriodo);
        Assert.Equal(250m, dashboard.TotalVendaPeriodo);
        Assert.Equal("ARROZ", dashboard.TopVendaProduto.Single().Descricao);
        // The completion message is the last progress entry sent.
        Assert.Equal("Ok: Analytics: dashboard de lojas concluído.", progress.Messages.Last());
    }

    [Fact]
    public async Task AnalitycsHub_LossesOnlyWhenTheFilterShowsThem()
    {
        VendasDasLojas();

        var dto = await services.GetRequiredService<IAnalyticsAppService>().GetReports(null!, "ui", LojaFilter(exibirPerda: false));

        // The same loss row exists, but with ExibirPerda off the total loss is 0.
        Assert.Equal(0m, JsonSerializer.Deserialize<DashboardLojaDTO>(dto.JsonValue!)!.TotalPerdaPeriodo);
    }

    [Fact]
    public async Task AnalitycsHub_MercadologicoDashboard_OnlyTheSelectedMercadologicosRows()
    {
        VendasDasLojas();
        var filter = LojaFilter(exibirPerda: false);
        (filter.ReportCode, filter.Nivel, filter.Mercadologico1, filter.Mercadologico2) = (1, 2, 1, 1);

        var dto = await services.GetRequiredService<IAnalyticsAppService>().GetReports(null!, "ui", filter);
        filter.Mercadologico2 = 2;
        var outro = await services.GetRequiredService<IAnalyticsAppService>().GetReports(null!, "ui", filter);

        Assert.True(dto.IsSuccess, dto.Message);
        Assert.Equal(1, dto.ReportCode);
        var dashboard = JsonSerializer.Deserialize<DashboardMercadologicoDTO>(dto.JsonValue!)!;
        // The matching run keeps the full store figures and the purchase of 70, while the other
        // run totals 0.
        Assert.Equal(200m, dashboard.AnaliseLoja.Single(x => x.LojaId == 1).VendaPeriodo);
        Assert.Equal(70m, dashboard.TotalCompraPeriodo);
        Assert.Equal(0m, JsonSerializer.Deserialize<DashboardMercadologicoDTO>(outro.JsonValue!)!.TotalVendaPeriodo);
    }

    [Fact]
    public async Task AnalitycsHub_ProductList_BothPeriodsPerProduct()
    {
        VendasDasLojas();
        // Items for the two non-cancelled coupons, which give the product its coupon count.
        erp.Execute($"INSERT INTO pdv.vendaitem (id_venda, id_produto, data, quantidade, valortotal) VALUES (1, 1, '{Hoje:yyyy-MM-dd}', 1, 10), (2, 1, '{Hoje:yyyy-MM-dd}', 1, 10);");
        var filter = LojaFilter(exibirPerda: false);
        filter.ReportCode = 2;

        var dto = await services.GetRequiredService<IAnalyticsAppService>().GetReports(null!, "ui", filter);

        Assert.True(dto.IsSuccess, dto.Message);
        var produto = Assert.Single(JsonSerializer.Deserialize<List<DashboardProdutoDTO>>(dto.JsonValue!)!);
        Assert.Equal(("ARROZ", "UN/1"), (produto.Descricao, produto.Volume));
        // Sales 100 + 100 (store 1) + 50 (store 2) at a cost of 6 a unit; the previous week 80 for 10 units.
        Assert.Equal((25m, 250m, 100m, 0.4m, 2m), (produto.QuantidadePeriodo, produto.VendaPeriodo, produto.ContribuicaoPeriodo, produto.MargemPeriodo, produto.QuantidadeDiasVendidoPeriodo));
        // The ticket is 250 / 2 coupons = 125.
        Assert.Equal((2m, 125m), (produto.QuantidadeCupomPeriodo, produto.TicketMedioPeriodo));
        // The previous week's 80 for 10 units at cost 6 leaves a contribution of 80 - 60 = 20.
        Assert.Equal((10m, 80m, 20m), (produto.QuantidadeAnterior, produto.VendaAnterior, produto.ContribuicaoAnterior));
    }

    [Fact]
    public async Task AnalitycsHub_Purchases_PerProductWithTheStockAtThePeriodsEnd()
    {
        VendasDasLojas();
        // Stock for store 1 today: 30 units at 6, an average sale of 3 a day and a trade quantity
        // of 1.
        erp.Execute($"INSERT INTO estoque (id_loja, id_produto, data, estoque, custocomimposto, quantidadevendamedia, troca) VALUES (1, 1, '{Hoje:yyyy-MM-dd}', 30, 6, 3, 1);");
        var filter = LojaFilter(exibirPerda: false);
        filter.ReportCode = 3;

        var dto = await services.GetRequiredService<IAnalyticsAppService>().GetReports(null!, "ui", filter);

        Assert.True(dto.IsSuccess, dto.Message);
        var compra = JsonSerializer.Deserialize<DashboardCompraDTO>(dto.JsonValue!)!;
        var item = Assert.Single(compra.Itens);
        // The cost of the items sold is 25 units x 6 = 150, set against entries of 70 and sales of
        // 250.
        Assert.Equal((70m, 250m, 150m), (item.ValorEntrada, item.ValorVenda, item.CustoComImposto));
        // Stock 30 units and an average sale of 3 a day, both at the cost of 6: 180 over 18 is 10 days.
        Assert.Equal((180m, 6m, 10), (item.SaldoEstoque, item.SaldoTroca, item.DDV));
        // With one product, the totals equal the item's own figures.
        Assert.Equal((70m, 250m, 10), (compra.TotalEntrada, compra.TotalVenda, compra.DDV));
    }

    [Fact]
    public async Task AnalitycsHub_Losses_PerProductOrPerMercadologico()
    {
        VendasDasLojas();
        var filter = LojaFilter(exibirPerda: false);
        // Report 6 lists losses, first per product and then per mercadologico once TipoExibicao is
        // 1. Losses appear here even though ExibirPerda is off.
        filter.ReportCode = 6;

        var porProduto = await services.GetRequiredService<IAnalyticsAppService>().GetReports(null!, "ui", filter);
        filter.TipoExibicao = 1;
        var porMercadologico = await services.GetRequiredService<IAnalyticsAppService>().GetReports(null!, "ui", filter);

        Assert.True(porProduto.IsSuccess, porProduto.Message);
        var produto = Assert.Single(JsonSerializer.Deserialize<List<ListaEstoquePerdaItemDTO>>(porProduto.JsonValue!)!);
        // The product has sold 25 units for 250 and lost 2 units worth 12.
        Assert.Equal((1, "ARROZ", 25m, 250m, 2m, 12m), (produto.ProdutoId, produto.Descricao, produto.Quantidade, produto.VendaValor, produto.PerdaQuantidade, produto.PerdaValor));
        var mercadologico = Assert.Single(JsonSerializer.Deserialize<List<ListaEstoquePerdaItemDTO>>(porMercadologico.JsonValue!)!);
        // Grouping by mercadologico rolls the same figures up into MERCEARIA, id 10.
        Assert.Equal((10, "MERCEARIA", 250m, 12m), (mercadologico.MercadologicoId, mercadologico.Descricao, mercadologico.VendaValor, mercadologico.PerdaValor));
    }

    [Fact]
    public async Task AnalitycsHub_Suppliers_OrdersPurchasesAndRebatesPerSupplier()
    {
        VendasDasLojas();
        // Past-due orders of supplier 3: not, partially and twice fully delivered (the one due today is left out); the last one came in 3 days late.
        erp.Execute($"""
            INSERT INTO pedido (id, id_loja, id_fornecedor, id_situacaopedido, id_tipoatendidopedido, datacompra, dataentrega, valortotal) VALUES
              (1, 1, 3, 2, 0, '{Hoje.AddDays(-5):yyyy-MM-dd}', '{Hoje.AddDays(-1):yyyy-MM-dd}', 100), (2, 1, 3, 2, 1, '{Hoje.AddDays(-5):yyyy-MM-dd}', '{Hoje.AddDays(-1):yyyy-MM-dd}', 200),
              (3, 2, 3, 2, 2, '{Hoje.AddDays(-6):yyyy-MM-dd}', '{Hoje.AddDays(-2):yyyy-MM-dd}', 300), (4, 1, 3, 2, 2, '{Hoje.AddDays(-6):yyyy-MM-dd}', '{Hoje.AddDays(-3):yyyy-MM-dd}', 400),
              (5, 1, 3, 2, 0, '{Hoje.AddDays(-1):yyyy-MM-dd}', '{Hoje:yyyy-MM-dd}', 999);
            INSERT INTO notaentradapedido (id_notaentrada, id_pedido) VALUES (1, 4);
            INSERT INTO receberverba (id, id_loja, id_fornecedor, valor, id_situacaoreceberverba) VALUES (1, 1, 3, 7, 1);
            INSERT INTO receberverbaitem (id_receberverba, datapagamento, valor, valortotal) VALUES (1, '{Hoje:yyyy-MM-dd}', 7, 7);
            """);
        // Report 5 groups orders, purchases and rebates by supplier.
        var filter = LojaFilter(exibirPerda: false);
        filter.ReportCode = 5;

        var dto = await services.GetRequiredService<IAnalyticsAppService>().GetReports(null!, "ui", filter);

        Assert.True(dto.IsSuccess, dto.Message);
        var fornecedor = JsonSerializer.Deserialize<DashboardFornecedorDTO>(dto.JsonValue!)!;
        var item = Assert.Single(fornecedor.Itens);
        // Orders 1 to 4 count, 100 + 200 + 300 + 400 = 1000, while the order due today is
        // excluded. The delivery time of 3 comes from order 4, which was due three days ago and is
        // linked to the note entered today.
        Assert.Equal((3, "DISTRIBUIDORA", 4, 1000m, 70m, 7m, 3), (item.FornecedorId, item.RazaoSocial, item.QuantidadePedido, item.ValorPedido, item.ValorCompra, item.ValorVerba, item.TempoEntrega));
        // Of the 4 orders, one is not delivered, one is partial and two are full: 0.25, 0.25 and
        // 0.5.
        Assert.Equal((4, 1000m, 0.25m, 0.25m, 0.5m), (fornecedor.TotalQuantidadePedido, fornecedor.TotalPedido, fornecedor.PercentualTotalNaoEntreguePedido, fornecedor.PercentualTotalEntregaParcialPedido, fornecedor.PercentualTotalEntregaTotalPedido));
        // The rebate share is 7 / 70 = 0.1 of the purchases.
        Assert.Equal((70m, 7m, 0.1m), (fornecedor.TotalCompra, fornecedor.TotalVerba, fornecedor.PercentualTotalVerba));
    }

    [Fact]
    public async Task AnalitycsHub_OtherReportCodes_AreRefused()
    {
        var filter = LojaFilter(exibirPerda: false);
        // No report exists for code 4: the result fails, echoes the code and carries no JSON.
        filter.ReportCode = 4;

        var dto = await services.GetRequiredService<IAnalyticsAppService>().GetReports(null!, "ui", filter);

        Assert.False(dto.IsSuccess);
        Assert.Equal(4, dto.ReportCode);
        Assert.Null(dto.JsonValue);
    }

    [Fact]
    public async Task AnalitycsHub_MetasBlocks_SalesTotalsSentToTheNotifyConnections()
    {
        VendasDasLojas();
        // Adds a sale return of 20 in store 1, through output type 1 registered as a sale return,
        // and a sale by invoice of 30 in store 2, through output type 2 flagged to add to sales.
        erp.Execute($"""
            INSERT INTO tiposaida (id, descricao, tipo, adicionavenda) VALUES (1, 'DEVOLUCAO DE VENDA', 'S', false), (2, 'VENDA POR NOTA', 'S', true);
            INSERT INTO entradasaidatipodevolucaovenda (id_tiposaida) VALUES (1);
            INSERT INTO notasaida (id, id_loja, id_tiposaida, id_situacaonotasaida, id_situacaonfe, numeronota, datasaida, valortotal) VALUES (1, 1, 1, 1, 1, 1, '{Hoje:yyyy-MM-dd}', 20), (2, 2, 2, 1, 1, 2, '{Hoje:yyyy-MM-dd}', 30);
            INSERT INTO notasaidaitem (id_notasaida, id_produto, id_tiposaida, quantidade, qtdembalagem, valortotal) VALUES (1, 1, 1, 2, 1, 20), (2, 1, 2, 3, 1, 30);
            """);
        var filter = LojaFilter(exibirPerda: false);
        (filter.MetasVenda, filter.MetasVendaDia, filter.MetasConsumo, filter.MetasReceberVerba) = (true, true, true, true);
        (filter.ConnectionIdNotifyProgresso, filter.ConnectionIdNotifyDetalhes, filter.ConnectionIdNotifyFimFetch) = ("progresso", "detalhes", "fim");

        var dto = await services.GetRequiredService<IAnalyticsAppService>().GetReports(null!, "ui", filter);

        // Margin (sale - cost) of the period's sales rows: (100 - 60) + (100 - 60) + (50 - 30).
        Assert.Equal(100m, dto.MetasVenda.VlrCmVenLiq);
        // The test pins 100 here for these inputs.
        Assert.Equal(100m, dto.MetasVenda.AtingidoPercentual);
        // The day's net sale: sales 250, plus the sale by invoice 30, less the return 20; 2 coupons.
        Assert.Equal(260m, dto.MetasVendaDia.VlrCmVenLiq);
        Assert.Equal(2, dto.MetasVendaDia.Cupon);
        Assert.True(dto.IsSuccess, dto.Message);
        // Four blocks of 5 of the 66 steps (no aggregation flags), each to progress and details, then the end.
        Assert.Equal(["progresso", "detalhes", "progresso", "detalhes", "progresso", "detalhes", "progresso", "detalhes", "progresso", "fim"], progress.Connections.Take(10));
        // Even positions hold the progress messages; the odd ones hold the detail messages sent to
        // "detalhes".
        Assert.Equal(["BlocoCompleto: 5/66", "BlocoCompleto: 10/66", "BlocoCompleto: 15/66", "BlocoCompleto: 20/66", "AllFacthDone: 66/66"], progress.Messages.Where((_, i) => i < 10 && i % 2 == 0));
        // The final message carries the serialized result after its prefix; decoding it shows the
        // end connection receives the same day figure of 260.
        var fim = JsonSerializer.Deserialize<AnalyticsDTO>(progress.Messages[9]["AllFacthDone: ".Length..])!;
        Assert.Equal(260m, fim.MetasVendaDia.VlrCmVenLiq);
    }

    /// <summary>
    /// Account 100 of store 1 is reconciled at 900 three days ago, 1000 yesterday and 5000
    /// tomorrow; account 200 of store 2 at 700 today. A cash receivable of 300 is due in two days.
    /// Supplier 3 has a parcel of 120 due tomorrow and unpaid, and one of 50 due and paid today.
    /// </summary>
    private void FluxoDaLoja() => erp.Execute(Cadastro + $"""
        INSERT INTO banco (id, descricao) VALUES (1, 'BANCO');
        INSERT INTO contacorrente (id, id_loja, id_banco, agencia, conta) VALUES (1, 1, 1, '1', '100'), (2, 2, 1, '1', '200');
        INSERT INTO conciliacaobancaria (id_contacorrente, data, saldo) VALUES (1, '{Hoje.AddDays(-3):yyyy-MM-dd}', 900), (1, '{Hoje.AddDays(-1):yyyy-MM-dd}', 1000), (1, '{Hoje.AddDays(1):yyyy-MM-dd}', 5000), (2, '{Hoje:yyyy-MM-dd}', 700);
        INSERT INTO tiporecebivel (id, descricao, id_tipocartaotef) VALUES (1, 'DINHEIRO', NULL);
        INSERT INTO recebercaixa (id, id_loja, id_tiporecebivel, dataemissao, datavencimento, valor, id_situacaorecebercaixa) VALUES (1, 1, 1, '{Hoje:yyyy-MM-dd}', '{Hoje.AddDays(2):yyyy-MM-dd}', 300, 0);
        INSERT INTO tipoentrada (id, descricao, tipo) VALUES (1, 'COMPRA', 'D'); -- PagarFornecedorRepository: tipo 'D' is a supplier payment
        INSERT INTO pagarfornecedor (id, id_loja, id_fornecedor, id_tipoentrada, numerodocumento, dataemissao) VALUES (1, 1, 3, 1, 55, '{Hoje:yyyy-MM-dd}');
        INSERT INTO pagarfornecedorparcela (id, id_pagarfornecedor, numeroparcela, datavencimento, datapagamento, valor, valoracrescimo, id_situacaopagarfornecedorparcela) VALUES
          (1, 1, 1, '{Hoje.AddDays(1):yyyy-MM-dd}', NULL, 120, 0, 0), (2, 1, 2, '{Hoje:yyyy-MM-dd}', '{Hoje:yyyy-MM-dd}', 50, 0, 1);
        """);

    [Fact]
    public async Task ControllerHub_CashFlow_FromBalancesReceivablesAndPayables()
    {
        FluxoDaLoja();
        // Store 1 only, from today to two days ahead.
        var filter = new ControllerHubFilter { LojasId = [1], ReportCode = EControllerReports.FluxoFinanceiro, DataInicial = Hoje, DataFinal = Hoje.AddDays(2) };

        var dto = await services.GetRequiredService<IControllerAppService>().GetReports(null!, "ui", filter);

        Assert.True(dto.IsSuccess, dto.Message);
        var fluxo = JsonSerializer.Deserialize<FluxoFinanceiroDTO>(dto.JsonValue!)!;
        // The opening balance is yesterday's 1000, the latest reconciliation up to the first day;
        // tomorrow's 5000 is ignored.
        Assert.Equal(1000m, fluxo.SaldoInicial);
        Assert.Equal(300m, fluxo.TotalReceber);
        Assert.Equal(120m, fluxo.TotalPagar);
        Assert.Equal(50m, fluxo.TotalPago);
        Assert.Equal(1000m + 300m - 120m - 50m, fluxo.SaldoFinal);
        // The running balance per day: today 1000 - 50 = 950, tomorrow 950 - 120 = 830, and in two
        // days 830 + 300 = 1130.
        Assert.Equal([950m, 830m, 1130m], fluxo.ResumosDto.Select(x => x.SaldoAcumulado));
        Assert.Equal("DISTRIBUIDORA", fluxo.TopFornecedores.Single().Descricao);
    }

    [Fact]
    public async Task ControllerHub_OpeningBalance_IsTheLastReconciliationUpToTheFirstDay()
    {
        FluxoDaLoja();
        // A single day, two days ago, for both stores.
        var filter = new ControllerHubFilter { LojasId = [1, 2], DataInicial = Hoje.AddDays(-2), DataFinal = Hoje.AddDays(-2) };

        var dto = await services.GetRequiredService<IControllerAppService>().GetReports(null!, "ui", filter);

        var fluxo = JsonSerializer.Deserialize<FluxoFinanceiroDTO>(dto.JsonValue!)!;
        // The latest reconciliation up to that day is 900, from three days ago. Store 2's account
        // is only reconciled today, after the range, so only account 100 is listed.
        Assert.Equal(900m, fluxo.SaldoInicial);
        Assert.Equal(["100"], fluxo.SaldosDto.Select(x => x.Conta));
    }

    /// <summary>
    /// Store 1, mercadologico 10, for the week from today to six days ahead, with limits per store.
    /// </summary>
    private LimiteCompraExportarFilter LimiteFilter() => new()
    {
        LojasId = [1], MercadologicosId = [10], DataInicial = Hoje, DataFinal = Hoje.AddDays(6), LimitePorLoja = true,
    };

    /// <summary>
    /// The export returns limits for mercadologicos 10 and 11, but only 10 is in the filter.
    /// </summary>
    private const string LimiteExportado = """
        [{"lojaId":1,"mercadologicoId":10,"mercadologico1":1,"mercadologico2":0,"mercadologico3":0,"mercadologico4":0,"mercadologico5":0,"nivel":1,"valorLimiteIdeal":1500.50},
         {"lojaId":1,"mercadologicoId":11,"mercadologico1":2,"mercadologico2":0,"mercadologico3":0,"mercadologico4":0,"mercadologico5":0,"nivel":1,"valorLimiteIdeal":99}]
        """;

    [Fact]
    public async Task LimiteCompra_WritesTheWeekAndItsCategoriesLimits()
    {
        // The fake API matches on method and path alone, so the key carries no query string.
        api.Answer("GET v5/limitecompras/exportar", LimiteExportado);

        await services.GetRequiredService<ILimiteCompraAppService>().Exportar(null, "ui", LimiteFilter());

        // Exactly one weekly header is written for the filter's dates.
        Assert.Equal(1L, erp.Scalar($"SELECT COUNT(*) FROM pedidolimitesemanamercadologico WHERE datainicio = '{Hoje:yyyy-MM-dd}' AND datatermino = '{Hoje.AddDays(6):yyyy-MM-dd}'"));
        // Only one item is written, for mercadologico 10, with store, level, mercadologico1 and
        // value 1500.50; the entry for 11 is not written.
        Assert.Equal("1|1|1|1500.50", erp.Scalar("SELECT string_agg(concat_ws('|', i.id_loja, i.nivel, i.mercadologico1, i.valor), ',') FROM pedidolimitesemanamercadologicoitem i JOIN pedidolimitesemanamercadologico p ON p.id = i.id_pedidolimitesemanamercadologico"));
        Assert.Contains("Ok: Limite de Compra exportado com sucesso.", progress.Messages);
    }

    [Fact]
    public async Task LimiteCompra_AWeekAlreadyWritten_IsLeftAsIs()
    {
        api.Answer("GET v5/limitecompras/exportar", LimiteExportado);
        var limiteCompra = services.GetRequiredService<ILimiteCompraAppService>();
        await limiteCompra.Exportar(null, "ui", LimiteFilter());

        // The second run finds the week already written. It warns, writes nothing and does not
        // call the API again, so the first GET is the only request.
        await limiteCompra.Exportar(null, "ui", LimiteFilter());

        Assert.Equal(1L, erp.Scalar("SELECT COUNT(*) FROM pedidolimitesemanamercadologicoitem"));
        Assert.Single(api.Requests);
        Assert.Contains("Aviso: Já existe uma configuração neste período.", progress.Messages);
    }

    [Fact]
    public async Task MonitoramentoSincronizar_SendsTheMonthsDailyReceipts()
    {
        // The first day of the month two months back.
        var periodo = new DateTime(Hoje.Year, Hoje.Month, 1).AddMonths(-2);
        // Store 1 receives 300 and 200 on the 5th and 50 on the 10th; store 2's 999 is outside the
        // selected stores.
        erp.Execute(Cadastro + $"""
            INSERT INTO tiporecebivel (id, descricao) VALUES (1, 'DINHEIRO');
            INSERT INTO recebercaixa (id, id_loja, id_tiporecebivel, dataemissao, datavencimento, valor, id_situacaorecebercaixa) VALUES
              (1, 1, 1, '{periodo.AddDays(4):yyyy-MM-dd}', '{periodo.AddDays(4):yyyy-MM-dd}', 300, 1), (2, 1, 1, '{periodo.AddDays(4):yyyy-MM-dd}', '{periodo.AddDays(4):yyyy-MM-dd}', 200, 1),
              (3, 1, 1, '{periodo.AddDays(9):yyyy-MM-dd}', '{periodo.AddDays(9):yyyy-MM-dd}', 50, 1), (4, 2, 1, '{periodo.AddDays(9):yyyy-MM-dd}', '{periodo.AddDays(9):yyyy-MM-dd}', 999, 1);
            """);
        // A budget with status "C" lets the send go ahead; the fake answers the PUT of its id 77.
        api.Answer($"GET v5/orcamento/1/{periodo:yyyy-MM-dd}", """{"id":77,"lojaId":1,"status":"C"}""")
           .Answer("PUT v5/monitoramentosfinanceiros/77", "true");

        await services.GetRequiredService<IMonitoramentoAppService>().Sincronizar(null!, "ui", [1], periodo, false, true);

        // The web defaults read the camelCase JSON the client sends.
        var enviado = JsonSerializer.Deserialize<List<MonitoramentoFinanceiro>>(api.Requests.Single(x => x.Request == "PUT v5/monitoramentosfinanceiros/77").Body, new JsonSerializerOptions(JsonSerializerDefaults.Web))!;
        // One entry is sent per day of the month, including days without receipts.
        Assert.Equal(DateTime.DaysInMonth(periodo.Year, periodo.Month), enviado.Count);
        Assert.Equal(500m, enviado.Single(x => x.Dia == periodo.AddDays(4)).RealizadoRecebimentoDinheiro);
        // The month totals 300 + 200 + 50 = 550; store 2's 999 is left out.
        Assert.Equal(550m, enviado.Sum(x => x.RealizadoRecebimentoDinheiro));
        Assert.Contains("Ok: Monitoramento Financeiro enviado com sucesso.", progress.Messages);
    }

    [Fact]
    public async Task MonitoramentoSincronizar_ABudgetNotCalculated_SendsNothing()
    {
        var periodo = new DateTime(Hoje.Year, Hoje.Month, 1).AddMonths(-2);
        erp.Execute(Cadastro);
        // A budget with status "A" stops the job after the lookup.
        api.Answer($"GET v5/orcamento/1/{periodo:yyyy-MM-dd}", """{"id":77,"lojaId":1,"status":"A"}""");

        await services.GetRequiredService<IMonitoramentoAppService>().Sincronizar(null!, "ui", [1], periodo, true, true);

        // Only the budget GET was sent, with no PUT.
        Assert.Single(api.Requests);
        Assert.Contains("Aviso: Orçamento não foi calculado.", progress.Messages);
    }

    private DateTime OrcamentoDoMes()
    {
        // The current month. Cash receipts at day 5 of the last three months are 300, 100 and 999,
        // and daily sales run from two months back through today.
        var periodo = new DateTime(Hoje.Year, Hoje.Month, 1);
        erp.Execute(Cadastro + $"""
            INSERT INTO tiporecebivel (id, descricao) VALUES (1, 'DINHEIRO');
            INSERT INTO recebercaixa (id, id_loja, id_tiporecebivel, dataemissao, datavencimento, valor, id_situacaorecebercaixa) VALUES
              (1, 1, 1, '{periodo.AddMonths(-1).AddDays(4):yyyy-MM-dd}', '{periodo.AddMonths(-1).AddDays(4):yyyy-MM-dd}', 300, 1),
              (2, 1, 1, '{periodo.AddMonths(-2).AddDays(4):yyyy-MM-dd}', '{periodo.AddMonths(-2).AddDays(4):yyyy-MM-dd}', 100, 1),
              (3, 1, 1, '{periodo.AddMonths(-3).AddDays(4):yyyy-MM-dd}', '{periodo.AddMonths(-3).AddDays(4):yyyy-MM-dd}', 999, 1);
            INSERT INTO comprador (id) VALUES (1);
            INSERT INTO aliquota (id, situacaotributaria) VALUES (1, 0);
            INSERT INTO produtoaliquota (id_produto, id_estado, id_aliquotaconsumidor) VALUES (1, 35, 1);
            UPDATE fornecedor SET id_estado = 35;
            INSERT INTO venda (id_loja, id_produto, id_comprador, data, quantidade, valortotal, custocomimposto, custosemimposto, icmsdebito, piscofins, operacional, oferta)
              SELECT 1, 1, 1, d::date, 10, 100, 6, 5, 18, 9.25, 3, false FROM generate_series('{periodo.AddMonths(-2):yyyy-MM-dd}'::date, '{Hoje:yyyy-MM-dd}'::date, interval '1 day') d;
            """);
        return periodo;
    }

    [Fact]
    public async Task OrcamentoCalcular_SendsTheDailyCashAverageOfTheLastMonths()
    {
        var periodo = OrcamentoDoMes();
        // A budget with status "C" is recalculated, and the financial monitoring for id 77 is
        // accepted.
        api.Answer($"GET v5/orcamento/1/{periodo:yyyy-MM-dd}", """{"id":77,"lojaId":1,"status":"C"}""")
           .Answer("POST v5/monitoramentosfinanceiros/77", "true");

        await services.GetRequiredService<IOrcamentoAppService>().Calcular(null!, "ui", [1], [10], periodo, false, false, false, false, 2, 2);

        var enviado = JsonSerializer.Deserialize<List<MonitoramentoFinanceiro>>(api.Requests.First(x => x.Request == "POST v5/monitoramentosfinanceiros/77").Body, new JsonSerializerOptions(JsonSerializerDefaults.Web))!;
        // With the trailing arguments at 2, day 5 averages (300 + 100) / 2 = 200, while the 999
        // from three months back is left out; day 6 had no receipts, so it averages 0.
        Assert.Equal(200m, enviado.First(x => x.Dia == periodo.AddDays(4)).MediaRecebimentoDinheiro);
        Assert.Equal(0m, enviado.First(x => x.Dia == periodo.AddDays(5)).MediaRecebimentoDinheiro);
        // The test pins two entries for each day of the month.
        Assert.Equal(2 * DateTime.DaysInMonth(periodo.Year, periodo.Month), enviado.Count);
        Assert.Contains("Ok: Monitoramento Financeiro finalizado com sucesso.", progress.Messages);
    }

    [Fact]
    public async Task OrcamentoCalcular_AClosedBudget_IsNotRecalculated()
    {
        var periodo = OrcamentoDoMes();
        // A budget with status "F" is closed.
        api.Answer($"GET v5/orcamento/1/{periodo:yyyy-MM-dd}", """{"id":77,"lojaId":1,"status":"F"}""");

        await services.GetRequiredService<IOrcamentoAppService>().Calcular(null!, "ui", [1], [10], periodo, false, false, false, false, 2, 2);

        // None of the commercial, financial or metric posts is sent.
        Assert.DoesNotContain(api.Requests, x => x.Request is "POST v5/monitoramentoscomerciais/77" or "POST v5/monitoramentosfinanceiros/77" or "POST v5/metrica");
        Assert.Contains("Aviso: Orçamento fechado.", progress.Messages);
    }

    [Fact]
    public async Task AnalitycsHub_OnlyTheFilterStores_AreCounted()
    {
        VendasDasLojas();
        var filter = LojaFilter(exibirPerda: false);
        // Only store 2 is selected.
        filter.LojasId = [2];

        var dto = await services.GetRequiredService<IAnalyticsAppService>().GetReports(null!, "ui", filter);

        var dashboard = JsonSerializer.Deserialize<DashboardLojaDTO>(dto.JsonValue!)!;
        Assert.Equal(2, dashboard.AnaliseLoja.Single().LojaId);
        // Its sale of 50 is the whole total, and the purchase note of store 1 does not count.
        Assert.Equal(50m, dashboard.TotalVendaPeriodo);
        Assert.Equal(0m, dashboard.TotalCompraPeriodo);
    }

    [Fact]
    public async Task Monitoramento_LossReasonsInTheIgnoreSetting_AreLeftOut()
    {
        // Two losses today in store 1: reason 1 at cost 10 and reason 2 at cost 4.
        erp.Execute(Cadastro + $"""
            INSERT INTO perda (id_loja, id_produto, data, quantidade, custocomimposto, id_tipomotivoperda) VALUES (1, 1, '{Hoje:yyyy-MM-dd}', 1, 10, 1), (1, 1, '{Hoje:yyyy-MM-dd}', 1, 4, 2);
            """);
        // The repository is created directly; it reaches this database through the Settings.ini
        // written by the fixture.
        var perda = new Sync.Master.Infra.Data.Repositories.PerdaRepository();

        // With "0" both reasons count and sum to 14 in one row; with "1" the reason-1 loss is left
        // out, which leaves 4.
        var todas = await perda.BuscarPor(1, "0", 1, Hoje);
        var semVencidos = await perda.BuscarPor(1, "1", 1, Hoje);

        Assert.Equal(14m, todas.Single().CustoComImposto);
        Assert.Equal(4m, semVencidos.Single().CustoComImposto);
    }
}

/*
 * Builds monitoring data for stores and sends it to remote APIs: per-mercadologico daily
 * commercial rows, a daily coupon and average-ticket metric, and per-day financial rows of
 * receipts and payments. Each public entry point first gets the store's orcamento for the month
 * and skips work depending on its Status. It then calls the matching Calcular method, which reads
 * the repositories through its Buscar method, and sends the result with PutAsync or PostAsync.
 * Sincronizar reports every step over a SignalR hub connection, while DadosComerciais and
 * DadosFinanceiros take no connection and write failures to the log service. Settings such as the
 * mercadologico level, optional sources and the head store come from the static Parameters class.
 */
using Infrastructure.Services.ApiClient.Interface;
using Microsoft.AspNetCore.SignalR.Client;
using Sync.AppServices.Interfaces;
using Pelrifen.Domain.Utils;
using Sync.Master.Infra.Data.Interfaces;
using Sync.Master.DTOs;
using Sync.Utils;
using Sync.Master.Entities;
using Pelrifen.Domain.Entities;
using Sync.Master.Enums;

namespace Sync.AppServices.Services;

/// <summary>
/// Instances hold only injected services and repositories. Every other input arrives as a method
/// argument or from Parameters, so the Calcular and Buscar helpers can be called again and again
/// for different stores and days without any reset.
/// </summary>
public class MonitoramentoAppService : AppServiceBase, IMonitoramentoAppService
{
    /// <summary>
    /// Sends progress messages to one connection id. Each call passes a percentage, the letter "P",
    /// a stage ("Start", "Sql", "Task", "Api" or "Stop"), a status ("Ok", "Aviso" or "Erro") and
    /// the text to show.
    /// </summary>
    private readonly IHubClientAppService _hubClientAppService;
    /// <summary>
    /// Returns the store's orcamento for a month. Its Id is stamped on every row sent, and its
    /// Status decides whether the store is processed at all.
    /// </summary>
    private readonly IOrcamentoApiService _orcamentoApiService;
    /// <summary>
    /// Receives one MetricaDiaria per day through PostAsync, keyed by the orcamento id.
    /// </summary>
    private readonly IMetricaApiService _metricaApiService;
    /// <summary>
    /// Receives the per-mercadologico commercial rows of a single day through PutAsync.
    /// </summary>
    private readonly IMonitoramentoComercialApiService _monitoramentoApiService;
    /// <summary>
    /// Receives, through PutAsync, the whole list of financial day rows for one orcamento, which
    /// covers one or two months.
    /// </summary>
    private readonly IMonitoramentoFinanceiroApiService _monitoramentoFinanceiroApiService;

    /// <summary>
    /// Used by the background entry points, which have no hub connection, to record which store and
    /// day failed.
    /// </summary>
    private readonly ILogAppService _logAppService;

    /// <summary>
    /// Asked only whether the running version is above "4.1.0", which gates loading internal
    /// transfers.
    /// </summary>
    private readonly IVersaoAppService _versaoAppService;

    /// <summary>
    /// Turns a reference id into the date whose month and day bound the work in DadosComerciais.
    /// </summary>
    private readonly IConsistenciaRepository _consistenciaRepository;
    /// <summary>
    /// Serves three reads: stock balances, transformed items and internal transfers.
    /// MonTransferencia chooses which of the last two is loaded.
    /// </summary>
    private readonly IEstoqueRepository _estoqueRepository;
    private readonly IVendaRepository _vendaRepository;
    private readonly INotaEntradaRepository _notaEntradaRepository;
    private readonly INotaSaidaRepository _notaSaidaRepository;
    private readonly IPagarFornecedorRepository _pagarFornecedorRepository;
    private readonly IPerdaRepository _perdaRepository;
    private readonly IQuebraRepository _quebraRepository;
    private readonly IConsumoRepository _consumoRepository;
    private readonly IReceberOutrasReceitasRepository _receberOutrasReceitasRepository;
    private readonly IReceberCaixaRepository _receberCaixaRepository;
    private readonly IReceberChequeRepository _receberChequeRepository;
    private readonly IReceberVerbaRepository _receberVerbaRepository;
    private readonly IVendaAtacarejoRepository _vendaAtacarejoRepository;
    private readonly IVendaPdvRepository _vendaPdvRepository;
    private readonly IReceberCreditoRotativoRepository _receberCreditoRotativoRepository;
    private readonly IReceberContratoRepository _receberContratoRepository;
    private readonly IReceberConveniadoRepository _receberConveniadoRepository;
    private readonly IReceberDevolucaoRepository _receberDevolucaoRepository;
    private readonly IReceberVendaPrazoRepository _receberVendaPrazoRepository;
    /// <summary>
    /// Writes a Log row when Sincronizar catches an error, so the failure is kept after the
    /// progress message is gone.
    /// </summary>
    private readonly ILogRepository _logRepository;
    /// <summary>
    /// Supplies the mercadologico list for the configured level. One commercial row is built per
    /// entry, and an empty list stops the commercial work.
    /// </summary>
    private readonly IMercadologicoRepository _mercadologicoRepository;
    private readonly IPedidoCompraRepository _pedidoCompraRepository;

    /// <summary>
    /// Only stores each dependency. No query or remote call runs until an entry point is invoked.
    /// </summary>
    public MonitoramentoAppService(
        IHubClientAppService hubClientAppService,
        IOrcamentoApiService orcamentoApiService,
        IMetricaApiService metricaApiService,
        IMonitoramentoComercialApiService monitoramentoApiService,
        IMonitoramentoFinanceiroApiService monitoramentoFinanceiroApiService,

        IVersaoAppService versaoAppService,

        ILogAppService logAppService,

        IConsistenciaRepository consistenciaRepository,
        IEstoqueRepository estoqueRepository,
        IVendaRepository vendaRepository,
        INotaEntradaRepository notaEntradaRepository,
        INotaSaidaRepository notaSaidaRepository,
        IPagarFornecedorRepository pagarFornecedorRepository,
        IPerdaRepository perdaRepository,
        IQuebraRepository quebraRepository,
        IConsumoRepository consumoRepository,
        IReceberOutrasReceitasRepository receberOutrasReceitasRepository,
        IReceberCaixaRepository receberCaixaRepository,
        IReceberChequeRepository receberChequeRepository,
        IReceberVerbaRepository receberVerbaRepository,
        IVendaAtacarejoRepository vendaAtacarejoRepository,
        IVendaPdvRepository vendaPdvRepository,
        IReceberCreditoRotativoRepository receberCreditoRotativoRepository,
        IReceberContratoRepository receberContratoRepository,
        IReceberConveniadoRepository receberConveniadoRepository,
        IReceberDevolucaoRepository receberDevolucaoRepository,
        IReceberVendaPrazoRepository receberVendaPrazoRepository,
        ILogRepository logRepository,
        IMercadologicoRepository mercadologicoRepository,
        IPedidoCompraRepository pedidoCompraRepository)
    {
        _hubClientAppService = hubClientAppService;
        _orcamentoApiService = orcamentoApiService;
        _metricaApiService = metricaApiService;
        _monitoramentoApiService = monitoramentoApiService;
        _monitoramentoFinanceiroApiService = monitoramentoFinanceiroApiService;

        _logAppService = logAppService;

        _versaoAppService = versaoAppService;

        _consistenciaRepository = consistenciaRepository;

        _estoqueRepository = estoqueRepository;
        _vendaRepository = vendaRepository;
        _notaEntradaRepository = notaEntradaRepository;
        _notaSaidaRepository = notaSaidaRepository;
        _pagarFornecedorRepository = pagarFornecedorRepository;
        _perdaRepository = perdaRepository;
        _quebraRepository = quebraRepository;
        _consumoRepository = consumoRepository;
        _receberOutrasReceitasRepository = receberOutrasReceitasRepository;
        _receberCaixaRepository = receberCaixaRepository;
        _receberChequeRepository = receberChequeRepository;
        _receberVerbaRepository = receberVerbaRepository;
        _vendaAtacarejoRepository = vendaAtacarejoRepository;
        _vendaPdvRepository = vendaPdvRepository;
        _receberCreditoRotativoRepository = receberCreditoRotativoRepository;
        _receberContratoRepository = receberContratoRepository;
        _receberConveniadoRepository = receberConveniadoRepository;
        _receberDevolucaoRepository = receberDevolucaoRepository;
        _receberVendaPrazoRepository = receberVendaPrazoRepository;
        _logRepository = logRepository;
        _mercadologicoRepository = mercadologicoRepository;
        _pedidoCompraRepository = pedidoCompraRepository;
    }

    /// <summary>
    /// This method loads every commercial source for one store and day. Because the tuple has more
    /// than seven elements, the last five lists sit in the nested eighth element (Item8), and the caller at 260
    /// must unpack them in the same order.
    /// </summary>
    private async Task<(List<PedidoCompraOutputDTO> Item1, List<MonitoramentoNotaEntradaOutputDTO> Item2, List<MonitoramentoNotaSaidaOutputDTO> Item3, List<VendaCustoMercadologicoOutputDTO> Item4, List<VendaPdvCupomMercadologicoOutputDTO> Item5, List<MonitoramentoPerdaOutputDTO> Item6, List<MonitoramentoQuebraOutputDTO> Item7, (List<MonitoramentoConsumoOutputDTO> Item1, List<VendaCustoAtacarejoMercadologicoOutputDTO> Item2, List<EstoqueOutputDTO> Item3, List<EstoqueTransferenciaInternaDTO> Item4, List<EstoqueTransformadoDTO> Item5) Item8)> BuscarDadosMonitoramento(int lojaId, DateTime data)
    {
        try
        {
            // The reads run one after another. Each source returns rows for this store, day and
            // mercadologico level, and CalcularMonitoramento filters them again by store,
            // mercadologico and date.
            List<PedidoCompraOutputDTO> realizadoPedidoCompra = [];
            realizadoPedidoCompra = await _pedidoCompraRepository.BuscarPor(lojaId, Parameters.MercadologicoNivel, data);

            List<MonitoramentoNotaEntradaOutputDTO> realizadoNotaEntrada = [];
            realizadoNotaEntrada = await _notaEntradaRepository.BuscarPor(lojaId, Parameters.MercadologicoNivel, data);

            List<MonitoramentoNotaSaidaOutputDTO> realizadoNotaSaida = [];
            // Outgoing notes are loaded only when MonComprasNotaFiscalSaida is on. Otherwise the
            // list stays empty and every row's RealizadoValorSaidaCompra starts at zero.
            // DreSituacaoNFe is passed through as an extra filter.
            if (Parameters.MonComprasNotaFiscalSaida)
            {
                realizadoNotaSaida = await _notaSaidaRepository.BuscarPor(lojaId, Parameters.MercadologicoNivel, Parameters.DreSituacaoNFe, data);
            }

            // Both lists start empty, so the calculation can read either one without a null check.
            // At most one of them is filled.
            List<EstoqueTransferenciaInternaDTO> realizadoTransferenciaInterna = [];
            List<EstoqueTransformadoDTO> realizadoTransformado = [];

            // With "TF" only transformed items are loaded. Any other value loads internal
            // transfers, and only when the version check passes. Below that version the list stays
            // empty, so transfers add nothing.
            if (Parameters.MonTransferencia == "TF")
            {
                realizadoTransformado = await _estoqueRepository.BuscarTransformadoPor(lojaId, data, Parameters.MercadologicoNivel);
            }
            else
            {
                if (await _versaoAppService.MaiorQue("4.1.0"))
                {
                    realizadoTransferenciaInterna = await _estoqueRepository.BuscarTransferenciaInternaPor(lojaId, data);
                }
            }

            List<VendaCustoMercadologicoOutputDTO> realizadoVendaCusto = await _vendaRepository.BuscarPor(lojaId, Parameters.MercadologicoNivel, data);
            List<VendaPdvCupomMercadologicoOutputDTO> realizadoCupomMercadologico = await _vendaPdvRepository.BuscarCupomMercadologicoPor(lojaId, Parameters.MercadologicoNivel, data);

            // Each of the loss, breakage and consumption reads passes its own configured list of
            // motive or type ids to leave out, so the excluded ids differ per source.
            List<MonitoramentoPerdaOutputDTO> realizadoPerda = await _perdaRepository.BuscarPor(lojaId, Parameters.IgnorarIdTipoMotivoPerda, Parameters.MercadologicoNivel, data);
            List<MonitoramentoQuebraOutputDTO> realizadoQuebra = await _quebraRepository.BuscarPor(lojaId, Parameters.IgnorarIdTipoMotivoQuebra, Parameters.MercadologicoNivel, data);
            List<MonitoramentoConsumoOutputDTO> realizadoConsumo = await _consumoRepository.BuscarPor(lojaId, Parameters.IgnorarIdTipoConsumo, Parameters.MercadologicoNivel, data);
            List<EstoqueOutputDTO> realizadoEstoque = await _estoqueRepository.BuscarPor(lojaId, Parameters.MercadologicoNivel, data);

            // Wholesale-retail sales are read only when BuscarAtacarejo is on.
            // CalcularMonitoramento checks the same flag before adding them.
            List<VendaCustoAtacarejoMercadologicoOutputDTO> realizadoAtacarejo = [];
            if (Parameters.BuscarAtacarejo)
            {
                realizadoAtacarejo = await _vendaAtacarejoRepository.BuscarPor(lojaId, Parameters.MercadologicoNivel, data);
            }

            return (realizadoPedidoCompra, realizadoNotaEntrada, realizadoNotaSaida, realizadoVendaCusto, realizadoCupomMercadologico, realizadoPerda, realizadoQuebra, (realizadoConsumo, realizadoAtacarejo, realizadoEstoque, realizadoTransferenciaInterna, realizadoTransformado));
        }
        catch (Exception ex)
        {
            // Only the message is kept, prefixed with the method name, and no inner exception is
            // attached. A failure seen by Sincronizar therefore reads like "CalcularMonitoramento:
            // BuscarDadosMonitoramento: ..." with the innermost message last.
            throw new Exception($"BuscarDadosMonitoramento: {ex.Message}");
        }
    }

    /// <summary>
    /// Collects every receipt and payment source for a store between two dates into one flat list.
    /// Each row carries its own Tipo, DataVencimento, Id_Loja and ValorLiquido, and
    /// CalcularMonitoramentoFinanceiro splits the list back by Tipo and day. Because the rows are
    /// later filtered and summed, the order of the AddRange calls does not change any result.
    /// </summary>
    private async Task<List<MovimentoFinanceiroOutputDTO>> BuscarDadosMonitoramentoFinanceiro(int lojaId, DateTime periodoInicial, DateTime periodoFinal)
    {
        try
        {
            List<MovimentoFinanceiroOutputDTO> movimentosFinanceiros = [];

            var realizadoRecebimentoDinheiro = await _receberCaixaRepository.BuscarDinheiroPor(lojaId, Parameters.TipoRecebivelDinheiro, periodoInicial, periodoFinal);
            movimentosFinanceiros.AddRange(realizadoRecebimentoDinheiro);

            // Digital-wallet receipts are skipped when TipoRecebivelCarteiraDigital is the string
            // "0". Any other value is passed to the query as the receivable type.
            if (Parameters.TipoRecebivelCarteiraDigital != "0")
            {
                var realizadoRecebimentoCarteiraDigital = await _receberCaixaRepository.BuscarCarteiraDigitalPor(lojaId, Parameters.TipoRecebivelCarteiraDigital, periodoInicial, periodoFinal);
                movimentosFinanceiros.AddRange(realizadoRecebimentoCarteiraDigital);
            }

            // The same card query runs twice, and the two calls differ only in the third argument,
            // 0 here and 1 for the debit list below.
            var realizadoRecebimentoCartaoCredito = await _receberCaixaRepository.BuscarCartaoPor(lojaId, Parameters.TipoRecebivelDinheiro, 0, periodoInicial, periodoFinal);
            movimentosFinanceiros.AddRange(realizadoRecebimentoCartaoCredito);

            var realizadoRecebimentoCartaoDebito = await _receberCaixaRepository.BuscarCartaoPor(lojaId, Parameters.TipoRecebivelDinheiro, 1, periodoInicial, periodoFinal);
            movimentosFinanceiros.AddRange(realizadoRecebimentoCartaoDebito);

            var realizadoRecebimentoCheque = await _receberChequeRepository.BuscarPor(lojaId, periodoInicial, periodoFinal);
            movimentosFinanceiros.AddRange(realizadoRecebimentoCheque);

            var realizadoRecebimentoRotativo = await _receberCreditoRotativoRepository.BuscarPor(lojaId, periodoInicial, periodoFinal);
            movimentosFinanceiros.AddRange(realizadoRecebimentoRotativo);
            var realizadoRecebimentoDevolucao = await _receberDevolucaoRepository.BuscarPor(lojaId, periodoInicial, periodoFinal);
            movimentosFinanceiros.AddRange(realizadoRecebimentoDevolucao);
            var realizadoRecebimentoVerba = await _receberVerbaRepository.BuscarPor(lojaId, periodoInicial, periodoFinal);
            if (realizadoRecebimentoVerba.Count > 0)
            {
                movimentosFinanceiros.AddRange(realizadoRecebimentoVerba);
            }
            var realizadoRecebimentoOutrasReceitas = await _receberOutrasReceitasRepository.BuscarPor(lojaId, periodoInicial, periodoFinal);
            movimentosFinanceiros.AddRange(realizadoRecebimentoOutrasReceitas);
            var realizadoRecebimentoVendaPrazo = await _receberVendaPrazoRepository.BuscarPor(lojaId, periodoInicial, periodoFinal);
            movimentosFinanceiros.AddRange(realizadoRecebimentoVendaPrazo);
            // Conveniado and contract receivables are loaded only for the head store, when lojaId
            // equals MatrizId converted to int. Convert.ToInt32 throws on a non-numeric string,
            // and that error surfaces through the catch below with this method's prefix.
            if (Convert.ToInt32(Parameters.MatrizId) == lojaId)
            {
                var realizadoRecebimentoContrato = await _receberConveniadoRepository.BuscarPor(lojaId, periodoInicial, periodoFinal);
                movimentosFinanceiros.AddRange(realizadoRecebimentoContrato);
            }
            if (Convert.ToInt32(Parameters.MatrizId) == lojaId)
            {
                var realizadoRecebimentoConveniado = await _receberContratoRepository.BuscarPor(lojaId, periodoInicial, periodoFinal);
                movimentosFinanceiros.AddRange(realizadoRecebimentoConveniado);
            }

            // Payments come from one repository called twice, with the codes "D" and "E". The
            // later split into expense and supplier amounts depends on the Tipo each row carries,
            // not on which call loaded it.
            var realizadoPagamentoDespesa = await _pagarFornecedorRepository.BuscarPor(lojaId, "D", periodoInicial, periodoFinal);
            movimentosFinanceiros.AddRange(realizadoPagamentoDespesa);
            var realizadoPagamentoFornecedor = await _pagarFornecedorRepository.BuscarPor(lojaId, "E", periodoInicial, periodoFinal);
            movimentosFinanceiros.AddRange(realizadoPagamentoFornecedor);

            return movimentosFinanceiros;
        }
        catch (Exception ex)
        {
            // Wrapped the same way as the commercial fetch, with this method's name in front of
            // the message.
            throw new Exception($"BuscarDadosMonitoramentoFinanceiro: {ex.Message}");
        }
    }

    /// <summary>
    /// Loads the day's sales and coupon rows for one store. It uses the store-and-day overloads,
    /// not the mercadologico-level queries used for monitoring, so the results are store-wide
    /// totals.
    /// </summary>
    private async Task<(List<VendaOutputDTO> Item1, List<VendaPdvCupomOutputDTO> Item2)> BuscarDadosMetricaDiaria(int lojaId, DateTime dia)
    {
        try
        {
            List<VendaOutputDTO> realizadoVenda = await _vendaRepository.BuscarPor(lojaId, dia);
            List<VendaPdvCupomOutputDTO> realizadoMetricaDiaria = await _vendaPdvRepository.BuscarCupomPor(lojaId, dia);

            return (realizadoVenda, realizadoMetricaDiaria);
        }
        catch (Exception ex)
        {
            throw new Exception($"BuscarDadosMetricaDiaria: {ex.Message}");
        }
    }

    /// <summary>
    /// Builds one Monitoramento row per mercadologico for a single day and fills it from the
    /// fetched sources. hubConnection and forConnectionId are used only for the two warning
    /// messages, and DadosComerciais passes null for both.
    /// </summary>
    private async Task<List<Domain.Entities.Monitoramento>> CalcularMonitoramento(HubConnection hubConnection, string forConnectionId, int lojaId, int orcamentoId, List<MercadologicoOutputDTO> mercadologicos, DateTime novaData)
    {
        try
        {
            List<Domain.Entities.Monitoramento> monitoramentos = [];

            // The sources are fetched once per day and reused for every mercadologico, so each
            // lookup below is an in-memory filter, not a query.
            var (realizadoPedidoCompra, realizadoNotaEntrada, realizadoNotaSaida, realizadoVendaCusto, realizadoCupomMercadologico, realizadoPerda, realizadoQuebra, (realizadoConsumo, realizadoAtacarejo, realizadoEstoque, realizadoTransferenciaInterna, realizadoTransformado)) = await BuscarDadosMonitoramento(lojaId, novaData);

            // Rows are built only when the incoming-note list came back. If it is null, a warning
            // is sent and the method returns an empty list, which callers treat as nothing to send
            // for that day.
            if (realizadoNotaEntrada != null)
            {
                if (mercadologicos.Count > 0)
                {
                    foreach (var item in mercadologicos)
                    {
                        // Item and Dezena are fixed at 0, and MercadologicoId is the only field
                        // that differs within one day. The result has one row per entry in
                        // mercadologicos, including entries with no movement at all, whose values
                        // stay 0.
                        monitoramentos.Add(new Domain.Entities.Monitoramento
                        {
                            EmpresaId = Parameters.EmpresaId,
                            LojaId = lojaId,
                            OrcamentoId = orcamentoId,
                            Item = 0,
                            Data = novaData,
                            Dezena = 0,
                            MercadologicoId = item.Id
                        });
                    }

                    // Each lookup filters by store, mercadologico and date, takes the first match
                    // and falls back to 0. If a source returned two rows for the same key, only
                    // the first would count. Internal transfers are the exception: all of their
                    // matching rows are summed.
                    foreach (var item in monitoramentos)
                    {
                        //Pedido de Compra
                        item.RealizadoValorPedido = realizadoPedidoCompra
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.ValorCompra)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        //Entrada da Compra
                        item.RealizadoValorEntradaCompra = realizadoNotaEntrada
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.ValorCompra)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        //Envio de Transferência
                        if (Parameters.MonTransferencia == "TI")
                        {
                            // Under "TI", transfers whose Id_Destino is this mercadologico add to
                            // the incoming value, and those whose Id_Origem matches add to the
                            // outgoing value below. A transfer between two mercadologicos of the
                            // same store therefore raises one row's incoming value and the other
                            // row's outgoing value.
                            item.RealizadoValorEntradaCompra += realizadoTransferenciaInterna
                           .Where(x => x.Id_Loja == lojaId && x.Id_Destino == item.MercadologicoId && x.Data == novaData)
                           .Sum(x => x.Valor);
                        }
                        else
                        {
                            // Any value other than "TI" reads the transformed list instead, using
                            // its entry cost here and its exit cost below. That list is filled
                            // only when MonTransferencia is "TF". With any other value both
                            // lookups add 0.
                            item.RealizadoValorEntradaCompra += realizadoTransformado
                           .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                           .Select(x => x.TotalCustoComImpostoEntrada)
                           .DefaultIfEmpty(0)
                           .FirstOrDefault();
                        }
                        //Saída da Compra
                        item.RealizadoValorSaidaCompra = realizadoNotaSaida
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.ValorSaida)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        //Recebimento de Transferência
                        if (Parameters.MonTransferencia == "TI")
                        {
                            item.RealizadoValorSaidaCompra += realizadoTransferenciaInterna
                           .Where(x => x.Id_Loja == lojaId && x.Id_Origem == item.MercadologicoId && x.Data == novaData)
                           .Sum(x => x.Valor);
                        }
                        else
                        {
                            item.RealizadoValorSaidaCompra += realizadoTransformado
                           .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                           .Select(x => x.TotalCustoComImpostoSaida)
                           .DefaultIfEmpty(0)
                           .FirstOrDefault();
                        }
                        // Net purchase is incoming minus outgoing, after both transfer
                        // adjustments. For example, incoming notes of 1000 plus 200 transferred
                        // in, against outgoing notes of 300 plus 50 transferred out, give 1200 -
                        // 350 = 850. The result is negative when more leaves than enters. The
                        // sales-cost fields that follow all use the same filter on the same list,
                        // so they read one and the same row.
                        item.RealizadoValorCompra = item.RealizadoValorEntradaCompra - item.RealizadoValorSaidaCompra;
                        //Venda Líquida
                        item.RealizadoVendaLiquida = realizadoVendaCusto
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.VendaLiquida)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        //SellOut
                        item.RealizadoValorSellOut = realizadoVendaCusto
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.ValorSellOut)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        //CMV
                        item.RealizadoValorCMV = realizadoVendaCusto
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.CustoComImposto)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        //Venda com Oferta
                        item.VendaComOferta = realizadoVendaCusto
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.VendaComOferta)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        //Venda sem Oferta
                        item.VendaSemOferta = realizadoVendaCusto
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.VendaSemOferta)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        //Custo sem Imposto
                        item.RealizadoCustoSemImposto = realizadoVendaCusto
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.CustoSemImposto)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        //Total Imposto Débito
                        item.RealizadoTotalImpostoDebito = realizadoVendaCusto
                             .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                             .Select(x => x.IcmsDebito + x.PisCofinsDebito + x.ValorParametroAdicional)
                             .DefaultIfEmpty(0)
                             .FirstOrDefault();
                        //Total Operacional
                        item.RealizadoTotalOperacional = realizadoVendaCusto
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.Operacional)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        //Quantidade de Cupons
                        item.QuantidadeCupom = realizadoCupomMercadologico
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.QuantidadeCupom)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        //Ticket Médio
                        item.TicketMedio = item.QuantidadeCupom == 0
                             ? 0
                             : item.RealizadoVendaLiquida / item.QuantidadeCupom;
                        //Perda
                        item.RealizadoPerda = realizadoPerda
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.CustoComImposto)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        //Quebra
                        item.RealizadoQuebra = realizadoQuebra
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.CustoComImposto)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        //Consumo
                        item.RealizadoConsumo = realizadoConsumo
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.CustoComImposto)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        // The four stock fields use the same filter on the stock list, so they all
                        // describe the first matching stock row, or are all 0 when there is none.
                        item.SaldoEstoque = realizadoEstoque
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.Estoque)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        item.QuantidadeVendaMedia = realizadoEstoque
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.QuantidadeVendaMedia)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        item.SaldoTroca = realizadoEstoque
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.Troca)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();
                        item.SaldoCestaBasica = realizadoEstoque
                            .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                            .Select(x => x.CestaBasica)
                            .DefaultIfEmpty(0)
                            .FirstOrDefault();

                        // Wholesale-retail net sales and cost are added after TicketMedio is
                        // computed, so the ticket uses regular net sales only. For example, 500 of
                        // net sales over 20 coupons gives a ticket of 25, even if 300 of wholesale
                        // sales then raise RealizadoVendaLiquida to 800. Zero coupons give a
                        // ticket of 0 instead of a division by zero.
                        if (Parameters.BuscarAtacarejo)
                        {
                            //Venda Líquida - Atacarejo
                            item.RealizadoVendaLiquida += realizadoAtacarejo
                                .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                                .Select(x => x.VendaLiquida)
                                .DefaultIfEmpty(0)
                                .FirstOrDefault();
                            //CMV - Atacarejo
                            item.RealizadoValorCMV += realizadoAtacarejo
                                .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.MercadologicoId && x.Data == novaData)
                                .Select(x => x.CustoComImposto)
                                .DefaultIfEmpty(0)
                                .FirstOrDefault();
                        }
                    }
                }
                else
                {

                    // Reached only when the mercadologico list is empty. The warning is sent and
                    // the empty list is returned.
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 0, "P", "Task", "Aviso", "Falha ao Enviar Dados de inclusão/alteração Mercadológica.");
                }
            }
            else
            {
                // A null incoming-note list sends this warning, and no rows are built for the day.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 0, "P", "Task", "Aviso", "Problema ao Buscar Dados Monitoramento Comercial.");
            }

            return monitoramentos;
        }
        catch (Exception ex)
        {
            // Adds this method's name in front of messages that already carry the fetch method's
            // prefix.
            throw new Exception($"CalcularMonitoramento: {ex.Message}");
        }
    }

    /// <summary>
    /// Turns the flat receipt and payment list into one MonitoramentoFinanceiro row per calendar
    /// day. It covers the orcamento month and, in the case tested below, also the following month.
    /// periodoInicial and periodoFinal bound the month being filled, periodoFinanceiroFinal bounds
    /// the fetch and names the second month, and diasDoMes must match periodoInicial's month. All
    /// four are value copies, so reassigning them here does not change the caller's variables for
    /// the next store.
    /// </summary>
    private async Task<List<MonitoramentoFinanceiro>> CalcularMonitoramentoFinanceiro(HubConnection hubConnection, string forConnectionId, int lojaId, int orcamentoId, DateTime periodoInicial, DateTime periodoFinal, DateTime periodoFinanceiroFinal, int diasDoMes)
    {
        try
        {
            List<MonitoramentoFinanceiro> monitoramentosFinanceiros = [];

            // One fetch covers both months, from the first day of the orcamento month up to
            // periodoFinanceiroFinal. Each pass then filters its own month out of the same list.
            var realizadoRecebimentoPagamento = await BuscarDadosMonitoramentoFinanceiro(lojaId, periodoInicial, periodoFinanceiroFinal);

            // An empty fetch sends a warning and returns an empty list, which callers skip. A
            // single row of any type is enough to produce rows for every day.
            if (realizadoRecebimentoPagamento.Count > 0)
            {
                // k counts rows across both passes, so it always points at the row just added,
                // which is where the total is written.
                int k = 0;
                // There are two passes when periodoInicial's year is at least today's and its
                // month number is at least today's; otherwise there is one. For the current month
                // of a 31-day month followed by a 30-day month, the result is 31 + 30 = 61 rows:
                // this month's days first, then the next month's.
                var periodos = (periodoInicial.Year >= DateTime.Today.Year && periodoInicial.Month >= DateTime.Today.Month) ? 2 : 1;
                for (int i = 0; i < periodos; i++)
                {
                    for (int j = 0; j < diasDoMes; j++)
                    {
                        // Day numbers run from 1 to diasDoMes. If diasDoMes exceeded the length of
                        // periodoInicial's month, the DateTime constructor would throw.
                        DateTime dia = new(periodoInicial.Year, periodoInicial.Month, j + 1);
                        // Each amount is a sum per Tipo over rows whose DataVencimento lies inside
                        // the current pass's month and falls on this day of the month. Convênio,
                        // contract and digital-wallet receipts must also have Id_Loja equal to
                        // this store.
                        monitoramentosFinanceiros.Add(new MonitoramentoFinanceiro
                        {
                            EmpresaId = Parameters.EmpresaId,
                            LojaId = lojaId,
                            OrcamentoId = orcamentoId,
                            Dia = dia,
                            RealizadoRecebimentoDinheiro = realizadoRecebimentoPagamento
                                .Where(x => x.Tipo == ETipoFinanceiro.Dinheiro && x.DataVencimento >= periodoInicial && x.DataVencimento <= periodoFinal && x.DataVencimento.Day == dia.Day)
                                .Select(x => x.ValorLiquido)
                                .DefaultIfEmpty(0)
                                .Sum(),
                            RealizadoRecebimentoCredito = realizadoRecebimentoPagamento
                                .Where(x => x.Tipo == ETipoFinanceiro.CartaoCredito && x.DataVencimento >= periodoInicial && x.DataVencimento <= periodoFinal && x.DataVencimento.Day == dia.Day)
                                .Select(x => x.ValorLiquido)
                                .DefaultIfEmpty(0)
                                .Sum(),
                            RealizadoRecebimentoDebito = realizadoRecebimentoPagamento
                                .Where(x => x.Tipo == ETipoFinanceiro.CartaoDebito && x.DataVencimento >= periodoInicial && x.DataVencimento <= periodoFinal && x.DataVencimento.Day == dia.Day)
                                .Select(x => x.ValorLiquido)
                                .DefaultIfEmpty(0)
                                .Sum(),
                            RealizadoRecebimentoCheque = realizadoRecebimentoPagamento
                                .Where(x => x.Tipo == ETipoFinanceiro.Cheque && x.DataVencimento >= periodoInicial && x.DataVencimento <= periodoFinal && x.DataVencimento.Day == dia.Day)
                                .Select(x => x.ValorLiquido)
                                .DefaultIfEmpty(0)
                                .Sum(),
                            RealizadoRecebimentoRotativo = realizadoRecebimentoPagamento
                                .Where(x => x.Tipo == ETipoFinanceiro.CreditoRotativo && x.DataVencimento >= periodoInicial && x.DataVencimento <= periodoFinal && x.DataVencimento.Day == dia.Day)
                                .Select(x => x.ValorLiquido)
                                .DefaultIfEmpty(0)
                                .Sum(),
                            RealizadoRecebimentoConvenio = realizadoRecebimentoPagamento
                                .Where(x => x.Tipo == ETipoFinanceiro.Conveniado && x.Id_Loja == lojaId && x.DataVencimento >= periodoInicial && x.DataVencimento <= periodoFinal && x.DataVencimento.Day == dia.Day)
                                .Select(x => x.ValorLiquido)
                                .DefaultIfEmpty(0)
                                .Sum(),
                            RealizadoRecebimentoOutro = realizadoRecebimentoPagamento
                                .Where(x => x.Tipo == ETipoFinanceiro.Devolucao && x.DataVencimento >= periodoInicial && x.DataVencimento <= periodoFinal && x.DataVencimento.Day == dia.Day)
                                .Select(x => x.ValorLiquido)
                                .DefaultIfEmpty(0)
                                .Sum()
                            + realizadoRecebimentoPagamento
                                .Where(x => x.Tipo == ETipoFinanceiro.Verba && x.DataVencimento >= periodoInicial && x.DataVencimento <= periodoFinal && x.DataVencimento.Day == dia.Day)
                                .Select(x => x.ValorLiquido)
                                .DefaultIfEmpty(0)
                                .Sum()
                            + realizadoRecebimentoPagamento
                                .Where(x => x.Tipo == ETipoFinanceiro.OutrasReceitas && x.DataVencimento >= periodoInicial && x.DataVencimento <= periodoFinal && x.DataVencimento.Day == dia.Day)
                                .Select(x => x.ValorLiquido)
                                .DefaultIfEmpty(0)
                                .Sum()
                            + realizadoRecebimentoPagamento
                                .Where(x => x.Tipo == ETipoFinanceiro.VendaPrazo && x.DataVencimento >= periodoInicial && x.DataVencimento <= periodoFinal && x.DataVencimento.Day == dia.Day)
                                .Select(x => x.ValorLiquido)
                                .DefaultIfEmpty(0)
                                .Sum()
                            + realizadoRecebimentoPagamento
                                .Where(x => x.Tipo == ETipoFinanceiro.Contrato && x.Id_Loja == lojaId && x.DataVencimento >= periodoInicial && x.DataVencimento <= periodoFinal && x.DataVencimento.Day == dia.Day)
                                .Select(x => x.ValorLiquido)
                                .DefaultIfEmpty(0)
                                .Sum()
                            + realizadoRecebimentoPagamento
                                .Where(x => x.Tipo == ETipoFinanceiro.CarteiraDigital && x.Id_Loja == lojaId && x.DataVencimento >= periodoInicial && x.DataVencimento <= periodoFinal && x.DataVencimento.Day == dia.Day)
                                .Select(x => x.ValorLiquido)
                                .DefaultIfEmpty(0)
                                .Sum(),
                            TotalRealizadoRecebimento = 0,
                            RealizadoPagamentoDespesa = realizadoRecebimentoPagamento
                                .Where(x => x.Tipo == ETipoFinanceiro.Despesa && x.DataVencimento >= periodoInicial && x.DataVencimento <= periodoFinal && x.DataVencimento.Day == dia.Day)
                                .Select(x => x.ValorLiquido)
                                .DefaultIfEmpty(0)
                                .Sum(),
                            RealizadoPagamentoFornecedor = realizadoRecebimentoPagamento
                                .Where(x => x.Tipo == ETipoFinanceiro.Fornecedor && x.DataVencimento >= periodoInicial && x.DataVencimento <= periodoFinal && x.DataVencimento.Day == dia.Day)
                                .Select(x => x.ValorLiquido)
                                .DefaultIfEmpty(0)
                                .Sum()
                        });
                        // The total is filled after the row is in the list. It adds the seven
                        // receipt fields, and Outro already combines returns, verba, other income,
                        // deferred sales, contracts and digital wallet. Expense and supplier
                        // payments stay out. For example, cash 100, credit 250, debit 50 and Outro
                        // 20 give 420.
                        monitoramentosFinanceiros[k].TotalRealizadoRecebimento = monitoramentosFinanceiros[k].RealizadoRecebimentoDinheiro +
                                                                     monitoramentosFinanceiros[k].RealizadoRecebimentoCredito +
																	 monitoramentosFinanceiros[k].RealizadoRecebimentoDebito +
                                                                     monitoramentosFinanceiros[k].RealizadoRecebimentoCheque +
                                                                     monitoramentosFinanceiros[k].RealizadoRecebimentoRotativo +
                                                                     monitoramentosFinanceiros[k].RealizadoRecebimentoConvenio +
                                                                     monitoramentosFinanceiros[k].RealizadoRecebimentoOutro;

                        k++;
                    }

                    // After each pass, the day count, first day and last day are rebuilt from
                    // periodoFinanceiroFinal's year and month, so a second pass fills that month.
                    // After the last pass the new values are not used.
                    diasDoMes = DateTime.DaysInMonth(periodoFinanceiroFinal.Year, periodoFinanceiroFinal.Month);
                    periodoInicial = new DateTime(periodoFinanceiroFinal.Year, periodoFinanceiroFinal.Month, 1);
                    periodoFinal = new DateTime(periodoFinanceiroFinal.Year, periodoFinanceiroFinal.Month, diasDoMes);
                }
            }
            else
            {
                // Sent when neither month has any receipt or payment row.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 0, "P", "Task", "Aviso", "Problema ao Buscar Dados Monitoramento Financeiro.");
            }

            return monitoramentosFinanceiros;
        }
        catch (Exception ex)
        {
            throw new Exception($"CalcularMonitoramentoFinanceiro: {ex.Message}");
        }
    }

    /// <summary>
    /// Computes the store's coupon count and average ticket for one day. If either fetched list is
    /// null, the new MetricaDiaria is returned with its default values, with no store, orcamento or
    /// day set.
    /// </summary>
    private async Task<MetricaDiaria> CalcularMetricaDiaria(int lojaId, int orcamentoId, DateTime dia)
    {
        try
        {
            MetricaDiaria metricaDiaria = new();

            var (realizadoVenda, realizadoMetricaDiaria) = await BuscarDadosMetricaDiaria(lojaId, dia);

            if (realizadoVenda != null && realizadoMetricaDiaria != null)
            {
                //Venda Líquida
                decimal realizadoVendaLiquida = realizadoVenda
                    .Where(x => x.Id_Loja == lojaId && x.Data == dia)
                    .Sum(x => x.VendaLiquida);
                // Net sales and coupon count are both summed over all matching rows, unlike the
                // per-mercadologico lookups, which take the first row.
                int realizadoQuantidadeCupom = realizadoMetricaDiaria
                    .Where(x => x.Id_Loja == lojaId && x.Data == dia)
                    .Sum(x => x.QuantidadeCupom);

                metricaDiaria.EmpresaId = Parameters.EmpresaId;
                metricaDiaria.LojaId = lojaId;
                metricaDiaria.OrcamentoId = orcamentoId;
                metricaDiaria.Dia = dia;
                metricaDiaria.QuantidadeCupom = realizadoQuantidadeCupom;
                // Example: net sales of 1500 over 60 coupons give a ticket of 25. With 0 coupons
                // the ticket is 0 rather than a division by zero.
                metricaDiaria.TicketMedio = realizadoQuantidadeCupom == 0 ? 0 : realizadoVendaLiquida / realizadoQuantidadeCupom;
            }

            return metricaDiaria;
        }
        catch (Exception ex)
        {
            throw new Exception($"CalcularMetricaDiaria. {ex.Message}");
        }
    }

    /// <summary>
    /// Interactive run over a list of stores for one orcamento month, reporting each step on the
    /// hub. periodo decides the last day to process. The method runs only for the current month
    /// after its first day, or for an earlier month given as its first day. Every store reuses the
    /// same mercadologico list and dates.
    /// </summary>
    public async Task Sincronizar(HubConnection hubConnection, string forConnectionId, List<int> lojasId, DateTime periodo, bool sincronizarComercial, bool sincronizarFinanceiro)
    {
        try
        {
            try
            {
                // periodoFinal is the last day of periodo's month. periodoFinanceiroFinal is the
                // second value Dates.RangeDate returns for the following month, and it lets the
                // financial calculation reach into that month.
                int diasDoMes = DateTime.DaysInMonth(periodo.Year, periodo.Month);
                DateTime periodoFinal = new(periodo.Year, periodo.Month, diasDoMes);
                var periodoFinanceiroFinal = Dates.RangeDate(periodo.AddMonths(1)).Item2;
                DateTime hoje = DateTime.Today;
                // Set to the first day of today's month and compared with periodo below.
                var primeiroDiaDoMesAnterior = new DateTime(hoje.Year, hoje.Month, 1);
                DateTime data = default;

                // Current month after the 1st: process through yesterday, for example days 1 to 14
                // on the 15th. Earlier month: process through its last day. Any other periodo (a
                // later month, the current month on its 1st, or a current-month date that is not
                // the 1st) leaves data at its default.
                if (periodo.Date == primeiroDiaDoMesAnterior.Date && hoje.Day > 1)
                {
                    data = hoje.AddDays(-1);
                }
                else if (periodo.Date < primeiroDiaDoMesAnterior.Date)
                {
                    data = periodoFinal;
                }

                // default(DateTime) has Year 1, so this check skips all work when no day was
                // chosen. The finally block still sends the Stop message.
                if (data.Year > 1)
                {
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, "P", "Start", "Ok", $"Carga de dados iniciado às {DateTime.Now:HH:mm:ss}.");

                    // Loaded once for all stores. An empty list skips every store with a single
                    // warning.
                    var mercadologicos = await _mercadologicoRepository.Buscar(Parameters.MercadologicoNivel);
                    if (mercadologicos.Count > 0)
                    {
                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 20, "P", "Sql", "Ok", $"Mercadológico: {mercadologicos.Count:D4} registro(s).");

                        foreach (var lojaId in lojasId)
                        {
                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, "P", "Task", "Ok", $"Loja {lojaId:d2} - Período {periodo:MM/yyyy}.");

                            // A failed orcamento lookup sends a warning and moves on to the next
                            // store.
                            var response = await _orcamentoApiService.GetAsync(lojaId, periodo);
                            if (response.IsSuccess)
                            {
                                var orcamento = response.Value;
                                // An orcamento with Status "A" or "R" is skipped here. The
                                // background entry points skip "A" or "F" instead.
                                if (orcamento.Status == "A" || orcamento.Status == "R")
                                {
                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, "P", "Api", "Aviso", "Orçamento não foi calculado.");
                                }
                                else
                                {
                                    if (sincronizarComercial)
                                    {
                                        // Days run from 1 to data.Day, and novaData is rebuilt
                                        // from data's year and month for each one.
                                        for (var dia = 0; dia < data.Day; dia++)
                                        {
                                            DateTime novaData = new(data.Year, data.Month, dia + 1);
                                            var monitoramentos = await CalcularMonitoramento(hubConnection, forConnectionId, lojaId, orcamento.Id, mercadologicos, novaData);
                                            // The metric is calculated only for days whose
                                            // commercial calculation returned rows. An empty day
                                            // skips both sends and shows no message.
                                            if (monitoramentos.Count > 0)
                                            {
                                                // A failed send is shown as a warning and the loop
                                                // goes on, so the day's metric is still calculated
                                                // and posted.
                                                if ((await _monitoramentoApiService.PutAsync(monitoramentos)).IsSuccess)
                                                {
                                                    // Progress is 40 plus the zero-based day index, and
                                                    // the metric step uses 50 plus it. The 15th, for
                                                    // example, reports 54 and then 64.
                                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40 + dia, "P", "Api", "Ok", $"Monitoramento Comercial dia {novaData:dd/MM} enviado com sucesso.");
                                                }
                                                else
                                                {
                                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40 + dia, "P", "Api", "Aviso", $"Monitoramento Comercial dia {novaData:dd/MM} finalizado.");
                                                }

                                                var metricaDiaria = await CalcularMetricaDiaria(lojaId, orcamento.Id, novaData);
                                                if (metricaDiaria != null)
                                                {
                                                    if ((await _metricaApiService.PostAsync(orcamento.Id, metricaDiaria)).IsSuccess)
                                                    {
                                                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 50 + dia, "P", "Api", "Ok", $"Métrica Diária dia {novaData:dd/MM} enviado com sucesso.");
                                                    }
                                                    else
                                                    {
                                                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 50 + dia, "P", "Api", "Aviso", $"Métrica Diária dia {novaData:dd/MM} finalizado.");
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // The financial part runs once per store, not per day. It
                                    // covers the whole orcamento month, plus the next month when
                                    // the pass test allows, no matter how many days data covers.
                                    if (sincronizarFinanceiro)
                                    {
                                        var monitoramentosFinanceiros = await CalcularMonitoramentoFinanceiro(hubConnection, forConnectionId, lojaId, orcamento.Id, periodo, periodoFinal, periodoFinanceiroFinal, diasDoMes);
                                        if (monitoramentosFinanceiros.Count > 0)
                                        {
                                            if ((await _monitoramentoFinanceiroApiService.PutAsync(orcamento.Id, monitoramentosFinanceiros)).IsSuccess)
                                            {
                                                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 85, "P", "Api", "Ok", $"Monitoramento Financeiro enviado com sucesso.");
                                            }
                                            else
                                            {
                                                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 85, "P", "Api", "Aviso", $"Monitoramento Financeiro finalizado.");
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, "P", "Api", "Aviso", $"Orçamento não localizado.");
                            }

                            // Sent after every store whatever happened to it, including a missing
                            // orcamento or a skipped status.
                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 90, "P", "Task", "Ok", $"Processo Loja {lojaId:d2}, finalizado.");
                        }
                    }
                    else
                    {
                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, "P", "Task", "Aviso", $"Mercadológico(s) não localizado(s).");
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from any store stops the remaining stores. Its message, with the
                // chain of method-name prefixes, is shown on the hub and also written as a Log
                // row.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, "P", "Task", "Erro", ex.Message);
                await _logRepository.Incluir(new Log { Id_Rotina = 302, DataHora = DateTime.Now, Descricao = ex.Message });
            }
        }
        finally
        {
            // Runs even when no day was chosen or the catch itself throws, so the client always
            // receives the 100 percent Stop message.
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 100, "P", "Stop", "Ok", $"Carga de dados finalizado às {DateTime.Now:HH:mm:ss}.");
        }
    }

    /// <summary>
    /// Background recomputation of the commercial rows and daily metrics for one store. It runs
    /// from the 1st of the consistency date's month up to that date's day. Failures are written
    /// through the log service, and exceptions are rethrown with the method name in front.
    /// </summary>
    public async Task DadosComerciais(int lojaId, long referenciaId, int tipoTransacaoId)
    {
        try
        {
            // The consistency date fixes both the orcamento month and the last day processed. A
            // date on the 10th, for example, reprocesses days 1 to 10 of its month.
            var consistencia = await _consistenciaRepository.BuscarDataPor(referenciaId);
            DateTime periodo = new(consistencia.Year, consistencia.Month, 1);
            var response = await _orcamentoApiService.GetAsync(lojaId, periodo);
            // A failed orcamento lookup ends the method without logging anything.
            if (response.IsSuccess)
            {
                var orcamento = response.Value;
                // An orcamento with Status "A" or "F" is left alone here.
                if (orcamento.Status == "A" || orcamento.Status == "F")
                {
                    return;
                }
                var mercadologicos = await _mercadologicoRepository.Buscar(Parameters.MercadologicoNivel);
                if (mercadologicos.Count > 0)
                {
                    DateTime data = consistencia;
                    for (var dia = 0; dia < data.Day; dia++)
                    {
                        DateTime novaData = new(data.Year, data.Month, dia + 1);
                        // This path has no hub connection, so null is passed for both connection
                        // arguments.
                        var monitoramentos = await CalcularMonitoramento(null, null, lojaId, orcamento.Id, mercadologicos, novaData);
                        if (monitoramentos.Count > 0)
                        {
                            if (!(await _monitoramentoApiService.PutAsync(monitoramentos)).IsSuccess)
                            {
                                await _logAppService.Registrar($"Falha ao Enviar Monitoramento Comercial Loja {lojaId:d2}, dia {novaData:dd/MM/yyyy}.");
                            }
                        }
                        else
                        {
                            // An empty result is logged as a calculation failure. Unlike in
                            // Sincronizar, the metric below is still calculated and posted for
                            // that day.
                            await _logAppService.Registrar($"Falha ao Calcular Monitoramento Comercial Loja {lojaId:d2}, dia {novaData:dd/MM/yyyy}.");
                        }
                        var metricaDiaria = await CalcularMetricaDiaria(lojaId, orcamento.Id, novaData);
                        if (metricaDiaria != null)
                        {
                            if (!(await _metricaApiService.PostAsync(orcamento.Id, metricaDiaria)).IsSuccess)
                            {
                                await _logAppService.Registrar($"Falha ao Enviar Métrica Diária Loja {lojaId:d2}, dia {novaData:dd/MM/yyyy}.");
                            }
                        }
                        else
                        {
                            await _logAppService.Registrar($"Falha ao Calcular Métrica Diária Loja {lojaId:d2}, dia {novaData:dd/MM/yyyy}.");
                        }
                    }
                    // Returning here keeps the mercadologico log entry below for the empty-list
                    // case only.
                    return;
                }
                await _logAppService.Registrar($"Mercadológico(s) não localizado(s).");
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"DadosComerciais: {ex.Message}");
        }
    }

    /// <summary>
    /// Background recomputation of the financial rows for one store, always for the month of the
    /// current date. Because periodo is the current month, the financial calculation makes two
    /// passes and sends this month and the next together.
    /// </summary>
    public async Task DadosFinanceiros(int lojaId)
    {
        try
        {
            // Local time is used, and the first day, last day and day count all come from it.
            DateTime agora = DateTime.Now;
            DateTime periodo = new(agora.Year, agora.Month, 1);
            int diasDoMes = DateTime.DaysInMonth(periodo.Year, periodo.Month);
            DateTime periodoFinal = new(periodo.Year, periodo.Month, diasDoMes);
            var periodoFinanceiroFinal = Dates.RangeDate(periodo.AddMonths(1)).Item2;

            var response = await _orcamentoApiService.GetAsync(lojaId, periodo);
            if (response.IsSuccess)
            {
                var orcamento = response.Value;
                // Status "A" or "F" ends the method without a log entry, as in DadosComerciais.
                if (orcamento.Status == "A" || orcamento.Status == "F")
                {
                    return;
                }
                // An empty result sends nothing and writes no log entry here.
                var monitoramentosFinanceiros = await CalcularMonitoramentoFinanceiro(null, null, lojaId, orcamento.Id, periodo, periodoFinal, periodoFinanceiroFinal, diasDoMes);
                if (monitoramentosFinanceiros.Count > 0)
                {
                    if (!(await _monitoramentoFinanceiroApiService.PutAsync(orcamento.Id, monitoramentosFinanceiros)).IsSuccess)
                    {
                        // Only a failed send is logged, and the text names the store.
                        await _logAppService.Registrar($"Monitoramento Financeiro Loja {lojaId:d2} finalizado.");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Wrapped like the other entry points, so the caller sees the method name in front of
            // the inner messages.
            throw new Exception($"DadosFinanceiros: {ex.Message}");
        }
    }
}

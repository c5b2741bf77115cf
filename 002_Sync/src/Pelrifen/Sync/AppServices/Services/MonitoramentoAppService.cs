/*
 * Computes monthly monitoring data for stores and sends it through the API clients. The commercial
 * part is built per day and per mercadologico from purchase, sales, loss, consumption and stock
 * queries. A daily metric holds the receipt count and average ticket, and the financial part
 * totals receivables and payables per due day. The private Buscar methods load raw rows from the
 * repositories, the Calcular methods reduce those rows into entities, and the public Sincronizar,
 * DadosComerciais and DadosFinanceiros methods fetch the store's budget, run the calculations and
 * PUT or POST the results. Sincronizar reports each step to a SignalR hub as progress messages,
 * while the other two entry points write their failures to the log service.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Domain.Utils;
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Entities;
using Pelrifen.Sync.Master.Enums;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Pelrifen.Sync.Utils;
using Microsoft.AspNetCore.SignalR.Client;
using System.Data;

namespace Pelrifen.Sync.AppServices.Services;

/// <summary>
/// The fields declared here are all readonly and are assigned once in the constructor, so every
/// public call recomputes its results from the repositories instead of reusing earlier ones. Most
/// branches also read the Parameters settings, such as MercadologicoNivel, BuscarAtacarejo,
/// MatrizId and EmpresaId, and these change what is queried and how values are combined.
/// </summary>
public class MonitoramentoAppService : AppServiceBase, IMonitoramentoAppService
{
    /// <summary>
    /// Receives every progress and warning message, including those raised while DadosComerciais
    /// and DadosFinanceiros run with a null connection and connection id.
    /// </summary>
    private readonly IHubClientAppService _hubClientAppService;
    /// <summary>
    /// API clients: the budget lookup that every entry point needs first, the daily-metric POST,
    /// and the commercial and financial monitoring PUTs. A call's outcome is read through IsSuccess
    /// and Value on the returned result.
    /// </summary>
    private readonly IOrcamentoApiService _orcamentoApiService;
    private readonly IMetricaApiService _metricaApiService;
    private readonly IMonitoramentoComercialApiService _monitoramentoApiService;
    private readonly IMonitoramentoFinanceiroApiService _monitoramentoFinanceiroApiService;

    /// <summary>
    /// Text log used by DadosComerciais and DadosFinanceiros for failures. Sincronizar instead
    /// writes a Log entity through _logRepository in its catch block.
    /// </summary>
    private readonly ILogAppService _logAppService;
    /// <summary>
    /// Answers the version comparison that decides whether internal stock transfers are queried for
    /// the commercial monitoring.
    /// </summary>
    private readonly IVersaoAppService _versaoAppService;

    /// <summary>
    /// Data sources. Each repository is queried by store and by a day or a date range, and it
    /// returns DTO lists that the Calcular methods filter again in memory by store, mercadologico
    /// and date.
    /// </summary>
    private readonly IConsistenciaRepository _consistenciaRepository;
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
    private readonly ILogRepository _logRepository;
    private readonly IMercadologicoRepository _mercadologicoRepository;
    private readonly IPedidoCompraRepository _pedidoCompraRepository;

    /// <summary>
    /// Only stores the injected services. No query or API call happens until one of the public
    /// methods runs.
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
    /// Loads every commercial source for one store and one day, awaiting each repository in turn.
    /// The last four lists sit in a nested tuple, so the deconstruction in CalcularMonitoramento
    /// must repeat the same nesting and order. Three sources are optional and come back as empty
    /// lists rather than null when skipped: exit notes when MonComprasNotaFiscalSaida is off,
    /// internal transfers when the version check fails, and atacarejo sales when BuscarAtacarejo is
    /// off.
    /// </summary>
    private async Task<(List<PedidoCompraOutputDTO> realizadoPedidoCompra,
                        List<MonitoramentoNotaEntradaOutputDTO> realizadoNotaEntrada,
                        List<MonitoramentoNotaSaidaOutputDTO> realizadoNotaSaida,
                        List<VendaCustoMercadologicoOutputDTO> realizadoVendaCusto,
                        List<VendaPdvCupomMercadologicoOutputDTO> realizadoCupomMercadologico,
                        List<MonitoramentoPerdaOutputDTO> realizadoPerda,
                        List<MonitoramentoQuebraOutputDTO> realizadoQuebra,
                        (List<MonitoramentoConsumoOutputDTO> realizadoConsumo,
                         List<VendaCustoAtacarejoMercadologicoOutputDTO> realizadoVendaCustoAtacarejo,
                         List<EstoqueOutputDTO> realizadoEstoque,
                         List<EstoqueTransferenciaInternaDTO> realizadoTransferenciaInterna))
        > BuscarDadosMonitoramento(
            int lojaId,
            DateTime data)
    {
        // Any failure is rethrown as a plain Exception whose message is prefixed with this
        // method's name. Only the message text is kept, not the inner exception or its stack
        // trace. Callers wrap it again the same way, giving chains such as "CalcularMonitoramento:
        // BuscarDadosMonitoramento: ...".
        try
        {
            var realizadoPedidoCompra = new List<PedidoCompraOutputDTO>();
            // MercadologicoNivel is passed to most queries here. Sincronizar and DadosComerciais
            // use the same setting to load the mercadologico list, and the two are later matched
            // by Id_Mercadologico.
            realizadoPedidoCompra = await _pedidoCompraRepository.BuscarPor(
                lojaId,
                Parameters.MercadologicoNivel,
                data);

            var realizadoNotaEntrada = new List<MonitoramentoNotaEntradaOutputDTO>();
            realizadoNotaEntrada = await _notaEntradaRepository.BuscarPor(
                lojaId,
                Parameters.MercadologicoNivel,
                data);

            var realizadoNotaSaida = new List<MonitoramentoNotaSaidaOutputDTO>();
            // Exit notes are queried only when MonComprasNotaFiscalSaida is set. Otherwise the
            // list stays empty, and the exit side of purchases comes only from outgoing internal
            // transfers.
            if (Parameters.MonComprasNotaFiscalSaida)
            {
                realizadoNotaSaida = await _notaSaidaRepository.BuscarPor(
                    lojaId,
                    Parameters.MercadologicoNivel,
                    Parameters.DreSituacaoNFe,
                    data);
            }

            var realizadoTransferenciaInterna = new List<EstoqueTransferenciaInternaDTO>();
            // Transfers are loaded only when the version check returns true. With an empty list,
            // the transfer Sum calls in CalcularMonitoramento add 0 to both the entry and exit
            // values.
            if (await _versaoAppService.MaiorQue("4.1.0"))
            {
                realizadoTransferenciaInterna = await _estoqueRepository.BuscarTransferenciaInternaPor(
                    lojaId,
                    data);
            }

            // Sales and cost rows at mercadologico level. One matching row per mercadologico
            // supplies four fields: venda líquida, CMV, and sales with and without offer.
            var realizadoVendaCusto = await _vendaRepository.BuscarPor(
                lojaId,
                Parameters.MercadologicoNivel,
                data);

            var realizadoCupomMercadologico = await _vendaPdvRepository.BuscarCupomMercadologicoPor(
                lojaId,
                Parameters.MercadologicoNivel,
                data);

            // Perda, quebra and consumo each take their own ignore setting, which is passed
            // straight to the repository. The exclusion happens in the query, not in this class.
            var realizadoPerda = await _perdaRepository.BuscarPor(
                lojaId,
                Parameters.IgnorarIdTipoMotivoPerda,
                Parameters.MercadologicoNivel,
                data);

            var realizadoQuebra = await _quebraRepository.BuscarPor(
                lojaId,
                Parameters.IgnorarIdTipoMotivoQuebra,
                Parameters.MercadologicoNivel,
                data);

            var realizadoConsumo = await _consumoRepository.BuscarPor(
                lojaId,
                Parameters.IgnorarIdTipoConsumo,
                Parameters.MercadologicoNivel,
                data);

            // Stock rows supply saldo, average sold quantity, troca and cesta básica for each
            // mercadologico.
            var realizadoEstoque = await _estoqueRepository.BuscarPor(
                lojaId,
                Parameters.MercadologicoNivel,
                data);

            var realizadoVendaCustoAtacarejo = new List<VendaCustoAtacarejoMercadologicoOutputDTO>();
            // Atacarejo sales are loaded only when BuscarAtacarejo is true. CalcularMonitoramento
            // checks the same flag before adding them, so the empty list is never read when the
            // flag is off.
            if (Parameters.BuscarAtacarejo)
            {
                realizadoVendaCustoAtacarejo = await _vendaAtacarejoRepository.BuscarPor(
                    lojaId,
                    Parameters.MercadologicoNivel,
                    data);
            }

            // The element order here must match the declared return tuple, because the caller
            // deconstructs by position.
            return (realizadoPedidoCompra,
                    realizadoNotaEntrada,
                    realizadoNotaSaida,
                    realizadoVendaCusto,
                    realizadoCupomMercadologico,
                    realizadoPerda,
                    realizadoQuebra,
                    (realizadoConsumo,
                    realizadoVendaCustoAtacarejo,
                    realizadoEstoque,
                    realizadoTransferenciaInterna));
        }
        catch (Exception ex)
        {
            // The rethrow keeps only the message text, as described for the other Buscar methods.
            throw new Exception($"BuscarDadosMonitoramento: {ex.Message}");
        }
    }

    /// <summary>
    /// Merges every receivable and payable source for one store and date range into a single list.
    /// CalcularMonitoramentoFinanceiro later splits the list by its Tipo field and sums each part,
    /// so the order of the AddRange calls does not change any total. Unlike the commercial loader,
    /// this one takes a range, which runs from periodoInicial to periodoFinanceiroFinal, so one
    /// load can serve two monthly passes.
    /// </summary>
    private async Task<List<MovimentoFinanceiroOutputDTO>> BuscarDadosMonitoramentoFinanceiro(
        int lojaId,
        DateTime periodoInicial,
        DateTime periodoFinal)
    {
        try
        {
            var movimentosFinanceiros = new List<MovimentoFinanceiroOutputDTO>();

            var dadosRecebiveisDinheiro = await _receberCaixaRepository.BuscarDinheiroPor(
                lojaId,
                Parameters.TipoRecebivelDinheiro,
                periodoInicial,
                periodoFinal);
            movimentosFinanceiros.AddRange(dadosRecebiveisDinheiro);

            // Digital-wallet receivables are skipped when TipoRecebivelCarteiraDigital is the
            // string "0". In that case the CarteiraDigital share of RealizadoRecebimentoOutro sums
            // to 0.
            if (Parameters.TipoRecebivelCarteiraDigital != "0")
            {
                var dadosRecebiveisCarteiraDigital = await _receberCaixaRepository.BuscarCarteiraDigitalPor(
                    lojaId,
                    Parameters.TipoRecebivelCarteiraDigital,
                    periodoInicial,
                    periodoFinal);
                movimentosFinanceiros.AddRange(dadosRecebiveisCarteiraDigital);
            }

            // The card query is called twice, with 0 and then 1 as its third argument. The first
            // result is kept as credit and the second as debit.
            var dadosRecebiveisCartaoCredito = await _receberCaixaRepository.BuscarCartaoPor(
                lojaId,
                Parameters.TipoRecebivelDinheiro,
                0,
                periodoInicial,
                periodoFinal);
            movimentosFinanceiros.AddRange(dadosRecebiveisCartaoCredito);

            var dadosRecebiveisCartaoDebito = await _receberCaixaRepository.BuscarCartaoPor(
                lojaId,
                Parameters.TipoRecebivelDinheiro,
                1,
                periodoInicial,
                periodoFinal);
            movimentosFinanceiros.AddRange(dadosRecebiveisCartaoDebito);

            // Cheque, crédito rotativo and devolução receivables take only the store and range.
            // Each result list is appended as it is returned.
            var dadosRecebiveisCheque = await _receberChequeRepository.BuscarChequePor(
                lojaId, 
                periodoInicial,
                periodoFinal);
            movimentosFinanceiros.AddRange(dadosRecebiveisCheque);

            var dadosRecebiveisCreditoRotativo = await _receberCreditoRotativoRepository.BuscarPor(
                lojaId,
                periodoInicial,
                periodoFinal);
            movimentosFinanceiros.AddRange(dadosRecebiveisCreditoRotativo);

            var dadosReceberDevolucao = await _receberDevolucaoRepository.BuscarPor(
                lojaId,
                periodoInicial,
                periodoFinal);
            movimentosFinanceiros.AddRange(dadosReceberDevolucao);

            var dadosRecebiveisVerba = await _receberVerbaRepository.BuscarPor(
                lojaId,
                periodoInicial,
                periodoFinal);
            // Verba rows are appended only when the query returned at least one row.
            if (dadosRecebiveisVerba.Count > 0)
            {
                movimentosFinanceiros.AddRange(dadosRecebiveisVerba);
            }

            // Other-revenue and venda-a-prazo receivables are appended without conditions.
            var dadosReceberOutrasReceitas = await _receberOutrasReceitasRepository.BuscarPor(
                lojaId,
                periodoInicial,
                periodoFinal);
            movimentosFinanceiros.AddRange(dadosReceberOutrasReceitas);

            var dadosReceberVendaPrazo = await _receberVendaPrazoRepository.BuscarPor(
                lojaId,
                periodoInicial,
                periodoFinal);
            movimentosFinanceiros.AddRange(dadosReceberVendaPrazo);

            // Conveniado receivables are loaded only when lojaId equals MatrizId after
            // Convert.ToInt32. For every other store, the Conveniado total in the financial
            // calculation is 0.
            if (Convert.ToInt32(Parameters.MatrizId) == lojaId)
            {
                var dadosRecebiveisConveniado = await _receberConveniadoRepository.BuscarPor(
                    lojaId,
                    periodoInicial,
                    periodoFinal);
                movimentosFinanceiros.AddRange(dadosRecebiveisConveniado);
            }

            // Contrato receivables use the same MatrizId condition. For any other store, their
            // share of RealizadoRecebimentoOutro is 0.
            if (Convert.ToInt32(Parameters.MatrizId) == lojaId)
            {
                var dadosRecebiveisContrato = await _receberContratoRepository.BuscarPor(
                    lojaId,
                    periodoInicial,
                    periodoFinal);
                movimentosFinanceiros.AddRange(dadosRecebiveisContrato);
            }

            // Payables come from one repository called twice, differing only in the type code. The
            // "D" result is kept as despesa and the "E" result as fornecedor, and they are later
            // summed by the Despesa and Fornecedor Tipo values.
            var dadosPagarDespesa = await _pagarFornecedorRepository.BuscarPor(
                lojaId,
                "D",
                periodoInicial,
                periodoFinal);
            movimentosFinanceiros.AddRange(dadosPagarDespesa);

            var dadosPagarFornecedor = await _pagarFornecedorRepository.BuscarPor(
                lojaId,
                "E",
                periodoInicial,
                periodoFinal);
            movimentosFinanceiros.AddRange(dadosPagarFornecedor);

            return movimentosFinanceiros;
        }
        catch (Exception ex)
        {
            // The rethrow is prefixed with this method's name and carries only the message.
            throw new Exception($"BuscarDadosMonitoramentoFinanceiro: {ex.Message}");
        }
    }

    /// <summary>
    /// Loads sales and receipt rows for one store and day through the overloads that take no
    /// mercadologico level. The rows feed only CalcularMetricaDiaria, which sums them across all
    /// mercadologicos.
    /// </summary>
    private async Task<(List<VendaOutputDTO> realizadoVenda, List<VendaPdvCupomOutputDTO> realizadoCupom)>
        BuscarDadosMetricaDiaria(int lojaId, DateTime dia)
    {
        try
        {
            var realizadoVenda = await _vendaRepository.BuscarPor(
                lojaId,
                dia);
            var realizadoCupom = await _vendaPdvRepository.BuscarCupomPor(
                lojaId,
                dia);

            return (realizadoVenda,
                    realizadoCupom);
        }
        catch (Exception ex)
        {
            throw new Exception($"BuscarDadosMetricaDiaria: {ex.Message}");
        }
    }

    /// <summary>
    /// Builds one Monitoramento per mercadologico for a single store and day, then fills each one
    /// from the loaded lists by matching Id_Loja, Id_Mercadologico and Data in memory. It returns
    /// an empty list when the entry-note list is null or no mercadologicos were passed, and sends a
    /// warning through the hub in either case. Callers treat an empty result as nothing to send for
    /// that day.
    /// </summary>
    private async Task<List<Monitoramento>> CalcularMonitoramento(
        HubConnection? hubConnection,
        string? forConnectionId,
        int lojaId,
        int orcamentoId,
        List<MercadologicoOutputDTO> mercadologicos,
        DateTime novaData)
    {
        try
        {
            var monitoramentos = new List<Monitoramento>();
            // The nested parentheses mirror the nested tuple returned by BuscarDadosMonitoramento.
            // Adding or reordering a source means changing both places together.
            var (realizadoPedidoCompra,
                 realizadoNotaEntrada,
                 realizadoNotaSaida,
                 realizadoVendaCusto,
                 realizadoCupomMercadologico,
                 realizadoPerda,
                 realizadoQuebra,
                (realizadoConsumo,
                 realizadoVendaCustoAtacarejo,
                 realizadoEstoque,
                 realizadoTransferenciaInterna))
                = await BuscarDadosMonitoramento(
                    lojaId,
                    novaData);

            // Only the entry-note list is checked for null. It decides whether the day is computed
            // at all or only a warning is sent.
            if (realizadoNotaEntrada != null)
            {
                if (mercadologicos.Count > 0)
                {
                    foreach (var mercadologico in mercadologicos)
                    {
                        // The list is created first with identity fields only: EmpresaId from
                        // Parameters, store, budget, day and mercadologico. Item and Dezena are
                        // left at their defaults, and the second loop fills in the values.
                        monitoramentos.Add(new Monitoramento()
                        {
                            EmpresaId = Parameters.EmpresaId,
                            LojaId = lojaId,
                            OrcamentoId = orcamentoId,
                            Item = default,
                            Data = novaData,
                            Dezena = default,
                            MercadologicoId = mercadologico.Id,
                        });
                    }

                    // Most fields take the first matching row's value through
                    // DefaultIfEmpty().FirstOrDefault(). A missing row therefore yields the field
                    // type's default, and any further row for the same store, mercadologico and
                    // day is ignored. Only the internal-transfer additions use Sum and so count
                    // every matching row. Each lookup rescans its whole list, so the work grows
                    // with the number of mercadologicos times the number of rows.
                    foreach (var item in monitoramentos)
                    {
                        item.RealizadoValorPedido = realizadoPedidoCompra.
                            Where(x => x.Id_Loja == lojaId &&
                                        x.Id_Mercadologico == item.MercadologicoId &&
                                        x.Data == novaData
                            ).
                            Select(x => x.ValorCompra).
                            DefaultIfEmpty().
                            FirstOrDefault();

                        // The entry value starts from the first matching entry-note row. The next
                        // statement then adds incoming transfers.
                        item.RealizadoValorEntradaCompra = realizadoNotaEntrada.
                            Where(x => x.Id_Loja == lojaId &&
                                        x.Id_Mercadologico == item.MercadologicoId &&
                                        x.Data == novaData
                            ).
                            Select(x => x.ValorCompra).
                            DefaultIfEmpty().
                            FirstOrDefault();
                        // Transfers whose Id_Destino is this mercadologico add to the entry value,
                        // and transfers whose Id_Origem matches add to the exit value below.
                        // Example: entry notes of 1000 plus transfers in of 120 and 80 give 1200.
                        item.RealizadoValorEntradaCompra += realizadoTransferenciaInterna.Where(x => x.Id_Loja == lojaId &&
                                                                                                    x.Id_Destino == item.MercadologicoId &&
                                                                                                    x.Data == novaData).
                                                                                                    Sum(x => x.Valor);
                        // The exit value comes from the first exit-note row, which is 0 when exit
                        // notes were not queried. Outgoing transfers are added next.
                        item.RealizadoValorSaidaCompra = realizadoNotaSaida.
                            Where(x => x.Id_Loja == lojaId &&
                                        x.Id_Mercadologico == item.MercadologicoId &&
                                        x.Data == novaData
                            ).
                            Select(x => x.ValorSaida).
                            DefaultIfEmpty().
                            FirstOrDefault();
                        item.RealizadoValorSaidaCompra += realizadoTransferenciaInterna.Where(x => x.Id_Loja == lojaId &&
                                                                                                    x.Id_Origem == item.MercadologicoId &&
                                                                                                    x.Data == novaData).
                                                                                                    Sum(x => x.Valor);
                        // Purchases are entries minus exits when MonComprasPedidoNotaFiscal is
                        // exactly "NF", and orders minus exits for any other value. Example: entry
                        // 1200, exit 350 and pedido 900 give 850 with "NF" and 550 otherwise.
                        item.RealizadoValorCompra = Parameters.MonComprasPedidoNotaFiscal == "NF" ? 
                            item.RealizadoValorEntradaCompra - item.RealizadoValorSaidaCompra :
                            item.RealizadoValorPedido - item.RealizadoValorSaidaCompra;

                        // Venda líquida, CMV (cost with tax) and the sales with and without offer
                        // are four separate lookups of the same first matching row in the sales
                        // list.
                        item.RealizadoVendaLiquida = realizadoVendaCusto.
                            Where(x => x.Id_Loja == lojaId &&
                                        x.Id_Mercadologico == item.MercadologicoId &&
                                        x.Data == novaData
                            ).
                            Select(x => x.VendaLiquida).
                            DefaultIfEmpty().
                            FirstOrDefault();
                        item.RealizadoValorCMV = realizadoVendaCusto.
                            Where(x => x.Id_Loja == lojaId &&
                                        x.Id_Mercadologico == item.MercadologicoId &&
                                        x.Data == novaData
                            ).
                            Select(x => x.CustoComImposto).
                            DefaultIfEmpty().
                            FirstOrDefault();
                        item.VendaComOferta = realizadoVendaCusto.
                            Where(x => x.Id_Loja == lojaId &&
                                        x.Id_Mercadologico == item.MercadologicoId &&
                                        x.Data == novaData
                            ).
                            Select(x => x.VendaComOferta ).
                            DefaultIfEmpty().
                            FirstOrDefault();
                        item.VendaSemOferta = realizadoVendaCusto.
                            Where(x => x.Id_Loja == lojaId &&
                                        x.Id_Mercadologico == item.MercadologicoId &&
                                        x.Data == novaData
                            ).
                            Select(x => x.VendaSemOferta).
                            DefaultIfEmpty().
                            FirstOrDefault();

                        // The receipt count comes from the mercadologico-level receipt query. It
                        // is the only input to the ticket besides venda líquida.
                        item.QuantidadeCupom = realizadoCupomMercadologico.
                            Where(x => x.Id_Loja == lojaId &&
                                        x.Id_Mercadologico == item.MercadologicoId &&
                                        x.Data == novaData
                            ).
                            Select(x => x.QuantidadeCupom).
                            DefaultIfEmpty().
                            FirstOrDefault();

                        // The zero check avoids dividing by zero. Example: venda líquida 1500 over
                        // 60 receipts gives a ticket of 25. The ticket is computed before
                        // atacarejo sales are added below, so it reflects only the regular venda
                        // líquida.
                        item.TicketMedio = item.QuantidadeCupom == 0 ?
                            0 :
                            item.RealizadoVendaLiquida / item.QuantidadeCupom;

                        // Perda, quebra and consumo each take CustoComImposto from their own
                        // list's first matching row.
                        item.RealizadoPerda = realizadoPerda.
                            Where(x => x.Id_Loja == lojaId &&
                                        x.Id_Mercadologico == item.MercadologicoId &&
                                        x.Data == novaData
                            ).
                            Select(x => x.CustoComImposto).
                            DefaultIfEmpty().
                            FirstOrDefault();
                        item.RealizadoQuebra = realizadoQuebra.
                            Where(x => x.Id_Loja == lojaId &&
                                        x.Id_Mercadologico == item.MercadologicoId &&
                                        x.Data == novaData
                            ).
                            Select(x => x.CustoComImposto).
                            DefaultIfEmpty().
                            FirstOrDefault();
                        item.RealizadoConsumo = realizadoConsumo.
                            Where(x => x.Id_Loja == lojaId &&
                                        x.Id_Mercadologico == item.MercadologicoId &&
                                        x.Data == novaData
                            ).
                            Select(x => x.CustoComImposto).
                            DefaultIfEmpty().
                            FirstOrDefault();

                        // Saldo, average sold quantity, troca and cesta básica all come from the
                        // same first matching stock row.
                        item.SaldoEstoque = realizadoEstoque.
                            Where(x => x.Id_Loja == lojaId &&
                                        x.Id_Mercadologico == item.MercadologicoId &&
                                        x.Data == novaData
                            ).
                            Select(x => x.Estoque).
                            DefaultIfEmpty().
                            FirstOrDefault();
                        item.QuantidadeVendaMedia = realizadoEstoque.
                            Where(x => x.Id_Loja == lojaId &&
                                        x.Id_Mercadologico == item.MercadologicoId &&
                                        x.Data == novaData
                            ).
                            Select(x => x.QuantidadeVendaMedia).
                            DefaultIfEmpty().
                            FirstOrDefault();
                        item.SaldoTroca = realizadoEstoque.
                            Where(x => x.Id_Loja == lojaId &&
                                        x.Id_Mercadologico == item.MercadologicoId &&
                                        x.Data == novaData
                            ).
                            Select(x => x.Troca).
                            DefaultIfEmpty().
                            FirstOrDefault();
                        item.SaldoCestaBasica = realizadoEstoque.
                            Where(x => x.Id_Loja == lojaId &&
                                        x.Id_Mercadologico == item.MercadologicoId &&
                                        x.Data == novaData
                            ).
                            Select(x => x.CestaBasica).
                            DefaultIfEmpty().
                            FirstOrDefault();

                        // When atacarejo is enabled, its venda líquida and cost are added on top
                        // of the regular values. VendaComOferta, VendaSemOferta and TicketMedio
                        // keep their regular-only values.
                        if (Parameters.BuscarAtacarejo)
                        {
                            item.RealizadoVendaLiquida += realizadoVendaCustoAtacarejo.
                                Where(x => x.Id_Loja == lojaId &&
                                            x.Id_Mercadologico == item.MercadologicoId &&
                                            x.Data == novaData
                                ).
                                Select(x => x.VendaLiquida).
                                DefaultIfEmpty().
                                FirstOrDefault();
                            item.RealizadoValorCMV += realizadoVendaCustoAtacarejo.
                                Where(x => x.Id_Loja == lojaId &&
                                            x.Id_Mercadologico == item.MercadologicoId &&
                                            x.Data == novaData
                                ).
                                Select(x => x.CustoComImposto).
                                DefaultIfEmpty().
                                FirstOrDefault();
                        }
                    }
                }
                else
                {
                    // The warning is sent at progress 0 and the empty list is returned. When
                    // called from DadosComerciais, both the connection and the connection id are
                    // null here.
                    await _hubClientAppService.HubProgressBar(
                        hubConnection,
                        forConnectionId,
                        0,
                        "P",
                        "Task",
                        "Aviso",
                        "Falha ao Enviar Dados de inclusão/alteração Mercadológica.");
                }
            }
            else
            {
                // Same warning path for a null entry-note list. Nothing is computed for the day.
                await _hubClientAppService.HubProgressBar(
                    hubConnection,
                    forConnectionId,
                    0,
                    "P",
                    "Task",
                    "Aviso",
                    "Problema ao Buscar Dados Monitoramento Comercial.");
            }
            return monitoramentos;
        }
        catch (Exception ex)
        {
            // The rethrow keeps only the message, prefixed with this method's name, on top of any
            // prefix from BuscarDadosMonitoramento.
            throw new Exception($"CalcularMonitoramento: {ex.Message}");
        }
    }

    /// <summary>
    /// Produces one MonitoramentoFinanceiro per day of periodoInicial's month. When that month is
    /// not earlier than the current one, it adds a second block of days for the month of
    /// periodoFinanceiroFinal. All rows are loaded once for the whole span and then filtered per
    /// pass by due date within the pass's month and by day number. Callers pass the first day of
    /// the month as periodoInicial and that month's day count as diasDoMes, because each day is
    /// rebuilt from those values.
    /// </summary>
    private async Task<List<MonitoramentoFinanceiro>> CalcularMonitoramentoFinanceiro(
        HubConnection? hubConnection,
        string? forConnectionId,
        int lojaId,
        int orcamentoId,
        DateTime periodoInicial,
        DateTime periodoFinal,
        DateTime periodoFinanceiroFinal,
        int diasDoMes)
    {
        try
        {
            DateTime dia;
            var monitoramentosFinanceiros = new List<MonitoramentoFinanceiro>();
            var dadosMonitoramentosFinanceiros =
                await BuscarDadosMonitoramentoFinanceiro(lojaId, periodoInicial, periodoFinanceiroFinal);

            // With no rows at all, no day is built. A warning goes through the hub and the empty
            // list makes callers skip the PUT.
            if (dadosMonitoramentosFinanceiros.Count > 0)
            {
                var contador = 0;

                // Two passes run only when periodoInicial's year and month number are both at
                // least today's. Example: called for the current month, the first pass covers that
                // month and the second covers the month of periodoFinanceiroFinal; called for an
                // earlier month of the same year, only one pass runs.
                var qtdVezes = periodoInicial.Year >= DateTime.Today.Year &&
                               periodoInicial.Month >= DateTime.Today.Month ?
                               2 : 1;

                // Each pass appends its days to the same list, so the result holds either one
                // month of days or two consecutive blocks.
                for (var vezes = 0; vezes < qtdVezes; vezes++)
                {
                    for (var i = 0; i < diasDoMes; i++)
                    {
                        // The day is rebuilt from periodoInicial's year and month. After the first
                        // pass, those variables are replaced, so the same line then produces the
                        // second month's dates.
                        dia = new DateTime(periodoInicial.Year, periodoInicial.Month, i + 1);

                        // Each receivable field sums ValorLiquido for one Tipo whose due date lies
                        // between periodoInicial and periodoFinal and falls on this day number.
                        // DefaultIfEmpty().Sum() yields 0 when nothing matches. Conveniado,
                        // Contrato and CarteiraDigital also require Id_Loja to equal lojaId.
                        // RealizadoRecebimentoOutro adds Devolucao, Verba, OutrasReceitas,
                        // VendaPrazo, Contrato and CarteiraDigital. Despesa and Fornecedor fill
                        // the two payable fields.
                        monitoramentosFinanceiros.Add(new MonitoramentoFinanceiro()
                        {
                            EmpresaId = Parameters.EmpresaId,
                            LojaId = lojaId,
                            OrcamentoId = orcamentoId,
                            Dia = dia,
                            RealizadoRecebimentoDinheiro = //Recebíveis
                            dadosMonitoramentosFinanceiros.
                                Where(x => x.Tipo == ETipoFinanceiro.Dinheiro &&
                                            x.DataVencimento >= periodoInicial &&
                                            x.DataVencimento <= periodoFinal &&
                                            x.DataVencimento.Day == dia.Day).
                                Select(x => x.ValorLiquido).
                                DefaultIfEmpty().
                                Sum(),
                            RealizadoRecebimentoCredito = //Recebíveis
                            dadosMonitoramentosFinanceiros.
                                Where(x => x.Tipo == ETipoFinanceiro.CartaoCredito &&
                                            x.DataVencimento >= periodoInicial &&
                                            x.DataVencimento <= periodoFinal &&
                                            x.DataVencimento.Day == dia.Day).
                                Select(x => x.ValorLiquido).
                                DefaultIfEmpty().
                                Sum(),
                            RealizadoRecebimentoDebito = //Recebíveis
                            dadosMonitoramentosFinanceiros.
                                Where(x => x.Tipo == ETipoFinanceiro.CartaoDebito &&
                                            x.DataVencimento >= periodoInicial &&
                                            x.DataVencimento <= periodoFinal &&
                                            x.DataVencimento.Day == dia.Day).
                                Select(x => x.ValorLiquido).
                                DefaultIfEmpty().
                                Sum(),
                            RealizadoRecebimentoCheque = //Recebíveis
                            dadosMonitoramentosFinanceiros.
                                Where(x => x.Tipo == ETipoFinanceiro.Cheque &&
                                            x.DataVencimento >= periodoInicial &&
                                            x.DataVencimento <= periodoFinal &&
                                            x.DataVencimento.Day == dia.Day).
                                Select(x => x.ValorLiquido).
                                DefaultIfEmpty().
                                Sum(),
                            RealizadoRecebimentoRotativo = //Recebíveis
                            dadosMonitoramentosFinanceiros.
                                Where(x => x.Tipo == ETipoFinanceiro.CreditoRotativo &&
                                            x.DataVencimento >= periodoInicial &&
                                            x.DataVencimento <= periodoFinal &&
                                            x.DataVencimento.Day == dia.Day).
                                Select(x => x.ValorLiquido).
                                DefaultIfEmpty().
                                Sum(),
                            RealizadoRecebimentoConvenio = //Recebíveis
                            dadosMonitoramentosFinanceiros.
                                Where(x => x.Tipo == ETipoFinanceiro.Conveniado &&
                                            x.Id_Loja == lojaId &&
                                            x.DataVencimento >= periodoInicial &&
                                            x.DataVencimento <= periodoFinal &&
                                            x.DataVencimento.Day == dia.Day).
                                Select(x => x.ValorLiquido).
                                DefaultIfEmpty().
                                Sum(),
                            RealizadoRecebimentoOutro = //Recebíveis
                            dadosMonitoramentosFinanceiros.
                                Where(x => x.Tipo == ETipoFinanceiro.Devolucao &&
                                            x.DataVencimento >= periodoInicial &&
                                            x.DataVencimento <= periodoFinal &&
                                            x.DataVencimento.Day == dia.Day).
                                Select(x => x.ValorLiquido).
                                DefaultIfEmpty().
                                Sum() +
                            dadosMonitoramentosFinanceiros.
                                Where(x => x.Tipo == ETipoFinanceiro.Verba &&
                                            x.DataVencimento >= periodoInicial &&
                                            x.DataVencimento <= periodoFinal &&
                                            x.DataVencimento.Day == dia.Day).
                                Select(x => x.ValorLiquido).
                                DefaultIfEmpty().
                                Sum() +
                            dadosMonitoramentosFinanceiros.
                                Where(x => x.Tipo == ETipoFinanceiro.OutrasReceitas &&
                                            x.DataVencimento >= periodoInicial &&
                                            x.DataVencimento <= periodoFinal &&
                                            x.DataVencimento.Day == dia.Day).
                                Select(x => x.ValorLiquido).
                                DefaultIfEmpty().
                                Sum() +
                            dadosMonitoramentosFinanceiros.
                                Where(x => x.Tipo == ETipoFinanceiro.VendaPrazo &&
                                            x.DataVencimento >= periodoInicial &&
                                            x.DataVencimento <= periodoFinal &&
                                            x.DataVencimento.Day == dia.Day).
                                Select(x => x.ValorLiquido).
                                DefaultIfEmpty().
                                Sum() +
                            dadosMonitoramentosFinanceiros.
                                Where(x => x.Tipo == ETipoFinanceiro.Contrato &&
                                            x.Id_Loja == lojaId &&
                                            x.DataVencimento >= periodoInicial &&
                                            x.DataVencimento <= periodoFinal &&
                                            x.DataVencimento.Day == dia.Day).
                                Select(x => x.ValorLiquido).
                                DefaultIfEmpty().
                                Sum() +
                            dadosMonitoramentosFinanceiros.
                                Where(x => x.Tipo == ETipoFinanceiro.CarteiraDigital &&
                                            x.Id_Loja == lojaId &&
                                            x.DataVencimento >= periodoInicial &&
                                            x.DataVencimento <= periodoFinal &&
                                            x.DataVencimento.Day == dia.Day).
                                Select(x => x.ValorLiquido).
                                DefaultIfEmpty().
                                Sum(),
                            TotalRealizadoRecebimento = 0,
                            RealizadoPagamentoDespesa = //Pagíveis
                            dadosMonitoramentosFinanceiros.
                                Where(x => x.Tipo == ETipoFinanceiro.Despesa &&
                                            x.DataVencimento >= periodoInicial &&
                                            x.DataVencimento <= periodoFinal &&
                                            x.DataVencimento.Day == dia.Day).
                                Select(x => x.ValorLiquido).
                                DefaultIfEmpty().
                                Sum(),
                            RealizadoPagamentoFornecedor = //Pagíveis
                            dadosMonitoramentosFinanceiros.
                                Where(x => x.Tipo == ETipoFinanceiro.Fornecedor &&
                                            x.DataVencimento >= periodoInicial &&
                                            x.DataVencimento <= periodoFinal &&
                                            x.DataVencimento.Day == dia.Day).
                                Select(x => x.ValorLiquido).
                                DefaultIfEmpty().
                                Sum(),
                        });

                        // contador is the index of the item just added, counted across both
                        // passes. Example: after a 31-day first pass, day 1 of the second month
                        // has index 31. The total adds the seven receivable fields only, so
                        // receivables of 100, 40, 25, 10, 5, 12 and 8 give 200. Payables are not
                        // part of it.
                        monitoramentosFinanceiros[contador].TotalRealizadoRecebimento =
                            monitoramentosFinanceiros[contador].RealizadoRecebimentoDinheiro +
                            monitoramentosFinanceiros[contador].RealizadoRecebimentoCredito +
                            monitoramentosFinanceiros[contador].RealizadoRecebimentoDebito +
                            monitoramentosFinanceiros[contador].RealizadoRecebimentoCheque +
                            monitoramentosFinanceiros[contador].RealizadoRecebimentoRotativo +
                            monitoramentosFinanceiros[contador].RealizadoRecebimentoConvenio +
                            monitoramentosFinanceiros[contador].RealizadoRecebimentoOutro;

                        // contador must advance once per added item, or the total would be written
                        // onto the wrong day.
                        contador++;
                    }

                    // The window moves to the month of periodoFinanceiroFinal: its day count,
                    // first day and last day. Example: if that month has 30 days, the second pass
                    // builds 30 rows after the first month's. After the last pass these values are
                    // no longer read.
                    diasDoMes = DateTime.DaysInMonth(periodoFinanceiroFinal.Year, periodoFinanceiroFinal.Month);
                    periodoInicial = new DateTime(periodoFinanceiroFinal.Year, periodoFinanceiroFinal.Month, 1);
                    periodoFinal = new DateTime(periodoFinanceiroFinal.Year, periodoFinanceiroFinal.Month, diasDoMes);
                }
            }
            else
            {
                await _hubClientAppService.HubProgressBar(
                    hubConnection,
                    forConnectionId,
                    0,
                    "P",
                    "Task",
                    "Aviso",
                    "Problema ao Buscar Dados Monitoramento Financeiro.");
            }
            // The list is returned in day order, with the first month's days before the second
            // month's.
            return monitoramentosFinanceiros;
        }
        catch (Exception ex)
        {
            // The rethrow keeps only the message, prefixed with this method's name.
            throw new Exception($"CalcularMonitoramentoFinanceiro: {ex.Message}");
        }
    }

    /// <summary>
    /// Sums every sales row and every receipt row for the store and day, not just the first, and
    /// derives the ticket from the totals. Example: three sales rows of 500 and receipts of 20, 25
    /// and 15 give a count of 60 and a ticket of 25. When either list is null, the new object is
    /// returned with all its properties left at their defaults.
    /// </summary>
    private async Task<MetricaDiaria?> CalcularMetricaDiaria(
        int lojaId,
        int orcamentoId,
        DateTime dia)
    {
        try
        {
            var metricaDiaria = new MetricaDiaria();
            // These lists come from the overloads without a mercadologico level, unlike the
            // per-mercadologico values in CalcularMonitoramento.
            var (realizadoVenda, realizadoCupom) = await BuscarDadosMetricaDiaria(lojaId, dia);

            if (realizadoVenda != null && realizadoCupom != null)
            {
                var vendaLiquida = realizadoVenda.
                        Where(x => x.Id_Loja == lojaId &&
                                    x.Data == dia
                        ).
                        Select(x => x.VendaLiquida).
                        Sum();
                var quantidadeCupom = realizadoCupom.
                    Where(x => x.Id_Loja == lojaId &&
                                x.Data == dia
                    ).
                    Select(x => x.QuantidadeCupom).
                    Sum();
                metricaDiaria.EmpresaId = Parameters.EmpresaId;
                metricaDiaria.LojaId = lojaId;
                metricaDiaria.OrcamentoId = orcamentoId;
                metricaDiaria.Dia = dia;
                metricaDiaria.QuantidadeCupom = quantidadeCupom;
                // The zero check keeps a day without receipts from dividing by zero. That day's
                // ticket is 0.
                metricaDiaria.TicketMedio = quantidadeCupom == 0 ?
                            0 :
                            vendaLiquida / quantidadeCupom;
            }
            return metricaDiaria;
        }
        catch (Exception ex)
        {
            // The rethrow keeps only the message, prefixed with this method's name.
            throw new Exception($"CalcularMetricaDiaria. {ex.Message}");
        }
    }

    /// <summary>
    /// Entry point driven by a hub connection. For each store in lojasId it looks up the budget for
    /// periodo, then can send the commercial monitoring and daily metric for every day up to a
    /// cut-off date, and the financial monitoring for the month. Progress goes through
    /// HubProgressBar as a percentage, a stage tag such as Start, Sql, Api, Task or Stop, a status
    /// and a message. Exceptions are not rethrown: they are reported with "Erro" and logged, and
    /// the remaining stores are skipped.
    /// </summary>
    public async Task Sincronizar(
        HubConnection hubConnection,
        string forConnectionId,
        List<int> lojasId,
        DateTime periodo,
        bool sincronizarComercial,
        bool sincronizarFinanceiro)
    {
        try
        {
            // periodoFinal is the last day of periodo's month, midnight at its start. The
            // financial filter uses it as the inclusive upper bound of the first pass.
            var diasDoMes = DateTime.DaysInMonth(periodo.Year, periodo.Month);
            var periodoFinal = new DateTime(periodo.Year, periodo.Month, diasDoMes);
            // periodoFinanceiroFinal is the second item of Dates.RangeDate for the month after
            // periodo. Its year and month drive the financial second pass, and it is also the end
            // of the financial load.
            var periodoFinanceiroFinal = Dates.RangeDate(periodo.AddMonths(1)).Item2;
            var hoje = DateTime.Today;
            var inicioMes = new DateTime(hoje.Year, hoje.Month, 1);
            DateTime data = default;

            // Sets the last day to process. Example: on the 15th, with periodo equal to the first
            // of the current month, data is the 14th, so days 1 to 14 are sent. For the first of a
            // past month, data is that month's last day, so every day is sent. Because periodo
            // must equal the first day exactly, a future month, a later day of the current month,
            // or the current month on its own first day leaves data at its default.
            if (periodo.Date == inicioMes.Date && hoje.Day > 1)
            {
                data = hoje.AddDays(-1);
            }
            else if (periodo.Date < inicioMes.Date)
            {
                data = periodoFinal;
            }

            // An unset DateTime has year 1. In that case nothing is loaded or sent, and only the
            // finally message at 100 goes out.
            if (data.Year > 1)
            {
                // The start message is sent at 10, with the clock time formatted as HH:mm:ss.
                await _hubClientAppService.HubProgressBar(
                    hubConnection,
                    forConnectionId,
                    10,
                    "P",
                    "Start",
                    "Ok",
                    $"Carga de dados iniciado às {DateTime.Now:HH:mm:ss}.");

                // Mercadologicos are loaded once and reused for every store and day. With none
                // found, no store is processed, not even a financial-only run.
                var mercadologicos = await _mercadologicoRepository.Buscar(Parameters.MercadologicoNivel);
                if (mercadologicos.Count > 0)
                {
                    await _hubClientAppService.HubProgressBar(
                        hubConnection,
                        forConnectionId,
                        20,
                        "P",
                        "Sql",
                        "Ok",
                        $"Mercadológico: {mercadologicos.Count:D4} registro(s).");

                    // Stores are processed one after another. An exception from any of them jumps
                    // to the catch block, so the stores after it are not processed.
                    foreach (var lojaId in lojasId)
                    {
                        await _hubClientAppService.HubProgressBar(
                            hubConnection,
                            forConnectionId,
                            10,
                            "P",
                            "Task",
                            "Ok",
                             $"Loja {lojaId:d2} - Período {periodo:MM/yyyy}.");

                        // Each store's budget is looked up for the same periodo. A failed lookup
                        // only sends a warning, and the loop still reaches the 90 message for that
                        // store.
                        var resultOrcamento = await _orcamentoApiService.GetAsync(
                            lojaId,
                            periodo);

                        if (resultOrcamento.IsSuccess)
                        {
                            var orcamento = resultOrcamento.Value;

                            // Status "A" or "R" stops this store with a warning. DadosComerciais
                            // and DadosFinanceiros instead skip on "A" or "F", so the two paths
                            // accept different statuses.
                            if (orcamento.Status == "A" || orcamento.Status == "R")
                            {
                                await _hubClientAppService.HubProgressBar(
                                    hubConnection,
                                    forConnectionId,
                                    30,
                                    "P",
                                    "Api",
                                    "Aviso",
                                    "Orçamento não foi calculado.");
                            }
                            else
                            {
                                if (sincronizarComercial)
                                {
                                    // Day index d runs from 0 to data.Day minus 1, giving dates 1
                                    // through data.Day. Every day reloads all commercial sources,
                                    // so a full past month runs the whole query set about thirty
                                    // times per store.
                                    for (var d = 0; d < data.Day; d++)
                                    {
                                        var novaData = new DateTime(data.Year, data.Month, d + 1);
                                        var monitoramentos =
                                            await CalcularMonitoramento(
                                                hubConnection,
                                                forConnectionId,
                                                lojaId,
                                                orcamento.Id,
                                                mercadologicos,
                                                novaData);

                                        // The PUT and the daily metric both depend on a non-empty
                                        // list. A day that returns empty, because entry notes or
                                        // mercadologicos were missing, sends neither.
                                        if (monitoramentos.Count > 0)
                                        {
                                            var resultMonitoramento =
                                                await _monitoramentoApiService.PutAsync(monitoramentos);

                                            if (resultMonitoramento.IsSuccess)
                                            {
                                                // The percentage grows with the day index. Example:
                                                // day 5 (d = 4) reports 44 here and 54 for the
                                                // metric below. A failed PUT is reported as "Aviso"
                                                // with the word "finalizado", and it is not retried.
                                                await _hubClientAppService.HubProgressBar(
                                                    hubConnection,
                                                    forConnectionId,
                                                    40 + d,
                                                    "P",
                                                    "Api",
                                                    "Ok",
                                                    $"Monitoramento Comercial dia {novaData:dd/MM} enviado com sucesso.");
                                            }
                                            else
                                            {
                                                await _hubClientAppService.HubProgressBar(
                                                    hubConnection,
                                                    forConnectionId,
                                                    40 + d,
                                                    "P",
                                                    "Api",
                                                    "Aviso",
                                                    $"Monitoramento Comercial dia {novaData:dd/MM} finalizado.");
                                            }

                                            // The metric is computed for the same store, budget
                                            // and day and posted under the budget's Id.
                                            var metricaDiaria = await CalcularMetricaDiaria(
                                                lojaId,
                                                orcamento.Id,
                                                novaData);

                                            if (metricaDiaria != null)
                                            {
                                                var resultMetricaDiaria = await _metricaApiService.PostAsync(
                                                    orcamento.Id,
                                                    metricaDiaria);

                                                if (resultMetricaDiaria.IsSuccess)
                                                {
                                                    // A successful metric POST is reported at 50 plus
                                                    // the day index, so it lines up with the commercial
                                                    // message above.
                                                    await _hubClientAppService.HubProgressBar(
                                                        hubConnection,
                                                        forConnectionId,
                                                        50 + d,
                                                        "P",
                                                        "Api",
                                                        "Ok",
                                                        $"Métrica Diária dia {novaData:dd/MM} enviado com sucesso.");
                                                }
                                                else
                                                {
                                                    // A failed metric POST is reported as "Aviso"
                                                    // without a retry, and the loop moves on to the next
                                                    // day.
                                                    await _hubClientAppService.HubProgressBar(
                                                        hubConnection,
                                                        forConnectionId,
                                                        50 + d,
                                                        "P",
                                                        "Api",
                                                        "Aviso",
                                                        $"Métrica Diária dia {novaData:dd/MM} finalizado.");
                                                }
                                            }
                                        }
                                    }
                                }

                                // The financial part is independent of the commercial flag and
                                // runs once per store. It passes periodo as the first day of the
                                // financial window, together with periodoFinal,
                                // periodoFinanceiroFinal and the day count computed at the top.
                                if (sincronizarFinanceiro)
                                {
                                    var monitoramentosFinanceiros =
                                        await CalcularMonitoramentoFinanceiro(
                                            hubConnection,
                                            forConnectionId,
                                            lojaId,
                                            orcamento.Id,
                                            periodo,
                                            periodoFinal,
                                            periodoFinanceiroFinal,
                                            diasDoMes);

                                    // The whole list of days, one or two months, goes in a single
                                    // PUT under the budget's Id. An empty list sends nothing and
                                    // reports nothing here.
                                    if (monitoramentosFinanceiros.Count > 0)
                                    {
                                        var resultMonitoramentoFinanceiro =
                                            await _monitoramentoFinanceiroApiService.PutAsync(
                                                orcamento.Id,
                                                monitoramentosFinanceiros);

                                        if (resultMonitoramentoFinanceiro.IsSuccess)
                                        {
                                            // The outcome of the financial PUT is reported at a
                                            // fixed 85, whatever the number of days.
                                            await _hubClientAppService.HubProgressBar(
                                                hubConnection,
                                                forConnectionId,
                                                85,
                                                "P",
                                                "Api",
                                                "Ok",
                                                "Monitoramento Financeiro enviado com sucesso.");
                                        }
                                        else
                                        {
                                            await _hubClientAppService.HubProgressBar(
                                                hubConnection,
                                                forConnectionId,
                                                85,
                                                "P",
                                                "Api",
                                                "Aviso",
                                                "Monitoramento Financeiro finalizado.");
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A failed budget lookup leaves the store without any calculation.
                            await _hubClientAppService.HubProgressBar(
                                hubConnection,
                                forConnectionId,
                                30,
                                "P",
                                "Api",
                                "Aviso",
                                "Orçamento não localizado.");
                        }
                        // The 90 message is sent for every store that got this far, whatever the
                        // budget or API outcomes were.
                        await _hubClientAppService.HubProgressBar(
                            hubConnection,
                            forConnectionId,
                            90,
                            "P",
                            "Task",
                            "Ok",
                            $"Processo Loja {lojaId:d2}, finalizado.");
                    }
                }
                else
                {
                    // This warning replaces all per-store processing when the mercadologico query
                    // returns an empty list.
                    await _hubClientAppService.HubProgressBar(
                        hubConnection,
                        forConnectionId,
                        95,
                        "P",
                        "Task",
                        "Aviso",
                        "Mercadológico(s) não localizado(s).");
                }
            }
        }
        catch (Exception ex)
        {
            // The error message goes to the hub with status "Erro". The same text is then stored
            // as a Log entity with Id_Rotina 302 and the current time. Callers of Sincronizar
            // never see the exception.
            await _hubClientAppService.HubProgressBar(
                hubConnection,
                forConnectionId,
                95,
                "P",
                "Task",
                "Erro",
                ex.Message);
            await _logRepository.Incluir(new Log
            {
                Id_Rotina = 302,
                DataHora = DateTime.Now,
                Descricao = ex.Message,
            });
        }
        finally
        {
            // Runs on success, on a caught error and when data was never set, so the client always
            // receives the Stop message at 100.
            await _hubClientAppService.HubProgressBar(
                hubConnection,
                forConnectionId,
                100,
                "P",
                "Stop",
                "Ok",
                $"Carga de dados finalizado às {DateTime.Now:HH:mm:ss}.");
        }
    }

    /// <summary>
    /// Recomputes the commercial monitoring and daily metric for one store. It covers day 1 through
    /// the date that the consistency repository returns for referenciaId. It runs without a hub, so
    /// warnings from CalcularMonitoramento go out with a null connection, and its own failures are
    /// written through the log service. A failed budget lookup or a status of "A" or "F" ends it
    /// without any message.
    /// </summary>
    public async Task DadosComerciais(
        int lojaId,
        long referenciaId,
        int tipoTransacaoId)
    {
        try
        {
            var data = await _consistenciaRepository.BuscarDataPor(referenciaId);
            // The budget is looked up by the first day of the found date's month. Example: a date
            // on the 17th processes days 1 to 17 of that month.
            var periodo = new DateTime(data.Year, data.Month, 1);

            var resultOrcamento = await _orcamentoApiService.GetAsync(
                lojaId,
                periodo);

            if (resultOrcamento.IsSuccess)
            {
                var orcamento = resultOrcamento.Value;

                if (orcamento.Status != "A" && orcamento.Status != "F")
                {
                    // Mercadologicos are loaded at the same MercadologicoNivel used by the
                    // commercial queries. With none found, only a log entry is written.
                    var mercadologicos = await _mercadologicoRepository.Buscar(Parameters.MercadologicoNivel);
                    if (mercadologicos.Count > 0)
                    {
                        for (var d = 0; d < data.Day; d++)
                        {
                            var novaData = new DateTime(data.Year, data.Month, d + 1);
                            var monitoramentos =
                                await CalcularMonitoramento(
                                    null,
                                    null,
                                    lojaId,
                                    orcamento.Id,
                                    mercadologicos,
                                    novaData);

                            // Unlike Sincronizar, an empty list is logged as a calculation
                            // failure. The daily metric below is still computed and posted for
                            // that day.
                            if (monitoramentos.Count > 0)
                            {
                                var resultMonitoramento =
                                await _monitoramentoApiService.PutAsync(monitoramentos);

                                if (!resultMonitoramento.IsSuccess)
                                {
                                    // Only failed PUTs are logged. Successful days leave no trace.
                                    await _logAppService.Registrar($"Falha ao Enviar Monitoramento Comercial Loja {lojaId:d2}, dia {novaData:dd/MM/yyyy}.");
                                }
                            }
                            else
                            {
                                await _logAppService.Registrar($"Falha ao Calcular Monitoramento Comercial Loja {lojaId:d2}, dia {novaData:dd/MM/yyyy}.");
                            }

                            // The metric runs for every day in the range, independent of the
                            // commercial result above.
                            var metricaDiaria = await CalcularMetricaDiaria(
                                lojaId,
                                orcamento.Id,
                                novaData);
                            if (metricaDiaria != null)
                            {
                                var resultMetricaDiaria = await _metricaApiService.PostAsync(
                                    orcamento.Id,
                                    metricaDiaria);

                                if (!resultMetricaDiaria.IsSuccess)
                                {
                                    await _logAppService.Registrar($"Falha ao Enviar Métrica Diária Loja {lojaId:d2}, dia {novaData:dd/MM/yyyy}.");
                                }
                            }
                            else
                            {
                                // This branch is reached only if CalcularMetricaDiaria returns
                                // null.
                                await _logAppService.Registrar($"Falha ao Calcular Métrica Diária Loja {lojaId:d2}, dia {novaData:dd/MM/yyyy}.");
                            }
                        }
                    }
                    else
                    {
                        await _logAppService.Registrar("Mercadológico(s) não localizado(s).");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Unlike Sincronizar, errors here are rethrown, prefixed with this method's name, so
            // the caller decides how to report them.
            throw new Exception($"DadosComerciais: {ex.Message}");
        }
    }

    /// <summary>
    /// Recomputes and sends the financial monitoring for one store's current month, based on
    /// DateTime.Now. Because that month is never earlier than today's,
    /// CalcularMonitoramentoFinanceiro runs its second pass as well. A missing budget or a status
    /// of "A" or "F" ends the call silently.
    /// </summary>
    public async Task DadosFinanceiros(int lojaId)
    {
        try
        {
            var hoje = DateTime.Now;
            // The month's first day, its day count and its last day are derived here, the same way
            // Sincronizar derives them from periodo.
            var periodo = new DateTime(hoje.Year, hoje.Month, 1);
            var diasDoMes = DateTime.DaysInMonth(periodo.Year, periodo.Month);
            var periodoFinal = new DateTime(periodo.Year, periodo.Month, diasDoMes);
            // As in Sincronizar, this value bounds the financial load and selects the month of the
            // second pass.
            var periodoFinanceiroFinal = Dates.RangeDate(periodo.AddMonths(1)).Item2;

            var resultOrcamento = await _orcamentoApiService.GetAsync(
                lojaId,
                periodo);

            if (resultOrcamento.IsSuccess)
            {
                var orcamento = resultOrcamento.Value;

                if (orcamento.Status != "A" && orcamento.Status != "F")
                {
                    // The null connection and id mean any "no data" warning inside the calculation
                    // goes to the hub client without a connection.
                    var monitoramentosFinanceiros = await CalcularMonitoramentoFinanceiro(
                        null,
                        null,
                        lojaId,
                        orcamento.Id,
                        periodo,
                        periodoFinal,
                        periodoFinanceiroFinal,
                        diasDoMes);

                    // An empty calculation sends nothing and writes no log entry.
                    if (monitoramentosFinanceiros.Count > 0)
                    {
                        var resultMonitoramentoFinanceiro =
                            await _monitoramentoFinanceiroApiService.PutAsync(
                                orcamento.Id,
                                monitoramentosFinanceiros);

                        if (!resultMonitoramentoFinanceiro.IsSuccess)
                        {
                            // Only a failed PUT is logged, with text saying the store's financial
                            // monitoring "finalizado".
                            await _logAppService.Registrar($"Monitoramento Financeiro Loja {lojaId:d2} finalizado.");
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // The rethrow keeps only the message, prefixed with this method's name, for the caller
            // to handle.
            throw new Exception($"DadosFinanceiros: {ex.Message}");
        }
    }
}

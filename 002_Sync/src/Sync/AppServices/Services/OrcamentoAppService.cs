/*
 * Computes a store's monthly budget breakdown from past sales and finance data, posts it to remote
 * API services and reports progress to a SignalR hub connection. Calcular drives each store:
 * CalcularMonitoramento picks a reference data base and yields daily targets per mercadologico,
 * CalcularMonitoramentoFinanceiro yields daily cash-flow rows, and CalcularMetricas and
 * CalcularMetricasDiaria yield summary rows. The four orcamento lists are shared instance state.
 * BuscarDadosMonitoramento fills them, CalcularMonitoramento and BuscarDadosMetricas read them,
 * and Calcular clears them after each store, so monitoring must run before metrics. Exportar
 * copies calculated monitoring into local preview tables, and PreCalculo returns three summary
 * figures.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Utils;
using Infrastructure.Services.ApiClient.Interface;
using Microsoft.AspNetCore.SignalR.Client;
using Sync.AppServices.Interfaces;
using Sync.Master.DTOs;
using MercadologicoOutputDTO = Sync.Master.DTOs.MercadologicoOutputDTO;
using Sync.Master.DTOs.Analytics;
using Sync.Master.Entities;
using Sync.Master.Enums;
using Sync.Master.Infra.Data.Interfaces;
using Sync.Master.Infra.Data.Repositories;
using Sync.Utils;

namespace Sync.AppServices.Services;

/// <summary>
/// Holds no state beyond the injected services and the four shared lists. Every private step
/// rethrows a failure as a new Exception prefixed with its own name. Only Calcular and Exportar
/// catch these to report them on the hub and write a log row.
/// </summary>
public class OrcamentoAppService : AppServiceBase, IOrcamentoAppService
{
    /// <summary>
    /// Remote API clients. The hub client sends progress messages, and the indicator and budget
    /// clients read data. The monitoring, financial monitoring and metric clients delete or post
    /// the computed rows. The budget client also posts daily budget items, and the monitoring
    /// client also reads the synthetic balance that Exportar copies.
    /// </summary>
    private readonly IHubClientAppService _hubClientAppService;
    private readonly IIndicadorApiService _indicadorApiService;
    private readonly IOrcamentoApiService _orcamentoApiService;
    private readonly IMetricaApiService _metricaApiService;
    private readonly IMonitoramentoComercialApiService _monitoramentoApiService;
    private readonly IMonitoramentoFinanceiroApiService _monitoramentoFinanceiroApiService;
    /// <summary>
    /// Mercadologico source. Calcular looks up the requested ids at the configured level, and
    /// Exportar reads the whole level 1 list to translate ids into Mercadologico1 codes.
    /// </summary>
    private readonly Master.Infra.Data.Interfaces.IMercadologicoRepository _mercadologicoRepository;
    private readonly IMonitoramentoAppService _monitoramentoAppService;
    /// <summary>
    /// Local data repositories that are only read here: sales, purchases, payables, losses, breaks,
    /// consumption and each kind of receivable. The log repository is the only one written, from
    /// the catch blocks of Calcular and Exportar.
    /// </summary>
    private readonly IVendaRepository _vendaRepository;
    private readonly INotaEntradaRepository _notaEntradaRepository;
    private readonly IPagarFornecedorRepository _pagarFornecedorRepository;
    private readonly IPerdaRepository _perdaRepository;
    private readonly IQuebraRepository _quebraRepository;
    private readonly IConsumoRepository _consumoRepository;
    private readonly IReceberOutrasReceitasRepository _receberOutrasReceitasRepository;
    private readonly IReceberCaixaRepository _receberCaixaRepository;
    private readonly IReceberChequeRepository _receberChequeRepository;
    private readonly IReceberVerbaRepository _receberVerbaRepository;
    private readonly IReceberCreditoRotativoRepository _receberCreditoRotativoRepository;
    private readonly IReceberContratoRepository _receberContratoRepository;
    private readonly IReceberConveniadoRepository _receberConveniadoRepository;
    private readonly IReceberDevolucaoRepository _receberDevolucaoRepository;
    private readonly IReceberVendaPrazoRepository _receberVendaPrazoRepository;
    private readonly ILogRepository _logRepository;

    /// <summary>
    /// Purchase, consumption, loss and break rows that BuscarDadosMonitoramento appends.
    /// CalcularMonitoramento and BuscarDadosMetricas later sum them per store and mercadologico.
    /// They persist between calls on this instance. Calcular clears them after each store, so a
    /// store's metrics see only the rows fetched during that store's monitoring step, and get
    /// nothing new for a store whose monitoring step is skipped.
    /// </summary>
    private List<MonitoramentoOrcamentoCompraOutputDTO> orcamentoCompra = [];
    private List<MonitoramentoConsumoOutputDTO> orcamentoConsumo = [];
    private List<MonitoramentoPerdaOutputDTO> orcamentoPerda = [];
    private List<MonitoramentoQuebraOutputDTO> orcamentoQuebra = [];

    /// <summary>
    /// Only stores the injected services; nothing is queried until a public method runs.
    /// </summary>
    public OrcamentoAppService(
        IHubClientAppService hubClientAppService,
        IIndicadorApiService indicadorApiService,
        IOrcamentoApiService orcamentoApiService,
        IMetricaApiService metricaApiService,
        IMonitoramentoComercialApiService monitoramentoApiService,
        IMonitoramentoFinanceiroApiService monitoramentoFinanceiroApiService,
        IMonitoramentoAppService monitoramentoAppService,
        IVendaRepository vendaRepository,
        INotaEntradaRepository notaEntradaRepository,
        IPagarFornecedorRepository pagarFornecedorRepository,
        IPerdaRepository perdaRepository,
        IQuebraRepository quebraRepository,
        IConsumoRepository consumoRepository,
        IReceberOutrasReceitasRepository receberOutrasReceitasRepository,
        IReceberCaixaRepository receberCaixaRepository,
        IReceberChequeRepository receberChequeRepository,
        IReceberVerbaRepository receberVerbaRepository,
        IReceberCreditoRotativoRepository receberCreditoRotativoRepository,
        IReceberContratoRepository receberContratoRepository,
        IReceberConveniadoRepository receberConveniadoRepository,
        IReceberDevolucaoRepository receberDevolucaoRepository,
        IReceberVendaPrazoRepository receberVendaPrazoRepository,
        Master.Infra.Data.Interfaces.IMercadologicoRepository mercadologicoRepository,
        ILogRepository logRepository)
    {
        _hubClientAppService = hubClientAppService;
        _vendaRepository = vendaRepository;
        _notaEntradaRepository = notaEntradaRepository;
        _pagarFornecedorRepository = pagarFornecedorRepository;
        _perdaRepository = perdaRepository;
        _quebraRepository = quebraRepository;
        _consumoRepository = consumoRepository;
        _receberOutrasReceitasRepository = receberOutrasReceitasRepository;
        _receberCaixaRepository = receberCaixaRepository;
        _receberChequeRepository = receberChequeRepository;
        _receberVerbaRepository = receberVerbaRepository;
        _receberCreditoRotativoRepository = receberCreditoRotativoRepository;
        _receberContratoRepository = receberContratoRepository;
        _receberConveniadoRepository = receberConveniadoRepository;
        _receberDevolucaoRepository = receberDevolucaoRepository;
        _receberVendaPrazoRepository = receberVendaPrazoRepository;
        _mercadologicoRepository = mercadologicoRepository;
        _monitoramentoAppService = monitoramentoAppService;
        _logRepository = logRepository;
        _indicadorApiService = indicadorApiService;
        _orcamentoApiService = orcamentoApiService;
        _metricaApiService = metricaApiService;
        _monitoramentoApiService = monitoramentoApiService;
        _monitoramentoFinanceiroApiService = monitoramentoFinanceiroApiService;
    }

    /// <summary>
    /// Decides whether the store's sales analysis rows in the given range are enough to serve as a
    /// reference base. An empty result always gives false. Otherwise the store's rows are counted,
    /// and at least 20 are needed unless baseDados is "D", where a single row suffices. Example: 18
    /// rows with "A" or "M" give false, while 18 rows with "D" give true.
    /// </summary>
    private async Task<bool> AnalisarBaseDados(int lojaId, string baseDados, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var monitoramentoOrcamentoAnalise = await _vendaRepository
                .BuscarMonitoramentoOrcamentoAnalisePor(lojaId, dataInicial, dataFinal);

            // No analysis rows at all is never enough, even for the "D" base.
            if (monitoramentoOrcamentoAnalise.Count == 0)
                return false;

            // Counts rows, not distinct dates. Selecting Data before Count removes no duplicates,
            // so two rows on the same day count twice toward the threshold.
            var quantidadeDias = monitoramentoOrcamentoAnalise
                .Where(x => x.Id_Loja == lojaId)
                .Select(x => x.Data)
                .Count();

            if (quantidadeDias < 20 && baseDados != "D")
                return false;

            return true;
        }
        catch (Exception ex)
        {
            // Rethrows with the method name in front of the message, for example
            // "AnalisarBaseDados: some error". Nested steps stack their prefixes, such as
            // "CalcularMonitoramento: AnalisarBaseDados: some error", and Calcular shows and logs
            // that whole string.
            throw new Exception("AnalisarBaseDados: " + ex.Message);
        }
    }

    /// <summary>
    /// Produces sales and cost rows for holiday-related days of the target month, copied from
    /// reference days and scaled up. Pre-holidays get 5%, the day before a pre-holiday gets 1% in
    /// leap years, and holidays get 10%. Rows are relabelled with dates in the month of periodo, so
    /// CalcularMonitoramento can merge them over its own remapped daily rows. For pre-holidays and
    /// holidays with no reference sales, zero rows per mercadologico keep the mapped date present.
    /// </summary>
    private async Task<List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO>> AnalisarFeriados(HubConnection hubConnection, string forConnectionId, int lojaId, List<int> mercadologicosId, DateTime dataInicial, DateTime dataFinal, DateTime periodo)
    {
        try
        {
            var monitoramentoOrcamentoVendaCustoDiaDto = new List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO>();

            // Pre-holidays are selected by their holiday date inside the reference range that
            // Calcular builds with Dates.RangeOldYearsDayOfWeek. The sales fetched below are for
            // each entry's PreFeriado date instead.
            var preFeriados = new FeriadoData().Feriados()
                .Where(x => x.Data >= dataInicial && x.Data <= dataFinal)
                .ToList();

            if (preFeriados.Count > 0)
            {
                foreach (var item in preFeriados)
                {
                    // Keeps the reference pre-holiday's day number but moves it into the month of
                    // periodo, e.g. a PreFeriado on day 24 becomes day 24 of the target month.
                    // That day must exist in the month; otherwise the DateTime constructor throws
                    // and the catch rewraps the error.
                    var diaPreFeriadoAtual = new DateTime(periodo.Year, periodo.Month, item.PreFeriado.Day);

                    // The uplift applies only when some holiday entry has this mapped date as its
                    // own PreFeriado, that is, when the target month also has a pre-holiday on the
                    // same day number.
                    var feriadoAtual = new FeriadoData().Feriados()
                    .Where(x => x.PreFeriado == diaPreFeriadoAtual).Any();

                    if (feriadoAtual)
                    {
                        // Queries the reference pre-holiday date itself, for all requested
                        // mercadologicos at the configured level.
                        var monitoramentoOrcamentoVendaCusto = await _vendaRepository
                        .BuscarMonitoramentoOrcamentoVendaCustoDiaPor(lojaId, mercadologicosId, Parameters.MercadologicoNivel, item.PreFeriado);

                        if (monitoramentoOrcamentoVendaCusto.Count > 0)
                        {
                            foreach (var itemVendaCusto in monitoramentoOrcamentoVendaCusto)
                            {
                                itemVendaCusto.Data = diaPreFeriadoAtual;
                                // Example: a reference day with VendaLiquida 1000 and
                                // CustoComImposto 700 becomes 1050 and 735 on the mapped date.
                                itemVendaCusto.VendaLiquida = (itemVendaCusto.VendaLiquida * 105) / 100;
                                itemVendaCusto.CustoComImposto = (itemVendaCusto.CustoComImposto * 105) / 100;
                            }

                            monitoramentoOrcamentoVendaCustoDiaDto.AddRange(monitoramentoOrcamentoVendaCusto);
                        }
                        else
                        {
                            // With no reference sales on the pre-holiday, one zero row per
                            // requested mercadologico keeps the target date in the result. The
                            // merge in CalcularMonitoramento then overwrites any matching remapped
                            // row with zeros.
                            for (int i = 0; i < mercadologicosId.Count; i++)
                            {
                                monitoramentoOrcamentoVendaCustoDiaDto.Add(new MonitoramentoOrcamentoVendaCustoDiaOutputDTO
                                {
                                    Id = 0,
                                    Id_Loja = lojaId,
                                    Id_Mercadologico = mercadologicosId[i],
                                    Nivel = Parameters.MercadologicoNivel,
                                    Data = diaPreFeriadoAtual,
                                    VendaLiquida = 0,
                                    CustoComImposto = 0
                                });
                            }
                        }
                    }

                    // Leap-year adjustment, keyed on the year of dataInicial. The day before each
                    // reference pre-holiday is added with a 1% uplift, e.g. 1000 becomes 1010. No
                    // zero rows are added here when that day has no sales.
                    if (Dates.AnoBissexto(dataInicial))
                    {
                        // The target day is one before the pre-holiday's day number, held at 1
                        // when the pre-holiday falls on the first. The query below still uses the
                        // calendar day before, which in that case lies in the previous month.
                        var diaAjustePreFeriado = new DateTime(periodo.Year, periodo.Month, item.PreFeriado.Day != 1 ? item.PreFeriado.Day - 1 : 01);

                        var monitoramentoOrcamentoVendaCusto = await _vendaRepository
                        .BuscarMonitoramentoOrcamentoVendaCustoDiaPor(lojaId, mercadologicosId, Parameters.MercadologicoNivel, item.PreFeriado.AddDays(-1));

                        if (monitoramentoOrcamentoVendaCusto.Count > 0)
                        {
                            foreach (var itemVendaCusto in monitoramentoOrcamentoVendaCusto)
                            {
                                itemVendaCusto.Data = diaAjustePreFeriado;
                                itemVendaCusto.VendaLiquida = (itemVendaCusto.VendaLiquida * 101) / 100;
                                itemVendaCusto.CustoComImposto = (itemVendaCusto.CustoComImposto * 101) / 100;
                            }

                            monitoramentoOrcamentoVendaCustoDiaDto.AddRange(monitoramentoOrcamentoVendaCusto);
                        }
                    }
                }

                // Both messages report the number of pre-holiday entries found, not the number of
                // rows added.
                if (Dates.AnoBissexto(dataInicial))
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 27, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Ok, $"Ano Bissexto Ajuste: {preFeriados.Count:D2} dia(s).");

                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 27, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Ok, $"Véspera de Feriado: {preFeriados.Count:D2} dia(s).");
            }

            // Holidays are filtered by the year and month of dataInicial alone, rather than by the
            // full reference range used for pre-holidays.
            var feriados = new FeriadoData().Feriados()
                .Where(x => x.Data.Year == dataInicial.Year && x.Data.Month == dataInicial.Month).ToList();

            if (feriados.Count > 0)
            {
                foreach (var item in feriados)
                {
                    var diaFeriadoAtual = new DateTime(periodo.Year, periodo.Month, item.Data.Day);

                    // As with pre-holidays, the uplift applies only when the mapped date is itself
                    // a holiday date in the list.
                    var feriadoAtual = new FeriadoData().Feriados()
                    .Where(x => x.Data == diaFeriadoAtual).Any();

                    if (feriadoAtual)
                    {
                        var monitoramentoOrcamentoVendaCusto = await _vendaRepository
                        .BuscarMonitoramentoOrcamentoVendaCustoDiaPor(lojaId, mercadologicosId, Parameters.MercadologicoNivel, item.Data);

                        if (monitoramentoOrcamentoVendaCusto.Count > 0)
                        {
                            foreach (var itemVendaCusto in monitoramentoOrcamentoVendaCusto)
                            {
                                itemVendaCusto.Data = diaFeriadoAtual;
                                // Holiday uplift of 10%: a VendaLiquida of 1000 becomes 1100 and a
                                // cost of 700 becomes 770.
                                itemVendaCusto.VendaLiquida = (itemVendaCusto.VendaLiquida * 110) / 100;
                                itemVendaCusto.CustoComImposto = (itemVendaCusto.CustoComImposto * 110) / 100;
                            }

                            monitoramentoOrcamentoVendaCustoDiaDto.AddRange(monitoramentoOrcamentoVendaCusto);
                        }
                        else
                        {
                            for (int i = 0; i < mercadologicosId.Count; i++)
                            {
                                monitoramentoOrcamentoVendaCustoDiaDto.Add(new MonitoramentoOrcamentoVendaCustoDiaOutputDTO
                                {
                                    Id = 0,
                                    Id_Loja = lojaId,
                                    Id_Mercadologico = mercadologicosId[i],
                                    Nivel = Parameters.MercadologicoNivel,
                                    Data = diaFeriadoAtual,
                                    VendaLiquida = 0,
                                    CustoComImposto = 0
                                });
                            }
                        }
                    }
                }

                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 28, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Ok, $"Feriado: {feriados.Count:D2} dia(s).");
            }

            return monitoramentoOrcamentoVendaCustoDiaDto;
        }
        catch (Exception ex)
        {
            throw new Exception("AnalisarFeriados: " + ex.Message);
        }
    }

    /// <summary>
    /// Average receiving term for a store. It gathers term rows from cash, cheque, revolving credit
    /// and term-sale receivables, then averages all rows equally, whichever source they came from.
    /// The result is a single row holding the rounded average, or an empty list when no source
    /// returns rows. BuscarDadosMetricas reads the first row's PrazoMedio.
    /// </summary>
    public async Task<List<PrazoMedioRecebimentoOutputDTO>> AnalisarPrazoMedioRecebimento(int lojaid, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var prazoMedioRecebimento = new List<PrazoMedioRecebimentoOutputDTO>();

            var prazoMedioCaixa = await _receberCaixaRepository
                .BuscarPrazoMedioPor(lojaid, dataInicial, dataFinal);

            prazoMedioRecebimento.AddRange(prazoMedioCaixa);

            var prazoMedioCheque = await _receberChequeRepository
                .BuscarPrazoMedioPor(lojaid, dataInicial, dataFinal);

            prazoMedioRecebimento.AddRange(prazoMedioCheque);

            var prazoMedioCR = await _receberCreditoRotativoRepository
                .BuscarPrazoMedioPor(lojaid, dataInicial, dataFinal);

            prazoMedioRecebimento.AddRange(prazoMedioCR);

            var prazoMedioVP = await _receberVendaPrazoRepository
                .BuscarPrazoMedioPor(lojaid, dataInicial, dataFinal);

            prazoMedioRecebimento.AddRange(prazoMedioVP);

            var prazoMedioRecebimentoAgregado = new List<PrazoMedioRecebimentoOutputDTO>();

            if (prazoMedioRecebimento.Count > 0)
            {
                // Example: terms 10, 20 and 25 average to 18.33 and store 18. Math.Round with no
                // mode rounds halves to even, so 22.5 gives 22 and 23.5 gives 24.
                var mediaPrazoMedio = prazoMedioRecebimento
                .Average(x => x.PrazoMedio);

                // Id is fixed at 1; the row carries only the store id and the rounded average.
                prazoMedioRecebimentoAgregado.Add(new PrazoMedioRecebimentoOutputDTO()
                {
                    Id = 1,
                    Id_Loja = lojaid,
                    PrazoMedio = Convert.ToInt32(Math.Round(mediaPrazoMedio, 0))
                });
            }

            return prazoMedioRecebimentoAgregado;
        }
        catch (Exception ex)
        {
            throw new Exception("AnalisarPrazoMedioRecebimento: " + ex.Message);
        }
    }

    /// <summary>
    /// Loads what CalcularMonitoramento needs for the commercial side. Purchases, losses, breaks
    /// and consumption over the averaging window are appended to the shared lists and not returned.
    /// Monthly sales and cost over the same window are returned as Item2. Daily sales and cost over
    /// the reference range are returned as Item1, after each row's date is moved onto a matching
    /// day of the month of periodo.
    /// </summary>
    private async Task<(List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO>, List<MonitoramentoOrcamentoVendaCustoMesOutputDTO>)> BuscarDadosMonitoramento(
        HubConnection hubConnection,
        string forConnectionId,
        List<MercadologicoOutputDTO> mercadologicos,
        int lojaId,
        DateTime dataMediaInicial,
        DateTime dataMediaFinal,
        DateTime dataInicial,
        DateTime dataFinal,
        DateTime periodo)
    {
        try
        {
            var mercadologicosId = mercadologicos.Select(x => x.Id).ToList();

            var notaEntradaDto = await _notaEntradaRepository
                .BuscarPor(lojaId, mercadologicosId, Parameters.MercadologicoNivel, dataMediaInicial, dataMediaFinal);

            // Appended, not replaced, so repeated calls accumulate rows until Calcular clears the
            // lists.
            orcamentoCompra.AddRange(notaEntradaDto);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 21, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Dados de Compra (Média): {notaEntradaDto.Count:D4} registro(s).");

            var perdaDto = await _perdaRepository
                .BuscarPor(lojaId, Parameters.IgnorarIdTipoMotivoPerda, mercadologicosId, Parameters.MercadologicoNivel, dataMediaInicial, dataMediaFinal);

            orcamentoPerda.AddRange(perdaDto);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 22, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Dados de Perda (Média): {perdaDto.Count:D4} registro(s).");

            var quebraDto = await _quebraRepository
                .BuscarPor(lojaId, Parameters.IgnorarIdTipoMotivoQuebra, mercadologicosId, Parameters.MercadologicoNivel, dataMediaInicial, dataMediaFinal);

            orcamentoQuebra.AddRange(quebraDto);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 23, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Dados de Quebra (Média): {quebraDto.Count:D4} registro(s).");

            var consumoDto = await _consumoRepository
                .BuscarPor(lojaId, Parameters.IgnorarIdTipoConsumo, mercadologicosId, Parameters.MercadologicoNivel, dataMediaInicial, dataMediaFinal);

            orcamentoConsumo.AddRange(consumoDto);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 24, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Dados de Consumo (Média): {consumoDto.Count:D4} registro(s).");

            // Monthly sales and cost over the averaging window feed the per-mercadologico CMV
            // percentage in CalcularMonitoramento.
            var orcamentoVendaCustoMes = await _vendaRepository
                .BuscarMonitoramentoOrcamentoVendaCustoMesPor(lojaId, mercadologicosId, Parameters.MercadologicoNivel, dataMediaInicial, dataMediaFinal);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 25, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Dados de Venda e Custo (Média): {orcamentoVendaCustoMes.Count:D4} registro(s).");

            // Daily rows come from the reference range and still carry reference dates. The block
            // below rewrites Data in place so later code can match them to days of the target
            // month by day number.
            var orcamentoVendaCustoDia = await _vendaRepository
                .BuscarMonitoramentoOrcamentoVendaCustoDiaPor(lojaId, mercadologicosId, Parameters.MercadologicoNivel, dataInicial, dataFinal);

            if (orcamentoVendaCustoDia.Count > 0)
            {
                // Offset that lines up the reference range's first day with the first target day.
                // If the range starts on day 3, the offset is 2, so a row dated day 3 tests
                // against day 1.
                int startDayOfMonth = dataInicial.Day - 1;

                for (int i = 0; i < mercadologicos.Count; i++)
                {
                    // Each mercadologico restarts its walk at periodo, and dataTemplate only moves
                    // forward through the month. This relies on each mercadologico's rows arriving
                    // in ascending date order.
                    var dataTemplate = new DateTime(periodo.Year, periodo.Month, periodo.Day);

                    foreach (var item in orcamentoVendaCustoDia.Where(x => x.Id_Mercadologico == mercadologicos[i].Id))
                    {
                        // Accepted as is when both the offset day number and the weekday agree
                        // with the current target day, e.g. a row on day 3 with offset 2 matches
                        // target day 1 if they share a weekday.
                        if (item.Data.Day - startDayOfMonth == dataTemplate.Day && item.Data.DayOfWeek == dataTemplate.DayOfWeek)
                        {
                            item.Data = dataTemplate;
                        }
                        else
                        {
                            // Otherwise the target day advances until its number equals the row's
                            // day minus one or its weekday equals the row's. Every weekday occurs
                            // in every month and the walk cycles through the whole month, so the
                            // loop ends.
                            while (item.Data.Day - 1 != dataTemplate.Day && item.Data.DayOfWeek != dataTemplate.DayOfWeek)
                            {
                                // Steps to the next day but stays in the same month. After the
                                // last day, AddDays(1).Day is 1, so the template wraps to day 1 of
                                // the same month instead of moving on.
                                dataTemplate = new DateTime(dataTemplate.Year, dataTemplate.Month, dataTemplate.AddDays(1).Day);
                            }

                            item.Data = dataTemplate;
                        }

                        // Advances past the day just assigned, so the mercadologico's next row
                        // looks for a later target day.
                        dataTemplate = new DateTime(dataTemplate.Year, dataTemplate.Month, dataTemplate.AddDays(1).Day);
                    }
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 26, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Dados de Venda e Custo (Diário): {orcamentoVendaCustoDia.Count:D4} registro(s).");

            return (orcamentoVendaCustoDia, orcamentoVendaCustoMes);
        }
        catch (Exception ex)
        {
            throw new Exception("BuscarDadosMonitoramento: " + ex.Message);
        }
    }

    /// <summary>
    /// Gathers every receipt and payment movement of the store, from the start of the financial
    /// averaging window through periodoFinanceiroFinal, into one list.
    /// CalcularMonitoramentoFinanceiro splits that list by Tipo and due date. Each source is
    /// queried and reported in a fixed order. The Conveniado and Contrato sources are queried only
    /// when the store is the one set in Parameters.MatrizId.
    /// </summary>
    private async Task<List<MovimentoFinanceiroOutputDTO>> BuscarDadosMonitoramentoFinanceiro(
        HubConnection hubConnection,
        string forConnectionId,
        int lojaId,
        DateTime dataMediaInicial,
        DateTime periodoFinanceiroFinal)
    {
        try
        {
            var movimentosFinanceiros = new List<MovimentoFinanceiroOutputDTO>();

            var recebimentosDinheiroDto = await _receberCaixaRepository
                .BuscarDinheiroPor(lojaId, Parameters.TipoRecebivelDinheiro, dataMediaInicial, periodoFinanceiroFinal);

            movimentosFinanceiros.AddRange(recebimentosDinheiroDto);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 41, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Recebimento Dinheiro: {recebimentosDinheiroDto.Count:D4} registro(s).");

            // Card receipts come from the same caixa repository as cash. The third argument, 0
            // here and 1 for the next query, is what separates the credit and debit sets reported
            // on the hub.
            var recebimentosCCDto = await _receberCaixaRepository
                .BuscarCartaoPor(lojaId, Parameters.TipoRecebivelDinheiro, 0, dataMediaInicial, periodoFinanceiroFinal);

            movimentosFinanceiros.AddRange(recebimentosCCDto);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 42, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Recebimento Cartão Crédito: {recebimentosCCDto.Count:D4} registro(s).");

            var recebimentosCDDto = await _receberCaixaRepository
                .BuscarCartaoPor(lojaId, Parameters.TipoRecebivelDinheiro, 1, dataMediaInicial, periodoFinanceiroFinal);

            movimentosFinanceiros.AddRange(recebimentosCDDto);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 43, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Recebimento Cartão Débito: {recebimentosCDDto.Count:D4} registro(s).");

            var recebimentosChequeDto = await _receberChequeRepository
                .BuscarPor(lojaId, dataMediaInicial, periodoFinanceiroFinal);

            movimentosFinanceiros.AddRange(recebimentosChequeDto);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 44, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Recebimento Cheque: {recebimentosChequeDto.Count:D4} registro(s).");

            var recebimentosCreditoRotativoDto = await _receberCreditoRotativoRepository
                .BuscarPor(lojaId, dataMediaInicial, periodoFinanceiroFinal);

            movimentosFinanceiros.AddRange(recebimentosCreditoRotativoDto);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 45, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Recebimento Crédito Rotativo: {recebimentosCreditoRotativoDto.Count:D4} registro(s).");

            var recebimentosDevolucaoDto = await _receberDevolucaoRepository
                .BuscarPor(lojaId, dataMediaInicial, periodoFinanceiroFinal);

            movimentosFinanceiros.AddRange(recebimentosDevolucaoDto);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 46, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Recebimento Devolução: {recebimentosDevolucaoDto.Count:D4} registro(s).");

            var recebimentosVerbaDto = await _receberVerbaRepository
                .BuscarPor(lojaId, dataMediaInicial, periodoFinanceiroFinal);

            movimentosFinanceiros.AddRange(recebimentosVerbaDto);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 47, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Recebimento Verba: {recebimentosVerbaDto.Count:D4} registro(s).");

            var recebimentosOutrasReceitasDto = await _receberOutrasReceitasRepository
                .BuscarPor(lojaId, dataMediaInicial, periodoFinanceiroFinal);

            movimentosFinanceiros.AddRange(recebimentosOutrasReceitasDto);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 48, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Recebimento Outras Receitas: {recebimentosOutrasReceitasDto.Count:D4} registro(s).");

            var recebimentosVendaPrazoDto = await _receberVendaPrazoRepository
                .BuscarPor(lojaId, dataMediaInicial, periodoFinanceiroFinal);

            movimentosFinanceiros.AddRange(recebimentosVendaPrazoDto);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 49, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Recebimento Venda Prazo: {recebimentosVendaPrazoDto.Count:D4} registro(s).");

            // For any other store the Conveniado and Contrato sums stay zero in the financial
            // rows. Convert.ToInt32 throws if the setting does not convert, and the catch rewraps
            // it.
            if (Convert.ToInt32(Parameters.MatrizId) == lojaId)
            {
                var recebimentosConveniadoDto = await _receberConveniadoRepository
                    .BuscarPor(lojaId, dataMediaInicial, periodoFinanceiroFinal);

                movimentosFinanceiros.AddRange(recebimentosConveniadoDto);

                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 50, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Recebimento Convênio: {recebimentosConveniadoDto.Count:D4} registro(s).");
            }

            if (Convert.ToInt32(Parameters.MatrizId) == lojaId)
            {
                var recebimentosContratoDto = await _receberContratoRepository
                    .BuscarPor(lojaId, dataMediaInicial, periodoFinanceiroFinal);

                movimentosFinanceiros.AddRange(recebimentosContratoDto);

                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 51, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Recebimento Contrato: {recebimentosContratoDto.Count:D4} registro(s).");
            }

            // Payables are fetched twice, with the codes "D" and "E". The progress messages label
            // them expense and supplier payments, and PreCalculo also uses "D" for its Desembolso.
            var recebimentosPagarDespesaDto = await _pagarFornecedorRepository
                .BuscarPor(lojaId, "D", dataMediaInicial, periodoFinanceiroFinal);

            movimentosFinanceiros.AddRange(recebimentosPagarDespesaDto);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 52, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Pagamento Despesa: {recebimentosPagarDespesaDto.Count:D4} registro(s).");

            var recebimentosPagarFornecedorDto = await _pagarFornecedorRepository
                .BuscarPor(lojaId, "E", dataMediaInicial, periodoFinanceiroFinal);

            movimentosFinanceiros.AddRange(recebimentosPagarFornecedorDto);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 53, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Pagamento Fornecedor: {recebimentosPagarFornecedorDto.Count:D4} registro(s).");

            return movimentosFinanceiros;
        }
        catch (Exception ex)
        {
            throw new Exception("BuscarDadosMonitoramentoFinanceiro: " + ex.Message);
        }
    }

    /// <summary>
    /// Builds the store's Metrica: average payment term, average receiving term, and monthly
    /// average values and percentages of loss, break and consumption. The loss, break and
    /// consumption figures come from the shared lists, so they reflect what
    /// BuscarDadosMonitoramento appended for this store during the run. With no purchases, or a
    /// mediaComercial of zero or less, they keep their defaults.
    /// </summary>
    private async Task<Metrica> BuscarDadosMetricas(
        HubConnection hubConnection,
        string forConnectionId,
        int lojaId,
        DateTime dataMediaInicial,
        DateTime dataMediaFinal,
        int mediaComercial)
    {
        try
        {
            var metrica = new Metrica();

            var prazoMedioPagamentoDto = await _pagarFornecedorRepository
                .BuscarPrazoMedioPor(lojaId, dataMediaInicial, dataMediaFinal);

            // Only the first payment term row is used; any later rows are ignored.
            if (prazoMedioPagamentoDto.Count > 0)
                metrica.PrazoMedioPagamento = prazoMedioPagamentoDto
                    .Select(x => x.PrazoMedio)
                    .FirstOrDefault();

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 78, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Prazo Médio de Pagamento: {prazoMedioPagamentoDto.Count:D4} registro(s).");

            // AnalisarPrazoMedioRecebimento returns at most one row, the rounded average across
            // all receivable sources.
            var prazoMedioRecebimentoDto = await AnalisarPrazoMedioRecebimento(lojaId, dataMediaInicial, dataMediaFinal);

            if (prazoMedioRecebimentoDto.Count > 0)
                metrica.PrazoMedioRecebimento = prazoMedioRecebimentoDto
                    .Select(x => x.PrazoMedio)
                    .FirstOrDefault();

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 79, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Prazo Médio de Recebimento: {prazoMedioRecebimentoDto.Count:D4} registro(s).");

            // Skipped when no purchases were collected or mediaComercial is not positive, which
            // also guards the divisions below.
            if (orcamentoCompra.Count > 0 && mediaComercial > 0)
            {
                // Monthly purchase average for the store: total purchases over mediaComercial
                // months. Example: 300000 over 3 months gives 100000.
                var valorCompra = orcamentoCompra
                .Where(x => x.Id_Loja == lojaId)
                .Sum(x => x.ValorCompra) / mediaComercial;

                if (valorCompra > 0)
                {
                    metrica.MediaValorPerda = orcamentoPerda
                        .Where(x => x.Id_Loja == lojaId)
                        .Sum(x => x.CustoComImposto) / mediaComercial;

                    // Both values are divided by mediaComercial, so the percentage equals total
                    // loss over total purchases. Example: 6000 loss against 300000 purchases gives
                    // 2000 / 100000, which is 2.00.
                    metrica.MediaPercentualPerda = Math.Round(((metrica.MediaValorPerda / valorCompra) * 100), 2);

                    metrica.MediaValorQuebra = orcamentoQuebra
                        .Where(x => x.Id_Loja == lojaId)
                        .Sum(x => x.CustoComImposto) / mediaComercial;

                    metrica.MediaPercentualQuebra = Math.Round(((metrica.MediaValorQuebra / valorCompra) * 100), 2);

                    metrica.MediaValorConsumo = orcamentoConsumo
                        .Where(x => x.Id_Loja == lojaId)
                        .Sum(x => x.CustoComImposto) / mediaComercial;

                    metrica.MediaPercentualConsumo = Math.Round(((metrica.MediaValorConsumo / valorCompra) * 100), 2);
                }
            }

            return metrica;
        }
        catch (Exception ex)
        {
            throw new Exception("BuscarDadosMetricas: " + ex.Message);
        }
    }

    /// <summary>
    /// Builds the commercial Monitoramento rows for one store and month. It first chooses a
    /// reference base: "A" from the given reference range, "M" from Dates.RangeOldMonthsDayOfWeek,
    /// or "D" from one recent day. It then computes per-mercadologico cost percentages and daily
    /// sales shares, splits the budget's MetaVenda across days and posts those daily OrcamentoItem
    /// rows. Monitoring rows are built only after that post succeeds. When no base has data, a
    /// default structure spreads the target evenly. Calcular posts the result only when it is not
    /// empty.
    /// </summary>
    private async Task<List<Monitoramento>> CalcularMonitoramento(
        HubConnection hubConnection,
        string forConnectionId,
        List<MercadologicoOutputDTO> mercadologicos,
        Orcamento orcamento,
        int lojaId,
        bool calcularPerda,
        bool calcularQuebra,
        bool calcularConsumo,
        bool participacaoVendaAnual,
        DateTime dataMediaInicial,
        DateTime dataMediaFinal,
        DateTime dataInicial,
        DateTime dataFinal,
        DateTime periodoInicial,
        int diasDoMes)
    {
        try
        {
            var monitoramentos = new List<Monitoramento>();
            var orcamentoItens = new List<Domain.Entities.OrcamentoItem>();
            var baseMercadologicosCusto = new List<BaseMercadologicoOutputDTO>();
            var baseMercadologicosDiasParticipacao = new List<BaseMercadologicoDiarioOutputDTO>();
            var vendasDiarias = new List<decimal>();
            var percentualParticipacao = new List<decimal>();

            // The base label drives both the branch taken below and the hub message. It ends as
            // "A", "M", "D", or "Não Localizado" when nothing qualifies.
            string baseDadosPeriodo = "A";

            // The "A" base is tried only when participacaoVendaAnual is set; otherwise the search
            // starts at "M". Reassigning dataInicial and dataFinal below changes only this
            // method's copies.
            bool existeDados = participacaoVendaAnual ? await AnalisarBaseDados(lojaId, baseDadosPeriodo, dataInicial, dataFinal) : false;

            if (!existeDados)
            {
                baseDadosPeriodo = "M";

                // Fallback reference range from Dates.RangeOldMonthsDayOfWeek, based on the target
                // month. It still needs at least 20 rows to qualify.
                dataInicial = Dates.RangeOldMonthsDayOfWeek(periodoInicial).Item1;
                dataFinal = Dates.RangeOldMonthsDayOfWeek(periodoInicial).Item2;

                existeDados = await AnalisarBaseDados(lojaId, baseDadosPeriodo, dataInicial, dataFinal);

                if (!existeDados)
                {
                    baseDadosPeriodo = "D";

                    // Last resort: tries single days from yesterday back to nine days ago, where
                    // one row is enough. Setting i to -10 ends the loop on the first day found and
                    // leaves dataInicial and dataFinal on that day. If no day qualifies, they are
                    // left at nine days ago and the base becomes "Não Localizado".
                    for (int i = -1; i > -10; i--)
                    {
                        dataInicial = DateTime.Today.AddDays(i);
                        dataFinal = DateTime.Today.AddDays(i);

                        existeDados = await AnalisarBaseDados(lojaId, baseDadosPeriodo, dataInicial, dataFinal);

                        if (existeDados)
                        {
                            i = -10;
                        }
                    }

                    if (!existeDados)
                        baseDadosPeriodo = "Não Localizado";
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 20, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Base de dados ({baseDadosPeriodo}).");

            // Zeroed working sets are built for every mercadologico before any data check, so all
            // branches, including the default one, fill the same grid. There is one cost entry per
            // mercadologico and one share entry per mercadologico per day. Example: 5
            // mercadologicos in a 30-day month give 150 daily entries, which become 150
            // Monitoramento rows once the items post succeeds.
            foreach (var item in mercadologicos)
            {
                baseMercadologicosCusto.Add(new BaseMercadologicoOutputDTO
                {
                    Id_Loja = lojaId,
                    Id_Mercadologico = item.Id,
                    PercentualCMV = 0,
                    PercentualConsumo = 0,
                    PercentualPerda = 0,
                    PercentualQuebra = 0
                });

                // Days run from 1 to diasDoMes in the month of periodoInicial, so diasDoMes must
                // not exceed that month's length or the DateTime constructor throws.
                for (int day = 0; day < diasDoMes; day++)
                {
                    var data = new DateTime(periodoInicial.Year, periodoInicial.Month, day + 1);

                    baseMercadologicosDiasParticipacao.Add(new BaseMercadologicoDiarioOutputDTO
                    {
                        Id_Loja = lojaId,
                        Id_Mercadologico = item.Id,
                        Data = data,
                        Dezena = Dates.Dezena(data),
                        PercentualParticipacao = 0
                    });
                }
            }

            if (existeDados)
            {
                if (baseDadosPeriodo == "A" || baseDadosPeriodo == "M")
                {
                    // Purchases, losses and monthly sales and cost are read over the averaging
                    // window. Daily sales come from the chosen reference range.
                    var dadosMonitoramentos = await BuscarDadosMonitoramento(hubConnection, forConnectionId,
                        mercadologicos, lojaId, dataMediaInicial, dataMediaFinal, dataInicial, dataFinal, periodoInicial);

                    // Without daily rows nothing is built, although the shared lists have still
                    // received this call's purchase, loss, break and consumption rows.
                    if (dadosMonitoramentos.Item1.Count > 0)
                    {
                        // Holiday adjustments are merged only for the "A" base.
                        if (baseDadosPeriodo == "A")
                        {
                            var mercadologicosId = mercadologicos.Select(x => x.Id).ToList();

                            var feriados = await AnalisarFeriados(hubConnection, forConnectionId, lojaId, mercadologicosId, dataInicial, dataFinal, periodoInicial);

                            foreach (var itemFeriado in feriados)
                            {
                                // An adjusted row replaces the values of the remapped daily row
                                // with the same date and mercadologico, e.g. a remapped row of 950
                                // on a holiday date takes the adjusted 1100. Dates that have no
                                // remapped row are appended.
                                if (dadosMonitoramentos.Item1.Exists(x => x.Id_Loja == itemFeriado.Id_Loja && x.Id_Mercadologico == itemFeriado.Id_Mercadologico && x.Data == itemFeriado.Data))
                                {
                                    foreach (var itemUpd in dadosMonitoramentos.Item1.Where(x => x.Data == itemFeriado.Data && x.Id_Mercadologico == itemFeriado.Id_Mercadologico))
                                    {
                                        itemUpd.VendaLiquida = itemFeriado.VendaLiquida;
                                        itemUpd.CustoComImposto = itemFeriado.CustoComImposto;
                                    }
                                }
                                else
                                {
                                    dadosMonitoramentos.Item1.Add(itemFeriado);
                                }
                            }
                        }

                        foreach (var item in baseMercadologicosCusto)
                        {
                            var vendaCustoMercadologico = dadosMonitoramentos.Item2
                                .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.Id_Mercadologico)
                                .ToList();

                            // Each monthly row overwrites PercentualCMV, so when a mercadologico
                            // has several rows the last one wins. Example: CustoComImposto 700
                            // over VendaLiquida 1000 gives 70.00. A value above 100 only raises a
                            // warning and is kept.
                            for (var i = 0; i < vendaCustoMercadologico.Count; i++)
                            {
                                item.PercentualCMV = vendaCustoMercadologico[i].VendaLiquida == 0
                                    ? 0
                                    : Math.Round((vendaCustoMercadologico[i].CustoComImposto / vendaCustoMercadologico[i].VendaLiquida) * 100, 2);

                                if (item.PercentualCMV > 100)
                                {
                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 20, EActionTypeProgressBar.P, EOriginTypeProgressBar.Info, EStatusTypeProgressBar.Aviso, $"Mercadológico com C.M.V. acima de 100%");
                                }
                            }

                            // Loss, break and consumption percentages compare totals over the
                            // averaging window with the mercadologico's total purchases, e.g. 1200
                            // loss on 60000 purchases gives 2.00. With no purchases, or with the
                            // matching flag off, the percentage stays 0.
                            var notaEntrada = orcamentoCompra
                                .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.Id_Mercadologico)
                                .Sum(x => x.ValorCompra);

                            if (notaEntrada > 0)
                            {
                                if (calcularPerda)
                                {
                                    var perda = orcamentoPerda
                                        .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.Id_Mercadologico)
                                        .Sum(x => x.CustoComImposto);

                                    item.PercentualPerda = Math.Round((perda / notaEntrada) * 100, 2);
                                }

                                if (calcularQuebra)
                                {
                                    var quebra = orcamentoQuebra
                                        .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.Id_Mercadologico)
                                        .Sum(x => x.CustoComImposto);

                                    item.PercentualQuebra = Math.Round((quebra / notaEntrada) * 100, 2);
                                }

                                if (calcularConsumo)
                                {
                                    var consumo = orcamentoConsumo
                                        .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.Id_Mercadologico)
                                        .Sum(x => x.CustoComImposto);

                                    item.PercentualConsumo = Math.Round((consumo / notaEntrada) * 100, 2);
                                }
                            }
                        }

                        // Store-wide sales per day of the month, summed over all mercadologicos.
                        // Rows are matched by day number only, which relies on their dates having
                        // been moved into the target month. Index d holds day d + 1.
                        for (int d = 0; d < diasDoMes; d++)
                        {
                            vendasDiarias.Add(dadosMonitoramentos.Item1
                                .Where(x => x.Id_Loja == lojaId && x.Data.Day == d + 1)
                                .Sum(x => x.VendaLiquida));
                        }

                        for (var day = 0; day < diasDoMes; day++)
                        {
                            var data = new DateTime(periodoInicial.Year, periodoInicial.Month, day + 1);

                            // Days without sales keep every mercadologico share at 0 and only
                            // trigger the warning in the else branch.
                            if (vendasDiarias[day] > 0)
                            {
                                foreach (var item in baseMercadologicosDiasParticipacao
                                    .Where(x => x.Id_Loja == lojaId && x.Data == data))
                                {
                                    // Uses the mercadologico's first daily row on that date, or 0
                                    // when it has none. Shares are kept to four decimals.
                                    var vendaDia = dadosMonitoramentos.Item1
                                        .Where(x => x.Id_Loja == lojaId
                                            && x.Id_Mercadologico == item.Id_Mercadologico
                                            && x.Data == item.Data)
                                        .Select(x => x.VendaLiquida)
                                        .DefaultIfEmpty(0)
                                        .FirstOrDefault();

                                    item.PercentualParticipacao = vendaDia > 0
                                        ? Math.Round((vendaDia / vendasDiarias[day]) * 100, 4)
                                        : 0;
                                }

                                var vendaTotalMercadologicoDia = baseMercadologicosDiasParticipacao
                                    .Where(x => x.Id_Loja == lojaId && x.Data == data)
                                    .Sum(x => x.PercentualParticipacao);

                                // Rounding to four decimals can leave the day's shares short of or
                                // above 100. The difference goes to the largest share that stays
                                // positive after the correction, and negative shares met before it
                                // are set to 0. Example: three shares of 33.3333 sum to 99.9999,
                                // so 0.0001 goes to the first in grid order, giving 33.3334.
                                var percentualDiferenca = 100 - vendaTotalMercadologicoDia;

                                if (percentualDiferenca != 0)
                                {
                                    foreach (var item in baseMercadologicosDiasParticipacao
                                        .Where(x => x.Id_Loja == lojaId && x.Data == data)
                                        .OrderByDescending(x => x.PercentualParticipacao))
                                    {
                                        if (item.PercentualParticipacao < 0)
                                        {
                                            item.PercentualParticipacao = 0;
                                        }
                                        else if (item.PercentualParticipacao + percentualDiferenca > 0)
                                        {
                                            item.PercentualParticipacao += percentualDiferenca;
                                            percentualDiferenca = 0;
                                            break;
                                        }
                                    }
                                }

                                // Still non-zero only when no share could absorb the difference.
                                // The day is reported but left as it is.
                                if (percentualDiferenca != 0)
                                {
                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 28, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, $"Participação merc. do dia {data.Day:d2}, não fechou em 100%. (Dif. {percentualDiferenca}%)");
                                }
                            }
                            else
                            {
                                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 28, EActionTypeProgressBar.P, EOriginTypeProgressBar.Info, EStatusTypeProgressBar.Aviso, $"Meta de venda dia {data:dd/MM} ({data:ddd}), está zerada.");
                            }
                        }

                        int itemMonitoramento = 1;

                        if (orcamento != null)
                        {
                            // For budgets with status "C" or "R", the previously posted commercial
                            // monitoring is deleted before rebuilding. A failed delete is not
                            // reported, and the calculation goes on.
                            if (orcamento.Status == "C" || orcamento.Status == "R")
                            {
                                var delMonitoramentoComercial = await _monitoramentoApiService.DeleteAsync(orcamento.Id);

                                if (delMonitoramentoComercial.IsSuccess)
                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 29, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Ok, $"Monitoramento Comercial Recalculado.");
                            }

                            int idPart = 0;

                            for (int day = 0; day < diasDoMes; day++)
                            {
                                var data = new DateTime(periodoInicial.Year, periodoInicial.Month, day + 1);

                                idPart = data.Day - 1;

                                // Each day's share of the month's total sales, to four decimals;
                                // idPart equals day here. When every daily total is zero, every
                                // share is 0, and the correction below then puts the full 100 on
                                // day 1.
                                percentualParticipacao
                                    .Add(vendasDiarias.Sum() == 0 ? 0 : Math
                                        .Round(vendasDiarias[idPart] / vendasDiarias.Sum() * 100, 4));
                            }

                            decimal percentualDiferenca = 100 - percentualParticipacao.Sum();

                            if (percentualDiferenca != 0)
                            {
                                // Unlike the per-mercadologico correction, this residue goes to
                                // the first day in calendar order whose share stays positive, not
                                // to the largest share.
                                for (int i = 0; i < percentualParticipacao.Count; i++)
                                {
                                    if (percentualParticipacao[i] < 0)
                                    {
                                        percentualParticipacao[i] = 0;
                                    }
                                    else if (percentualParticipacao[i] + percentualDiferenca > 0)
                                    {
                                        percentualParticipacao[i] = percentualParticipacao[i] + percentualDiferenca;
                                        percentualDiferenca = 0;
                                        break;
                                    }
                                }
                            }

                            if (percentualDiferenca != 0)
                            {
                                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 29, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, $"Participação diária, não fechou em 100%. (Dif. {percentualDiferenca}%)");
                            }

                            for (int day = 0; day < diasDoMes; day++)
                            {
                                var data = new DateTime(periodoInicial.Year, periodoInicial.Month, day + 1);

                                // The daily target is MetaVenda times the day's share, so a 300000
                                // budget with a 3.5 share gives 10500 for that day.
                                orcamentoItens
                                    .Add(new Domain.Entities.OrcamentoItem
                                    {
                                        EmpresaId = Parameters.EmpresaId,
                                        LojaId = lojaId,
                                        OrcamentoId = orcamento.Id,
                                        Data = data,
                                        Dezena = Dates.Dezena(data),
                                        MetaVenda = orcamento.MetaVenda * percentualParticipacao[day] / 100,
                                        PercentualParticipacao = percentualParticipacao[day]
                                    });
                            }

                            // All daily items are posted in one call. Monitoring rows are built
                            // only if it succeeds; on failure the returned list stays empty and
                            // Calcular posts nothing for the commercial side.
                            var orcamentoItemApi = await _orcamentoApiService.PostItensAsync(orcamento.Id, orcamentoItens);

                            if (orcamentoItemApi.IsSuccess)
                            {
                                foreach (var item in baseMercadologicosDiasParticipacao)
                                {
                                    idPart = item.Data.Day - 1;

                                    // orcamentoItens holds one item per day in day order, so Day -
                                    // 1 indexes the item for the entry's date. The mercadologico's
                                    // target is that day's target times its share, so 10000 with a
                                    // 20 share gives 2000.
                                    var metaVendaDia = Math.Round((orcamentoItens[idPart].MetaVenda * item.PercentualParticipacao) / 100, 4);

                                    // The four cost percentages all come from the same cost entry.
                                    // FirstOrDefault yields the default value if the mercadologico
                                    // has none.
                                    var percentualPerda = baseMercadologicosCusto
                                        .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.Id_Mercadologico)
                                        .Select(x => x.PercentualPerda)
                                        .FirstOrDefault();

                                    var percentualQuebra = baseMercadologicosCusto
                                        .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.Id_Mercadologico)
                                        .Select(x => x.PercentualQuebra)
                                        .FirstOrDefault();

                                    var percentualConsumo = baseMercadologicosCusto
                                        .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.Id_Mercadologico)
                                        .Select(x => x.PercentualConsumo)
                                        .FirstOrDefault();

                                    var percentualCMV = baseMercadologicosCusto
                                        .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.Id_Mercadologico)
                                        .Select(x => x.PercentualCMV)
                                        .FirstOrDefault();

                                    // A CMV of 0 gives a margin of 0, not 100. Example with a 2000
                                    // target and CMV 70: margin 30, contribution 600, CMV value
                                    // 1400.
                                    var orcadoMargemContribuicao = percentualCMV == 0 ? 0 : Math.Round(100 - percentualCMV, 2);
                                    var orcadoValorContribuicao = Math.Round((metaVendaDia * orcadoMargemContribuicao) / 100, 2);
                                    var orcadoValorCMV = Math.Round((metaVendaDia * percentualCMV) / 100, 2);
                                    // The purchase value is the CMV value grown by the summed
                                    // loss, break and consumption percentages. Example: 1400 with
                                    // 2, 1 and 1 gives 1400 × 1.04 = 1456. The floating purchase
                                    // value starts equal to it.
                                    var orcadoValorCompra = Math.Round(orcadoValorCMV * ((percentualPerda + percentualQuebra + percentualConsumo) / 100) + orcadoValorCMV, 4);

                                    // Item numbers run from 1 in grid order: mercadologico by
                                    // mercadologico, and day by day within each.
                                    monitoramentos.Add(new Domain.Entities.Monitoramento
                                    {
                                        EmpresaId = Parameters.EmpresaId,
                                        LojaId = item.Id_Loja,
                                        OrcamentoId = orcamento.Id,
                                        Item = itemMonitoramento++,
                                        Data = item.Data,
                                        Dezena = item.Dezena,
                                        MercadologicoId = item.Id_Mercadologico,
                                        OrcadoVendaLiquida = metaVendaDia,
                                        OrcadoParticipacao = item.PercentualParticipacao,
                                        OrcadoValorContribuicao = orcadoValorContribuicao,
                                        OrcadoMargemContribuicao = orcadoMargemContribuicao,
                                        OrcadoPercentualCMV = percentualCMV,
                                        OrcadoValorCMV = orcadoValorCMV,
                                        OrcadoPercentualPerdas = percentualPerda,
                                        OrcadoPercentualQuebras = percentualQuebra,
                                        OrcadoPercentualConsumo = percentualConsumo,
                                        OrcadoValorCompra = orcadoValorCompra,
                                        OrcadoValorCompraFlutuante = orcadoValorCompra
                                    });
                                }
                            }
                            else
                            {
                                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, "Falha ao enviar itens do orçamento.");
                            }
                        }
                        else
                        {
                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, "Meta de Orçamento Loja não informado.");
                        }
                    }
                    else
                    {
                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, "Dados Monitoramento Comercial não localizados.");
                    }
                }
                else if (baseDadosPeriodo == "D")
                {
                    // With the "D" base, both windows are the single recent day found above. The
                    // monthly cost figures and the shared lists therefore reflect that one day
                    // only.
                    var dadosMonitoramentos = await BuscarDadosMonitoramento(hubConnection, forConnectionId,
                            mercadologicos, lojaId, dataInicial, dataFinal, dataInicial, dataFinal, periodoInicial);

                    if (dadosMonitoramentos.Item1.Count > 0)
                    {
                        // Only CMV is computed here. This branch's Monitoramento rows carry no
                        // loss, break or consumption percentages.
                        foreach (var item in baseMercadologicosCusto)
                        {
                            var vendaCustoMercadologico = dadosMonitoramentos.Item2
                                .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.Id_Mercadologico)
                                .ToList();

                            for (var i = 0; i < vendaCustoMercadologico.Count; i++)
                            {
                                item.PercentualCMV = vendaCustoMercadologico[i].VendaLiquida == 0
                                    ? 0
                                    : Math.Round((vendaCustoMercadologico[i].CustoComImposto / vendaCustoMercadologico[i].VendaLiquida) * 100, 2);

                                if (item.PercentualCMV > 100)
                                {
                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 20, EActionTypeProgressBar.P, EOriginTypeProgressBar.Info, EStatusTypeProgressBar.Aviso, $"Mercadológico com C.M.V. acima de 100%");
                                }
                            }
                        }

                        for (int d = 0; d < diasDoMes; d++)
                        {
                            // Every day gets the same total, the store's whole sales on the
                            // reference day, because the rows are not filtered by date. Example: a
                            // 50000 reference day gives 50000 for each day of the month.
                            vendasDiarias.Add(dadosMonitoramentos.Item1
                                .Where(x => x.Id_Loja == lojaId)
                                .Sum(x => x.VendaLiquida));
                        }

                        for (var day = 0; day < diasDoMes; day++)
                        {
                            var data = new DateTime(periodoInicial.Year, periodoInicial.Month, day + 1);

                            foreach (var item in baseMercadologicosDiasParticipacao
                                .Where(x => x.Id_Loja == lojaId && x.Data == data))
                            {
                                // The mercadologico's first row is taken without a date filter,
                                // which means the single reference day, so its share is the same
                                // for every day of the month.
                                var vendaDia = dadosMonitoramentos.Item1
                                    .Where(x => x.Id_Loja == lojaId
                                        && x.Id_Mercadologico == item.Id_Mercadologico)
                                    .Select(x => x.VendaLiquida)
                                    .DefaultIfEmpty(0)
                                    .FirstOrDefault();

                                // Shares are set only when both values are positive; otherwise the
                                // zero from the grid stays.
                                if (vendaDia > 0 && vendasDiarias[day] > 0)
                                    item.PercentualParticipacao = Math.Round((vendaDia / vendasDiarias[day]) * 100, 4);
                            }

                            var vendaTotalMercadologicoDia = baseMercadologicosDiasParticipacao
                                .Where(x => x.Id_Loja == lojaId && x.Data == data)
                                .Sum(x => x.PercentualParticipacao);

                            var percentualDiferenca = 100 - vendaTotalMercadologicoDia;

                            if (percentualDiferenca != 0)
                            {
                                foreach (var item in baseMercadologicosDiasParticipacao
                                    .Where(x => x.Id_Loja == lojaId && x.Data == data)
                                    .OrderByDescending(x => x.PercentualParticipacao))
                                {
                                    if (item.PercentualParticipacao < 0)
                                    {
                                        item.PercentualParticipacao = 0;
                                    }
                                    else if (item.PercentualParticipacao + percentualDiferenca > 0)
                                    {
                                        item.PercentualParticipacao += percentualDiferenca;
                                        percentualDiferenca = 0;
                                        break;
                                    }
                                }
                            }

                            if (percentualDiferenca != 0)
                            {
                                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 28, EActionTypeProgressBar.P, EOriginTypeProgressBar.Info, EStatusTypeProgressBar.Aviso, $"Participação merc. do dia {data.Day:d2}, não fechou em 100%. (Dif. {percentualDiferenca}%)");
                            }
                        }

                        int itemMonitoramento = 1;

                        if (orcamento != null)
                        {
                            if (orcamento.Status == "C" || orcamento.Status == "R")
                            {
                                var delMonitoramentoComercial = await _monitoramentoApiService.DeleteAsync(orcamento.Id);

                                if (delMonitoramentoComercial.IsSuccess)
                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 29, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Ok, $"Monitoramento Comercial Recalculado.");
                            }

                            int idPart = 0;

                            // All daily totals are equal here, so each day gets 100 / diasDoMes.
                            // Example for 30 days: shares of 3.3333 sum to 99.999, and the
                            // correction below adds 0.001 to day 1, giving 3.3343.
                            for (int day = 0; day < diasDoMes; day++)
                            {
                                var data = new DateTime(periodoInicial.Year, periodoInicial.Month, day + 1);

                                idPart = data.Day - 1;

                                percentualParticipacao
                                    .Add(vendasDiarias.Sum() == 0 ? 0 : Math
                                        .Round(vendasDiarias[idPart] / vendasDiarias.Sum() * 100, 4));
                            }

                            decimal percentualDiferenca = 100 - percentualParticipacao.Sum();

                            if (percentualDiferenca != 0)
                            {
                                for (int i = 0; i < percentualParticipacao.Count; i++)
                                {
                                    if (percentualParticipacao[i] < 0)
                                    {
                                        percentualParticipacao[i] = 0;
                                    }
                                    else if (percentualParticipacao[i] + percentualDiferenca > 0)
                                    {
                                        percentualParticipacao[i] = percentualParticipacao[i] + percentualDiferenca;
                                        percentualDiferenca = 0;
                                        break;
                                    }
                                }
                            }

                            if (percentualDiferenca != 0)
                            {
                                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 29, EActionTypeProgressBar.P, EOriginTypeProgressBar.Info, EStatusTypeProgressBar.Aviso, $"Participação diária, não fechou em 100%. (Dif. {percentualDiferenca}%)");
                            }

                            for (int day = 0; day < diasDoMes; day++)
                            {
                                var data = new DateTime(periodoInicial.Year, periodoInicial.Month, day + 1);

                                orcamentoItens
                                    .Add(new Domain.Entities.OrcamentoItem
                                    {
                                        EmpresaId = Parameters.EmpresaId,
                                        LojaId = lojaId,
                                        OrcamentoId = orcamento.Id,
                                        Data = data,
                                        Dezena = Dates.Dezena(data),
                                        MetaVenda = orcamento.MetaVenda * percentualParticipacao[day] / 100,
                                        PercentualParticipacao = percentualParticipacao[day]
                                    });
                            }

                            var orcamentoItemApi = await _orcamentoApiService.PostItensAsync(orcamento.Id, orcamentoItens);

                            // Same post-then-build rule as in the "A"/"M" branch: no monitoring
                            // rows unless the daily items are accepted.
                            if (orcamentoItemApi.IsSuccess)
                            {
                                foreach (var item in baseMercadologicosDiasParticipacao)
                                {
                                    idPart = item.Data.Day - 1;

                                    var metaVendaDia = Math.Round((orcamentoItens[idPart].MetaVenda * item.PercentualParticipacao) / 100, 4);

                                    var percentualCMV = baseMercadologicosCusto
                                        .Where(x => x.Id_Loja == lojaId && x.Id_Mercadologico == item.Id_Mercadologico)
                                        .Select(x => x.PercentualCMV)
                                        .FirstOrDefault();

                                    var orcadoMargemContribuicao = percentualCMV == 0 ? 0 : Math.Round(100 - percentualCMV, 2);
                                    var orcadoValorContribuicao = Math.Round((metaVendaDia * orcadoMargemContribuicao) / 100, 2);
                                    var orcadoValorCMV = Math.Round((metaVendaDia * percentualCMV) / 100, 2);

                                    // Without loss, break and consumption percentages, both
                                    // purchase values equal the CMV value.
                                    monitoramentos.Add(new Domain.Entities.Monitoramento
                                    {
                                        EmpresaId = Parameters.EmpresaId,
                                        LojaId = item.Id_Loja,
                                        OrcamentoId = orcamento.Id,
                                        Item = itemMonitoramento++,
                                        Data = item.Data,
                                        Dezena = item.Dezena,
                                        MercadologicoId = item.Id_Mercadologico,
                                        OrcadoVendaLiquida = metaVendaDia,
                                        OrcadoParticipacao = item.PercentualParticipacao,
                                        OrcadoValorContribuicao = orcadoValorContribuicao,
                                        OrcadoMargemContribuicao = orcadoMargemContribuicao,
                                        OrcadoPercentualCMV = percentualCMV,
                                        OrcadoValorCMV = orcadoValorCMV,
                                        OrcadoValorCompra = orcadoValorCMV,
                                        OrcadoValorCompraFlutuante = orcadoValorCMV
                                    });
                                }
                            }
                            else
                            {
                                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, "Falha ao enviar itens do orçamento.");
                            }
                        }
                        else
                        {
                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, "Meta de Orçamento Loja não informado.");
                        }
                    }
                    else
                    {
                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, "Dados Monitoramento Comercial não localizados.");
                    }
                }
            }
            else
            {
                // No base had data. Targets are spread evenly across days and mercadologicos, and
                // the CMV percentage comes from the store's indicators rather than from sales
                // history.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, EActionTypeProgressBar.P, EOriginTypeProgressBar.Info, EStatusTypeProgressBar.Aviso, "Não existe dados suficiente para calcular orçamento.");

                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 31, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Ok, $"Criando estrutura de monitoramento padrão.");

                // Only the first indicator's PercentualCMV is used, for every mercadologico and
                // day.
                var indicadorPorLoja = await _indicadorApiService.GetIndicadoresLojaAsync(new IndicadorFilter { LojasId = [lojaId], Periodo = periodoInicial });
                // Even daily target, e.g. 310000 over 31 days gives 10000 per day.
                var metaVendaDia = orcamento.MetaVenda / diasDoMes;
                // This is a value per mercadologico. Divided by metaVendaDia below, it gives a
                // share of 100 / count, e.g. 4 mercadologicos get 25.0000 each and 3 get 33.3333.
                var percentualParticipacaoDia = mercadologicos.Count == 0 ? 0 : metaVendaDia / mercadologicos.Count;

                for (int day = 0; day < diasDoMes; day++)
                {
                    var data = new DateTime(periodoInicial.Year, periodoInicial.Month, day + 1);

                    foreach (var item in baseMercadologicosDiasParticipacao.Where(x => x.Id_Loja == lojaId && x.Data == data))
                    {
                        // With a zero daily target the shares stay 0, and the correction below
                        // then gives the whole 100 to one mercadologico.
                        if (percentualParticipacaoDia > 0)
                        {
                            item.PercentualParticipacao = Math.Round((percentualParticipacaoDia / metaVendaDia) * 100, 4);
                        }
                    }

                    var vendaTotalMercadologicoDia = baseMercadologicosDiasParticipacao
                        .Where(x => x.Id_Loja == lojaId && x.Data == data)
                        .Sum(x => x.PercentualParticipacao);

                    var percentualDiferenca = 100 - vendaTotalMercadologicoDia;

                    // Same residue rule as before but without a break: once applied, the
                    // difference is set to 0 and the guard skips the remaining entries. The
                    // descending sort is stable, so equal shares keep grid order and the first
                    // mercadologico takes the residue, e.g. 33.3334 out of three.
                    foreach (var item in baseMercadologicosDiasParticipacao
                        .Where(x => x.Id_Loja == lojaId && x.Data == data)
                        .OrderByDescending(x => x.PercentualParticipacao))
                    {
                        if (percentualDiferenca != 0)
                        {
                            if (item.PercentualParticipacao < 0)
                            {
                                item.PercentualParticipacao = 0;
                            }
                            else if (item.PercentualParticipacao + percentualDiferenca > 0)
                            {
                                item.PercentualParticipacao += percentualDiferenca;
                                percentualDiferenca = 0;
                            }
                        }
                    }
                }

                if (orcamento != null)
                {
                    // Same deletion as in the other branches for status "C" or "R", done before
                    // the new items are posted.
                    if (orcamento.Status == "C" || orcamento.Status == "R")
                    {
                        var delMonitoramentoComercial = await _monitoramentoApiService.DeleteAsync(orcamento.Id);

                        if (delMonitoramentoComercial.IsSuccess)
                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 29, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Ok, $"Monitoramento Comercial Recalculado.");
                    }

                    for (int day = 0; day < diasDoMes; day++)
                    {
                        var data = new DateTime(periodoInicial.Year, periodoInicial.Month, day + 1);

                        orcamentoItens
                                .Add(new Domain.Entities.OrcamentoItem
                                {
                                    EmpresaId = Parameters.EmpresaId,
                                    LojaId = lojaId,
                                    OrcamentoId = orcamento.Id,
                                    Data = data,
                                    Dezena = Dates.Dezena(data),
                                    MetaVenda = Math.Round(metaVendaDia, 4),
                                    PercentualParticipacao = Math.Round((metaVendaDia / orcamento.MetaVenda) * 100, 4)
                                });
                    }

                    // Monitoring rows are built only if the posted items are accepted. On failure
                    // a warning is sent and the list stays empty.
                    var orcamentoItemApi = await _orcamentoApiService.PostItensAsync(orcamento.Id, orcamentoItens);

                    if (orcamentoItemApi.IsSuccess)
                    {
                        int itemMonitoramento = 1;

                        foreach (var item in baseMercadologicosDiasParticipacao)
                        {
                            var idPart = item.Data.Day - 1;

                            // The mercadologico's daily target, e.g. a 10000 day with a 25 share
                            // gives 2500. Both purchase values below equal the CMV value.
                            var orcadoVendaLiquida = Math.Round((orcamentoItens[idPart].MetaVenda * item.PercentualParticipacao) / 100, 4);

                            // DefaultIfEmpty(0) yields a CMV of 0, and so a margin of 0, when the
                            // store has no indicators.
                            var percentualCMV = indicadorPorLoja.Value
                                    .Select(x => x.PercentualCMV)
                                    .DefaultIfEmpty(0)
                                    .FirstOrDefault();

                            var orcadoMargemContribuicao = percentualCMV == 0 ? 0 : Math.Round(100 - percentualCMV, 2);
                            var orcadoValorContribuicao = Math.Round((orcadoVendaLiquida * orcadoMargemContribuicao) / 100, 2);
                            var orcadoValorCMV = Math.Round((orcadoVendaLiquida * percentualCMV) / 100, 2);

                            monitoramentos.Add(new Domain.Entities.Monitoramento
                            {
                                EmpresaId = Parameters.EmpresaId,
                                LojaId = item.Id_Loja,
                                OrcamentoId = orcamento.Id,
                                Item = itemMonitoramento++,
                                Data = item.Data,
                                Dezena = item.Dezena,
                                MercadologicoId = item.Id_Mercadologico,
                                OrcadoVendaLiquida = orcadoVendaLiquida,
                                OrcadoParticipacao = item.PercentualParticipacao,
                                OrcadoValorContribuicao = orcadoValorContribuicao,
                                OrcadoMargemContribuicao = orcadoMargemContribuicao,
                                OrcadoPercentualCMV = percentualCMV,
                                OrcadoValorCMV = orcadoValorCMV,
                                OrcadoValorCompra = orcadoValorCMV,
                                OrcadoValorCompraFlutuante = orcadoValorCMV
                            });
                        }
                    }
                    else
                    {
                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, "Falha ao enviar itens do orçamento.");
                    }
                }
            }

            return monitoramentos;
        }
        catch (Exception ex)
        {
            throw new Exception("CalcularMonitoramento: " + ex.Message);
        }
    }

    /// <summary>
    /// Builds daily financial monitoring rows for the target month. When periodoInicial's year and
    /// month are both at least today's, it also builds rows for the following month. Each row holds
    /// per-type averages of past movements due on the same day number, the movements actually due
    /// on that day, and daily and running balances. All amounts come from the single
    /// BuscarDadosMonitoramentoFinanceiro call; nothing is fetched per day.
    /// </summary>
    private async Task<List<MonitoramentoFinanceiro>> CalcularMonitoramentoFinanceiro(
        HubConnection hubConnection,
        string forConnectionId,
        int lojaId,
        int orcamentoId,
        DateTime dataMediaInicial,
        DateTime periodoInicial,
        DateTime periodoFinal,
        DateTime periodoFinanceiroFinal,
        int diasDoMes,
        int mediaFinanceiro)
    {
        try
        {
            var monitoramentosFinanceiros = new List<MonitoramentoFinanceiro>();

            var movimentosFinanceiros = await BuscarDadosMonitoramentoFinanceiro(hubConnection, forConnectionId, lojaId, dataMediaInicial, periodoFinanceiroFinal);

            if (movimentosFinanceiros.Count > 0)
            {
                int itemMonitoramentoFinanceiro = 0;

                // Number of months to build: 2 when both the year and the month number of
                // periodoInicial are at least today's, otherwise 1. Example: the current month
                // gives 2, and last month gives 1.
                var periodoIngreso = periodoInicial.Year >= DateTime.Today.Year && periodoInicial.Month >= DateTime.Today.Month ? 2 : 1;

                // The first pass covers the target month. A second pass uses the values reassigned
                // at the end of the first.
                for (int period = 0; period < periodoIngreso; period++)
                {
                    for (int day = 0; day < diasDoMes; day++)
                    {
                        var dia = new DateTime(periodoInicial.Year, periodoInicial.Month, day + 1);

                        // Item continues across both passes, so after a 31-day month the next
                        // month starts at 32. Media fields sum ValorLiquido of one Tipo due from
                        // dataMediaInicial up to, but not including, periodoInicial on the same
                        // day number, divided by mediaFinanceiro. Example: cash on day 5 of 300,
                        // 330 and 270 over 3 months gives 300. Realizado fields sum the same Tipo
                        // due within this month on that day. Outro adds Devolucao, Verba,
                        // OutrasReceitas, VendaPrazo and Contrato. Conveniado and Contrato also
                        // require the store id.
                        monitoramentosFinanceiros.Add(new MonitoramentoFinanceiro
                        {
                            EmpresaId = Parameters.EmpresaId,
                            LojaId = lojaId,
                            OrcamentoId = orcamentoId,
                            Item = itemMonitoramentoFinanceiro + 1,
                            Dezena = Dates.Dezena(dia),
                            Semana = Dates.Semana(dia),
                            Dia = dia,
                            MediaRecebimentoDinheiro =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.Dinheiro
                                        && x.DataVencimento >= dataMediaInicial
                                        && x.DataVencimento < periodoInicial
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum() / mediaFinanceiro,
                            MediaRecebimentoCredito =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.CartaoCredito
                                        && x.DataVencimento >= dataMediaInicial
                                        && x.DataVencimento < periodoInicial
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum() / mediaFinanceiro,
                            MediaRecebimentoDebito =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.CartaoDebito
                                        && x.DataVencimento >= dataMediaInicial
                                        && x.DataVencimento < periodoInicial
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum() / mediaFinanceiro,
                            MediaRecebimentoCheque =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.Cheque
                                        && x.DataVencimento >= dataMediaInicial
                                        && x.DataVencimento < periodoInicial
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum() / mediaFinanceiro,
                            MediaRecebimentoRotativo =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.CreditoRotativo
                                        && x.DataVencimento >= dataMediaInicial
                                        && x.DataVencimento < periodoInicial
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum() / mediaFinanceiro,
                            MediaRecebimentoConvenio =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.Conveniado
                                        && x.Id_Loja == lojaId
                                        && x.DataVencimento >= dataMediaInicial
                                        && x.DataVencimento < periodoInicial
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum() / mediaFinanceiro,
                            MediaRecebimentoOutro =
                                (movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.Devolucao
                                        && x.DataVencimento >= dataMediaInicial
                                        && x.DataVencimento < periodoInicial
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum()
                                +
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.Verba
                                        && x.DataVencimento >= dataMediaInicial
                                        && x.DataVencimento < periodoInicial
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum()
                                +
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.OutrasReceitas
                                        && x.DataVencimento >= dataMediaInicial
                                        && x.DataVencimento < periodoInicial
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum()
                                +
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.VendaPrazo
                                        && x.DataVencimento >= dataMediaInicial
                                        && x.DataVencimento < periodoInicial
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum()
                                +
                                movimentosFinanceiros
                                   .Where(x => x.Tipo == ETipoFinanceiro.Contrato
                                       && x.Id_Loja == lojaId
                                       && x.DataVencimento >= dataMediaInicial
                                       && x.DataVencimento < periodoInicial
                                       && x.DataVencimento.Day == dia.Day)
                                   .Select(x => x.ValorLiquido)
                                   .DefaultIfEmpty(0)
                                   .Sum()) / mediaFinanceiro,
                            TotalMediaRecebimento = 0,
                            MediaPagamentoDespesa =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.Despesa
                                        && x.DataVencimento >= dataMediaInicial
                                        && x.DataVencimento < periodoInicial
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum() / mediaFinanceiro,
                            MediaPagamentoFornecedor =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.Fornecedor
                                        && x.DataVencimento >= dataMediaInicial
                                        && x.DataVencimento < periodoInicial
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum() / mediaFinanceiro,
                            RealizadoRecebimentoDinheiro =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.Dinheiro
                                        && x.DataVencimento >= periodoInicial
                                        && x.DataVencimento <= periodoFinal
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum(),
                            RealizadoRecebimentoCredito =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.CartaoCredito
                                        && x.DataVencimento >= periodoInicial
                                        && x.DataVencimento <= periodoFinal
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum(),
                            RealizadoRecebimentoDebito =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.CartaoDebito
                                        && x.DataVencimento >= periodoInicial
                                        && x.DataVencimento <= periodoFinal
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum(),
                            RealizadoRecebimentoCheque =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.Cheque
                                        && x.DataVencimento >= periodoInicial
                                        && x.DataVencimento <= periodoFinal
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum(),
                            RealizadoRecebimentoRotativo =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.CreditoRotativo
                                        && x.DataVencimento >= periodoInicial
                                        && x.DataVencimento <= periodoFinal
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum(),
                            RealizadoRecebimentoConvenio =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.Conveniado
                                        && x.Id_Loja == lojaId
                                        && x.DataVencimento >= periodoInicial
                                        && x.DataVencimento <= periodoFinal
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum(),
                            RealizadoRecebimentoOutro =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.Devolucao
                                        && x.DataVencimento >= periodoInicial
                                        && x.DataVencimento <= periodoFinal
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum()
                                +
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.Verba
                                        && x.DataVencimento >= periodoInicial
                                        && x.DataVencimento <= periodoFinal
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum()
                                +
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.OutrasReceitas
                                        && x.DataVencimento >= periodoInicial
                                        && x.DataVencimento <= periodoFinal
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum()
                                +
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.VendaPrazo
                                        && x.DataVencimento >= periodoInicial
                                        && x.DataVencimento <= periodoFinal
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum()
                                +
                                movimentosFinanceiros
                                   .Where(x => x.Tipo == ETipoFinanceiro.Contrato
                                       && x.Id_Loja == lojaId
                                       && x.DataVencimento >= periodoInicial
                                       && x.DataVencimento <= periodoFinal
                                       && x.DataVencimento.Day == dia.Day)
                                   .Select(x => x.ValorLiquido)
                                   .DefaultIfEmpty(0)
                                   .Sum(),
                            TotalRealizadoRecebimento = 0,
                            RealizadoPagamentoDespesa =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.Despesa
                                        && x.DataVencimento >= periodoInicial
                                        && x.DataVencimento <= periodoFinal
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum(),
                            RealizadoPagamentoFornecedor =
                                movimentosFinanceiros
                                    .Where(x => x.Tipo == ETipoFinanceiro.Fornecedor
                                        && x.DataVencimento >= periodoInicial
                                        && x.DataVencimento <= periodoFinal
                                        && x.DataVencimento.Day == dia.Day)
                                    .Select(x => x.ValorLiquido)
                                    .DefaultIfEmpty(0)
                                    .Sum(),
                            TotalPrevisaoRecebimento = 0,
                            SaldoRealizadoDia = 0,
                            SaldoRealizadoAcumulado = 0,
                            SaldoDia = 0,
                            SaldoAcumulado = 0
                        });

                        // Totals are filled after the row is added. They are indexed by the
                        // running counter, which equals the new row's position in the list.
                        monitoramentosFinanceiros[itemMonitoramentoFinanceiro].TotalMediaRecebimento =
                            monitoramentosFinanceiros[itemMonitoramentoFinanceiro].MediaRecebimentoDinheiro
                            + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].MediaRecebimentoCredito
                            + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].MediaRecebimentoDebito
                            + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].MediaRecebimentoCheque
                            + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].MediaRecebimentoRotativo
                            + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].MediaRecebimentoConvenio
                            + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].MediaRecebimentoOutro;

                        monitoramentosFinanceiros[itemMonitoramentoFinanceiro].TotalRealizadoRecebimento =
                            monitoramentosFinanceiros[itemMonitoramentoFinanceiro].RealizadoRecebimentoDinheiro
                            + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].RealizadoRecebimentoCredito
                            + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].RealizadoRecebimentoDebito
                            + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].RealizadoRecebimentoCheque
                            + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].RealizadoRecebimentoRotativo
                            + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].RealizadoRecebimentoConvenio
                            + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].RealizadoRecebimentoOutro;

                        // The day's forecast receipts are the averaged receipts.
                        monitoramentosFinanceiros[itemMonitoramentoFinanceiro].TotalPrevisaoRecebimento = monitoramentosFinanceiros[itemMonitoramentoFinanceiro].TotalMediaRecebimento;

                        // Realized balance is realized receipts minus realized expense and
                        // supplier payments, e.g. 5000 - (1000 + 2500) = 1500.
                        monitoramentosFinanceiros[itemMonitoramentoFinanceiro].SaldoRealizadoDia =
                            monitoramentosFinanceiros[itemMonitoramentoFinanceiro].TotalRealizadoRecebimento
                            - (monitoramentosFinanceiros[itemMonitoramentoFinanceiro].RealizadoPagamentoDespesa
                            + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].RealizadoPagamentoFornecedor);

                        // The forecast balance pairs averaged receipts with realized payments, not
                        // averaged ones. Example: 4000 averaged receipts against the same 3500
                        // paid gives 500.
                        monitoramentosFinanceiros[itemMonitoramentoFinanceiro].SaldoDia =
                            monitoramentosFinanceiros[itemMonitoramentoFinanceiro].TotalPrevisaoRecebimento
                            - (monitoramentosFinanceiros[itemMonitoramentoFinanceiro].RealizadoPagamentoDespesa
                            + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].RealizadoPagamentoFornecedor);

                        // Running balances restart on day 1 of each month and otherwise add to the
                        // previous row. That row is the previous day, because rows are appended in
                        // day order.
                        if (dia.Day == 1)
                        {
                            monitoramentosFinanceiros[itemMonitoramentoFinanceiro].SaldoRealizadoAcumulado =
                                monitoramentosFinanceiros[itemMonitoramentoFinanceiro].SaldoRealizadoDia;

                            monitoramentosFinanceiros[itemMonitoramentoFinanceiro].SaldoAcumulado =
                                monitoramentosFinanceiros[itemMonitoramentoFinanceiro].SaldoDia;
                        }
                        else
                        {
                            monitoramentosFinanceiros[itemMonitoramentoFinanceiro].SaldoRealizadoAcumulado =
                                monitoramentosFinanceiros[itemMonitoramentoFinanceiro - 1].SaldoRealizadoAcumulado
                                + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].SaldoRealizadoDia;

                            monitoramentosFinanceiros[itemMonitoramentoFinanceiro].SaldoAcumulado =
                                monitoramentosFinanceiros[itemMonitoramentoFinanceiro - 1].SaldoAcumulado
                                + monitoramentosFinanceiros[itemMonitoramentoFinanceiro].SaldoDia;
                        }

                        itemMonitoramentoFinanceiro++;
                    }

                    // Switches to the month of periodoFinanceiroFinal for the second pass.
                    // Calcular takes that month from the month after the target.
                    diasDoMes = DateTime.DaysInMonth(periodoFinanceiroFinal.Year, periodoFinanceiroFinal.Month);
                    periodoInicial = new DateTime(periodoFinanceiroFinal.Year, periodoFinanceiroFinal.Month, 1);
                    periodoFinal = new DateTime(periodoFinanceiroFinal.Year, periodoFinanceiroFinal.Month, diasDoMes);
                    // dataMediaInicial stays fixed while the averaging upper bound moves to the
                    // new month's start. The window therefore gains a month, and the divisor grows
                    // with it, e.g. 3 becomes 4.
                    mediaFinanceiro++;
                }
            }
            else
            {
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 54, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, "Monitoramento Financeiro não localizado.");
            }

            return monitoramentosFinanceiros;
        }
        catch (Exception ex)
        {
            throw new Exception("CalcularMonitoramentoFinanceiro: " + ex.Message);
        }
    }

    /// <summary>
    /// Wraps BuscarDadosMetricas and stamps the result with company, store, budget and period, so
    /// it can be posted as the store's Metrica for that budget.
    /// </summary>
    private async Task<Metrica?> CalcularMetricas(
        HubConnection hubConnection,
        string forConnectionId,
        int lojaId,
        int orcamentoId,
        DateTime periodo,
        DateTime dataMediaInicial,
        DateTime dataMediaFinal,
        int mediaComercial)
    {
        try
        {
            var metrica = await BuscarDadosMetricas(hubConnection, forConnectionId, lojaId, dataMediaInicial, dataMediaFinal, mediaComercial);

            if (metrica != null)
            {
                metrica.EmpresaId = Parameters.EmpresaId;
                metrica.LojaId = lojaId;
                metrica.OrcamentoId = orcamentoId;
                metrica.Periodo = periodo;
                metrica.PrazoMedioPagamento = metrica.PrazoMedioPagamento;
                metrica.PrazoMedioRecebimento = metrica.PrazoMedioRecebimento;
                metrica.MediaValorPerda = metrica.MediaValorPerda;
                metrica.MediaPercentualPerda = metrica.MediaPercentualPerda;
                metrica.MediaValorQuebra = metrica.MediaValorQuebra;
                metrica.MediaPercentualQuebra = metrica.MediaPercentualQuebra;
                metrica.MediaValorConsumo = metrica.MediaValorConsumo;
                metrica.MediaPercentualConsumo = metrica.MediaPercentualConsumo;
            }

            return metrica;
        }
        catch (Exception ex)
        {
            throw new Exception("CalcularMetricas: " + ex.Message);
        }
    }

    /// <summary>
    /// Creates one MetricaDiaria per day of the month of periodo, with coupon count and average
    /// ticket at 0. It does no I/O, so it returns an already completed task.
    /// </summary>
    private Task<List<MetricaDiaria>> CalcularMetricasDiaria(
        int lojaId,
        int orcamentoId,
        DateTime periodo,
        int diasDoMes)
    {
        try
        {
            var metricasDiaria = new List<MetricaDiaria>();

            for (int day = 0; day < diasDoMes; day++)
            {
                metricasDiaria.Add(new MetricaDiaria
                {
                    EmpresaId = Parameters.EmpresaId,
                    LojaId = lojaId,
                    OrcamentoId = orcamentoId,
                    Dia = new DateTime(periodo.Year, periodo.Month, day + 1),
                    QuantidadeCupom = 0,
                    TicketMedio = 0
                });
            }

            return Task.FromResult(metricasDiaria);
        }
        catch (Exception ex)
        {
            throw new Exception("CalcularMetricasDiaria: " + ex.Message);
        }
    }

    /// <summary>
    /// Entry point for the budget calculation. It derives all date windows from periodo and loads
    /// the requested mercadologicos. Then, for each store, it fetches the budget and, depending on
    /// its status, computes and posts commercial monitoring, financial monitoring, metrics and
    /// daily metrics, in that order. Any exception stops the remaining stores, is reported on the
    /// hub and is logged with routine 300. The finally block always sends the closing message and
    /// synchronizes monitoring for all requested stores.
    /// </summary>
    public async Task Calcular(HubConnection hubConnection,
        string forConnectionId,
        List<int> lojasId,
        List<int> mercadologicosId,
        DateTime periodo,
        bool calcularPerda,
        bool calcularQuebra,
        bool calcularConsumo,
        bool participacaoVendaAnual,
        int mediaComercial,
        int mediaFinanceiro)
    {
        try
        {
            // Each averaging window starts at the RangeDate Item1 of the month mediaComercial or
            // mediaFinanceiro months back. Both windows end at the Item2 of the month before
            // periodo. Example: periodo in April with mediaComercial 3 starts from January and
            // ends with March.
            var dataMediaComercialInicial = Dates.RangeDate(periodo.AddMonths(-mediaComercial)).Item1;
            var dataMediaFinanceiroInicial = Dates.RangeDate(periodo.AddMonths(-mediaFinanceiro)).Item1;
            var dataMediaFinal = Dates.RangeDate(periodo.AddMonths(-1)).Item2;

            // Reference range for the "A" base, from Dates.RangeOldYearsDayOfWeek.
            // CalcularMonitoramento replaces its own copy when it falls back to "M" or "D".
            var dataInicial = Dates.RangeOldYearsDayOfWeek(periodo).Item1;
            var dataFinal = Dates.RangeOldYearsDayOfWeek(periodo).Item2;

            int diasDoMes = DateTime.DaysInMonth(periodo.Year, periodo.Month);

            var periodoFinal = new DateTime(periodo.Year, periodo.Month, diasDoMes);
            // Upper bound for financial movements, taken from RangeDate of the month after
            // periodo. Realized data for a possible second month is therefore fetched in the same
            // call.
            var periodoFinanceiroFinal = Dates.RangeDate(periodo.AddMonths(1)).Item2;

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 5, EActionTypeProgressBar.P, EOriginTypeProgressBar.Start, EStatusTypeProgressBar.Ok, $"Cálculo do orçamento iniciado às {DateTime.Now:HH:mm:ss}.");

            // With no mercadologicos found, no store is processed and only a warning is sent.
            var mercadologicos = await _mercadologicoRepository.Buscar(mercadologicosId, Parameters.MercadologicoNivel);

            if (mercadologicos.Count > 0)
            {
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Mercadológico: {mercadologicos.Count:D4} registro(s).");

                foreach (var lojaId in lojasId)
                {
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 15, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Ok, $"Loja {lojaId:d2} - Período {periodo:MM/yyyy}.");

                    // A failed budget lookup skips the store with a warning, and the loop
                    // continues.
                    var getOrcamento = await _orcamentoApiService.GetAsync(lojaId, periodo);

                    if (getOrcamento.IsSuccess)
                    {
                        var orcamento = getOrcamento.Value;

                        // Status "F" skips the store entirely. Status "E" skips only the
                        // commercial recalculation and still recomputes financial monitoring and
                        // metrics. Any other status runs every step.
                        if (orcamento.Status is not "F")
                        {
                            if (orcamento.Status is not "E")
                            {
                                var monitoramentos = await CalcularMonitoramento(hubConnection,
                                    forConnectionId,
                                    mercadologicos,
                                    orcamento,
                                    lojaId,
                                    calcularPerda,
                                    calcularQuebra,
                                    calcularConsumo,
                                    participacaoVendaAnual,
                                    dataMediaComercialInicial,
                                    dataMediaFinal,
                                    dataInicial,
                                    dataFinal,
                                    periodo,
                                    diasDoMes);

                                // An empty monitoring list posts nothing and sends no message.
                                if (monitoramentos.Count > 0)
                                {
                                    var monitoramento = await _monitoramentoApiService.PostAsync(orcamento.Id, monitoramentos);
                                    if (monitoramento.IsSuccess)
                                    {
                                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, EActionTypeProgressBar.P, EOriginTypeProgressBar.Api, EStatusTypeProgressBar.Ok, "Monitoramento Comercial finalizado com sucesso.");
                                    }
                                    else
                                    {
                                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, EActionTypeProgressBar.P, EOriginTypeProgressBar.Api, EStatusTypeProgressBar.Aviso, "Monitoramento Comercial finalizado.");
                                    }
                                }
                            }
                            else
                            {
                                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 41, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, $"Orçamento editado.");
                            }

                            // Financial monitoring uses the financial averaging start and
                            // mediaFinanceiro, independent of the commercial base chosen above.
                            var monitoramentosFinanceiros = await CalcularMonitoramentoFinanceiro(hubConnection,
                                forConnectionId,
                                lojaId,
                                orcamento.Id,
                                dataMediaFinanceiroInicial,
                                periodo,
                                periodoFinal,
                                periodoFinanceiroFinal,
                                diasDoMes,
                                mediaFinanceiro);

                            if (monitoramentosFinanceiros.Count > 0)
                            {
                                var monitoramentoFinanceiro = await _monitoramentoFinanceiroApiService.PostAsync(orcamento.Id, monitoramentosFinanceiros);
                                if (monitoramentoFinanceiro.IsSuccess)
                                {
                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 60, EActionTypeProgressBar.P, EOriginTypeProgressBar.Api, EStatusTypeProgressBar.Ok, "Monitoramento Financeiro finalizado com sucesso.");
                                }
                                else
                                {
                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 60, EActionTypeProgressBar.P, EOriginTypeProgressBar.Api, EStatusTypeProgressBar.Aviso, "Monitoramento Financeiro finalizado.");
                                }
                            }

                            // Runs after CalcularMonitoramento, so the shared lists hold this
                            // store's purchase, loss, break and consumption rows. The terms use
                            // the financial averaging start, while the loss figures are divided by
                            // mediaComercial.
                            var metricas = await CalcularMetricas(hubConnection,
                                forConnectionId,
                                lojaId,
                                orcamento.Id,
                                periodo,
                                dataMediaFinanceiroInicial,
                                dataMediaFinal,
                                mediaComercial);

                            if (metricas != null)
                            {
                                var metrica = await _metricaApiService.PostAsync(metricas);
                                if (metrica.IsSuccess)
                                {
                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 80, EActionTypeProgressBar.P, EOriginTypeProgressBar.Api, EStatusTypeProgressBar.Ok, "Métrica finalizado com sucesso.");
                                }
                                else
                                {
                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 80, EActionTypeProgressBar.P, EOriginTypeProgressBar.Api, EStatusTypeProgressBar.Aviso, "Métrica finalizado.");
                                }
                            }

                            // Always yields one zeroed row per day, so this post runs for every
                            // store that reaches this point.
                            var metricasDiarias = await CalcularMetricasDiaria(lojaId, orcamento.Id, periodo, diasDoMes);

                            if (metricasDiarias.Count > 0)
                            {
                                var metricaDiaria = await _metricaApiService.PostAsync(orcamento.Id, metricasDiarias);
                                if (metricaDiaria.IsSuccess)
                                {
                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 80, EActionTypeProgressBar.P, EOriginTypeProgressBar.Api, EStatusTypeProgressBar.Ok, "Métrica Diária finalizado com sucesso.");
                                }
                                else
                                {
                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 80, EActionTypeProgressBar.P, EOriginTypeProgressBar.Api, EStatusTypeProgressBar.Aviso, "Métrica Diária finalizado.");
                                }
                            }
                        }
                        else
                        {
                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 90, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, $"Orçamento fechado.");
                        }
                    }
                    else
                    {
                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 90, EActionTypeProgressBar.P, EOriginTypeProgressBar.Api, EStatusTypeProgressBar.Aviso, "Orçamento não localizado.");
                    }

                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Ok, $"Loja {lojaId:d2} finalizado com sucesso.");

                    // Cleared after each store, including stores skipped for their status or a
                    // missing budget, so the next store's metrics start from empty lists.
                    orcamentoCompra.Clear();
                    orcamentoConsumo.Clear();
                    orcamentoPerda.Clear();
                    orcamentoQuebra.Clear();
                }
            }
            else
            {
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, $"Mercadológico(s) não localizado(s).");
            }
        }
        catch (Exception ex)
        {
            // After logging, the return still runs the finally block below. Stores after the
            // failing one are not processed.
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Erro, ex.Message);
            await _logRepository.Incluir(new Master.Entities.Log { Id_Rotina = 300, DataHora = DateTime.Now, Descricao = ex.Message });
            return;
        }
        finally
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 100, EActionTypeProgressBar.P, EOriginTypeProgressBar.Stop, EStatusTypeProgressBar.Ok, $"Cálculo do orçamento finalizado às {DateTime.Now:HH:mm:ss}.");
            // Synchronization runs for all requested stores, even after an error or when nothing
            // was posted.
            await _monitoramentoAppService.Sincronizar(hubConnection, forConnectionId, lojasId, periodo.Date, true, true);
        }
    }

    /// <summary>
    /// Copies calculated monitoring into local synthetic sales preview tables for each requested
    /// store. Only budgets with status "C" or "E" are exported, and only when the configured
    /// mercadologico level is 1. One header row per mercadologico is inserted, then one day row per
    /// monitoring entry, linked to its header. With excluirDadoExistente set, the store's existing
    /// header and day rows for the month are deleted first. Errors are reported, logged with
    /// routine 303 and end the run.
    /// </summary>
    public async Task Exportar(HubConnection hubConnection, string forConnectionId,
        List<int> lojasId,
        DateTime periodo,
        bool excluirDadoExistente)
    {
        try
        {
            // Both preview repositories are created here with their parameterless constructors
            // rather than injected.
            var vendasSinteticaPrevisoesRepository = new VendasSinteticaPrevisoesRepository();
            var vendasSinteticaPrevisoesDiasRepository = new VendasSinteticaPrevisoesDiasRepository();

            // Previews are keyed by the first day of the month, whatever day periodo carries.
            var periodoInicial = new DateTime(periodo.Year, periodo.Month, 1);

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, EActionTypeProgressBar.P, EOriginTypeProgressBar.Start, EStatusTypeProgressBar.Ok, $"Exportar Balancete Sintético iniciado às {DateTime.Now:HH:mm:ss}.");

            // Level 1 list, used to translate between mercadologico ids in the monitoring data and
            // Mercadologico1 codes in the preview tables.
            var mercadologicos = await _mercadologicoRepository.Buscar(1);

            if (mercadologicos.Count > 0)
            {
                // Export requires the configured level to be 1, matching the level 1 list loaded
                // above; otherwise only a warning is sent.
                if (Parameters.MercadologicoNivel == 1)
                {
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 20, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, $"Mercadológico: {mercadologicos.Count:D4} registro(s).");

                    // All budgets of the month are fetched once and filtered per store in the
                    // loop.
                    var getOrcamentos = await _orcamentoApiService.GetAsync(periodoInicial);

                    if (getOrcamentos.IsSuccess)
                    {
                        var orcamentos = getOrcamentos.Value;

                        foreach (var lojaId in lojasId)
                        {
                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Ok, $"Loja {lojaId:d2} - Período {periodo:MM/yyyy}.");

                            // A store with no budget for the month produces no budget message,
                            // only the store completion message.
                            foreach (var orcamento in orcamentos.Where(x => x.LojaId == lojaId))
                            {
                                if (orcamento.Status is "C" or "E")
                                {
                                    List<VendaSinteticaPrevisao> vendasSinteticaPrevisao = [];
                                    List<VendaSinteticaPrevisaoDia> vendasSinteticaPrevisaoDias = [];
                                    List<VendaSinteticaPrevisaoDia> localvendasSinteticaPrevisaoDias = [];

                                    // Existing day rows are collected for every header first. They
                                    // are then deleted before the headers they reference through
                                    // Id_VendaSinteticaPrevisao.
                                    if (excluirDadoExistente)
                                    {
                                        var vendasSinteticaPrevisoes = await vendasSinteticaPrevisoesRepository.BuscarPor(lojaId, periodoInicial);

                                        foreach (var item in vendasSinteticaPrevisoes)
                                        {
                                            localvendasSinteticaPrevisaoDias.AddRange(await vendasSinteticaPrevisoesDiasRepository.BuscarPor(item.Id));
                                        }

                                        // When the store has no headers for the month, nothing is
                                        // deleted and no message is sent.
                                        if (vendasSinteticaPrevisoes.Count > 0)
                                        {
                                            foreach (var item in localvendasSinteticaPrevisaoDias)
                                            {
                                                await vendasSinteticaPrevisoesDiasRepository.Excluir(new VendaSinteticaPrevisaoDia { Id = item.Id, Id_VendaSinteticaPrevisao = item.Id_VendaSinteticaPrevisao, Data = item.Data, Valor = item.Valor });
                                            }

                                            foreach (var item in vendasSinteticaPrevisoes)
                                            {
                                                await vendasSinteticaPrevisoesRepository.Excluir(new VendaSinteticaPrevisao { Id = item.Id, Id_Loja = item.Id_Loja, Mercadologico1 = item.Mercadologico1, Data = item.Data, Operacional = item.Operacional });
                                            }

                                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, EActionTypeProgressBar.P, EOriginTypeProgressBar.Sql, EStatusTypeProgressBar.Ok, "Dados excluido com sucesso.");
                                        }
                                    }

                                    var monitoramentoLojaApi = await _monitoramentoApiService.GetBalanceteSinteticoAsync(orcamento.LojaId, orcamento.Periodo);

                                    if (monitoramentoLojaApi.IsSuccess)
                                    {
                                        var monitoramentos = monitoramentoLojaApi.Value;

                                        // One header per distinct MercadologicoId. The comparer
                                        // treats entries as equal by that id and hashes only that
                                        // id.
                                        foreach (var itemMonitoramentoMercadologico in monitoramentos.Distinct(new ComparadorGenerico<BalanceteSinteticoDTO>(
                                            (monitor1, monitor2) => monitor1.MercadologicoId == monitor2.MercadologicoId,
                                            monitor => monitor.MercadologicoId.GetHashCode())))
                                        {
                                            // The code is looked up in the level 1 list; an id
                                            // missing from it leaves the default value.
                                            var mercadologico1 = mercadologicos
                                                .Where(x => x.Id == itemMonitoramentoMercadologico.MercadologicoId)
                                                .Select(x => x.Mercadologico1).FirstOrDefault();

                                            vendasSinteticaPrevisao.Add(new VendaSinteticaPrevisao() { Id_Loja = lojaId, Mercadologico1 = mercadologico1, Data = periodoInicial, Operacional = 0 });
                                        }

                                        if (vendasSinteticaPrevisao.Count > 0)
                                        {
                                            // Headers are inserted in one call, then read back by
                                            // store and month to obtain their ids for the day
                                            // rows.
                                            await vendasSinteticaPrevisoesRepository.IncluirTodos(vendasSinteticaPrevisao);

                                            var vendasSinteticaPrevisoes = await vendasSinteticaPrevisoesRepository.BuscarPor(lojaId, periodoInicial);

                                            foreach (var itemVendasSinteticaPrevisoes in vendasSinteticaPrevisoes)
                                            {
                                                // Each header's Mercadologico1 is mapped back to an
                                                // id, and every monitoring row with that id becomes
                                                // a day row carrying its Data, Valor and Margem.
                                                var mercadologicoid = mercadologicos
                                                    .Where(x => x.Mercadologico1 == itemVendasSinteticaPrevisoes.Mercadologico1)
                                                    .Select(x => x.Id).FirstOrDefault();

                                                foreach (var itemMonitor in monitoramentos.Where(x => x.MercadologicoId == mercadologicoid))
                                                {
                                                    vendasSinteticaPrevisaoDias.Add(new VendaSinteticaPrevisaoDia
                                                    {
                                                        Id_VendaSinteticaPrevisao = itemVendasSinteticaPrevisoes.Id,
                                                        Data = itemMonitor.Data,
                                                        Valor = itemMonitor.Valor,
                                                        Margem = itemMonitor.Margem
                                                    });
                                                }
                                            }

                                            // Day rows for all headers are inserted in one call.
                                            await vendasSinteticaPrevisoesDiasRepository.IncluirTodos(vendasSinteticaPrevisaoDias);
                                        }

                                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 80, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Ok, $"Processo finalizado com sucesso.");
                                    }
                                    else
                                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 80, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, $"Orçamento não localizado.");
                                }
                                else
                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 80, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, $"Orçamento não calculado.");
                            }

                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 90, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Ok, $"Loja {lojaId:d2} finalizado com sucesso.");
                        }
                    }
                    else
                    {
                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, "Não existe orçamento calculado para exportação.");
                    }
                }
                else
                {
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, EActionTypeProgressBar.P, EOriginTypeProgressBar.Info, EStatusTypeProgressBar.Aviso, $"O VR Master só aceita Nível 01 do Mercadológico");
                }
            }
            else
            {
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Aviso, $"Mercadológico(s) não localizado(s).");
            }
        }
        catch (Exception ex)
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 95, EActionTypeProgressBar.P, EOriginTypeProgressBar.Task, EStatusTypeProgressBar.Erro, ex.Message);
            // Logged with routine 303; the return still runs the finally block.
            await _logRepository.Incluir(new Master.Entities.Log { Id_Rotina = 303, DataHora = DateTime.Now, Descricao = ex.Message });
            return;
        }
        finally
        {
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 100, EActionTypeProgressBar.P, EOriginTypeProgressBar.Stop, EStatusTypeProgressBar.Ok, $"Exportar Balancete Sintético finalizado às {DateTime.Now:HH:mm:ss}.");
        }
    }

    /// <summary>
    /// Returns three figures for one store and month. Desembolso is the sum of "D" payables in the
    /// month. MargemMedia is the average margin over the previous-month range extended one month
    /// back. FaturamentoBase is prior-year sales for the period, falling back to the previous-month
    /// range when that is zero.
    /// </summary>
    public async Task<OrcamentoPreCalculoDTO> PreCalculo(
        HubConnection hubConnection,
        string forConnectionId,
        int lojasId,
        DateTime periodo)
    {
        try
        {
            var preCalculoDto = new OrcamentoPreCalculoDTO();

            // In each tuple, Item1 is the start of the range and Item2 its end: the month itself,
            // the previous-month range and the prior-year range.
            var dataMes = Dates.RangeDate(periodo);
            var dataMesAnterior = Dates.RangeOldMonthsPeriod(periodo);
            var dataAnoAnterior = Dates.RangeOldYearsPeriod(periodo);

            var pagarFornecedorRepo = await _pagarFornecedorRepository.BuscarPor(lojasId, "D", dataMes.Item1, dataMes.Item2);
            // The margin window starts one month before the previous-month range and ends with it.
            // If that range is April, the window covers March and April.
            var margemMediaRepo = await _vendaRepository.BuscarVendaCustoPor(lojasId, dataMesAnterior.Item1.AddMonths(-1), dataMesAnterior.Item2);
            var faturamentoBaseRepo = await _vendaRepository.BuscarVendaCustoPor(lojasId, dataAnoAnterior.Item1, dataAnoAnterior.Item2);

            // Zero prior-year sales switch the base to the previous-month range, and only then is
            // FaturamentoBaseLabel set; otherwise it keeps the DTO's default.
            if (faturamentoBaseRepo.VendaLiquida == 0)
            {
                faturamentoBaseRepo = await _vendaRepository.BuscarVendaCustoPor(lojasId, dataMesAnterior.Item1, dataMesAnterior.Item2);
                preCalculoDto.FaturamentoBaseLabel = "Faturamento Base: (mês anterior)";
            }

            preCalculoDto.Desembolso = pagarFornecedorRepo.Sum(x => x.ValorLiquido);
            // Margin is 100 minus the cost ratio in percent. Example: VendaLiquida 200000 and
            // CustoComImposto 150000 give (1 - 0.75) × 100 = 25.00; with no sales the margin is 0.
            preCalculoDto.MargemMedia = margemMediaRepo.VendaLiquida == 0 ? 0 : Math.Round((1 - (margemMediaRepo.CustoComImposto / margemMediaRepo.VendaLiquida)) * 100, 2);
            preCalculoDto.FaturamentoBase = faturamentoBaseRepo.VendaLiquida;

            return preCalculoDto;
        }
        catch (Exception ex)
        {
            // Unlike the private steps, this rethrow carries only the message, with no method
            // name.
            throw new Exception(ex.Message);
        }
    }
}

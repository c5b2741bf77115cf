/*
 * A Blazor page that builds an analytics filter from the chosen LojasId and date ranges, fetches
 * indicator targets from the API, and then asks the hub service for a report whose result arrives
 * later through an event. SelectedFilter is the shared state: the picker handlers fill it, session
 * storage keeps it between visits, and BtFiltrarClick sends it to the hub. OnAnalitycsHub receives
 * the reply and fills DTO and Data. It adds per-row ratios taken from DataIndicadorLoja and row
 * labels taken from DataLoja. Event subscriptions are made in OnInitializedAsync and removed in
 * Dispose.
 */
using System.Collections.ObjectModel;
using System.Text.Json;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Dtos.Analytics;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Extensions;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.CircularGauge;
using Syncfusion.Blazor.DropDowns;

namespace Pelrifen.UI.Web.Pages.Analytics.Dashboard;

[Authorize(Roles = "Admin,AnalyticsLoja")]
[Route("/Analytics/Dashboard/Loja")]
public partial class PorLoja : ComponentBase, IDisposable
{
    /// <summary>
    /// The _hubClientState and _hubClientAppService events are subscribed in OnInitializedAsync and
    /// removed in Dispose. Without the removal, those services would keep calling into this
    /// component after it leaves the page.
    /// </summary>
    [Inject]
    private HubClientState _hubClientState { get; set; } = null!;
    [Inject]
    private IIndicadorApiService _indicadorApiService { get; set; } = null!;
    [Inject]
    private IEmpresaApiService _empresaApiService { get; set; } = null!;
    [Inject]
    private IHubClientAppService _hubClientAppService { get; set; } = null!;
    [Inject]
    private NotificationAppService _notificationAppService { get; set; } = null!;
    [Inject]
    private NavigationManager _navigation { get; set; } = null!;
    [Inject]
    private IJSRuntime _js { get; set; } = null!;

    private bool CompraVendaChart { get; set; } = true;
    private bool MargemChart { get; set; } = true;
    private bool CMVChart { get; set; } = true;
    private bool TopVendachar { get; set; } = true;
    private bool TopContribuicaochar { get; set; } = true;
    private bool TopCompraviewChart { get; set; } = true;
    private bool TopFornecedorChart { get; set; } = true;
    /// <summary>
    /// Set to false by OnTipoPeriodoChange when value 3 is chosen, and back to true for any other
    /// value.
    /// </summary>
    private bool VisualizarTipoCalendario { get; set; } = true;
    private string NumeroLoja { get; set; } = null!;
    /// <summary>
    /// These four margin thresholds keep their defaults unless BtFiltrarClick receives indicator Id
    /// 9 with a positive Valor, which replaces all four at once.
    /// </summary>
    private double IndicadorMargemPerigo { get; set; } = 5;
    private double IndicadorMargemAlerta { get; set; } = 15;
    private double IndicadorMargemIdeal { get; set; } = 25;
    private double IndicadorMargem { get; set; } = 30;
    /// <summary>
    /// Replaced only by a positive Valor for indicator Id 10; a zero or negative Valor keeps the
    /// previous value.
    /// </summary>
    private double IndicadorCMV { get; set; } = 70;
    /// <summary>
    /// Filled from indicator Ids 4, 5, 8, 11 and 12 with no positive check. When the indicator call
    /// fails, they keep the values from the previous run.
    /// </summary>
    private double IndicadorTicketMedio { get; set; }
    private double IndicadorQuantidadeCupom { get; set; }
    private double IndicadorCompraVenda { get; set; }
    private double IndicadorFaturamentoMetroQuadrado { get; set; }
    private double IndicadorFaturamentoColaborador { get; set; }
    /// <summary>
    /// Holds the Index of the most recent progress message from the hub.
    /// </summary>
    private double ProgressValue { get; set; }

    /// <summary>
    /// Collects every progress message of one report run; BtFiltrarClick clears it before each new
    /// request.
    /// </summary>
    private ObservableCollection<HubProgressDTO> hubProgressDto { get; set; } = new ObservableCollection<HubProgressDTO>();
    /// <summary>
    /// Assigned only when the store call in OnInitializedAsync succeeds. ExibirNumeroLojaFiltro and
    /// OnAnalitycsHub both enumerate it.
    /// </summary>
    private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; } = null!;
    private IEnumerable<MercadologicoHierarquiaDTO> DataMercadologico { get; set; } = null!;
    private IEnumerable<IndicadorDTO> DataIndicador { get; set; } = null!;
    /// <summary>
    /// Stays null until the first successful GetIndicadoresLojaAsync. OnAnalitycsHub checks for
    /// null and then skips the area and colaborador ratios.
    /// </summary>
    private IEnumerable<IndicadorLojaDTO> DataIndicadorLoja { get; set; } = null!;
    private IEnumerable<TipoPeriodoAuxiliaryData> DataTipoPeriodo { get; set; } = null!;
    private IEnumerable<TipoCalendarioAuxiliaryData> DataTipoCalendario { get; set; } = null!;
    private IEnumerable<TopListaAuxiliaryData> DataTopLista { get; set; } = null!;

    /// <summary>
    /// DTO holds the whole deserialized hub result, and Data holds its first AnaliseLoja row.
    /// </summary>
    private DashboardLojaDTO DTO { get; set; } = new DashboardLojaDTO();
    private AnaliseLojaDTO Data { get; set; } = new AnaliseLojaDTO();

    private AnalyticsHubFilter SelectedFilter = new AnalyticsHubFilter();
    /// <summary>
    /// StartTime is stamped just before the hub request. OnAnalitycsHub subtracts it to get the
    /// full round-trip time.
    /// </summary>
    private AnalyticsInOutTimeDTO inOutTimeDto = new AnalyticsInOutTimeDTO();
    private IndicadorFilter SelectedIndicadorFilter { get; set; } = new IndicadorFilter();

    /// <summary>
    /// These references are assigned by the markup; BtFiltrarClick and OnAnalitycsHub call them
    /// only after rendering.
    /// </summary>
    private DialogBox DgTempo = null!;
    private CustomValidation customValidation = null!;
    private SfCircularGauge CircularGauge = null!;
    private bool progressBar;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _hubClientState.OnChange += StateHasChanged;

            _hubClientAppService.ReturnAnalitycsHub += OnAnalitycsHub;
            _hubClientAppService.ReturnProgress += OnProgress;

            // The spinner stays on during loading and is reset in finally, even when a call
            // throws.
            progressBar = true;

            DataTipoPeriodo = TipoPeriodoAuxiliaryData.Tipo();
            DataTipoCalendario = TipoCalendarioAuxiliaryData.Tipo();
            DataTopLista = TopListaAuxiliaryData.Top();

            // The arguments are passed as they stand. Rows of either status come back, but only
            // Status "A" rows go into the default selection.
            var dataLoja = await _empresaApiService.GetAsync("A,I", true);

            if (dataLoja.IsSuccess)
            {
                DataLoja = dataLoja.Value;

                // By default every LojaId whose Status is "A" is selected. A saved filter read
                // below replaces this selection.
                SelectedFilter.LojasId = DataLoja
                    .Where(x => x.Status == "A")
                    .Select(x => x.LojaId)
                    .ToList();
            }
            else
            {
                _notificationAppService.ShowToast($"Status Code: {dataLoja.StatusCode}", dataLoja.Message, dataLoja.StatusCode.CodeInToastLevel());
            }

            // A saved filter replaces SelectedFilter entirely, including its dates and LojasId, so
            // a reload keeps the last search.
            if (await _js.GetFromSessionStorage("filtroAnalytics") is not null)
            {

                var filterJson = await _js.GetFromSessionStorage("filtroAnalytics");
                SelectedFilter = JsonSerializer.Deserialize<AnalyticsHubFilter>(filterJson!)!;

                ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
            }
            else
            {
                // With nothing saved, the defaults are persisted so later visits find a filter in
                // storage.
                ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
                await _js.SetInSessionStorage("filtroAnalytics", JsonSerializer.Serialize(SelectedFilter));
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }

    /// <summary>
    /// Joins the NumeroLoja of matching rows in DataLoja order, not in lojasId order. For example,
    /// lojasId [3, 1] with rows 1 → "01" and 3 → "03" gives "01 | 03". Ids missing from DataLoja
    /// are ignored, and an empty list gives an empty string.
    /// </summary>
    private void ExibirNumeroLojaFiltro(List<int> lojasId)
        => NumeroLoja = string.Join(" | ", DataLoja.Where(x => lojasId.Contains(x.LojaId)).Select(x => x.NumeroLoja));

    private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
    {
        // Replaces the whole selection rather than adding to it.
        SelectedFilter.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
        ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
    }

    private void OnSelectedRangeDate(RangePickerEventArgs<DateTime> args)
    {
        SelectedFilter.DataInicial = args.StartDate;
        SelectedFilter.DataFinal = args.EndDate;
        // DaySpan is truncated to int. QuantidadeDias feeds both CalcularDatas and the day-count
        // check in OnPrevSelectedRangeDate.
        SelectedFilter.QuantidadeDias = (int)args.DaySpan;
        CalcularDatas();
    }

    /// <summary>
    /// The previous range is stored even when its length differs from the current one; the mismatch
    /// only raises a warning toast.
    /// </summary>
    private void OnPrevSelectedRangeDate(RangePickerEventArgs<DateTime> args)
    {
        SelectedFilter.DataAntInicial = args.StartDate;
        SelectedFilter.DataAntFinal = args.EndDate;

        if ((int)args.DaySpan != SelectedFilter.QuantidadeDias)
        {
            _notificationAppService.ShowToast("Atenção", "Quantidade de dias selecionados está diferente entre os períodos.", EToastLevel.Warning);
        }
    }

    private void OnTipoPeriodoChange(ChangeEventArgs<int, TipoPeriodoAuxiliaryData> args)
    {
        // Value 3 hides the calendar type selector and skips CalcularDatas. The previous range
        // then comes only from OnPrevSelectedRangeDate.
        if (args.Value == 3)
        {
            VisualizarTipoCalendario = false;
            return;
        }

        VisualizarTipoCalendario = true;
        CalcularDatas();
    }

    private void OnTipoCalendarioChange(ChangeEventArgs<int, TipoCalendarioAuxiliaryData> args) => CalcularDatas();

    private void OnProgress(HubProgressDTO _hubProgressDto)
    {
        ProgressValue = _hubProgressDto.Index;
        StateHasChanged();
        hubProgressDto.Add(_hubProgressDto);
    }

    /// <summary>
    /// Derives DataAntInicial and DataAntFinal from the current range, the day count and the period
    /// and calendar types. When TipoPeriodo is 3, or when the helper throws, the previous dates are
    /// left unchanged.
    /// </summary>
    private void CalcularDatas()
    {
        try
        {
            if (SelectedFilter.TipoPeriodo != 3)
            {
                var datas = Dates.RangeAnalyticsPreviousDate(SelectedFilter.TipoPeriodo, SelectedFilter.TipoCalendario,
                    SelectedFilter.QuantidadeDias, SelectedFilter.DataInicial, SelectedFilter.DataFinal);

                SelectedFilter.DataAntInicial = datas.DataInicial;
                SelectedFilter.DataAntFinal = datas.DataFinal;
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> CalcularDatas", EToastLevel.Error);
        }
    }

    /// <summary>
    /// The only rule checked is that at least one LojaId is selected. An exception also returns
    /// false, so a failed check never lets the search run.
    /// </summary>
    private bool ValidarCustom()
    {
        try
        {
            // Clears earlier messages so an error the user has fixed does not stay on screen.
            customValidation?.ClearErrors();
            var errors = new Dictionary<string, List<string>>();

            if (SelectedFilter.LojasId.Count == 0)
            {
                _notificationAppService.ShowToast("Atenção", "Selecione uma loja.", EToastLevel.Warning);
                errors.Add("LojasId", new List<string> { "Selecione uma loja." });
            }

            if (errors.Any())
            {
                customValidation?.DisplayErrors(errors);
                return false;
            }

            return true;
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
        }

        return false;
    }

    private async Task BtFiltrarClick()
    {
        try
        {
            if (ValidarCustom())
            {
                progressBar = true;
                // Clears the progress list so messages from an earlier run are not mixed into this
                // one.
                hubProgressDto.Clear();
                DgTempo.Exibir();

                SelectedIndicadorFilter.LojasId = SelectedFilter.LojasId;
                // The indicator period is always the first day of the start month, so a range
                // starting on the 17th asks for the 1st of that month.
                SelectedIndicadorFilter.Periodo = new DateTime(SelectedFilter.DataInicial.Year, SelectedFilter.DataInicial.Month, 1);

                var dataIndicador = await _indicadorApiService.GetIndicadoresAsync(SelectedIndicadorFilter);

                if (dataIndicador.IsSuccess)
                {
                    foreach (var value in dataIndicador.Value)
                    {
                        // Ids not listed here are ignored.
                        switch (value.Id)
                        {
                            case 11:
                                IndicadorFaturamentoMetroQuadrado = (double)value.Valor;
                                break;
                            case 12:
                                IndicadorFaturamentoColaborador = (double)value.Valor;
                                break;
                            case 4:
                                IndicadorTicketMedio = (double)value.Valor;
                                break;
                            case 5:
                                // The Valor is scaled by the day-of-month of DataFinal. A Valor of
                                // 120 with an end date on the 30th gives 3600.
                                IndicadorQuantidadeCupom = (double)(value.Valor * SelectedFilter.DataFinal.Day);
                                break;
                            case 8:
                                IndicadorCompraVenda = (double)value.Valor;
                                break;
                            case 9:
                                // The thresholds are derived from one target. A Valor of 20 gives
                                // Perigo 10, Alerta 19, Ideal 30 and Margem 20.
                                IndicadorMargemPerigo = (double)value.Valor > 0 ? (double)value.Valor / 2 : IndicadorMargemPerigo;
                                IndicadorMargemAlerta = (double)value.Valor > 0 ? (double)value.Valor - 1 : IndicadorMargemAlerta;
                                IndicadorMargemIdeal = (double)value.Valor > 0 ? (double)value.Valor + 10 : IndicadorMargemIdeal;
                                IndicadorMargem = (double)value.Valor > 0 ? (double)value.Valor : IndicadorMargem;
                                break;
                            case 10:
                                IndicadorCMV = (double)value.Valor > 0 ? (double)value.Valor : IndicadorCMV;
                                break;
                        }
                    }
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {dataIndicador.StatusCode}", dataIndicador.Message, dataIndicador.StatusCode.CodeInToastLevel());
                }

                // Uses the same filter as the call above. On failure, DataIndicadorLoja keeps
                // whatever the previous run loaded.
                var dataIndicadorLoja = await _indicadorApiService.GetIndicadoresLojaAsync(SelectedIndicadorFilter);

                if (dataIndicadorLoja.IsSuccess)
                {
                    DataIndicadorLoja = dataIndicadorLoja.Value;
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {dataIndicadorLoja.StatusCode}", dataIndicadorLoja.Message, dataIndicadorLoja.StatusCode.CodeInToastLevel());
                }

                inOutTimeDto.StartTime = DateTime.UtcNow;
                // OnAnalitycsHub accepts only results whose ReportCode is 0, so this value must
                // match the check there.
                SelectedFilter.ReportCode = 0;
                SelectedFilter.SyncRequired = new Version("4.5.0.0");
                // This call is not awaited and returns no data. The report arrives through
                // ReturnAnalitycsHub, and OnAnalitycsHub then turns off progressBar and hides
                // DgTempo.
                _hubClientAppService.GetAnalitycsHub(SelectedFilter);
                // Saves the filter as sent, including ReportCode and SyncRequired, so the next
                // visit restores it.
                await _js.SetInSessionStorage("filtroAnalytics", JsonSerializer.Serialize(SelectedFilter));
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtFiltrarClick", EToastLevel.Error);
        }
    }

    private void OnAnalitycsHub(AnalyticsDTO values)
    {
        try
        {
            if (values.IsSuccess && values.ReportCode == 0)
            {
                // The report arrives as a JSON string inside AnalyticsDTO and is deserialized into
                // DTO.
                DTO = JsonSerializer.Deserialize<DashboardLojaDTO>(values.JsonValue)!;

                foreach (var item in DTO.AnaliseLoja)
                {
                    // First throws when no DataLoja row has this LojaId, which sends control to
                    // the catch toast.
                    item.NumeroLoja = DataLoja
                        .Where(x => x.LojaId == item.LojaId)
                        .Select(x => x.NumeroLoja)
                        .First();

                    if (DataIndicadorLoja is not null)
                    {
                        var areaVenda = DataIndicadorLoja
                            .Where(x => x.LojaId == item.LojaId)
                            .Select(x => x.TotalMetroQuadrado)
                            .FirstOrDefault();

                        // A missing row yields the default value, which fails the > 0 test, so the
                        // ratio becomes 0 instead of dividing by zero. For example, VendaPeriodo
                        // 50000 over an area of 250 gives 200.
                        item.VendaMetroPeriodo = areaVenda > 0 ? item.VendaPeriodo / areaVenda : 0;

                        var qtdColaborador = DataIndicadorLoja
                            .Where(x => x.LojaId == item.LojaId)
                            .Select(x => x.QuantidadeColaborador)
                            .FirstOrDefault();

                        item.VendaColaboradorPeriodo = qtdColaborador > 0 ? item.VendaPeriodo / qtdColaborador : 0;
                    }
                }

                // Data is null when AnaliseLoja is empty.
                Data = DTO.AnaliseLoja.FirstOrDefault()!;
                // CalculoTempo is the server query time, and CalculoTempoFinal is the time since
                // StartTime. The format shows only the minutes component, so spans longer than an
                // hour lose their hours.
                inOutTimeDto.CalculoTempo = (values.EndQueryTime - values.StartQueryTime).ToString(@"mm\:ss\.fff");
                inOutTimeDto.CalculoTempoFinal = (DateTime.UtcNow - inOutTimeDto.StartTime).ToString(@"mm\:ss\.fff");
            }
            else
            {
                _notificationAppService.ShowToast("Atenção", values.Message, EToastLevel.Warning);
                inOutTimeDto.CalculoTempo = (values.EndQueryTime - values.StartQueryTime).ToString(@"mm\:ss\.fff");
                inOutTimeDto.CalculoTempoFinal = (DateTime.UtcNow - inOutTimeDto.StartTime).ToString(@"mm\:ss\.fff");
            }

            // Redraws the gauge so it shows the margin and CMV thresholds set in BtFiltrarClick.
            CircularGauge.RefreshAsync();
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnAnalitycsHub", EToastLevel.Error);
        }
        finally
        {
            // Runs for success, warning and exception alike, so the spinner and the timing dialog
            // always close.
            progressBar = false;
            DgTempo.Ocultar();
            // The call arrives from a service event rather than a UI event, so Blazor would not
            // re-render without this explicit request.
            StateHasChanged();
        }
    }

    /// <summary>
    /// Removes every handler added in OnInitializedAsync, so the injected services hold no
    /// reference to this component.
    /// </summary>
    public void Dispose()
    {
        _hubClientState.OnChange -= StateHasChanged;
        _hubClientAppService.ReturnAnalitycsHub -= OnAnalitycsHub;
        _hubClientAppService.ReturnProgress -= OnProgress;
    }
}

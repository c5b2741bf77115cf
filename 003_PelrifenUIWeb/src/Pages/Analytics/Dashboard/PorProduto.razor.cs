/*
 * Blazor page where the user picks stores, a merchandise hierarchy node and two date periods, then
 * requests a product dashboard report and sees the rows in a grid. On start it subscribes to hub
 * client events, loads stores and the hierarchy from the APIs, and then restores the filter from
 * session storage or saves the default one there. BtFiltrarClick validates the filter, resets
 * progress and data, sends the filter through the hub client and saves it again. The reply arrives
 * later in OnAnalitycsHub, which fills the grid data, records timings and closes the progress
 * dialog, while OnProgress updates the bar in between. Dispose removes the three handlers added at
 * start.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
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
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;

namespace Pelrifen.UI.Web.Pages.Analytics.Dashboard;

[Authorize(Roles = "Admin,AnalyticsProduto")]
[Route("/Analytics/Dashboard/Produto")]
public partial class PorProduto : ComponentBase, IDisposable
{
    #region Variaveis locais
    private Components.DialogBox DgFiltrarLojas;
    private Components.DialogBox DgFiltrarMercadologicos;
    private Components.DialogBox DgTempo;
    private CustomValidation customValidation;
    private bool VisualizarTipoCalendario { get; set; } = true;
    private bool progressBar { get; set; }
    /// <summary>
    /// Collects each progress message for the current request. BtFiltrarClick clears it before
    /// every new request.
    /// </summary>
    private ObservableCollection<HubProgressDTO> hubProgressDto { get; set; } = new();
    /// <summary>
    /// Set to null while a request is pending and replaced by the deserialized rows when the hub
    /// reply arrives.
    /// </summary>
    private List<DashboardProdutoDTO> Data { get; set; } = new();
    private SfGrid<DashboardProdutoDTO> Grid;
    private bool exibirDetalhes;
    /// <summary>
    /// Shared by every handler on the page. Saved as JSON in session storage under
    /// "filtroAnalytics".
    /// </summary>
    AnalyticsHubFilter SelectedFilter = new();
    /// <summary>
    /// Holds the request start time (UTC) and the two elapsed-time strings shown after the reply.
    /// </summary>
    AnalyticsInOutTimeDTO inOutTimeDto = new();
    #endregion

    [Inject] private HubClientState _hubClientState { get; set; }
    [Inject] private IMercadologicoApiService _mercadologicoApiService { get; set; }
    [Inject] private IEmpresaApiService _empresaApiService { get; set; }
    [Inject] private IHubClientAppService _hubClientAppService { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] private NavigationManager _navigation { get; set; }
    [Inject] private IJSRuntime _js { get; set; }
    private string NumeroLoja { get; set; }
    private double ProgressValue { get; set; }
    private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; }
    private IEnumerable<MercadologicoHierarquiaDTO> DataMercadologico { get; set; }
    private IEnumerable<TipoPeriodoAuxiliaryData> DataTipoPeriodo { get; set; }
    private IEnumerable<TipoCalendarioAuxiliaryData> DataTipoCalendario { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Each subscription here is removed in Dispose. Without that, the services would keep
            // calling into this component after it is disposed.
            _hubClientState.OnChange += StateHasChanged;
            _hubClientAppService.ReturnAnalitycsHub += OnAnalitycsHub;
            _hubClientAppService.ReturnProgress += OnProgress;

            progressBar = true;

            DataTipoPeriodo = TipoPeriodoAuxiliaryData.Tipo();
            DataTipoCalendario = TipoCalendarioAuxiliaryData.Tipo();

            var ApiLojasResponse = await _empresaApiService.GetAsync("A,I", true);
            if (ApiLojasResponse.IsSuccess)
            {
                DataLoja = ApiLojasResponse.Value;
                // The default selection is every store whose Status is "A".
                SelectedFilter.LojasId = DataLoja.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();

                // The hierarchy is loaded only if the store request succeeded.
                var ApiMercadologicosResponse = await _mercadologicoApiService.GetAsync("A");
                if (ApiMercadologicosResponse.IsSuccess)
                {
                    DataMercadologico = ApiMercadologicosResponse.Value;
                }
                else
                    _notificationAppService.ShowToast($"Status Code: {ApiMercadologicosResponse.StatusCode}", ApiMercadologicosResponse.Message, Conversion.CodeInToastLevel(ApiMercadologicosResponse.StatusCode));
            }
            else
                _notificationAppService.ShowToast($"Status Code: {ApiLojasResponse.StatusCode}", ApiLojasResponse.Message, Conversion.CodeInToastLevel(ApiLojasResponse.StatusCode));


            // A saved filter replaces the default built above, including its store selection, so
            // the last filter survives navigation within the session.
            if (await _js.GetFromSessionStorage("filtroAnalytics") is not null)
            {
                string filtroSerializado = await _js.GetFromSessionStorage("filtroAnalytics");
                SelectedFilter = JsonSerializer.Deserialize<AnalyticsHubFilter>(filtroSerializado);

                // Uses DataLoja to build the label. If the store request failed, DataLoja is null,
                // this throws and the catch below shows the error toast.
                ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
            }
            else
            {
                ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
                // On the first visit, the default filter is stored so later loads restore it.
                await _js.SetInSessionStorage("filtroAnalytics", JsonSerializer.Serialize(SelectedFilter));
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
        finally
        {
            // Runs on both success and error, so the initial progress bar is always cleared.
            progressBar = false;
        }
    }

    #region Filtros do componente

    private void ExibirNumeroLojaFiltro(List<int> lojasId)
    {
        // The label follows DataLoja order, not lojasId order. Example: ids [3,1] with store
        // numbers "01" (id 1) and "03" (id 3), listed in that order in DataLoja, give "01 | 03".
        NumeroLoja = string.Join(" | ", DataLoja.Where(x => lojasId.Contains(x.LojaId)).Select(x => x.NumeroLoja));
    }
    private void OnSelectedLoja(List<EmpresaLojaOutputDTO> values)
    {
        SelectedFilter.LojasId = values.Select(x => x.LojaId).ToList();
        ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
    }
    private void OnSelectedMercadologico(List<MercadologicoHierarquiaDTO> values)
    {
        // The level fields, Nivel and label come only from the first selected item, while
        // MercadologicosId takes the Id of every selected item.
        if (values.Count > 0)
        {
            SelectedFilter.Mercadologico1 = values[0].Mercadologico1;
            SelectedFilter.Mercadologico2 = values[0].Mercadologico2;
            SelectedFilter.Mercadologico3 = values[0].Mercadologico3;
            SelectedFilter.Mercadologico4 = values[0].Mercadologico4;
            SelectedFilter.Mercadologico5 = values[0].Mercadologico5;
            SelectedFilter.Nivel = values[0].Nivel;
            SelectedFilter.MercadologicosId = values.Select(x => x.Id).ToList();
            SelectedFilter.Mercadologico = $"Mercadológico: {values[0].MercadologicoId} - {values[0].Descricao}";
        }
        else
        {
            // Resets to zero. ValidarCustom reads Mercadologico1 == 0 as "nothing selected".
            SelectedFilter.Mercadologico1 = 0;
            SelectedFilter.Mercadologico2 = 0;
            SelectedFilter.Mercadologico3 = 0;
            SelectedFilter.Mercadologico4 = 0;
            SelectedFilter.Mercadologico5 = 0;
            SelectedFilter.Nivel = 0;
            SelectedFilter.MercadologicosId.Clear();
            SelectedFilter.Mercadologico = "Mercadológico: (0) Nenhum Selecionado";
        }
    }
    private void OnSelectedRangeDate(RangePickerEventArgs<DateTime> args)
    {
        SelectedFilter.DataInicial = args.StartDate;
        SelectedFilter.DataFinal = args.EndDate;
        // The cast truncates DaySpan. CalcularDatas uses this count to size the previous period.
        SelectedFilter.QuantidadeDias = (int)args.DaySpan;
        CalcularDatas();

    }
    private void OnPrevSelectedRangeDate(RangePickerEventArgs<DateTime> args)
    {
        SelectedFilter.DataAntInicial = args.StartDate;
        SelectedFilter.DataAntFinal = args.EndDate;

        // Only a warning: both periods are kept even when their lengths differ.
        if ((int)args.DaySpan != SelectedFilter.QuantidadeDias)
            _notificationAppService.ShowToast("Atenção", $"Quantidade de dias selecionados está diferente entre os períodos.", EToastLevel.Warning);
    }
    private void OnTipoPeriodoChange(ChangeEventArgs<int, TipoPeriodoAuxiliaryData> args)
    {
        // For type 3 the calendar-type selector is hidden and no recalculation happens, so the
        // previous period stays as picked through OnPrevSelectedRangeDate.
        if (args.Value == 3)
        {
            VisualizarTipoCalendario = false;
            return;
        }

        VisualizarTipoCalendario = true;
        CalcularDatas();
    }
    private void OnTipoCalendarioChange(ChangeEventArgs<int, TipoCalendarioAuxiliaryData> args)
    {
        CalcularDatas();
    }
    private void OnProgress(HubProgressDTO _hubProgressDto)
    {
        // The bar takes the message's Index as its value, and the page re-renders before the
        // message is added to the history list.
        ProgressValue = _hubProgressDto.Index;
        StateHasChanged();
        hubProgressDto.Add(_hubProgressDto);
    }
    #endregion

    #region Botões
    private void CalcularDatas()
    {
        try
        {
            // For type 3 the previous period is picked by hand, so it is not overwritten here.
            if (SelectedFilter.TipoPeriodo != 3)
            {
                // Item1 and Item2 become the start and end of the comparison period, derived from
                // the current range, its day count and the period and calendar types.
                var datasRetorno = Dates.RangeAnalyticsPreviousDate(
                                    SelectedFilter.TipoPeriodo,
                                    SelectedFilter.TipoCalendario,
                                    SelectedFilter.QuantidadeDias,
                                    SelectedFilter.DataInicial,
                                    SelectedFilter.DataFinal);

                SelectedFilter.DataAntInicial = datasRetorno.Item1;
                SelectedFilter.DataAntFinal = datasRetorno.Item2;
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> CalcularDatas", EToastLevel.Error);
        }
    }
    private bool ValidarCustom()
    {
        try
        {
            // Clears earlier messages first, so only the current problems are displayed.
            customValidation?.ClearErrors();
            var errors = new Dictionary<string, List<string>>();

            // Both checks run without returning early, so the user sees every missing field at
            // once as a toast plus a field error.
            if (SelectedFilter.LojasId.Count == 0)
            {
                _notificationAppService.ShowToast("Atenção", "Selecione uma loja.", EToastLevel.Warning);
                errors.Add(nameof(SelectedFilter.LojasId), new() { $"Selecione uma loja." });
            }

            if (SelectedFilter.Mercadologico1 == 0)
            {
                _notificationAppService.ShowToast("Atenção", "Selecione um mercadológico.", EToastLevel.Warning);
                errors.Add(nameof(SelectedFilter.Mercadologico1), new() { $"Selecione um mercadológico." });
            }

            if (errors.Any())
                customValidation?.DisplayErrors(errors);
            else 
                return true;

        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
        }
        // Reached when any check failed or an exception was caught.
        return false;
    }

    private async Task BtFiltrarClick()
    {
        try
        {
            if (ValidarCustom())
            {
                progressBar = true;
                hubProgressDto.Clear();
                // The dialog stays open until OnAnalitycsHub hides it.
                DgTempo.Exibir();
                Data = null;
                inOutTimeDto.StartTime = DateTime.UtcNow;

                // OnAnalitycsHub accepts rows only from replies carrying code 2. Replies with any
                // other code fall into its warning branch.
                SelectedFilter.ReportCode = 2;
                SelectedFilter.SyncRequired = new(4,8,0,0);

                // The rows do not come back from this call. They arrive through the
                // ReturnAnalitycsHub event handled by OnAnalitycsHub. The filter is saved after
                // sending.
                _hubClientAppService.GetAnalitycsHub(SelectedFilter);
                await _js.SetInSessionStorage("filtroAnalytics", JsonSerializer.Serialize(SelectedFilter));
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtFiltrarClick", EToastLevel.Error);
        }
    }

    private void OnAnalitycsHub(AnalyticsDTO values)
    {
        try
        {
            // Timings are recorded in both branches. Example: a start at 10:00:00.000 UTC and a
            // reply at 10:00:12.345 give CalculoTempoFinal "00:12.345". The mm:ss.fff format
            // leaves out hours.
            if (values.IsSuccess && values.ReportCode == 2)
            {
                Data = JsonSerializer.Deserialize<List<DashboardProdutoDTO>>(values.JsonValue);
                inOutTimeDto.CalculoTempo = (values.EndQueryTime - values.StartQueryTime).ToString(@"mm\:ss\.fff");
                inOutTimeDto.CalculoTempoFinal = (DateTime.UtcNow - inOutTimeDto.StartTime).ToString(@"mm\:ss\.fff");
            }
            else
            {
                // Covers both a failed reply and a reply with another report code, showing the
                // hub's message.
                _notificationAppService.ShowToast("Atenção", values.Message, EToastLevel.Warning);
                inOutTimeDto.CalculoTempo = (values.EndQueryTime - values.StartQueryTime).ToString(@"mm\:ss\.fff");
                inOutTimeDto.CalculoTempoFinal = (DateTime.UtcNow - inOutTimeDto.StartTime).ToString(@"mm\:ss\.fff");
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnAnalitycsHub", EToastLevel.Error);
        }
        finally
        {
            // Runs whatever the outcome. The explicit StateHasChanged re-renders the page, because
            // this handler is raised by the hub client event and not by a UI event.
            progressBar = false;
            DgTempo.Ocultar();
            StateHasChanged();
        }
    }

    public void ExcelAggregateTemplateInfoHandler(ExcelAggregateEventArgs args)
    {
        // Blanks each aggregate cell written to the Excel file.
        args.Cell.Value = "";
    }
    private void BtExibirDetalhesClick()
    {
        exibirDetalhes = !exibirDetalhes;
    }
    private async Task BtExportarXlsClick()
    {
        try
        {
            // CurrentPage exports only the grid page being shown, not every row in Data.
            ExcelExportProperties ExportProperties = new()
            {
                FileName = "AnalisePorProduto.xlsx",
                ExportType = ExportType.CurrentPage,
                IncludeTemplateColumn = true,
            };

            await Grid.ExportToExcelAsync(ExportProperties);
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtExportarXlsClick", EToastLevel.Error);
        }
    }
    #endregion

    public void Dispose()
    {
        // Mirrors the three subscriptions made in OnInitializedAsync.
        _hubClientState.OnChange -= StateHasChanged;
        _hubClientAppService.ReturnAnalitycsHub -= OnAnalitycsHub;
        _hubClientAppService.ReturnProgress -= OnProgress;
    }
}

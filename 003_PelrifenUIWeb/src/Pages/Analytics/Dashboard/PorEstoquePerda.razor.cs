/*
 * Runs an authorized loss-by-stock analytics page: on load it fetches stores and the merchandise
 * hierarchy, then restores the last filter from browser session storage or saves a default one.
 * Dialogs and pickers edit the shared SelectedFilter. BtFiltrarClick validates it, sends it
 * through the hub client and persists it. The result does not come back from that call: it arrives
 * later through the ReturnAnalitycsHub event, where OnAnalitycsHub fills the grid data, merges KPI
 * targets and records timings. The summary methods derive totals-weighted percentages, and Dispose
 * must detach the same event handlers that OnInitializedAsync attached.
 */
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
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Grids;
using System.Collections.ObjectModel;
using System.Text.Json;

namespace Pelrifen.UI.Web.Pages.Analytics.Dashboard
{
    [Authorize(Roles = "Admin,AnalyticsPerda")]
    public partial class PorEstoquePerda : ComponentBase, IDisposable
    {
        #region Refs

        /// <summary>
        /// Dialog references bound from the markup; DgTempo is shown when a request is sent and
        /// hidden once the hub reply is handled.
        /// </summary>
        private DialogBox DgFiltrarLojas;
        private DialogBox DgFiltrarMercadologicos;
        private DialogBox DgFiltroAvancado;
        private DialogBox DgTempo;

        private CustomValidation? customValidation;

        /// <summary>
        /// Grid reference used only by the Excel export.
        /// </summary>
        private SfGrid<ListaEstoquePerdaItemDTO> Grid;

        #endregion

        /// <summary>
        /// True during the initial load and from sending a request until its hub reply is
        /// processed.
        /// </summary>
        private bool progressBar;

        [Inject]
        private HubClientState _hubClientState { get; set; } = default!;

        [Inject]
        private IMercadologicoApiService _mercadologicoApiService { get; set; } = default!;

        [Inject]
        private IEmpresaApiService _empresaApiService { get; set; } = default!;

        [Inject]
        private IHubClientAppService _hubClientAppService { get; set; } = default!;

        [Inject]
        private NotificationAppService _notificationAppService { get; set; } = default!;

        [Inject]
        private NavigationManager _navigation { get; set; } = default!;

        [Inject]
        private IJSRuntime _js { get; set; } = default!;

        /// <summary>
        /// Progress messages received for the current request; cleared before each new request.
        /// </summary>
        ObservableCollection<HubProgressDTO> hubProgressDto { get; set; } = new ObservableCollection<HubProgressDTO>();

        private string NumeroLoja { get; set; } = default!;

        private bool VisualizarPorMercadologico { get; set; }

        private double ProgressValue { get; set; }

        IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; } = default!;

        IEnumerable<MercadologicoHierarquiaDTO> DataMercadologico { get; set; } = default!;

        IEnumerable<MercadologicoKpiDTO> DataKpi { get; set; } = default!;

        List<ListaEstoquePerdaItemDTO> Data { get; set; } = new List<ListaEstoquePerdaItemDTO>();

        IEnumerable<TipoExibicaoAuxiliaryData> DataTipoExibicao { get; set; } = default!;

        /// <summary>
        /// The filter shared by every handler; stored in session storage under "filtroAnalytics" so
        /// it survives page reloads.
        /// </summary>
        AnalyticsHubFilter SelectedFilter = new AnalyticsHubFilter();

        /// <summary>
        /// StartTime is stamped when a request is sent and read when the reply arrives to measure
        /// total elapsed time.
        /// </summary>
        AnalyticsInOutTimeDTO inOutTimeDto = new AnalyticsInOutTimeDTO();

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // These subscriptions must mirror the unsubscriptions in Dispose.
                _hubClientState.OnChange += StateHasChanged;
                _hubClientAppService.ReturnAnalitycsHub += OnAnalitycsHub;
                _hubClientAppService.ReturnProgress += OnProgress;

                progressBar = true;

                DataTipoExibicao = TipoExibicaoAuxiliaryData.Tipo();

                var _result = await _empresaApiService.GetAsync("A,I", true);

                if(_result.IsSuccess)
                {
                    DataLoja = _result.Value;
                    // Only active stores are preselected, e.g. stores 1 (A), 2 (I) and 3 (A) give
                    // LojasId [1, 3].
                    SelectedFilter.LojasId = DataLoja.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();

                    // The hierarchy is requested only after the store list loads successfully.
                    var _result2 = await _mercadologicoApiService.GetAsync("A");
                    if(_result2.IsSuccess)
                        DataMercadologico = _result2.Value;

                    else
                        _notificationAppService.ShowToast($"Status Code: {_result2.StatusCode}", _result2.Message, _result2.StatusCode.CodeInToastLevel());

                }else
                    _notificationAppService.ShowToast($"Status Code: {_result.StatusCode}", _result.Message, _result.StatusCode.CodeInToastLevel());


                // A stored filter replaces the defaults just computed; it is read again below and
                // deserialized.
                var _filtro = await _js.GetFromSessionStorage("filtroAnalytics");

                if(_filtro is not null)
                {
                    var _json = await _js.GetFromSessionStorage("filtroAnalytics");
                    SelectedFilter = System.Text.Json.JsonSerializer.Deserialize<AnalyticsHubFilter>(_json);

                    ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
                }
                else
                {
                    ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
                    // On a first visit the default filter is saved so later loads restore it.
                    await _js.SetInSessionStorage("filtroAnalytics", System.Text.Json.JsonSerializer.Serialize(SelectedFilter));
                }

            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Danger);
            }
            finally
            {
                // Runs on success and on error, so the spinner never stays on after
                // initialization.
                progressBar = false;
            }
        }

        /// <summary>
        /// Builds the store label in DataLoja order, not selection order, e.g. LojasId [3, 1] with
        /// numbers "01" and "03" gives "01 | 03"; unknown ids are skipped.
        /// </summary>
        private void ExibirNumeroLojaFiltro(List<int> lojasId)
            => NumeroLoja = string.Join(" | ", DataLoja.Where(x => lojasId.Contains(x.LojaId)).Select(x => x.NumeroLoja));

        private void OnSelectedLoja(List<EmpresaLojaOutputDTO> values)
        {
            SelectedFilter.LojasId = values.Select(x => x.LojaId).ToList();
            ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
        }

        /// <summary>
        /// The first selected item supplies the hierarchy levels, level and label, while every
        /// selected item contributes its Id; an empty selection resets all of these to zero or
        /// empty.
        /// </summary>
        private void OnSelectedMercadologico(List<MercadologicoHierarquiaDTO> values)
        {
            if(values.Count > 0)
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

        /// <summary>
        /// Stores the picked range as the filter's start and end dates.
        /// </summary>
        private void OnSelectedRangeDate(RangePickerEventArgs<DateTime> args)
        {
            SelectedFilter.DataInicial = args.StartDate;
            SelectedFilter.DataFinal = args.EndDate;
        }

        /// <summary>
        /// Weighted by totals rather than averaging row percentages, e.g. sales 200 and 300 with
        /// losses 10 and 15 gives 25 / 500 * 100 = "5.00"; zero total sales returns "0.00" instead
        /// of dividing by zero.
        /// </summary>
        private string Grid_PerdaPerformanceCustomSummary()
        {
            var _sum_venda = Data.Sum(x => x.VendaValor);
            var _sum_perda = Data.Sum(x => x.PerdaValor);

            return _sum_venda > 0 ?  ((_sum_perda / _sum_venda) * 100).ToString("n2") : "0.00";
        }

        /// <summary>
        /// Same totals-weighted formula as the loss summary, using the quebra values.
        /// </summary>
        private string Grid_QuebraPerformanceCustomSummary()
        {
            var _sum_venda = Data.Sum(x => x.VendaValor);
            var _sum_quebra = Data.Sum(x => x.QuebraValor);

            return _sum_venda > 0 ?  ((_sum_quebra / _sum_venda) * 100).ToString("n2") : "0.00";
        }

        /// <summary>
        /// Same formula, using consumption values.
        /// </summary>
        private string Grid_ConsumoPerformanceCustomSummary()
        {
            var _sum_venda = Data.Sum(x => x.VendaValor);
            var _sum_consumo = Data.Sum(x => x.ConsumoValor);

            return _sum_venda > 0 ?  ((_sum_consumo / _sum_venda) * 100).ToString("n2") : "0.00";
        }

        /// <summary>
        /// Same formula, using the total values.
        /// </summary>
        private string Grid_TotalPerformanceCustomSummary()
        {
            var _sum_venda = Data.Sum(x => x.VendaValor);
            var _sum_total = Data.Sum(x => x.TotalValor);

            return _sum_venda > 0 ?  ((_sum_total / _sum_venda) * 100).ToString("n2") : "0.00";
        }

        private void OnProgress(HubProgressDTO _hubProgressDto)
        {
            // The reported Index becomes the progress value, and the page re-renders before the
            // message is recorded.
            ProgressValue = _hubProgressDto.Index;
            StateHasChanged();
            hubProgressDto.Add(_hubProgressDto);
        }

        /// <summary>
        /// Returns true only when no rule fails; the single rule is that at least one store is
        /// selected, and an exception also yields false.
        /// </summary>
        private bool ValidarCustom()
        {
            try
            {
                customValidation?.ClearErrors();
                
                var _customValidation = new Dictionary<string, List<string>>();

                if (SelectedFilter.LojasId.Count == 0)
                {
                    _notificationAppService.ShowToast("Atenção", $"Selecione uma loja.", EToastLevel.Warning);
                    _customValidation.Add("LojasId", new List<string>() { "Selecione uma loja." });
                }

                if (_customValidation.Any())
                {
                    customValidation?.DisplayErrors(_customValidation);
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Danger);
            }

            return false;
        }

        /// <summary>
        /// Sends the request and returns without waiting for data; progressBar stays true and the
        /// dialog open until OnAnalitycsHub runs.
        /// </summary>
        private async Task BtFiltrarClick()
        {
            try
            {
                if(ValidarCustom())
                {
                    progressBar = true;

                    // Any non-zero display type means the grid compares rows against merchandise
                    // KPIs.
                    VisualizarPorMercadologico = SelectedFilter.TipoExibicao != 0;

                    if(VisualizarPorMercadologico)
                    {
                        // On failure DataKpi keeps its previous value and no message is shown.
                        var _result = await _mercadologicoApiService.GetKpiAsync(SelectedFilter.TipoExibicao);

                        if(_result.IsSuccess)
                            DataKpi = _result.Value;
                    }

                    hubProgressDto.Clear();
                    DgTempo.Exibir();

                    // Clears the previous result so old rows are not shown while the new one is
                    // pending.
                    Data = null!;

                    inOutTimeDto.StartTime = DateTime.UtcNow;

                    // OnAnalitycsHub accepts only replies with this same code; any other code or a
                    // failed reply goes to its warning branch.
                    SelectedFilter.ReportCode = 6;
                    SelectedFilter.SyncRequired = new Version("4.5.0.0");

                    _hubClientAppService.GetAnalitycsHub(SelectedFilter);
                    // The filter is persisted only after the request has been sent.
                    await _js.SetInSessionStorage("filtroAnalytics", System.Text.Json.JsonSerializer.Serialize(SelectedFilter));
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtFiltrarClick", EToastLevel.Danger);
            }
        }

        /// <summary>
        /// Handles each hub reply; it may run outside a UI event, so it re-renders explicitly in
        /// finally.
        /// </summary>
        private void OnAnalitycsHub(AnalyticsDTO values)
        {
            try
            {
                if(values.IsSuccess && values.ReportCode == 6)
                {
                    Data = JsonSerializer.Deserialize<List<ListaEstoquePerdaItemDTO>>(values.JsonValue);

                    // KPI targets are merged only when both the result and the KPI list are
                    // non-empty.
                    if(Data.Count > 0 && DataKpi is not null && DataKpi.Count() > 0)
                    {
                        foreach (var item in DataKpi)
                        {
                            foreach (var _item in Data.Where(x => x.MercadologicoId == item.Id))
                            {
                                // Rows are matched by MercadologicoId to the KPI Id, and
                                // percentages become fractions, e.g. 2.5 becomes 0.025.
                                _item.PerdaKPI = item.PerdaKPI / 100;
                                _item.QuebraKPI = item.QuebraKPI / 100;
                                _item.ConsumoKPI = item.ConsumoKPI / 100;
                            }
                        }
                    }

                    // Query time comes from server timestamps, total time from the local
                    // StartTime; the "mm" format drops whole hours, so 1h02m05s shows as
                    // "02:05.000".
                    inOutTimeDto.CalculoTempo = (values.EndQueryTime - values.StartQueryTime).ToString(@"mm\:ss\.fff");
                    inOutTimeDto.CalculoTempoFinal = (DateTime.UtcNow - inOutTimeDto.StartTime).ToString(@"mm\:ss\.fff");
                }
                else
                {
                    // Failed replies and replies with other report codes surface the hub message
                    // here but still record timings.
                    _notificationAppService.ShowToast("Atenção", values.Message, EToastLevel.Warning);
                    inOutTimeDto.CalculoTempo = (values.EndQueryTime - values.StartQueryTime).ToString(@"mm\:ss\.fff");
                    inOutTimeDto.CalculoTempoFinal = (DateTime.UtcNow - inOutTimeDto.StartTime).ToString(@"mm\:ss\.fff");
                }

            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnAnalitycsHub", EToastLevel.Danger);
            }
            finally
            {
                // Always stops the spinner and closes the timing dialog, even when deserialization
                // throws.
                progressBar = false;
                DgTempo.Ocultar();
                StateHasChanged();
            }
        }

        /// <summary>
        /// Blanks aggregate cells in the Excel output.
        /// </summary>
        public void ExcelAggregateTemplateInfoHandler(ExcelAggregateEventArgs args)
        {
            args.Cell.Value = "";
        }

        private async Task BtExportarXlsClick()
        {
            try
            {
                // Exports every row, not just the visible page, and includes template columns.
                var _exportProperties = new ExcelExportProperties()
                {
                    FileName = "AnalisePorEstoquePerda.xlsx",
                    ExportType = ExportType.AllPages,
                    IncludeTemplateColumn = true
                };

                await Grid.ExportToExcelAsync(_exportProperties);

            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtExportarXlsClick", EToastLevel.Danger);
            }
        }

        /// <summary>
        /// Detaches the handlers added at initialization so hub events no longer reach this
        /// component after it is removed.
        /// </summary>
        public void Dispose()
        {
            _hubClientState.OnChange -= StateHasChanged;
            _hubClientAppService.ReturnAnalitycsHub -= OnAnalitycsHub;
            _hubClientAppService.ReturnProgress -= OnProgress;
        }

    }
}

/*
 * Lets a user pick stores, a merchandise hierarchy node and a date range, sends that filter to an
 * analytics hub, and shows the returned purchase dashboard in a grid that can be exported to
 * Excel. On initialization it subscribes to hub events, loads stores and then the hierarchy, and
 * restores the filter from session storage or seeds it with every store whose status is "A".
 * BtFiltrarClick validates, stamps report code 3, starts the hub request and saves the filter.
 * Progress arrives through OnProgress and the result through OnAnalitycsHub, which deserializes it
 * and records timings. Dispose removes the three handlers added during initialization.
 */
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
using Syncfusion.Blazor.Grids;
using System.Collections.ObjectModel;
using System.Text.Json;

namespace Pelrifen.UI.Web.Pages.Analytics.Dashboard
{
    [Authorize(Roles = "Admin,AnalyticsCompra")]
    [Route("/Analytics/Dashboard/Compra")]
    public partial class PorCompra : ComponentBase, IDisposable
    {
        [Inject]
        private HubClientState _hubClientState { get; set; }

        [Inject]
        private IMercadologicoApiService _mercadologicoApiService { get; set; }

        [Inject]
        private IEmpresaApiService _empresaApiService { get; set; }

        [Inject]
        private IHubClientAppService _hubClientAppService { get; set; }

        [Inject]
        private NotificationAppService _notificationAppService { get; set; }

        [Inject]
        private NavigationManager _navigation { get; set; }

        [Inject]
        private IJSRuntime _js { get; set; }

        private DialogBox DgFiltrarLojas;
        private DialogBox DgFiltrarMercadologicos;
        /// <summary>
        /// Shown when a query starts and hidden in the finally block of OnAnalitycsHub, whatever
        /// the outcome.
        /// </summary>
        private DialogBox DgTempo;
        private CustomValidation customValidation;
        private SfGrid<DashboardCompraItemDTO> Grid;

        /// <summary>
        /// Gathers each progress message of the current query and is cleared at the start of every
        /// new filter run.
        /// </summary>
        private ObservableCollection<HubProgressDTO> hubProgressDto { get; set; } = new();

        private DashboardCompraDTO DTO { get; set; } = new();
        /// <summary>
        /// Shared by the pickers, validation, the hub request and session storage;
        /// OnInitializedAsync may replace it wholesale with the stored copy.
        /// </summary>
        private AnalyticsHubFilter SelectedFilter = new();
        /// <summary>
        /// Holds the UTC click time and the two elapsed-time strings computed when the result
        /// arrives.
        /// </summary>
        private AnalyticsInOutTimeDTO inOutTimeDto = new();
        private string NumeroLoja { get; set; }

        private bool progressBar;
        private double ProgressValue { get; set; }
        private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; }
        private IEnumerable<MercadologicoHierarquiaDTO> DataMercadologico { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // These subscriptions are undone in Dispose, so the services stop calling handlers
                // on this component once it is gone.
                _hubClientState.OnChange += StateHasChanged;
                _hubClientAppService.ReturnAnalitycsHub += OnAnalitycsHub;
                _hubClientAppService.ReturnProgress += OnProgress;

                progressBar = true;

                // The hierarchy is requested only when the store list loads, so a store failure
                // leaves both lists unset.
                var resultLojas = await _empresaApiService.GetAsync("A,I", true);
                if (resultLojas.IsSuccess)
                {
                    DataLoja = resultLojas.Value;
                    // Default selection is the stores with status "A", though DataLoja also holds
                    // the others for display.
                    SelectedFilter.LojasId = DataLoja.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();

                    var resultMerc = await _mercadologicoApiService.GetAsync("A");
                    if (resultMerc.IsSuccess)
                        DataMercadologico = resultMerc.Value;
                    else
                        _notificationAppService.ShowToast($"Status Code: {resultMerc.StatusCode}", resultMerc.Message, resultMerc.StatusCode.CodeInToastLevel());
                }
                else
                    _notificationAppService.ShowToast($"Status Code: {resultLojas.StatusCode}", resultLojas.Message, resultLojas.StatusCode.CodeInToastLevel());

                #region JsInterop: Obter os dados do filtro e atribuir ao campo SelectedFilter

                // A filter stored earlier takes precedence over the defaults set above, including
                // the store selection.
                if (await _js.GetFromSessionStorage("filtroAnalytics") is not null)
                {
                    var result = await _js.GetFromSessionStorage("filtroAnalytics");
                    SelectedFilter = JsonSerializer.Deserialize<AnalyticsHubFilter>(result);

                    ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
                }
                else
                {
                    ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
                    // Saves the defaults under the same key so the next load restores them.
                    await _js.SetInSessionStorage("filtroAnalytics", JsonSerializer.Serialize(SelectedFilter));
                }

                #endregion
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

        private void ExibirNumeroLojaFiltro(List<int> lojasId)
        {
            // Joins the NumeroLoja of the matching stores, e.g. ids [1,3] with stores 1 "01" and 3
            // "07" give "01 | 07"; the order follows DataLoja, not lojasId.
            NumeroLoja = string.Join(" | ", DataLoja.Where(x => lojasId.Contains(x.LojaId)).Select(x => x.NumeroLoja));
        }

        private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
        {
            SelectedFilter.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();

            ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
        }

        private void OnSelectedMercadologico(List<MercadologicoHierarquiaDTO> values)
        {
            // Only the first selected item supplies the hierarchy levels, level and label, while
            // the Ids of all selected items go into MercadologicosId.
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
                // An empty selection resets every level to 0 and empties the id list, so no
                // hierarchy restriction remains.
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
            // The cast drops any fractional part of DaySpan.
            SelectedFilter.QuantidadeDias = (int)args.DaySpan;
        }

        private void OnProgress(HubProgressDTO _hubProgressDto)
        {
            // The bar shows the Index of the latest message and is rendered again before the
            // message is appended to the list.
            ProgressValue = _hubProgressDto.Index;
            StateHasChanged();

            hubProgressDto.Add(_hubProgressDto);
        }

        /// <summary>
        /// Returns true only when no rule fails; a failed rule or an exception yields false. The
        /// one rule is that at least one store is selected.
        /// </summary>
        private bool ValidarCustom()
        {
            try
            {
                customValidation?.ClearErrors();

                var errors = new Dictionary<string, List<string>>();

                if (SelectedFilter.LojasId.Count == 0)
                {
                    _notificationAppService.ShowToast("Atenção", "Selecione uma loja.", EToastLevel.Warning);
                    errors.Add("LojasId", new List<string>() { "Selecione uma loja." });
                }


                if (errors.Any())
                    customValidation?.DisplayErrors(errors);
                else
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
                    //Limpa lista antes de recarregar
                    progressBar = true;
                    hubProgressDto.Clear();

                    DgTempo.Exibir();
                    // Taken before the hub call, so CalculoTempoFinal covers the whole round trip,
                    // not just the query.
                    inOutTimeDto.StartTime = DateTime.UtcNow; //Usado exibir total dos calculos

                    SelectedFilter.ReportCode = 3; //Código do relatório DashboardCompra
                    SelectedFilter.SyncRequired = new Version("4.8.0.0"); //Sync necessárias. Ex: V3.8.5 (Utilizar o mesmo número da imagem da API)

                    // Not awaited; the result comes back through the ReturnAnalitycsHub event, so
                    // progressBar stays on until OnAnalitycsHub runs.
                    _hubClientAppService.GetAnalitycsHub(SelectedFilter);

                    // Saved after the request starts, so the stored filter already carries
                    // ReportCode and SyncRequired.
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
                // A failed result or one with another report code leaves DTO as it was and shows
                // the hub message as a warning.
                if (values.IsSuccess && values.ReportCode == 3)
                {
                    DTO = JsonSerializer.Deserialize<DashboardCompraDTO>(values.JsonValue);

                    // Only the minutes, seconds and milliseconds are shown, e.g. a 65.25 s query
                    // gives "01:05.250"; any whole hours are dropped.
                    inOutTimeDto.CalculoTempo = (values.EndQueryTime - values.StartQueryTime).ToString(@"mm\:ss\.fff");
                    inOutTimeDto.CalculoTempoFinal = (DateTime.UtcNow - inOutTimeDto.StartTime).ToString(@"mm\:ss\.fff");
                }
                else
                {
                    _notificationAppService.ShowToast("Atenção", values.Message, EToastLevel.Warning);

                    inOutTimeDto.CalculoTempo = (values.EndQueryTime - values.StartQueryTime).ToString(@"mm\:ss\.fff");
                    inOutTimeDto.CalculoTempoFinal = (DateTime.UtcNow - inOutTimeDto.StartTime).ToString(@"mm\:ss\.fff");
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnAnalitycsHub", EToastLevel.Error);
            }
            finally
            {
                // Runs even when deserialization throws, so the progress bar and timing dialog
                // never stay open after a result.
                progressBar = false;
                DgTempo.Ocultar();
                StateHasChanged();
            }
        }


        public void ExcelAggregateTemplateInfoHandler(ExcelAggregateEventArgs args)
        {
            // Blanks every aggregate cell in the exported sheet.
            args.Cell.Value = "";
        }


        private async Task BtExportarXlsClick()
        {
            try
            {
                ExcelExportProperties excelExport = new();
                excelExport.FileName = "AnalisePorCompra.xlsx";
                // Exports every row, not just the visible page, and includes template columns.
                excelExport.ExportType = ExportType.AllPages;
                excelExport.IncludeTemplateColumn = true;

                await Grid.ExportToExcelAsync(excelExport);
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtExportarXlsClick", EToastLevel.Error);
            }
        }

        public void Dispose()
        {
            // Mirrors the three subscriptions from OnInitializedAsync with the same handlers.
            _hubClientState.OnChange -= StateHasChanged;
            _hubClientAppService.ReturnAnalitycsHub -= OnAnalitycsHub;
            _hubClientAppService.ReturnProgress -= OnProgress;
        }
    }
}

/*
 * Drives a Blazor dashboard page that filters analytics by store, merchandise hierarchy and date
 * ranges, sends that filter to a hub, and renders the result that comes back through an event. On
 * initialization it subscribes to hub-client events, loads the store and hierarchy lists, and
 * either restores the filter from browser session storage under "filtroAnalytics" or saves the
 * default one there. Selection handlers write into the shared SelectedFilter, and CalcularDatas
 * derives the comparison range unless period type 3 is chosen. BtFiltrarClick validates and fires
 * the request, OnProgress and OnAnalitycsHub receive the replies, and Dispose removes the startup
 * subscriptions.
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
using Microsoft.JSInterop;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using System.Collections.ObjectModel;
using System.Text.Json;

namespace Pelrifen.UI.Web.Pages.Analytics.Dashboard
{
    [Authorize(Roles = "Admin,AnalyticsMerca"), Route("/Analytics/Dashboard/Mercadologico")]
    public partial class PorMercadologico : ComponentBase, IDisposable
    {
        #region Variáveis
        [Inject] private HubClientState _hubClientState { get; set; }
        [Inject] private IMercadologicoApiService _mercadologicoApiService { get; set; }
        [Inject] private IEmpresaApiService _empresaApiService { get; set; }
        [Inject] private IHubClientAppService _hubClientAppService { get; set; }
        [Inject] private NotificationAppService _notificationAppService { get; set; }
        [Inject] private NavigationManager _navigation { get; set; }
        [Inject] private IJSRuntime _js { get; set; }

        /// <summary>
        /// Shown by BtFiltrarClick when a request is sent and hidden in the finally block of
        /// OnAnalitycsHub.
        /// </summary>
        private DialogBox DgTempo;
        private CustomValidation? customValidation;
        /// <summary>
        /// Collects the progress messages of the current request; BtFiltrarClick clears it before
        /// each new request.
        /// </summary>
        private ObservableCollection<HubProgressDTO> hubProgressDto { get; set; } = new();
        private bool progressBar = false;

        private bool TopVendachar = true;
        private bool TopContribuicaochar = true;
        private bool TopCompraviewChart = true;
        private bool TopFornecedorChart = true;
        /// <summary>
        /// OnTipoPeriodoChange sets this to false for period type 3 and to true for every other
        /// type.
        /// </summary>
        private bool VisualizarTipoCalendario = true;

        /// <summary>
        /// Replaced by each successful hub reply; Data then takes the first store analysis via
        /// FirstOrDefault, so an empty list leaves Data at its default.
        /// </summary>
        private DashboardMercadologicoDTO DTO { get; set; } = new();
        private AnaliseLojaDTO Data { get; set; } = new();
        /// <summary>
        /// StartTime is stamped when the request is sent and later subtracted from the reply time
        /// to give the round-trip duration.
        /// </summary>
        private AnalyticsInOutTimeDTO inOutTimeDto = new();

        /// <summary>
        /// The one filter object shared by every handler; it is sent to the hub and serialized to
        /// session storage.
        /// </summary>
        private AnalyticsHubFilter SelectedFilter = new();

        /// <summary>
        /// Pipe-joined numbers of the selected stores, e.g. stores numbered 12 and 40 give "12 |
        /// 40".
        /// </summary>
        private string NumeroLoja { get; set; }
        private double ProgressValue { get; set; }

        private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; }
        private IEnumerable<MercadologicoHierarquiaDTO> DataMercadologico { get; set; }
        private IEnumerable<TipoPeriodoAuxiliaryData> DataTipoPeriodo { get; set; }
        private IEnumerable<TipoCalendarioAuxiliaryData> DataTipoCalendario { get; set; }
        private IEnumerable<TopListaAuxiliaryData> DataTopLista { get; set; }
        #endregion

        #region Ciclo de Vida e Eventos iniciais
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Each handler added here is removed in Dispose; otherwise the services would keep
                // invoking handlers of a discarded component.
                _hubClientState.OnChange += StateHasChanged;

                _hubClientAppService.ReturnAnalitycsHub += OnAnalitycsHub;

                _hubClientAppService.ReturnProgress += OnProgress;

                // Cleared in the finally block, so the loading state ends even when a call throws.
                progressBar = true;

                DataTipoPeriodo = TipoPeriodoAuxiliaryData.Tipo();
                DataTipoCalendario = TipoCalendarioAuxiliaryData.Tipo();
                DataTopLista = TopListaAuxiliaryData.Top();

                var lojas = await _empresaApiService.GetAsync("A,I", true);

                if (lojas.IsSuccess)
                {
                    DataLoja = lojas.Value;

                    // The default selection is every store whose Status is "A".
                    SelectedFilter.LojasId = DataLoja.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();

                    // The hierarchy is requested only when the store list loaded; a failed store
                    // load shows its own status toast instead.
                    var mercadologicos = await _mercadologicoApiService.GetAsync("A");

                    if (mercadologicos.IsSuccess)
                    {
                        DataMercadologico = mercadologicos.Value;
                    }
                    else
                    {
                        _notificationAppService.ShowToast($"Status Code: {mercadologicos.StatusCode}",
                            mercadologicos.Message,
                            Conversion.CodeInToastLevel(mercadologicos.StatusCode));
                    }
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {lojas.StatusCode}",
                        lojas.Message,
                        Conversion.CodeInToastLevel(lojas.StatusCode));
                }

                // A saved filter replaces the default one entirely, including the store selection
                // built above.
                if (await _js.GetFromSessionStorage("filtroAnalytics") is not null)
                {
                    var jsonFiltro = await _js.GetFromSessionStorage("filtroAnalytics");

                    SelectedFilter = JsonSerializer.Deserialize<AnalyticsHubFilter>(jsonFiltro);

                    ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
                }
                else
                {
                    ExibirNumeroLojaFiltro(SelectedFilter.LojasId);

                    // Persisting the default filter means the next initialization takes the
                    // restore branch.
                    await _js.SetInSessionStorage("filtroAnalytics", JsonSerializer.Serialize(SelectedFilter));
                }
            }
            catch (Exception ex)
            {
                // The toast joins the message and inner exception with HTML line breaks and names
                // the event that failed.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }

        private void ExibirNumeroLojaFiltro(List<int> lojasId)
        {
            // The joined order follows DataLoja, not the order of lojasId.
            NumeroLoja = string.Join(" | ", DataLoja.Where(x => lojasId.Contains(x.LojaId)).Select(x => x.NumeroLoja));
        }

        private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
        {
            // Each selection replaces the whole store list instead of adding to it.
            SelectedFilter.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();

            ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
        }

        private void OnSelectedMercadologico(List<MercadologicoHierarquiaDTO> values)
        {
            // Hierarchy levels, Nivel and the label come only from the first selected item, while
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
                // Resetting Mercadologico1 to zero makes ValidarCustom reject the filter until a
                // hierarchy item is chosen again.
                SelectedFilter.Mercadologico1 = 0;
                SelectedFilter.Mercadologico2 = 0;
                SelectedFilter.Mercadologico3 = 0;
                SelectedFilter.Mercadologico4 = 0;
                SelectedFilter.Mercadologico5 = 0;
                SelectedFilter.Nivel = 0;

                SelectedFilter.MercadologicosId.Clear();
                SelectedFilter.Mercadologico = $"Mercadológico: (0) Nenhum Selecionado";
            }
        }

        private void OnSelectedRangeDate(RangePickerEventArgs<DateTime> args)
        {
            SelectedFilter.DataInicial = args.StartDate;
            SelectedFilter.DataFinal = args.EndDate;
            // DaySpan is truncated to int, then the comparison range is recomputed from the new
            // dates and day count.
            SelectedFilter.QuantidadeDias = (int)args.DaySpan;

            CalcularDatas();
        }

        private void OnPrevSelectedRangeDate(RangePickerEventArgs<DateTime> args)
        {
            SelectedFilter.DataAntInicial = args.StartDate;
            SelectedFilter.DataAntFinal = args.EndDate;

            // Mismatched lengths only warn; the chosen dates stay, e.g. a 7-day current range and
            // a 6-day previous range are both kept.
            if ((int)args.DaySpan != SelectedFilter.QuantidadeDias)
            {
                _notificationAppService.ShowToast("Atenção", $"Quantidade de dias selecionados está diferente entre os períodos.", EToastLevel.Warning);
            }
        }

        private void OnTipoPeriodoChange(Syncfusion.Blazor.DropDowns.ChangeEventArgs<int, TipoPeriodoAuxiliaryData> args)
        {
            // Type 3 hides the calendar type and skips CalcularDatas, leaving the previous range
            // to OnPrevSelectedRangeDate.
            if (args.Value == 3)
            {
                VisualizarTipoCalendario = false;
            }
            else
            {
                VisualizarTipoCalendario = true;

                // CalcularDatas reads SelectedFilter.TipoPeriodo rather than args.Value, so it
                // depends on that field already holding the new type.
                CalcularDatas();
            }
        }

        private void OnTipoCalendarioChange(Syncfusion.Blazor.DropDowns.ChangeEventArgs<int, TipoCalendarioAuxiliaryData> args)
        {
            CalcularDatas();
        }

        private void OnProgress(HubProgressDTO _hubProgressDto)
        {
            // The progress value is rendered before the message is added, so the new item appears
            // in the list on the next render.
            ProgressValue = _hubProgressDto.Index;

            StateHasChanged();

            hubProgressDto.Add(_hubProgressDto);
        }
        #endregion

        #region Filtro e Retorno do Hub
        private void CalcularDatas()
        {
            try
            {
                // For type 3 the previous range is left as the user picked it.
                if (SelectedFilter.TipoPeriodo != 3) // Demais Períodos
                {
                    (SelectedFilter.DataAntInicial,
                     SelectedFilter.DataAntFinal) = (Dates.RangeAnalyticsPreviousDate(SelectedFilter.TipoPeriodo,
                                                                                      SelectedFilter.TipoCalendario,
                                                                                      SelectedFilter.QuantidadeDias,
                                                                                      SelectedFilter.DataInicial,
                                                                                      SelectedFilter.DataFinal));
                }
            }
            catch (Exception e)
            {
                // On failure the comparison dates keep their earlier values.
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> CalcularDatas", EToastLevel.Error);
            }
        }

        private bool ValidarCustom()
        {
            try
            {
                customValidation?.ClearErrors();
                // Both checks always run, so every missing field gets its own toast and a keyed
                // error for the form.
                var validacoes = new Dictionary<string, List<string>>();

                if (SelectedFilter.LojasId.Count == 0)
                {
                    _notificationAppService.ShowToast("Atenção", $"Selecione uma loja.", EToastLevel.Warning);
                    validacoes.Add("LojasId", new() { "Selecione uma loja." });
                }

                if (SelectedFilter.Mercadologico1 == 0)
                {
                    _notificationAppService.ShowToast("Atenção", $"Selecione um mercadológico.", EToastLevel.Warning);
                    validacoes.Add("Mercadologico1", new() { "Selecione um mercadológico." });
                }

                if (validacoes.Any())
                {
                    customValidation?.DisplayErrors(validacoes);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
            }

            // Reached only after an exception, which counts as a failed validation.
            return false;
        }

        private async Task BtFiltrarClick()
        {
            try
            {
                // When validation fails nothing is sent and no state changes.
                if (ValidarCustom())
                {
                    progressBar = true;

                    hubProgressDto.Clear();

                    DgTempo.Exibir();

                    inOutTimeDto.StartTime = DateTime.UtcNow;

                    // OnAnalitycsHub renders only replies whose ReportCode is 1, so this tag is
                    // what routes the result to this page.
                    SelectedFilter.ReportCode = 1;

                    SelectedFilter.SyncRequired = new Version("4.5.0.0");

                    // The result is handled in OnAnalitycsHub through the ReturnAnalitycsHub
                    // subscription, which also clears progressBar and hides the dialog.
                    _hubClientAppService.GetAnalitycsHub(SelectedFilter);

                    // Saved after the tags are set, so the stored filter also carries ReportCode
                    // and SyncRequired.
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
                // Any reply that failed or carries another report code is shown as a warning with
                // its message instead of being rendered.
                if (values.IsSuccess && values.ReportCode == 1)
                {
                    DTO = JsonSerializer.Deserialize<DashboardMercadologicoDTO>(values.JsonValue);

                    foreach (var item in DTO.AnaliseLoja)
                    {
                        // If a returned LojaId has no match in DataLoja, First throws and the
                        // catch block shows the error toast.
                        item.NumeroLoja = DataLoja.Where(x => x.LojaId == item.LojaId).Select(x => x.NumeroLoja).First();
                    }

                    Data = DTO.AnaliseLoja.FirstOrDefault();

                    // Server time is EndQueryTime minus StartQueryTime; the final time runs from
                    // the click to now, e.g. 10:00:00.000 to 10:01:05.250 gives "01:05.250". The
                    // mm format drops whole hours.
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
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnAnalitycsHub", EToastLevel.Error);
            }
            finally
            {
                // Runs on every reply, failed or not, so the dialog never stays open after a
                // response.
                progressBar = false;
                DgTempo.Ocultar();

                StateHasChanged();
            }
        }

        /// <summary>
        /// Removes exactly the three handlers that OnInitializedAsync added.
        /// </summary>
        public void Dispose()
        {
            _hubClientState.OnChange -= StateHasChanged;

            _hubClientAppService.ReturnAnalitycsHub -= OnAnalitycsHub;

            _hubClientAppService.ReturnProgress -= OnProgress;
        }
        #endregion
    }
}

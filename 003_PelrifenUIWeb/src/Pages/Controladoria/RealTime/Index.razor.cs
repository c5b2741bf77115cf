/*
 * Drives a live point-of-sale sales dashboard. On load it fetches the active stores, restores or
 * seeds a filter kept in browser session storage, and calls Filtrar, which loads budget targets
 * per store and per category plus indicator values. Filtrar then asks the hub client for live
 * figures through LiveStart. The answers arrive later as hub events handled by OnVendaPdvLoja,
 * OnVendaPdvMercadologico and OnVendaPdvFinalizadora, which fold them into the lists bound to the
 * charts and grids. A live mode runs a repeating timer that calls LiveStart again every Tempo
 * minutes, and Dispose removes the hub subscriptions and the timer.
 */
using Pelrifen.Domain.Dtos;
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
using Syncfusion.Blazor.Charts;
using Syncfusion.Blazor.Grids;
using System.Collections.ObjectModel;
using System.Text.Json;
using System.Timers;

namespace Pelrifen.UI.Web.Pages.Controladoria.RealTime
{
    [Authorize(Roles = "Admin, PdvHoje")]
    [Route("/RealTime")]
    public partial class Index : ComponentBase, IDisposable
    {
        #region Inject

        /// <summary>
        /// Shared hub state: its OnChange event is wired to StateHasChanged, and IsDisable decides
        /// whether Filtrar may start a hub request.
        /// </summary>
        [Inject] HubClientState _hubClientState { get; set; }
        [Inject] IIndicadorApiService _indicadorApiService { get; set; }
        [Inject] IEmpresaApiService _empresaApiService { get; set; }
        [Inject] IRealTimeApiService _realTimeApiService { get; set; }
        [Inject] IHubClientAppService _hubClientAppService { get; set; }
        [Inject] NotificationAppService _notificationAppService { get; set; }
        [Inject] NavigationManager _navigation { get; set; }
        [Inject] IJSRuntime _js { get; set; }

        DialogBox DgFiltrar;
        DialogBox DgTempo;
        DialogBox DgConfigurar;
        Alerta AlertaOrcamentoDiaNaoExiste;
        Alerta AlertaOrcamentoNaoExiste;
        CustomValidation customValidation;

        #endregion Inject
        #region Propriedades
        /// <summary>
        /// Store numbers of the current filter joined with " | ", built by ExibirNumeroLojaFiltro
        /// for display.
        /// </summary>
        private string NumeroLoja { get; set; }

        /// <summary>
        /// Last progress index reported by the hub through OnProgress.
        /// </summary>
        private double ProgressValue { get; set; }
        /// <summary>
        /// Shows "Carregando..." from the moment Filtrar starts a hub request until OnVendaPdvLoja
        /// receives store data.
        /// </summary>
        private string BtSyncText { get; set; } = "Atualizar";
        /// <summary>
        /// Doubles as the live-mode state: "Live" means the timer is running, and both OnTimedEvent
        /// and BtIniciarPararClick test this exact text.
        /// </summary>
        private string BtLiveText { get; set; } = "Iniciar";       
        private string BtLiveIcon { get; set; } = "bar-live-start";

        /// <summary>
        /// Refresh interval in minutes; BtIniciarPararClick multiplies it by 60000, so the default
        /// 5 gives a 300000 ms timer.
        /// </summary>
        private double Tempo { get; set; } = 5;
        SfChart ChartLoja;
        SfChart ChartHora;
        SfChart ChartMargem;
        SfChart ChartMercadologico;
        SfGrid<RealTimeFinalizadoraDTO> GridFinalizadora;
        SfGrid<RealTimeMercadologicoDTO> GridMercadologico;
        /// <summary>
        /// Cleared while BtFiltrarConfirmarClick reloads data and set again in its finally block
        /// and in OnParametersSet.
        /// </summary>
        private bool isLayoutRender;
        private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; }
        /// <summary>
        /// Category ids found by the last successful category query; LiveStart sends nothing to the
        /// hub while this is null or empty.
        /// </summary>
        private IEnumerable<int> DataMercadologicoId { get; set; }
        private bool FinalizadoraChart { get; set; } = true;
        /// <summary>
        /// Used by OnVendaPdvMercadologico to redraw the category chart only while this view is
        /// active.
        /// </summary>
        private bool MercadologicoChart { get; set; } = false;
        private bool progressBar { get; set; } = false;
        private RealTimeDTO RealTimeDto { get; set; } = new();
        /// <summary>
        /// One row per store: Filtrar adds Meta and contribution targets, then each OnVendaPdvLoja
        /// call overwrites Venda and ValorContribuicao.
        /// </summary>
        private List<RealTimeLojaDTO> RealTimeLojaDto { get; set; } = [];
        private List<RealTimeHoraDTO> RealTimeHoraDto { get; set; } = [];
        private ObservableCollection<RealTimeFinalizadoraDTO> RealTimeFinalizadoraDto { get; set; } = [];
        private ObservableCollection<RealTimeMercadologicoDTO> RealTimeMercadologicoDto { get; set; } = [];
        /// <summary>
        /// Progress messages received for the current hub request; LiveStart clears it before each
        /// new request.
        /// </summary>
        private ObservableCollection<HubProgressDTO> hubProgressDto { get; set; } = [];
        /// <summary>
        /// Persisted as JSON in session storage under "filtroRealTime", so a reload of the page
        /// reuses the last confirmed filter.
        /// </summary>
        private RealTimeFilter SelectedFilter = new();
        #endregion
        #region OnInitializeAsync
        /// <summary>
        /// Handlers are subscribed before any data is requested so that hub replies started by
        /// Filtrar are not missed.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                _hubClientState.OnChange += StateHasChanged;
                _hubClientAppService.ReturnProgress += OnProgress;
                _hubClientAppService.ReturnPdvHojeLoja += OnVendaPdvLoja;
                _hubClientAppService.ReturnPdvHojeMercadologico += OnVendaPdvMercadologico;
                _hubClientAppService.ReturnPdvHojeFinalizadora += OnVendaPdvFinalizadora;

                // Shown for the whole initialization and hidden in the finally block even when an
                // exception is caught.
                progressBar = true;

                var response = await _empresaApiService.GetAsync("L,C,D,E", "A", true);

                if (response.IsSuccess)
                {
                    DataLoja = response.Value;
                    
                    // Default filter selects every returned store; it is replaced below if a saved
                    // filter exists.
                    SelectedFilter.LojasId = DataLoja.Select(x => x.LojaId).ToList();

                    //Verifica se existe filtro no Storage
                    if (await _js.GetFromSessionStorage("filtroRealTime") != null)
                    {
                        string filter = await _js.GetFromSessionStorage("filtroRealTime");

                        // The stored filter replaces the default object entirely, including its
                        // store list.
                        SelectedFilter = JsonSerializer.Deserialize<RealTimeFilter>(filter);
                    }
                    else
                    {
                        // On first visit the all-stores default is written so later loads find a
                        // saved filter.
                        await _js.SetInSessionStorage("filtroRealTime", JsonSerializer.Serialize(SelectedFilter));
                    }

                    await Filtrar(SelectedFilter);
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {response.StatusCode}", response.Message, response.StatusCode.CodeInToastLevel());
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
        #endregion
        #region OnParametersSet
        protected override void OnParametersSet()
        {
            isLayoutRender = true;
        }

        #endregion
        #region ExibirNumerosLojaNoFiltro
        private void ExibirNumeroLojaFiltro(List<int> lojasId)
        {
            // Keeps only stores of DataLoja whose LojaId is in the list, e.g. ids [2,5] with
            // numbers "02" and "05" give "02 | 05".
            NumeroLoja = string.Join(" | ", DataLoja.Where(x => lojasId.Contains(x.LojaId)).Select(x => x.NumeroLoja));
        }

        #endregion
        #region OnSelectedLoja
        private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
        {
            // Overwrites the filter's stores with the current selection; nothing is persisted
            // until the filter is confirmed.
            SelectedFilter.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
        }
        #endregion

        #region OnProgress
        /// <summary>
        /// Updates the shown progress and re-renders before logging the message in hubProgressDto.
        /// </summary>
        private void OnProgress(HubProgressDTO _hubProgressDto)
        {
            ProgressValue = _hubProgressDto.Index;

            StateHasChanged();

            hubProgressDto.Add(_hubProgressDto);
        }
        #endregion

        #region Filtrar
        /// <summary>
        /// Appends to RealTimeLojaDto and RealTimeMercadologicoDto without clearing them, so
        /// callers must clear those lists first, as BtFiltrarConfirmarClick does, or rows are
        /// duplicated. An empty store result shows the missing-budget alert and stops; a failed
        /// call shows a toast.
        /// </summary>
        private async Task Filtrar(RealTimeFilter filter)
        {
            try
            {
                var response = await _realTimeApiService.GetLojaAsync(filter);

                if (response.IsSuccess)
                {
                    if (response.Value.Count > 0)
                    {
                        // Targets are summed across all returned stores, e.g. budgets 1000 and 500
                        // give MetaVenda 1500.
                        RealTimeDto.MetaVenda = response.Value.Sum(x => x.OrcadoVendaLiquida);
                        RealTimeDto.MetaContribuicao = response.Value.Sum(x => x.OrcadoValorContribuicao);

                        // A zero total sales target means no daily budget, so the day-budget alert
                        // is shown, but loading continues.
                        if (RealTimeDto.MetaVenda == 0)
                        {
                            AlertaOrcamentoDiaNaoExiste.Exibir();
                        }

                        // The filter is narrowed to the stores that came back from the budget
                        // query, and later requests use that list.
                        SelectedFilter.LojasId = response.Value.Select(x => x.LojaId.Value).ToList();
                        ExibirNumeroLojaFiltro(SelectedFilter.LojasId);

                        foreach (var item in response.Value)
                        {
                            // Each store row starts with its targets only; actual sales are filled
                            // in later by OnVendaPdvLoja, matched by NumeroLoja.
                            RealTimeLojaDto.Add(new RealTimeLojaDTO()
                            {
                                NumeroLoja = item.NumeroLoja,
                                Meta = item.OrcadoVendaLiquida,
                                OrcadoValorContribuicao = item.OrcadoValorContribuicao,
                            });
                        }

                        // Category query uses the same filter; a failure only shows a toast and
                        // the rest of Filtrar still runs.
                        var responseMercadologico = await _realTimeApiService.GetMercadologicoAsync(filter);

                        if (responseMercadologico.IsSuccess)
                        {
                            if (responseMercadologico.Value.Count > 0)
                            {
                                foreach (var item in responseMercadologico.Value)
                                {
                                    RealTimeMercadologicoDto.Add(new RealTimeMercadologicoDTO()
                                    {
                                        MercadologicoId = item.MercadologicoId.Value,
                                        Mercadologico = item.Mercadologico,
                                        Meta = item.OrcadoVendaLiquida,
                                    });
                                }

                                // These ids are what LiveStart sends to the hub, so an empty
                                // category result leaves live requests unable to run.
                                DataMercadologicoId = responseMercadologico.Value.Select(x => x.MercadologicoId.Value).ToList();
                            }
                        }
                        else
                        {
                            _notificationAppService.ShowToast($"Status Code: {responseMercadologico.StatusCode}", responseMercadologico.Message, responseMercadologico.StatusCode.CodeInToastLevel());
                        }

                        // Indicators are requested for the narrowed store list, not for the stores
                        // originally selected.
                        var filterIndicador = new IndicadorFilter()
                        {
                            LojasId = SelectedFilter.LojasId
                        };

                        var responseIndicador = await _indicadorApiService.GetIndicadoresAsync(filterIndicador);

                        if (responseIndicador.IsSuccess)
                        {
                            if (responseIndicador.Value.Count > 0)
                            {
                                // Picks the indicator entry by Id; when no entry matches,
                                // FirstOrDefault yields the default of the value type.
                                RealTimeDto.IndicadorTicketMedio = responseIndicador.Value
                                    .Where(x => x.Id == 4)
                                    .Select(x => x.Valor).FirstOrDefault();

                                RealTimeDto.IndicadorQuantidadeCupom = (int)responseIndicador.Value
                                    .Where(x => x.Id == 5)
                                    .Select(x => x.Valor).FirstOrDefault();
                            }
                            else
                            {
                                // An empty indicator list resets both values so figures from a
                                // previous filter are not kept.
                                RealTimeDto.IndicadorTicketMedio = 0;
                                RealTimeDto.IndicadorQuantidadeCupom = 0;
                            }
                        }
                        else
                        {
                            _notificationAppService.ShowToast($"Status Code: {responseIndicador.StatusCode}", responseIndicador.Message, responseIndicador.StatusCode.CodeInToastLevel());
                        }

                        // Live figures are requested only when the hub is not disabled; otherwise
                        // only targets and indicators are shown.
                        if (_hubClientState.IsDisable == false)
                        {
                            BtSyncText = "Carregando...";

                            LiveStart();
                        }
                    }
                    else
                    {
                        AlertaOrcamentoNaoExiste.Exibir();
                    }
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {response.StatusCode}", response.Message, response.StatusCode.CodeInToastLevel());
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Error);
            }

        }
        #endregion

        #region Validar

        /// <summary>
        /// Returns true only when no rule fails; errors found are shown through the validation
        /// component, and an exception is toasted and also returns false.
        /// </summary>
        private bool ValidarCustom()
        {
            try
            {
                customValidation?.ClearErrors();

                Dictionary<string, List<string>> errors = [];

                // The only rule: at least one store must be selected.
                if (SelectedFilter.LojasId.Count == 0)
                {
                    errors.Add("LojasId", ["Selecione uma loja."]);
                }

                if (errors.Any())
                {
                    customValidation?.DisplayErrors(errors);
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
            }

            return false;
        }

        #endregion

        #region BtFiltrarConfirmarClick

        /// <summary>
        /// Validates first. On success it hides the dialog and alerts, clears every data list so
        /// Filtrar starts from empty, reloads, and only then saves the filter to session storage.
        /// </summary>
        private async Task BtFiltrarConfirmarClick()
        {
            try
            {
                isLayoutRender = false;
                progressBar = true;

                if (ValidarCustom())
                {
                    DgFiltrar.Ocultar();
                    AlertaOrcamentoDiaNaoExiste.Ocultar();
                    AlertaOrcamentoNaoExiste.Ocultar();

                    // Clearing here is what keeps Filtrar's appends from doubling rows on repeated
                    // filtering.
                    RealTimeDto.Clear();
                    RealTimeLojaDto.Clear();
                    RealTimeHoraDto.Clear();
                    RealTimeFinalizadoraDto.Clear();
                    RealTimeMercadologicoDto.Clear();

                    await Filtrar(SelectedFilter);

                    await _js.SetInSessionStorage("filtroRealTime", JsonSerializer.Serialize(SelectedFilter));
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
                isLayoutRender = true;
            }

        }
        #endregion
        #region BtFiltrarCancelarClick
        /// <summary>
        /// Closes the dialog without resetting SelectedFilter, so stores picked through
        /// OnSelectedLoja remain in the filter object.
        /// </summary>
        private void BtFiltrarCancelarClick()
        {
            DgFiltrar.Ocultar();
        }
        #endregion
        #region OnTimedEvent

        /// <summary>
        /// Raised by System.Timers.Timer on a thread-pool thread; it re-requests data only while
        /// live mode is on.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            if (BtLiveText == "Live")
            {
                LiveStart();
            }
        }

        #endregion
        #region OnVendaPdvLoja

        /// <summary>
        /// Rebuilds all store-level figures from the full set of rows sent by the hub; each call
        /// replaces the previous values rather than adding to them.
        /// </summary>
        private void OnVendaPdvLoja(ObservableCollection<VendaPdvLojaDTO> vendaPdvLojaDto)
        {
            try
            {
                RealTimeDto.VendaReal = vendaPdvLojaDto.Sum(x => x.VendaLiquida);
                // Contribution is net sales minus cost with tax, e.g. sales 1000 and cost 700 give
                // 300.
                RealTimeDto.ContribuicaoReal = RealTimeDto.VendaReal - vendaPdvLojaDto.Sum(x => x.CustoComImposto);
                RealTimeDto.QuantidadeCupom = vendaPdvLojaDto.Sum(x => x.QuantidadeCupom);
                // Guards against dividing by zero coupons; e.g. sales 1000 over 40 coupons gives
                // an average ticket of 25.
                RealTimeDto.ValorTicketMedio = RealTimeDto.QuantidadeCupom == 0 ? 0 : RealTimeDto.VendaReal / RealTimeDto.QuantidadeCupom;
                RealTimeDto.VendaComOferta = vendaPdvLojaDto.Sum(x => x.VendaComOferta);

                //Criar a lista de articipacao por loja
                var listRealTimeLojaDtoFiltro = (from vendaPdv in vendaPdvLojaDto
                                                 group vendaPdv by vendaPdv.Id_Loja into g
                                                 orderby g.Key
                                                 select new RealTimeLojaDTO
                                                 {
                                                     // Translates the grouped store id to its display
                                                     // number through DataLoja, because rows in
                                                     // RealTimeLojaDto are matched by NumeroLoja.
                                                     NumeroLoja = DataLoja.Where(x => x.LojaId == g.Key)
                                                           .Select(x => x.NumeroLoja)
                                                           .FirstOrDefault(),
                                                     Venda = g.Sum(x => x.VendaLiquida),
                                                     ValorContribuicao = g.Sum(x => x.VendaLiquida) - g.Sum(x => x.CustoComImposto),
                                                 }).ToList();

                // Only stores already listed by Filtrar are updated; a store with no matching live
                // rows gets 0 from Sum over nothing, and hub stores not in the list are ignored.
                foreach (var item in RealTimeLojaDto)
                {
                    item.Venda = listRealTimeLojaDtoFiltro.Where(x => x.NumeroLoja == item.NumeroLoja).Sum(x => x.Venda);
                    item.ValorContribuicao = listRealTimeLojaDtoFiltro.Where(x => x.NumeroLoja == item.NumeroLoja).Sum(x => x.ValorContribuicao);
                }

                // Replaces the hourly list with one row per distinct Hora in ascending order, so
                // later loop indices follow time order.
                RealTimeHoraDto = (from vendaPdv in vendaPdvLojaDto
                                   group vendaPdv by vendaPdv.Hora into g
                                   orderby g.Key
                                   select new RealTimeHoraDTO
                                   {
                                       Hora = g.Key,
                                       Venda = g.Sum(x => x.VendaLiquida),
                                   }).ToList();

                for (int i = 0; i < RealTimeHoraDto.Count; i++)
                {
                    // Running total: hours with sales 100, 50 and 30 get Saldo 100, 150 and 180.
                    RealTimeHoraDto[i].Saldo = i == 0 ? RealTimeHoraDto[i].Saldo = RealTimeHoraDto[i].Venda : RealTimeHoraDto[i - 1].Saldo + RealTimeHoraDto[i].Venda;
                    // Share of the day's sales for this hour as a two-decimal percentage, e.g. 50
                    // of 150 gives about 33.33% (format depends on culture); zero total shows
                    // "0%".
                    RealTimeHoraDto[i].LabelParticipacao = RealTimeDto.VendaReal == 0 ? "0%" : (RealTimeHoraDto[i].Venda / RealTimeDto.VendaReal).ToString("p2");
                }

                // Resets the sync button text set in Filtrar, marking that store data has arrived.
                BtSyncText = "Atualizar";

                ChartLoja.RefreshAsync();
                ChartMargem.RefreshAsync();

                StateHasChanged();
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnVendaPdvLoja", EToastLevel.Error);
            }
        }
        #endregion
        #region OnVendaPdvMercadologico

        /// <summary>
        /// Each category row keeps its target and has Venda replaced by the sum of matching hub
        /// rows, 0 when none match.
        /// </summary>
        private void OnVendaPdvMercadologico(ObservableCollection<VendaPdvMercadologicoDTO> vendaPdvMercadologicoDto)
        {
            try
            {
                //Resume a venda_liquida em RealTimeMercadologicoDto com base no idmercadologico da lista vendaPdvMercadologicoDto e armazenar o resultado em RealTimeMercadologicoDto
                foreach (var item in RealTimeMercadologicoDto)
                {
                    item.Venda = vendaPdvMercadologicoDto.Where(x => x.Id_Mercadologico == item.MercadologicoId).Sum(x => x.VendaLiquida);
                }

                // The chart is redrawn only when it exists and its view is selected; the grid
                // below is refreshed on every update.
                if (ChartMercadologico != null && MercadologicoChart == true)
                {
                    ChartMercadologico.RefreshAsync();
                }

                GridMercadologico.Refresh();
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnVendaPdvMercadologico", EToastLevel.Error);
            }
        }
        #endregion
        #region OnVendaPdvFinalizadora

        /// <summary>
        /// Rebuilds the payment list from scratch on every message. Participacao divides by
        /// whatever VendaReal the latest store update left, so it reflects the previous total if
        /// this message arrives first.
        /// </summary>
        private void OnVendaPdvFinalizadora(ObservableCollection<VendaPdvFinalizadoraDTO> vendaPdvFinalizadoraDto)
        {
            try
            {
                RealTimeFinalizadoraDto.Clear();

                foreach (var item in vendaPdvFinalizadoraDto)
                {
                    RealTimeFinalizadoraDto.Add(new RealTimeFinalizadoraDTO()
                    {
                        Descricao = item.Descricao,
                        Valor = item.Valor,
                        Participacao = RealTimeDto.VendaReal == 0 ? 0 : item.Valor / RealTimeDto.VendaReal,
                    });
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnVendaPdvFinalizadora", EToastLevel.Error);
            }
        }
        #endregion
        #region BtAtualizarClick
        /// <summary>
        /// Manual refresh: sends one hub request without changing live mode.
        /// </summary>
        private void BtAtualizarClick()
        {
            try
            {
                LiveStart();
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtAtualizarClick", EToastLevel.Error);
            }
        }

        #endregion
        #region LiveStart
        /// <summary>
        /// Sends the request for live data; results come back asynchronously through the hub
        /// events. Without category ids it shows the missing-budget alert and also leaves live
        /// mode, so the timer stops repeating failed requests.
        /// </summary>
        private void LiveStart()
        {
            try
            {
                if (DataMercadologicoId != null && DataMercadologicoId.Count() > 0)
                {
                    // Progress from the previous request is dropped so the log covers only this
                    // request.
                    hubProgressDto.Clear();

                    var parametroHubFilter = new ParametroHubFilter()
                    {
                        LojasId = SelectedFilter.LojasId,
                        MercadologicoId = DataMercadologicoId.ToList()
                    };

                    _hubClientAppService.GetPdvHoje(parametroHubFilter);
                }
                else
                {
                    AlertaOrcamentoNaoExiste.Exibir();

                    BtLiveText = "Iniciar";
                    BtLiveIcon = "bar-live-start";
                    _timer?.Dispose();
                    _timer = null;
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> LiveStart", EToastLevel.Error);
            }
        }

        #endregion
        #region BtIniciarPararClick

        /// <summary>
        /// Toggles live mode, using BtLiveText as the state. Stopping disposes the timer; starting
        /// creates a repeating timer of Tempo minutes and requests data at once instead of waiting
        /// a full interval.
        /// </summary>
        private void BtIniciarPararClick()
        {
            try
            {
                if (BtLiveText == "Live")
                {
                    BtLiveText = "Iniciar";
                    BtLiveIcon = "bar-live-start";
                    _timer?.Dispose();
                    _timer = null;
                }
                else
                {
                    BtLiveText = "Live";
                    BtLiveIcon = "bar-live-stop";

                    // Interval in milliseconds: Tempo minutes times 60000.
                    _timer = new System.Timers.Timer(Tempo * 60000);
                    _timer.Elapsed += OnTimedEvent;
                    // AutoReset keeps the timer firing every interval until it is disposed.
                    _timer.AutoReset = true;
                    _timer.Enabled = true;

                    LiveStart();
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtIniciarPararClick", EToastLevel.Error);
            }
        }

        #endregion
        #region Dispose
        /// <summary>
        /// Static, so a single timer is shared by every instance of this page.
        /// </summary>
        private static System.Timers.Timer _timer;
        /// <summary>
        /// Unsubscribes every handler added in OnInitializedAsync so the services no longer call
        /// into this component, then disposes the timer.
        /// </summary>
        public void Dispose()
        {
            _hubClientState.OnChange -= StateHasChanged;
            _hubClientAppService.ReturnPdvHojeLoja -= OnVendaPdvLoja;
            _hubClientAppService.ReturnPdvHojeMercadologico -= OnVendaPdvMercadologico;
            _hubClientAppService.ReturnPdvHojeFinalizadora -= OnVendaPdvFinalizadora;
            _hubClientAppService.ReturnProgress -= OnProgress;

            _timer?.Dispose();
        }
        #endregion
    }
}

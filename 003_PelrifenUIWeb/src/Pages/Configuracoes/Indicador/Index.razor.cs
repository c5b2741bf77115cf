/*
 * Blazor page, built as a hand-written render tree, for viewing and editing indicator values for
 * one selected month. On start it loads the store list and the Mercadologico KPI rows. Filtrar
 * then fills IndicadorOutputDto, which backs the cards, from the group-level rows, and fills
 * DataIndicadoresLoja from the per-store rows. Editing a cell in the per-store grid recomputes the
 * read-only cards as averages or sums across stores. Editing a cell in the Mercadologico grid
 * records that row's Id. BtSalvarClick turns the cards and store rows into Indicador records,
 * using the same numeric Ids that Filtrar reads, posts them, and then puts only the edited
 * Mercadologico rows.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace Pelrifen.UI.Web.Pages.Configuracoes.Indicador
{
    using Pelrifen.Domain.Entities;

    /// <summary>
    /// Access is limited to the three listed roles. The second route binds a date segment to
    /// Periodo through the datetime route constraint; the plain route leaves Periodo null, and
    /// OnInitializedAsync then uses the current time.
    /// </summary>
    [Authorize(Roles = "Admin, Config, ConfigIndicadores")]
    [Route("/Indicadores")]
    [Route("/Indicadores/{Periodo:datetime}")]
    public class Index : ComponentBase
    {                
        /// <summary>
        /// API clients for Mercadologico KPIs, stores and indicators. Each call returns an
        /// ApiResponseDTO, and its IsSuccess flag decides whether the page keeps the value or shows
        /// a toast with the status code and message.
        /// </summary>
        [Inject]
        private IMercadologicoApiService _mercadologicoApiService { get; set; }

        [Inject]
        private IEmpresaApiService? _empresaApiService { get; set; }

        [Inject]
        private IIndicadorApiService _indicadorApiService { get; set; }

        /// <summary>
        /// Every success, failure and exception on this page is reported as a toast through this
        /// service.
        /// </summary>
        [Inject]
        private NotificationAppService _notificationAppService { get; set; }

        [Inject]
        private NavigationManager _navigation { get; set; }

        /// <summary>
        /// Used only for browser-side calls: going back in history and opening the help page.
        /// </summary>
        [Inject]
        private IJSRuntime _js { get; set; }

        /// <summary>
        /// Read once in OnInitializedAsync, where a missing value becomes DateTime.Now. Later
        /// period changes are written to SelectedFilter.Periodo, not here.
        /// </summary>
        [Parameter]
        public DateTime? Periodo { get; set; }

        /// <summary>
        /// Group-level indicator rows from the last successful Filtrar. Each row's Id chooses which
        /// card value it fills.
        /// </summary>
        private IEnumerable<IndicadorDTO> Data { get; set; }

        /// <summary>
        /// Store list from the empresa API. It supplies the store Ids for the filter and the rows
        /// seeded into the per-store grid when a period has no saved store indicators. It is
        /// assigned only when that call succeeds.
        /// </summary>
        private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; }

        /// <summary>
        /// Backs every card on the page. The first four values are edited directly on their cards;
        /// the rest are read-only and are refreshed from the store rows by GridLojaEditSavedCell.
        /// </summary>
        private IndicadorOutputDTO IndicadorOutputDto { get; set; } = new IndicadorOutputDTO();

        /// <summary>
        /// Data source of the per-store grid, and the source of the per-store Indicador records
        /// that BtSalvarClick sends. Filtrar replaces it with a new list on each successful load.
        /// </summary>
        private List<IndicadorLojaDTO> DataIndicadoresLoja { get; set; } = new List<IndicadorLojaDTO>();

        /// <summary>
        /// Data source of the Mercadologico KPI grid. At save time, the edited rows are picked out
        /// of it by Id.
        /// </summary>
        private List<MercadologicoHierarquiaKpiDTO> DataMercadologico { get; set; } = new List<MercadologicoHierarquiaKpiDTO>();

        /// <summary>
        /// Ids of Mercadologico rows whose KPI value changed. Duplicates are skipped when adding,
        /// and nothing in this class removes an entry, so a recorded row is sent on every later
        /// save.
        /// </summary>
        private List<int> MercadologicoIdEditado { get; set; } = new List<int>();

        /// <summary>
        /// Query sent to the indicator API: the active store Ids and the selected period. Filtrar
        /// and BtSalvarClick both read it, so changing the period also changes the date stamped on
        /// saved records.
        /// </summary>
        private IndicadorFilter SelectedFilter = new IndicadorFilter();

        /// <summary>
        /// Editor for non-percentage store columns: a clear button, no spinner, and no value below
        /// 0.
        /// </summary>
        private IEditorSettings NumberEditParams = new NumericEditCellParams { Params = new NumericTextBoxModel<object> { ShowClearButton = true, ShowSpinButton = false, Min = 0 } };

        /// <summary>
        /// Editor for percentage columns in both grids. It matches NumberEditParams but caps the
        /// value at 100.
        /// </summary>
        private IEditorSettings PercentEditParams = new NumericEditCellParams { Params = new NumericTextBoxModel<object> { ShowClearButton = true, ShowSpinButton = false, Min = 0, Max = 100 } };

        /// <summary>
        /// True while loading or saving. It drives the ProgressBar component and the Save button's
        /// Disabled state, so the button cannot be pressed again while a save request is running.
        /// </summary>
        bool progressBar;

        /// <summary>
        /// Open state of the per-store dialog. The toolbar and card edit buttons set it to true,
        /// and the dialog clears it through VisibleChanged when closed.
        /// </summary>
        private bool VisualizarPorLoja { get; set; } = false;

        /// <summary>
        /// Open state of the Mercadologico dialog, handled the same way as VisualizarPorLoja.
        /// </summary>
        private bool VisualizarKpiMercadologico { get; set; } = false;

        /// <summary>
        /// Filled by a component reference capture when the per-store grid renders. The cell
        /// handlers call methods on it, and they run only from that grid's own events.
        /// </summary>
        SfGrid<IndicadorLojaDTO> GridLoja;

        /// <summary>
        /// Filled the same way by the Mercadologico grid and used only by that grid's cell
        /// handlers.
        /// </summary>
        SfGrid<MercadologicoHierarquiaKpiDTO> GridMercadologico;

        /// <summary>
        /// Loads the reference data, then the indicators. Blazor renders the page at the first
        /// await that does not complete at once, so the progress bar is already shown while the
        /// calls run. An API failure shows a toast and the load continues with the next call.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                Periodo = Periodo ?? DateTime.Now;

                // Requests stores with the "A" argument and a true flag. The filter then keeps
                // only stores whose Status is "A", while DataLoja keeps the whole response for
                // seeding grid rows.
                ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>?> empresaApiResponse = await _empresaApiService.GetAsync("A", true);

                if (empresaApiResponse.IsSuccess)
                {
                    DataLoja = empresaApiResponse.Value;
                    SelectedFilter.LojasId = DataLoja.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();
                    // The filter's period is set only on this success path. If the store call
                    // fails, Filtrar runs with whatever period IndicadorFilter starts with.
                    SelectedFilter.Periodo = Periodo.Value;
                }
                else
                {
                    // This failure toast shows the raw status code as its title. The Mercadologico
                    // branch below maps the code to a title through Conversion.CodeInTitle
                    // instead.
                    _notificationAppService.ShowToast($"Status Code: {empresaApiResponse.StatusCode}", empresaApiResponse.Message, Conversion.CodeInToastLevel(empresaApiResponse.StatusCode));
                }

                ApiResponseDTO<ICollection<MercadologicoHierarquiaKpiDTO>?> mercadologicoApiResponse = await _mercadologicoApiService.GetKpiAsync();

                if (mercadologicoApiResponse.IsSuccess)
                {
                    // ToList gives a List, the type of DataMercadologico, which the grid and the
                    // save step both read.
                    DataMercadologico = mercadologicoApiResponse.Value.ToList();
                }
                else
                {
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(mercadologicoApiResponse.StatusCode) ?? "", mercadologicoApiResponse.Message, Conversion.CodeInToastLevel(mercadologicoApiResponse.StatusCode));
                }

                // Runs after both loads so that Filtrar can seed empty per-store results from
                // DataLoja.
                await Filtrar(SelectedFilter);
            }
            catch (Exception ex)
            {
                // Catches exceptions from the two loads. The message and the inner exception are
                // joined with HTML line breaks and tagged with the event name so the toast shows
                // where the error happened.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.Error);
            }
            finally
            {
                // Runs even after an exception, so the progress bar is always switched off when
                // initialization ends.
                progressBar = false;
            }
        }

        /// <summary>
        /// Runs the query again with the current filter and leaves the filter unchanged.
        /// </summary>
        private async Task BtFiltrarClick()
        {
            await Filtrar(SelectedFilter);
        }        

        /// <summary>
        /// Setting the flag is enough to open the dialog. The button's EventCallback has this page
        /// as receiver, so the page re-renders and passes Visible = true to the dialog.
        /// </summary>
        private void BtIndicadoresLojasClick()
        {
            VisualizarPorLoja = true;
        }

        /// <summary>
        /// Opens the Mercadologico dialog the same way BtIndicadoresLojasClick opens the per-store
        /// one.
        /// </summary>
        private void BtIndicadoresMercadologicoClick()
        {
            VisualizarKpiMercadologico = true;
        }

        private void BtVoltarClick()
        {
            // Goes back one step in browser history; the returned task is discarded. Both Voltar
            // and Cancelar use this, so unsaved edits are left behind without a prompt.
            _ = _js.InvokeVoidAsync("history.go", -1);
        }

        private void BtAjudaClick()
        {
            // Opens the help page through the browser's window.open; the call is not awaited.
            _ = _js.InvokeVoidAsync("window.open", "https://ajuda.example/?docs=indicadores");
        }

        /// <summary>
        /// Handler for the month picker. It stores the new period in the filter and reloads both
        /// indicator sets for that month, so unsaved card and store-row edits are replaced by the
        /// loaded values.
        /// </summary>
        private async Task PeriodoValueChange(Syncfusion.Blazor.Calendars.ChangedEventArgs<DateTime> args)
        {
            SelectedFilter.Periodo = args.Value;
            await Filtrar(SelectedFilter);
        }

        /// <summary>
        /// Loads indicators for the filter in two requests: group-level rows for the cards, then
        /// per-store rows for the store grid. The second request runs even if the first fails. A
        /// failure leaves the previous values in place and shows a toast, and exceptions are caught
        /// here so callers never see them.
        /// </summary>
        private async Task Filtrar(IndicadorFilter filter)
        {
            try
            {
                ApiResponseDTO<ICollection<IndicadorDTO>?> apiResponse = await _indicadorApiService.GetIndicadoresAsync(filter);

                if (apiResponse.IsSuccess)
                {
                    Data = apiResponse.Value.ToList();

                    // A non-empty list fills each card by Id. An empty list sets every card to
                    // zero, so a period with nothing saved shows zeros rather than the previous
                    // period's values.
                    if (Data.Count() > 0)
                    {
                        // Each card reads the first row with its fixed Id, from 0 to 12.
                        // BtSalvarClick writes the same Ids, so a number changed here must also
                        // change there. A missing Id gives the default of Valor's type.
                        IndicadorOutputDto.MargemReserva = Data.Where(x => x.Id == 0).Select(x => x.Valor).FirstOrDefault();
                        IndicadorOutputDto.PercentualPerda = Data.Where(x => x.Id == 1).Select(x => x.Valor).FirstOrDefault();
                        IndicadorOutputDto.PercentualQuebra = Data.Where(x => x.Id == 2).Select(x => x.Valor).FirstOrDefault();
                        IndicadorOutputDto.PercentualConsumo = Data.Where(x => x.Id == 3).Select(x => x.Valor).FirstOrDefault();
                        IndicadorOutputDto.ValorTicketMedio = Data.Where(x => x.Id == 4).Select(x => x.Valor).FirstOrDefault();
                        IndicadorOutputDto.QuantidadeMediaCupom = Data.Where(x => x.Id == 5).Select(x => x.Valor).FirstOrDefault();
                        IndicadorOutputDto.TotalMetroQuadrado = Data.Where(x => x.Id == 6).Select(x => x.Valor).FirstOrDefault();
                        // The explicit int cast drops any fraction, so a stored 12.9 shows as 12
                        // employees.
                        IndicadorOutputDto.QuantidadeColaborador = (int)Data.Where(x => x.Id == 7).Select(x => x.Valor).FirstOrDefault();
                        IndicadorOutputDto.CompraVenda = Data.Where(x => x.Id == 8).Select(x => x.Valor).FirstOrDefault();
                        // Ids 11 and 12 are read before 9 and 10. The order of these lines has no
                        // effect because each line reads a different Id into a different property.
                        IndicadorOutputDto.FaturamentoMetroQuadrado = Data.Where(x => x.Id == 11).Select(x => x.Valor).FirstOrDefault();
                        IndicadorOutputDto.FaturamentoColaborador = Data.Where(x => x.Id == 12).Select(x => x.Valor).FirstOrDefault();
                        IndicadorOutputDto.MargemContribuicao = Data.Where(x => x.Id == 9).Select(x => x.Valor).FirstOrDefault();
                        IndicadorOutputDto.PercentualCMV = Data.Where(x => x.Id == 10).Select(x => x.Valor).FirstOrDefault();
                        
                    }
                    else
                    {
                        IndicadorOutputDto.MargemReserva = 0;
                        IndicadorOutputDto.PercentualPerda = 0;
                        IndicadorOutputDto.PercentualQuebra = 0;
                        IndicadorOutputDto.PercentualConsumo = 0;
                        IndicadorOutputDto.ValorTicketMedio = 0;
                        IndicadorOutputDto.QuantidadeMediaCupom = 0;
                        IndicadorOutputDto.TotalMetroQuadrado = 0;
                        IndicadorOutputDto.QuantidadeColaborador = 0;
                        IndicadorOutputDto.CompraVenda = 0;
                        IndicadorOutputDto.FaturamentoMetroQuadrado = 0;
                        IndicadorOutputDto.FaturamentoColaborador = 0;
                        IndicadorOutputDto.MargemContribuicao = 0;
                        IndicadorOutputDto.PercentualCMV = 0;
                    }
                }
                else
                {
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "", apiResponse.Message, Conversion.CodeInToastLevel(apiResponse.StatusCode));
                }

                // The per-store request uses the same filter, so its store Ids and period match
                // the group-level request above.
                var apiResponseLoja = await _indicadorApiService.GetIndicadoresLojaAsync(filter);

                if (apiResponseLoja.IsSuccess)
                {
                    DataIndicadoresLoja = apiResponseLoja.Value.ToList();

                    // With no stored rows for the period, one blank row is added for each store in
                    // DataLoja so the grid can still be filled in. Item, the grid's hidden key, is
                    // set to LojaId. Every other value keeps its default until edited.
                    if (DataIndicadoresLoja.Count == 0)
                    {
                        foreach (var item in DataLoja)
                        {
                            DataIndicadoresLoja.Add(new IndicadorLojaDTO { LojaId = item.LojaId, Item = item.LojaId, NumeroLoja = item.NumeroLoja });
                        }
                    }
                }
                else
                {
                    // Per-store failures are shown with the raw status code as the title, like the
                    // store-list failure in OnInitializedAsync.
                    _notificationAppService.ShowToast($"Status Code: {apiResponseLoja.StatusCode}", apiResponseLoja.Message, Conversion.CodeInToastLevel(apiResponseLoja.StatusCode));
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", Domain.Enums.EToastLevel.Error);
            }
        }

        /// <summary>
        /// Opens the editor of the cell the user selected, on the same click. The grid returns the
        /// selected row and cell index pairs; the first pair's cell index picks the field name from
        /// the grid's column list, and EditCellAsync opens that cell.
        /// </summary>
        private async Task GridLojaEditSingleClick(CellSelectEventArgs<IndicadorLojaDTO> args)
        {
            var CurrentEditIndexes = await GridLoja.GetSelectedRowCellIndexesAsync();
            int CurrentEditRowIndex = CurrentEditIndexes[0].Item1;
            int CurrentEditCellIndex = CurrentEditIndexes[0].Item2;
            var fields = await GridLoja.GetColumnFieldNamesAsync();
            await this.GridLoja.EditCellAsync(CurrentEditRowIndex, fields[CurrentEditCellIndex]);
        }

        /// <summary>
        /// Runs when a store cell's edit is saved. Convert.ToDecimal turns null into 0, so clearing
        /// a cell with the clear button counts as setting it to 0.
        /// </summary>
        private async Task GridLojaEditSavedCell(CellSaveArgs<IndicadorLojaDTO> args)
        {
            decimal anterior = Convert.ToDecimal(args.PreviousValue);
            decimal novo = Convert.ToDecimal(args.Value);

            // MargemContribuicao and PercentualCMV are kept as complements of 100: entering 30 in
            // one sets the other to 70. Entering 0 sets the other to 0, not 100. The result is
            // written straight to the edited row object.
            if (anterior != novo)
            {
                if (args.ColumnName == "MargemContribuicao")
                {
                    args.Data.PercentualCMV = novo > 0 ? 100 - novo : 0;
                }

                if (args.ColumnName == "PercentualCMV")
                {
                    args.Data.MargemContribuicao = novo > 0 ? 100 - novo : 0;
                }
            }

            // Ends the batch edit before the totals below read the rows.
            await GridLoja.EndEditAsync();

            // Recomputes the read-only cards from all store rows, using the same aggregate types
            // as the grid footer. Percentages, the average ticket and per-area and per-employee
            // revenue are averaged; coupon quantity, area and employee count are summed. For two
            // stores with CompraVenda 80 and 90 and with 10 and 15 employees, the cards show 85
            // and 25. This runs on every cell save, whether or not the value changed.
            IndicadorOutputDto.CompraVenda = DataIndicadoresLoja.Average(x => x.CompraVenda);
            IndicadorOutputDto.MargemContribuicao = DataIndicadoresLoja.Average(x => x.MargemContribuicao);
            IndicadorOutputDto.PercentualCMV = DataIndicadoresLoja.Average(x => x.PercentualCMV);
            IndicadorOutputDto.ValorTicketMedio = DataIndicadoresLoja.Average(x => x.TicketMedio);
            IndicadorOutputDto.QuantidadeMediaCupom = DataIndicadoresLoja.Sum(x => x.QuantidadeMediaCupom);
            IndicadorOutputDto.TotalMetroQuadrado = DataIndicadoresLoja.Sum(x => x.TotalMetroQuadrado);
            IndicadorOutputDto.FaturamentoMetroQuadrado = DataIndicadoresLoja.Average(x => x.FaturamentoMetroQuadrado);
            IndicadorOutputDto.QuantidadeColaborador = DataIndicadoresLoja.Sum(x => x.QuantidadeColaborador);
            IndicadorOutputDto.FaturamentoColaborador = DataIndicadoresLoja.Average(x => x.FaturamentoColaborador);
        }

        /// <summary>
        /// Same single-click editing as GridLojaEditSingleClick, for the Mercadologico grid and its
        /// captured reference.
        /// </summary>
        private async Task GridMercadologicoEditSingleClick(CellSelectEventArgs<MercadologicoHierarquiaKpiDTO> args)
        {
            var CurrentEditIndexes = await GridMercadologico.GetSelectedRowCellIndexesAsync();
            int CurrentEditRowIndex = CurrentEditIndexes[0].Item1;
            int CurrentEditCellIndex = CurrentEditIndexes[0].Item2;
            var fields = await GridMercadologico.GetColumnFieldNamesAsync();
            await this.GridMercadologico.EditCellAsync(CurrentEditRowIndex, fields[CurrentEditCellIndex]);
        }

        /// <summary>
        /// Records which Mercadologico rows changed, so BtSalvarClick sends only those rows.
        /// </summary>
        private async Task GridMercadologicoEditSavedCell(CellSaveArgs<MercadologicoHierarquiaKpiDTO> args)
        {
            decimal anterior = Convert.ToDecimal(args.PreviousValue);
            decimal novo = Convert.ToDecimal(args.Value);

            // Comparing as decimals ignores saves that leave the number the same, such as 5 saved
            // as 5.00, so that row is not marked as edited.
            if (anterior != novo)
            {
                if (!MercadologicoIdEditado.Contains(args.RowData.Id))
                {
                    MercadologicoIdEditado.Add(args.RowData.Id);
                }
            }

            // Ends the batch edit after the row is recorded.
            await GridMercadologico.EndEditAsync();
        }

        /// <summary>
        /// Saves the page in two requests: indicator records to the indicator API, then the edited
        /// Mercadologico KPI rows, if any. The second request runs even when the first fails, and
        /// each request shows its own toast.
        /// </summary>
        private async Task BtSalvarClick()
        {
            try
            {
                progressBar = true;                

                // Only the four cards edited directly are saved as group-level records, with no
                // LojaId set. The other card values are derived from the store rows and are not
                // sent as group-level records.
                List<Indicador> newData = new List<Indicador>()
                {
                    new Indicador{ Data = SelectedFilter.Periodo, Id = 0, Valor = IndicadorOutputDto.MargemReserva },
                    new Indicador{ Data = SelectedFilter.Periodo, Id = 1, Valor = IndicadorOutputDto.PercentualPerda },
                    new Indicador{ Data = SelectedFilter.Periodo, Id = 2, Valor = IndicadorOutputDto.PercentualQuebra },
                    new Indicador{ Data = SelectedFilter.Periodo, Id = 3, Valor = IndicadorOutputDto.PercentualConsumo }
                };

                // Each store adds nine records, with Ids 8, 9, 10, 4, 5, 6, 11, 7 and 12, all
                // stamped with the filter period. With three stores the request carries 4 + 27 =
                // 31 records.
                if (DataIndicadoresLoja.Count() > 0)
                {
                    foreach (var item in DataIndicadoresLoja)
                    {
                        Indicador indicadorCompraVenda = new Indicador { LojaId = item.LojaId, Id = 8, Data = SelectedFilter.Periodo, Valor = item.CompraVenda };
                        newData.Add(indicadorCompraVenda);

                        Indicador indicadorMargemContribuicao = new Indicador { LojaId = item.LojaId, Id = 9, Data = SelectedFilter.Periodo, Valor = item.MargemContribuicao };
                        newData.Add(indicadorMargemContribuicao);

                        Indicador indicadorPercentualCMV = new Indicador { LojaId = item.LojaId, Id = 10, Data = SelectedFilter.Periodo, Valor = item.PercentualCMV };
                        newData.Add(indicadorPercentualCMV);

                        Indicador indicadorTicketMedio = new Indicador { LojaId = item.LojaId, Id = 4, Data = SelectedFilter.Periodo, Valor = item.TicketMedio };
                        newData.Add(indicadorTicketMedio);

                        Indicador indicadorQuantidadeMediaCupom = new Indicador { LojaId = item.LojaId, Id = 5, Data = SelectedFilter.Periodo, Valor = item.QuantidadeMediaCupom };
                        newData.Add(indicadorQuantidadeMediaCupom);

                        Indicador indicadorTotalMetroQuadrado = new Indicador { LojaId = item.LojaId, Id = 6, Data = SelectedFilter.Periodo, Valor = item.TotalMetroQuadrado };
                        newData.Add(indicadorTotalMetroQuadrado);

                        Indicador indicadorFaturamentoMetroQuadrado = new Indicador { LojaId = item.LojaId, Id = 11, Data = SelectedFilter.Periodo, Valor = item.FaturamentoMetroQuadrado };
                        newData.Add(indicadorFaturamentoMetroQuadrado);

                        Indicador indicadorQuantidadeColaborador = new Indicador { LojaId = item.LojaId, Id = 7, Data = SelectedFilter.Periodo, Valor = item.QuantidadeColaborador };
                        newData.Add(indicadorQuantidadeColaborador);

                        Indicador indicadorFaturamentoColaborador = new Indicador { LojaId = item.LojaId, Id = 12, Data = SelectedFilter.Periodo, Valor = item.FaturamentoColaborador };
                        newData.Add(indicadorFaturamentoColaborador);
                    }
                }

                // The whole list goes in one request, and the outcome is reported by a single
                // toast.
                ApiResponseDTO<bool> apiResponse = await _indicadorApiService.PostAsync(newData);

                if (apiResponse.IsSuccess)
                {
                    _notificationAppService.ShowToast("Sucesso", apiResponse.Message, Domain.Enums.EToastLevel.Success);
                }
                else
                {
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "", apiResponse.Message, Conversion.CodeInToastLevel(apiResponse.StatusCode));
                }

                // Skipped when no KPI cell has changed since the page loaded.
                if (MercadologicoIdEditado.Count > 0)
                {
                    Collection<Mercadologico> mercadologico = new Collection<Mercadologico>();

                    // Sends only rows whose Id was recorded by GridMercadologicoEditSavedCell.
                    // Each row is copied field by field into a Mercadologico entity, with the
                    // three KPI values going to properties spelled PerdaKPI, QuebraKPI and
                    // ConsumoKPI.
                    foreach (var item in DataMercadologico.Where(x => MercadologicoIdEditado.Contains(x.Id)))
                    {
                        mercadologico.Add(new Mercadologico { Id = item.Id, Descricao = item.Descricao, Nivel = item.Nivel, PerdaKPI = item.PerdaKpi, QuebraKPI = item.QuebraKpi, ConsumoKPI = item.ConsumoKpi });
                    }

                    ApiResponseDTO<bool> apiResponseMercadologico = await _mercadologicoApiService.PutKpiAsync(mercadologico);

                    if (apiResponseMercadologico.IsSuccess)
                    {
                        _notificationAppService.ShowToast("Sucesso", apiResponseMercadologico.Message, Domain.Enums.EToastLevel.Success);
                    }
                    else
                    {
                        // As with the store calls, this failure toast uses the raw status code as
                        // its title.
                        _notificationAppService.ShowToast($"Status Code: {apiResponseMercadologico.StatusCode}", apiResponseMercadologico.Message, Conversion.CodeInToastLevel(apiResponseMercadologico.StatusCode));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from either request end here and are tagged with this event name. The
                // finally block still clears the progress bar.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", Domain.Enums.EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }

        /// <summary>
        /// Builds the whole page in code. Sequence numbers are literals that rise through this
        /// method. Helpers called more than once open a region at the caller's number, so each call
        /// can reuse numbers from 0 inside without clashing in the renderer's diff.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Configurações | <b>Indicadores</b></span></div>");

            builder.OpenComponent<ProgressBar>(1);
            // The same flag also sets Disabled on the Save button further down, so the bar and the
            // button change together.
            builder.AddComponentParameter(2, "Exibir", progressBar);
            builder.CloseComponent();

            // Modal per-store dialog with a close icon. VisibleChanged writes the dialog's own
            // close back into VisualizarPorLoja; without it the flag would stay true, and the edit
            // buttons, which only set it to true, could not reopen the dialog.
            builder.OpenComponent<SfDialog>(3);
            builder.AddComponentParameter(4, "IsModal", true);
            builder.AddComponentParameter(5, "ShowCloseIcon", true);
            builder.AddComponentParameter(6, "Visible", VisualizarPorLoja);
            builder.AddComponentParameter(7, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => VisualizarPorLoja = value));
            builder.AddComponentParameter(8, "ChildContent", new RenderFragment(dialogo =>
            {
                dialogo.OpenComponent<DialogTemplates>(0);
                dialogo.AddComponentParameter(1, "Header", new RenderFragment(cabecalho => cabecalho.AddContent(0, " Indicadores por Loja ")));
                // The dialog body is the store grid from BuildGridLoja, built in a separate
                // fragment with its own sequence numbers starting from 0.
                dialogo.AddComponentParameter(2, "Content", new RenderFragment(BuildGridLoja));
                dialogo.CloseComponent();
            }));
            builder.CloseComponent();

            // Modal Mercadologico dialog, wired the same way as the per-store dialog but bound to
            // VisualizarKpiMercadologico.
            builder.OpenComponent<SfDialog>(9);
            builder.AddComponentParameter(10, "IsModal", true);
            builder.AddComponentParameter(11, "ShowCloseIcon", true);
            builder.AddComponentParameter(12, "Visible", VisualizarKpiMercadologico);
            builder.AddComponentParameter(13, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => VisualizarKpiMercadologico = value));
            builder.AddComponentParameter(14, "ChildContent", new RenderFragment(dialogo =>
            {
                dialogo.OpenComponent<DialogTemplates>(0);
                dialogo.AddComponentParameter(1, "Header", new RenderFragment(cabecalho => cabecalho.AddContent(0, " Indicadores Por Mercadológico ")));
                dialogo.AddComponentParameter(2, "Content", new RenderFragment(BuildGridMercadologico));
                dialogo.CloseComponent();
            }));
            builder.CloseComponent();

            // Toolbar with back navigation, the two dialog buttons, the month picker and help. The
            // items come from BuildToolbarItens.
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "toolbar-container");
            builder.OpenComponent<SfToolbar>(22);
            builder.AddComponentParameter(23, "Width", "100%");
            builder.AddComponentParameter(24, "ChildContent", new RenderFragment(toolbar =>
            {
                toolbar.OpenComponent<ToolbarItems>(0);
                toolbar.AddComponentParameter(1, "ChildContent", new RenderFragment(BuildToolbarItens));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "container-fluid");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "row");

            // The first four cards pass editarPorLoja false and minimoZero true: they are edited
            // here, cannot go below 0, and are saved as group-level records. The description is
            // raw markup, so its bold tags render as HTML.
            AddCardIndicador(builder, 40, "i-metrica-margem-reserva", "% Margem de Reserva",
                "-O Indicador da <b>margem de reserva</b> tem a finalidade de abater da <b>margem de contribuição</b> os índices de <b>perda</b>, <b>quebra</b> e <b>lucro esperado</b>, determinando o <b>limite saudável de despesas</b>.", false,
                campo => AddCampoNumerico(campo, "n2", true, false, IndicadorOutputDto.MargemReserva, value => IndicadorOutputDto.MargemReserva = value, () => IndicadorOutputDto.MargemReserva));

            AddCardIndicador(builder, 41, "i-analytics-perda", "% Perda", "-Indicador da média máxima de perda.", false,
                campo => AddCampoNumerico(campo, "n2", true, false, IndicadorOutputDto.PercentualPerda, value => IndicadorOutputDto.PercentualPerda = value, () => IndicadorOutputDto.PercentualPerda));

            AddCardIndicador(builder, 42, "i-analytics-quebra", "% Quebra", "-Indicador da média máxima de quebra.", false,
                campo => AddCampoNumerico(campo, "n2", true, false, IndicadorOutputDto.PercentualQuebra, value => IndicadorOutputDto.PercentualQuebra = value, () => IndicadorOutputDto.PercentualQuebra));

            AddCardIndicador(builder, 43, "i-analytics-consumo", "% Consumo", "-Indicador da média máxima de consumo.", false,
                campo => AddCampoNumerico(campo, "n2", true, false, IndicadorOutputDto.PercentualConsumo, value => IndicadorOutputDto.PercentualConsumo = value, () => IndicadorOutputDto.PercentualConsumo));

            // From here on, each card is read-only and has an edit button that opens the per-store
            // dialog. Its value comes from Filtrar or from the store-grid recalculation. Format c2
            // shows currency with two decimals, n0 shows whole numbers.
            AddCardIndicador(builder, 44, "i-analytics-marcador", "% Compra x Venda", "-Indicador do percentual máximo de compra x venda.", true,
                campo => AddCampoNumerico(campo, "n2", false, true, IndicadorOutputDto.CompraVenda, value => IndicadorOutputDto.CompraVenda = value, () => IndicadorOutputDto.CompraVenda));

            AddCardIndicador(builder, 45, "i-analytics-margem", "% Margem de Contribuição", "-Indicador do percentual mínimo da margem de contribuição.", true,
                campo => AddCampoNumerico(campo, "n2", false, true, IndicadorOutputDto.MargemContribuicao, value => IndicadorOutputDto.MargemContribuicao = value, () => IndicadorOutputDto.MargemContribuicao));

            AddCardIndicador(builder, 46, "i-analytics-cmv", "% C.M.V.", "-Indicador do percentual máximo do C.M.V.", true,
                campo => AddCampoNumerico(campo, "n2", false, true, IndicadorOutputDto.PercentualCMV, value => IndicadorOutputDto.PercentualCMV = value, () => IndicadorOutputDto.PercentualCMV));

            AddCardIndicador(builder, 47, "i-analytics-ticket", "Valor Ticket Médio", "-Indicador do valor de ticket médio do grupo.", true,
                campo => AddCampoNumerico(campo, "c2", false, true, IndicadorOutputDto.ValorTicketMedio, value => IndicadorOutputDto.ValorTicketMedio = value, () => IndicadorOutputDto.ValorTicketMedio));

            // The coupon card is the only read-only card that also sets a minimum of zero; the
            // minimum applies only to typed input, which Readonly blocks.
            AddCardIndicador(builder, 48, "i-analytics-cupom", "Quantidade Média Cupom", "-Indicador da quantidade média diária de cupom do grupo.", true,
                campo => AddCampoNumerico(campo, "n0", true, true, IndicadorOutputDto.QuantidadeMediaCupom, value => IndicadorOutputDto.QuantidadeMediaCupom = value, () => IndicadorOutputDto.QuantidadeMediaCupom));

            AddCardIndicador(builder, 49, "i-metrica-metroquadrado", "Total Metro² das Lojas", "-Informação do total de metro quadrado das lojas.", true,
                campo => AddCampoNumerico(campo, "n0", false, true, IndicadorOutputDto.TotalMetroQuadrado, value => IndicadorOutputDto.TotalMetroQuadrado = value, () => IndicadorOutputDto.TotalMetroQuadrado));

            AddCardIndicador(builder, 50, "i-analytics-metro", "Faturamento por Metro²", "-Indicador do faturamento por metro quadrado.", true,
                campo => AddCampoNumerico(campo, "c2", false, true, IndicadorOutputDto.FaturamentoMetroQuadrado, value => IndicadorOutputDto.FaturamentoMetroQuadrado = value, () => IndicadorOutputDto.FaturamentoMetroQuadrado));

            AddCardIndicador(builder, 51, "i-metrica-colaborador", "Total Colaboradores", "-Informação do total de colaboradores.", true,
                campo => AddCampoNumerico(campo, "n0", false, true, IndicadorOutputDto.QuantidadeColaborador, value => IndicadorOutputDto.QuantidadeColaborador = value, () => IndicadorOutputDto.QuantidadeColaborador));

            AddCardIndicador(builder, 52, "i-analytics-colab", "Faturamento por Colaborador", "-Indicador de faturamento por colaborador.", true,
                campo => AddCampoNumerico(campo, "c2", false, true, IndicadorOutputDto.FaturamentoColaborador, value => IndicadorOutputDto.FaturamentoColaborador = value, () => IndicadorOutputDto.FaturamentoColaborador));

            // The last card has no value field, only a description and an edit button for the
            // Mercadologico dialog, so it is built inline rather than through AddCardIndicador.
            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class", "col-12 col-md-4 col-xl-3 mb-3");
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "card h-100");
            AddCabecalhoCard(builder, 57, "i-analytics-pqc", "Perda, Quebra e Consumo por Mercadológico");
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "card-body");
            builder.OpenElement(60, "small");
            builder.AddAttribute(61, "class", "text-muted");
            builder.AddContent(62, "-Informe os indicadores de performance por mercadológicos de perda, quebra e consumo.\n");
            AddBotaoEditar(builder, 63, BtIndicadoresMercadologicoClick);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Footer row with Save and Cancel. flex-row-reverse lines them up from the right-hand
            // side.
            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "col-md-12 mb-3");
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "card");
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "card-footer");
            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "row row-cols-auto d-flex flex-row-reverse");
            builder.OpenElement(78, "div");

            builder.OpenComponent<SfButton>(79);
            builder.AddComponentParameter(80, "CssClass", "e-primary");
            builder.AddComponentParameter(81, "IconCss", "icon-btn icon-btn-salvar");
            // The EventCallback has this page as receiver, so the page re-renders once the save
            // finishes and the button is enabled again after progressBar is cleared.
            builder.AddComponentParameter(82, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtSalvarClick));
            builder.AddComponentParameter(83, "Disabled", progressBar);
            builder.AddComponentParameter(84, "ChildContent", new RenderFragment(conteudo => conteudo.AddContent(0, "Salvar")));
            builder.CloseComponent();

            builder.OpenComponent<SfButton>(85);
            builder.AddComponentParameter(86, "CssClass", "e-secundary");
            builder.AddComponentParameter(87, "IconCss", "icon-btn icon-btn-cancelar");
            // Cancel only navigates back. It does not restore any edited value.
            builder.AddComponentParameter(88, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtVoltarClick));
            builder.AddComponentParameter(89, "ChildContent", new RenderFragment(conteudo => conteudo.AddContent(0, "Cancelar")));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Closes the row and container-fluid divs opened before the cards.
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Adds the toolbar items in display order. The date-picker item uses sequence numbers 3
        /// and 4 directly in this builder, so the help button's region starts at 5.
        /// </summary>
        private void BuildToolbarItens(RenderTreeBuilder builder)
        {
            AddToolbarBotao(builder, 0, "Voltar", "bar bar-voltar", null, BtVoltarClick, false);
            AddToolbarBotao(builder, 1, "Idicadores por Loja", "bar bar-alterar", "Por Loja", BtIndicadoresLojasClick, false);
            AddToolbarBotao(builder, 2, "Idicadores por Mercadológico", "bar bar-alterar", "Por Mercadológico", BtIndicadoresMercadologicoClick, false);

            builder.OpenComponent<ToolbarItem>(3);
            builder.AddComponentParameter(4, "Template", new RenderFragment(template =>
            {
                // Month picker: setting Start and Depth to the year view lets the user pick only a
                // month, shown as the full month name and year. Value is passed one way; a new
                // choice reaches the page through PeriodoValueChange. There is no clear button
                // because the value is a non-nullable DateTime.
                template.OpenComponent<SfDatePicker<DateTime>>(0);
                template.AddComponentParameter(1, "Value", SelectedFilter.Periodo);
                template.AddComponentParameter(2, "Format", "MMMM yyyy");
                template.AddComponentParameter(3, "Start", CalendarView.Year);
                template.AddComponentParameter(4, "Depth", CalendarView.Year);
                template.AddComponentParameter(5, "ShowClearButton", false);
                template.AddComponentParameter(6, "FloatLabelType", FloatLabelType.Never);
                template.AddComponentParameter(7, "ChildContent", new RenderFragment(eventos =>
                {
                    eventos.OpenComponent<DatePickerEvents<DateTime>>(0);
                    eventos.AddComponentParameter(1, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Calendars.ChangedEventArgs<DateTime>>(this, PeriodoValueChange));
                    eventos.CloseComponent();
                }));
                template.CloseComponent();
            }));
            builder.CloseComponent();

            AddToolbarBotao(builder, 5, "Ajuda", "bar bar-ajuda", null, BtAjudaClick, true);
        }

        /// <summary>
        /// Adds one toolbar button as a templated item. Right alignment is added only when
        /// requested, which only the help button does. A null texto gives an icon-only button that
        /// relies on the tooltip.
        /// </summary>
        private void AddToolbarBotao(RenderTreeBuilder builder, int sequence, string tooltip, string icone, string? texto, Action onClick, bool alinharDireita)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ToolbarItem>(0);
            builder.AddComponentParameter(1, "TooltipText", tooltip);

            if (alinharDireita)
            {
                builder.AddComponentParameter(2, "Align", ItemAlign.Right);
            }

            builder.AddComponentParameter(3, "Template", new RenderFragment(template =>
            {
                template.OpenComponent<SfButton>(0);
                template.AddComponentParameter(1, "CssClass", "e-outline e-custom");
                template.AddComponentParameter(2, "IconCss", icone);
                template.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));

                // Without ChildContent the SfButton shows only its icon, which is how Voltar and
                // Ajuda appear.
                if (texto != null)
                {
                    template.AddComponentParameter(4, "ChildContent", new RenderFragment(conteudo => conteudo.AddContent(0, texto)));
                }

                template.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Store grid with no paging or filtering, so every store is in one scrolling list. The
        /// reference capture fills GridLoja for the cell handlers.
        /// </summary>
        private void BuildGridLoja(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<IndicadorLojaDTO>>(0);
            builder.AddComponentParameter(1, "DataSource", DataIndicadoresLoja);
            builder.AddComponentParameter(2, "Height", "calc(100vh - 300px) !important");
            builder.AddComponentParameter(3, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddComponentParameter(4, "AllowPaging", false);
            builder.AddComponentParameter(5, "AllowSorting", true);
            builder.AddComponentParameter(6, "AllowResizing", true);
            builder.AddComponentParameter(7, "AllowFiltering", false);
            builder.AddComponentParameter(8, "EnableHover", true);
            builder.AddComponentParameter(9, "AllowSelection", true);
            builder.AddComponentParameter(10, "ChildContent", new RenderFragment(BuildGridLojaConteudo));
            // The capture delegate receives the component as object, hence the cast to the
            // concrete grid type.
            builder.AddComponentReferenceCapture(11, grid => GridLoja = (SfGrid<IndicadorLojaDTO>)grid);
            builder.CloseComponent();
        }

        /// <summary>
        /// Store grid contents: edit settings, cell events, the empty-state message, the columns
        /// and a footer row of aggregates.
        /// </summary>
        private void BuildGridLojaConteudo(RenderTreeBuilder builder)
        {
            AddConfiguracoesEdicao(builder, 0);

            builder.OpenComponent<GridEvents<IndicadorLojaDTO>>(1);
            builder.AddComponentParameter(2, "CellSelected", EventCallback.Factory.Create<CellSelectEventArgs<IndicadorLojaDTO>>(this, GridLojaEditSingleClick));
            builder.AddComponentParameter(3, "CellSaved", EventCallback.Factory.Create<CellSaveArgs<IndicadorLojaDTO>>(this, GridLojaEditSavedCell));
            builder.CloseComponent();

            // This text shows whenever the list is empty. That includes the case where DataLoja
            // was empty, so no rows were seeded.
            AddTemplateSemRegistros(builder, 4, "Carregando dados, aguarde...");

            builder.OpenComponent<GridColumns>(5);
            builder.AddComponentParameter(6, "ChildContent", new RenderFragment(colunas =>
            {
                // The hidden Item column is the key the grid uses to match edited rows. Filtrar
                // seeds it with LojaId when it creates blank rows.
                colunas.OpenComponent<GridColumn>(0);
                colunas.AddComponentParameter(1, "Field", "Item");
                colunas.AddComponentParameter(2, "IsPrimaryKey", true);
                colunas.AddComponentParameter(3, "Visible", false);
                colunas.CloseComponent();

                colunas.OpenComponent<GridColumn>(4);
                // The store number is shown but cannot be edited, so batch editing can change only
                // the indicator columns.
                colunas.AddComponentParameter(5, "Field", "NumeroLoja");
                colunas.AddComponentParameter(6, "HeaderText", "Loja");
                colunas.AddComponentParameter(7, "Width", "100");
                colunas.AddComponentParameter(8, "HeaderTextAlign", TextAlign.Center);
                colunas.AddComponentParameter(9, "TextAlign", TextAlign.Center);
                colunas.AddComponentParameter(10, "AllowEditing", false);
                colunas.CloseComponent();

                // Percentage columns use PercentEditParams (0 to 100); the others use
                // NumberEditParams (0 and up). Format d3 pads integers to three digits, so 7 shows
                // as 007.
                AddColunaLoja(colunas, 11, "CompraVenda", "% Compra x Venda", "n2", PercentEditParams);
                AddColunaLoja(colunas, 12, "MargemContribuicao", "% Margem de Contribuição", "n2", PercentEditParams);
                AddColunaLoja(colunas, 13, "PercentualCMV", "% C.M.V.", "n2", PercentEditParams);
                AddColunaLoja(colunas, 14, "TicketMedio", "Vlr. Ticket Médio", "c2", NumberEditParams);
                AddColunaLoja(colunas, 15, "QuantidadeMediaCupom", "Quantidade Média Cupom", "n0", NumberEditParams);
                AddColunaLoja(colunas, 16, "TotalMetroQuadrado", "Total Metro²", "n1", NumberEditParams);
                AddColunaLoja(colunas, 17, "FaturamentoMetroQuadrado", "Faturamento por Metro²", "c2", NumberEditParams);
                AddColunaLoja(colunas, 18, "QuantidadeColaborador", "Quantidade Colaboradores", "d3", NumberEditParams);
                AddColunaLoja(colunas, 19, "FaturamentoColaborador", "Faturamento por Colaborador", "c2", NumberEditParams);
            }));
            builder.CloseComponent();

            // Footer aggregates for each column. The Average and Sum choices match the card
            // recalculation in GridLojaEditSavedCell; NumeroLoja shows the row count.
            builder.OpenComponent<GridAggregates>(7);
            builder.AddComponentParameter(8, "ChildContent", new RenderFragment(agregados =>
            {
                agregados.OpenComponent<GridAggregate>(0);
                agregados.AddComponentParameter(1, "ChildContent", new RenderFragment(agregado =>
                {
                    agregado.OpenComponent<GridAggregateColumns>(0);
                    agregado.AddComponentParameter(1, "ChildContent", new RenderFragment(colunas =>
                    {
                        AddColunaAgregada(colunas, 0, "NumeroLoja", AggregateType.Count, "d2");
                        AddColunaAgregada(colunas, 1, "CompraVenda", AggregateType.Average, "n2");
                        AddColunaAgregada(colunas, 2, "MargemContribuicao", AggregateType.Average, "n2");
                        AddColunaAgregada(colunas, 3, "PercentualCMV", AggregateType.Average, "n2");
                        AddColunaAgregada(colunas, 4, "TicketMedio", AggregateType.Average, "c2");
                        AddColunaAgregada(colunas, 5, "QuantidadeMediaCupom", AggregateType.Sum, "n0");
                        AddColunaAgregada(colunas, 6, "TotalMetroQuadrado", AggregateType.Sum, "n1");
                        AddColunaAgregada(colunas, 7, "FaturamentoMetroQuadrado", AggregateType.Average, "n2");
                        AddColunaAgregada(colunas, 8, "QuantidadeColaborador", AggregateType.Sum, "d3");
                        AddColunaAgregada(colunas, 9, "FaturamentoColaborador", AggregateType.Average, "n2");
                    }));
                    agregado.CloseComponent();
                }));
                agregados.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Mercadologico grid with pages of 25 rows and column filters. It is captured into
        /// GridMercadologico for the cell handlers.
        /// </summary>
        private void BuildGridMercadologico(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<MercadologicoHierarquiaKpiDTO>>(0);
            builder.AddComponentParameter(1, "DataSource", DataMercadologico);
            builder.AddComponentParameter(2, "Height", "calc(100vh - 450px) !important");
            builder.AddComponentParameter(3, "AllowPaging", true);
            builder.AddComponentParameter(4, "AllowSorting", true);
            builder.AddComponentParameter(5, "AllowResizing", true);
            builder.AddComponentParameter(6, "AllowFiltering", true);
            builder.AddComponentParameter(7, "EnableHover", true);
            builder.AddComponentParameter(8, "AllowSelection", true);
            builder.AddComponentParameter(9, "ChildContent", new RenderFragment(BuildGridMercadologicoConteudo));
            builder.AddComponentReferenceCapture(10, grid => GridMercadologico = (SfGrid<MercadologicoHierarquiaKpiDTO>)grid);
            builder.CloseComponent();
        }

        private void BuildGridMercadologicoConteudo(RenderTreeBuilder builder)
        {
            AddConfiguracoesEdicao(builder, 0);

            builder.OpenComponent<GridEvents<MercadologicoHierarquiaKpiDTO>>(1);
            builder.AddComponentParameter(2, "CellSelected", EventCallback.Factory.Create<CellSelectEventArgs<MercadologicoHierarquiaKpiDTO>>(this, GridMercadologicoEditSingleClick));
            builder.AddComponentParameter(3, "CellSaved", EventCallback.Factory.Create<CellSaveArgs<MercadologicoHierarquiaKpiDTO>>(this, GridMercadologicoEditSavedCell));
            builder.CloseComponent();

            builder.OpenComponent<GridPageSettings>(4);
            builder.AddComponentParameter(5, "PageSize", 25);
            builder.CloseComponent();

            // Rows start sorted ascending by MercadologicoId; the user can still sort by other
            // columns.
            builder.OpenComponent<GridSortSettings>(6);
            builder.AddComponentParameter(7, "ChildContent", new RenderFragment(ordenacao =>
            {
                ordenacao.OpenComponent<GridSortColumns>(0);
                ordenacao.AddComponentParameter(1, "ChildContent", new RenderFragment(colunas =>
                {
                    colunas.OpenComponent<GridSortColumn>(0);
                    colunas.AddComponentParameter(1, "Field", "MercadologicoId");
                    colunas.AddComponentParameter(2, "Direction", SortDirection.Ascending);
                    colunas.CloseComponent();
                }));
                ordenacao.CloseComponent();
            }));
            builder.CloseComponent();

            AddTemplateSemRegistros(builder, 8, "Não há dados para exibir");

            builder.OpenComponent<GridColumns>(9);
            builder.AddComponentParameter(10, "ChildContent", new RenderFragment(colunas =>
            {
                // Id is the row key, and it is the value stored in MercadologicoIdEditado. Format
                // d4 pads it, so 42 shows as 0042.
                colunas.OpenComponent<GridColumn>(0);
                colunas.AddComponentParameter(1, "Field", "Id");
                colunas.AddComponentParameter(2, "HeaderText", "ID");
                colunas.AddComponentParameter(3, "Width", "60");
                colunas.AddComponentParameter(4, "Format", "d4");
                colunas.AddComponentParameter(5, "HeaderTextAlign", TextAlign.Center);
                colunas.AddComponentParameter(6, "TextAlign", TextAlign.Center);
                colunas.AddComponentParameter(7, "AllowEditing", false);
                colunas.AddComponentParameter(8, "IsPrimaryKey", true);
                colunas.CloseComponent();

                colunas.OpenComponent<GridColumn>(9);
                colunas.AddComponentParameter(10, "Field", "MercadologicoId");
                colunas.AddComponentParameter(11, "HeaderText", "ID Mercadológico");
                colunas.AddComponentParameter(12, "Width", "100");
                colunas.AddComponentParameter(13, "HeaderTextAlign", TextAlign.Center);
                colunas.AddComponentParameter(14, "TextAlign", TextAlign.Left);
                colunas.AddComponentParameter(15, "AllowEditing", false);
                // Each descriptive column has its own filter operator: MercadologicoId matches by
                // prefix, Descricao by substring, and Nivel by exact value.
                colunas.AddComponentParameter(16, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.StartsWith });
                colunas.CloseComponent();

                colunas.OpenComponent<GridColumn>(17);
                colunas.AddComponentParameter(18, "Field", "Descricao");
                colunas.AddComponentParameter(19, "HeaderText", "Descrição");
                colunas.AddComponentParameter(20, "Width", "400");
                colunas.AddComponentParameter(21, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                colunas.AddComponentParameter(22, "AllowEditing", false);
                colunas.CloseComponent();

                colunas.OpenComponent<GridColumn>(23);
                colunas.AddComponentParameter(24, "Field", "Nivel");
                colunas.AddComponentParameter(25, "HeaderText", "Nível");
                colunas.AddComponentParameter(26, "Width", "50");
                colunas.AddComponentParameter(27, "Format", "d2");
                colunas.AddComponentParameter(28, "HeaderTextAlign", TextAlign.Center);
                colunas.AddComponentParameter(29, "TextAlign", TextAlign.Center);
                colunas.AddComponentParameter(30, "AllowEditing", false);
                colunas.AddComponentParameter(31, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Equal });
                colunas.CloseComponent();

                // Only these three KPI columns are editable in this grid; every other column sets
                // AllowEditing false.
                AddColunaKpi(colunas, 32, "PerdaKpi", "% KPI Perda");
                AddColunaKpi(colunas, 33, "QuebraKpi", "% KPI Quebra");
                AddColunaKpi(colunas, 34, "ConsumoKpi", "% KPI Consumo.");
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shared by both grids. Selection mode Both allows cell selection, which the CellSelected
        /// handlers read through GetSelectedRowCellIndexesAsync. Batch mode is on, adding and
        /// deleting are off, and no confirm dialog appears.
        /// </summary>
        private static void AddConfiguracoesEdicao(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridSelectionSettings>(0);
            builder.AddComponentParameter(1, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Both);
            builder.CloseComponent();

            builder.OpenComponent<GridEditSettings>(2);
            builder.AddComponentParameter(3, "AllowAdding", false);
            builder.AddComponentParameter(4, "AllowDeleting", false);
            builder.AddComponentParameter(5, "AllowEditing", true);
            builder.AddComponentParameter(6, "AllowNextRowEdit", true);
            builder.AddComponentParameter(7, "Mode", EditMode.Batch);
            builder.AddComponentParameter(8, "ShowConfirmDialog", false);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shows mensagem as raw markup inside a grid-no-data div when the grid has no rows, so the
        /// text must not contain unintended HTML.
        /// </summary>
        private static void AddTemplateSemRegistros(RenderTreeBuilder builder, int sequence, string mensagem)
        {
            RenderFragment<EmptyRecordTemplateContext> template = context => conteudo => conteudo.AddMarkupContent(0, $"<div class=\"grid-no-data\">{mensagem}</div>");

            builder.OpenRegion(sequence);
            builder.OpenComponent<GridTemplates>(0);
            builder.AddComponentParameter(1, "EmptyRecordTemplate", template);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds a right-aligned numeric store column with a fixed width of 120, using the given
        /// display format and editor limits.
        /// </summary>
        private static void AddColunaLoja(RenderTreeBuilder builder, int sequence, string field, string headerText, string format, IEditorSettings editorSettings)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "HeaderText", headerText);
            builder.AddComponentParameter(3, "Width", "120");
            builder.AddComponentParameter(4, "HeaderTextAlign", TextAlign.Center);
            builder.AddComponentParameter(5, "TextAlign", TextAlign.Right);
            builder.AddComponentParameter(6, "Format", format);
            builder.AddComponentParameter(7, "EditorSettings", editorSettings);
            builder.AddComponentParameter(8, "EditType", EditType.NumericEdit);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// An instance method because it reads the PercentEditParams field. KPI columns are typed
        /// as decimals, shown with two decimals and limited to 0 to 100 when edited.
        /// </summary>
        private void AddColunaKpi(RenderTreeBuilder builder, int sequence, string field, string headerText)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "HeaderText", headerText);
            builder.AddComponentParameter(3, "Width", "90");
            builder.AddComponentParameter(4, "HeaderTextAlign", TextAlign.Right);
            builder.AddComponentParameter(5, "TextAlign", TextAlign.Right);
            builder.AddComponentParameter(6, "Type", ColumnType.Decimal);
            builder.AddComponentParameter(7, "Format", "n2");
            builder.AddComponentParameter(8, "EditorSettings", PercentEditParams);
            builder.AddComponentParameter(9, "EditType", EditType.NumericEdit);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds one footer aggregate for a field, with its own display format, separate from the
        /// column's format.
        /// </summary>
        private static void AddColunaAgregada(RenderTreeBuilder builder, int sequence, string field, AggregateType tipo, string format)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridAggregateColumn>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "Type", tipo);
            builder.AddComponentParameter(3, "Format", format);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Writes the card header as raw markup, with the icon class and title inserted unescaped.
        /// </summary>
        private static void AddCabecalhoCard(RenderTreeBuilder builder, int sequence, string icone, string titulo)
        {
            builder.AddMarkupContent(sequence, $"<div class=\"card-header\"><i class=\"{icone}\"></i>\n<span>{titulo}</span></div>");
        }

        /// <summary>
        /// Icon-only edit button. The EventCallback's receiver is this page, so the page re-renders
        /// after the click and the dialog flag set by onClick takes effect.
        /// </summary>
        private void AddBotaoEditar(RenderTreeBuilder builder, int sequence, Action onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfButton>(0);
            builder.AddComponentParameter(1, "title", "Editar");
            builder.AddComponentParameter(2, "CssClass", "e-outline e-custom");
            builder.AddComponentParameter(3, "IconCss", "bar bar-alterar");
            builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps campo in the card layout. With editarPorLoja true, the field takes ten columns and
        /// an edit button that opens the per-store dialog takes the remaining two.
        /// </summary>
        private void AddCardIndicador(RenderTreeBuilder builder, int sequence, string icone, string titulo, string descricao, bool editarPorLoja, RenderFragment campo)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12 col-md-4 col-xl-3 mb-3");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card h-100");
            AddCabecalhoCard(builder, 4, icone, titulo);
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "card-body");

            if (editarPorLoja)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "row");
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "col-10");
                builder.AddContent(11, campo);
                builder.CloseElement();
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "col-2");
                AddBotaoEditar(builder, 14, BtIndicadoresLojasClick);
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.AddContent(15, campo);
            }

            // The description is added as raw markup after the field, so its tags render as HTML.
            builder.AddMarkupContent(16, $"<small class=\"text-muted\">{descricao}</small>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds a numeric text box bound to one card value. TValue is inferred from the value
        /// argument, and the given format controls how the value is displayed.
        /// </summary>
        private void AddCampoNumerico<TValue>(RenderTreeBuilder builder, string format, bool minimoZero, bool somenteLeitura, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression)
        {
            builder.OpenComponent<SfNumericTextBox<TValue>>(0);
            builder.AddComponentParameter(1, "Format", format);

            if (minimoZero)
            {
                // default(TValue) is 0 for numeric value types, so this sets a minimum of zero.
                builder.AddComponentParameter(2, "Min", default(TValue));
            }

            // Read-only boxes also hide the spin buttons, so a derived card value cannot be
            // changed from its card.
            if (somenteLeitura)
            {
                builder.AddComponentParameter(3, "ShowSpinButton", false);
                builder.AddComponentParameter(4, "Readonly", true);
            }

            // Value, ValueChanged and ValueExpression together form a two-way binding.
            // ValueChanged writes the new value back through setValue into IndicadorOutputDto.
            builder.AddComponentParameter(5, "Value", value);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddComponentParameter(7, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }
    }
}

/*
 * Blazor page for editing one store's daily forecast receipts over a whole month. The render tree
 * is built by hand in code: a header, a toolbar, a batch-editing grid and two action buttons.
 * OnInitializedAsync turns the route values into a filter for the whole month and loads the rows
 * into Data, which the grid binds to. Edits to the receipt forecast recompute the daily and
 * running balances in memory and enable the buttons. "Recalcular e Salvar" sends every row's
 * forecast to the API and returns to the list; "Cancelar" reloads the rows from the API.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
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
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;

namespace Pelrifen.UI.Web.Pages.Controladoria.Monitoramento.Financeiro
{
    /// <summary>
    /// Only users in the Admin or FinanceiroEditar role reach the page; Periodo must parse as a
    /// DateTime or the route does not match.
    /// </summary>
    [Authorize(Roles = "Admin, FinanceiroEditar")]
    [Route("/Monitoramento/Financeiro/EditarDiaMes/{LojaId}/{NumeroLoja}/{Periodo:datetime}")]
    public class EditarDiaMes : ComponentBase
    {
        /// <summary>
        /// Raw route segment; OnInitializedAsync converts it with StringToListInt before it goes
        /// into the filter.
        /// </summary>
        [Parameter] public string LojaId { get; set; }
        /// <summary>
        /// Shown only in the breadcrumb; it takes no part in the data request.
        /// </summary>
        [Parameter] public string NumeroLoja { get; set; }
        /// <summary>
        /// Only its year and month are used; the day part is ignored when the filter range is
        /// built.
        /// </summary>
        [Parameter] public DateTime Periodo { get; set; }
        [Inject] private IEmpresaApiService _empresaApiService { get; set; }
        [Inject] private IMonitoramentoFinanceiroApiService _monitoramentoFinanceiroApiService { get; set; }
        [Inject] private NotificationAppService _notificationAppService { get; set; }
        [Inject] private NavigationManager _navigation { get; set; }
        [Inject] private IJSRuntime _js { get; set; }
        /// <summary>
        /// Drives the ProgressBar component; set while loading or saving and cleared in finally
        /// blocks.
        /// </summary>
        private bool progressBar;
        /// <summary>
        /// Null until the first load returns; the grid then shows its empty template. The order of
        /// the list matters, because the running balance in EditSavedCell is accumulated in list
        /// order.
        /// </summary>
        private List<MonitoramentoFinanceiroEditarDTO> Data { get; set; }
        /// <summary>
        /// Built once in OnInitializedAsync and reused unchanged by the cancel reload, the save
        /// call and the export file name.
        /// </summary>
        private MonitoramentoFinanceiroEditarFilter SelectedFilter = new MonitoramentoFinanceiroEditarFilter();
        /// <summary>
        /// Starts true so both footer buttons are off until a cell value actually changes; saving
        /// and cancelling set it back to true.
        /// </summary>
        private bool DisabledEditar { get; set; } = true;
        /// <summary>
        /// Assigned through the component reference capture after the first render, so it is null
        /// until the grid exists; every handler that uses it runs from grid or button events, after
        /// that point.
        /// </summary>
        private SfGrid<MonitoramentoFinanceiroEditarDTO> Grid;
        /// <summary>
        /// Numeric editor for the one editable column: minimum 0, so negative forecasts cannot be
        /// typed; no spinner; a clear button is shown.
        /// </summary>
        private IEditorSettings NumberEditParams = new NumericEditCellParams
        {
            Params = new NumericTextBoxModel<object>() { ShowClearButton = true, ShowSpinButton = false, Min = 0 }
        };

        /// <summary>
        /// Sequence numbers are hard-coded literals that Blazor uses to diff renders, so each one
        /// must stay unique and unchanged between renders; new elements need new numbers, not
        /// renumbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Breadcrumb: page title, store number, and the period shown as month/year.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "breadcrumb-page");
            builder.OpenElement(2, "span");
            builder.AddContent(3, "Monitoramento Financeiro | ");
            builder.AddMarkupContent(4, "<b>Editar</b> | Loja: ");
            builder.OpenElement(5, "b");
            builder.AddContent(6, NumeroLoja);
            builder.CloseElement();
            builder.AddMarkupContent(7, " | Período: ");
            builder.OpenElement(8, "b");
            builder.AddContent(9, Periodo.ToString("MM/yyyy"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Re-rendered with the current progressBar value; it appears only on renders that
            // happen while the flag is true.
            builder.OpenComponent<ProgressBar>(10);
            builder.AddAttribute(11, "Exibir", progressBar);
            builder.CloseComponent();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "toolbar-container");
            builder.OpenComponent<SfToolbar>(14);
            builder.AddAttribute(15, "Width", "100%");
            // Toolbar of three items: back on the left, export and help aligned right.
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<ToolbarItems>(17);
                toolbar.AddAttribute(18, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<ToolbarItem>(19);
                    items.AddAttribute(20, "TooltipText", "Voltar");
                    items.AddAttribute(21, "Template", (RenderFragment)(item =>
                    {
                        item.OpenComponent<SfButton>(22);
                        item.AddAttribute(23, "CssClass", "e-outline e-custom");
                        item.AddAttribute(24, "IconCss", "bar-voltar");
                        item.AddAttribute(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                        {
                            // Plain client-side navigation back to the monitoring list, without a
                            // forced reload; unsaved edits in Data are dropped.
                            _navigation.NavigateTo("/Monitoramento/Financeiro", false, false);
                        }));
                        item.CloseComponent();
                    }));
                    items.CloseComponent();

                    items.OpenComponent<ToolbarItem>(26);
                    items.AddAttribute(27, "TooltipText", "Exporta xlsx");
                    items.AddAttribute(28, "Align", ItemAlign.Right);
                    items.AddAttribute(29, "Template", (RenderFragment)(item =>
                    {
                        item.OpenComponent<SfButton>(30);
                        item.AddAttribute(31, "CssClass", "e-outline e-custom");
                        item.AddAttribute(32, "IconCss", "bar bar-exportar-xls");
                        // Exports through the grid reference; see BtExportarXlsClick.
                        item.AddAttribute(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtExportarXlsClick));
                        item.CloseComponent();
                    }));
                    items.CloseComponent();

                    items.OpenComponent<ToolbarItem>(34);
                    items.AddAttribute(35, "TooltipText", "Ajuda");
                    items.AddAttribute(36, "Align", ItemAlign.Right);
                    items.AddAttribute(37, "Template", (RenderFragment)(item =>
                    {
                        item.OpenComponent<SfButton>(38);
                        item.AddAttribute(39, "CssClass", "e-outline e-custom");
                        item.AddAttribute(40, "IconCss", "bar-ajuda");
                        // Opens the help page in a new browser window through JS interop, because
                        // Blazor cannot call window.open directly.
                        item.AddAttribute(41, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await _js.InvokeVoidAsync("window.open", $"https://docs.example/?docs=monitoramento-financeiro")));
                        item.CloseComponent();
                    }));
                    items.CloseComponent();
                }));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "grid-container");
            builder.OpenComponent<SfGrid<MonitoramentoFinanceiroEditarDTO>>(44);
            // Data is passed again on every render, so replacing the list (as the cancel button
            // does) rebinds the grid.
            builder.AddAttribute(45, "DataSource", Data);
            // Fixed height keeps the grid inside the viewport, leaving room for the header,
            // toolbar and footer buttons.
            builder.AddAttribute(46, "Height", "calc(100vh - 285px) !important");
            builder.AddAttribute(47, "Width", "100%");
            builder.AddAttribute(48, "AllowPaging", true);
            builder.AddAttribute(49, "AllowSelection", false);
            builder.AddAttribute(50, "AllowSorting", true);
            builder.AddAttribute(51, "AllowFiltering", true);
            builder.AddAttribute(52, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridSelectionSettings>(53);
                // Cell selection is needed: the CellSelected event is what EditSingleClick uses to
                // open an editor on one click.
                grid.AddAttribute(54, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Both);
                grid.CloseComponent();

                // Batch mode holds edits in the grid until EndEditAsync; no rows can be added or
                // deleted, only existing days changed. The confirm dialog is off, so leaving a
                // cell needs no extra click.
                grid.OpenComponent<GridEditSettings>(55);
                grid.AddAttribute(56, "AllowAdding", false);
                grid.AddAttribute(57, "AllowDeleting", false);
                grid.AddAttribute(58, "AllowEditing", true);
                grid.AddAttribute(59, "AllowNextRowEdit", true);
                grid.AddAttribute(60, "Mode", EditMode.Batch);
                grid.AddAttribute(61, "ShowConfirmDialog", false);
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<MonitoramentoFinanceiroEditarDTO>>(62);
                // Called for each aggregate cell during Excel export, so the footer sums come out
                // as values.
                grid.AddAttribute(63, "ExcelAggregateTemplateInfo", new Action<ExcelAggregateEventArgs>(ExcelAggregateTemplateInfoHandler));
                grid.AddAttribute(64, "QueryCellInfo", EventCallback.Factory.Create<QueryCellInfoEventArgs<MonitoramentoFinanceiroEditarDTO>>(this, CustomizeCell));
                grid.AddAttribute(65, "RowDataBound", EventCallback.Factory.Create<RowDataBoundEventArgs<MonitoramentoFinanceiroEditarDTO>>(this, RowBound));
                // Together with the selection settings, this makes a single click open the editor,
                // with no double click needed.
                grid.AddAttribute(66, "CellSelected", EventCallback.Factory.Create<CellSelectEventArgs<MonitoramentoFinanceiroEditarDTO>>(this, EditSingleClick));
                // Fires after each batch cell save; this is where balances are recomputed.
                grid.AddAttribute(67, "CellSaved", EventCallback.Factory.Create<CellSaveArgs<MonitoramentoFinanceiroEditarDTO>>(this, EditSavedCell));
                grid.CloseComponent();

                grid.OpenComponent<GridTemplates>(68);
                // Shown whenever the grid has no rows, including while Data is still null during
                // the first load.
                grid.AddAttribute(69, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
                {
                    empty.AddMarkupContent(70, "<div class=\"grid-no-data\">Carregando dados, aguarde...</div>");
                }));
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(71);
                grid.AddAttribute(72, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(73);
                    columns.AddAttribute(74, "Field", nameof(MonitoramentoFinanceiroEditarDTO.Dia));
                    columns.AddAttribute(75, "HeaderText", "DIA");
                    columns.AddAttribute(76, "Width", "120");
                    columns.AddAttribute(77, "AutoFit", true);
                    // Dia is the primary key; EditSavedCell passes it to SetRowDataAsync to find
                    // the row to refresh, so each day must appear only once.
                    columns.AddAttribute(78, "IsPrimaryKey", true);
                    columns.AddAttribute(79, "HeaderTextAlign", TextAlign.Center);
                    columns.AddAttribute(80, "TextAlign", TextAlign.Center);
                    columns.AddAttribute(81, "AllowEditing", false);
                    columns.AddAttribute(82, "Type", ColumnType.Date);
                    // Date column with day/month and weekday abbreviation; read-only.
                    columns.AddAttribute(83, "Format", "dd/MM ddd");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(84);
                    // The only editable column; its value feeds SaldoDia and is the only figure
                    // sent on save.
                    columns.AddAttribute(85, "Field", nameof(MonitoramentoFinanceiroEditarDTO.TotalPrevisaoRecebimento));
                    columns.AddAttribute(86, "HeaderText", "Vlr. Recebimentos (Previsão)");
                    columns.AddAttribute(87, "Width", "220");
                    columns.AddAttribute(88, "HeaderTextAlign", TextAlign.Center);
                    columns.AddAttribute(89, "TextAlign", TextAlign.Right);
                    columns.AddAttribute(90, "Type", ColumnType.Decimal);
                    columns.AddAttribute(91, "Format", "n2");
                    columns.AddAttribute(92, "EditorSettings", NumberEditParams);
                    columns.AddAttribute(93, "EditType", EditType.NumericEdit);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(94);
                    columns.AddAttribute(95, "Field", nameof(MonitoramentoFinanceiroEditarDTO.RealizadoPagamentoDespesa));
                    columns.AddAttribute(96, "HeaderText", "Vlr. Despesas (Real)");
                    columns.AddAttribute(97, "Width", "160");
                    columns.AddAttribute(98, "HeaderTextAlign", TextAlign.Center);
                    columns.AddAttribute(99, "TextAlign", TextAlign.Right);
                    columns.AddAttribute(100, "AllowEditing", false);
                    columns.AddAttribute(101, "Type", ColumnType.Decimal);
                    columns.AddAttribute(102, "Format", "n2");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(103);
                    columns.AddAttribute(104, "Field", nameof(MonitoramentoFinanceiroEditarDTO.RealizadoPagamentoFornecedor));
                    columns.AddAttribute(105, "HeaderText", "Vlr. Fornecedores (Real)");
                    columns.AddAttribute(106, "Width", "200");
                    columns.AddAttribute(107, "HeaderTextAlign", TextAlign.Center);
                    columns.AddAttribute(108, "TextAlign", TextAlign.Right);
                    columns.AddAttribute(109, "AllowEditing", false);
                    columns.AddAttribute(110, "Type", ColumnType.Decimal);
                    columns.AddAttribute(111, "Format", "n2");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(112);
                    columns.AddAttribute(113, "Field", nameof(MonitoramentoFinanceiroEditarDTO.SaldoDia));
                    columns.AddAttribute(114, "HeaderText", "Saldo Dia");
                    columns.AddAttribute(115, "Width", "160");
                    columns.AddAttribute(116, "HeaderTextAlign", TextAlign.Center);
                    columns.AddAttribute(117, "TextAlign", TextAlign.Right);
                    columns.AddAttribute(118, "AllowEditing", false);
                    columns.AddAttribute(119, "Type", ColumnType.Decimal);
                    columns.AddAttribute(120, "Format", "n2");
                    // Custom cell template; because it is a template column, the export sets
                    // IncludeTemplateColumn so the column still appears in the sheet.
                    columns.AddAttribute(121, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var e = context as MonitoramentoFinanceiroEditarDTO;
                        // Sign picks the style: positive green, negative red, zero plain. For
                        // example 250 renders as green 250.00 and -30 as red -30.00.
                        if (e.SaldoDia > 0)
                        {
                            cell.OpenElement(122, "i");
                            cell.AddAttribute(123, "class", "text-success");
                            cell.AddContent(124, e.SaldoDia.ToString("n2"));
                            cell.CloseElement();
                        }
                        else if (e.SaldoDia < 0)
                        {
                            cell.OpenElement(125, "i");
                            cell.AddAttribute(126, "class", "text-danger");
                            cell.AddContent(127, e.SaldoDia.ToString("n2"));
                            cell.CloseElement();
                        }
                        else
                        {
                            cell.OpenElement(128, "span");
                            cell.AddContent(129, e.SaldoDia.ToString("n2"));
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(130);
                    columns.AddAttribute(131, "Field", nameof(MonitoramentoFinanceiroEditarDTO.SaldoAcumulado));
                    columns.AddAttribute(132, "HeaderText", "Saldo Acumulado");
                    columns.AddAttribute(133, "Width", "160");
                    columns.AddAttribute(134, "HeaderTextAlign", TextAlign.Center);
                    columns.AddAttribute(135, "TextAlign", TextAlign.Right);
                    columns.AddAttribute(136, "AllowEditing", false);
                    columns.AddAttribute(137, "Type", ColumnType.Decimal);
                    columns.AddAttribute(138, "Format", "n2");
                    columns.CloseComponent();
                }));
                grid.CloseComponent();

                // Footer sums for the forecast and the two read-only payment columns; the balance
                // columns have no footer.
                grid.OpenComponent<GridAggregates>(139);
                grid.AddAttribute(140, "ChildContent", (RenderFragment)(aggregates =>
                {
                    aggregates.OpenComponent<GridAggregate>(141);
                    aggregates.AddAttribute(142, "ChildContent", (RenderFragment)(aggregate =>
                    {
                        aggregate.OpenComponent<GridAggregateColumns>(143);
                        aggregate.AddAttribute(144, "ChildContent", (RenderFragment)(aggregateColumns =>
                        {
                            aggregateColumns.OpenComponent<GridAggregateColumn>(145);
                            aggregateColumns.AddAttribute(146, "Field", nameof(MonitoramentoFinanceiroEditarDTO.TotalPrevisaoRecebimento));
                            aggregateColumns.AddAttribute(147, "Type", AggregateType.Sum);
                            aggregateColumns.AddAttribute(148, "Format", "n2");
                            // The footer template shows the raw Sum from the aggregate context,
                            // not the n2 string.
                            aggregateColumns.AddAttribute(149, "FooterTemplate", (RenderFragment<object>)(context => footer =>
                            {
                                var x = context as AggregateTemplateContext;
                                footer.OpenElement(150, "span");
                                footer.AddContent(151, x.Sum);
                                footer.CloseElement();
                            }));
                            aggregateColumns.CloseComponent();

                            aggregateColumns.OpenComponent<GridAggregateColumn>(152);
                            aggregateColumns.AddAttribute(153, "Field", nameof(MonitoramentoFinanceiroEditarDTO.RealizadoPagamentoDespesa));
                            aggregateColumns.AddAttribute(154, "Type", AggregateType.Sum);
                            aggregateColumns.AddAttribute(155, "Format", "n2");
                            aggregateColumns.AddAttribute(156, "FooterTemplate", (RenderFragment<object>)(context => footer =>
                            {
                                var y = context as AggregateTemplateContext;
                                footer.OpenElement(157, "span");
                                footer.AddContent(158, y.Sum);
                                footer.CloseElement();
                            }));
                            aggregateColumns.CloseComponent();

                            aggregateColumns.OpenComponent<GridAggregateColumn>(159);
                            aggregateColumns.AddAttribute(160, "Field", nameof(MonitoramentoFinanceiroEditarDTO.RealizadoPagamentoFornecedor));
                            aggregateColumns.AddAttribute(161, "Type", AggregateType.Sum);
                            aggregateColumns.AddAttribute(162, "Format", "n2");
                            aggregateColumns.AddAttribute(163, "FooterTemplate", (RenderFragment<object>)(context => footer =>
                            {
                                var z = context as AggregateTemplateContext;
                                footer.OpenElement(164, "span");
                                footer.AddContent(165, z.Sum);
                                footer.CloseElement();
                            }));
                            aggregateColumns.CloseComponent();
                        }));
                        aggregate.CloseComponent();
                    }));
                    aggregates.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Stores the grid instance in Grid so event handlers can call its edit, selection and
            // export methods.
            builder.AddComponentReferenceCapture(166, reference => Grid = (SfGrid<MonitoramentoFinanceiroEditarDTO>)reference);
            builder.CloseComponent();

            builder.OpenElement(167, "div");
            builder.AddAttribute(168, "class", "col-md-12 mt-1 mb-2");
            builder.OpenElement(169, "div");
            builder.AddAttribute(170, "class", "card");
            builder.OpenElement(171, "div");
            builder.AddAttribute(172, "class", "card-footer");
            builder.OpenElement(173, "div");
            builder.AddAttribute(174, "class", "row row-cols-auto d-flex flex-row-reverse");
            builder.OpenElement(175, "div");
            builder.OpenComponent<SfButton>(176);
            builder.AddAttribute(177, "CssClass", "e-primary");
            builder.AddAttribute(178, "IconCss", "icon-btn icon-btn-calcular");
            builder.AddAttribute(179, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtRecalcularSalvarClick));
            // Both buttons follow DisabledEditar: off until a value changes, and off again after a
            // save or cancel.
            builder.AddAttribute(180, "Disabled", DisabledEditar);
            builder.AddAttribute(181, "ChildContent", (RenderFragment)(button =>
            {
                button.AddContent(182, "Recalcular e Salvar");
            }));
            builder.CloseComponent();
            builder.OpenComponent<SfButton>(183);
            builder.AddAttribute(184, "CssClass", "e-secundary");
            builder.AddAttribute(185, "IconCss", "icon-btn icon-btn-cancelar");
            builder.AddAttribute(186, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtCancelarClick));
            builder.AddAttribute(187, "Disabled", DisabledEditar);
            builder.AddAttribute(188, "ChildContent", (RenderFragment)(button =>
            {
                button.AddContent(189, "Cancelar");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Inline style that shades the grid's alternate rows.
            builder.AddMarkupContent(190, "<style>\n    .e-grid .e-row.e-altrow { \n        background-color: #f5f5f5; \n    }\n</style>");
        }

        /// <summary>
        /// Loads the month's rows once when the component starts; any failure ends in a toast and
        /// leaves Data null.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Set before the first await, so the first render (which happens while the call is
                // pending) shows the progress bar.
                progressBar = true;

                SelectedFilter.LojasId = LojaId.StringToListInt();
                // The range spans the whole month of Periodo: for a 30-day month DiaInicial is day
                // 1 and DiaFinal is day 30, both at midnight.
                SelectedFilter.DiaInicial = new DateTime(Periodo.Year, Periodo.Month, 1);
                SelectedFilter.DiaFinal = new DateTime(Periodo.Year, Periodo.Month, DateTime.DaysInMonth(Periodo.Year, Periodo.Month));

                // A non-success response leaves Data null, so the grid keeps showing its loading
                // template.
                var response = await _monitoramentoFinanceiroApiService.GetEditarPorDiaAsync(SelectedFilter);
                if (response.IsSuccess)
                {
                    Data = response.Value.ToList();
                }
                else
                {
                    // Title comes from the status code mapping, with an empty string when there is
                    // none; the level also follows the status code.
                    _notificationAppService.ShowToast(response.StatusCode.CodeInTitle() ?? "",
                        response.Message,
                        response.StatusCode.CodeInToastLevel());
                }

            }
            catch (Exception ex)
            {
                // Exception text and inner exception go into an HTML toast, tagged with the event
                // name to show where it failed.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.error);
            }
            finally
            {
                // Cleared even after a failure; the render that follows OnInitializedAsync hides
                // the bar.
                progressBar = false;
            }
        }

        /// <summary>
        /// Styles balance cells: SaldoDia always gets silver, and SaldoAcumulado gets red when
        /// negative, silver otherwise.
        /// </summary>
        private void CustomizeCell(QueryCellInfoEventArgs<MonitoramentoFinanceiroEditarDTO> args)
        {
            // The match is on the property name string from MonitoramentoFinanceiroDTO, so it
            // works only while that name equals the grid's field name.
            if (args.Column.Field == nameof(MonitoramentoFinanceiroDTO.SaldoDia))
            {
                args.Cell.AddClass(new string[] { "light-silver-fill" });
            }

            if (args.Column.Field == nameof(MonitoramentoFinanceiroDTO.SaldoAcumulado))
            {
                if (args.Data.SaldoAcumulado < 0)
                    args.Cell.AddClass(new string[] { "light-red-fill" });
                else
                    args.Cell.AddClass(new string[] { "light-silver-fill" });
            }
        }

        /// <summary>
        /// Rows flagged Editado, whether set by the server or by EditSavedCell, get a pink
        /// background when bound.
        /// </summary>
        private void RowBound(RowDataBoundEventArgs<MonitoramentoFinanceiroEditarDTO> args)
        {
            if (args.Data.Editado)
            {
                args.Row.AddClass(new string[] { "light-pink-fill" });
            }
        }
        /// <summary>
        /// Opens the editor for the clicked cell. It reads the first selected cell index and maps
        /// that column index to a field name through the grid's visible column list.
        /// </summary>
        private async Task EditSingleClick(CellSelectEventArgs<MonitoramentoFinanceiroEditarDTO> args)
        {
            List<(int RowIndex, int CellIndex)> SelectedCellIndexes = await this.Grid.GetSelectedRowCellIndexesAsync();
            // Uses only the first entry; with a single click that entry is the clicked cell.
            var CurrentEditRowIndex = SelectedCellIndexes[0].RowIndex;
            var CurrentEditCellIndex = SelectedCellIndexes[0].CellIndex;

            // The cell index counts visible columns, so the field name is looked up by that
            // position in the visible column list.
            List<string> visibleColumns = await this.Grid.GetColumnFieldNamesAsync();

            // Read-only columns have AllowEditing false, so clicking them opens no editor.
            await Grid.EditCellAsync(CurrentEditRowIndex, visibleColumns[CurrentEditCellIndex]);

        }

        /// <summary>
        /// Recomputes balances after a forecast cell is saved. It walks Data in order, keeping a
        /// running total: other days add their stored SaldoDia; the edited day gets a new SaldoDia
        /// from the typed value, and its row in the grid is refreshed.
        /// </summary>
        private async Task EditSavedCell(CellSaveArgs<MonitoramentoFinanceiroEditarDTO> args)
        {
            // Both values are compared as decimals; an unchanged value skips all recalculation and
            // only ends the edit.
            if ((decimal)args.PreviousValue != (decimal)args.Value)
            {
                // Any real change enables Recalcular e Salvar and Cancelar.
                DisabledEditar = false;
                decimal SaldoAcumulado = 0;

                foreach (MonitoramentoFinanceiroEditarDTO dados in this.Data)
                {
                    // Days are matched by day-of-month only, which is enough because the filter
                    // covers one month.
                    if (dados.Dia.Day != args.Data.Dia.Day)
                    {
                        SaldoAcumulado += dados.SaldoDia;
                        // Rows after the edited day pick up the new running total; this update is
                        // made on the objects in Data.
                        dados.SaldoAcumulado = SaldoAcumulado;
                    }
                    else
                    {
                        args.Data.Editado = true;
                        // Daily balance = forecast receipts minus expense and supplier payments.
                        // For example 500 - 200 - 50 = 250.
                        args.Data.SaldoDia = (decimal)args.Value - args.Data.RealizadoPagamentoDespesa - args.Data.RealizadoPagamentoFornecedor;
                        // The running total so far covers only earlier days: with 100 before,
                        // SaldoAcumulado becomes 350.
                        args.Data.SaldoAcumulado = args.Data.SaldoDia + SaldoAcumulado;
                        // Pushes the recomputed edited row back into the grid, located by its Dia
                        // primary key.
                        await Grid.SetRowDataAsync(dados.Dia, args.Data);
                        // Carries the new daily balance forward: a following day with SaldoDia -30
                        // then gets 320.
                        SaldoAcumulado += args.Data.SaldoDia;
                    }
                }
            }

            // Closes the batch edit on every save, whether or not the value changed.
            await Grid.EndEditAsync();
        }

        /// <summary>
        /// Copies the aggregate value into the Excel cell so the footer templates export as
        /// numbers.
        /// </summary>
        private void ExcelAggregateTemplateInfoHandler(ExcelAggregateEventArgs args)
        {
            args.Cell.Value = args.Value;
        }

        /// <summary>
        /// Exports all pages, not only the visible one, to a file named with the month and year of
        /// DiaInicial, for example ...032024.xlsx for the third month.
        /// </summary>
        private async Task BtExportarXlsClick()
        {
            ExcelExportProperties properties = new ExcelExportProperties();
            properties.ExportType = ExportType.AllPages;
            properties.FileName = $"EditarMonitoramentoFinanceiro{SelectedFilter.DiaInicial:MMyyyy}.xlsx";
            // Needed so the SaldoDia template column is included in the export.
            properties.IncludeTemplateColumn = true;
            await Grid.ExportToExcelAsync(properties);
        }

        /// <summary>
        /// Sends every row's forecast for the month and returns to the list on success; on failure
        /// the buttons stay disabled until another edit.
        /// </summary>
        private async Task BtRecalcularSalvarClick()
        {
            try
            {
                progressBar = true;
                // Disabled at once so a second click cannot send the request again while the call
                // is pending.
                DisabledEditar = true;

                List<MonitoramentoFinanceiroEditadoDTO> EditadoPost = new List<MonitoramentoFinanceiroEditadoDTO>();
                // Every row is sent, not only the edited ones; only Item, Dia and the forecast go
                // over, and the balances shown are not sent.
                foreach (MonitoramentoFinanceiroEditarDTO dados in Data)
                {
                    EditadoPost.Add(new MonitoramentoFinanceiroEditadoDTO() { Item = dados.Item, Dia = dados.Dia, TotalPrevisaoRecebimento = dados.TotalPrevisaoRecebimento });
                }

                // The store ids go from the filter built at load time, alongside the edited list.
                var response = await _monitoramentoFinanceiroApiService.PutAsync(SelectedFilter.LojasId, EditadoPost);
                if (response.IsSuccess)
                {
                    _notificationAppService.ShowToast("Sucesso", response.Message, EToastLevel.success);
                    // Leaves the page on success, so no local reset of the edit state is needed.
                    _navigation.NavigateTo($"/Monitoramento/Financeiro", false, false);
                }
                else
                {
                    _notificationAppService.ShowToast(response.StatusCode.CodeInTitle() ?? "",
                    response.Message,
                    response.StatusCode.CodeInToastLevel());
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtRecalcularSalvarClick", EToastLevel.error);
            }
            finally
            {
                progressBar = false;
            }
        }

        /// <summary>
        /// Drops local edits by reloading the month from the API with the same filter; no progress
        /// bar is shown during the reload.
        /// </summary>
        private async Task BtCancelarClick()
        {
            try
            {
                // On success the new list replaces Data, and the rebinding discards the Editado
                // flags and balances recomputed in memory.
                var response = await _monitoramentoFinanceiroApiService.GetEditarPorDiaAsync(SelectedFilter);
                if (response.IsSuccess)
                {
                    Data = response.Value.ToList();
                }
                else
                {
                    _notificationAppService.ShowToast(response.StatusCode.CodeInTitle() ?? "",
                        response.Message,
                        response.StatusCode.CodeInToastLevel());
                }

                // Buttons are disabled again even if the reload failed and a toast was shown.
                DisabledEditar = true;
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtCancelarClick", EToastLevel.error);
            }
        }

    }
}

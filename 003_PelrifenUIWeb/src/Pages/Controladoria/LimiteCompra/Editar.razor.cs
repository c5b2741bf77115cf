/*
 * Blazor page for editing purchase limits by merchandise category for the stores and period held
 * in a session-stored filter. On initialization it loads the store list, restores or saves that
 * filter, then Filtrar sets the column headers and visibility from the filter and fetches the rows
 * into Data. The grid is built in code and allows batch editing only of the adjustment column. A
 * changed cell marks its row as edited and enables the two footer buttons. Saving expands every
 * edited row into one entry per store per day, sends them to the API and returns to the list page,
 * while cancelling reloads the rows from the API.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Extensions;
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
using System.Text.Json;

namespace Pelrifen.UI.Web.Pages.Controladoria.LimiteCompra;

/// <summary>
/// Access requires any one of the three listed roles, and the route sits under the monitoring list
/// that the back button and a successful save navigate to.
/// </summary>
[Authorize(Roles = "Admin, LimiteCompraEditar, ComercialEditar")]
[Route("/Monitoramento/LimiteCompra/Editar")]
public class Editar : ComponentBase
{
    /// <summary>
    /// Help page opened in a new browser window by the right-aligned toolbar button.
    /// </summary>
    private const string UrlAjuda = "https://ajuda.example/?docs=limite-de-compra";

    [Inject]
    private IEmpresaApiService _empresaApiService { get; set; } = null!;
    [Inject]
    private ILimiteCompraApiService _limiteCompraApiService { get; set; } = null!;
    [Inject]
    private NotificationAppService _notificationAppService { get; set; } = null!;
    [Inject]
    private NavigationManager _navigation { get; set; } = null!;
    [Inject]
    private IJSRuntime _js { get; set; } = null!;

    /// <summary>
    /// Filled by the component reference capture in BuildRenderTree, so it can only be used from
    /// grid event handlers after the first render.
    /// </summary>
    private SfGrid<LimiteCompraEditarDTO> Grid = null!;
    /// <summary>
    /// Passed to the ProgressBar component and set to true only while initialization or saving is
    /// running.
    /// </summary>
    private bool progressBar;

    /// <summary>
    /// Store numbers joined for the breadcrumb by ExibirNumeroLojaFiltro.
    /// </summary>
    private string NumeroLoja { get; set; } = null!;
    /// <summary>
    /// Stays null until Filtrar succeeds, and the grid then shows its empty-record template with
    /// the loading text.
    /// </summary>
    private List<LimiteCompraEditarDTO> Data { get; set; } = null!;
    /// <summary>
    /// Starts as a default filter and is replaced by the copy in session storage when one exists.
    /// The default is written to storage otherwise, so the list page and this page read the same
    /// value.
    /// </summary>
    private LimiteCompraFilter SelectedFilter = new();
    private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; } = null!;
    /// <summary>
    /// Number of days each edited row is expanded into on save, computed in Filtrar.
    /// </summary>
    private int QuantidadeDias { get; set; }
    /// <summary>
    /// Placeholder headers, replaced in Filtrar with the month and day they refer to.
    /// </summary>
    private string HeaderSaldoCompraMesAnterior { get; set; } = "Saldo Mês";
    private string HeaderSaldoCompraMes { get; set; } = "Saldo";
    private bool VisibleSaldoCompraMesAnterior { get; set; } = false;
    private bool VisibleSaldoCompraMes { get; set; } = false;
    private bool VisibleSaldoCompra { get; set; } = false;
    /// <summary>
    /// Drives the Disabled state of both footer buttons: true until a cell value actually changes,
    /// and set back to true on save or cancel.
    /// </summary>
    private bool DisabledEditar { get; set; } = true;

    /// <summary>
    /// Numeric editor for the adjustment column: no spin buttons, a clear button and a minimum of
    /// zero.
    /// </summary>
    private IEditorSettings NumberEditParams = new NumericEditCellParams
    {
        Params = new NumericTextBoxModel<object>
        {
            ShowClearButton = true,
            ShowSpinButton = false,
            Min = 0
        },
    };

    /// <summary>
    /// Sequence numbers are fixed per call site and restart at zero inside each nested
    /// RenderFragment, which lets Blazor's diff match elements between renders, so reordering calls
    /// needs the numbers kept unique within each builder.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "breadcrumb-page");
        builder.OpenElement(2, "span");
        builder.AddContent(3, "Limites de Compras | ");
        builder.AddMarkupContent(4, "<b>Editar</b> | Loja: ");
        builder.OpenElement(5, "b");
        builder.AddContent(6, NumeroLoja);
        builder.CloseElement();
        builder.AddMarkupContent(7, " | Período: ");
        builder.OpenElement(8, "b");
        // The start shows only its day and the end a full date, so the breadcrumb reads as a range
        // within the end date's month.
        builder.AddContent(9, SelectedFilter.DataInicial.ToString("dd"));
        builder.CloseElement();
        builder.AddContent(10, " a ");
        builder.OpenElement(11, "b");
        builder.AddContent(12, SelectedFilter.DataFinal.ToString("dd/MM/yyyy"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<ProgressBar>(13);
        builder.AddAttribute(14, "Exibir", progressBar);
        builder.CloseComponent();

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "toolbar-container");
        builder.OpenComponent<SfToolbar>(17);
        builder.AddAttribute(18, "Width", "100%");
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<ToolbarItems>(0);
            toolbar.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<ToolbarItem>(0);
                items.AddAttribute(1, "TooltipText", "Voltar");
                items.AddAttribute(2, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfButton>(0);
                    item.AddAttribute(1, "CssClass", "e-outline e-custom");
                    item.AddAttribute(2, "IconCss", "bar-voltar");
                    item.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    {
                        _navigation.NavigateTo("/Monitoramento/LimiteCompra");
                    }));
                    item.CloseComponent();
                }));
                items.CloseComponent();

                items.OpenComponent<ToolbarItem>(3);
                items.AddAttribute(4, "TooltipText", "Ajuda");
                items.AddAttribute(5, "Align", ItemAlign.Right);
                items.AddAttribute(6, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfButton>(0);
                    item.AddAttribute(1, "CssClass", "e-outline e-custom");
                    item.AddAttribute(2, "IconCss", "bar-ajuda");
                    item.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    {
                        // The returned task is discarded, so the click handler does not wait for
                        // the window to open.
                        _ = _js.InvokeVoidAsync("window.open", UrlAjuda);
                    }));
                    item.CloseComponent();
                }));
                items.CloseComponent();
            }));
            toolbar.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "grid-container");

        // Built from the current field values on each render, so changes to headers, visibility
        // flags and Data made in Filtrar reach the grid on the next render.
        builder.OpenComponent<SfGrid<LimiteCompraEditarDTO>>(22);
        builder.AddAttribute(23, "DataSource", Data);
        builder.AddAttribute(24, "Height", "calc(100vh - 275px) !important");
        builder.AddAttribute(25, "Width", "100%");
        builder.AddAttribute(26, "ClipMode", ClipMode.EllipsisWithTooltip);
        builder.AddAttribute(27, "AllowPaging", false);
        builder.AddAttribute(28, "AllowResizing", true);
        builder.AddAttribute(29, "AllowSorting", true);
        builder.AddAttribute(30, "AllowFiltering", false);
        builder.AddAttribute(31, "EnableHover", true);
        builder.AddAttribute(32, "EnableAltRow", true);
        builder.AddAttribute(33, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<GridSelectionSettings>(0);
            // Both row and cell selection are on. EditSingleClick depends on cell selection to
            // locate the cell to edit.
            grid.AddAttribute(1, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Both);
            grid.CloseComponent();

            grid.OpenComponent<GridEditSettings>(2);
            grid.AddAttribute(3, "AllowAdding", false);
            grid.AddAttribute(4, "AllowDeleting", false);
            grid.AddAttribute(5, "AllowEditing", true);
            grid.AddAttribute(6, "AllowNextRowEdit", true);
            // Batch mode keeps edits in the grid until ended, and the confirm dialog is off so
            // EditSavedCell can end editing without a prompt.
            grid.AddAttribute(7, "Mode", EditMode.Batch);
            grid.AddAttribute(8, "ShowConfirmDialog", false);
            grid.CloseComponent();

            grid.OpenComponent<GridEvents<LimiteCompraEditarDTO>>(9);
            grid.AddAttribute(10, "QueryCellInfo", EventCallback.Factory.Create<QueryCellInfoEventArgs<LimiteCompraEditarDTO>>(this, CustomizeCell));
            grid.AddAttribute(11, "RowDataBound", EventCallback.Factory.Create<RowDataBoundEventArgs<LimiteCompraEditarDTO>>(this, RowBound));
            grid.AddAttribute(12, "CellSelected", EventCallback.Factory.Create<CellSelectEventArgs<LimiteCompraEditarDTO>>(this, EditSingleClick));
            grid.AddAttribute(13, "CellSaved", EventCallback.Factory.Create<CellSaveArgs<LimiteCompraEditarDTO>>(this, EditSavedCell));
            grid.CloseComponent();

            grid.OpenComponent<GridTemplates>(14);
            grid.AddAttribute(15, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
            {
                empty.AddMarkupContent(0, "<div class=\"grid-no-data\">Carregando dados, aguarde...</div>");
            }));
            grid.CloseComponent();

            grid.OpenComponent<GridColumns>(16);
            grid.AddAttribute(17, "ChildContent", (RenderFragment)(columns =>
            {
                // Hidden primary key the grid uses to identify rows.
                columns.OpenComponent<GridColumn>(0);
                columns.AddAttribute(1, "Field", "Item");
                columns.AddAttribute(2, "IsPrimaryKey", true);
                columns.AddAttribute(3, "Visible", false);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(4);
                columns.AddAttribute(5, "Field", "Mercadologico");
                columns.AddAttribute(6, "HeaderText", "MERCADOLÓGICO");
                columns.AddAttribute(7, "AllowEditing", false);
                columns.AddAttribute(8, "Width", "300");
                columns.AddAttribute(9, "AutoFit", true);
                columns.CloseComponent();

                // The three balance columns are shown or hidden by the flags set in Filtrar, and
                // the negative-value template is attached where a value selector is passed.
                ColunaValor(columns, 10, "SaldoCompraMesAnterior", HeaderSaldoCompraMesAnterior, VisibleSaldoCompraMesAnterior, x => x.SaldoCompraMesAnterior);
                ColunaValor(columns, 11, "SaldoCompraMes", HeaderSaldoCompraMes, VisibleSaldoCompraMes, x => x.SaldoCompraMes);
                ColunaValor(columns, 12, "SaldoCompra", "Saldo", VisibleSaldoCompra, x => x.SaldoCompra);
                // No selector is passed here, so this column uses the grid's plain n2 format and
                // negatives are not colored red.
                ColunaValor(columns, 13, "ValorLimitePeriodo", "Vlr. Limite Período");
                ColunaValor(columns, 14, "ValorLimiteIdeal", "Vlr. Limite Ideal", valor: x => x.ValorLimiteIdeal);

                // Declared inline rather than through ColunaValor because it is the one visible
                // editable column, with the numeric editor and no value template.
                columns.OpenComponent<GridColumn>(15);
                columns.AddAttribute(16, "Field", "ValorAjusteLimiteCompra");
                columns.AddAttribute(17, "HeaderText", "Vlr. Ajuste");
                columns.AddAttribute(18, "Width", "150");
                columns.AddAttribute(19, "HeaderTextAlign", TextAlign.Right);
                columns.AddAttribute(20, "TextAlign", TextAlign.Right);
                columns.AddAttribute(21, "Type", ColumnType.Decimal);
                columns.AddAttribute(22, "Format", "n2");
                columns.AddAttribute(23, "EditorSettings", NumberEditParams);
                columns.AddAttribute(24, "EditType", EditType.NumericEdit);
                columns.CloseComponent();

                ColunaValor(columns, 25, "ValorLimiteAjustado", "Vlr. Limite Ajustado", valor: x => x.ValorLimiteAjustado);
            }));
            grid.CloseComponent();

            grid.OpenComponent<GridAggregates>(18);
            grid.AddAttribute(19, "ChildContent", (RenderFragment)(aggregates =>
            {
                aggregates.OpenComponent<GridAggregate>(0);
                aggregates.AddAttribute(1, "ChildContent", (RenderFragment)(aggregate =>
                {
                    aggregate.OpenComponent<GridAggregateColumns>(0);
                    aggregate.AddAttribute(1, "ChildContent", (RenderFragment)(aggregateColumns =>
                    {
                        // Every decimal column gets a footer sum, including the hidden ones.
                        foreach (var campo in new[]
                        {
                            "SaldoCompraMesAnterior",
                            "SaldoCompraMes",
                            "SaldoCompra",
                            "ValorLimitePeriodo",
                            "ValorLimiteIdeal",
                            "ValorAjusteLimiteCompra",
                            "ValorLimiteAjustado"
                        })
                        {
                            // Each iteration opens a region with the same sequence number, as
                            // loops in generated render code do. The regions are matched by
                            // position.
                            ColunaSoma(aggregateColumns, 0, campo);
                        }
                    }));
                    aggregate.CloseComponent();
                }));
                aggregates.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        // Stores the rendered grid instance so the event handlers can call its methods.
        builder.AddComponentReferenceCapture(34, value => Grid = (SfGrid<LimiteCompraEditarDTO>)value);
        builder.CloseComponent();

        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "col-md-12 mt-1 mb-2");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "card");
        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "card-footer");
        builder.OpenElement(41, "div");
        builder.AddAttribute(42, "class", "row row-cols-auto d-flex flex-row-reverse");
        builder.OpenElement(43, "div");

        builder.OpenComponent<SfButton>(44);
        builder.AddAttribute(45, "CssClass", "e-primary");
        builder.AddAttribute(46, "IconCss", "icon-btn icon-btn-calcular");
        builder.AddAttribute(47, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtRecalcularSalvarClick));
        // Both buttons stay disabled until EditSavedCell records a change.
        builder.AddAttribute(48, "Disabled", DisabledEditar);
        builder.AddAttribute(49, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Recalcular e Salvar")));
        builder.CloseComponent();

        builder.OpenComponent<SfButton>(50);
        builder.AddAttribute(51, "CssClass", "e-secundary");
        builder.AddAttribute(52, "IconCss", "icon-btn icon-btn-cancelar");
        builder.AddAttribute(53, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtCancelarClick));
        builder.AddAttribute(54, "Disabled", DisabledEditar);
        builder.AddAttribute(55, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cancelar")));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Striped background for alternate rows, matching EnableAltRow on the grid.
        builder.AddMarkupContent(56, "<style>\n    .e-grid .e-row.e-altrow {\n        background-color: #f5f5f5;\n    }\n</style>");
    }

    /// <summary>
    /// Wrapping the column in a region gives it its own sequence-number space, so the fixed 0–10
    /// inside cannot collide with the caller's numbers. All columns built here are read-only,
    /// right-aligned and 150 wide, and are visible unless told otherwise.
    /// </summary>
    private static void ColunaValor(RenderTreeBuilder builder, int sequence, string field, string headerText, bool visible = true, Func<LimiteCompraEditarDTO, decimal>? valor = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", field);
        builder.AddAttribute(2, "HeaderText", headerText);
        builder.AddAttribute(3, "Width", "150");
        builder.AddAttribute(4, "HeaderTextAlign", TextAlign.Right);
        builder.AddAttribute(5, "TextAlign", TextAlign.Right);
        builder.AddAttribute(6, "AllowEditing", false);
        builder.AddAttribute(7, "Type", ColumnType.Decimal);
        builder.AddAttribute(8, "Format", "n2");
        builder.AddAttribute(9, "Visible", visible);
        if (valor != null)
            builder.AddAttribute(10, "Template", TemplateValor(valor));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Cell template that reads the value through the given selector and formats it with n2.
    /// Negative values get the text-danger class, so for example -12.5 renders as red "-12.50".
    /// </summary>
    private static RenderFragment<object> TemplateValor(Func<LimiteCompraEditarDTO, decimal> valor) => context => cell =>
    {
        var item = (LimiteCompraEditarDTO)context;
        var valorItem = valor(item);

        cell.OpenElement(0, "span");
        if (valorItem < 0)
            cell.AddAttribute(1, "class", "text-danger");
        cell.AddContent(2, valorItem.ToString("n2"));
        cell.CloseElement();
    };

    /// <summary>
    /// Adds a Sum aggregate for one field in its own region. The footer shows the context's Sum
    /// value.
    /// </summary>
    private static void ColunaSoma(RenderTreeBuilder builder, int sequence, string field)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridAggregateColumn>(0);
        builder.AddAttribute(1, "Field", field);
        builder.AddAttribute(2, "Type", AggregateType.Sum);
        builder.AddAttribute(3, "Format", "n2");
        builder.AddAttribute(4, "FooterTemplate", (RenderFragment<object>)(context => footer =>
        {
            var aggregate = (AggregateTemplateContext)context;

            footer.OpenElement(0, "span");
            footer.AddContent(1, aggregate.Sum);
            footer.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The store list must load before Filtrar runs, because Filtrar looks store numbers up in
    /// DataLoja to build the breadcrumb.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;

            // A failed store load only shows a toast with the status code, and the page carries on
            // to read the filter and load rows.
            var resultLoja = await _empresaApiService.GetAsync("A,I", true);
            if (resultLoja.IsSuccess)
            {
                DataLoja = resultLoja.Value!;
            }
            else
            {
                _notificationAppService.ShowToast(
                    $"Status Code: {resultLoja.StatusCode}",
                    resultLoja.Message,
                    Conversion.CodeInToastLevel(resultLoja.StatusCode));
            }

            // A stored filter is deserialized and replaces the default. Without one, the default
            // is serialized into storage under the same key.
            if (await _js.GetFromSessionStorage("filtroLimiteCompra") != null)
            {
                string filtro = await _js.GetFromSessionStorage("filtroLimiteCompra");

                SelectedFilter = JsonSerializer.Deserialize<LimiteCompraFilter>(filtro)!;
            }
            else
            {
                await _js.SetInSessionStorage(
                    "filtroLimiteCompra",
                    JsonSerializer.Serialize(SelectedFilter)
                );
            }

            await Filtrar(SelectedFilter);
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast(
                "Erro",
                $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized",
                EToastLevel.Erro);
        }
        finally
        {
            progressBar = false;
        }
    }
    /// <summary>
    /// Keeps only the stores whose id is in the filter and joins their numbers with " | ". For
    /// example, ids 3 and 7 matching stores numbered 12 and 40 give "12 | 40". Ids without a
    /// matching store are dropped.
    /// </summary>
    private void ExibirNumeroLojaFiltro(List<int> lojasId)
    {
        NumeroLoja = string.Join(" | ", DataLoja.Where(x => lojasId.Contains(x.LojaId)).Select(x => x.NumeroLoja));
    }
    /// <summary>
    /// Header and visibility values come from SelectedFilter, while the API query uses the filter
    /// argument. Every caller passes SelectedFilter, so the two agree.
    /// </summary>
    private async Task Filtrar(LimiteCompraFilter filter)
    {
        try
        {
            ExibirNumeroLojaFiltro(SelectedFilter.LojasId);

            // Going back one day from the first of the start month gives the last day of the
            // previous month. A start on the 15th therefore labels that column with the previous
            // month and year.
            DateTime dataInicialMes = new(SelectedFilter.DataInicial.Year, SelectedFilter.DataInicial.Month, 1);
            DateTime dataAnterior = dataInicialMes.AddDays(-1);

            // For a start after the 1st the month balance runs to the day before the start, for
            // example up to the 14th for a start on the 15th. On the 1st a fixed date is used, but
            // the column is then hidden by VisibleSaldoCompraMes.
            DateTime dataFinal = SelectedFilter.DataInicial.Day == 1
                ? Convert.ToDateTime("1900-12-31")
                : SelectedFilter.DataInicial.AddDays(-1);

            HeaderSaldoCompraMesAnterior = $"Saldo de {dataAnterior:MMM/yyyy}";
            HeaderSaldoCompraMes = $"Saldo até {dataFinal:dd/MM}";

            VisibleSaldoCompraMesAnterior = SelectedFilter.CalculaSaldoMesAnterior;
            // With a start on the 1st there is no earlier part of the month to report, so the
            // month balance and the combined balance are hidden.
            VisibleSaldoCompraMes = SelectedFilter.DataInicial.Day != 1;
            VisibleSaldoCompra = SelectedFilter.DataInicial.Day != 1 && SelectedFilter.CalculaSaldoMesAnterior;
            // Uses only the day-of-month parts, inclusive. A start on the 5th and an end on the
            // 20th give 16 days.
            QuantidadeDias = SelectedFilter.DataFinal.Day - SelectedFilter.DataInicial.Day + 1;

            var result = await _limiteCompraApiService.GetEditarAsync(filter);
            if (result.IsSuccess)
            {
                // The new list replaces the whole data source, which discards any unsaved grid
                // edits. This is what BtCancelarClick relies on.
                Data = result.Value!.ToList();
                return;
            }

            // Reached only on a failed result. The status code is mapped to the title and level,
            // with an empty title when no mapping exists.
            _notificationAppService.ShowToast(
                Conversion.CodeInTitle(result.StatusCode) ?? "",
                result.Message,
                Conversion.CodeInToastLevel(result.StatusCode));
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast(
                "Erro",
                $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar",
                EToastLevel.Erro);
        }
    }
    /// <summary>
    /// Shades every cell of the combined balance column to set it apart from the others.
    /// </summary>
    private void CustomizeCell(QueryCellInfoEventArgs<LimiteCompraEditarDTO> args)
    {
        if (args.Column.Field == "SaldoCompra")
            args.Cell.AddClass(new string[] { "dark-silver-fill" });
    }
    /// <summary>
    /// Tints rows already flagged as edited when they are bound.
    /// </summary>
    private void RowBound(RowDataBoundEventArgs<LimiteCompraEditarDTO> args)
    {
        if (args.Data.Editado)
            args.Row.AddClass(new string[] { "light-pink-fill" });
    }
    /// <summary>
    /// Starts editing the clicked cell at once. It takes the first selected cell's row and column
    /// index, maps the column index to a field name through the grid's column list, and calls
    /// EditCellAsync.
    /// </summary>
    private async Task EditSingleClick(CellSelectEventArgs<LimiteCompraEditarDTO> args)
    {
        var selectedCell = await Grid.GetSelectedRowCellIndexesAsync();
        var CurrentEditRowIndex = selectedCell[0].Item1;
        var CurrentEditCellIndex = selectedCell[0].Item2;

        var columns = await Grid.GetColumnFieldNamesAsync();

        await Grid.EditCellAsync(CurrentEditRowIndex, columns[CurrentEditCellIndex]);
    }
    /// <summary>
    /// Values are unboxed as decimal and compared. Only a real change enables the buttons and flags
    /// the row, so re-entering the same value leaves the row unmarked.
    /// </summary>
    private async Task EditSavedCell(CellSaveArgs<LimiteCompraEditarDTO> args)
    {
        if ((decimal)args.PreviousValue != (decimal)args.Value)
        {
            DisabledEditar = false;

            // Rows are matched by category id. The matched row's Editado flag is what RowBound
            // tints and what the save filters on.
            foreach (var item in Data)
            {
                if (item.MercadologicoId == args.Data.MercadologicoId)
                {
                    args.Data.Editado = true;
                    await Grid.SetRowDataAsync(item.ValorAjusteLimiteCompra, args.Data);
                }
            }
        }
        // Runs whether or not the value changed, so batch editing always closes after each cell
        // save.
        await Grid.EndEditAsync();
    }
    /// <summary>
    /// The buttons are disabled first so the same edits are not submitted twice. On failure they
    /// stay disabled until another cell change.
    /// </summary>
    private async Task BtRecalcularSalvarClick()
    {
        try
        {
            progressBar = true;

            DisabledEditar = true;

            List<LimiteCompraEditadoDTO> dataEdicao = new();

            // One entry per edited row, per selected store, per day of the period. Two edited
            // rows, three stores and 16 days give 96 entries.
            foreach (var item in Data.Where(x => x.Editado))
            {
                foreach (var lojaId in SelectedFilter.LojasId)
                {
                    for (int i = 0; i < QuantidadeDias; i++)
                    {
                        dataEdicao.Add(new LimiteCompraEditadoDTO
                        {
                            LojaId = lojaId,
                            MercadologicoId = (int)item.MercadologicoId!,
                            Data = new DateTime(SelectedFilter.DataInicial.Year, SelectedFilter.DataInicial.Month, SelectedFilter.DataInicial.Day + i),
                            PercentualAjusteLimiteCompra = item.ValorLimitePeriodo == 0 ? 0 : (item.ValorAjusteLimiteCompra / item.ValorLimitePeriodo)
                        });
                    }
                }
            }

            var result = await _limiteCompraApiService.PutAsync(dataEdicao);
            if (result.IsSuccess)
            {
                // A successful save returns to the list page, so the success toast is shown over
                // that page.
                _notificationAppService.ShowToast("Sucesso", result.Message, EToastLevel.Sucesso);
                _navigation.NavigateTo("/Monitoramento/LimiteCompra");
                return;
            }

            _notificationAppService.ShowToast(
                Conversion.CodeInTitle(result.StatusCode) ?? "",
                result.Message,
                Conversion.CodeInToastLevel(result.StatusCode));
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast(
                "Erro",
                $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtRecalcularSalvarClick",
                EToastLevel.Erro);
        }
        finally
        {
            progressBar = false;
        }
    }
    /// <summary>
    /// Reloading through Filtrar discards local edits. Filtrar catches its own errors, so the
    /// buttons are disabled again even when the reload fails.
    /// </summary>
    private async Task BtCancelarClick()
    {
        try
        {
            await Filtrar(SelectedFilter);

            DisabledEditar = true;
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtCancelarClick", EToastLevel.Erro);
        }
    }
}

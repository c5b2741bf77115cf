/*
 * Blazor page that lists financial statements (demonstrativos) for a set of stores and a period,
 * and lets the user filter, consolidate, delete, view and print them. BuildRenderTree builds the
 * render tree by hand and hands dialog, toolbar, filter form, print form and grid markup to helper
 * methods. Component reference captures fill the grid and dialog fields after the first render,
 * and the button handlers rely on them. Grid selection feeds SelectedDataItens, which drives
 * toolbar visibility and the consolidate and delete handlers. SelectedFilter is shared by the
 * breadcrumb, the filter dialog, session storage and every reload through Filtrar.
 */
using System.Linq.Expressions;
using System.Text.Json;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Extensions;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Providers;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.Demonstrativo.Financeiro;

/// <summary>
/// Only users in one of the listed roles can reach this route; the class renders entirely through
/// its BuildRenderTree override.
/// </summary>
[Authorize(Roles = "Admin, Apuracao, ApuracaoEditar")]
[Route("/Demonstrativo/Financeiro")]
public class Index : ComponentBase
{
    #region "Injects, Propriedades e Variáveis Globais"

    /// <summary>
    /// Fetches the entry-data records that decide whether the Gerar toolbar button is shown.
    /// </summary>
    [Inject]
    private IEntradaDadoApiService _entradaDadoApiService { get; set; } = null!;

    /// <summary>
    /// Loads the store list once during initialization; it becomes both the default store selection
    /// and the filter dialog's choices.
    /// </summary>
    [Inject]
    private IEmpresaApiService _empresaApiService { get; set; } = null!;

    /// <summary>
    /// Service for listing, consolidating and deleting demonstrativos; every grid reload goes
    /// through its GetAsync in Filtrar.
    /// </summary>
    [Inject]
    private IDemonstrativoFinanceiroApiService _demonstraticoFinanceiroApiService { get; set; } = null!;

    /// <summary>
    /// Every outcome, whether success, API failure or caught exception, is reported through toasts
    /// from this service rather than rethrown.
    /// </summary>
    [Inject]
    private NotificationAppService _notificationAppService { get; set; } = null!;

    /// <summary>
    /// Supplies the user identifiers placed in the print report URL.
    /// </summary>
    [Inject]
    private AuthorizeProvider _authorizeProvider { get; set; } = null!;

    [Inject]
    private NavigationManager _navigation { get; set; } = null!;

    /// <summary>
    /// Read only for the ReportUrl key when printing.
    /// </summary>
    [Inject]
    private IConfiguration _configuration { get; set; } = null!;

    /// <summary>
    /// Used for session storage of the filter, the help link and opening the report window.
    /// </summary>
    [Inject]
    private IJSRuntime _js { get; set; } = null!;

    /// <summary>
    /// Grid and dialog references stay null until the first render's reference captures run, so the
    /// handlers that use them assume the page has already rendered.
    /// </summary>
    private SfGrid<DemonstrativoFinanceiroOutputDTO> Grid = null!;
    private DialogBox DgConsolidar = null!;
    private DialogBox DgExcluir = null!;
    private DialogBox DgFiltrar = null!;
    private DialogBox DgImprimir = null!;
    /// <summary>
    /// Nullable because it is captured only when the filter dialog's form renders; ValidarCustom
    /// calls it through null-conditional access.
    /// </summary>
    private CustomValidation? customValidation;
    /// <summary>
    /// Bound to the ProgressBar's Exibir attribute; set true only while OnInitializedAsync runs.
    /// </summary>
    private bool progressBar;

    /// <summary>
    /// Grid rows; null until Filtrar gets a successful response, and they keep their previous
    /// contents when a later fetch fails.
    /// </summary>
    private List<DemonstrativoFinanceiroOutputDTO> Data { get; set; } = null!;
    /// <summary>
    /// Options for the grid's Tipo column filter dropdown, while DataTipoAll feeds the Tipo
    /// dropdown in the filter dialog.
    /// </summary>
    private IEnumerable<DemonstrativoFinanceiroAuxiliaryData> DataTipo { get; set; } = null!;

    private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; } = null!;

    private IEnumerable<DemonstrativoFinanceiroAuxiliaryData> DataTipoAll { get; set; } = null!;
    

    /// <summary>
    /// Mirror of the grid's current selection, reread after every select or deselect; read by
    /// toolbar visibility and by the consolidate and delete handlers.
    /// </summary>
    private List<DemonstrativoFinanceiroOutputDTO> SelectedDataItens { get; set; } = new List<DemonstrativoFinanceiroOutputDTO>();
    /// <summary>
    /// Row Id chosen through the grid's print command; shown in the print dialog and sent as the
    /// report id.
    /// </summary>
    private int SelectedId { get; set; } = 0;
    /// <summary>
    /// Shared filter state: bound directly by the filter dialog inputs, shown in the breadcrumb,
    /// persisted to session storage and passed to every Filtrar call.
    /// </summary>
    private DemonstrativoFinanceiroFilter SelectedFilter = new DemonstrativoFinanceiroFilter();
    /// <summary>
    /// Together these two flags select the report code in BtImprimirConfirmarClick; OcultarZero
    /// matters only when Analitico is true.
    /// </summary>
    private bool SelectedPrintAnalitico { get; set; } = false;
    private bool SelectedPrintOcultarZero { get; set; } = false;

    /// <summary>
    /// Controls visibility of the Gerar toolbar button; set by VisualizarGerar.
    /// </summary>
    private bool VisualizaGerar { get; set; } = false;

    #endregion

    #region "Layout"

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diff can match frames across renders; the
    /// helper methods wrap their content in regions, which lets each helper restart its own
    /// numbering at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "breadcrumb-page");
        builder.OpenElement(2, "span");
        builder.AddMarkupContent(3, "Apuração de Resultado | ");
        builder.AddMarkupContent(4, "<b>Demonstrativo Financeiro</b> | Período: ");
        builder.OpenElement(5, "b");
        // The period is read from SelectedFilter on every render with the current culture's
        // abbreviated month, so edits made in the filter dialog appear here as soon as the page
        // rerenders.
        builder.AddContent(6, SelectedFilter.PeriodoInicial.ToString("MMM yyyy"));
        builder.CloseElement();
        builder.AddContent(7, " a ");
        builder.OpenElement(8, "b");
        builder.AddContent(9, SelectedFilter.PeriodoFinal.ToString("MMM yyyy"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The bar's visibility follows progressBar, which changes only around the initial load.
        builder.OpenComponent<ProgressBar>(10);
        builder.AddAttribute(11, "Exibir", progressBar);
        builder.CloseComponent();

        // Each dialog gets a content fragment and a setter lambda; the setter stores the DialogBox
        // instance so handlers can later call Exibir and Ocultar on it.
        AddDialogBox(builder, 12, EDialogBoxType.Confirmar, "Atenção!", null, BtConsolidarCancelarClick, BtConsolidarConfirmarClick,
            content => content.AddMarkupContent(0, "<div>Confirma consolidação dos demonstrativos selecionados?</div>"),
            dialog => DgConsolidar = dialog);

        AddDialogBox(builder, 13, EDialogBoxType.Excluir, "Atenção!", null, BtExcluirCancelarClick, BtExcluirConfirmarClick,
            content => content.AddMarkupContent(0, "<div>Confirma exclusão?</div>"),
            dialog => DgExcluir = dialog);

        // Only the filter dialog sets a width; the others keep the DialogBox default because
        // AddDialogBox skips the attribute when width is null.
        AddDialogBox(builder, 14, EDialogBoxType.Filtrar, "Filtrar", "500px", BtFiltrarCancelarClick, BtFiltrarConfirmarClick,
            BuildFiltro,
            dialog => DgFiltrar = dialog);

        AddDialogBox(builder, 15, EDialogBoxType.Imprimir, "Confirma Impressão?", null, BtImprimirCancelarClick, BtImprimirConfirmarClick,
            BuildImprimir,
            dialog => DgImprimir = dialog);

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "toolbar-container");
        builder.OpenComponent<SfToolbar>(18);
        builder.AddAttribute(19, "Width", "100%");
        builder.AddAttribute(20, "ChildContent", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<ToolbarItems>(0);
            toolbar.AddAttribute(1, "ChildContent", (RenderFragment)BuildToolbarItems);
            toolbar.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "grid-container");
        builder.OpenComponent<SfGrid<DemonstrativoFinanceiroOutputDTO>>(23);
        // Data is passed again on each render; assigning a new list in Filtrar and rerendering is
        // what refreshes the rows.
        builder.AddAttribute(24, "DataSource", Data);
        builder.AddAttribute(25, "Height", "calc(100vh - 215px) !important");
        builder.AddAttribute(26, "Width", "100%");
        // Paging is off, so every row returned by the API is rendered in one scrolling area.
        builder.AddAttribute(27, "AllowPaging", false);
        builder.AddAttribute(28, "AllowSorting", true);
        builder.AddAttribute(29, "AllowFiltering", true);
        builder.AddAttribute(30, "AllowResizing", true);
        builder.AddAttribute(31, "AllowReordering", true);
        builder.AddAttribute(32, "AllowSelection", true);
        builder.AddAttribute(33, "ChildContent", (RenderFragment)BuildGrid);
        // Grid reference used by GridRowSelect and GridRowDeselect to read the selection.
        builder.AddComponentReferenceCapture(34, value => Grid = (SfGrid<DemonstrativoFinanceiroOutputDTO>)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Emits one DialogBox inside a region opened at the caller's sequence, so the inner sequence
    /// numbers 0 to 7 are reused by every call without clashing. The callbacks are created with
    /// this page as receiver, so Blazor rerenders the page after each cancel or confirm handler
    /// finishes.
    /// </summary>
    private void AddDialogBox(RenderTreeBuilder builder, int sequence, EDialogBoxType tipo, string titulo, string? width, Action cancelar, Func<Task> confirmar, RenderFragment conteudo, Action<DialogBox> referencia)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<DialogBox>(0);
        builder.AddAttribute(1, "Tipo", tipo);
        builder.AddAttribute(2, "Titulo", titulo);
        // Omitting the attribute, instead of passing null, leaves the component's own default
        // width in place.
        if (width != null)
            builder.AddAttribute(3, "Width", width);
        builder.AddAttribute(4, "OnCancelarClick", EventCallback.Factory.Create(this, cancelar));
        builder.AddAttribute(5, "OnConfirmarClick", EventCallback.Factory.Create(this, confirmar));
        builder.AddAttribute(6, "ChildContent", conteudo);
        builder.AddComponentReferenceCapture(7, value => referencia((DialogBox)value));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The form is bound to SelectedFilter itself, not a copy, so every input change writes
    /// straight into the filter used by the breadcrumb and the next Filtrar call.
    /// </summary>
    private void BuildFiltro(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddAttribute(1, "Model", (object)SelectedFilter);
        builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => form =>
        {
            form.OpenComponent<CustomValidation>(0);
            // Captured each time the form renders; ValidarCustom writes its errors through this
            // reference.
            form.AddComponentReferenceCapture(1, value => customValidation = (CustomValidation)value);
            form.CloseComponent();

            form.OpenElement(2, "div");
            form.AddAttribute(3, "class", "row");

            form.OpenElement(4, "div");
            form.AddAttribute(5, "class", "col-12 mt-2");
            form.OpenComponent<SelectedLoja>(6);
            form.AddAttribute(7, "Data", DataLoja);
            form.AddAttribute(8, "Height", "200px");
            form.AddAttribute(9, "VisibleEstado", false);
            form.AddAttribute(10, "VisibleMunicipio", false);
            form.AddAttribute(11, "VisibleBairro", false);
            // The current store ids are passed in as the preselection, so reopening the dialog
            // shows the stores last chosen.
            form.AddAttribute(12, "OnSelecting", SelectedFilter.LojasId);
            // OnSelectedLoja rebuilds LojasId from the full list the component reports.
            form.AddAttribute(13, "OnSelected", EventCallback.Factory.Create<List<EmpresaLojaOutputDTO>>(this, OnSelectedLoja));
            form.CloseComponent();
            form.OpenComponent<ValidationMessage<List<int>>>(14);
            // Shows the error that ValidarCustom adds under the key LojasId.
            form.AddAttribute(15, "For", (Expression<Func<List<int>>>)(() => SelectedFilter.LojasId));
            form.CloseComponent();
            form.CloseElement();

            form.OpenElement(16, "div");
            form.AddAttribute(17, "class", "col-12 mt-2");
            form.OpenComponent<SfDropDownList<string, DemonstrativoFinanceiroAuxiliaryData>>(18);
            form.AddAttribute(19, "PopupHeight", "230px");
            // The dialog offers DataTipoAll, which can differ from the DataTipo list used in the
            // grid's column filter.
            form.AddAttribute(20, "DataSource", DataTipoAll);
            form.AddAttribute(21, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            form.AddAttribute(22, "Placeholder", "Tipo:");
            form.AddAttribute(23, "Value", SelectedFilter.Tipo);
            // The selected option's Id field, not its Descricao, is stored in SelectedFilter.Tipo,
            // per the Value mapping below.
            form.AddAttribute(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedFilter.Tipo = value));
            form.AddAttribute(25, "ValueExpression", (Expression<Func<string>>)(() => SelectedFilter.Tipo));
            form.AddAttribute(26, "ChildContent", (RenderFragment)(settings =>
            {
                settings.OpenComponent<DropDownListFieldSettings>(0);
                settings.AddAttribute(1, "Text", "Descricao");
                settings.AddAttribute(2, "Value", "Id");
                settings.AddAttribute(3, "IconCss", "Image");
                settings.CloseComponent();
            }));
            form.CloseComponent();
            form.CloseElement();

            form.OpenElement(27, "div");
            form.AddAttribute(28, "class", "col-12 mt-2");
            form.OpenComponent<SfDateRangePicker<DateTime>>(29);
            form.AddAttribute(30, "Format", "MMM yyyy");
            // With both Start and Depth at Year, the picker opens on a month grid and stops there,
            // so users pick whole months, matching the MMM yyyy format.
            form.AddAttribute(31, "Start", Syncfusion.Blazor.Calendars.CalendarView.Year);
            form.AddAttribute(32, "Depth", Syncfusion.Blazor.Calendars.CalendarView.Year);
            form.AddAttribute(33, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            form.AddAttribute(34, "Placeholder", "Período:");
            form.AddAttribute(35, "StartDate", SelectedFilter.PeriodoInicial);
            form.AddAttribute(36, "StartDateChanged", EventCallback.Factory.Create<DateTime>(this, value => SelectedFilter.PeriodoInicial = value));
            form.AddAttribute(37, "StartDateExpression", (Expression<Func<DateTime>>)(() => SelectedFilter.PeriodoInicial));
            form.AddAttribute(38, "EndDate", SelectedFilter.PeriodoFinal);
            form.AddAttribute(39, "EndDateChanged", EventCallback.Factory.Create<DateTime>(this, value => SelectedFilter.PeriodoFinal = value));
            form.AddAttribute(40, "EndDateExpression", (Expression<Func<DateTime>>)(() => SelectedFilter.PeriodoFinal));
            form.CloseComponent();
            form.OpenComponent<ValidationMessage<DateTime>>(41);
            // Bound to PeriodoInicial only; ValidarCustom reports a problem with either end of the
            // range under that key so the message appears here.
            form.AddAttribute(42, "For", (Expression<Func<DateTime>>)(() => SelectedFilter.PeriodoInicial));
            form.CloseComponent();
            form.CloseElement();

            form.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Print confirmation body; it relies on OnCommandClicked having set SelectedId before the
    /// dialog is shown.
    /// </summary>
    private void BuildImprimir(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "text-center fs-6 fw-bold");
        builder.OpenElement(2, "p");
        builder.AddContent(3, "Imprimir Demontrativo Financeiro ");
        // d4 pads the Id to at least four digits, so 37 renders as 0037.
        builder.AddContent(4, SelectedId.ToString("d4"));
        builder.AddContent(5, "?");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "row mb-2");
        builder.OpenComponent<SfCheckBox<bool>>(8);
        builder.AddAttribute(9, "Label", "Layout Analítico?");
        builder.AddAttribute(10, "LabelPosition", Syncfusion.Blazor.Buttons.LabelPosition.After);
        builder.AddAttribute(11, "Checked", SelectedPrintAnalitico);
        builder.AddAttribute(12, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => SelectedPrintAnalitico = value));
        builder.AddAttribute(13, "CheckedExpression", (Expression<Func<bool>>)(() => SelectedPrintAnalitico));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "row");
        builder.OpenComponent<SfCheckBox<bool>>(16);
        builder.AddAttribute(17, "Label", "Ocultar Conta com Valor Zerado?");
        // Disabled whenever the analytic layout is unchecked; disabling keeps its checked state,
        // but the report code ignores it in that case.
        builder.AddAttribute(18, "Disabled", !SelectedPrintAnalitico);
        builder.AddAttribute(19, "LabelPosition", Syncfusion.Blazor.Buttons.LabelPosition.After);
        builder.AddAttribute(20, "Checked", SelectedPrintOcultarZero);
        builder.AddAttribute(21, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => SelectedPrintOcultarZero = value));
        builder.AddAttribute(22, "CheckedExpression", (Expression<Func<bool>>)(() => SelectedPrintOcultarZero));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Visible is computed from page state on each render, so the Gerar, Consolidar and Excluir
    /// buttons appear and disappear as that state changes; buttons passed a null visibility keep
    /// the ToolbarItem default.
    /// </summary>
    private void BuildToolbarItems(RenderTreeBuilder builder)
    {
        AddToolbarButton(builder, 0, "Voltar", null, null, "e-outline e-custom", "bar bar-voltar", null,
            () => _navigation.NavigateTo("/"));
        // Shown only when VisualizarGerar found entry-data records.
        AddToolbarButton(builder, 1, "Processa os dados conforme plano de contas e gera o demonstrativo.", VisualizaGerar, null, "e-outline e-custom", "bar bar-gerar", "Gerar",
            () => _navigation.NavigateTo("/Demonstrativo/Financeiro/Gerar"));
        // Shown for two or more selected rows: one row gives !(true), which is false; two rows
        // give !(false), which is true.
        AddToolbarButton(builder, 2, "Consolida os demonstrativos individuais.", !(SelectedDataItens?.Count <= 1), null, "e-outline e-custom", "bar bar-consolidar", "Consolidar",
            BtConsolidarClick);
        // Shown once at least one row is selected; with no selection, Count == 0 is true and the
        // button hides.
        AddToolbarButton(builder, 3, "Excluir", !(SelectedDataItens?.Count == 0), null, "e-outline e-danger e-custom", "bar bar-excluir", "Excluir",
            () => DgExcluir.Exibir());
        AddToolbarButton(builder, 4, "Filtrar", null, null, "e-outline e-custom", "bar bar-filtrar", "Filtrar",
            () => DgFiltrar.Exibir());
        AddToolbarButton(builder, 5, "Entrada de Dados", null, Syncfusion.Blazor.Navigations.ItemAlign.Right, "e-outline e-custom", "bar-entradadado", null,
            () => _navigation.NavigateTo("/EntradaDado"));
        // Opens the help page in a new browser window; the returned task is discarded, so the
        // click handler does not wait for the call.
        AddToolbarButton(builder, 6, "Ajuda", null, Syncfusion.Blazor.Navigations.ItemAlign.Right, "e-outline e-custom", "bar bar-ajuda", null,
            () => { _ = _js.InvokeVoidAsync("window.open", "https://ajuda.example/?docs=demonstrativo-resultado-financeiro"); });
    }

    /// <summary>
    /// Emits one ToolbarItem in its own region, as AddDialogBox does. A null visible or align
    /// leaves the ToolbarItem defaults, and a null texto gives an icon-only button.
    /// </summary>
    private void AddToolbarButton(RenderTreeBuilder builder, int sequence, string tooltip, bool? visible, Syncfusion.Blazor.Navigations.ItemAlign? align, string cssClass, string iconCss, string? texto, Action onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<ToolbarItem>(0);
        builder.AddAttribute(1, "TooltipText", tooltip);
        if (visible.HasValue)
            builder.AddAttribute(2, "Visible", visible.Value);
        if (align.HasValue)
            builder.AddAttribute(3, "Align", align.Value);
        builder.AddAttribute(4, "Template", (RenderFragment)(template =>
        {
            template.OpenComponent<SfButton>(0);
            template.AddAttribute(1, "CssClass", cssClass);
            template.AddAttribute(2, "IconCss", iconCss);
            // The Action is wrapped as a MouseEventArgs callback with this page as receiver, so
            // the page rerenders after the click handler runs.
            template.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            if (texto != null)
                template.AddAttribute(4, "ChildContent", (RenderFragment)(child => child.AddContent(0, texto)));
            template.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Grid configuration: multiple row selection, menu filters, event hooks, an empty-state
    /// template, the columns and a row-count footer.
    /// </summary>
    private void BuildGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridSelectionSettings>(0);
        builder.AddAttribute(1, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Row);
        builder.AddAttribute(2, "Type", Syncfusion.Blazor.Grids.SelectionType.Multiple);
        builder.CloseComponent();

        builder.OpenComponent<GridFilterSettings>(3);
        builder.AddAttribute(4, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
        builder.CloseComponent();

        builder.OpenComponent<GridEvents<DemonstrativoFinanceiroOutputDTO>>(5);
        // Both selection events reread the whole selection from the grid instead of adding or
        // removing the row in args.
        builder.AddAttribute(6, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<DemonstrativoFinanceiroOutputDTO>>(this, GridRowSelect));
        builder.AddAttribute(7, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<DemonstrativoFinanceiroOutputDTO>>(this, GridRowDeselect));
        builder.AddAttribute(8, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<DemonstrativoFinanceiroOutputDTO>>(this, OnCommandClicked));
        builder.CloseComponent();

        builder.OpenComponent<GridTemplates>(9);
        builder.AddAttribute(10, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
            empty.AddMarkupContent(0, "<div class=\"grid-no-data\">Não há dados para exibir</div>")));
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(11);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildGridColumns);
        builder.CloseComponent();

        builder.OpenComponent<GridAggregates>(13);
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(aggregates =>
        {
            aggregates.OpenComponent<GridAggregate>(0);
            aggregates.AddAttribute(1, "ChildContent", (RenderFragment)(aggregate =>
            {
                aggregate.OpenComponent<GridAggregateColumns>(0);
                aggregate.AddAttribute(1, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridAggregateColumn>(0);
                    columns.AddAttribute(1, "Field", "Id");
                    // Counts rows by Id; d3 pads the count, so 7 rows show as 007.
                    columns.AddAttribute(2, "Type", (object)Syncfusion.Blazor.Grids.AggregateType.Count);
                    columns.AddAttribute(3, "Format", "d3");
                    columns.CloseComponent();
                }));
                aggregate.CloseComponent();
            }));
            aggregates.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Columns in display order: checkbox selector, command buttons, then the data fields.
    /// </summary>
    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        // The checkbox column drives the multiple row selection that SelectedDataItens mirrors.
        builder.AddAttribute(1, "Type", Syncfusion.Blazor.Grids.ColumnType.CheckBox);
        builder.AddAttribute(2, "Width", "50");
        builder.AddAttribute(3, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddAttribute(4, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(5);
        builder.AddAttribute(6, "HeaderText", "Ação");
        builder.AddAttribute(7, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddAttribute(8, "Width", "120");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(column =>
        {
            column.OpenComponent<GridCommandColumns>(0);
            column.AddAttribute(1, "ChildContent", (RenderFragment)(commands =>
            {
                commands.OpenComponent<GridCommandColumn>(0);
                // These IDs are the strings OnCommandClicked compares against to route a click.
                commands.AddAttribute(1, "ID", "BtVisualizar");
                commands.AddAttribute(2, "ButtonOption", new CommandButtonOptions { CssClass = "e-outline e-custom", IconCss = "icon-grid icon-grid-bt-visualizar" });
                commands.AddAttribute(3, "Title", "Visualizar");
                commands.CloseComponent();
                commands.OpenComponent<GridCommandColumn>(4);
                commands.AddAttribute(5, "ID", "BtImprimir");
                commands.AddAttribute(6, "ButtonOption", new CommandButtonOptions { CssClass = "e-outline e-custom", IconCss = "icon-grid icon-grid-bt-imprimir" });
                commands.AddAttribute(7, "Title", "Imprimir");
                commands.CloseComponent();
            }));
            column.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(10);
        builder.AddAttribute(11, "Field", "Id");
        builder.AddAttribute(12, "IsPrimaryKey", true);
        builder.AddAttribute(13, "HeaderText", "ID");
        // d10 pads the Id to ten digits in the cell, so 42 shows as 0000000042.
        builder.AddAttribute(14, "Format", "d10");
        builder.AddAttribute(15, "Width", "120");
        builder.AddAttribute(16, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddAttribute(17, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        // The Contains operator lets a partial value match anywhere in the field.
        builder.AddAttribute(18, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(19);
        builder.AddAttribute(20, "Field", "NumeroLoja");
        builder.AddAttribute(21, "HeaderText", "Loja");
        builder.AddAttribute(22, "Width", "100");
        builder.AddAttribute(23, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddAttribute(24, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddAttribute(25, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(26);
        builder.AddAttribute(27, "Field", "Tipo");
        builder.AddAttribute(28, "HeaderText", "Tipo");
        builder.AddAttribute(29, "Width", "150");
        builder.AddAttribute(30, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
        builder.AddAttribute(31, "Template", (RenderFragment<object>)(context => cell =>
            cell.AddContent(0, MarkupHtml.TipoDemonstrativoFinanceiroIcon((context as DemonstrativoFinanceiroOutputDTO)!.Tipo))));
        builder.AddAttribute(32, "FilterTemplate", (RenderFragment<object>)(context => filter =>
        {
            // The filter menu passes a PredicateModel; writing the chosen Id into its Value is how
            // the grid receives the filter value.
            var predicate = context as PredicateModel<string>;
            filter.OpenComponent<SfDropDownList<string, DemonstrativoFinanceiroAuxiliaryData>>(0);
            filter.AddAttribute(1, "Placeholder", "Tipo");
            filter.AddAttribute(2, "ID", "Status");
            filter.AddAttribute(3, "DataSource", DataTipo);
            filter.AddAttribute(4, "Value", predicate!.Value);
            filter.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => predicate.Value = value));
            filter.AddAttribute(6, "ValueExpression", (Expression<Func<string>>)(() => predicate.Value));
            filter.AddAttribute(7, "ChildContent", (RenderFragment)(settings =>
            {
                settings.OpenComponent<DropDownListFieldSettings>(0);
                settings.AddAttribute(1, "Value", "Id");
                settings.AddAttribute(2, "Text", "Descricao");
                settings.CloseComponent();
            }));
            filter.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(33);
        builder.AddAttribute(34, "Field", "Periodo");
        builder.AddAttribute(35, "HeaderText", "Período");
        builder.AddAttribute(36, "Format", "MM/yyyy");
        builder.AddAttribute(37, "Width", "120");
        builder.AddAttribute(38, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddAttribute(39, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        // The period and observation columns cannot be filtered in the grid; the period is
        // narrowed through the filter dialog instead.
        builder.AddAttribute(40, "AllowFiltering", false);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(41);
        builder.AddAttribute(42, "Field", "Observacao");
        builder.AddAttribute(43, "HeaderText", "Observação");
        builder.AddAttribute(44, "AllowFiltering", false);
        builder.CloseComponent();
    }

    #endregion

    #region "Eventos da página"

    /// <summary>
    /// Load order matters: stores first, then the Gerar check with the default store list, then the
    /// filter restore, then the grid fetch with whichever filter is in place at that point.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Set before the first await, so the render Blazor performs when initialization first
            // yields shows the progress bar.
            progressBar = true;
            DataTipo = DemonstrativoFinanceiroAuxiliaryData.Tipo();
            DataTipoAll = DemonstrativoFinanceiroAuxiliaryData.TipoAll();
            // Requests stores with the status argument "A,I" and the flag true; the returned list
            // becomes the filter dialog's store choices.
            var result = await _empresaApiService.GetAsync("A,I", true);
            if (result.IsSuccess)
            {
                DataLoja = result.Value;
                // The default selection is every store whose Status is "A", followed by an extra 0
                // entry; stores 4 (A), 7 (I) and 9 (A) give [4, 9, 0].
                SelectedFilter.LojasId = DataLoja.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();
                SelectedFilter.LojasId.Add(0);
                // Runs against the default LojasId, before any stored filter replaces it.
                await VisualizarGerar();
            }
            else
            {
                _notificationAppService.ShowToast($"Status Code: {result.StatusCode}", result.Message, result.StatusCode.CodeInToastLevel());
            }

            // Session storage is keyed by filtroDemonstrativoFinanceiro, so the last applied
            // filter is kept in that browser session and restored here.
            if (await _js.GetFromSessionStorage("filtroDemonstrativoFinanceiro") != null)
            {
                var serialized = await _js.GetFromSessionStorage("filtroDemonstrativoFinanceiro");
                // Replaces the whole filter, including the LojasId built above; from here on the
                // grid, breadcrumb and dialog use the restored object.
                SelectedFilter = JsonSerializer.Deserialize<DemonstrativoFinanceiroFilter>(serialized!);
            }
            else
            {
                // On the first visit in the session, the default filter is saved so later visits
                // restore it.
                await _js.SetInSessionStorage("filtroDemonstrativoFinanceiro", JsonSerializer.Serialize(SelectedFilter));
            }

            // Runs even when the store request failed, using whatever filter is in place.
            await Filtrar(SelectedFilter);
        }
        catch (Exception ex)
        {
            // Any exception ends initialization early, and finally still hides the bar.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Danger);
        }
        finally
        {
            progressBar = false;
        }
    }

    #endregion

    #region "Eventos do Grid"

    // eventos da Grid
    private async Task GridRowSelect(Syncfusion.Blazor.Grids.RowSelectEventArgs<DemonstrativoFinanceiroOutputDTO> args)
    {
        // Replaces the list with the grid's full selection; the page rerenders afterward, which
        // updates Consolidar and Excluir visibility.
        SelectedDataItens = await Grid.GetSelectedRecordsAsync();
    }
    private async Task GridRowDeselect(Syncfusion.Blazor.Grids.RowDeselectEventArgs<DemonstrativoFinanceiroOutputDTO> args)
    {
        SelectedDataItens = await Grid.GetSelectedRecordsAsync();
    }
    /// <summary>
    /// Dispatches on the command button ID set in BuildGridColumns.
    /// </summary>
    private void OnCommandClicked(Syncfusion.Blazor.Grids.CommandClickEventArgs<DemonstrativoFinanceiroOutputDTO> args)
    {
        if (args.CommandColumn.ID == "BtVisualizar")
        {
            // The route carries, in order, the row Id, a literal 0, NumeroLoja, Periodo formatted
            // as yyyy-MM-dd, and Tipo.
            _navigation.NavigateTo($"/Demonstrativo/Financeiro/Visualizar/{args.RowData.Id}/0/{args.RowData.NumeroLoja}/{args.RowData.Periodo.ToString("yyyy-MM-dd")}/{args.RowData.Tipo}");
        }
        if (args.CommandColumn.ID == "BtImprimir")
        {
            // Must be set before Exibir so both the dialog content and the report request see this
            // row's Id.
            SelectedId = args.RowData.Id;
            DgImprimir.Exibir();
        }
    }

    #endregion

    #region "Templates"

    /// <summary>
    /// Called by SelectedLoja with the full chosen list. The 0 entry is appended only to a
    /// non-empty list, so clearing every store leaves LojasId empty and ValidarCustom reports it.
    /// </summary>
    private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
    {
        SelectedFilter.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
        if (SelectedFilter.LojasId.Count > 0)
            SelectedFilter.LojasId.Add(0);
    }

    #endregion

    #region "Métodos Gerais"

    /// <summary>
    /// Sets VisualizaGerar from whether the entry-data service returns any records for the current
    /// LojasId with the arguments "F" and "A". A failed result leaves the flag unchanged, and
    /// exceptions become toasts.
    /// </summary>
    private async Task VisualizarGerar()
    {
        try
        {
            var result = await _entradaDadoApiService.GetAsync(SelectedFilter.LojasId, "F", "A");
            if (result.IsSuccess)
            {
                VisualizaGerar = result.Value.Count > 0;
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> VisualizarGerar", EToastLevel.Danger);
        }
    }

    #endregion

    #region "Botões"

    /// <summary>
    /// Runs the checks before asking for confirmation; if either check fails, a warning shows and
    /// the method returns without opening the dialog.
    /// </summary>
    private void BtConsolidarClick()
    {
        try
        {
            // Valida itens selecionados devem conter demonstrativos individuais, caso contrário apresenta atenção
            if (SelectedDataItens.Any(x => x.Tipo == "C"))
            {
                // Reached when any selected row has Tipo "C".
                _notificationAppService.ShowToast("Atenção", "Selecione apenas demonstrativos individuais.", EToastLevel.Warning);
                return;
            }
            // Valida os itens selecionados, deve ser do mesmo periodo, caso contrário apresenta atenção
            if (SelectedDataItens.DistinctBy(x => x.Periodo).Count() > 1)
            {
                // For example, rows with periods A, A and B give two distinct periods, so this
                // warning shows.
                _notificationAppService.ShowToast("Atenção", "Selecione apenas demonstrativos do mesmo período.", EToastLevel.Warning);
                return;
            }

            // Reached only when no selected row has Tipo "C" and all selected rows share one
            // Periodo.
            DgConsolidar.Exibir();
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtConsolidarClick", EToastLevel.Danger);
        }   
    }

    /// <summary>
    /// Builds one entry per selected row with LojaId 0 and Tipo "C", keeping each row's Id,
    /// EmpresaId and Periodo, and sends them in a single post. The grid reloads whether the post
    /// succeeded or failed, and finally hides the dialog even after an exception.
    /// </summary>
    private async Task BtConsolidarConfirmarClick()
    {
        try
        {
            List<DemonstrativoFinanceiro> consolidar = new List<DemonstrativoFinanceiro>();
            foreach (var item in SelectedDataItens!)
            {
                consolidar.Add(new DemonstrativoFinanceiro
                {
                    EmpresaId = item.EmpresaId,
                    LojaId = 0,
                    Id = item.Id,
                    Tipo = "C",
                    Periodo = item.Periodo,
                });
            }
            var result = await _demonstraticoFinanceiroApiService.PostAsync(consolidar);
            if (result.IsSuccess)
            {
                _notificationAppService.ShowToast("Sucesso", result.Message, EToastLevel.Success);          
            }
            else
            {
                _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", result.Message, result.StatusCode.CodeInToastLevel());
            }
            // The reload lets any rows produced by the consolidation appear in the grid.
            await Filtrar(SelectedFilter);
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtConsolidarConfirmarClick", EToastLevel.Danger);
        }
        finally
        {
            DgConsolidar.Ocultar();
        }
    }

    private void BtConsolidarCancelarClick()
    {
        DgConsolidar.Ocultar();
    }

    /// <summary>
    /// Deletes the selected rows one at a time in selection order, with one toast per row. Tipo "I"
    /// rows go through DeleteAsync and then recheck the Gerar button; every other Tipo goes through
    /// DeleteConsolidadoAsync. A failed result only toasts and the loop moves on, while an
    /// exception stops the loop and skips the reload and the selection clear.
    /// </summary>
    private async Task BtExcluirConfirmarClick()
    {
        try
        {
            foreach (var item in SelectedDataItens!)
            {
                if (item.Tipo == "I")
                {
                    var result = await _demonstraticoFinanceiroApiService.DeleteAsync(item.Id, null);
                    if (result.IsSuccess)
                    {
                        _notificationAppService.ShowToast("Sucesso", result.Message, EToastLevel.Success);
                        // A deletion can change whether entry data remains, so the Gerar button's
                        // visibility is recomputed after each success.
                        await VisualizarGerar();
                    }
                    else
                    {
                        _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", result.Message, result.StatusCode.CodeInToastLevel());
                    }
                }
                else
                {
                    var result = await _demonstraticoFinanceiroApiService.DeleteConsolidadoAsync(item.Id);
                    if (result.IsSuccess)
                    {
                        _notificationAppService.ShowToast("Sucesso", result.Message, EToastLevel.Success);
                    }
                    else
                    {
                        _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", result.Message, result.StatusCode.CodeInToastLevel());
                    }
                }
            }
            await Filtrar(SelectedFilter);
            // Clearing the list hides Consolidar and Excluir on the next render until the user
            // selects rows again.
            SelectedDataItens.Clear();
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtExcluirConfirmarClick", EToastLevel.Danger);
        }
        finally
        {
            DgExcluir.Ocultar();
        }
    }

    private void BtExcluirCancelarClick()
    {
        DgExcluir.Ocultar();
    }

    /// <summary>
    /// The single path for loading grid rows, used at start-up and after consolidating, deleting
    /// and filtering. A failed response or an exception keeps the previous Data.
    /// </summary>
    private async Task Filtrar(DemonstrativoFinanceiroFilter filter)
    {
        try
        {
            var result = await _demonstraticoFinanceiroApiService.GetAsync(filter);
            if (result.IsSuccess)
            {
                Data = result.Value.ToList();
            }
            else
            {
                _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", result.Message, result.StatusCode.CodeInToastLevel());
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Danger);
        }
    }

    /// <summary>
    /// Opens the report in a new window with the code DRF plus a suffix: analytic with hide-zero
    /// gives DRFAZ, analytic alone gives DRFA, and any other combination gives DRFS, whatever the
    /// hide-zero box holds. The dialog hides afterwards in every case.
    /// </summary>
    private async Task BtImprimirConfirmarClick()
    {
        try
        {
            var ReportUrl = _configuration["ReportUrl"];
            // Only the first two tuple items are used, as eid and uid in the query string.
            var (eid, uid, _, _) = await _authorizeProvider.GetAuthenticatedUser();
            var codPrint = $"DRF{(SelectedPrintAnalitico ? SelectedPrintOcultarZero ? "AZ" : "A" : "S")}";
            // The query string carries the report code, SelectedId and the two user identifiers.
            await _js.InvokeVoidAsync("window.open", $"{ReportUrl}?report={codPrint}&id={SelectedId}&eid={eid}&uid={uid}");
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtImprimirConfirmarClick", EToastLevel.Danger);
        }
        finally
        {
            DgImprimir.Ocultar();

        }
    }

    private void BtImprimirCancelarClick()
    {
        DgImprimir.Ocultar();
    }

    /// <summary>
    /// Returns true only when LojasId is non-empty and both ends of the period are set. Old
    /// messages are cleared first so that corrected fields stop showing errors. Returns false when
    /// errors are found or an exception is caught.
    /// </summary>
    private bool ValidarCustom()
    {
        try
        {
            customValidation?.ClearErrors();
            Dictionary<string, List<string>> errors = new();

            // Empty when the store picker reported no stores, because OnSelectedLoja appends no 0
            // in that case.
            if (SelectedFilter.LojasId.Count == 0)
                errors.Add("LojasId", new List<string> { "Selecione uma loja." });
            
            // Year 1 is DateTime's default value, meaning that end of the range was never set.
            if (SelectedFilter.PeriodoInicial.Year == 1 || SelectedFilter.PeriodoFinal.Year == 1)
                errors.Add("PeriodoInicial", new List<string> { "Período inválido." });

            // The keys match the property names in the ValidationMessage For expressions, which is
            // how the errors reach the form.
            if (errors.Any())
                customValidation?.DisplayErrors(errors);
            else
                return true;

        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Danger);
        }
        return false;
    }

    /// <summary>
    /// Invalid input leaves the dialog open with its messages. On success the grid reloads, the
    /// filter is saved to session storage for the next visit, and the dialog closes.
    /// </summary>
    private async Task BtFiltrarConfirmarClick()
    {
        try
        {
            if (ValidarCustom())
            {
                await Filtrar(SelectedFilter);
                // Filtrar handles its own failures, so the filter is saved here even when the
                // reload showed an error toast.
                await _js.SetInSessionStorage("filtroDemonstrativoFinanceiro", JsonSerializer.Serialize(SelectedFilter));
                DgFiltrar.Ocultar();
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", EToastLevel.Danger);
        }
    }

    /// <summary>
    /// Closes without reloading; values already entered in the bound inputs stay in SelectedFilter
    /// and show in the breadcrumb.
    /// </summary>
    private void BtFiltrarCancelarClick()
    {
        DgFiltrar.Ocultar();
    }

    #endregion

}

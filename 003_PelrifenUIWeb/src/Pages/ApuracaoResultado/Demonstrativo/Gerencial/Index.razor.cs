/*
 * Lists demonstrativo records in a Syncfusion grid and lets the user filter, consolidate, delete,
 * view and print them. On load it fetches the store list, builds a default filter from it, decides
 * whether the Gerar toolbar item shows, then either restores a filter from browser session storage
 * or saves the current one, and loads the grid through Filtrar. The markup is built by hand in
 * BuildRenderTree and its helpers; four DialogBox components are captured into fields that the
 * toolbar and grid handlers later open and close. Grid row events copy the grid's selection into
 * SelectedDataItens, which drives toolbar visibility and the consolidate and delete actions, each
 * of which reloads the grid through Filtrar afterwards.
 */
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
using Microsoft.JSInterop;
using static System.Net.Mime.MediaTypeNames;
using Syncfusion.Blazor.Grids;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.Demonstrativo.Gerencial;

/// <summary>
/// The page answers this route, and Authorize lets in a user who holds any one of the listed roles.
/// </summary>
[Route("/Demonstrativo/Gerencial")]
[Authorize(Roles = "Admin, Apuracao, ApuracaoEditar")]
public class Index : ComponentBase
{
    /// <summary>
    /// Services come from dependency injection; the three API services do all server calls and the
    /// notification service turns every failure into a toast.
    /// </summary>
    [Inject] private IEntradaDadoApiService _entradaDadoApiService { get; set; }
    [Inject] private IEmpresaApiService _empresaApiService { get; set; }
    [Inject] private IDemonstrativoGerencialApiService _demonstraticoGerencialApiService { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }    
    [Inject] private AuthorizeProvider _authorizeProvider { get; set; }    
    [Inject] private NavigationManager _navigation { get; set; }
    [Inject] private IConfiguration _configuration { get; set; }
    [Inject] private IJSRuntime _js { get; set; }
        
    /// <summary>
    /// Grid data source, replaced as a whole by Filtrar on each successful load; it stays null
    /// until the first successful call.
    /// </summary>
    private List<DemonstrativoGerencialOutputDTO> Data { get; set; }
    /// <summary>
    /// Tipo options for the grid column's filter menu, while DataTipoAll feeds the dropdown in the
    /// filter dialog.
    /// </summary>
    private IEnumerable<DemonstrativoGerencialAuxiliaryData> DataTipo { get; set; }
    /// <summary>
    /// Store list from the empresa API, given to the SelectedLoja picker in the filter dialog and
    /// used to build the default LojasId.
    /// </summary>
    private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; }
    private IEnumerable<DemonstrativoGerencialAuxiliaryData> DataTipoAll { get; set; }
    /// <summary>
    /// Starts as an empty list so the toolbar Visible checks and the loops in the consolidate and
    /// delete handlers have something to read before any row event fires.
    /// </summary>
    private List<DemonstrativoGerencialOutputDTO> SelectedDataItens { get; set; } = new();
    /// <summary>
    /// Id of the row whose print command was clicked, shown in the print dialog and sent in the
    /// report URL.
    /// </summary>
    private int SelectedId { get; set; }
    /// <summary>
    /// Print options bound to the two checkboxes in the print dialog and read by
    /// BtImprimirConfirmarClick to choose the report code.
    /// </summary>
    private bool SelectedPrintAnalitico { get; set; }
    private bool SelectedPrintOcultarZero { get; set; }
    /// <summary>
    /// Shared by the filter dialog bindings, the breadcrumb, Filtrar and session storage;
    /// OnInitializedAsync may replace the whole object with one read back from storage.
    /// </summary>
    private DemonstrativoGerencialFilter SelectedFilter = new();
    /// <summary>
    /// Set only by VisualizarGerar and read as the Visible value of the Gerar toolbar item.
    /// </summary>
    private bool VisualizaGerar { get; set; }

    /// <summary>
    /// Component references filled in by AddComponentReferenceCapture during rendering, so they are
    /// null until the first render has finished and the handlers that use them can only run after
    /// that.
    /// </summary>
    private SfGrid<DemonstrativoGerencialOutputDTO> Grid;
    private DialogBox DgConsolidar;
    private DialogBox DgExcluir;
    private DialogBox DgFiltrar;
    private DialogBox DgImprimir;
    private CustomValidation customValidation;
    /// <summary>
    /// Passed to ProgressBar as Exibir; true only while OnInitializedAsync is running.
    /// </summary>
    private bool progressBar;

    /// <summary>
    /// Builds the page tree in this order: breadcrumb with the filter period, progress bar, the
    /// four dialogs, toolbar and grid. The integer passed to each builder call is a sequence number
    /// that Blazor uses to match frames between renders, so each number must stay fixed for its
    /// call site and rising within the method; inserting a frame means renumbering the ones after
    /// it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "breadcrumb-page");
        builder.OpenElement(2, "span");
        builder.AddMarkupContent(3, "Apuração de Resultado | ");
        builder.AddMarkupContent(4, "<b>Demonstrativo Gerencial</b> | Período: ");
        builder.OpenElement(5, "b");
        // Shows the filter period as abbreviated month and year; because it reads SelectedFilter
        // on each render, the breadcrumb follows the filter after it is restored or changed.
        builder.AddContent(6, SelectedFilter.PeriodoInicial.ToString("MMM yyyy"));
        builder.CloseElement();
        builder.AddContent(7, " a ");
        builder.OpenElement(8, "b");
        builder.AddContent(9, SelectedFilter.PeriodoFinal.ToString("MMM yyyy"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<ProgressBar>(10);
        builder.AddAttribute(11, "Exibir", progressBar);
        builder.CloseComponent();

        // Consolidate confirmation dialog; its buttons call BtConsolidarConfirmarClick or
        // BtConsolidarCancelarClick, and BtConsolidarClick opens it only after its checks pass.
        builder.OpenComponent<DialogBox>(12);
        builder.AddAttribute(13, "Tipo", EDialogBoxType.Confirmar);
        builder.AddAttribute(14, "Titulo", "Atenção!");
        builder.AddAttribute(15, "OnCancelarClick", EventCallback.Factory.Create(this, BtConsolidarCancelarClick));
        builder.AddAttribute(16, "OnConfirmarClick", EventCallback.Factory.Create(this, BtConsolidarConfirmarClick));
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(18, "<div>Confirma consolidação dos demonstrativos selecionados?</div>");
        }));
        // Stores the rendered DialogBox instance so the handlers can call Exibir and Ocultar on
        // it.
        builder.AddComponentReferenceCapture(19, value => DgConsolidar = (DialogBox)value);
        builder.CloseComponent();

        builder.OpenComponent<DialogBox>(20);
        builder.AddAttribute(21, "Tipo", EDialogBoxType.Excluir);
        builder.AddAttribute(22, "Titulo", "Atenção!");
        builder.AddAttribute(23, "OnCancelarClick", EventCallback.Factory.Create(this, BtExcluirCancelarClick));
        builder.AddAttribute(24, "OnConfirmarClick", EventCallback.Factory.Create(this, BtExcluirConfirmarClick));
        builder.AddAttribute(25, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(26, "<div>Confirma exclusão?</div>");
        }));
        builder.AddComponentReferenceCapture(27, value => DgExcluir = (DialogBox)value);
        builder.CloseComponent();

        // The filter dialog's body comes from BuildFiltro, and its confirm button runs validation
        // before any reload.
        builder.OpenComponent<DialogBox>(28);
        builder.AddAttribute(29, "Tipo", EDialogBoxType.Filtrar);
        builder.AddAttribute(30, "Titulo", "Filtrar");
        builder.AddAttribute(31, "Width", "500px");
        builder.AddAttribute(32, "OnCancelarClick", EventCallback.Factory.Create(this, BtFiltrarCancelarClick));
        builder.AddAttribute(33, "OnConfirmarClick", EventCallback.Factory.Create(this, BtFiltrarConfirmarClick));
        builder.AddAttribute(34, "ChildContent", (RenderFragment)(content => BuildFiltro(content)));
        builder.AddComponentReferenceCapture(35, value => DgFiltrar = (DialogBox)value);
        builder.CloseComponent();

        // The print dialog's body comes from BuildImprimir, which reads SelectedId and the two
        // print flags on each render.
        builder.OpenComponent<DialogBox>(36);
        builder.AddAttribute(37, "Tipo", EDialogBoxType.Imprimir);
        builder.AddAttribute(38, "Titulo", "Confirma Impressão?");
        builder.AddAttribute(39, "OnCancelarClick", EventCallback.Factory.Create(this, BtImprimirCancelarClick));
        builder.AddAttribute(40, "OnConfirmarClick", EventCallback.Factory.Create(this, BtImprimirConfirmarClick));
        builder.AddAttribute(41, "ChildContent", (RenderFragment)(content => BuildImprimir(content)));
        builder.AddComponentReferenceCapture(42, value => DgImprimir = (DialogBox)value);
        builder.CloseComponent();

        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "toolbar-container");
        builder.OpenComponent<Syncfusion.Blazor.Navigations.SfToolbar>(45);
        builder.AddAttribute(46, "Width", "100%");
        builder.AddAttribute(47, "ChildContent", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItems>(48);
            toolbar.AddAttribute(49, "ChildContent", (RenderFragment)(items => BuildToolbarItems(items)));
            toolbar.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "grid-container");
        // Grid bound to Data with paging off and multi-column features on; its columns, events and
        // aggregates come from BuildGrid.
        builder.OpenComponent<SfGrid<DemonstrativoGerencialOutputDTO>>(52);
        builder.AddAttribute(53, "DataSource", Data);
        builder.AddAttribute(54, "Height", "calc(100vh - 215px) !important");
        builder.AddAttribute(55, "Width", "100%");
        builder.AddAttribute(56, "AllowPaging", false);
        builder.AddAttribute(57, "AllowSorting", true);
        builder.AddAttribute(58, "AllowFiltering", true);
        builder.AddAttribute(59, "AllowSelection", true);
        builder.AddAttribute(60, "AllowResizing", true);
        builder.AddAttribute(61, "AllowReordering", true);
        builder.AddAttribute(62, "ChildContent", (RenderFragment)(grid => BuildGrid(grid)));
        builder.AddComponentReferenceCapture(63, value => Grid = (SfGrid<DemonstrativoGerencialOutputDTO>)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the filter form over SelectedFilter: the store picker, the Tipo dropdown and the
    /// period range picker. The CustomValidation reference captured here is what ValidarCustom uses
    /// to show and clear errors, and the ValidationMessage For expressions must point at the same
    /// properties, LojasId and PeriodoInicial, that ValidarCustom uses as error keys.
    /// </summary>
    private void BuildFiltro(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddAttribute(1, "Model", (object)SelectedFilter);
        builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => form =>
        {
            form.OpenComponent<CustomValidation>(3);
            form.AddComponentReferenceCapture(4, value => customValidation = (CustomValidation)value);
            form.CloseComponent();

            form.OpenElement(5, "div");
            form.AddAttribute(6, "class", "row");

            form.OpenElement(7, "div");
            form.AddAttribute(8, "class", "col-12 mt-2");
            // Hides the state, municipality and neighbourhood filters of the picker, hands it the
            // current LojasId, and routes its selection back through OnSelectedLoja.
            form.OpenComponent<SelectedLoja>(9);
            form.AddAttribute(10, "Data", DataLoja);
            form.AddAttribute(11, "Height", "200px");
            form.AddAttribute(12, "VisibleEstado", false);
            form.AddAttribute(13, "VisibleMunicipio", false);
            form.AddAttribute(14, "VisibleBairro", false);
            form.AddAttribute(15, "OnSelecting", SelectedFilter.LojasId);
            form.AddAttribute(16, "OnSelected", EventCallback.Factory.Create<List<EmpresaLojaOutputDTO>>(this, OnSelectedLoja));
            form.CloseComponent();
            form.OpenComponent<ValidationMessage<List<int>>>(17);
            form.AddAttribute(18, "For", (Expression<Func<List<int>>>)(() => SelectedFilter.LojasId));
            form.CloseComponent();
            form.CloseElement();

            form.OpenElement(19, "div");
            form.AddAttribute(20, "class", "col-12 mt-2");
            // Two-way binding written out by hand: Value shows SelectedFilter.Tipo, ValueChanged
            // writes the chosen Id back, and ValueExpression names the property for the form's
            // validation.
            form.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<string, DemonstrativoGerencialAuxiliaryData>>(21);
            form.AddAttribute(22, "PopupHeight", "230px");
            form.AddAttribute(23, "DataSource", DataTipoAll);
            form.AddAttribute(24, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            form.AddAttribute(25, "Placeholder", "Tipo:");
            form.AddAttribute(26, "Value", SelectedFilter.Tipo);
            form.AddAttribute(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedFilter.Tipo = value));
            form.AddAttribute(28, "ValueExpression", (Expression<Func<string>>)(() => SelectedFilter.Tipo));
            form.AddAttribute(29, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(30);
                fields.AddAttribute(31, "Text", "Descricao");
                fields.AddAttribute(32, "Value", "Id");
                fields.AddAttribute(33, "IconCss", "Image");
                fields.CloseComponent();
            }));
            form.CloseComponent();
            form.CloseElement();

            form.OpenElement(34, "div");
            form.AddAttribute(35, "class", "col-12 mt-2");
            // Start and Depth both set to the year view make the picker choose whole months;
            // StartDate and EndDate are written straight back into PeriodoInicial and
            // PeriodoFinal.
            form.OpenComponent<Syncfusion.Blazor.Calendars.SfDateRangePicker<DateTime>>(36);
            form.AddAttribute(37, "Format", "MMM yyyy");
            form.AddAttribute(38, "Start", Syncfusion.Blazor.Calendars.CalendarView.Year);
            form.AddAttribute(39, "Depth", Syncfusion.Blazor.Calendars.CalendarView.Year);
            form.AddAttribute(40, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            form.AddAttribute(41, "Placeholder", "Período:");
            form.AddAttribute(42, "StartDate", SelectedFilter.PeriodoInicial);
            form.AddAttribute(43, "StartDateChanged", EventCallback.Factory.Create<DateTime>(this, value => SelectedFilter.PeriodoInicial = value));
            form.AddAttribute(44, "StartDateExpression", (Expression<Func<DateTime>>)(() => SelectedFilter.PeriodoInicial));
            form.AddAttribute(45, "EndDate", SelectedFilter.PeriodoFinal);
            form.AddAttribute(46, "EndDateChanged", EventCallback.Factory.Create<DateTime>(this, value => SelectedFilter.PeriodoFinal = value));
            form.AddAttribute(47, "EndDateExpression", (Expression<Func<DateTime>>)(() => SelectedFilter.PeriodoFinal));
            form.CloseComponent();
            // A single message slot under the picker for errors keyed to PeriodoInicial, which
            // ValidarCustom uses for an invalid start or end date.
            form.OpenComponent<ValidationMessage<DateTime>>(48);
            form.AddAttribute(49, "For", (Expression<Func<DateTime>>)(() => SelectedFilter.PeriodoInicial));
            form.CloseComponent();
            form.CloseElement();

            form.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the print dialog body: a question that shows SelectedId padded to four digits (7
    /// becomes 0007) and the two layout checkboxes.
    /// </summary>
    private void BuildImprimir(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "text-center fs-6 fw-bold");
        builder.OpenElement(2, "p");
        builder.AddContent(3, "Imprimir Demontrativo Gerencial ");
        builder.AddContent(4, SelectedId.ToString("d4"));
        builder.AddContent(5, "?");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "row mb-2");
        builder.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(8);
        builder.AddAttribute(9, "Label", "Layout Analítico?");
        builder.AddAttribute(10, "LabelPosition", Syncfusion.Blazor.Buttons.LabelPosition.After);
        builder.AddAttribute(11, "Checked", SelectedPrintAnalitico);
        builder.AddAttribute(12, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => SelectedPrintAnalitico = value));
        builder.AddAttribute(13, "CheckedExpression", (Expression<Func<bool>>)(() => SelectedPrintAnalitico));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "row");
        builder.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(16);
        builder.AddAttribute(17, "Label", "Ocultar Conta com Valor Zerado?");
        // The zero-hiding checkbox is only enabled when the analytic layout is checked, matching
        // BtImprimirConfirmarClick, which ignores SelectedPrintOcultarZero when
        // SelectedPrintAnalitico is false.
        builder.AddAttribute(18, "Disabled", !SelectedPrintAnalitico);
        builder.AddAttribute(19, "LabelPosition", Syncfusion.Blazor.Buttons.LabelPosition.After);
        builder.AddAttribute(20, "Checked", SelectedPrintOcultarZero);
        builder.AddAttribute(21, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => SelectedPrintOcultarZero = value));
        builder.AddAttribute(22, "CheckedExpression", (Expression<Func<bool>>)(() => SelectedPrintOcultarZero));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the toolbar; Visible values are recomputed on each render from VisualizaGerar and
    /// SelectedDataItens, so row events and the delete handler change which buttons show.
    /// </summary>
    private void BuildToolbarItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(0);
        builder.AddAttribute(1, "TooltipText", "Voltar");
        builder.AddAttribute(2, "Template", (RenderFragment)(item =>
            BuildToolbarButton(item, "e-outline e-custom", "bar bar-voltar", null, () => _navigation.NavigateTo("/"))));
        builder.CloseComponent();

        builder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(3);
        builder.AddAttribute(4, "TooltipText", "Processa os dados conforme plano de contas e gera o demonstrativo.");
        builder.AddAttribute(5, "Visible", VisualizaGerar);
        builder.AddAttribute(6, "Template", (RenderFragment)(item =>
            BuildToolbarButton(item, "e-outline e-custom", "bar bar-gerar", "Gerar", () => _navigation.NavigateTo("/Demonstrativo/Gerencial/Gerar"))));
        builder.CloseComponent();

        builder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(7);
        builder.AddAttribute(8, "TooltipText", "Consolida os demonstrativos individuais.");
        // Consolidar shows only when more than one row is selected; with one row Count is 1, the
        // comparison is true and the item hides.
        builder.AddAttribute(9, "Visible", !(SelectedDataItens?.Count <= 1));
        builder.AddAttribute(10, "Template", (RenderFragment)(item =>
            BuildToolbarButton(item, "e-outline e-custom", "bar bar-consolidar", "Consolidar", BtConsolidarClick)));
        builder.CloseComponent();

        builder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(11);
        builder.AddAttribute(12, "TooltipText", "Excluir");
        // Excluir shows whenever the selection list is not empty; after BtExcluirConfirmarClick
        // clears the list, it hides on the next render.
        builder.AddAttribute(13, "Visible", !(SelectedDataItens?.Count == 0));
        builder.AddAttribute(14, "Template", (RenderFragment)(item =>
            BuildToolbarButton(item, "e-outline e-danger e-custom", "bar bar-excluir", "Excluir", () => DgExcluir.Exibir())));
        builder.CloseComponent();

        builder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(15);
        builder.AddAttribute(16, "TooltipText", "Filtrar");
        builder.AddAttribute(17, "Template", (RenderFragment)(item =>
            BuildToolbarButton(item, "e-outline e-custom", "bar bar-filtrar", "Filtrar", () => DgFiltrar.Exibir())));
        builder.CloseComponent();

        builder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(18);
        builder.AddAttribute(19, "TooltipText", "Entrada de Dados");
        builder.AddAttribute(20, "Align", Syncfusion.Blazor.Navigations.ItemAlign.Right);
        builder.AddAttribute(21, "Template", (RenderFragment)(item =>
            BuildToolbarButton(item, "e-outline e-custom", "bar-entradadado", null, () => _navigation.NavigateTo("/EntradaDado"))));
        builder.CloseComponent();

        builder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(22);
        builder.AddAttribute(23, "TooltipText", "Ajuda");
        builder.AddAttribute(24, "Align", Syncfusion.Blazor.Navigations.ItemAlign.Right);
        builder.AddAttribute(25, "Template", (RenderFragment)(item =>
            BuildToolbarButton(item, "e-outline e-custom", "bar bar-ajuda", null, () =>
            {
                // Opens the help page in a new browser window through JS interop; the returned
                // task is discarded, so a failure in the browser call does not reach this
                // component.
                _ = _js.InvokeVoidAsync("window.open", "https://help.example/?docs=demonstrativo-resultado-gerencial");
            })));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders one toolbar SfButton, wrapping the plain Action in an EventCallback so the component
    /// re-renders after a click; a null text gives an icon-only button with no child content.
    /// </summary>
    private void BuildToolbarButton(RenderTreeBuilder builder, string cssClass, string iconCss, string? text, Action onClick)
    {
        builder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(0);
        builder.AddAttribute(1, "CssClass", cssClass);
        builder.AddAttribute(2, "IconCss", iconCss);
        builder.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        if (text != null)
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, text)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Configures the grid: multiple row selection, menu-style filters, row and command events, an
    /// empty-data message, the columns, and a footer that counts the Id field.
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

        builder.OpenComponent<GridEvents<DemonstrativoGerencialOutputDTO>>(5);
        // Both selection events reread the full selection from the grid instead of using the event
        // argument, so SelectedDataItens always matches every selected row, including rows picked
        // with the checkbox column.
        builder.AddAttribute(6, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<DemonstrativoGerencialOutputDTO>>(this, GridRowSelect));
        builder.AddAttribute(7, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<DemonstrativoGerencialOutputDTO>>(this, GridRowDeselect));
        builder.AddAttribute(8, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<DemonstrativoGerencialOutputDTO>>(this, OnCommandClicked));
        builder.CloseComponent();

        builder.OpenComponent<GridTemplates>(9);
        builder.AddAttribute(10, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
        {
            empty.AddMarkupContent(11, "<div class=\"grid-no-data\">Não há dados para exibir</div>");
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(12);
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(columns => BuildGridColumns(columns)));
        builder.CloseComponent();

        builder.OpenComponent<GridAggregates>(14);
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(aggregates =>
        {
            aggregates.OpenComponent<GridAggregate>(16);
            aggregates.AddAttribute(17, "ChildContent", (RenderFragment)(aggregate =>
            {
                aggregate.OpenComponent<GridAggregateColumns>(18);
                aggregate.AddAttribute(19, "ChildContent", (RenderFragment)(aggregateColumns =>
                {
                    aggregateColumns.OpenComponent<GridAggregateColumn>(20);
                    aggregateColumns.AddAttribute(21, "Field", "Id");
                    // Count aggregate over Id with format d3, so twelve rows show as 012 in the
                    // footer.
                    aggregateColumns.AddAttribute(22, "Type", (object)Syncfusion.Blazor.Grids.AggregateType.Count);
                    aggregateColumns.AddAttribute(23, "Format", "d3");
                    aggregateColumns.CloseComponent();
                }));
                aggregate.CloseComponent();
            }));
            aggregates.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        // Checkbox column that gives the grid its row checkboxes for multiple selection.
        builder.OpenComponent<GridColumn>(0);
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
            // Two command buttons per row; OnCommandClicked tells them apart by these ID strings,
            // so the IDs here and there must stay the same.
            column.OpenComponent<GridCommandColumns>(10);
            column.AddAttribute(11, "ChildContent", (RenderFragment)(commands =>
            {
                commands.OpenComponent<GridCommandColumn>(12);
                commands.AddAttribute(13, "ID", "BtVisualizar");
                commands.AddAttribute(14, "ButtonOption", new CommandButtonOptions() { CssClass = "e-outline e-custom", IconCss = "icon-grid icon-grid-bt-visualizar" });
                commands.AddAttribute(15, "Title", "Visualizar");
                commands.CloseComponent();
                commands.OpenComponent<GridCommandColumn>(16);
                commands.AddAttribute(17, "ID", "BtImprimir");
                commands.AddAttribute(18, "ButtonOption", new CommandButtonOptions() { CssClass = "e-outline e-custom", IconCss = "icon-grid icon-grid-bt-imprimir" });
                commands.AddAttribute(19, "Title", "Imprimir");
                commands.CloseComponent();
            }));
            column.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(20);
        builder.AddAttribute(21, "Field", "Id");
        builder.AddAttribute(22, "IsPrimaryKey", true);
        builder.AddAttribute(23, "HeaderText", "ID");
        // Id column is the grid's primary key, shown zero-padded to ten digits and filtered by
        // exact match.
        builder.AddAttribute(24, "Format", "d10");
        builder.AddAttribute(25, "Width", "120");
        builder.AddAttribute(26, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddAttribute(27, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddAttribute(28, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.Equal });
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(29);
        builder.AddAttribute(30, "Field", "NumeroLoja");
        builder.AddAttribute(31, "HeaderText", "Loja");
        builder.AddAttribute(32, "Width", "100");
        builder.AddAttribute(33, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddAttribute(34, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddAttribute(35, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.Equal });
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(36);
        builder.AddAttribute(37, "Field", "Tipo");
        builder.AddAttribute(38, "HeaderText", "Tipo");
        builder.AddAttribute(39, "Width", "150");
        builder.AddAttribute(40, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.Equal });
        // The cell casts the row context to the DTO and renders the icon markup that MarkupHtml
        // builds from Tipo instead of the raw text.
        builder.AddAttribute(41, "Template", (RenderFragment<object>)(context => cell =>
        {
            cell.AddContent(42, MarkupHtml.TipoDemonstrativoGerencialIcon((context as DemonstrativoGerencialOutputDTO).Tipo));
        }));
        // Custom filter menu for Tipo: a dropdown over DataTipo whose selected Id is written into
        // the grid's PredicateModel, which the grid then uses as the filter value.
        builder.AddAttribute(43, "FilterTemplate", (RenderFragment<object>)(context => filter =>
        {
            filter.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<string, DemonstrativoGerencialAuxiliaryData>>(44);
            filter.AddAttribute(45, "Placeholder", "Tipo");
            filter.AddAttribute(46, "ID", "Status");
            filter.AddAttribute(47, "DataSource", DataTipo);
            filter.AddAttribute(48, "Value", (context as PredicateModel<string>).Value);
            filter.AddAttribute(49, "ValueChanged", EventCallback.Factory.Create<string>(this, value => (context as PredicateModel<string>).Value = value));
            filter.AddAttribute(50, "ValueExpression", (Expression<Func<string>>)(() => (context as PredicateModel<string>).Value));
            filter.AddAttribute(51, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(52);
                fields.AddAttribute(53, "Value", "Id");
                fields.AddAttribute(54, "Text", "Descricao");
                fields.CloseComponent();
            }));
            filter.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(55);
        // Period is shown as month and year and is excluded from the grid filter, since the period
        // range is set through the filter dialog.
        builder.AddAttribute(56, "Field", "Periodo");
        builder.AddAttribute(57, "HeaderText", "Período");
        builder.AddAttribute(58, "Format", "MM/yyyy");
        builder.AddAttribute(59, "Width", "120");
        builder.AddAttribute(60, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddAttribute(61, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddAttribute(62, "AllowFiltering", false);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(63);
        builder.AddAttribute(64, "Field", "Observacao");
        builder.AddAttribute(65, "HeaderText", "Observação");
        builder.AddAttribute(66, "AllowFiltering", false);
        builder.CloseComponent();
    }

    /// <summary>
    /// Runs once on load, in this order: set up the Tipo lists, fetch stores and build the default
    /// LojasId, check whether Gerar should show, restore or save the filter in session storage,
    /// then load the grid. Any exception ends up in a single error toast, and the finally block
    /// always turns the progress bar off.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;
            DataTipo = DemonstrativoGerencialAuxiliaryData.Tipo();
            DataTipoAll = DemonstrativoGerencialAuxiliaryData.TipoAll();                
            ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>> empresaLojaResponse = await _empresaApiService.GetAsync("A,I", true);
            if (empresaLojaResponse.IsSuccess)
            {
                DataLoja = empresaLojaResponse.Value;
                // The default filter holds the LojaId of every store whose Status is A, plus an
                // extra 0 entry; 0 is also the LojaId that BtConsolidarConfirmarClick sends for
                // consolidated records.
                SelectedFilter.LojasId = DataLoja.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();
                SelectedFilter.LojasId.Add(0);
                // Runs with the default store list just built, before any stored filter replaces
                // SelectedFilter below.
                await VisualizarGerar();                    
            }
            else
                _notificationAppService.ShowToast($"Status Code: {empresaLojaResponse.StatusCode}", empresaLojaResponse.Message, Conversion.CodeInToastLevel(empresaLojaResponse.StatusCode));

            // A filter saved earlier in this browser session replaces the whole SelectedFilter,
            // including the LojasId built above; without one, the current filter is saved so the
            // key exists from now on.
            if (await _js.GetFromSessionStorage("filtroDemonstrativoGerencial") != null)
            {            
                string? filtroDemonstrativoGerencial = await _js.GetFromSessionStorage("filtroDemonstrativoGerencial");
                SelectedFilter = System.Text.Json.JsonSerializer.Deserialize<DemonstrativoGerencialFilter>(filtroDemonstrativoGerencial);
            }
            else
                await _js.SetInSessionStorage("filtroDemonstrativoGerencial", System.Text.Json.JsonSerializer.Serialize(SelectedFilter));

            // Loads the grid with whichever filter survived the step above.
            await Filtrar(SelectedFilter);
        }
        catch (Exception exception)
        {
            _notificationAppService.ShowToast($"Erro", $"{exception.Message}<br>{exception.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.danger);
        }
        finally
        {
            progressBar = false;
        }
    }

    private async Task GridRowSelect(RowSelectEventArgs<DemonstrativoGerencialOutputDTO> args)
    {
        SelectedDataItens = await Grid.GetSelectedRecordsAsync();
    }
    private async Task GridRowDeselect(RowDeselectEventArgs<DemonstrativoGerencialOutputDTO> args)
    {
        SelectedDataItens = await Grid.GetSelectedRecordsAsync();
    }

    /// <summary>
    /// Handles the per-row commands: view navigates to the detail route, print stores the row Id
    /// and opens the print dialog.
    /// </summary>
    private void OnCommandClicked(CommandClickEventArgs<DemonstrativoGerencialOutputDTO> args)
    {
        if (args.CommandColumn.ID == "BtVisualizar")
        {
            // Route segments are Id, a literal 0, the store number, the period as yyyy-MM-dd, and
            // Tipo, in that order.
            _navigation.NavigateTo($"/Demonstrativo/Gerencial/Visualizar/{args.RowData.Id}/0/{args.RowData.NumeroLoja}/{args.RowData.Periodo.ToString("yyyy-MM-dd")}/{args.RowData.Tipo}");
        }
        if (args.CommandColumn.ID == "BtImprimir")
        {
            SelectedId = args.RowData.Id;
            DgImprimir.Exibir();
        }
    }

    /// <summary>
    /// Rebuilds LojasId from the picker's selection and appends 0 only when at least one store was
    /// picked, so an empty pick leaves an empty list that ValidarCustom rejects with "Selecione uma
    /// loja.".
    /// </summary>
    private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
    {        
        SelectedFilter.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
        if (SelectedFilter.LojasId.Count > 0)
            SelectedFilter.LojasId.Add(0);        
    }

    /// <summary>
    /// Sets VisualizaGerar to whether the entry data query for the current LojasId returns at least
    /// one record; when the call fails, the flag keeps its previous value, and exceptions only
    /// raise a toast.
    /// </summary>
    private async Task VisualizarGerar()
    {
        try
        {
            ApiResponseDTO<ICollection<EntradaDadoOutputDTO>> entradaDadoResponse = await _entradaDadoApiService.GetAsync(SelectedFilter.LojasId, "E", "A");
            if (entradaDadoResponse.IsSuccess)
                VisualizaGerar = entradaDadoResponse.Value.Count > 0;
        }
        catch (Exception exception)
        {
            _notificationAppService.ShowToast($"Erro", $"{exception.Message}<br>{exception.InnerException}<br><b>Evento:</b> VisualizarGerar", EToastLevel.danger);
        }
    }

    /// <summary>
    /// Checks the selection before it opens the consolidate dialog. Any row with Tipo C is refused,
    /// and so are rows from more than one period. For example, three rows across two periods give a
    /// DistinctBy count of 2 and a warning.
    /// </summary>
    private void BtConsolidarClick()
    {
        try
        {
            if (SelectedDataItens.Any(x => x.Tipo == "C"))
                _notificationAppService.ShowToast($"Atenção", $"Selecione apenas demonstrativos individuais.", EToastLevel.warning);
            else if (SelectedDataItens.DistinctBy(x => x.Periodo).Count() > 1)
                _notificationAppService.ShowToast($"Atenção", $"Selecione apenas demonstrativos do mesmo período.", EToastLevel.warning);
            else
                DgConsolidar.Exibir();
        }
        catch (Exception exception)
        {
            _notificationAppService.ShowToast($"Erro", $"{exception.Message}<br>{exception.InnerException}<br><b>Evento:</b> BtConsolidarClick", EToastLevel.danger);
        }
    }

    /// <summary>
    /// Turns each selected row into a DemonstrativoGerencial with the row's EmpresaId, Id and
    /// Periodo, LojaId 0 and Tipo C, and posts the whole list in one call. The grid is reloaded
    /// whatever the outcome, and the dialog is hidden in finally, even after an exception.
    /// </summary>
    private async Task BtConsolidarConfirmarClick()
    {
        try
        {
            List<DemonstrativoGerencial> demonstrativoGerencials = new();
            foreach (DemonstrativoGerencialOutputDTO demonstrativoGerencialOutputDTO in SelectedDataItens)
            {
                demonstrativoGerencials.Add(new DemonstrativoGerencial()
                {
                    EmpresaId = demonstrativoGerencialOutputDTO.EmpresaId,
                    LojaId = 0,
                    Id = demonstrativoGerencialOutputDTO.Id,
                    Tipo = "C",
                    Periodo = demonstrativoGerencialOutputDTO.Periodo
                });
            };
            ApiResponseDTO<bool> demonstrativoGerencialResponse = await _demonstraticoGerencialApiService.PostAsync(demonstrativoGerencials);
            if (demonstrativoGerencialResponse.IsSuccess)
                _notificationAppService.ShowToast($"Sucesso", demonstrativoGerencialResponse.Message, EToastLevel.success);
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(demonstrativoGerencialResponse.StatusCode) ?? "", demonstrativoGerencialResponse.Message, Conversion.CodeInToastLevel(demonstrativoGerencialResponse.StatusCode));
            await Filtrar(SelectedFilter);
        }
        catch (Exception exception)
        {
            _notificationAppService.ShowToast($"Erro", $"{exception.Message}<br>{exception.InnerException}<br><b>Evento:</b> BtConsolidarConfirmarClick", EToastLevel.danger);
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

    private async Task BtExcluirConfirmarClick()
    {
        try
        {
            foreach (DemonstrativoGerencialOutputDTO demonstrativoGerencialOutputDTO in SelectedDataItens)
            {
                if (demonstrativoGerencialOutputDTO.Tipo == "I")
                {
                    ApiResponseDTO<bool> demonstrativoGerencialResponse = await _demonstraticoGerencialApiService.DeleteAsync(demonstrativoGerencialOutputDTO.Id, null);
                    if (demonstrativoGerencialResponse.IsSuccess)
                    {
                        _notificationAppService.ShowToast($"Sucesso", demonstrativoGerencialResponse.Message, EToastLevel.success);
                        await VisualizarGerar();
                    }
                    else
                        _notificationAppService.ShowToast(Conversion.CodeInTitle(demonstrativoGerencialResponse.StatusCode) ?? "", demonstrativoGerencialResponse.Message, Conversion.CodeInToastLevel(demonstrativoGerencialResponse.StatusCode));
                }
                else
                {
                    ApiResponseDTO<bool> demonstrativoGerencialResponse = await _demonstraticoGerencialApiService.DeleteConsolidadoAsync(demonstrativoGerencialOutputDTO.Id);
                    if (demonstrativoGerencialResponse.IsSuccess)
                        _notificationAppService.ShowToast($"Sucesso", demonstrativoGerencialResponse.Message, EToastLevel.success);
                    else
                        _notificationAppService.ShowToast(Conversion.CodeInTitle(demonstrativoGerencialResponse.StatusCode) ?? "", demonstrativoGerencialResponse.Message, Conversion.CodeInToastLevel(demonstrativoGerencialResponse.StatusCode));
                }
            }
            // Reloads the grid and then clears the selection list, which hides the Excluir and
            // Consolidar items on the next render; an exception thrown before this point leaves
            // the selection as it was.
            await Filtrar(SelectedFilter);
            SelectedDataItens.Clear();
        }
        catch (Exception exception)
        {
            _notificationAppService.ShowToast($"Erro", $"{exception.Message}<br>{exception.InnerException}<br><b>Evento:</b> BtExcluirConfirmarClick", EToastLevel.danger);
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
    /// Queries the API with the given filter and replaces Data only on success; a failed response
    /// or an exception leaves the current rows in place and shows a toast.
    /// </summary>
    private async Task Filtrar(DemonstrativoGerencialFilter filter)
    {
        try
        {
            ApiResponseDTO<ICollection<DemonstrativoGerencialOutputDTO>> demonstrativoGerencialResponse = await _demonstraticoGerencialApiService.GetAsync(filter);
            if (demonstrativoGerencialResponse.IsSuccess)
                Data = demonstrativoGerencialResponse.Value.ToList();
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(demonstrativoGerencialResponse.StatusCode) ?? "", demonstrativoGerencialResponse.Message, Conversion.CodeInToastLevel(demonstrativoGerencialResponse.StatusCode));            }
        catch (Exception exception)
        {
            _notificationAppService.ShowToast($"Erro", $"{exception.Message}<br>{exception.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.danger);
        }
    }

    /// <summary>
    /// Opens the report in a new window. The URL is built from the ReportUrl configuration value, a
    /// report code, SelectedId and the authenticated user's empresa and usuario ids. The report
    /// code is DRE followed by AZ for analytic with zero hiding, A for analytic alone, or S
    /// otherwise, giving DREAZ, DREA or DRES.
    /// </summary>
    private async Task BtImprimirConfirmarClick()
    {
        try
        {
            string ReportUrl = _configuration["ReportUrl"];
            (int empresaId, int usuarioId, string usuario, int cargoId) = await _authorizeProvider.GetAuthenticatedUser();
            string report = $"DRE{(SelectedPrintAnalitico ? (SelectedPrintOcultarZero ? "AZ" : "A") : "S")}";
            await _js.InvokeVoidAsync("window.open", $"{ReportUrl}?report={report}&id={SelectedId}&eid={empresaId}&uid={usuarioId}");
        }
        catch (Exception exception)
        {
            _notificationAppService.ShowToast($"Erro", $"{exception.Message}<br>{exception.InnerException}<br><b>Evento:</b> BtImprimirConfirmarClick", EToastLevel.danger);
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
    /// Clears old errors, then checks that at least one store is selected and that neither end of
    /// the period is still the default DateTime, whose year is 1. Errors are keyed by the property
    /// names that the ValidationMessage components in BuildFiltro point at; any exception is
    /// toasted and counts as invalid.
    /// </summary>
    private bool ValidarCustom()
    {
        try
        {
            customValidation?.ClearErrors();
            Dictionary<string, List<string>> errors = new();                
            if (SelectedFilter.LojasId.Count() == 0)
                errors.Add("LojasId", new List<string>() { "Selecione uma loja." });
            if (SelectedFilter.PeriodoInicial.Year == 1 || SelectedFilter.PeriodoFinal.Year == 1)
                errors.Add("PeriodoInicial", new List<string>() { "Período inválido." });
            if (errors.Any())
            {
                customValidation?.DisplayErrors(errors);
                return false;
            }
            else
                return true;
        }
        catch (Exception exception)
        {
            _notificationAppService.ShowToast($"Erro", $"{exception.Message}<br>{exception.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.danger);
        }
        return false;
    }

    /// <summary>
    /// Only a valid filter reloads the grid, is saved to session storage for the next page load,
    /// and closes the dialog; an invalid one leaves the dialog open with its messages shown.
    /// </summary>
    private async Task BtFiltrarConfirmarClick()
    {
        try
        {
            if (ValidarCustom())
            {
                await Filtrar(SelectedFilter);
                await _js.SetInSessionStorage("filtroDemonstrativoGerencial", System.Text.Json.JsonSerializer.Serialize(SelectedFilter));
                DgFiltrar.Ocultar();
            }
        }
        catch (Exception exception)
        {
            _notificationAppService.ShowToast($"Erro", $"{exception.Message}<br>{exception.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", EToastLevel.danger);
        }
    }

    /// <summary>
    /// Hides the filter dialog without reloading, but changes the user already made to
    /// SelectedFilter through the bindings stay in place.
    /// </summary>
    private void BtFiltrarCancelarClick()
    {
        DgFiltrar.Ocultar();
    }

}

/*
 * Renders a store listing page: a Syncfusion grid of EmpresaOutputDTO rows, a toolbar, and a
 * dialog that edits a LojaFilter. On initialization the filter is restored through the session
 * storage helpers under the key "filtroLoja", or the default filter is written there. Filtrar then
 * fetches rows from IEmpresaApiService using the filter's Tipo and Status and stores them in Data,
 * which the grid binds. Selecting a row stores it in SelectedDataItem, which shows the Alterar
 * button and supplies the LojaId for the edit route. Confirming the dialog refetches and saves the
 * filter again, and failures become toasts instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Extensions;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Text.Json;

namespace Pelrifen.UI.Web.Pages.Configuracoes.Loja
{
    /// <summary>
    /// ASP.NET Core splits the Roles string on commas and trims each name, so a user in either
    /// Admin or Config may open the page. The Route attribute maps the page to /Loja.
    /// </summary>
    [Authorize(Roles = "Admin, Config")]
    [Route("/Loja")]
    public class Index : ComponentBase
    {
        /// <summary>
        /// Source of the store rows; only Filtrar calls it, through GetAsync(tipo, status).
        /// </summary>
        [Inject] private IEmpresaApiService _empresaApiService { get; set; }
        /// <summary>
        /// Shows every error toast on this page, both for non-success API responses and for caught
        /// exceptions.
        /// </summary>
        [Inject] private NotificationAppService _notificationAppService { get; set; }
        /// <summary>
        /// Used by the Voltar button to go to the root and by BtAlterarClick to open the edit
        /// route.
        /// </summary>
        [Inject] private NavigationManager _navigation { get; set; }
        /// <summary>
        /// JS interop used to read and write the saved filter and to open the help page in a new
        /// window.
        /// </summary>
        [Inject] private IJSRuntime _js { get; set; }

        /// <summary>
        /// Set by the component reference capture once the grid has rendered.
        /// </summary>
        private SfGrid<EmpresaOutputDTO> Grid;
        /// <summary>
        /// Filled by the reference capture after the first render, so it is null while the first
        /// tree is built. The toolbar and dialog handlers only reach it from click events, which
        /// happen after rendering.
        /// </summary>
        private DialogBox DgFiltrar;
        /// <summary>
        /// True while OnInitializedAsync runs; passed to the ProgressBar's Exibir parameter on each
        /// render.
        /// </summary>
        private bool progressBar;

        /// <summary>
        /// Grid data source. It stays null until the first successful Filtrar, and a failed fetch
        /// leaves the previous list in place.
        /// </summary>
        private List<EmpresaOutputDTO> Data { get; set; }
        /// <summary>
        /// Row currently selected in the grid, or null; it drives the Alterar button's visibility
        /// and its target LojaId.
        /// </summary>
        private EmpresaOutputDTO SelectedDataItem { get; set; }
        /// <summary>
        /// Starts as a new default filter so the dialog has an object to bind before storage is
        /// read. OnInitializedAsync may replace it with the deserialized saved filter.
        /// </summary>
        private LojaFilter SelectedFilter = new();
        /// <summary>
        /// Options for the dialog's Status dropdown.
        /// </summary>
        private IEnumerable<LojaAuxiliaryData> DataStatusAll { get; set; }
        /// <summary>
        /// Options for the Status column's filter-menu dropdown, kept separate from DataStatusAll.
        /// </summary>
        private IEnumerable<LojaAuxiliaryData> DataStatus { get; set; }
        /// <summary>
        /// Options for the Tipo column's filter-menu dropdown.
        /// </summary>
        private IEnumerable<LojaAuxiliaryData> DataTipo { get; set; }

        /// <summary>
        /// Builds the page by hand with RenderTreeBuilder. Each sequence number marks a fixed
        /// position that Blazor uses to diff one render against the next, so the numbers should
        /// stay constant for each call site rather than being computed. The breadcrumb, progress
        /// bar, filter dialog, toolbar and grid are emitted in that order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Configurações | <b>Lojas</b></span></div>\n\n");

            builder.OpenComponent<ProgressBar>(1);
            // Re-evaluated on every render, so the bar reflects progressBar only when the
            // component re-renders.
            builder.AddComponentParameter(2, "Exibir", progressBar);
            builder.CloseComponent();

            //Dialogo de filtro
            builder.OpenComponent<DialogBox>(4);
            builder.AddComponentParameter(5, "Tipo", EDialogBoxType.Filtro);
            builder.AddComponentParameter(6, "Titulo", "Filtrar");
            // Creating the callbacks with this as the receiver makes Blazor re-render the page
            // after each handler runs.
            builder.AddComponentParameter(7, "OnCancelarClick", EventCallback.Factory.Create(this, new Action(BtFiltrarCancelarClick)));
            // The confirm handler is async, and Blazor awaits it before re-rendering.
            builder.AddComponentParameter(8, "OnConfirmarClick", EventCallback.Factory.Create(this, new Func<Task>(BtFiltrarConfirmarClick)));
            // Dialog body with a single dropdown that edits only SelectedFilter.Status.
            // SelectedFilter.Tipo is not editable here and keeps whatever value was restored or
            // defaulted.
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenElement(10, "div");
                dialog.AddAttribute(11, "class", "row");
                dialog.OpenElement(12, "div");
                dialog.AddAttribute(13, "class", "col-12");
                dialog.OpenComponent<SfDropDownList<string, LojaAuxiliaryData>>(14);
                dialog.AddComponentParameter(15, "PopupHeight", "230px");
                // The dropdown lists DataStatusAll items by their Descricao text and stores the
                // chosen item's Id string as its value.
                dialog.AddComponentParameter(16, "DataSource", DataStatusAll);
                dialog.AddComponentParameter(17, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
                dialog.AddComponentParameter(18, "Placeholder", "Status:");
                dialog.AddComponentParameter(19, "Value", SelectedFilter.Status);
                // Writes the chosen Id straight into SelectedFilter without refetching; the grid
                // changes only when the dialog is confirmed.
                dialog.AddComponentParameter(20, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => { SelectedFilter.Status = value; })));
                // Supplies the bound expression that @bind-Value would otherwise generate, telling
                // the dropdown which model property the Value/ValueChanged pair edits.
                dialog.AddComponentParameter(21, "ValueExpression", (Expression<Func<string>>)(() => SelectedFilter.Status));
                dialog.AddAttribute(22, "ChildContent", (RenderFragment)(fields =>
                {
                    // Maps LojaAuxiliaryData properties onto the dropdown: Descricao is the shown
                    // text, Id is the value and Image is the icon class.
                    fields.OpenComponent<DropDownListFieldSettings>(23);
                    fields.AddComponentParameter(24, "Text", "Descricao");
                    fields.AddComponentParameter(25, "Value", "Id");
                    fields.AddComponentParameter(26, "IconCss", "Image");
                    fields.CloseComponent();
                }));
                dialog.CloseComponent();
                dialog.CloseElement();
                dialog.CloseElement();
            }));
            // Stores the rendered DialogBox instance so the handlers can call Exibir and Ocultar
            // on it.
            builder.AddComponentReferenceCapture(27, reference => DgFiltrar = (DialogBox)reference);
            builder.CloseComponent();

            //Barra de ferramentas
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "toolbar-container");
            builder.OpenComponent<SfToolbar>(31);
            builder.AddComponentParameter(32, "Width", "100%");
            // Toolbar items are laid out left to right; the Ajuda item is pushed to the right edge
            // by its Align setting.
            builder.AddAttribute(33, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<ToolbarItems>(34);
                toolbar.AddAttribute(35, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<ToolbarItem>(36);
                    items.AddComponentParameter(37, "TooltipText", "Voltar");
                    items.AddAttribute(38, "Template", (RenderFragment)(button =>
                    {
                        button.OpenComponent<SfButton>(39);
                        button.AddComponentParameter(40, "CssClass", "e-outline e-custom");
                        button.AddComponentParameter(41, "IconCss", "bar bar-voltar");
                        // Navigates to the application root.
                        button.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => _navigation.NavigateTo("/"))));
                        button.CloseComponent();
                    }));
                    items.CloseComponent();

                    items.OpenComponent<ToolbarItem>(44);
                    items.AddComponentParameter(45, "TooltipText", "Alterar");
                    // Evaluated on each render. The item appears once a row is selected and hides
                    // again after deselection, because the grid's event callbacks trigger a
                    // re-render.
                    items.AddComponentParameter(46, "Visible", SelectedDataItem != null);
                    items.AddAttribute(47, "Template", (RenderFragment)(button =>
                    {
                        button.OpenComponent<SfButton>(48);
                        button.AddComponentParameter(49, "CssClass", "e-outline e-custom");
                        button.AddComponentParameter(50, "IconCss", "bar bar-alterar");
                        button.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(BtAlterarClick)));
                        button.AddAttribute(52, "ChildContent", (RenderFragment)(text => text.AddContent(53, "Alterar")));
                        button.CloseComponent();
                    }));
                    items.CloseComponent();

                    items.OpenComponent<ToolbarItem>(55);
                    items.AddComponentParameter(56, "TooltipText", "Filtrar");
                    items.AddAttribute(57, "Template", (RenderFragment)(button =>
                    {
                        button.OpenComponent<SfButton>(58);
                        button.AddComponentParameter(59, "CssClass", "e-outline e-custom");
                        button.AddComponentParameter(60, "IconCss", "bar bar-filtrar");
                        // Opens the filter dialog, whose dropdown already shows the current
                        // SelectedFilter.Status.
                        button.AddComponentParameter(61, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => DgFiltrar.Exibir())));
                        button.AddAttribute(62, "ChildContent", (RenderFragment)(text => text.AddContent(63, "Filtrar")));
                        button.CloseComponent();
                    }));
                    items.CloseComponent();

                    items.OpenComponent<ToolbarItem>(65);
                    items.AddComponentParameter(66, "TooltipText", "Ajuda");
                    items.AddComponentParameter(67, "Align", ItemAlign.Right);
                    items.AddAttribute(68, "Template", (RenderFragment)(button =>
                    {
                        button.OpenComponent<SfButton>(69);
                        button.AddComponentParameter(70, "CssClass", "e-outline e-custom");
                        button.AddComponentParameter(71, "IconCss", "bar bar-ajuda");
                        // Opens the help page through the browser's window.open.
                        button.AddComponentParameter(72, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => _js.InvokeVoidAsync("window.open", "https://help.example/?docs=lojas"))));
                        button.CloseComponent();
                    }));
                    items.CloseComponent();
                }));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            //Grid
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "grid-container");
            // The grid's settings, events, templates, columns and aggregates are all declared as
            // child components inside its ChildContent.
            builder.OpenComponent<SfGrid<EmpresaOutputDTO>>(76);
            builder.AddComponentParameter(77, "DataSource", Data);
            // The grid takes the viewport height minus 215 pixels. On a 900-pixel-high viewport it
            // is 685 pixels tall and scrolls internally, since paging is off.
            builder.AddComponentParameter(78, "Height", "calc(100vh - 215px) !important");
            builder.AddComponentParameter(79, "Width", "100%");
            // With paging disabled, every row returned by Filtrar sits in one scrolling list, and
            // sorting and filtering work on that local list.
            builder.AddComponentParameter(80, "AllowPaging", false);
            builder.AddComponentParameter(81, "AllowSorting", true);
            builder.AddComponentParameter(82, "AllowFiltering", true);
            builder.AddComponentParameter(83, "AllowResizing", true);
            builder.AddComponentParameter(84, "AllowReordering", true);
            builder.AddComponentParameter(85, "AllowTextWrap", true);
            builder.AddAttribute(86, "ChildContent", (RenderFragment)(grid =>
            {
                // Single-row selection, so SelectedDataItem holds at most one item at a time.
                grid.OpenComponent<GridSelectionSettings>(87);
                grid.AddComponentParameter(88, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Row);
                grid.AddComponentParameter(89, "Type", Syncfusion.Blazor.Grids.SelectionType.Single);
                grid.CloseComponent();

                grid.OpenComponent<GridFilterSettings>(91);
                // Menu-type filters open a popup for each column. The Tipo and Status columns
                // replace that popup's input with their own dropdown templates.
                grid.AddComponentParameter(92, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<EmpresaOutputDTO>>(94);
                // Selecting and deselecting rows update SelectedDataItem through GridRowSelect and
                // GridRowDeselect.
                grid.AddComponentParameter(95, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<EmpresaOutputDTO>>(this, new Action<RowSelectEventArgs<EmpresaOutputDTO>>(GridRowSelect)));
                grid.AddComponentParameter(96, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<EmpresaOutputDTO>>(this, new Action<RowDeselectEventArgs<EmpresaOutputDTO>>(GridRowDeselect)));
                grid.CloseComponent();

                grid.OpenComponent<GridTemplates>(98);
                // Shown instead of rows when Data has no items or is null.
                grid.AddAttribute(99, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
                {
                    empty.AddMarkupContent(100, "<div class=\"grid-no-data\">Não há dados para exibir</div>");
                }));
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(102);
                grid.AddAttribute(103, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(104);
                    columns.AddComponentParameter(105, "Field", "NumeroLoja");
                    columns.AddComponentParameter(106, "HeaderText", "Loja");
                    columns.AddComponentParameter(107, "Width", "60");
                    columns.AddComponentParameter(108, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    columns.AddComponentParameter(109, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    // Equal matches the store number exactly. The text columns below use Contains,
                    // so part of a name, city, district or CNPJ is enough to match.
                    columns.AddComponentParameter(110, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Equal });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(112);
                    columns.AddComponentParameter(113, "Field", "Tipo");
                    columns.AddComponentParameter(114, "HeaderText", "Tipo");
                    columns.AddComponentParameter(115, "Width", "70");
                    columns.AddComponentParameter(116, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Equal });
                    // Each cell shows an icon built by MarkupHtml.TipoLojaIcon from the row's Tipo
                    // instead of the raw text.
                    columns.AddAttribute(117, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        cell.AddContent(118, MarkupHtml.TipoLojaIcon((context as EmpresaOutputDTO).Tipo, true));
                    }));
                    columns.AddAttribute(119, "FilterTemplate", (RenderFragment<object>)(context => filter =>
                    {
                        // The filter menu passes a PredicateModel<string>. The dropdown writes the
                        // chosen Id into its Value, which the grid then compares with Equal
                        // against the Tipo field.
                        var predicate = context as PredicateModel<string>;
                        filter.OpenComponent<SfDropDownList<string, LojaAuxiliaryData>>(120);
                        filter.AddComponentParameter(121, "Placeholder", "Tipo");
                        filter.AddComponentParameter(122, "ID", "Tipo");
                        // Options come from LojaAuxiliaryData.Tipo(), loaded in
                        // OnInitializedAsync.
                        filter.AddComponentParameter(123, "DataSource", DataTipo);
                        filter.AddComponentParameter(124, "Value", predicate.Value);
                        filter.AddComponentParameter(125, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => { predicate.Value = value; })));
                        filter.AddComponentParameter(126, "ValueExpression", (Expression<Func<string>>)(() => predicate.Value));
                        filter.AddAttribute(127, "ChildContent", (RenderFragment)(fields =>
                        {
                            fields.OpenComponent<DropDownListFieldSettings>(128);
                            fields.AddComponentParameter(129, "Value", "Id");
                            fields.AddComponentParameter(130, "Text", "Descricao");
                            fields.CloseComponent();
                        }));
                        filter.CloseComponent();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(132);
                    columns.AddComponentParameter(133, "Field", "Status");
                    columns.AddComponentParameter(134, "HeaderText", "Status");
                    columns.AddComponentParameter(135, "Width", "70");
                    columns.AddComponentParameter(136, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Equal });
                    columns.AddAttribute(137, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        // Status cells are rendered as an icon from MarkupHtml.StatusIcon.
                        cell.AddContent(138, MarkupHtml.StatusIcon((context as EmpresaOutputDTO).Status));
                    }));
                    columns.AddAttribute(139, "FilterTemplate", (RenderFragment<object>)(context => filter =>
                    {
                        // Follows the same pattern as the Tipo filter: the chosen Status Id goes
                        // into the predicate Value for an Equal comparison.
                        var predicate = context as PredicateModel<string>;
                        filter.OpenComponent<SfDropDownList<string, LojaAuxiliaryData>>(140);
                        filter.AddComponentParameter(141, "Placeholder", "Status");
                        filter.AddComponentParameter(142, "ID", "Status");
                        // Uses DataStatus, not the DataStatusAll list that the dialog offers.
                        filter.AddComponentParameter(143, "DataSource", DataStatus);
                        filter.AddComponentParameter(144, "Value", predicate.Value);
                        filter.AddComponentParameter(145, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => { predicate.Value = value; })));
                        filter.AddComponentParameter(146, "ValueExpression", (Expression<Func<string>>)(() => predicate.Value));
                        filter.AddAttribute(147, "ChildContent", (RenderFragment)(fields =>
                        {
                            fields.OpenComponent<DropDownListFieldSettings>(148);
                            fields.AddComponentParameter(149, "Value", "Id");
                            fields.AddComponentParameter(150, "Text", "Descricao");
                            fields.CloseComponent();
                        }));
                        filter.CloseComponent();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(152);
                    columns.AddComponentParameter(153, "Field", "RazaoSocial");
                    columns.AddComponentParameter(154, "HeaderText", "Razão Social");
                    columns.AddComponentParameter(155, "Width", "250");
                    columns.AddComponentParameter(156, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(158);
                    columns.AddComponentParameter(159, "Field", "NomeFantasia");
                    columns.AddComponentParameter(160, "HeaderText", "Nome Fantasia");
                    columns.AddComponentParameter(161, "Width", "150");
                    columns.AddComponentParameter(162, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(164);
                    columns.AddComponentParameter(165, "Field", "Estado");
                    columns.AddComponentParameter(166, "HeaderText", "UF");
                    columns.AddComponentParameter(167, "Width", "40");
                    columns.AddComponentParameter(168, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    columns.AddComponentParameter(169, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    columns.AddComponentParameter(170, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Equal });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(172);
                    columns.AddComponentParameter(173, "Field", "Municipio");
                    columns.AddComponentParameter(174, "HeaderText", "Municipio");
                    columns.AddComponentParameter(175, "Width", "100");
                    columns.AddComponentParameter(176, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(178);
                    columns.AddComponentParameter(179, "Field", "Bairro");
                    columns.AddComponentParameter(180, "HeaderText", "Bairro");
                    columns.AddComponentParameter(181, "Width", "100");
                    columns.AddComponentParameter(182, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(184);
                    columns.AddComponentParameter(185, "Field", "Cnpj");
                    columns.AddComponentParameter(186, "HeaderText", "CNPJ");
                    columns.AddComponentParameter(187, "Width", "100");
                    columns.AddComponentParameter(188, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    columns.AddComponentParameter(189, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    columns.AddComponentParameter(190, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                    columns.CloseComponent();
                }));
                grid.CloseComponent();

                // Footer aggregate that counts the displayed rows, formatted with the d2 pattern.
                grid.OpenComponent<GridAggregates>(192);
                grid.AddAttribute(193, "ChildContent", (RenderFragment)(aggregates =>
                {
                    aggregates.OpenComponent<GridAggregate>(194);
                    aggregates.AddAttribute(195, "ChildContent", (RenderFragment)(aggregate =>
                    {
                        aggregate.OpenComponent<GridAggregateColumns>(196);
                        aggregate.AddAttribute(197, "ChildContent", (RenderFragment)(aggregateColumns =>
                        {
                            aggregateColumns.OpenComponent<GridAggregateColumn>(198);
                            aggregateColumns.AddComponentParameter(199, "Field", "NumeroLoja");
                            // Count tallies records, and binding it to the NumeroLoja field places
                            // the total under the Loja column.
                            aggregateColumns.AddComponentParameter(200, "Type", (object)AggregateType.Count);
                            aggregateColumns.AddComponentParameter(201, "Format", "d2");
                            aggregateColumns.CloseComponent();
                        }));
                        aggregate.CloseComponent();
                    }));
                    aggregates.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Keeps the grid instance in Grid after it renders.
            builder.AddComponentReferenceCapture(202, reference => Grid = (SfGrid<EmpresaOutputDTO>)reference);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Loads the dropdown options, restores or saves the filter, then fetches the first data
        /// set. Blazor renders once when this method first yields at an await, so the progress bar
        /// shows while storage and the API are awaited.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                //Status
                DataStatusAll = LojaAuxiliaryData.StatusAll();
                // All three option lists are built before any await, so the first render already
                // has them.
                DataStatus = LojaAuxiliaryData.Status();
                DataTipo = LojaAuxiliaryData.Tipo();

                //Filtros
                if (await _js.GetFromSessionStorage("filtroLoja") != null)
                {
                    // The key is read a second time here to get its value for deserialization. It
                    // holds the JSON written by BtFiltrarConfirmarClick or by the else branch
                    // below.
                    var o = await _js.GetFromSessionStorage("filtroLoja");
                    // Replaces the default filter with the saved one, so returning to the page
                    // reapplies the last stored filter.
                    SelectedFilter = JsonSerializer.Deserialize<LojaFilter>(o);
                }
                else
                {
                    // When no filter has been saved yet, the default filter is stored so that
                    // later reads find a value.
                    await _js.SetInSessionStorage("filtroLoja", JsonSerializer.Serialize(SelectedFilter));
                }

                // Fetches with the filter's Tipo and Status. Filtrar catches its own errors, so
                // failures there show a toast and never reach the catch below.
                await Filtrar(SelectedFilter.Tipo, SelectedFilter.Status);
            }
            catch (Exception ex)
            {
                // Catches storage or deserialization failures, such as malformed JSON under the
                // key, and reports them with the event name OnInitialized.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.Error);
            }
            finally
            {
                // Cleared whether or not loading succeeded. Blazor re-renders after
                // OnInitializedAsync completes, which hides the bar.
                progressBar = false;
            }
        }

        /// <summary>
        /// Row-select callback; keeps the selected row's DTO for the Alterar button.
        /// </summary>
        public void GridRowSelect(Syncfusion.Blazor.Grids.RowSelectEventArgs<EmpresaOutputDTO> Args)
        {
            SelectedDataItem = Args.Data;
        }

        /// <summary>
        /// Clears the selection, which hides the Alterar button on the next render.
        /// </summary>
        public void GridRowDeselect(Syncfusion.Blazor.Grids.RowDeselectEventArgs<EmpresaOutputDTO> Args)
        {
            SelectedDataItem = null;
        }

        /// <summary>
        /// Opens the edit page for the selected store; for example, LojaId 12 gives
        /// /Loja/Alterar/12. With no row selected, the null-conditional yields an empty segment,
        /// giving /Loja/Alterar/.
        /// </summary>
        private void BtAlterarClick()
        {
            _navigation.NavigateTo($"/Loja/Alterar/{SelectedDataItem?.LojaId}");
        }

        /// <summary>
        /// Fetches the stores for the given tipo and status and puts them in Data. Non-success
        /// responses and exceptions become toasts and leave Data unchanged.
        /// </summary>
        private async Task Filtrar(string tipo, string status)
        {
            try
            {
                var response = await _empresaApiService.GetAsync(tipo, status);
                if (response.IsSuccess)
                {
                    // ToList materializes the returned sequence into a new list that the grid
                    // binds to.
                    Data = response.Value.ToList();
                }
                else
                {
                    // The toast's title and level come from Conversion helpers applied to the
                    // status code; a null title becomes an empty string.
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", Domain.Enums.EToastLevel.Error);
            }
        }

        /// <summary>
        /// Applies the dialog's filter, saves it, then closes the dialog.
        /// </summary>
        private async Task BtFiltrarConfirmarClick()
        {
            try
            {
                // Filtrar handles its own errors, so the filter is saved even when the fetch
                // failed.
                await Filtrar(SelectedFilter.Tipo, SelectedFilter.Status);
                // Saved as JSON under the same key that OnInitializedAsync reads.
                await _js.SetInSessionStorage("filtroLoja", JsonSerializer.Serialize(SelectedFilter));
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", Domain.Enums.EToastLevel.Error);
            }
            finally
            {
                // Runs in finally, so the dialog closes even if saving throws.
                DgFiltrar.Ocultar();
            }

        }

        /// <summary>
        /// Closes the dialog without refetching. SelectedFilter.Status keeps whatever was picked in
        /// the dropdown, because ValueChanged has already written it.
        /// </summary>
        private void BtFiltrarCancelarClick()
        {
            DgFiltrar.Ocultar();
        }
    }
}

/*
 * Shows the mercadológico records in a Syncfusion grid with a toolbar, building the whole render
 * tree by hand instead of from Razor markup. On initialization it loads the status options for the
 * filter dropdown and fetches records through the API service into Data, which the grid shows. The
 * grid starts filtered to Status "A" through defaultFilter. Row select and deselect events keep
 * SelectedDataItem current, which shows the Alterar button and supplies the id it navigates with.
 * Failures are reported as toasts, and progressBar drives the loading indicator while data loads.
 */
using System.Linq.Expressions;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Grids;

namespace Pelrifen.UI.Web.Pages.Configuracoes.Mercadologico;

/// <summary>
/// The comma-separated role list lets a user in either role reach the route.
/// </summary>
[Authorize(Roles = "Admin, Config")]
[Route("/Mercadologico")]
public class Index : ComponentBase
{
    [Inject] private IMercadologicoApiService _mercadologicoApiService { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] private NavigationManager _navigation { get; set; }
    [Inject] private IJSRuntime _js { get; set; }

    
    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree, so it stays null until the grid has
    /// rendered once.
    /// </summary>
    private SfGrid<MercadologicoOutputDTO> Grid;
    /// <summary>
    /// Null until Filtrar succeeds; a failed call leaves the previous value in place.
    /// </summary>
    private List<MercadologicoOutputDTO> Data { get; set; }
    /// <summary>
    /// Set only by the grid row events; toggles the Alterar button's visibility and provides the id
    /// for BtAlterarClick.
    /// </summary>
    private MercadologicoOutputDTO SelectedDataItem { get; set; }
    /// <summary>
    /// Options for the Status filter dropdown, filled once in OnInitializedAsync.
    /// </summary>
    private IEnumerable<MercadologicoAuxiliaryData> DataStatus { get; set; }
    /// <summary>
    /// Initial value of the Status filter, so the grid first shows only rows whose Status equals
    /// "A", even though both "A" and "I" are fetched.
    /// </summary>
    private string defaultFilter = "A";
    private bool progressBar;

    /// <summary>
    /// Sequence numbers are fixed literals so the diffing algorithm can match frames between
    /// renders; nested fragments start again at 0 because each is rendered inside its own child
    /// component.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Configurações | <b>Mercadológicos</b></span></div>\n\n");

        builder.OpenComponent<Pelrifen.UI.Web.Components.ProgressBar>(1);
        // Read on every render, so the indicator follows progressBar as it is set and cleared in
        // OnInitializedAsync.
        builder.AddComponentParameter(2, "Exibir", progressBar);
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "toolbar-container");
        builder.OpenComponent<SfToolbar>(5);
        builder.AddComponentParameter(6, "Width", "100%");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<ToolbarItems>(0);
            toolbar.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
            {
                AddToolbarButton(items, 0, "Voltar", "bar bar-voltar", () => _navigation.NavigateTo("/"));
                // Re-evaluated on each render; the row event callbacks re-render this page, so the
                // button appears and disappears with the selection.
                AddToolbarButton(items, 1, "Alterar", "bar bar-alterar", BtAlterarClick,
                    visible: SelectedDataItem != null, text: "Alterar");
                AddToolbarButton(items, 2, "Sincronizar Mercadológicos", "bar bar-sync",
                    () => _navigation.NavigateTo("/Mercadologico/Sincronizar"),
                    align: Syncfusion.Blazor.Navigations.ItemAlign.Right);
                // The JS call's task is discarded so the handler fits the synchronous Action that
                // AddToolbarButton takes.
                AddToolbarButton(items, 3, "Ajuda", "bar bar-ajuda",
                    () => { _ = _js.InvokeVoidAsync("window.open", "https://help.example/?docs=mercadologicos"); },
                    align: Syncfusion.Blazor.Navigations.ItemAlign.Right);
            }));
            toolbar.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "grid-container");
        builder.OpenComponent<SfGrid<MercadologicoOutputDTO>>(10);
        // The grid gets the current list on each render, so replacing Data in Filtrar is enough to
        // refresh it.
        builder.AddComponentParameter(11, "DataSource", Data);
        builder.AddComponentParameter(12, "Height", "calc(100vh - 215px) !important");
        builder.AddComponentParameter(13, "Width", "100%");
        // With paging off, all loaded rows sit in one scrolling area whose height is set by the
        // calc expression above.
        builder.AddComponentParameter(14, "AllowPaging", false);
        builder.AddComponentParameter(15, "AllowSorting", true);
        builder.AddComponentParameter(16, "AllowFiltering", true);
        builder.AddComponentParameter(17, "AllowResizing", true);
        builder.AddComponentParameter(18, "AllowSelection", true);
        builder.AddComponentParameter(19, "EnableHover", true);
        builder.AddAttribute(20, "ChildContent", (RenderFragment)BuildGridContent);
        // Captures the grid instance into the Grid field after render.
        builder.AddComponentReferenceCapture(21, grid => Grid = (SfGrid<MercadologicoOutputDTO>)grid);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// OpenRegion gives each call its own sequence scope, so repeated calls can reuse inner
    /// sequences 0 to 4 without collisions. Optional settings are added only when supplied, so
    /// ToolbarItem keeps its own defaults otherwise. The click callback targets this page, so the
    /// page re-renders after onClick runs; the mouse event data is ignored.
    /// </summary>
    private void AddToolbarButton(RenderTreeBuilder builder, int sequence, string tooltip, string iconCss, Action onClick,
        bool? visible = null, Syncfusion.Blazor.Navigations.ItemAlign? align = null, string text = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<ToolbarItem>(0);
        builder.AddComponentParameter(1, "TooltipText", tooltip);
        if (visible.HasValue)
            builder.AddComponentParameter(2, "Visible", visible.Value);
        if (align.HasValue)
            builder.AddComponentParameter(3, "Align", align.Value);
        builder.AddAttribute(4, "Template", (RenderFragment)(template =>
        {
            template.OpenComponent<SfButton>(0);
            template.AddComponentParameter(1, "CssClass", "e-outline e-custom");
            template.AddComponentParameter(2, "IconCss", iconCss);
            template.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            // Without text the button shows only its icon; only Alterar passes a caption.
            if (text != null)
                template.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            template.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Puts together the grid's child settings: single-row selection, a menu filter pre-set on
    /// Status, selection events, an empty-data message, the columns and a row count on Id.
    /// </summary>
    private void BuildGridContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridSelectionSettings>(0);
        builder.AddComponentParameter(1, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Row);
        builder.AddComponentParameter(2, "Type", Syncfusion.Blazor.Grids.SelectionType.Single);
        builder.CloseComponent();

        builder.OpenComponent<GridFilterSettings>(3);
        builder.AddComponentParameter(4, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(filterSettings =>
        {
            filterSettings.OpenComponent<GridFilterColumns>(0);
            filterSettings.AddAttribute(1, "ChildContent", (RenderFragment)(filterColumns =>
            {
                filterColumns.OpenComponent<GridFilterColumn>(0);
                filterColumns.AddComponentParameter(1, "Field", "Status");
                filterColumns.AddComponentParameter(2, "MatchCase", false);
                filterColumns.AddComponentParameter(3, "Operator", Syncfusion.Blazor.Operator.Equal);
                filterColumns.AddComponentParameter(4, "Predicate", "and");
                // Taken from defaultFilter when the grid content is built, which applies the
                // initial Status filter.
                filterColumns.AddComponentParameter(5, "Value", defaultFilter);
                filterColumns.CloseComponent();
            }));
            filterSettings.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridEvents<MercadologicoOutputDTO>>(6);
        // Both handlers only set or clear SelectedDataItem; using this as the receiver makes the
        // toolbar re-render with the new selection.
        builder.AddComponentParameter(7, "RowSelected",
            EventCallback.Factory.Create<RowSelectEventArgs<MercadologicoOutputDTO>>(this, GridRowSelect));
        builder.AddComponentParameter(8, "RowDeselected",
            EventCallback.Factory.Create<RowDeselectEventArgs<MercadologicoOutputDTO>>(this, GridRowDeselect));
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
                aggregate.AddAttribute(1, "ChildContent", (RenderFragment)(aggregateColumns =>
                {
                    aggregateColumns.OpenComponent<GridAggregateColumn>(0);
                    aggregateColumns.AddComponentParameter(1, "Field", "Id");
                    // Counts rows through the Id field; "d3" pads the count to three digits, so 7
                    // rows are formatted as "007".
                    aggregateColumns.AddComponentParameter(2, "Type", Syncfusion.Blazor.Grids.AggregateType.Count);
                    aggregateColumns.AddComponentParameter(3, "Format", "d3");
                    aggregateColumns.CloseComponent();
                }));
                aggregate.CloseComponent();
            }));
            aggregates.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Declares the five grid columns. The "d4" format on Id pads 42 to "0042", and the "d2" format
    /// on Nivel pads 3 to "03".
    /// </summary>
    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", "Id");
        builder.AddComponentParameter(2, "HeaderText", "ID");
        builder.AddComponentParameter(3, "Width", "60");
        builder.AddComponentParameter(4, "Format", "d4");
        builder.AddComponentParameter(5, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Equal });
        builder.AddComponentParameter(6, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddComponentParameter(7, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(8);
        builder.AddComponentParameter(9, "Field", "MercadologicoId");
        builder.AddComponentParameter(10, "HeaderText", "ID Mercadológico");
        builder.AddComponentParameter(11, "Width", "100");
        builder.AddComponentParameter(12, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
        builder.AddComponentParameter(13, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddComponentParameter(14, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(15);
        builder.AddComponentParameter(16, "Field", "Status");
        builder.AddComponentParameter(17, "HeaderText", "Status");
        builder.AddComponentParameter(18, "Width", "50");
        builder.AddComponentParameter(19, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Equal });
        // Renders the value returned by MarkupHtml.StatusIcon for the row's Status instead of the
        // raw text.
        builder.AddAttribute(20, "Template", (RenderFragment<object>)(context => cell =>
            cell.AddContent(0, MarkupHtml.StatusIcon((context as MercadologicoOutputDTO).Status))));
        // Swaps the menu filter's default input for the dropdown from BuildStatusFilter, which
        // works on the grid's string predicate.
        builder.AddAttribute(21, "FilterTemplate", (RenderFragment<object>)(context => filter =>
            BuildStatusFilter(filter, context as PredicateModel<string>)));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(22);
        builder.AddComponentParameter(23, "Field", "Descricao");
        builder.AddComponentParameter(24, "HeaderText", "Descrição");
        builder.AddComponentParameter(25, "Width", "400");
        builder.AddComponentParameter(26, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(27);
        builder.AddComponentParameter(28, "Field", "Nivel");
        builder.AddComponentParameter(29, "HeaderText", "Nível");
        builder.AddComponentParameter(30, "Width", "50");
        builder.AddComponentParameter(31, "Format", "d2");
        // Nivel can be neither filtered nor sorted, so it has no FilterSettings.
        builder.AddComponentParameter(32, "AllowFiltering", false);
        builder.AddComponentParameter(33, "AllowSorting", false);
        builder.AddComponentParameter(34, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddComponentParameter(35, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.CloseComponent();
    }

    private void BuildStatusFilter(RenderTreeBuilder builder, PredicateModel<string> predicate)
    {
        builder.OpenComponent<SfDropDownList<string, MercadologicoAuxiliaryData>>(0);
        builder.AddComponentParameter(1, "Placeholder", "Status");
        builder.AddComponentParameter(2, "ID", "Status");
        builder.AddComponentParameter(3, "DataSource", DataStatus);
        builder.AddComponentParameter(4, "Value", predicate.Value);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => predicate.Value = value));
        builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => predicate.Value));
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(fields =>
        {
            fields.OpenComponent<DropDownListFieldSettings>(0);
            fields.AddComponentParameter(1, "Value", "Id");
            fields.AddComponentParameter(2, "Text", "Descricao");
            fields.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// progressBar is set before the first await, so the render that happens when the method yields
    /// shows the indicator; finally clears it and the framework renders again when the task ends.
    /// Filtrar catches its own exceptions, so this catch mainly covers building the status list.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;
            DataStatus = MercadologicoAuxiliaryData.Status();
            // Fetches with the status codes "A" and "I" and level 0; the grid's initial "A" filter
            // then limits which of the fetched rows are visible, and clearing that filter shows
            // the rest.
            await Filtrar("A,I", 0);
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

    public void GridRowSelect(RowSelectEventArgs<MercadologicoOutputDTO> Args)
    {
        this.SelectedDataItem = Args.Data;
    }

    public void GridRowDeselect(RowDeselectEventArgs<MercadologicoOutputDTO> Args)
    {
        this.SelectedDataItem = null;
    }

    private void BtAlterarClick()
    {
        // When nothing is selected the id is empty and the URL ends at "Alterar/", but the button
        // is hidden in that state.
        _navigation.NavigateTo($"/Mercadologico/Alterar/{SelectedDataItem?.Id}");
    }

    /// <summary>
    /// Replaces Data only on a successful response; an API failure or an exception becomes a toast
    /// and leaves Data as it was.
    /// </summary>
    private async Task Filtrar(string status, int nivel)
    {
        try
        {
            var response = await _mercadologicoApiService.GetAsync(status, nivel);

            if (response.IsSuccess)
            {
                // Copies the result into a list so the grid gets a materialized collection.
                Data = response.Value.ToList();
            }
            else
            {
                // The toast title and level come from the status code; a null title falls back to
                // an empty string.
                _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "",
                    response.Message, Conversion.CodeInToastLevel(response.StatusCode));
            }
        }
        catch (Exception ex)
        {
            // The exception message and inner exception go into the toast as HTML, tagged with the
            // event name Filtrar.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Error);
        }
    }
}

/*
 * A SysAdmin-only Blazor page that lists the child stores of the contract given by the route Id in
 * a Syncfusion grid and posts the selected store through the company API. The markup is built by
 * hand with RenderTreeBuilder: a progress bar, a toolbar and the grid. OnInitialized subscribes to
 * the hub events and asks the hub for the stores; the list does not come back from that call but
 * arrives later through OnLojas, which fills Data and re-renders. Selecting a row shows the
 * Incluir/Atualizar button, whose click sends the matching rows to the API. Dispose removes both
 * event subscriptions.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.UI.Web.AppServices.Services;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.Utils;

using Syncfusion.Blazor.Grids;
using Navigations = Syncfusion.Blazor.Navigations;
using Buttons = Syncfusion.Blazor.Buttons;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Collections.ObjectModel;

namespace Pelrifen.UI.Web.Pages.Admin.Contrato;

/// <summary>
/// Empresas filhas (Código) - acesso SOMENTE SysAdmin.
/// </summary>
[Authorize(Roles = "SysAdmin")]
[Route("/Admin/Contrato/Loja/{Id:int}")]
public class Loja : ComponentBase, IDisposable
{
    /// <summary>
    /// Bound from the {Id:int} route segment, so only integer URLs reach this page; it is passed to
    /// GetLojas to choose which stores to load.
    /// </summary>
    [Parameter] public int Id { get; set; }

    #region Variaveis
    /// <summary>
    /// Filled by the component reference capture in BuildRenderTree once the grid has rendered.
    /// </summary>
    private SfGrid<Empresa> Grid = null!;
    private bool progressBar = false;
    /// <summary>
    /// Stays null until OnLojas runs, so the grid first renders with no data source.
    /// </summary>
    private ObservableCollection<Empresa> Data { get; set; }
    /// <summary>
    /// Set by GridRowSelect and cleared by GridRowDeselect; while it is null the Incluir/Atualizar
    /// button is hidden, which keeps BtnIncluirAtualizarClick from reading a null selection.
    /// </summary>
    private Empresa SelectedDataItem { get; set; }
    #endregion

    #region Injetar Código
    [Inject] private HubClientState _hubClientState { get; set; } = null!;
    [Inject] private IHubClientAppService _hubClientAppService { get; set; } = null!;
    [Inject] private IEmpresaApiService _empresaApiService { get; set; } = null!;
    [Inject] private NotificationAppService _notificationAppService { get; set; } = null!;
    [Inject] private NavigationManager _navigation { get; set; } = null!;
    [Inject] private IJSRuntime _js { get; set; } = null!;
    #endregion

    #region Layout
    /// <summary>
    /// Blazor diffs renders by these constant sequence numbers, so each call must emit the same
    /// numbers in the same order; the toolbar and grid contents come from separate fragment methods
    /// that the child components render.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Admin | Contrato | <b>Loja</b></span></div>\n\n");

        // The current progressBar value is passed as the Exibir parameter, so it only takes effect
        // on the next render.
        builder.OpenComponent<Pelrifen.UI.Web.Components.ProgressBar>(1);
        builder.AddAttribute(2, "Exibir", progressBar);
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "toolbar-container");
        builder.OpenComponent<Navigations.SfToolbar>(5);
        builder.AddAttribute(6, "Width", "100%");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)RenderToolbar);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "grid-container");
        builder.OpenComponent<SfGrid<Empresa>>(10);
        builder.AddAttribute(11, "DataSource", Data);
        builder.AddAttribute(12, "Height", "calc(100vh - 215px) !important");
        builder.AddAttribute(13, "Width", "100%");
        builder.AddAttribute(14, "AllowPaging", false);
        builder.AddAttribute(15, "AllowSorting", true);
        builder.AddAttribute(16, "AllowFiltering", true);
        builder.AddAttribute(17, "AllowResizing", true);
        builder.AddAttribute(18, "AllowReordering", true);
        builder.AddAttribute(19, "AllowTextWrap", true);
        builder.AddAttribute(20, "ChildContent", (RenderFragment)RenderGridContent);
        // Keeps a reference to the rendered grid instance in Grid.
        builder.AddComponentReferenceCapture(21, grid => Grid = (SfGrid<Empresa>)grid);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Three items: a back button, an Incluir/Atualizar button shown only when a row is selected,
    /// and a right-aligned help button. Each uses a Template fragment that holds an SfButton.
    /// </summary>
    private void RenderToolbar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Navigations.ToolbarItems>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
        {
            items.OpenComponent<Navigations.ToolbarItem>(0);
            items.AddAttribute(1, "TooltipText", "Voltar");
            items.AddAttribute(2, "Template", (RenderFragment)(template =>
            {
                template.OpenComponent<Buttons.SfButton>(0);
                template.AddAttribute(1, "CssClass", "e-outline e-custom");
                template.AddAttribute(2, "IconCss", "bar bar-voltar");
                // Passing this as the callback receiver makes the component re-render after the
                // handler runs.
                template.AddAttribute(3, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => _navigation.NavigateTo("/Admin/Contrato")));
                template.CloseComponent();
            }));
            items.CloseComponent();

            items.OpenComponent<Navigations.ToolbarItem>(3);
            items.AddAttribute(4, "TooltipText", "Incluir/Atualizar");
            // Re-evaluated on every render, so the button appears only after the render that
            // follows a row selection.
            items.AddAttribute(5, "Visible", SelectedDataItem != null);
            items.AddAttribute(6, "Template", (RenderFragment)(template =>
            {
                template.OpenComponent<Buttons.SfButton>(0);
                template.AddAttribute(1, "CssClass", "e-outline e-custom");
                template.AddAttribute(2, "IconCss", "bar bar-incluir");
                template.AddAttribute(3, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, BtnIncluirAtualizarClick));
                template.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Incluir/Atualizar")));
                template.CloseComponent();
            }));
            items.CloseComponent();

            items.OpenComponent<Navigations.ToolbarItem>(7);
            items.AddAttribute(8, "TooltipText", "Ajuda");
            items.AddAttribute(9, "Align", Navigations.ItemAlign.Right);
            items.AddAttribute(10, "Template", (RenderFragment)(template =>
            {
                template.OpenComponent<Buttons.SfButton>(0);
                template.AddAttribute(1, "CssClass", "e-outline e-custom");
                template.AddAttribute(2, "IconCss", "bar bar-ajuda");
                template.CloseComponent();
            }));
            items.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Sets single-row selection, menu filters, the select and deselect events, an empty-grid
    /// message, five columns and a count aggregate.
    /// </summary>
    private void RenderGridContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridSelectionSettings>(0);
        builder.AddAttribute(1, "Mode", SelectionMode.Row);
        builder.AddAttribute(2, "Type", Syncfusion.Blazor.Grids.SelectionType.Single);
        builder.CloseComponent();

        builder.OpenComponent<GridFilterSettings>(3);
        builder.AddAttribute(4, "Type", FilterType.Menu);
        builder.CloseComponent();

        builder.OpenComponent<GridEvents<Empresa>>(5);
        // These two handlers are the only code that changes SelectedDataItem.
        builder.AddAttribute(6, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<Empresa>>(this, GridRowSelect));
        builder.AddAttribute(7, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<Empresa>>(this, GridRowDeselect));
        builder.CloseComponent();

        builder.OpenComponent<GridTemplates>(8);
        // Shown in place of rows while Data is null or empty.
        builder.AddAttribute(9, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
            empty.AddMarkupContent(0, "<div class=\"grid-no-data\">Não há dados para exibir</div>")));
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(10);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(columns =>
        {
            // Key and CNPJ use centred alignment. LojaId filters on exact equality, while the text
            // columns use Contains, so typing part of a name matches.
            AddColumn(columns, 0, "LojaId", "LojaId", "60", Syncfusion.Blazor.Operator.Equal, true);
            // The cell template casts the row context to Empresa and renders MarkupHtml.StatusIcon
            // for its Status instead of the raw value.
            AddColumn(columns, 1, "Status", "Status", "70", Syncfusion.Blazor.Operator.Equal, false,
                context => status => status.AddContent(0, MarkupHtml.StatusIcon(((Empresa)context).Status)));
            AddColumn(columns, 2, "RazaoSocial", "Razão Social", "250", Syncfusion.Blazor.Operator.Contains, false);
            AddColumn(columns, 3, "NomeFantasia", "Nome Fantasia", "150", Syncfusion.Blazor.Operator.Contains, false);
            AddColumn(columns, 4, "Cnpj", "CNPJ", "100", Syncfusion.Blazor.Operator.Contains, true);
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridAggregates>(12);
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(aggregates =>
        {
            aggregates.OpenComponent<GridAggregate>(0);
            aggregates.AddAttribute(1, "ChildContent", (RenderFragment)(aggregate =>
            {
                aggregate.OpenComponent<GridAggregateColumns>(0);
                aggregate.AddAttribute(1, "ChildContent", (RenderFragment)(aggregateColumns =>
                {
                    // Counts rows on the NumeroLoja field; the d2 format pads to two digits, so 7
                    // rows display as 07.
                    aggregateColumns.OpenComponent<GridAggregateColumn>(0);
                    aggregateColumns.AddAttribute(1, "Field", "NumeroLoja");
                    aggregateColumns.AddAttribute(2, "Type", AggregateType.Count);
                    aggregateColumns.AddAttribute(3, "Format", "d2");
                    aggregateColumns.CloseComponent();
                }));
                aggregate.CloseComponent();
            }));
            aggregates.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Writes one GridColumn. Centring and the template are optional and are added only when
    /// requested.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence, string field, string headerText, string width,
        Syncfusion.Blazor.Operator filterOperator, bool centralizar, RenderFragment<object>? template = null)
    {
        // The region gives each column its own sequence scope, so the inner numbers 0 to 7 can
        // repeat across calls without clashing in the diff.
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", field);
        builder.AddAttribute(2, "HeaderText", headerText);
        builder.AddAttribute(3, "Width", width);
        // Attributes 4 and 5 are skipped together when centralizar is false; the fixed numbers
        // stay valid because sequences only have to rise.
        if (centralizar)
        {
            builder.AddAttribute(4, "HeaderTextAlign", TextAlign.Center);
            builder.AddAttribute(5, "TextAlign", TextAlign.Center);
        }
        // Each column gets a new FilterSettings holding only the chosen operator.
        builder.AddAttribute(6, "FilterSettings", new FilterSettings { Operator = filterOperator });
        if (template != null)
            builder.AddAttribute(7, "Template", template);
        builder.CloseComponent();
        builder.CloseRegion();
    }
    #endregion

    #region Ciclo de Vida
    /// <summary>
    /// Setting progressBar to true and back to false both happen in this synchronous method before
    /// the first render, so the bar shows on screen only if something else re-renders in between.
    /// </summary>
    protected override void OnInitialized()
    {
        try
        {
            // Any hub state change re-renders this page; the matching removal is in Dispose.
            _hubClientState.OnChange += StateHasChanged;
            _hubClientAppService.ReturnLojas += OnLojas;
            progressBar = true;
            // Results come back asynchronously through the ReturnLojas event, which is why OnLojas
            // is subscribed first.
            _hubClientAppService.GetLojas(Id);
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
                finally  { progressBar = false; }
}
    #endregion

    #region Eventos do Componente
    /// <summary>
    /// Stores the clicked row so the toolbar can show the update button and
    /// BtnIncluirAtualizarClick knows which LojaId to send.
    /// </summary>
    private void GridRowSelect(RowSelectEventArgs<Empresa> Args)
    {
        this.SelectedDataItem = Args.Data;
    }

    /// <summary>
    /// Clears the selection, which hides the Incluir/Atualizar button on the next render.
    /// </summary>
    private void GridRowDeselect(RowDeselectEventArgs<Empresa> Args)
    {
        this.SelectedDataItem = null!;
    }
    #endregion

    #region Eventos do Código
    /// <summary>
    /// Hub callback that replaces the grid's data with the store list received for this contract.
    /// </summary>
    private void OnLojas(ObservableCollection<Empresa> empresas)
    {
        // Builds a new collection from the received one, so later changes to the hub's collection
        // do not reach the grid.
        this.Data = new ObservableCollection<Empresa>(empresas);
        StateHasChanged();
    }

    /// <summary>
    /// Posts every row whose LojaId equals the selected row's, not just the selected object; if
    /// Data holds two rows with LojaId 5 and row 5 is selected, both are sent in one list.
    /// </summary>
    private async Task BtnIncluirAtualizarClick()
    {
        try
        {
            progressBar = true;

            // The bool result comes wrapped in ApiResponseDTO; IsSuccess, Message and StatusCode
            // decide which toast is shown.
            ApiResponseDTO<bool> response = await _empresaApiService
                .PostAsync(Data.Where(x => x.LojaId == SelectedDataItem.LojaId).ToList());

            // On failure, the title and level come from the status code; a null title is replaced
            // with an empty string.
            if (response.IsSuccess)
                _notificationAppService.ShowToast("Sucesso", response.Message, EToastLevel.sucesso);
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtnIncluirAtualizarClick", EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }
    #endregion

    /// <summary>
    /// Removes the two handlers that hold references to this component, so hub events no longer
    /// call StateHasChanged or OnLojas after the page is gone.
    /// </summary>
    public void Dispose()
    {
        _hubClientState.OnChange -= StateHasChanged;
        _hubClientAppService.ReturnLojas -= OnLojas;
    }
}

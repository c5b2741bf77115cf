/*
 * Renders a page that lists mercadológico records for one route Id in a Syncfusion grid, where the
 * user selects rows and saves them through the monitoring API. OnInitializedAsync loads the rows
 * with GetEditarMercadologicoAsync(Id) into Data, and the hand-built render tree binds Data as the
 * grid's data source. The grid's row select and deselect events copy its current selection into
 * SelectedDataItens and set DisabledEditar, which enables or disables both footer buttons
 * together. The save button sends SelectedDataItens with PutEditarMercadologicoAsync and navigates
 * to /Orcamento on success. progressBar is raised around each API call so the ProgressBar
 * component is shown while the call runs.
 */
using Pelrifen.Domain.Dtos;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;

namespace Pelrifen.UI.Web.Pages.Controladoria.Orcamento.Editar
{
    /// <summary>
    /// Only users in the Admin or ComercialEditar role can open the page. The route only matches
    /// when Id parses as an int and Periodo parses as a DateTime; NumeroLoja takes any single path
    /// segment.
    /// </summary>
    [Authorize(Roles = "Admin, ComercialEditar")]
    [Route("/Orcamento/Editar/Mercadologico/{Id:int}/{NumeroLoja}/{Periodo:datetime}")]
    public class EditarMercadologico : ComponentBase
    {
        /// <summary>
        /// Passed to window.open by the Ajuda toolbar button, which opens it in a new browser
        /// window or tab.
        /// </summary>
        private const string AjudaUrl = "https://help.example/?docs=orcamento";

        /// <summary>
        /// The API service supplies both the load and the save calls, and the notification service
        /// shows every success, warning and error message on this page.
        /// </summary>
        [Inject] private IMonitoramentoComercialApiService _monitoramentoComercialApiService { get; set; }
        [Inject] private NotificationAppService _notificationAppService { get; set; }
        [Inject] NavigationManager _navigation { get; set; }
        [Inject] IJSRuntime _js  { get; set; }

        /// <summary>
        /// Id is the only route value sent to the API; NumeroLoja and Periodo appear only in the
        /// breadcrumb.
        /// </summary>
        [Parameter] public int Id { get; set; }
        [Parameter] public string NumeroLoja { get; set; }
        [Parameter] public DateTime Periodo { get; set; }
        /// <summary>
        /// Stays null until the load succeeds, and stays null if the API reports failure or throws.
        /// </summary>
        private IEnumerable<MonitoramentoEditarMercadologicoDTO> Data { get; set; }

        /// <summary>
        /// Read at each render and passed to ProgressBar as Exibir, so a change shows only after
        /// the component re-renders.
        /// </summary>
        private bool progressBar;

        /// <summary>
        /// The render tree is built by hand. Sequence numbers must be literal constants that are
        /// unique within each builder call, so Blazor can match frames between renders. Nested
        /// RenderFragments restart their numbering at 0. Every OpenElement or OpenComponent needs a
        /// matching Close call in the same order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "breadcrumb-page");
            builder.OpenElement(2, "span");
            builder.AddMarkupContent(3, "Orçamentos | ");
            builder.AddMarkupContent(4, "<b>Editar</b> | Loja: ");
            builder.OpenElement(5, "b");
            builder.AddContent(6, NumeroLoja);
            builder.CloseElement();
            builder.AddMarkupContent(7, " | Período: ");
            builder.OpenElement(8, "b");
            // Shows the period as an abbreviated month name and a four-digit year, following the
            // current culture.
            builder.AddContent(9, Periodo.ToString("MMM yyyy"));
            builder.CloseElement();
            // The first close ends the span and the second ends the breadcrumb div.
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(10, "\n\n");

            builder.OpenComponent<ProgressBar>(11);
            builder.AddComponentParameter(12, "Exibir", progressBar);
            builder.CloseComponent();
            builder.AddMarkupContent(13, "\n\n");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "toolbar-container");
            builder.OpenComponent<SfToolbar>(16);
            builder.AddComponentParameter(17, "Width", "100%");
            // Toolbar contents come from RenderToolbarItems, passed as the SfToolbar ChildContent
            // fragment.
            builder.AddAttribute(18, "ChildContent", (RenderFragment)RenderToolbarItems);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(19, "\n\n");

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "container-fluid");

            builder.OpenComponent<SfGrid<MonitoramentoEditarMercadologicoDTO>>(22);
            // The grid only sees a new list after Data is reassigned and the component re-renders,
            // which happens when OnInitializedAsync completes.
            builder.AddComponentParameter(23, "DataSource", Data);
            // Sizes the grid to the viewport height minus 280 pixels, leaving room for the
            // breadcrumb, toolbar and footer buttons.
            builder.AddComponentParameter(24, "Height", "calc(100vh - 280px) !important");
            builder.AddComponentParameter(25, "Width", "100%");
            builder.AddComponentParameter(26, "AllowPaging", false);
            builder.AddComponentParameter(27, "AllowSorting", true);
            builder.AddComponentParameter(28, "AllowFiltering", true);
            builder.AddComponentParameter(29, "AllowGrouping", false);
            builder.AddComponentParameter(30, "AllowResizing", true);
            builder.AddComponentParameter(31, "EnableHover", true);
            builder.AddAttribute(32, "ChildContent", (RenderFragment)RenderGridContent);
            // Grid is assigned only after the grid has rendered. The row event handlers and the
            // cancel button call methods on it, which works because those events can only fire
            // once the grid exists.
            builder.AddComponentReferenceCapture(33, grid => Grid = (SfGrid<MonitoramentoEditarMercadologicoDTO>)grid);
            builder.CloseComponent();
            builder.AddMarkupContent(34, "\n    ");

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
            builder.AddComponentParameter(45, "CssClass", "e-primary");
            builder.AddComponentParameter(46, "IconCss", "icon-btn icon-btn-salvar");
            builder.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtAdicionarSalvarClick));
            // Both footer buttons read the same DisabledEditar flag, so they are always enabled or
            // disabled together.
            builder.AddComponentParameter(48, "Disabled", DisabledEditar);
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Adicionar e Salvar")));
            builder.CloseComponent();
            builder.AddMarkupContent(50, "\n                        ");

            builder.OpenComponent<SfButton>(51);
            builder.AddComponentParameter(52, "CssClass", "e-secundary");
            builder.AddComponentParameter(53, "IconCss", "icon-btn icon-btn-cancelar");
            builder.AddComponentParameter(54, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtCancelarClick));
            builder.AddComponentParameter(55, "Disabled", DisabledEditar);
            builder.AddAttribute(56, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cancelar")));
            builder.CloseComponent();

            // These six closes end, in order, the inner div, the row div, the card-footer div, the
            // card div, the column div and the container-fluid div opened above.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds two toolbar items, each with an SfButton template: Voltar on the left and Ajuda
        /// aligned to the right.
        /// </summary>
        private void RenderToolbarItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ToolbarItems>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<ToolbarItem>(0);
                items.AddComponentParameter(1, "TooltipText", "Voltar");
                items.AddAttribute(2, "Template", (RenderFragment)(template =>
                {
                    template.OpenComponent<SfButton>(0);
                    template.AddComponentParameter(1, "CssClass", "e-outline e-custom");
                    template.AddComponentParameter(2, "IconCss", "bar bar-voltar");
                    // Navigates to /Orcamento without forceLoad, so Blazor changes the page on the
                    // client without reloading the browser.
                    template.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Orcamento", forceLoad: false)));
                    template.CloseComponent();
                }));
                items.CloseComponent();
                items.AddMarkupContent(3, "\n            ");

                items.OpenComponent<ToolbarItem>(4);
                items.AddComponentParameter(5, "TooltipText", "Ajuda");
                items.AddComponentParameter(6, "Align", ItemAlign.Right);
                items.AddAttribute(7, "Template", (RenderFragment)(template =>
                {
                    template.OpenComponent<SfButton>(0);
                    template.AddComponentParameter(1, "CssClass", "e-outline e-custom");
                    template.AddComponentParameter(2, "IconCss", "bar bar-ajuda");
                    // The task from the JavaScript call is discarded, so the click handler returns
                    // without waiting for the browser to open the window.
                    template.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _ = _js.InvokeVoidAsync("window.open", AjudaUrl); }));
                    template.CloseComponent();
                }));
                items.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Sets up multi-row selection, the selection event hooks, the empty-grid message, the
        /// columns and a count aggregate over MercadologicoId.
        /// </summary>
        private void RenderGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridSelectionSettings>(0);
            // Together with the checkbox column, row mode with Multiple type lets the user select
            // several rows at once.
            builder.AddComponentParameter(1, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Row);
            builder.AddComponentParameter(2, "Type", SelectionType.Multiple);
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n        ");

            builder.OpenComponent<GridEvents<MonitoramentoEditarMercadologicoDTO>>(4);
            // Both events are bound to this component, so the handlers update SelectedDataItens
            // and DisabledEditar and trigger a re-render that refreshes the buttons.
            builder.AddComponentParameter(5, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<MonitoramentoEditarMercadologicoDTO>>(this, GridRowSelect));
            builder.AddComponentParameter(6, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<MonitoramentoEditarMercadologicoDTO>>(this, GridRowDeselect));
            builder.CloseComponent();
            builder.AddMarkupContent(7, "\n        ");

            builder.OpenComponent<GridTemplates>(8);
            // Shown in place of rows when the grid has no records to display.
            builder.AddAttribute(9, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
                empty.AddMarkupContent(0, "<div class=\"grid-no-data\">Não há mercadológico para adicionar</div>")));
            builder.CloseComponent();
            builder.AddMarkupContent(10, "\n        ");

            builder.OpenComponent<GridColumns>(11);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)RenderGridColumns);
            builder.CloseComponent();
            builder.AddMarkupContent(13, "\n        ");

            builder.OpenComponent<GridAggregates>(14);
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(aggregates =>
            {
                aggregates.OpenComponent<GridAggregate>(0);
                aggregates.AddAttribute(1, "ChildContent", (RenderFragment)(aggregate =>
                {
                    aggregate.OpenComponent<GridAggregateColumns>(0);
                    aggregate.AddAttribute(1, "ChildContent", (RenderFragment)(columns =>
                    {
                        // Counts records by MercadologicoId. The d4 format pads the count to four
                        // digits, so 7 rows display as 0007.
                        columns.OpenComponent<GridAggregateColumn>(0);
                        columns.AddComponentParameter(1, "Field", "MercadologicoId");
                        columns.AddComponentParameter(2, "Type", AggregateType.Count);
                        columns.AddComponentParameter(3, "Format", "d4");
                        columns.CloseComponent();
                    }));
                    aggregate.CloseComponent();
                }));
                aggregates.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Column fields are given as strings and must match property names on
        /// MonitoramentoEditarMercadologicoDTO.
        /// </summary>
        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            // The checkbox column renders the per-row selection boxes used with the Multiple
            // selection type.
            builder.AddComponentParameter(1, "Type", ColumnType.CheckBox);
            builder.AddComponentParameter(2, "Width", "50");
            builder.AddComponentParameter(3, "HeaderTextAlign", TextAlign.Center);
            builder.AddComponentParameter(4, "TextAlign", TextAlign.Center);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\n            ");

            builder.OpenComponent<GridColumn>(6);
            // The hidden Item field is the grid's primary key, which the grid uses to identify
            // rows. It stays out of view because Visible is false.
            builder.AddComponentParameter(7, "Field", "Item");
            builder.AddComponentParameter(8, "Visible", false);
            builder.AddComponentParameter(9, "IsPrimaryKey", true);
            builder.CloseComponent();
            builder.AddMarkupContent(10, "\n            ");

            builder.OpenComponent<GridColumn>(11);
            builder.AddComponentParameter(12, "Field", "MercadologicoId");
            builder.AddComponentParameter(13, "HeaderText", "ID");
            builder.AddComponentParameter(14, "Width", "100");
            builder.AddComponentParameter(15, "HeaderTextAlign", TextAlign.Center);
            builder.AddComponentParameter(16, "TextAlign", TextAlign.Center);
            builder.CloseComponent();
            builder.AddMarkupContent(17, "\n            ");

            builder.OpenComponent<GridColumn>(18);
            builder.AddComponentParameter(19, "Field", "Status");
            builder.AddComponentParameter(20, "HeaderText", "Status");
            builder.AddComponentParameter(21, "Width", "50");
            // Casts each row context to the DTO and passes its Status to MarkupHtml.StatusIcon;
            // the result becomes the cell content instead of the raw value.
            builder.AddAttribute(22, "Template", (RenderFragment<object>)(context => cell =>
                cell.AddContent(0, MarkupHtml.StatusIcon((context as MonitoramentoEditarMercadologicoDTO).Status))));
            builder.CloseComponent();
            builder.AddMarkupContent(23, "\n            ");

            builder.OpenComponent<GridColumn>(24);
            builder.AddComponentParameter(25, "Field", "Descricao");
            builder.AddComponentParameter(26, "HeaderText", "Descrição");
            builder.AddComponentParameter(27, "Width", "400");
            builder.CloseComponent();
            builder.AddMarkupContent(28, "\n            ");

            builder.OpenComponent<GridColumn>(29);
            builder.AddComponentParameter(30, "Field", "Nivel");
            builder.AddComponentParameter(31, "HeaderText", "Nível");
            builder.AddComponentParameter(32, "Width", "50");
            // The d2 format pads the level to two digits, so 3 displays as 03. Filtering and
            // sorting are turned off for this column only.
            builder.AddComponentParameter(33, "Format", "d2");
            builder.AddComponentParameter(34, "AllowFiltering", false);
            builder.AddComponentParameter(35, "AllowSorting", false);
            builder.AddComponentParameter(36, "HeaderTextAlign", TextAlign.Center);
            builder.AddComponentParameter(37, "TextAlign", TextAlign.Center);
            builder.CloseComponent();
        }

        /// <summary>
        /// Loads the grid rows once when the component first initialises. A failed API result or an
        /// exception shows a toast and leaves Data null.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Set before the await. Blazor renders when this method first yields, so the bar
                // is visible while the request runs.
                progressBar = true;

                var api = await _monitoramentoComercialApiService.GetEditarMercadologicoAsync(Id);
                if (api.IsSuccess)
                {
                    Data = api.Value;
                }
                else
                {
                    // The toast title and level come from extension methods on the status code.
                    // The title falls back to an empty string when CodeInTitle returns null.
                    _notificationAppService.ShowToast(api.StatusCode.CodeInTitle() ?? "", api.Message, api.StatusCode.CodeInToastLevel());
                }
            }
            catch (Exception ex)
            {
                // The error toast joins the exception message, the inner exception and the event
                // name with HTML line breaks, so the notification service shows them on separate
                // lines.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.Error);
            }
            finally
            {
                // Runs on success, failure and exception alike. Blazor re-renders after
                // OnInitializedAsync completes, which hides the bar.
                progressBar = false;
            }
        }

        private SfGrid<MonitoramentoEditarMercadologicoDTO> Grid;

        /// <summary>
        /// Starts as an empty list rather than null, so the Count check in BtAdicionarSalvarClick
        /// works before any row has been selected.
        /// </summary>
        private List<MonitoramentoEditarMercadologicoDTO> SelectedDataItens { get; set; } = new List<MonitoramentoEditarMercadologicoDTO>();

        /// <summary>
        /// Replaces the whole list with the grid's current selection and ignores the single row in
        /// args, so SelectedDataItens matches the grid even when several rows change at once.
        /// </summary>
        public async Task GridRowSelect(RowSelectEventArgs<MonitoramentoEditarMercadologicoDTO> args)
        {
            SelectedDataItens = await Grid.GetSelectedRecordsAsync();

            DisabledEditar = false;
        }

        /// <summary>
        /// Disables the buttons only when no rows remain selected. With two rows selected,
        /// deselecting one leaves Count at 1, so the buttons stay enabled.
        /// </summary>
        public async Task GridRowDeselect(RowDeselectEventArgs<MonitoramentoEditarMercadologicoDTO> args)
        {
            SelectedDataItens = await Grid.GetSelectedRecordsAsync();

            DisabledEditar = SelectedDataItens.Count == 0;
        }

        /// <summary>
        /// Starts true, so both footer buttons are disabled until the first row is selected.
        /// </summary>
        private bool DisabledEditar { get; set; } = true;
        /// <summary>
        /// Sends all selected rows in one Put call under the route Id. On success it shows the API
        /// message and leaves the page.
        /// </summary>
        private async Task BtAdicionarSalvarClick()
        {
            try
            {
                progressBar = true;
                // Disabling first blocks repeat clicks during the Put. Nothing here re-enables the
                // buttons, so after a failed save they stay disabled until another row select or
                // deselect event sets the flag again.
                DisabledEditar = true;

                // If nothing is selected, no request is sent and a warning toast asks the user to
                // select an item.
                if (SelectedDataItens.Count > 0)
                {
                    var api = await _monitoramentoComercialApiService.PutEditarMercadologicoAsync(Id, SelectedDataItens);
                    if (api.IsSuccess)
                    {
                        _notificationAppService.ShowToast("Sucesso", api.Message, Domain.Enums.EToastLevel.Success);
                        // Client-side navigation back to /Orcamento, the same target the Voltar
                        // toolbar button uses.
                        _navigation.NavigateTo("/Orcamento", forceLoad: false);
                    }
                    else
                    {
                        _notificationAppService.ShowToast(api.StatusCode.CodeInTitle() ?? "", api.Message, api.StatusCode.CodeInToastLevel());
                    }
                }
                else
                {
                    _notificationAppService.ShowToast("Atenção", "Selecione um mercadológico.", Domain.Enums.EToastLevel.Warning);
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtAdicionarSalvarClick", Domain.Enums.EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }

        /// <summary>
        /// Asks the grid to clear its selection and disables both buttons. SelectedDataItens is not
        /// reset here; it is reassigned only in the row select and deselect handlers.
        /// </summary>
        private void BtCancelarClick()
        {
            try
            {
                Grid.ClearSelectionAsync();

                DisabledEditar = true;
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtCancelarClick", Domain.Enums.EToastLevel.Error);
            }
        }
    }
}

/*
 * Renders an account-plan KPI page as a hand-built render tree and lets the user edit only the KPI
 * percentage of each row in a batch-mode Syncfusion grid. OnInitializedAsync loads the rows into
 * Data, and clicking a cell puts it straight into edit mode. Each changed value is flagged on the
 * row, so CustomizeCell highlights it, and is upserted into the planoContaKpiDTO list, which also
 * enables Save. BtSalvarClick sends that whole list in one PUT and returns to /PlanoConta on
 * success. Data, the pending list, btnDisabled, progressBar and the Grid reference captured during
 * rendering are shared across these handlers.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.SplitButtons;

namespace Pelrifen.UI.Web.Pages.Configuracoes.PlanoConta
{
    /// <summary>
    /// A comma-separated Roles value admits a user who is in either of the two roles, not only
    /// users who hold both.
    /// </summary>
    [Authorize(Roles = "Admin, Config")]
    [Route("/PlanoConta/Kpi")]
    public class Kpi : ComponentBase
    {
        [Inject] private IPlanoContaApiService _planoContaApiService { get; set; }
        [Inject] private NotificationAppService _notificationAppService { get; set; }
        [Inject] private NavigationManager _navigation { get; set; }

        /// <summary>
        /// Filled by the reference capture in BuildRenderTree after the first render.
        /// EditSingleClick and EditSavedCell call methods on it, which works only because grid
        /// events can fire only after the grid has rendered.
        /// </summary>
        private SfGrid<PlanoContaListaKpiOutputDTO> Grid;
        /// <summary>
        /// Bound to the ProgressBar's Exibir parameter. It is true only while OnInitializedAsync
        /// waits for the API.
        /// </summary>
        private bool progressBar;
        /// <summary>
        /// Starts true so Save cannot be clicked until EditSavedCell records a real change.
        /// </summary>
        private bool btnDisabled = true;
        /// <summary>
        /// Pending changes with one entry per edited row Id, holding that row's Kpi. BtSalvarClick
        /// sends the whole list at once.
        /// </summary>
        private List<PlanoContaKpiDTO> planoContaKpiDTO = new List<PlanoContaKpiDTO>();
        /// <summary>
        /// Null until loading succeeds. Until then, and also if loading fails or returns no rows,
        /// the grid shows its EmptyRecordTemplate text.
        /// </summary>
        private List<PlanoContaListaKpiOutputDTO> Data { get; set; }
        private PlanoContaListaKpiOutputDTO SelectedDataItem { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals that Blazor uses to diff renders, so they must stay
        /// unique and in order within this builder. Each nested RenderFragment starts its own
        /// numbering. The six CloseElement calls at the end close the container div and the five
        /// nested footer divs.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Configurações | Plano de Contas | <b>KPI</b></span></div>\n\n");

            builder.OpenComponent<ProgressBar>(1);
            builder.AddComponentParameter(2, "Exibir", progressBar);
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container-fluid mt-3");

            builder.OpenComponent<SfGrid<PlanoContaListaKpiOutputDTO>>(5);
            builder.AddComponentParameter(6, "DataSource", Data);
            builder.AddComponentParameter(7, "Height", "calc(100vh - 275px) !important");
            builder.AddComponentParameter(8, "Width", "100%");
            builder.AddComponentParameter(9, "AllowPaging", false);
            builder.AddComponentParameter(10, "AllowSorting", true);
            builder.AddComponentParameter(11, "AllowFiltering", true);
            builder.AddComponentParameter(12, "AllowResizing", true);
            builder.AddComponentParameter(13, "AllowSelection", true);
            builder.AddComponentParameter(14, "EnableHover", true);
            // BuildGridContent supplies the edit, selection, filter, event, template, column and
            // aggregate settings as the grid's child content.
            builder.AddComponentParameter(15, "ChildContent", (RenderFragment)BuildGridContent);
            // Stores the grid instance so the event handlers can call its async API (selection
            // indexes, EditCellAsync, SetRowDataAsync, EndEditAsync).
            builder.AddComponentReferenceCapture(16, reference => Grid = (SfGrid<PlanoContaListaKpiOutputDTO>)reference);
            builder.CloseComponent();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "col-md-12 mt-2 mb-2");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "card");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "card-footer");
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "row row-cols-auto d-flex flex-row-reverse");
            builder.OpenElement(25, "div");

            builder.OpenComponent<SfProgressButton>(26);
            builder.AddComponentParameter(27, "Content", "Salvar");
            // Re-read on every render, so setting btnDisabled in a handler takes effect when
            // Blazor re-renders after that handler.
            builder.AddComponentParameter(28, "Disabled", btnDisabled);
            builder.AddComponentParameter(29, "EnableProgress", true);
            // Length of the button's progress animation in milliseconds. It does not depend on how
            // long the PUT actually takes.
            builder.AddComponentParameter(30, "Duration", 2000d);
            builder.AddComponentParameter(31, "CssClass", "e-primary e-progress-button");
            builder.AddComponentParameter(32, "IconCss", "icon-btn icon-btn-salvar");
            builder.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtSalvarClick));
            builder.CloseComponent();

            builder.OpenComponent<SfButton>(34);
            builder.AddComponentParameter(35, "CssClass", "e-secundary");
            builder.AddComponentParameter(36, "IconCss", "icon-btn icon-btn-cancelar");
            // Leaves the page without calling the API, so any changes in planoContaKpiDTO are not
            // sent.
            builder.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/PlanoConta", false, false)));
            builder.AddComponentParameter(38, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cancelar")));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Nested under the grid, so it has its own sequence numbers starting at 0.
        /// </summary>
        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridEditSettings>(0);
            builder.AddComponentParameter(1, "AllowAdding", false);
            builder.AddComponentParameter(2, "AllowDeleting", false);
            builder.AddComponentParameter(3, "AllowEditing", true);
            builder.AddComponentParameter(4, "AllowNextRowEdit", true);
            // In batch mode, edits stay in the grid until the batch is ended. EditSavedCell calls
            // EndEditAsync after every real change, and ShowConfirmDialog false keeps that step
            // from prompting the user.
            builder.AddComponentParameter(5, "Mode", EditMode.Batch);
            builder.AddComponentParameter(6, "ShowConfirmDialog", false);
            builder.CloseComponent();

            builder.OpenComponent<GridSelectionSettings>(7);
            // Cell selection has to be on for CellSelected to fire and for
            // GetSelectedRowCellIndexesAsync to return cell indexes in EditSingleClick.
            builder.AddComponentParameter(8, "Mode", SelectionMode.Both);
            builder.CloseComponent();

            builder.OpenComponent<GridFilterSettings>(9);
            builder.AddComponentParameter(10, "Type", FilterType.Menu);
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<PlanoContaListaKpiOutputDTO>>(11);
            // The three handlers together give the edit flow: QueryCellInfo styles edited cells,
            // CellSelected starts editing on one click, and CellSaved records the change.
            builder.AddComponentParameter(12, "QueryCellInfo", EventCallback.Factory.Create<QueryCellInfoEventArgs<PlanoContaListaKpiOutputDTO>>(this, CustomizeCell));
            builder.AddComponentParameter(13, "CellSelected", EventCallback.Factory.Create<CellSelectEventArgs<PlanoContaListaKpiOutputDTO>>(this, EditSingleClick));
            builder.AddComponentParameter(14, "CellSaved", EventCallback.Factory.Create<CellSaveArgs<PlanoContaListaKpiOutputDTO>>(this, EditSavedCell));
            builder.CloseComponent();

            builder.OpenComponent<GridTemplates>(15);
            // Shown whenever the grid has no rows, so the "loading" text also stays on screen
            // after a failed or empty load.
            builder.AddComponentParameter(16, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
                empty.AddMarkupContent(0, "<div class=\"grid-no-data\">Carregando dados, aguarde...</div>")));
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(17);
            builder.AddComponentParameter(18, "ChildContent", (RenderFragment)BuildGridColumns);
            builder.CloseComponent();

            builder.OpenComponent<GridAggregates>(19);
            builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(aggregates =>
            {
                aggregates.OpenComponent<GridAggregate>(0);
                aggregates.AddComponentParameter(1, "ChildContent", (RenderFragment)(aggregate =>
                {
                    aggregate.OpenComponent<GridAggregateColumns>(0);
                    aggregate.AddComponentParameter(1, "ChildContent", (RenderFragment)BuildAggregateColumns);
                    aggregate.CloseComponent();
                }));
                aggregates.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Kpi is the only column without AllowEditing false, which is why EditSavedCell can treat
        /// every saved value as a decimal.
        /// </summary>
        private void BuildGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", "Id");
            // Id is the primary key that SetRowDataAsync uses in EditSavedCell to find the row.
            // The d4 format pads it, so 7 shows as 0007.
            builder.AddComponentParameter(2, "IsPrimaryKey", true);
            builder.AddComponentParameter(3, "HeaderText", "ID");
            builder.AddComponentParameter(4, "Format", "d4");
            builder.AddComponentParameter(5, "Width", "50");
            builder.AddComponentParameter(6, "HeaderTextAlign", TextAlign.Center);
            builder.AddComponentParameter(7, "TextAlign", TextAlign.Center);
            builder.AddComponentParameter(8, "AllowEditing", false);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(9);
            builder.AddComponentParameter(10, "Field", "Status");
            builder.AddComponentParameter(11, "HeaderText", "Status");
            builder.AddComponentParameter(12, "Width", "50");
            builder.AddComponentParameter(13, "AllowFiltering", false);
            builder.AddComponentParameter(14, "AllowEditing", false);
            // The template receives the row as object and casts it back to the DTO. MarkupHtml
            // turns the Status value into the icon markup shown in the cell.
            builder.AddComponentParameter(15, "Template", (RenderFragment<object>)(context => cell =>
                cell.AddContent(0, MarkupHtml.StatusIcon((context as PlanoContaListaKpiOutputDTO).Status))));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(16);
            builder.AddComponentParameter(17, "Field", "Fluxo");
            builder.AddComponentParameter(18, "HeaderText", "Fluxo");
            builder.AddComponentParameter(19, "Width", "90");
            builder.AddComponentParameter(20, "AllowFiltering", false);
            builder.AddComponentParameter(21, "AllowEditing", false);
            builder.AddComponentParameter(22, "Template", (RenderFragment<object>)(context => cell =>
                cell.AddContent(0, MarkupHtml.FluxoIcon((context as PlanoContaListaKpiOutputDTO).Fluxo))));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(23);
            builder.AddComponentParameter(24, "Field", "Layout");
            builder.AddComponentParameter(25, "HeaderText", "Layout");
            builder.AddComponentParameter(26, "Width", "90");
            builder.AddComponentParameter(27, "AllowFiltering", false);
            builder.AddComponentParameter(28, "AllowEditing", false);
            builder.AddComponentParameter(29, "Template", (RenderFragment<object>)(context => cell =>
                cell.AddContent(0, MarkupHtml.LayoutIcon((context as PlanoContaListaKpiOutputDTO).Layout))));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(30);
            builder.AddComponentParameter(31, "Field", "Descricao");
            builder.AddComponentParameter(32, "HeaderText", "Descrição");
            builder.AddComponentParameter(33, "Width", "300");
            builder.AddComponentParameter(34, "AllowEditing", false);
            // The filter menu for the description matches a substring anywhere in the text instead
            // of using the default operator.
            builder.AddComponentParameter(35, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(36);
            builder.AddComponentParameter(37, "Field", "Kpi");
            builder.AddComponentParameter(38, "HeaderText", "% KPI");
            builder.AddComponentParameter(39, "Width", "100");
            builder.AddComponentParameter(40, "HeaderTextAlign", TextAlign.Center);
            builder.AddComponentParameter(41, "TextAlign", TextAlign.Right);
            builder.AddComponentParameter(42, "AllowFiltering", false);
            builder.AddComponentParameter(43, "AllowSorting", false);
            builder.AddComponentParameter(44, "Format", "n2");
            // Declared decimal so the editor and the n2 format treat the value as a number.
            builder.AddComponentParameter(45, "Type", ColumnType.Decimal);
            builder.AddComponentParameter(46, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as PlanoContaListaKpiOutputDTO;
                cell.OpenElement(0, "span");
                // Rows whose Fluxo is "S" show their KPI in red and all others in green. For
                // example, a Kpi of 12.5 is written as 12.50 followed by "%", using the current
                // culture's decimal separator.
                cell.AddAttribute(1, "class", item.Fluxo == "S" ? "text-danger" : "text-success");
                cell.OpenElement(2, "span");
                cell.AddContent(3, item.Kpi.ToString("n2"));
                cell.AddContent(4, "%");
                cell.CloseElement();
                cell.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Footer aggregates count the rows through the Status field and add up the Kpi values. The
        /// sum footer tells the user how much percentage is left to allocate.
        /// </summary>
        private void BuildAggregateColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridAggregateColumn>(0);
            builder.AddComponentParameter(1, "Field", "Status");
            builder.AddComponentParameter(2, "Type", AggregateType.Count);
            builder.AddComponentParameter(3, "Format", "d3");
            builder.AddComponentParameter(4, "FooterTemplate", (RenderFragment<object>)(context => footer =>
            {
                // The footer prints the row count after the "Q: " label.
                var aggregate = context as AggregateTemplateContext;
                footer.OpenElement(0, "div");
                footer.AddContent(1, "Q: ");
                footer.AddContent(2, aggregate.Count);
                footer.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridAggregateColumn>(5);
            builder.AddComponentParameter(6, "Field", "Kpi");
            builder.AddComponentParameter(7, "Type", AggregateType.Sum);
            builder.AddComponentParameter(8, "Format", "n2");
            builder.AddComponentParameter(9, "FooterTemplate", (RenderFragment<object>)(context => footer =>
            {
                var aggregate = context as AggregateTemplateContext;
                // Converts the sum to decimal only to pick its sign; the footer prints
                // aggregate.Sum unchanged. A sum of 0 shows just the value and "%". A positive sum
                // such as 5 shows the "Distribuir" message, and -3 shows "Reduzir" followed by the
                // negative value itself. Each branch uses its own sequence numbers.
                var soma = Convert.ToDecimal(aggregate.Sum);
                if (soma == 0)
                {
                    footer.OpenElement(0, "div");
                    footer.AddContent(1, aggregate.Sum);
                    footer.AddContent(2, "%");
                    footer.CloseElement();
                }
                else if (soma < 0)
                {
                    footer.OpenElement(3, "div");
                    footer.AddContent(4, "Reduzir ");
                    footer.AddContent(5, aggregate.Sum);
                    footer.AddContent(6, "% dos KPIs");
                    footer.CloseElement();
                }
                else
                {
                    footer.OpenElement(7, "div");
                    footer.AddContent(8, "Distribuir ");
                    footer.AddContent(9, aggregate.Sum);
                    footer.AddContent(10, "% nos KPIs");
                    footer.CloseElement();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Blazor renders the page at the first await, so setting progressBar before the API call
        /// makes the bar appear during loading. The component renders again after this method
        /// finishes, which picks up the reset in finally.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;
                var result = await _planoContaApiService.GetKpiAsync("A", "S", "E,A");

                if (result.IsSuccess)
                {
                    Data = result.Value.ToList();

                }
                else
                {
                    // Builds the toast title and level from the HTTP status code, using an empty
                    // title when CodeInTitle returns null. Data stays null in this branch.
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(result.StatusCode) ?? "", result.Message, Conversion.CodeInToastLevel(result.StatusCode));
                }
            }
            catch (Exception ex)
            {
                // The toast shows the exception message, the inner exception and the handler name;
                // Data is left null.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }
        /// <summary>
        /// Runs as each cell renders. It highlights the Kpi cell of any row that EditSavedCell has
        /// flagged as edited.
        /// </summary>
        private void CustomizeCell(QueryCellInfoEventArgs<PlanoContaListaKpiOutputDTO> args)
        {
            if (args.Column.Field == "Kpi" && args.Data.Editado)            
                args.Cell.AddClass(new string[] { "light-pink-fill" });
            
        }
        /// <summary>
        /// Makes a single click start editing. It takes the first selected cell's row and column
        /// index and maps the column index to a field name through the grid's column order.
        /// </summary>
        private async Task EditSingleClick(CellSelectEventArgs<PlanoContaListaKpiOutputDTO> args)
        {
            // Get the single selected row cell indexes 
            var selectedRowCellIndexes = await this.Grid.GetSelectedRowCellIndexesAsync();
            int CurrentEditRowIndex = selectedRowCellIndexes[0].Item1;
            int CurrentEditCellIndex = selectedRowCellIndexes[0].Item2;

            // Getting the grid visible column names based on cell index 
            var GridColumns = await this.Grid.GetColumnFieldNamesAsync();
            // Opens the editor for that row and field. The column's own AllowEditing setting still
            // applies.
            await this.Grid.EditCellAsync(CurrentEditRowIndex, GridColumns[CurrentEditCellIndex]);
        }
        /// <summary>
        /// Runs when a cell edit is saved. The decimal casts work because only Kpi is editable.
        /// Nothing happens if the value did not change, for example 10 to 10; a change such as 10
        /// to 12 runs the steps below.
        /// </summary>
        private async Task EditSavedCell(CellSaveArgs<PlanoContaListaKpiOutputDTO> args)
        {
            if (((decimal)args.PreviousValue) != ((decimal)args.Value))
            {
                args.Data.Editado = true;
                // Writes the flagged row back by its Id, so the row re-renders and CustomizeCell
                // applies the highlight.
                await this.Grid.SetRowDataAsync(args.Data.Id, args.Data);

                // Upsert keyed by Id: editing row 7 twice leaves one entry for Id 7 holding
                // args.Data.Kpi from the later edit.
                if (planoContaKpiDTO.Any(x => x.Id == args.Data.Id))
                {
                    foreach (var item in planoContaKpiDTO.Where(x => x.Id == args.Data.Id))
                    {
                        item.Kpi = args.Data.Kpi;

                    }
                }
                else
                {
                    planoContaKpiDTO.Add(new PlanoContaKpiDTO { Id = args.Data.Id, Kpi = args.Data.Kpi });
                }
                // At least one change is now pending, so Save is enabled.
                btnDisabled = false;
                // Ends the batch edit right away, so each change is committed to the grid as soon
                // as its cell is saved.
                await this.Grid.EndEditAsync();

            }

        }
        /// <summary>
        /// Save stays disabled until EditSavedCell records a change, so the list normally has at
        /// least one entry here. The button is disabled while the request runs and enabled again in
        /// finally, whether the request succeeds, fails or throws.
        /// </summary>
        private async Task BtSalvarClick()
        {
            try
            {
                btnDisabled = true;
               
                // Sends every pending Id and Kpi pair in one request.
                var result = await _planoContaApiService.PutKpiAsync(planoContaKpiDTO);

                if (result.IsSuccess)
                {
                    _notificationAppService.ShowToast("Sucesso", result.Message, EToastLevel.Sucesso);
                    // On success the page returns to the account-plan list, so nothing else needs
                    // to be reset here.
                    _navigation.NavigateTo("/PlanoConta", false, false);
                }
                else
                {
                    // On failure the page stays open with its pending changes, and the button is
                    // enabled again so the user can retry.
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(result.StatusCode) ?? "", result.Message, Conversion.CodeInToastLevel(result.StatusCode));
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Error);
            }
            finally
            {
                btnDisabled = false;
            }
        }
    }
}

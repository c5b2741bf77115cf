/*
 * Renders an admin-only page that lists benchmarking records in a Syncfusion grid and lets the
 * user include, alter or delete them. On initialization it loads the status options for the Status
 * filter dropdown, then calls Filtrar, which asks the API service for records with the argument
 * "A,I" and stores them in Data, the grid's data source. Grid row selection and deselection events
 * keep SelectedDataItem in step with the grid. That field decides whether the Alterar and Excluir
 * toolbar items are visible, and it supplies the Id for the edit route and for the delete call.
 * Deletion goes through a confirmation DialogBox, and a successful delete reloads the list through
 * Filtrar. Failures and exceptions are shown as toasts instead of being rethrown.
 */
using Pelrifen.Domain.Data;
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
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Linq.Expressions;

namespace Pelrifen.UI.Web.Pages.Admin.Benchmarking
{
    /// <summary>
    /// The role string comes from nameof, so the required role is exactly the enum member's name,
    /// and renaming that member changes who can open the page.
    /// </summary>
    [Authorize(Roles = nameof(ETipoPerfil.SysAdmin))]
    [Route("/Admin/Benchmarking")]
    public class Index : ComponentBase
    {
        #region Props
        /// <summary>
        /// Holds the list from the last successful Filtrar call. It is set to null when the API
        /// reports failure, and it is left unchanged when Filtrar catches an exception.
        /// </summary>
        private List<BenchmarkingOutputDTO> Data { get; set; }
        /// <summary>
        /// Assigned by the component reference capture at the end of the grid block once the grid
        /// is rendered.
        /// </summary>
        private SfGrid<BenchmarkingOutputDTO> Grid;
        /// <summary>
        /// Supplied as the initial StartsWith filter value on the Status column, so the grid first
        /// shows only rows whose Status starts with this text, even though Filtrar loads a wider
        /// set.
        /// </summary>
        private string defaultFilter = "A";
        /// <summary>
        /// Null means no row is selected. GridRowSelect and GridRowDeselect keep it in sync with
        /// the grid's single-row selection.
        /// </summary>
        private BenchmarkingOutputDTO SelectedDataItem { get; set; }
        /// <summary>
        /// Filled by reference capture during rendering, so it is null until the dialog has been
        /// rendered once. The Excluir button and the confirm and cancel handlers call into it.
        /// </summary>
        private DialogBox DgExcluir;
        /// <summary>
        /// Options for the Status filter dropdown, bound with Id as the value and Descricao as the
        /// displayed text.
        /// </summary>
        private IEnumerable<BenchmarkingAuxiliaryData> DataStatus { get; set; }
        /// <summary>
        /// True only while OnInitializedAsync runs. It is passed to ProgressBar on every render.
        /// </summary>
        private bool progressBar;
        #endregion

        #region Dependecy Injections
        [Inject]
        private IBenchmarkingApiService _benchmarkingApiService { get; set; }
        [Inject]
        private NotificationAppService _notificationAppService { get; set; }
        [Inject]
        private NavigationManager _navigation { get; set; }
        [Inject]
        private IJSRuntime _js { get; set; }
        #endregion

        #region Layout
        /// <summary>
        /// The render tree is built by hand. Each sequence number marks a fixed source position
        /// that Blazor's diffing relies on, so they must stay literal constants, and a number must
        /// never be reused for a different element or attribute.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Admin | <b>Benchmarking</b></span></div>\n\n");

            // The ProgressBar gets the current progressBar value on each render, so a re-render is
            // what shows or hides it.
            builder.OpenComponent<ProgressBar>(1);
            builder.AddAttribute(2, "Exibir", progressBar);
            builder.CloseComponent();

            // The confirmation dialog for deletion. Cancel only hides it, while confirm runs the
            // async delete, which also hides it when it finishes.
            builder.OpenComponent<DialogBox>(4);
            builder.AddAttribute(5, "Tipo", EDialogBoxType.Confirm);
            builder.AddAttribute(6, "Titulo", "Confirma exclusão?");
            builder.AddAttribute(7, "OnCancelarClick", EventCallback.Factory.Create(this, new Action(BtExcluirCancelarClick)));
            builder.AddAttribute(8, "OnConfirmarClick", EventCallback.Factory.Create(this, new Func<Task>(BtExcluirConfirmarClick)));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.AddMarkupContent(10, "<div>Não será possível desfazer essa operação.</div>");
            }));
            // Captures the dialog instance so that the Excluir button and the handlers can call
            // Exibir and Ocultar on it.
            builder.AddComponentReferenceCapture(11, value => DgExcluir = (DialogBox)value);
            builder.CloseComponent();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "toolbar-container");
            builder.OpenComponent<SfToolbar>(15);
            builder.AddAttribute(16, "Width", "100%");
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<ToolbarItems>(18);
                toolbar.AddAttribute(19, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(20);
                    items.AddAttribute(21, "TooltipText", "Voltar");
                    items.AddAttribute(22, "Template", (RenderFragment)(button =>
                    {
                        button.OpenComponent<SfButton>(23);
                        button.AddAttribute(24, "CssClass", "e-outline e-custom");
                        button.AddAttribute(25, "IconCss", "bar bar-voltar");
                        // The two false arguments are forceLoad and replace, so navigation stays
                        // inside the app and adds a history entry. The same holds for the other
                        // NavigateTo calls.
                        button.AddAttribute(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => _navigation.NavigateTo("/Admin", false, false))));
                        button.CloseComponent();
                    }));
                    items.CloseComponent();

                    items.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(28);
                    items.AddAttribute(29, "TooltipText", "Incluir");
                    items.AddAttribute(30, "Template", (RenderFragment)(button =>
                    {
                        button.OpenComponent<SfButton>(31);
                        button.AddAttribute(32, "CssClass", "e-outline e-custom");
                        button.AddAttribute(33, "IconCss", "bar bar-incluir");
                        button.AddAttribute(34, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => _navigation.NavigateTo("/Admin/Benchmarking/Incluir", false, false))));
                        button.AddAttribute(35, "ChildContent", (RenderFragment)(text => text.AddContent(36, "Incluir")));
                        button.CloseComponent();
                    }));
                    items.CloseComponent();

                    items.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(38);
                    items.AddAttribute(39, "TooltipText", "Alterar");
                    // Evaluated on each render. Because the grid callbacks are created with this
                    // component as receiver, selecting a row triggers a re-render that shows this
                    // item.
                    items.AddAttribute(40, "Visible", SelectedDataItem != null);
                    items.AddAttribute(41, "Template", (RenderFragment)(button =>
                    {
                        button.OpenComponent<SfButton>(42);
                        button.AddAttribute(43, "CssClass", "e-outline e-custom");
                        button.AddAttribute(44, "IconCss", "bar bar-alterar");
                        button.AddAttribute(45, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(BtAlterarClick)));
                        button.AddAttribute(46, "ChildContent", (RenderFragment)(text => text.AddContent(47, "Alterar")));
                        button.CloseComponent();
                    }));
                    items.CloseComponent();

                    items.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(49);
                    items.AddAttribute(50, "TooltipText", "Excluir");
                    items.AddAttribute(51, "Visible", SelectedDataItem != null);
                    items.AddAttribute(52, "Template", (RenderFragment)(button =>
                    {
                        button.OpenComponent<SfButton>(53);
                        button.AddAttribute(54, "CssClass", "e-outline e-danger e-custom");
                        button.AddAttribute(55, "IconCss", "bar bar-excluir");
                        // Only opens the confirmation dialog. The delete itself happens in
                        // BtExcluirConfirmarClick after the user confirms.
                        button.AddAttribute(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => DgExcluir.Exibir())));
                        button.AddAttribute(57, "ChildContent", (RenderFragment)(text => text.AddContent(58, "Excluir")));
                        button.CloseComponent();
                    }));
                    items.CloseComponent();

                    items.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(60);
                    items.AddAttribute(61, "TooltipText", "Ajuda");
                    items.AddAttribute(62, "Align", ItemAlign.Right);
                    items.CloseComponent();
                }));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "grid-container");
            builder.OpenComponent<SfGrid<BenchmarkingOutputDTO>>(66);
            // Binds the grid to Data. When Filtrar assigns a new list, the following render passes
            // it to the grid.
            builder.AddAttribute(67, "DataSource", Data);
            builder.AddAttribute(68, "Height", "calc(100vh - 215px) !important");
            builder.AddAttribute(69, "Width", "100%");
            // With paging off, every loaded row is placed in the grid, which scrolls within the
            // fixed height computed from the viewport.
            builder.AddAttribute(70, "AllowPaging", false);
            builder.AddAttribute(71, "AllowSorting", true);
            builder.AddAttribute(72, "AllowFiltering", true);
            builder.AddAttribute(73, "AllowResizing", true);
            builder.AddAttribute(74, "AllowReordering", true);
            builder.AddAttribute(75, "AllowMultiSorting", true);
            builder.AddAttribute(76, "ChildContent", (RenderFragment)(grid =>
            {
                // Single row selection guarantees that SelectedDataItem refers to at most one
                // record at a time.
                grid.OpenComponent<GridSelectionSettings>(77);
                grid.AddAttribute(78, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Row);
                grid.AddAttribute(79, "Type", Syncfusion.Blazor.Grids.SelectionType.Single);
                grid.CloseComponent();

                grid.OpenComponent<GridFilterSettings>(81);
                grid.AddAttribute(82, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
                grid.AddAttribute(83, "ChildContent", (RenderFragment)(filterSettings =>
                {
                    filterSettings.OpenComponent<GridFilterColumns>(84);
                    filterSettings.AddAttribute(85, "ChildContent", (RenderFragment)(filterColumns =>
                    {
                        // The initial filter on Status is case-insensitive StartsWith with
                        // defaultFilter as its value, and the user can later change it through the
                        // filter menu.
                        filterColumns.OpenComponent<GridFilterColumn>(86);
                        filterColumns.AddAttribute(87, "Field", "Status");
                        filterColumns.AddAttribute(88, "MatchCase", false);
                        filterColumns.AddAttribute(89, "Operator", Syncfusion.Blazor.Operator.StartsWith);
                        filterColumns.AddAttribute(90, "Predicate", "and");
                        filterColumns.AddAttribute(91, "Value", (object)defaultFilter);
                        filterColumns.CloseComponent();
                    }));
                    filterSettings.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<BenchmarkingOutputDTO>>(93);
                // These handlers are the only places that set SelectedDataItem.
                grid.AddAttribute(94, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<BenchmarkingOutputDTO>>(this, new Action<RowSelectEventArgs<BenchmarkingOutputDTO>>(GridRowSelect)));
                grid.AddAttribute(95, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<BenchmarkingOutputDTO>>(this, new Action<RowDeselectEventArgs<BenchmarkingOutputDTO>>(GridRowDeselect)));
                grid.CloseComponent();

                grid.OpenComponent<GridTemplates>(97);
                // Shown in place of rows when the grid has no records to display.
                grid.AddAttribute(98, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
                {
                    empty.AddMarkupContent(99, "<div class=\"grid-no-data\">Não há dados para exibir</div>");
                }));
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(101);
                grid.AddAttribute(102, "ChildContent", (RenderFragment)(columns =>
                {
                    // The primary key column. Selection identifies rows by it, and the delete and
                    // edit actions use its value.
                    columns.OpenComponent<GridColumn>(103);
                    columns.AddAttribute(104, "Field", "Id");
                    columns.AddAttribute(105, "HeaderText", "ID");
                    columns.AddAttribute(106, "Width", "60");
                    columns.AddAttribute(107, "IsPrimaryKey", true);
                    columns.AddAttribute(108, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    columns.AddAttribute(109, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    // The format "d4" zero-pads integers to four digits, so for example an Id of 7
                    // is displayed as "0007".
                    columns.AddAttribute(110, "Format", "d4");
                    columns.AddAttribute(111, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.Equal });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(113);
                    columns.AddAttribute(114, "Field", "Status");
                    columns.AddAttribute(115, "HeaderText", "Status");
                    columns.AddAttribute(116, "Width", "70");
                    columns.AddAttribute(117, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.Equal });
                    // The cell shows the markup returned by MarkupHtml.StatusIcon for the row's
                    // Status instead of the raw value, with the context cast to the row type.
                    columns.AddAttribute(118, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        cell.AddContent(119, MarkupHtml.StatusIcon((context as BenchmarkingOutputDTO).Status));
                    }));
                    // Replaces the default menu filter input with a dropdown. The context is cast
                    // to PredicateModel<string>, and its Value is two-way bound, so a picked
                    // option is written back to the predicate that the grid applies when the
                    // filter is confirmed.
                    columns.AddAttribute(120, "FilterTemplate", (RenderFragment<object>)(context => filter =>
                    {
                        var predicate = context as PredicateModel<string>;

                        filter.OpenComponent<SfDropDownList<string, BenchmarkingAuxiliaryData>>(121);
                        filter.AddAttribute(122, "Placeholder", "Status");
                        filter.AddAttribute(123, "ID", "Status");
                        filter.AddAttribute(124, "DataSource", DataStatus);
                        filter.AddAttribute(125, "Value", predicate.Value);
                        filter.AddAttribute(126, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => predicate.Value = value)));
                        filter.AddAttribute(127, "ValueExpression", (Expression<Func<string>>)(() => predicate.Value));
                        filter.AddAttribute(128, "ChildContent", (RenderFragment)(fields =>
                        {
                            fields.OpenComponent<DropDownListFieldSettings>(129);
                            fields.AddAttribute(130, "Value", "Id");
                            fields.AddAttribute(131, "Text", "Descricao");
                            fields.CloseComponent();
                        }));
                        filter.CloseComponent();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(133);
                    columns.AddAttribute(134, "Field", "Descricao");
                    columns.AddAttribute(135, "HeaderText", "Descrição");
                    columns.AddAttribute(136, "Width", "200");
                    columns.AddAttribute(137, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(139);
                    columns.AddAttribute(140, "Field", "Estado");
                    columns.AddAttribute(141, "HeaderText", "Estado");
                    columns.AddAttribute(142, "Width", "40");
                    columns.AddAttribute(143, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    columns.AddAttribute(144, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    columns.AddAttribute(145, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.Equal });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(147);
                    columns.AddAttribute(148, "Field", "Municipio");
                    columns.AddAttribute(149, "HeaderText", "Município");
                    columns.AddAttribute(150, "Width", "100");
                    columns.AddAttribute(151, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.Contains });
                    columns.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<GridAggregates>(153);
                grid.AddAttribute(154, "ChildContent", (RenderFragment)(aggregates =>
                {
                    aggregates.OpenComponent<GridAggregate>(155);
                    aggregates.AddAttribute(156, "ChildContent", (RenderFragment)(aggregate =>
                    {
                        aggregate.OpenComponent<GridAggregateColumns>(157);
                        aggregate.AddAttribute(158, "ChildContent", (RenderFragment)(aggregateColumns =>
                        {
                            // Counts the rows by the Status field. The format "d2" pads the count
                            // to at least two digits, so a count of 5 is shown as "05".
                            aggregateColumns.OpenComponent<GridAggregateColumn>(159);
                            aggregateColumns.AddAttribute(160, "Field", "Status");
                            aggregateColumns.AddAttribute(161, "Type", (object)Syncfusion.Blazor.Grids.AggregateType.Count);
                            aggregateColumns.AddAttribute(162, "Format", "d2");
                            aggregateColumns.CloseComponent();
                        }));
                        aggregate.CloseComponent();
                    }));
                    aggregates.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Captures the grid instance into Grid after it is rendered.
            builder.AddComponentReferenceCapture(163, value => Grid = (SfGrid<BenchmarkingOutputDTO>)value);
            builder.CloseComponent();
            builder.CloseElement();
        }
        #endregion

        #region Mapeamento ciclo de vida
        /// <summary>
        /// Shows the progress bar, loads the status options and then the records. Filtrar catches
        /// its own exceptions, so this catch mainly covers BenchmarkingAuxiliaryData.Status(). The
        /// finally block hides the bar whether loading succeeded or not, and Blazor re-renders when
        /// this method completes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                DataStatus = BenchmarkingAuxiliaryData.Status();
                await Filtrar();
            }
            catch (Exception ex)
            {
                // Interpolating InnerException inserts its ToString output, which is empty when
                // there is no inner exception, followed by the name of the event that failed.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }
        #endregion

        #region Private Methods

        #region Template Methods Grid
        /// <summary>
        /// Stores the selected row, which shows the Alterar and Excluir buttons on the next render.
        /// </summary>
        public void GridRowSelect(RowSelectEventArgs<BenchmarkingOutputDTO> Args)
        {
            SelectedDataItem = Args.Data;
        }

        /// <summary>
        /// Clears the selection, which hides the Alterar and Excluir buttons again.
        /// </summary>
        public void GridRowDeselect(RowDeselectEventArgs<BenchmarkingOutputDTO> Args)
        {
            SelectedDataItem = null;
        }
        #endregion

        #region Botão
        private void BtAlterarClick()
        {
            // The null-conditional means a missing selection yields a route ending in "/Alterar/".
            // This button is only visible when a row is selected.
            _navigation.NavigateTo($"/Admin/Benchmarking/Alterar/{SelectedDataItem?.Id}", false, false);
        }

        /// <summary>
        /// Deletes the selected record by Id. On success it reloads the grid through Filtrar and
        /// then shows the API message. On failure it maps the status code to a toast title, falling
        /// back to an empty string, and to a toast level. It relies on SelectedDataItem being set,
        /// as it was when the Excluir button was visible.
        /// </summary>
        private async Task BtExcluirConfirmarClick()
        {
            try
            {
                var apiResponse = await _benchmarkingApiService.DeleteAsync(SelectedDataItem.Id);
                if (apiResponse.IsSuccess)
                {
                    // The list is reloaded before the success toast is shown, so the grid reflects
                    // the deletion when the message appears.
                    await Filtrar();
                    _notificationAppService.ShowToast("Sucesso", apiResponse.Message, EToastLevel.Success);
                    return;
                }

                _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "",
                                                  apiResponse.Message,
                                                  Conversion.CodeInToastLevel(apiResponse.StatusCode));
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtExcluirConfirmarClick", EToastLevel.Error);
            }
            finally
            {
                // Runs in every outcome, including the early return after success and a caught
                // exception, so the dialog never stays open after a confirm.
                DgExcluir.Ocultar();
            }
        }

        private void BtExcluirCancelarClick()
        {
            DgExcluir.Ocultar();
        }
        #endregion

        /// <summary>
        /// Fetches records with the fixed argument "A,I". Callers manage the progress bar
        /// themselves, because this method does not touch it.
        /// </summary>
        private async Task Filtrar()
        {
            try
            {
                var apiResponse = await _benchmarkingApiService.GetAsync("A,I");

                if (apiResponse.IsSuccess)
                {
                    // Copies the API result into a List that the grid binds to, replacing any
                    // previous list.
                    Data = apiResponse.Value.ToList();
                    return;
                }

                // Clearing Data on an API failure keeps stale rows from staying on screen after a
                // failed reload.
                Data = null;
                _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "",
                                                  apiResponse.Message,
                                                  Conversion.CodeInToastLevel(apiResponse.StatusCode));
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Error);
            }
        }
        #endregion
    }
}

/*
 * Shows, for review, the management data rows of one entry record. On initialization it loads the
 * rows by the route Id through the entry-data API service, and a Syncfusion grid shows them with
 * paging, sorting, Excel-style filtering, grouping and footer totals. The render tree is built by
 * hand: BuildRenderTree lays out a breadcrumb, a progress bar, a column-chooser dialog, a toolbar
 * and the grid, and passes repeated pieces to small builder helpers that each wrap their output in
 * a region. The dialog's switches keep boolean fields in step and call ChangeColumns, which hides
 * or shows a grid column by matching the switch label against the column header text. The grid and
 * dialog references are captured while rendering, so they are only set after the first render.
 */
using System.Linq.Expressions;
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
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using AggregateType = Syncfusion.Blazor.Grids.AggregateType;
using ClipMode = Syncfusion.Blazor.Grids.ClipMode;
using FilterSettings = Syncfusion.Blazor.Grids.FilterSettings;
using FilterType = Syncfusion.Blazor.Grids.FilterType;
using SelectionMode = Syncfusion.Blazor.Grids.SelectionMode;
using SelectionType = Syncfusion.Blazor.Grids.SelectionType;
using TextAlign = Syncfusion.Blazor.Grids.TextAlign;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.EntradaDado.Gerencial;

/// <summary>
/// Only users in the Admin or ApuracaoEditar role reach the page. The route needs an integer Id and
/// LojaId, a store number segment and a period that parses as a date.
/// </summary>
[Authorize(Roles = "Admin, ApuracaoEditar")]
[Route("/EntradaDado/Gerencial/Conferir/{Id:int}/{LojaId:int}/{NumeroLoja}/{Periodo:datetime}")]
public class Conferir : ComponentBase
{
    /// <summary>
    /// Opened in a new browser window by the Ajuda toolbar button through JS interop.
    /// </summary>
    private const string HelpUrl = "https://help.example/?docs=entrada-de-dados";

    /// <summary>
    /// Identifies the entry record whose management rows are requested from the API in
    /// OnInitializedAsync.
    /// </summary>
    [Parameter]
    public int Id { get; set; }
    [Parameter]
    public int LojaId { get; set; }
    /// <summary>
    /// Shown in bold in the breadcrumb exactly as it arrives in the route.
    /// </summary>
    [Parameter]
    public string NumeroLoja { get; set; }
    /// <summary>
    /// Shown in the breadcrumb as the full month name and four-digit year, formatted with the
    /// current culture.
    /// </summary>
    [Parameter]
    public DateTime Periodo { get; set; }

    /// <summary>
    /// Assigned by the component reference capture on the grid. ChangeColumns uses it, so it is
    /// null until the grid has rendered once.
    /// </summary>
    SfGrid<DadoGerencialOutputDTO> Grid;
    /// <summary>
    /// Captured from the rendered DialogBox. The Colunas toolbar button calls Exibir on it to open
    /// the column chooser.
    /// </summary>
    DialogBox DgColunas;

    /// <summary>
    /// Passed to the ProgressBar as Exibir. It is true while OnInitializedAsync waits for the API
    /// and is cleared in finally, whether the call succeeded, failed or threw.
    /// </summary>
    bool progressBar;

    /// <summary>
    /// One flag per column switch. They start true because every column starts visible, and each
    /// flag is two-way bound to its switch through Checked and CheckedChanged.
    /// </summary>
    bool CkPlanoConta = true;
    bool CkOrigem = true;
    bool CkPessoa = true;
    bool CkHistorico = true;    
    bool CkEntrada = true;
    bool CkObservacao = true;

    [Inject] IEntradaDadoApiService _entradaDadoApiService { get; set; }
    [Inject] NotificationAppService _notificationAppService { get; set; }
    [Inject] NavigationManager _navigation { get; set; }
    [Inject] IJSRuntime _js { get; set; }
    /// <summary>
    /// Stays null when the API call fails or throws, because it is only assigned on success.
    /// </summary>
    IEnumerable<DadoGerencialOutputDTO> Data { get; set; }
    /// <summary>
    /// Options for the Entrada column's filter dropdown, bound with Id as value and Descricao as
    /// text.
    /// </summary>
    IEnumerable<EntradaDadoAuxiliaryData> DataEntrada { get; set; }
    /// <summary>
    /// Sets the progress flag, loads the filter options, then fetches the rows. An unsuccessful
    /// response shows a toast built from its status code and message. Any exception shows an error
    /// toast with the message, the inner exception and the event name.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;

            DataEntrada = EntradaDadoAuxiliaryData.Entrada();

            var response = await _entradaDadoApiService.GetGerencialAsync(Id);

            if (response.IsSuccess)
            {
                Data = response.Value;
            }
            else
            {
                // The toast title falls back to an empty string when the status code maps to no
                // title.
                _notificationAppService.ShowToast(response.StatusCode.CodeInTitle() ?? "", response.Message, response.StatusCode.CodeInToastLevel());
            }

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

    /// <summary>
    /// Each RenderFragment lambda gets its own builder, so the sequence numbers inside it start
    /// again from 0. The outer numbers 0 to 38 must stay fixed per source position so the diff can
    /// match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "breadcrumb-page");
        builder.OpenElement(2, "span");
        builder.AddContent(3, "Entrada de Dados | Gerencial | ");
        // Markup content is inserted as raw HTML, which keeps the bold tags. The route value
        // NumeroLoja is added with AddContent instead, so it is encoded as text.
        builder.AddMarkupContent(4, "<b>Conferir</b> | Loja: ");
        builder.OpenElement(5, "b");
        builder.AddContent(6, NumeroLoja);
        builder.CloseElement();
        builder.AddMarkupContent(7, " | Período: ");
        builder.OpenElement(8, "b");
        builder.AddContent(9, Periodo.ToString("MMMM yyyy"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<ProgressBar>(10);
        builder.AddAttribute(11, "Exibir", progressBar);
        builder.CloseComponent();

        // The column-chooser dialog holds one labelled switch per column that can be hidden. The
        // ID, document, date and value columns have no switch.
        builder.OpenComponent<DialogBox>(12);
        builder.AddAttribute(13, "Tipo", EDialogBoxType.Custom);
        builder.AddAttribute(14, "Titulo", "Escolher coluna");
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "container");
            content.OpenElement(2, "div");
            content.AddAttribute(3, "class", "row");
            // Each label must equal the HeaderText of its grid column, because ChangeColumns finds
            // the column by that text. For example, "Cliente/Fornec." toggles the Nome column.
            BuildColumnSwitch(content, 4, "Entrada", CkEntrada, value => CkEntrada = value, () => CkEntrada);
            BuildColumnSwitch(content, 5, "Plano de Conta", CkPlanoConta, value => CkPlanoConta = value, () => CkPlanoConta);
            BuildColumnSwitch(content, 6, "Origem", CkOrigem, value => CkOrigem = value, () => CkOrigem);
            BuildColumnSwitch(content, 7, "Cliente/Fornec.", CkPessoa, value => CkPessoa = value, () => CkPessoa);
            BuildColumnSwitch(content, 8, "Histórico", CkHistorico, value => CkHistorico = value, () => CkHistorico);
            BuildColumnSwitch(content, 9, "Observação", CkObservacao, value => CkObservacao = value, () => CkObservacao);
            content.CloseElement();
            content.CloseElement();
        }));
        // The reference is set after rendering, which is why DgColunas is only reachable from
        // event handlers and not during the first build.
        builder.AddComponentReferenceCapture(16, dialog => DgColunas = (DialogBox)dialog);
        builder.CloseComponent();

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "toolbar-container");
        builder.OpenComponent<SfToolbar>(19);
        builder.AddAttribute(20, "Width", "100%");
        builder.AddAttribute(21, "ChildContent", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<ToolbarItems>(0);
            toolbar.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
            {
                // Navigates back to the entry list without forcing a full reload and without
                // replacing the history entry.
                BuildToolbarButton(items, 0, "Voltar", "bar bar-voltar", () => { _navigation.NavigateTo("/EntradaDado", false, false); });
                // Only this button passes a text, so it shows the label "Colunas" next to its
                // icon. The others show just an icon and a tooltip.
                BuildToolbarButton(items, 1, "Colunas", "bar bar-colunas", () => { DgColunas.Exibir(); }, ItemAlign.Right, "Colunas");
                BuildToolbarButton(items, 2, "Ajuda", "bar bar-ajuda", () => { _js.InvokeVoidAsync("window.open", HelpUrl); }, ItemAlign.Right);
            }));
            toolbar.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "grid-container");
        builder.OpenComponent<SfGrid<DadoGerencialOutputDTO>>(24);
        // Data is null until the API call succeeds, and the re-render after OnInitializedAsync
        // passes the loaded rows.
        builder.AddAttribute(25, "DataSource", Data);
        // The grid height follows the viewport, minus 310 pixels for the breadcrumb and toolbar
        // above it.
        builder.AddAttribute(26, "Height", "calc(100vh - 310px) !important");
        builder.AddAttribute(27, "Width", "100%");
        builder.AddAttribute(28, "AllowResizing", true);
        builder.AddAttribute(29, "ClipMode", ClipMode.EllipsisWithTooltip);
        builder.AddAttribute(30, "AllowPaging", true);
        builder.AddAttribute(31, "AllowSorting", true);
        builder.AddAttribute(32, "AllowFiltering", true);
        builder.AddAttribute(33, "AllowGrouping", true);
        builder.AddAttribute(34, "AllowReordering", true);
        builder.AddAttribute(35, "AllowSelection", true);
        builder.AddAttribute(36, "EnableHover", true);
        // Column, filter, paging, template and aggregate settings are child components of the
        // grid, built in BuildGridContent.
        builder.AddAttribute(37, "ChildContent", (RenderFragment)BuildGridContent);
        builder.AddComponentReferenceCapture(38, grid => Grid = (SfGrid<DadoGerencialOutputDTO>)grid);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the grid's settings and columns. It selects single or multiple cells, uses
    /// Excel-style filter menus, shows 20 rows per page with a page-size chooser, and adds a footer
    /// row of totals.
    /// </summary>
    private void BuildGridContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridSelectionSettings>(0);
        builder.AddAttribute(1, "Mode", SelectionMode.Cell);
        builder.AddAttribute(2, "Type", SelectionType.Multiple);
        builder.CloseComponent();

        builder.OpenComponent<GridFilterSettings>(3);
        builder.AddAttribute(4, "Type", FilterType.Excel);
        builder.CloseComponent();

        builder.OpenComponent<GridPageSettings>(5);
        builder.AddAttribute(6, "PageSize", 20);
        // Passing true enables the page-size dropdown with the grid's default choices.
        builder.AddAttribute(7, "PageSizes", (object)true);
        builder.CloseComponent();

        builder.OpenComponent<GridTemplates>(8);
        // Shown in place of rows when the grid has no records.
        builder.AddAttribute(9, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
        {
            empty.AddMarkupContent(0, "<div class=\"grid-no-data\">Não há dados para exibir</div>");
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(10);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(columns =>
        {
            // Item is the primary key and is zero-padded to six digits, so 42 shows as 000042.
            // Filtering and grouping are turned off for it.
            columns.OpenComponent<GridColumn>(0);
            columns.AddAttribute(1, "Field", "Item");
            columns.AddAttribute(2, "HeaderText", "Item");
            columns.AddAttribute(3, "Width", "80");
            columns.AddAttribute(4, "IsPrimaryKey", true);
            columns.AddAttribute(5, "HeaderTextAlign", TextAlign.Center);
            columns.AddAttribute(6, "TextAlign", TextAlign.Center);
            columns.AddAttribute(7, "Format", "d6");
            columns.AddAttribute(8, "AllowFiltering", false);
            columns.AddAttribute(9, "AllowGrouping", false);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(10);
            columns.AddAttribute(11, "Field", "Entrada");
            columns.AddAttribute(12, "HeaderText", "Entrada");
            columns.AddAttribute(13, "Width", "70");
            columns.AddAttribute(14, "HeaderTextAlign", TextAlign.Center);
            columns.AddAttribute(15, "TextAlign", TextAlign.Center);
            // Filters the Entrada column by exact match, because its cells show an icon and not
            // the raw value.
            columns.AddAttribute(16, "FilterSettings", new FilterSettings { Operator = Operator.Equal });
            columns.AddAttribute(17, "Template", (RenderFragment<object>)(context => cell =>
            {
                // Renders whatever MarkupHtml.EntradaIcon returns for the row's Entrada value.
                cell.AddContent(0, MarkupHtml.EntradaIcon((context as DadoGerencialOutputDTO).Entrada));
            }));
            // Replaces the default filter input with a dropdown. The selected Id is written
            // straight into the filter predicate's Value, which the grid then applies.
            columns.AddAttribute(18, "FilterTemplate", (RenderFragment<object>)(context => filter =>
            {
                var predicate = context as PredicateModel<string>;
                filter.OpenComponent<SfDropDownList<string, EntradaDadoAuxiliaryData>>(0);
                filter.AddAttribute(1, "Placeholder", "Entrada");
                filter.AddAttribute(2, "ID", "Entrada");
                filter.AddAttribute(3, "DataSource", DataEntrada);
                filter.AddAttribute(4, "Value", predicate.Value);
                filter.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => predicate.Value = value));
                filter.AddAttribute(6, "ValueExpression", (Expression<Func<string>>)(() => predicate.Value));
                filter.AddAttribute(7, "ChildContent", (RenderFragment)(fields =>
                {
                    fields.OpenComponent<DropDownListFieldSettings>(0);
                    fields.AddAttribute(1, "Value", "Id");
                    fields.AddAttribute(2, "Text", "Descricao");
                    fields.CloseComponent();
                }));
                filter.CloseComponent();
            }));
            columns.CloseComponent();

            // The three ID columns and the document number use fixed filter operators. IDs match
            // exactly, and document numbers match by their ending, so typing 123 finds 000123.
            BuildColumn(columns, 19, "PlanoContaId", "ID", "60", TextAlign.Center, filterOperator: Operator.Equal);
            BuildColumn(columns, 20, "PlanoConta", "Plano de Conta", "200");
            BuildColumn(columns, 21, "Origem", "Origem", "90");
            BuildColumn(columns, 22, "PessoaId", "ID", "60", TextAlign.Center, filterOperator: Operator.Equal);
            BuildColumn(columns, 23, "Nome", "Cliente/Fornec.", "180");
            BuildColumn(columns, 24, "HistoricoId", "ID", "60", TextAlign.Center, filterOperator: Operator.Equal);
            BuildColumn(columns, 25, "Descricao", "Histórico", "180");
            BuildColumn(columns, 26, "NumeroDocumento", "Nro.Doc.", "90", filterOperator: Operator.EndsWith);
            BuildColumn(columns, 27, "DataEmissao", "Dt.Emissão", "100", TextAlign.Center, "dd/MM/yyyy");
            // Money columns are right-aligned with two decimals and can't be grouped. Their totals
            // appear in the aggregate footer.
            BuildColumn(columns, 28, "ValorParcela", "Vlr.Parcela", "120", TextAlign.Right, "n2", allowGrouping: false);
            BuildColumn(columns, 29, "ValorAcrescimo", "Vlr.Acres.", "120", TextAlign.Right, "n2", allowGrouping: false);
            BuildColumn(columns, 30, "ValorAbatimento", "Vlr.Abat.", "120", TextAlign.Right, "n2", allowGrouping: false);
            BuildColumn(columns, 31, "ValorLiquido", "Vlr.Líquido", "120", TextAlign.Right, "n2", allowGrouping: false);
            // Observation text can be neither sorted nor grouped.
            BuildColumn(columns, 32, "Observacao", "Observação", "200", allowGrouping: false, allowSorting: false);
        }));
        builder.CloseComponent();

        // The footer row counts the Item keys, zero-padded to four digits (37 rows show 0037), and
        // sums the four value columns with two decimals.
        builder.OpenComponent<GridAggregates>(12);
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(aggregates =>
        {
            aggregates.OpenComponent<GridAggregate>(0);
            aggregates.AddAttribute(1, "ChildContent", (RenderFragment)(aggregate =>
            {
                aggregate.OpenComponent<GridAggregateColumns>(0);
                aggregate.AddAttribute(1, "ChildContent", (RenderFragment)(aggregateColumns =>
                {
                    BuildAggregateColumn(aggregateColumns, 0, "Item", AggregateType.Count, "d4");
                    BuildAggregateColumn(aggregateColumns, 1, "ValorParcela", AggregateType.Sum, "n2");
                    BuildAggregateColumn(aggregateColumns, 2, "ValorAcrescimo", AggregateType.Sum, "n2");
                    BuildAggregateColumn(aggregateColumns, 3, "ValorAbatimento", AggregateType.Sum, "n2");
                    BuildAggregateColumn(aggregateColumns, 4, "ValorLiquido", AggregateType.Sum, "n2");
                }));
                aggregate.CloseComponent();
            }));
            aggregates.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Adds one row of the column chooser: the label in a col-4 cell and the switch in a col-2
    /// cell. The switch's ValueChange event passes the label on to ChangeColumns, and
    /// CheckedChanged writes the new state back through setValue.
    /// </summary>
    private void BuildColumnSwitch(RenderTreeBuilder builder, int sequence, string name, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
    {
        // Opening a region gives the helper its own sequence numbering, so calling it several
        // times with the same inner numbers does not clash in the diff.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-4");
        builder.OpenElement(2, "label");
        builder.AddContent(3, name);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "col-2");
        builder.OpenComponent<SfSwitch<bool>>(6);
        builder.AddAttribute(7, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<bool>>(this, args => ChangeColumns(name, args)));
        builder.AddAttribute(8, "Checked", value);
        builder.AddAttribute(9, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.AddAttribute(10, "CheckedExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Adds a toolbar item that renders an outlined SfButton. The button runs onClick, uses the
    /// given icon and tooltip, and shows a text only when one is given. The alignment is set only
    /// when align has a value, otherwise the toolbar default applies.
    /// </summary>
    private void BuildToolbarButton(RenderTreeBuilder builder, int sequence, string tooltipText, string iconCss, Action onClick, ItemAlign? align = null, string text = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<ToolbarItem>(0);
        builder.AddAttribute(1, "TooltipText", tooltipText);
        if (align.HasValue)
        {
            builder.AddAttribute(2, "Align", align.Value);
        }
        builder.AddAttribute(3, "Template", (RenderFragment)(template =>
        {
            template.OpenComponent<SfButton>(0);
            template.AddAttribute(1, "CssClass", "e-outline e-custom");
            template.AddAttribute(2, "IconCss", iconCss);
            template.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            if (text != null)
            {
                template.AddAttribute(4, "ChildContent", (RenderFragment)(child => child.AddContent(0, text)));
            }
            template.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Adds a grid column and sets only the attributes whose arguments differ from the defaults, so
    /// the grid's own defaults apply elsewhere. Skipped attributes leave gaps in the sequence
    /// numbers, which is allowed because each number stays tied to its source position.
    /// </summary>
    private static void BuildColumn(RenderTreeBuilder builder, int sequence, string field, string headerText, string width,
        TextAlign? textAlign = null, string format = null, Operator? filterOperator = null,
        bool allowGrouping = true, bool allowSorting = true)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", field);
        builder.AddAttribute(2, "HeaderText", headerText);
        builder.AddAttribute(3, "Width", width);
        if (textAlign.HasValue)
        {
            // Whenever an alignment is given the header is centered, whatever the cell alignment.
            // Right-aligned money columns therefore keep centered headers.
            builder.AddAttribute(4, "HeaderTextAlign", TextAlign.Center);
            builder.AddAttribute(5, "TextAlign", textAlign.Value);
        }
        if (format != null)
        {
            builder.AddAttribute(6, "Format", format);
        }
        if (filterOperator.HasValue)
        {
            builder.AddAttribute(7, "FilterSettings", new FilterSettings { Operator = filterOperator.Value });
        }
        if (!allowGrouping)
        {
            builder.AddAttribute(8, "AllowGrouping", false);
        }
        if (!allowSorting)
        {
            builder.AddAttribute(9, "AllowSorting", false);
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Adds one footer aggregate for a field. The type is boxed to object before it is passed as an
    /// attribute.
    /// </summary>
    private static void BuildAggregateColumn(RenderTreeBuilder builder, int sequence, string field, AggregateType type, string format)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridAggregateColumn>(0);
        builder.AddAttribute(1, "Field", field);
        builder.AddAttribute(2, "Type", (object)type);
        builder.AddAttribute(3, "Format", format);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Finds the grid column whose HeaderText equals the switch label and shows or hides it to
    /// match the switch's new checked state.
    /// </summary>
    private void ChangeColumns(string name, ChangeEventArgs<bool> args)
    {
        if (args.Checked)
        {
            Grid.ShowColumnAsync(name, "HeaderText");
        }
        else
        {
            Grid.HideColumnAsync(name, "HeaderText");
        }
    }


}

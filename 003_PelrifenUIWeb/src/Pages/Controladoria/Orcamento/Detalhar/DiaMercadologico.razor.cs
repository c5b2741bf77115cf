/*
 * Shows a store's budget targets broken down by merchandise category for a chosen period, as a
 * Blazor component whose markup is built in code through RenderTreeBuilder. On initialization it
 * fetches rows from the commercial monitoring API service into Data. The grid, its per-cell
 * colouring, its footer summaries and the Excel export all read that same Data list. Picking a new
 * date in the toolbar writes Periodo through the picker's binding and then refetches rows for that
 * date. Toolbar buttons navigate back to the budget list or to the sibling detail pages, carrying
 * Id, NumeroLoja and Periodo in the route, and can export the grid to an xlsx file.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Grids;
using Navigations = Syncfusion.Blazor.Navigations;

namespace Pelrifen.UI.Web.Pages.Controladoria.Orcamento.Detalhar;

/// <summary>
/// Only users in one of the three listed roles reach the page. The route needs an integer Id and a
/// parsable date for Periodo, so URLs with malformed segments do not match this component.
/// </summary>
[Authorize(Roles = "Admin, Comercial, ComercialEditar")]
[Route("/Orcamento/Detalhar/DiaMercadologico/{Id:int}/{NumeroLoja}/{Periodo:datetime}")]
public class DiaMercadologico : ComponentBase
{
    [Inject]
    private IMonitoramentoComercialApiService _monitoramentoComercialApiService { get; set; }
    [Inject]
    private NotificationAppService _notificationAppService { get; set; }
    [Inject]
    private NavigationManager _navigation { get; set; }
    [Inject]
    private IJSRuntime _js { get; set; }

    /// <summary>
    /// Id, NumeroLoja and Periodo are filled from the route segments. Periodo is also reassigned by
    /// the toolbar date picker, so after a date change it no longer equals the URL value.
    /// </summary>
    [Parameter]
    public int Id { get; set; }
    [Parameter]
    public string NumeroLoja { get; set; }
    [Parameter]
    public DateTime Periodo { get; set; }

    /// <summary>
    /// Feeds the ProgressBar component's Exibir parameter. OnInitializedAsync raises it before the
    /// API call and clears it in its finally block.
    /// </summary>
    private bool progressBar;
    /// <summary>
    /// The picker bounds start as the widest DateTime span, so no date is blocked before
    /// OnInitializedAsync replaces them with the pair from Periodo.RangeDate().
    /// </summary>
    private DateTime MinDate { get; set; } = new DateTime(1, 1, 1);
    private DateTime MaxDate { get; set; } = new DateTime(9999, 1, 1);
    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it is null until the grid has rendered
    /// once. BtExportarXlsClick calls through it.
    /// </summary>
    private SfGrid<MonitoramentoMercadologicoDTO> grid;
    /// <summary>
    /// Rows currently shown. It is null until the first successful fetch. The grid, CustomizeCell
    /// and both custom summaries read it directly, so replacing it is how a refetch changes every
    /// view at once.
    /// </summary>
    private IEnumerable<MonitoramentoMercadologicoDTO> Data { get; set; }

    #region Layout
    /// <summary>
    /// Monta a estrutura visual do componente
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Static breadcrumb text goes through AddMarkupContent so its <b> tags render as markup,
        // while NumeroLoja goes through AddContent and is shown as plain text.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "breadcrumb-page");
        builder.OpenElement(2, "span");
        builder.AddMarkupContent(3, "Orçamentos | <b>Detalhar</b> | Loja: ");
        builder.OpenElement(4, "b");
        builder.AddContent(5, NumeroLoja);
        builder.CloseElement();
        builder.AddMarkupContent(6, " | Período: ");
        builder.OpenElement(7, "b");
        // Abbreviated month name and four-digit year, formatted in the current culture.
        builder.AddContent(8, Periodo.ToString("MMM yyyy"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<Pelrifen.UI.Web.Components.ProgressBar>(9);
        // Passed on every render, so the bar follows the progressBar flag that OnInitializedAsync
        // sets and clears.
        builder.AddComponentParameter(10, "Exibir", progressBar);
        builder.CloseComponent();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "toolbar-container");
        builder.OpenComponent<Navigations.SfToolbar>(13);
        builder.AddComponentParameter(14, "Width", "100%");
        builder.AddAttribute(15, "ChildContent", (RenderFragment)BuildToolbar);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "grid-container");
        builder.OpenComponent<SfGrid<MonitoramentoMercadologicoDTO>>(18);
        // Data is handed to the grid on each render. Assigning a new list in ValueChangeHandler
        // and re-rendering gives the grid the new rows.
        builder.AddComponentParameter(19, "DataSource", Data);
        builder.AddComponentParameter(20, "Height", "calc(100vh - 265px) !important");
        builder.AddComponentParameter(21, "Width", "100%");
        builder.AddComponentParameter(22, "AllowSelection", true);
        // Paging is off, so all rows sit in one scrolling view whose height is derived from the
        // viewport.
        builder.AddComponentParameter(23, "AllowPaging", false);
        builder.AddComponentParameter(24, "AllowSorting", true);
        builder.AddComponentParameter(25, "AllowFiltering", true);
        builder.AddComponentParameter(26, "AllowResizing", true);
        builder.AddComponentParameter(27, "AllowExcelExport", true);
        builder.AddComponentParameter(28, "EnableHover", true);
        builder.AddAttribute(29, "ChildContent", (RenderFragment)BuildGridContent);
        // Keeps a reference to the rendered grid so the export handler can call it later.
        builder.AddComponentReferenceCapture(30, component => grid = (SfGrid<MonitoramentoMercadologicoDTO>)component);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Monta os itens da barra de ferramentas
    /// </summary>
    private void BuildToolbar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Navigations.ToolbarItems>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
        {
            // Voltar passes no alignment, so AddToolbarButton leaves Align unset for it and it
            // stays at the toolbar's default position.
            AddToolbarButton(items, "Voltar", null, "bar bar-voltar",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Orcamento")));

            items.OpenComponent<Navigations.ToolbarItem>(2);
            items.AddComponentParameter(3, "TooltipText", "Selecione o dia desejado");
            items.AddAttribute(4, "Template", (RenderFragment)(template =>
            {
                template.OpenComponent<SfDatePicker<DateTime>>(5);
                template.AddComponentParameter(6, "Format", "dd/MM/yyyy");
                template.AddComponentParameter(7, "Min", MinDate);
                template.AddComponentParameter(8, "Max", MaxDate);
                // Value, ValueChanged and ValueExpression together form the two-way binding. Each
                // pick writes Periodo before ValueChangeHandler reads it.
                template.AddComponentParameter(9, "Value", Periodo);
                template.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => { Periodo = value; }));
                template.AddComponentParameter(11, "ValueExpression", (System.Linq.Expressions.Expression<Func<DateTime>>)(() => Periodo));
                template.AddAttribute(12, "ChildContent", (RenderFragment)(events =>
                {
                    events.OpenComponent<DatePickerEvents<DateTime>>(13);
                    // ValueChangeHandler refetches using Periodo rather than the event arguments.
                    // It relies on the binding above having already stored the new date.
                    events.AddComponentParameter(14, "ValueChange", EventCallback.Factory.Create<ChangedEventArgs<DateTime>>(this, ValueChangeHandler));
                    events.CloseComponent();
                }));
                template.CloseComponent();
            }));
            items.CloseComponent();

            // Both detail buttons go through BtDetalharClick, and the routine key passed in
            // selects the target route.
            AddToolbarButton(items, "Detalhar Meta de Venda por Dias/Mês", Navigations.ItemAlign.Right, "bar-editar-dias",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => BtDetalharClick("DiasMes")));

            AddToolbarButton(items, "Detalhar Meta de Venda por Mês/Mercadológicos", Navigations.ItemAlign.Right, "bar-editar-mes",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => BtDetalharClick("MesMercadologico")));

            AddToolbarButton(items, "Exporta xlsx", Navigations.ItemAlign.Right, "bar-exportar-xls",
                EventCallback.Factory.Create<MouseEventArgs>(this, BtExportarXlsClick));

            AddToolbarButton(items, "Ajuda", Navigations.ItemAlign.Right, "bar bar-ajuda",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => { _js.InvokeVoidAsync("window.open", "https://docs.example/?docs=orcamento"); }));
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Adiciona um botão na barra de ferramentas
    /// </summary>
    private static void AddToolbarButton(RenderTreeBuilder builder, string tooltipText, Navigations.ItemAlign? align, string iconCss, EventCallback<MouseEventArgs> onClick)
    {
        builder.OpenComponent<Navigations.ToolbarItem>(0);
        builder.AddComponentParameter(1, "TooltipText", tooltipText);
        // Align is passed only when a value is given, so null leaves the toolbar's default
        // alignment in place.
        if (align.HasValue)
            builder.AddComponentParameter(2, "Align", align.Value);
        builder.AddAttribute(3, "Template", (RenderFragment)(template =>
        {
            // Each toolbar item is rendered as an outlined button. Its icon class and click
            // callback come from the caller.
            template.OpenComponent<SfButton>(4);
            template.AddComponentParameter(5, "CssClass", "e-outline e-custom");
            template.AddComponentParameter(6, "IconCss", iconCss);
            template.AddComponentParameter(7, "OnClick", onClick);
            template.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Monta as configurações, colunas e totalizadores da grid
    /// </summary>
    private void BuildGridContent(RenderTreeBuilder builder)
    {
        // Cell mode with multiple, drag and flow selection lets users sweep a block of cells that
        // continues across row ends.
        builder.OpenComponent<GridSelectionSettings>(0);
        builder.AddComponentParameter(1, "Mode", SelectionMode.Cell);
        builder.AddComponentParameter(2, "Type", SelectionType.Multiple);
        builder.AddComponentParameter(3, "AllowDragSelection", true);
        builder.AddComponentParameter(4, "CellSelectionMode", CellSelectionMode.Flow);
        builder.CloseComponent();

        builder.OpenComponent<GridFilterSettings>(5);
        // Filter menus use the Excel style. AddValueColumn turns filtering off for every value
        // column, so only Descricao offers a filter.
        builder.AddComponentParameter(6, "Type", FilterType.Excel);
        builder.CloseComponent();

        builder.OpenComponent<GridEvents<MonitoramentoMercadologicoDTO>>(7);
        // QueryCellInfo fires for each cell as it renders and feeds CustomizeCell.
        // ExcelAggregateTemplateInfo fires for footer cells during export and feeds
        // ExcelAggregateTemplateInfoHandler.
        builder.AddComponentParameter(8, "QueryCellInfo", EventCallback.Factory.Create<QueryCellInfoEventArgs<MonitoramentoMercadologicoDTO>>(this, CustomizeCell));
        builder.AddComponentParameter(9, "ExcelAggregateTemplateInfo", (Action<ExcelAggregateEventArgs>)ExcelAggregateTemplateInfoHandler);
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(10);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)BuildColumns);
        builder.CloseComponent();

        // A single aggregate row, whose columns come from BuildAggregateColumns.
        builder.OpenComponent<GridAggregates>(12);
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(aggregates =>
        {
            aggregates.OpenComponent<GridAggregate>(14);
            aggregates.AddAttribute(15, "ChildContent", (RenderFragment)(aggregate =>
            {
                aggregate.OpenComponent<GridAggregateColumns>(16);
                aggregate.AddAttribute(17, "ChildContent", (RenderFragment)BuildAggregateColumns);
                aggregate.CloseComponent();
            }));
            aggregates.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Monta as colunas da grid
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        // Descricao is the only column outside a group and the only one left filterable.
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", "Descricao");
        builder.AddComponentParameter(2, "HeaderText", "MERCADOLÓGICO");
        builder.AddComponentParameter(3, "Width", "300");
        builder.CloseComponent();

        // Each group attaches its CSS class to its header through CustomAttributes and nests its
        // value columns beneath that header.
        AddColumnGroup(builder, "VENDA", "e-attr-v", columns =>
        {
            // Participation gets no width, so AddValueColumn switches on AutoFit for it instead.
            AddValueColumn(columns, "OrcadoParticipacao", "% Participação", null);
            AddValueColumn(columns, "OrcadoVendaLiquida", "Vlr. Meta", "120");
        });

        AddColumnGroup(builder, "CONTRIBUIÇÃO", "e-attr-m", columns =>
        {
            AddValueColumn(columns, "OrcadoMargemContribuicao", "% Margem Contrib.", "90");
            AddValueColumn(columns, "OrcadoValorContribuicao", "Vlr. Meta", "120");
        });

        AddColumnGroup(builder, "COMPRA", "e-attr-c", columns =>
        {
            AddValueColumn(columns, "OrcadoPercentualCMV", "% CMV", "90");
            AddValueColumn(columns, "OrcadoValorCMV", "Vlr. CMV", "120");
            AddValueColumn(columns, "OrcadoPercentualPerdas", "% Perdas", "90");
            AddValueColumn(columns, "OrcadoPercentualQuebras", "% Quebras", "90");
            AddValueColumn(columns, "OrcadoPercentualConsumo", "% Consumo", "90");
            AddValueColumn(columns, "OrcadoValorCompra", "Vlr. Limite", "120");
        });
    }

    /// <summary>
    /// Adiciona um agrupamento de colunas com cabeçalho
    /// </summary>
    private static void AddColumnGroup(RenderTreeBuilder builder, string headerText, string cssClass, RenderFragment columns)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "HeaderText", headerText);
        builder.AddComponentParameter(2, "TextAlign", TextAlign.Center);
        builder.AddComponentParameter(3, "CustomAttributes", new Dictionary<string, object> { { "class", cssClass } });
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(child =>
        {
            // A GridColumns nested inside a GridColumn turns the outer column into a stacked
            // header over the inner ones.
            child.OpenComponent<GridColumns>(5);
            child.AddAttribute(6, "ChildContent", columns);
            child.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Adiciona uma coluna numérica alinhada à direita
    /// </summary>
    private static void AddValueColumn(RenderTreeBuilder builder, string field, string headerText, string? width)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", field);
        builder.AddComponentParameter(2, "HeaderText", headerText);
        // The two branches use distinct sequence numbers, 3 and 4. The render diff therefore
        // treats AutoFit and Width as different frames rather than as one attribute changing
        // value.
        if (width == null)
            builder.AddComponentParameter(3, "AutoFit", true);
        else
            builder.AddComponentParameter(4, "Width", width);
        builder.AddComponentParameter(5, "HeaderTextAlign", TextAlign.Right);
        builder.AddComponentParameter(6, "TextAlign", TextAlign.Right);
        builder.AddComponentParameter(7, "AllowFiltering", false);
        builder.AddComponentParameter(8, "Type", ColumnType.Decimal);
        // Two decimals with culture separators. For example, 12.3456 is shown as 12.35.
        builder.AddComponentParameter(9, "Format", "n2");
        builder.CloseComponent();
    }

    /// <summary>
    /// Monta os totalizadores do rodapé da grid
    /// </summary>
    private void BuildAggregateColumns(RenderTreeBuilder builder)
    {
        // The Descricao footer counts rows. For example, 12 rows are shown as Q:12.
        AddAggregateColumn(builder, "Descricao", AggregateType.Count, null, context => footer =>
        {
            var aggregate = context as AggregateTemplateContext;
            footer.OpenElement(0, "span");
            footer.AddContent(1, "Q:");
            footer.AddContent(2, aggregate.Count);
            footer.CloseElement();
        });
        // Participation shares are summed and get a % suffix. A sum of 100 renders followed by %.
        AddAggregateColumn(builder, "OrcadoParticipacao", AggregateType.Sum, "n2", SumFooter("%"));
        AddAggregateColumn(builder, "OrcadoVendaLiquida", AggregateType.Sum, "c2", SumFooter(""));
        // Percentages cannot be added across rows, so margin and CMV use Custom aggregates. Their
        // footer text comes from the ratio methods rather than from a value the grid computes.
        AddAggregateColumn(builder, "OrcadoMargemContribuicao", AggregateType.Custom, null, CustomFooter(Grid_OrcadoMargemContribuicaoCustomSummary));
        AddAggregateColumn(builder, "OrcadoValorContribuicao", AggregateType.Sum, "c2", SumFooter(""));
        AddAggregateColumn(builder, "OrcadoPercentualCMV", AggregateType.Custom, null, CustomFooter(Grid_OrcadoPercentualCMVCustomSummary));
        AddAggregateColumn(builder, "OrcadoValorCMV", AggregateType.Sum, "c2", SumFooter(""));
        // Perdas, Quebras and Consumo get no aggregate column, so their footer cells stay empty.
        AddAggregateColumn(builder, "OrcadoValorCompra", AggregateType.Sum, "c2", SumFooter(""));
    }

    /// <summary>
    /// Adiciona uma coluna de totalização
    /// </summary>
    private static void AddAggregateColumn(RenderTreeBuilder builder, string field, AggregateType type, string? format, RenderFragment<object> footerTemplate)
    {
        builder.OpenComponent<GridAggregateColumn>(0);
        builder.AddComponentParameter(1, "Field", field);
        builder.AddComponentParameter(2, "Type", type);
        // A format is passed only for the Sum columns. The Custom columns build their text in
        // their template.
        if (format != null)
            builder.AddComponentParameter(3, "Format", format);
        builder.AddComponentParameter(4, "FooterTemplate", footerTemplate);
        builder.CloseComponent();
    }

    /// <summary>
    /// Rodapé que exibe a soma da coluna
    /// </summary>
    private static RenderFragment<object> SumFooter(string suffix) => context => footer =>
    {
        // context is the grid's aggregate result for the column. Its Sum goes into a span.
        var aggregate = context as AggregateTemplateContext;
        footer.OpenElement(0, "span");
        footer.AddContent(1, aggregate.Sum);
        // An empty suffix, as the currency columns use, adds no second content frame.
        if (suffix.Length > 0)
            footer.AddContent(2, suffix);
        footer.CloseElement();
    };

    /// <summary>
    /// Rodapé que exibe um percentual calculado
    /// </summary>
    private static RenderFragment<object> CustomFooter(Func<string> summary) => context => footer =>
    {
        // summary is called at render time, so the footer reflects whatever Data holds when the
        // footer is drawn. The % sign is appended afterwards as markup.
        footer.AddContent(0, summary());
        footer.AddMarkupContent(1, "%");
    };
    #endregion

    #region Eventos
    /// <summary>
    /// Ocorre na inicialização do componente
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Raised before the await so the render that happens while the fetch is pending shows
            // the bar.
            progressBar = true;

            // Monitoramento detalhado por dia mercadológico
            var response = await _monitoramentoComercialApiService.GetEditarAsync(Id, Periodo);

            // On failure Data stays null. The toast takes its title and level from the status code
            // through CodeInTitle and CodeInToastLevel, and an empty title is used when
            // CodeInTitle gives null.
            if (response.IsSuccess)
                Data = response.Value;
            else
                _notificationAppService.ShowToast(response.StatusCode.CodeInTitle() ?? "", response.Message, response.StatusCode.CodeInToastLevel());

            // Faz o calculo das datas minimas e maximas que poderá ser selecionado no rangepiker
            (MinDate, MaxDate) = Periodo.RangeDate();
        }
        catch (Exception ex)
        {
            // Exceptions, including any from RangeDate, become an error toast that names the
            // event. MinDate and MaxDate keep their wide defaults if the exception happens before
            // they are assigned.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
        finally
        {
            // Cleared in finally, so the bar goes away after success, failure or exception alike.
            progressBar = false;
        }
    }

    /// <summary>
    /// Redireciona para a tela de Detalhamento das metas de venda do mês para dias
    /// </summary>
    private void BtDetalharClick(string rotina)
    {
        // Unknown keys fall to default and do nothing. Periodo is written as yyyy-MM-dd, a form
        // the target routes can parse as a date.
        switch (rotina)
        {
            case "DiasMes":
                _navigation.NavigateTo($"/Orcamento/Detalhar/DiasMes/{Id}/{NumeroLoja}/{Periodo:yyyy-MM-dd}");
                break;
            case "MesMercadologico":
                _navigation.NavigateTo($"/Orcamento/Detalhar/MesMercadologico/{Id}/{NumeroLoja}/{Periodo:yyyy-MM-dd}");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Personalização da célula
    /// </summary>
    private void CustomizeCell(QueryCellInfoEventArgs<MonitoramentoMercadologicoDTO> args)
    {
        #region Coluna: Orçado/Participação
        // QueryCellInfo fires for every cell of every column, and each block below acts only on
        // its own field, so Descricao and the value columns cells get no class. Participation at
        // or below zero gets light-red-fill. Otherwise ConditionalFormatting.Color picks a class
        // from this value and the whole column's values, with EConditionalColor.Green.
        if (args.Column.Field == "OrcadoParticipacao")
        {
            // Valida se for zero deixa com background vermelho
            if (args.Data.OrcadoParticipacao <= 0)
                args.Cell.AddClass(["light-red-fill"]);
            else
                args.Cell.AddClass([ConditionalFormatting.Color(Data.Select(x => x.OrcadoParticipacao).ToList(),  args.Data.OrcadoParticipacao, 5, EConditionalColor.Green)]);
        }
        #endregion

        #region Coluna: Orçado/Margem contribuição (%)
        // Margin is red when it is not strictly between 0 and 100. For example, 0 and 100 are red,
        // while 35 is classed through ConditionalFormatting with EConditionalColor.Red.
        if (args.Column.Field == "OrcadoMargemContribuicao")
        {
            // Valida se for zero deixa com background vermelho
            if (args.Data.OrcadoMargemContribuicao <= 0 || args.Data.OrcadoMargemContribuicao >= 100)
                args.Cell.AddClass(["light-red-fill"]);
            else
                args.Cell.AddClass([ConditionalFormatting.Color(Data.Select(x => x.OrcadoMargemContribuicao).ToList(), args.Data.OrcadoMargemContribuicao, 5, EConditionalColor.Red)]);
        }
        #endregion

        #region Coluna: Orçado/% CMV
        // CMV uses the same open range from 0 to 100 as margin, but non-red values are classed
        // with EConditionalColor.Amber.
        if (args.Column.Field == "OrcadoPercentualCMV")
        {
            // Valida se for zero deixa com background vermelho
            if (args.Data.OrcadoPercentualCMV <= 0 || args.Data.OrcadoPercentualCMV >= 100)
                args.Cell.AddClass(["light-red-fill"]);
            else
                args.Cell.AddClass([ConditionalFormatting.Color(Data.Select(x => x.OrcadoPercentualCMV).ToList(), args.Data.OrcadoPercentualCMV, 5, EConditionalColor.Amber)]);
        }
        #endregion

        #region Coluna: Orçado/% Perdas
        // Losses use a wider, inclusive rule: only negative values or values above 10 are red. So
        // exactly 0 and exactly 10 go to the Amber conditional class, while 10.5 is red.
        if (args.Column.Field == "OrcadoPercentualPerdas")
        {
            // Valida se for zero deixa com background vermelho
            if (args.Data.OrcadoPercentualPerdas < 0 || args.Data.OrcadoPercentualPerdas > 10)
                args.Cell.AddClass(["light-red-fill"]);
            else
                args.Cell.AddClass([ConditionalFormatting.Color(Data.Select(x => x.OrcadoPercentualPerdas).ToList(), args.Data.OrcadoPercentualPerdas, 5, EConditionalColor.Amber)]);
        }
        #endregion

        #region Coluna: Orçado/% Quebras
        // Breakage follows the same rule as losses: below 0 or above 10 is red, and anything else
        // is classed with Amber.
        if (args.Column.Field == "OrcadoPercentualQuebras")
        {
            // Valida se for zero deixa com background vermelho
            if (args.Data.OrcadoPercentualQuebras < 0 || args.Data.OrcadoPercentualQuebras > 10)
                args.Cell.AddClass(["light-red-fill"]);
            else
                args.Cell.AddClass([ConditionalFormatting.Color(Data.Select(x => x.OrcadoPercentualQuebras).ToList(), args.Data.OrcadoPercentualQuebras, 5, EConditionalColor.Amber)]);
        }
        #endregion

        #region Coluna: Orçado/% Consumo
        // Consumption follows the same rule as losses and breakage: below 0 or above 10 is red,
        // and anything else is classed with Amber.
        if (args.Column.Field == "OrcadoPercentualConsumo")
        {
            // Valida se for zero deixa com background vermelho
            if (args.Data.OrcadoPercentualConsumo < 0 || args.Data.OrcadoPercentualConsumo > 10)
                args.Cell.AddClass(["light-red-fill"]);
            else
                args.Cell.AddClass([ConditionalFormatting.Color(Data.Select(x => x.OrcadoPercentualConsumo).ToList(), args.Data.OrcadoPercentualConsumo, 5, EConditionalColor.Amber)]);
        }
        #endregion
    }

    /// <summary>
    /// Calcula a coluna "Orçamento/Margem Contribuição"
    /// </summary>
    private string Grid_OrcadoMargemContribuicaoCustomSummary()
    {
        // The weighted margin is total contribution over total net sales, not the average of the
        // row percentages. For example, 250 over 1000 gives 25.00.
        var totalVendaLiquida = Data.Sum(x => x.OrcadoVendaLiquida);
        var totalValorContribuicao = Data.Sum(x => x.OrcadoValorContribuicao);

        // With no positive sales total the division is skipped and the fixed text 0.00 is
        // returned.
        return totalVendaLiquida > 0
            ? ((totalValorContribuicao / totalVendaLiquida) * 100).ToString("n2")
            : "0.00";
    }

    /// <summary>
    /// Calcula a coluna "Orçamento/% CMV"
    /// </summary>
    private string Grid_OrcadoPercentualCMVCustomSummary()
    {
        // The CMV percentage is total CMV over total net sales. For example, 600 over 1000 gives
        // 60.00, and a non-positive total is guarded the same way.
        var totalVendaLiquida = Data.Sum(x => x.OrcadoVendaLiquida);
        var totalValorCMV = Data.Sum(x => x.OrcadoValorCMV);

        return totalVendaLiquida > 0
            ? ((totalValorCMV / totalVendaLiquida) * 100).ToString("n2")
            : "0.00";
    }

    /// <summary>
    /// Ocorre sempre que há alteração na data
    /// </summary>
    private async Task ValueChangeHandler(ChangedEventArgs<DateTime> args)
    {
        // No progress bar is shown here. An unsuccessful response leaves the previous Data in
        // place.
        try
        {
            // Monitoramento detalhado por dia mercadológico
            var response = await _monitoramentoComercialApiService.GetEditarAsync(Id, Periodo);

            if (response.IsSuccess)
                Data = response.Value;
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValueChangeHandler", EToastLevel.Error);
        }
    }

    /// <summary>
    /// Calcula a coluna "Orçamento/Margem Contribuição" e Orçamento/% CMV"
    /// </summary>
    private void ExcelAggregateTemplateInfoHandler(ExcelAggregateEventArgs args)
    {
        // During export the two Custom columns get the same ratio strings as the on-screen footer,
        // because their footer is a render template. Every other footer cell keeps the value the
        // grid supplies.
        if (args.Column.Field.Equals("OrcadoMargemContribuicao"))
            args.Cell.Value = Grid_OrcadoMargemContribuicaoCustomSummary();
        else if (args.Column.Field.Equals("OrcadoPercentualCMV"))
            args.Cell.Value = Grid_OrcadoPercentualCMVCustomSummary();
        else
            args.Cell.Value = args.Value;
    }

    /// <summary>
    /// Ocorre sempre que ao clicar no botão exportar XLS
    /// </summary>
    private async Task BtExportarXlsClick()
    {
        // AllPages, together with paging being off, exports every row. The file name carries
        // Periodo formatted as ddMMyyyy.
        var excelExportProperties = new ExcelExportProperties
        {
            ExportType = ExportType.AllPages,
            FileName = $"MetaDiaMercadologicos{Periodo:ddMMyyyy}.xlsx"
        };

        // Goes through the captured grid reference, which exists once the grid has rendered. The
        // export raises ExcelAggregateTemplateInfoHandler for the footer cells.
        await grid.ExportToExcelAsync(excelExportProperties);
    }
    #endregion
}

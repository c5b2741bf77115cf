/*
 * A Blazor page for editing one budget's daily sales targets (MetaVenda) for a store and month,
 * with each day's share of the budget total (PercentualParticipacao). On start it loads the day
 * rows and the budget total from the API service, then shows them in a batch-edit grid where only
 * the MetaVenda column can be changed. Each saved cell goes through EditCellSaved. In auto mode it
 * spreads the change over the other untouched days; in manual mode it changes only that day.
 * Either way it tracks any gap between the column sum and the budget total. Saving runs
 * ValidarCustom and then sends every row in one PUT request, while Cancel reloads the rows. The
 * shared flag DisabledEditar marks whether unsaved edits exist, and it gates the save, cancel,
 * clear and mode-switch actions.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.XlsIO;
using System.Diagnostics.CodeAnalysis;

namespace Pelrifen.UI.Web.Pages.Controladoria.Orcamento.Editar;

/// <summary>
/// The route needs an int Id, a store number and a datetime period; BtEditarClick builds its
/// sibling routes from the same three values.
/// </summary>
[Authorize(Roles = "Admin, ComercialEditar")]
[Route("/Orcamento/Editar/DiasMes/{Id:int}/{NumeroLoja}/{Periodo:datetime}")]
public class DiasMes : ComponentBase
{
    #region Parameters

    /// <summary>
    /// Budget key, passed to GetItensAsync, GetAsync and PutEditarDiaMesAsync, and written as
    /// OrcamentoId on every saved item.
    /// </summary>
    [Parameter] public int Id { get; set; }
    /// <summary>
    /// Only shown in the header and forwarded in navigation URLs.
    /// </summary>
    [Parameter] public string NumeroLoja { get; set; }
    /// <summary>
    /// Shown as "MMM yyyy" in the header, used as "MMyyyy" in the export file name and as
    /// "yyyy-MM-dd" in navigation.
    /// </summary>
    [Parameter] public DateTime Periodo { get; set; }

    #endregion

    #region Properties

    /// <summary>
    /// Rows bound to the grid, edited in place by EditCellSaved, ValidarCustom and the clear
    /// action; stays null when the items request in OnInitializedAsync fails.
    /// </summary>
    private IEnumerable<OrcamentoItemOutputDTO> Data { get; set; }

    /// <summary>
    /// Drives the difference dialog and is set whenever the MetaVenda sum and TotalMetaVenda differ
    /// at two decimals; while true, auto mode stops redistributing and a change only moves the gap.
    /// </summary>
    private bool DiferencaVisible { get; set; } = false;

    /// <summary>
    /// Budget total from GetAsync, the denominator of every participation percentage; it stays 0 if
    /// that request fails.
    /// </summary>
    private decimal TotalMetaVenda { get; set; }
    /// <summary>
    /// TotalMetaVenda minus the current MetaVenda sum, e.g. 30000 - 29950 = 50; reset to 0 when the
    /// two match at two decimals, after a save and on cancel.
    /// </summary>
    private decimal TotalDiferencaMetaVendaDia { get; set; }
    /// <summary>
    /// Value the cell now being edited would need to close the gap, computed when editing starts
    /// and reset to 0 after every CellSaved event.
    /// </summary>
    private decimal DiferencaMetaVendaDia { get; set; }

    #endregion

    /// <summary>
    /// Filled by the component reference capture during rendering, so it is null before the first
    /// render.
    /// </summary>
    private DialogBox DgLimparValores;
    /// <summary>
    /// Grid reference used for editing, row updates, refresh and export; assigned by reference
    /// capture during rendering.
    /// </summary>
    private SfGrid<OrcamentoItemOutputDTO> Grid;
    /// <summary>
    /// True while the initial load or the save request runs; bound to the ProgressBar component.
    /// </summary>
    private bool progressBar;

    [Inject] private IOrcamentoApiService? _orcamentoApiService { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] private NavigationManager? _navigation { get; set; }
    [Inject] private IJSRuntime _js { get; set; }

    /// <summary>
    /// True means no unsaved edits. EditCellSaved sets it false after a real value change, and it
    /// goes back to true when validation passes on save and on cancel. While true, Save and Cancel
    /// are disabled; while false, the mode switch is locked and the clear button hidden.
    /// </summary>
    private bool DisabledEditar { get; set; } = true;
    /// <summary>
    /// Bound to the Auto/Manual switch. It picks the branch in EditCellSaved and whether
    /// ValidarCustom pushes the percentage remainder onto a row.
    /// </summary>
    private bool RecalculoAuto { get; set; } = true;

    /// <summary>
    /// Editor for the MetaVenda column: numeric box with a clear button, no spinner, and a minimum
    /// of 0.
    /// </summary>
    IEditorSettings NumberEditParams = new NumericEditCellParams { Params = new NumericTextBoxModel<object> { ShowClearButton = true, ShowSpinButton = false, Min = 0 } };

    /// <summary>
    /// The render tree is built by hand; each sequence number marks a fixed frame position for
    /// Blazor's diffing, so new frames should get constant literal numbers that do not clash with
    /// their neighbours.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        #region Cabeçalho

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "breadcrumb-page");
        builder.OpenElement(2, "span");
        // The header re-renders after loading, so TotalMetaVenda appears as currency ("c2",
        // current culture) once GetAsync has returned.
        builder.AddMarkupContent(3, "Orçamentos | <b>Editar</b> | Loja: ");
        builder.OpenElement(4, "b");
        builder.AddContent(5, NumeroLoja);
        builder.CloseElement();
        builder.AddMarkupContent(6, " | Período: ");
        builder.OpenElement(7, "b");
        builder.AddContent(8, Periodo.ToString("MMM yyyy"));
        builder.CloseElement();
        builder.AddContent(9, " | Meta de Venda: ");
        builder.OpenElement(10, "b");
        builder.AddContent(11, TotalMetaVenda.ToString("c2"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        #endregion

        builder.OpenComponent<ProgressBar>(12);
        builder.AddAttribute(13, "Exibir", progressBar);
        builder.CloseComponent();

        #region Dialogs

        // Confirmation for zeroing all values; confirm runs BtLimparValoresConfirmarClick, which
        // only clears when no edit is pending.
        builder.OpenComponent<DialogBox>(14);
        builder.AddAttribute(15, "Tipo", EDialogBoxType.Warning);
        builder.AddAttribute(16, "Titulo", "Atenção!");
        builder.AddAttribute(17, "OnCancelarClick", EventCallback.Factory.Create(this, BtLimparValoresCancelarClick));
        builder.AddAttribute(18, "OnConfirmarClick", EventCallback.Factory.Create(this, BtLimparValoresConfirmarClick));
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.AddMarkupContent(20, "<div>Deseja zerar todos os valores de meta e participação?</div>");
        }));
        builder.AddComponentReferenceCapture(21, reference => DgLimparValores = (DialogBox)reference);
        builder.CloseComponent();

        // Difference dialog; Visible is two-way bound through VisibleChanged so a close from
        // inside the component updates DiferencaVisible, and there is no close icon, so the code
        // hides it by clearing that flag.
        builder.OpenComponent<SfDialog>(22);
        builder.AddAttribute(23, "ShowCloseIcon", false);
        builder.AddAttribute(24, "Width", "400px");
        builder.AddAttribute(25, "Visible", DiferencaVisible);
        builder.AddAttribute(26, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => DiferencaVisible = value));
        builder.AddAttribute(27, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<DialogTemplates>(28);
            dialog.AddAttribute(29, "Content", (RenderFragment)(content =>
            {
                content.AddMarkupContent(30, "<span>Dif.:</span>");
                content.OpenComponent<SfNumericTextBox<decimal>>(31);
                // Read-only, three decimals; e.g. a total of 30000 against a sum of 29950 shows
                // 50.000.
                content.AddAttribute(32, "Value", TotalDiferencaMetaVendaDia);
                content.AddAttribute(33, "Format", "n3");
                content.AddAttribute(34, "Readonly", true);
                content.AddAttribute(35, "CssClass", "e-warning");
                content.AddAttribute(36, "ShowSpinButton", false);
                content.AddAttribute(37, "Width", "120px");
                content.CloseComponent();

                content.AddMarkupContent(38, "<span>Vlr. Meta + Dif.:</span>");
                content.OpenComponent<SfNumericTextBox<decimal>>(39);
                // Read-only preview of edited cell plus gap, e.g. 1000 + 50 shows 1050.000.
                content.AddAttribute(40, "Value", DiferencaMetaVendaDia);
                content.AddAttribute(41, "Format", "n3");
                content.AddAttribute(42, "Readonly", true);
                content.AddAttribute(43, "CssClass", "e-warning");
                content.AddAttribute(44, "ShowSpinButton", false);
                content.AddAttribute(45, "Width", "120px");
                content.CloseComponent();
            }));
            dialog.CloseComponent();

            dialog.OpenComponent<DialogAnimationSettings>(46);
            dialog.AddAttribute(47, "Effect", DialogEffect.Zoom);
            dialog.CloseComponent();

            dialog.OpenComponent<DialogPositionData>(48);
            dialog.AddAttribute(49, "X", "center");
            dialog.AddAttribute(50, "Y", "70");
            dialog.CloseComponent();
        }));
        builder.CloseComponent();

        #endregion

        #region Toolbar

        builder.OpenElement(51, "div");
        builder.AddAttribute(52, "class", "toolbar-container");
        builder.OpenComponent<SfToolbar>(53);
        builder.AddAttribute(54, "Width", "100%");
        builder.AddAttribute(55, "ChildContent", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<ToolbarItems>(56);
            toolbar.AddAttribute(57, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<ToolbarItem>(58);
                items.AddAttribute(59, "TooltipText", "Voltar");
                items.AddAttribute(60, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfButton>(61);
                    item.AddAttribute(62, "CssClass", "e-outline e-custom");
                    item.AddAttribute(63, "IconCss", "bar bar-voltar");
                    // Leaves for the budget list without calling the save API, so pending grid
                    // edits are not sent.
                    item.AddAttribute(64, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Orcamento")));
                    item.CloseComponent();
                }));
                items.CloseComponent();

                items.OpenComponent<ToolbarItem>(65);
                items.AddAttribute(66, "TooltipText", "Ajustar % Participação");
                items.AddAttribute(67, "Align", Syncfusion.Blazor.Navigations.ItemAlign.Right);
                items.AddAttribute(68, "Template", (RenderFragment)(item =>
                {
                    // ValueChange runs RecalculoAutoChange, which flips RecalculoAuto back when
                    // edits are pending; Checked is two-way bound to RecalculoAuto.
                    item.OpenComponent<SfSwitch<bool>>(69);
                    item.AddAttribute(70, "CssClass", "custom-switch");
                    item.AddAttribute(71, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<bool>>(this, RecalculoAutoChange));
                    item.AddAttribute(72, "OnLabel", "Auto");
                    item.AddAttribute(73, "OffLabel", "Manual");
                    item.AddAttribute(74, "Checked", RecalculoAuto);
                    item.AddAttribute(75, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => RecalculoAuto = value));
                    item.AddAttribute(76, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => RecalculoAuto));
                    item.CloseComponent();
                }));
                items.CloseComponent();

                items.OpenComponent<ToolbarItem>(77);
                items.AddAttribute(78, "TooltipText", "Limpar Valores");
                // Shown only in manual mode with no pending edits; e.g. auto mode, or manual mode
                // after a cell change, hides it.
                items.AddAttribute(79, "Visible", !RecalculoAuto && DisabledEditar);
                items.AddAttribute(80, "Align", Syncfusion.Blazor.Navigations.ItemAlign.Right);
                items.AddAttribute(81, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfButton>(82);
                    item.AddAttribute(83, "CssClass", "e-outline e-custom");
                    item.AddAttribute(84, "IconCss", "bar bar-zera-valor");
                    // Only calls Exibir on the captured dialog; the zeroing itself waits for the
                    // confirm callback.
                    item.AddAttribute(85, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DgLimparValores.Exibir()));
                    item.CloseComponent();
                }));
                items.CloseComponent();

                items.OpenComponent<ToolbarItem>(86);
                items.AddAttribute(87, "TooltipText", "Exporta xlsx");
                items.AddAttribute(88, "Align", Syncfusion.Blazor.Navigations.ItemAlign.Right);
                items.AddAttribute(89, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfButton>(90);
                    item.AddAttribute(91, "CssClass", "e-outline e-custom");
                    item.AddAttribute(92, "IconCss", "bar bar-exportar-xls");
                    item.AddAttribute(93, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtExportarXlsClick));
                    item.CloseComponent();
                }));
                items.CloseComponent();

                items.OpenComponent<ToolbarItem>(94);
                items.AddAttribute(95, "TooltipText", "Editar Meta de Venda por Dia/Mercadológicos");
                items.AddAttribute(96, "Align", Syncfusion.Blazor.Navigations.ItemAlign.Right);
                items.AddAttribute(97, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfButton>(98);
                    // Both edit buttons pass the same Id, store and period to sibling pages;
                    // pending edits here are not saved first.
                    item.AddAttribute(99, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => BtEditarClick("DiaMercadologico")));
                    item.AddAttribute(100, "CssClass", "e-outline e-custom");
                    item.AddAttribute(101, "IconCss", "bar-editar-dia");
                    item.CloseComponent();
                }));
                items.CloseComponent();

                items.OpenComponent<ToolbarItem>(102);
                items.AddAttribute(103, "TooltipText", "Editar Meta de Venda por Mês/Mercadológicos");
                items.AddAttribute(104, "Align", Syncfusion.Blazor.Navigations.ItemAlign.Right);
                items.AddAttribute(105, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfButton>(106);
                    item.AddAttribute(107, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => BtEditarClick("MesMercadologico")));
                    item.AddAttribute(108, "CssClass", "e-outline e-custom");
                    item.AddAttribute(109, "IconCss", "bar-editar-mes");
                    item.CloseComponent();
                }));
                items.CloseComponent();

                items.OpenComponent<ToolbarItem>(110);
                items.AddAttribute(111, "TooltipText", "Ajuda");
                items.AddAttribute(112, "Align", Syncfusion.Blazor.Navigations.ItemAlign.Right);
                items.AddAttribute(113, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfButton>(114);
                    item.AddAttribute(115, "CssClass", "e-outline e-custom");
                    item.AddAttribute(116, "IconCss", "bar bar-ajuda");
                    item.AddAttribute(117, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    {
                        // Opens the help page through JS window.open without awaiting the call.
                        _ = _js.InvokeVoidAsync("window.open", "https://docs.example/?docs=orcamento");
                    }));
                    item.CloseComponent();
                }));
                items.CloseComponent();
            }));
            toolbar.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        #endregion

        #region Grid

        builder.OpenElement(118, "div");
        builder.AddAttribute(119, "class", "container-fluid");
        builder.OpenComponent<SfGrid<OrcamentoItemOutputDTO>>(120);
        // The empty-record template's loading text also shows when the list is null or empty, e.g.
        // after a failed load.
        builder.AddAttribute(121, "DataSource", Data);
        builder.AddAttribute(122, "Height", "calc(100vh - 300px) !important");
        builder.AddAttribute(123, "Width", "100%");
        builder.AddAttribute(124, "AllowResizing", true);
        builder.AddAttribute(125, "AllowSorting", false);
        builder.AddAttribute(126, "AllowExcelExport", true);
        builder.AddAttribute(127, "EnableAltRow", true);
        builder.AddAttribute(128, "EnableHover", false);
        builder.AddAttribute(129, "AllowSelection", true);
        builder.AddAttribute(130, "AllowTextWrap", true);
        builder.AddAttribute(131, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<GridSelectionSettings>(132);
            // Cell selection lets CellSelected read the selected row index and open that row's
            // MetaVenda editor.
            grid.AddAttribute(133, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Cell);
            grid.CloseComponent();

            grid.OpenComponent<GridEditSettings>(134);
            grid.AddAttribute(135, "AllowAdding", false);
            grid.AddAttribute(136, "AllowDeleting", false);
            grid.AddAttribute(137, "AllowEditing", true);
            grid.AddAttribute(138, "AllowNextRowEdit", true);
            // Batch mode keeps edits inside the grid until EndEditAsync; AllowNextRowEdit lets
            // editing move on to the next row, and no confirm dialog is shown.
            grid.AddAttribute(139, "Mode", Syncfusion.Blazor.Grids.EditMode.Batch);
            grid.AddAttribute(140, "ShowConfirmDialog", false);
            grid.CloseComponent();

            grid.OpenComponent<GridEvents<OrcamentoItemOutputDTO>>(141);
            // CustomizeCell styles each cell as it renders, CellSelected opens the editor,
            // OnCellEdit computes the gap preview, and CellSaved runs the redistribution.
            grid.AddAttribute(142, "QueryCellInfo", EventCallback.Factory.Create<QueryCellInfoEventArgs<OrcamentoItemOutputDTO>>(this, CustomizeCell));
            grid.AddAttribute(143, "CellSelected", EventCallback.Factory.Create<CellSelectEventArgs<OrcamentoItemOutputDTO>>(this, CellSelected));
            grid.AddAttribute(144, "OnCellEdit", EventCallback.Factory.Create<CellEditArgs<OrcamentoItemOutputDTO>>(this, EditCellClick));
            grid.AddAttribute(145, "CellSaved", EventCallback.Factory.Create<CellSaveArgs<OrcamentoItemOutputDTO>>(this, EditCellSaved));
            // Footer templates are not exported as such, so this handler writes the raw aggregate
            // value into each Excel footer cell.
            grid.AddAttribute(146, "ExcelAggregateTemplateInfo", new Action<ExcelAggregateEventArgs>(ExcelAggregateTemplateInfoHandler));
            grid.CloseComponent();

            grid.OpenComponent<GridTemplates>(147);
            grid.AddAttribute(148, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
            {
                empty.AddMarkupContent(149, "<div class=\"grid-no-data\">Carregando dados, aguarde...</div>");
            }));
            grid.CloseComponent();

            grid.OpenComponent<GridColumns>(150);
            grid.AddAttribute(151, "ChildContent", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(152);
                columns.AddAttribute(153, "Field", "Dezena");
                columns.AddAttribute(154, "HeaderText", "Dezena");
                columns.AddAttribute(155, "Width", "100");
                columns.AddAttribute(156, "AutoFit", true);
                columns.AddAttribute(157, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                columns.AddAttribute(158, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                columns.AddAttribute(159, "Type", Syncfusion.Blazor.Grids.ColumnType.Decimal);
                columns.AddAttribute(160, "AllowEditing", false);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(161);
                columns.AddAttribute(162, "Field", "Data");
                columns.AddAttribute(163, "HeaderText", "Data");
                columns.AddAttribute(164, "Width", "150");
                columns.AddAttribute(165, "AllowEditing", false);
                // The date is the row key: EditCellSaved matches rows and calls SetRowDataAsync by
                // date, so each day must appear only once.
                columns.AddAttribute(166, "IsPrimaryKey", true);
                columns.AddAttribute(167, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                columns.AddAttribute(168, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                // Shows day/month plus the abbreviated weekday name of the current culture.
                columns.AddAttribute(169, "Format", "dd/MM ddd");
                columns.AddAttribute(170, "Type", Syncfusion.Blazor.Grids.ColumnType.Date);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(171);
                columns.AddAttribute(172, "Field", "MetaVenda");
                columns.AddAttribute(173, "HeaderText", "Vlr. Meta");
                columns.AddAttribute(174, "Width", "160");
                columns.AddAttribute(175, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                columns.AddAttribute(176, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                columns.AddAttribute(177, "Format", "n2");
                // MetaVenda is the only editable column; Dezena, Data and PercentualParticipacao
                // have editing turned off, and the percentage is always derived in code.
                columns.AddAttribute(178, "EditorSettings", NumberEditParams);
                columns.AddAttribute(179, "EditType", Syncfusion.Blazor.Grids.EditType.NumericEdit);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(180);
                columns.AddAttribute(181, "Field", "PercentualParticipacao");
                columns.AddAttribute(182, "HeaderText", "% Participação");
                columns.AddAttribute(183, "Width", "150");
                columns.AddAttribute(184, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                columns.AddAttribute(185, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                columns.AddAttribute(186, "Format", "n2");
                columns.AddAttribute(187, "Type", Syncfusion.Blazor.Grids.ColumnType.Decimal);
                columns.AddAttribute(188, "AllowEditing", false);
                columns.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<GridAggregates>(189);
            grid.AddAttribute(190, "ChildContent", (RenderFragment)(aggregates =>
            {
                aggregates.OpenComponent<GridAggregate>(191);
                aggregates.AddAttribute(192, "ChildContent", (RenderFragment)(aggregate =>
                {
                    aggregate.OpenComponent<GridAggregateColumns>(193);
                    aggregate.AddAttribute(194, "ChildContent", (RenderFragment)(aggregateColumns =>
                    {
                        aggregateColumns.OpenComponent<GridAggregateColumn>(195);
                        aggregateColumns.AddAttribute(196, "Field", "Data");
                        // Footer counts rows by the Data column and shows "N Dias".
                        aggregateColumns.AddAttribute(197, "Type", Syncfusion.Blazor.Grids.AggregateType.Count);
                        aggregateColumns.AddAttribute(198, "FooterTemplate", (RenderFragment<object>)(context => footer =>
                        {
                            var dias = context as AggregateTemplateContext;
                            footer.OpenElement(199, "span");
                            footer.AddContent(200, dias.Count);
                            footer.AddContent(201, " Dias");
                            footer.CloseElement();
                        }));
                        aggregateColumns.CloseComponent();

                        aggregateColumns.OpenComponent<GridAggregateColumn>(202);
                        aggregateColumns.AddAttribute(203, "Field", "MetaVenda");
                        aggregateColumns.AddAttribute(204, "Type", Syncfusion.Blazor.Grids.AggregateType.Sum);
                        aggregateColumns.AddAttribute(205, "Format", "c2");
                        aggregateColumns.AddAttribute(206, "FooterTemplate", (RenderFragment<object>)(context => footer =>
                        {
                            var meta = context as AggregateTemplateContext;
                            footer.OpenElement(207, "span");
                            footer.AddContent(208, meta.Sum);
                            footer.CloseElement();
                        }));
                        aggregateColumns.CloseComponent();

                        aggregateColumns.OpenComponent<GridAggregateColumn>(209);
                        aggregateColumns.AddAttribute(210, "Field", "PercentualParticipacao");
                        aggregateColumns.AddAttribute(211, "Type", Syncfusion.Blazor.Grids.AggregateType.Sum);
                        aggregateColumns.AddAttribute(212, "Format", "n2");
                        aggregateColumns.AddAttribute(213, "FooterTemplate", (RenderFragment<object>)(context => footer =>
                        {
                            // Percentage footer with "%" appended; after ValidarCustom succeeds in
                            // auto mode the total is 100 at two decimals.
                            var participacao = context as AggregateTemplateContext;
                            footer.OpenElement(214, "span");
                            footer.AddContent(215, participacao.Sum);
                            footer.AddContent(216, "%");
                            footer.CloseElement();
                        }));
                        aggregateColumns.CloseComponent();
                    }));
                    aggregate.CloseComponent();
                }));
                aggregates.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        // Grid is assigned here during rendering; handlers using it assume the first render has
        // happened.
        builder.AddComponentReferenceCapture(217, reference => Grid = (SfGrid<OrcamentoItemOutputDTO>)reference);
        builder.CloseComponent();

        #endregion

        #region Rodapé

        builder.OpenElement(218, "div");
        builder.AddAttribute(219, "class", "col-md-12 mt-1 mb-2");
        builder.OpenElement(220, "div");
        builder.AddAttribute(221, "class", "card");
        builder.OpenElement(222, "div");
        builder.AddAttribute(223, "class", "card-footer");
        builder.OpenElement(224, "div");
        builder.AddAttribute(225, "class", "row row-cols-auto d-flex flex-row-reverse");
        builder.OpenElement(226, "div");

        builder.OpenComponent<SfButton>(227);
        builder.AddAttribute(228, "CssClass", "e-primary");
        builder.AddAttribute(229, "IconCss", "icon-btn icon-btn-calcular");
        builder.AddAttribute(230, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtRecalcularSalvarClick));
        // Save and Cancel stay disabled until a cell value really changes and DisabledEditar turns
        // false.
        builder.AddAttribute(231, "Disabled", DisabledEditar);
        builder.AddAttribute(232, "ChildContent", (RenderFragment)(button => button.AddContent(233, "Recalcular e Salvar")));
        builder.CloseComponent();

        builder.OpenComponent<SfButton>(234);
        builder.AddAttribute(235, "CssClass", "e-secundary");
        builder.AddAttribute(236, "IconCss", "icon-btn icon-btn-cancelar");
        builder.AddAttribute(237, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtCancelarClick));
        builder.AddAttribute(238, "Disabled", DisabledEditar);
        builder.AddAttribute(239, "ChildContent", (RenderFragment)(button => button.AddContent(240, "Cancelar")));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        #endregion

        // Inline styles for the grid's alternate-row background and a 70px Auto/Manual switch.
        builder.AddMarkupContent(241, "<style>\n    .e-grid .e-row.e-altrow { \n        background-color: #f5f5f5; \n    }\n\n    .e-switch-wrapper.custom-switch {\n        width: 70px;\n    }\n</style>");
    }

    /// <summary>
    /// Items load first, and the budget total is fetched only when that succeeds; progressBar is
    /// cleared in finally, so it turns off on success, failure or exception.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;
            var itemResponse = await _orcamentoApiService.GetItensAsync(Id);
            if (itemResponse.IsSuccess)
            {
                Data = itemResponse.Value;                
                
                // A failed budget request shows no toast and leaves TotalMetaVenda at 0.
                var orcamentoResponse = await _orcamentoApiService.GetAsync(Id);
                if (orcamentoResponse.IsSuccess)
                    TotalMetaVenda = orcamentoResponse.Value.MetaVenda;
            }
            else
                _notificationAppService.ShowToast($"Status Code: {itemResponse.StatusCode}", itemResponse?.Message, Conversion.CodeInToastLevel(itemResponse.StatusCode));            
        }
        catch (Exception ex)
        {
            // Exceptions become an error toast with message, inner exception and the event name.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }

    /// <summary>
    /// Unknown rotina values do nothing.
    /// </summary>
    void BtEditarClick(string rotina)
    {
        switch (rotina)
        {
            case "DiaMercadologico":
                // The period is formatted as yyyy-MM-dd so it matches the target route's datetime
                // segment.
                _navigation.NavigateTo($"/Orcamento/Editar/DiaMercadologico/{Id}/{NumeroLoja}/{Periodo.ToString("yyyy-MM-dd")}");
                break;
            case "MesMercadologico":
                _navigation.NavigateTo($"/Orcamento/Editar/MesMercadologico/{Id}/{NumeroLoja}/{Periodo.ToString("yyyy-MM-dd")}");
                break;
        }
    }

    /// <summary>
    /// Runs for every rendered cell: rows marked Editado get a pink fill on all columns but Dezena,
    /// and Sunday dates are shown in bold.
    /// </summary>
    void CustomizeCell(QueryCellInfoEventArgs<OrcamentoItemOutputDTO> args)
    {
        if (args.Data.Editado && args.Column.Field != "Dezena")
            args.Cell.AddClass(new string[] { "light-pink-fill" });

        if (args.Column.Field == "Data")
            if (args.Data.Data.DayOfWeek == DayOfWeek.Sunday)
                args.Cell.AddClass(new string[] { "fw-bold" });
    }

    /// <summary>
    /// Only while a gap exists: the preview becomes the current value plus the gap, e.g. 1000 +
    /// (-50) = 950, the value that would make the sum match.
    /// </summary>
    private void EditCellClick(CellEditArgs<OrcamentoItemOutputDTO> arg)
    {
        if (TotalDiferencaMetaVendaDia != 0)
            DiferencaMetaVendaDia = arg.Data.MetaVenda + TotalDiferencaMetaVendaDia;
    }

    /// <summary>
    /// Whatever column was clicked, the MetaVenda editor opens in the row of the first selected
    /// cell.
    /// </summary>
    private async Task CellSelected(CellSelectEventArgs<OrcamentoItemOutputDTO> args)
    {
        var CurrentCell = await this.Grid.GetSelectedRowCellIndexesAsync();
        var CurrentEditRowIndex = CurrentCell[0].Item1;        
        var CurrentEditColumnIndex = CurrentCell[0].Item2;
        var fields = await this.Grid.GetColumnFieldNamesAsync();
        await this.Grid.EditCellAsync(CurrentEditRowIndex, "MetaVenda");
    }

    /// <summary>
    /// Acts only when the value really changed, and both values must be boxed decimals for the
    /// casts. Every call ends by clearing the gap preview.
    /// </summary>
    private async Task EditCellSaved(CellSaveArgs<OrcamentoItemOutputDTO> args)
    {
        if ((decimal)args.PreviousValue != (decimal)args.Value)
        {
            decimal metaVendaRedistribuir;
            if (RecalculoAuto)
            {
                #region Recalculo Auto

                decimal metaVenda = (decimal)args.Value;
                decimal metaVendaAntigo = (decimal)args.PreviousValue;
                // The count takes untouched rows with a positive target. If the edited row itself
                // is still untouched and positive, it is among them, which is why the next line
                // divides by countDays - 1.
                int countDays = DiferencaVisible ? 0 : Data.Where(x => x.Editado == false && x.MetaVenda > 0).Count();

                // Example: 30 days of 1000 with a total of 30000, one day changed to 1290: (1290 -
                // 1000) / 29 = 10 is taken from each other day. Nothing is spread when a gap
                // already shows or only one day counts, and the amount is rounded to four
                // decimals.
                metaVendaRedistribuir = DiferencaVisible ? 0 : countDays == 1 ? 0 : Math.Round((metaVenda - metaVendaAntigo) / (decimal)(countDays - 1), 4);

                foreach (var d in Data)
                {
                    // The edited row is matched by date, marked Editado and given its share, e.g.
                    // 1290 / 30000 * 100 = 4.3; SetRowDataAsync pushes it back into the grid.
                    if (d.Data == args.Data.Data)
                    {
                        args.Data.Editado = true;
                        args.Data.MetaVenda = metaVenda;
                        args.Data.PercentualParticipacao = Math.Round((metaVenda / TotalMetaVenda * 100), 4);
                        await Grid.SetRowDataAsync(d.Data, args.Data);
                    }
                    else if (!d.Editado && d.MetaVenda > 0 && d.MetaVenda - metaVendaRedistribuir >= 0)
                    {
                        d.MetaVenda -= metaVendaRedistribuir;
                        d.PercentualParticipacao = Math.Round((d.MetaVenda / TotalMetaVenda * 100), 4);
                    }
                }

                #endregion
            }
            else
            {
                #region Manual

                // Manual mode changes only the edited row, so the full change becomes the gap,
                // e.g. 1000 to 1200 leaves a gap of -200.
                metaVendaRedistribuir = (decimal)args.Value;
                foreach (var d in Data)
                {
                    if (d.Data == args.Data.Data)
                    {
                        args.Data.Editado = true;
                        args.Data.MetaVenda = metaVendaRedistribuir;
                        args.Data.PercentualParticipacao = Math.Round((metaVendaRedistribuir / TotalMetaVenda * 100), 4);
                        await Grid.SetRowDataAsync(d.Data, args.Data);
                    }
                }

                #endregion
            }

            // The comparison is at two decimals while the stored gap is unrounded; e.g. a sum of
            // 30000.004 against 30000 counts as equal and hides the dialog.
            var TotalMeta = Data.Sum(x => x.MetaVenda);
            if (Math.Round(TotalMeta, 2) != Math.Round(TotalMetaVenda, 2))
            {
                TotalDiferencaMetaVendaDia = TotalMetaVenda - TotalMeta;
                DiferencaVisible = true;
            }
            else
            {
                TotalDiferencaMetaVendaDia = 0;
                DiferencaVisible = false;
            }

            // Marks unsaved edits: enables Save/Cancel, locks the mode switch and hides the clear
            // button.
            DisabledEditar = false;
            // Ends the grid's edit state after the row data has been updated.
            await this.Grid.EndEditAsync();
        }

        DiferencaMetaVendaDia = 0;
    }

    /// <summary>
    /// Copies the aggregate value into the exported cell so the footer holds the number.
    /// </summary>
    private void ExcelAggregateTemplateInfoHandler(ExcelAggregateEventArgs args)
    {
        args.Cell.Value = args.Value;
    }

    /// <summary>
    /// Only with pending edits: RecalculoAuto is set to the opposite of the new switch value,
    /// undoing the change, and a warning is shown. Without pending edits the two-way binding alone
    /// updates the mode.
    /// </summary>
    private void RecalculoAutoChange(ChangeEventArgs<bool> args)
    {
        if (!DisabledEditar)
        {
            RecalculoAuto = !args.Checked;
            _notificationAppService.ShowToast("Aviso", "Opção não disponível para edição em andamento.", EToastLevel.Warning);
        }
    }

    /// <summary>
    /// Zeroes every row's target and share only when no edits are pending. DisabledEditar stays
    /// true, so Save stays disabled until a cell is changed; the dialog is hidden in finally even
    /// after an exception.
    /// </summary>
    private async Task BtLimparValoresConfirmarClick()
    {
        try
        {
            if (DisabledEditar)
            {
                foreach (var x in Data)
                {
                    x.MetaVenda = 0;
                    x.PercentualParticipacao = 0;
                }
                await Grid.Refresh();
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtLimparValoresConfirmarClick", EToastLevel.Error);
        }
        finally
        {
            DgLimparValores.Ocultar();
        }
    }

    private void BtLimparValoresCancelarClick()
    {        
        DgLimparValores.Ocultar();
    }

    /// <summary>
    /// Exports all pages to a file named "EditarMetaDias" plus the period as MMyyyy.
    /// </summary>
    private async Task BtExportarXlsClick()
    {
        ExcelExportProperties exportProperties = new ExcelExportProperties();
        exportProperties.FileName = $"EditarMetaDias{Periodo.ToString("MMyyyy")}.xlsx";
        exportProperties.ExportType = Syncfusion.Blazor.Grids.ExportType.AllPages;
        await Grid.ExportToExcelAsync(exportProperties);
    }

    /// <summary>
    /// Returns true only when no target is negative, the shares total 100 and the targets sum to
    /// TotalMetaVenda, both at two decimals. Exceptions show a toast and return false.
    /// </summary>
    bool ValidarCustom()
    {
        try
        {
            #region Validação Meta Venda

            if (Data.Any(x => x.MetaVenda < 0))
            {
                _notificationAppService.ShowToast("Atenção", "Existe Meta de Venda Negativa.", EToastLevel.Warning);
                return false;
            }

            #endregion

            // Example: shares totalling 99.98 give a difference of 0.02. In auto mode the largest
            // share, say 4.30, becomes 4.32, and its target is recomputed as 30000 * 4.32 / 100 =
            // 1296.
            var totalParticipacao = Math.Round(Data.Select(x => x.PercentualParticipacao).Sum(), 2);
            var diferenca = (decimal)100 - totalParticipacao;

            // In manual mode no correction happens, so any share total other than 100 fails
            // validation.
            if (diferenca != 0 && RecalculoAuto)
            {
                // Rows are tried from largest share down, and the first one that stays above 0
                // takes the whole difference; if none can, the difference remains and validation
                // fails.
                var orderData = Data.OrderByDescending(e => e.PercentualParticipacao);
                foreach (var d in orderData)
                {
                    if (d.PercentualParticipacao + diferenca > 0)
                    {
                        d.PercentualParticipacao += diferenca;
                        d.MetaVenda = Math.Round(TotalMetaVenda * d.PercentualParticipacao / 100, 4);
                        diferenca = 0;
                        break;
                    }
                }
            }

            // The sum is taken after the correction, so a recomputed target counts toward it.
            var totalMetaVenda = Data.Sum(e => e.MetaVenda);
            if (Math.Round(TotalMetaVenda, 2) == Math.Round(totalMetaVenda, 2) && diferenca == 0)
                return true;
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
        }

        return false;
    }

    /// <summary>
    /// Saves only after ValidarCustom passes; otherwise it shows a generic warning about a target
    /// or share difference. On success it clears every Editado flag and the gap state and refreshes
    /// the grid.
    /// </summary>
    private async Task BtRecalcularSalvarClick()
    {
        try
        {
            progressBar = true;
            ApiResponseDTO<bool>? response;
            if (ValidarCustom())
            {
                // DisabledEditar turns true before the PUT request is sent.
                DisabledEditar = true;
                // Every row is sent, edited or not, each carrying the route Id as OrcamentoId.
                List<OrcamentoItem> entity = [];
                foreach (var x in Data)
                    entity.Add(new OrcamentoItem
                    {
                        EmpresaId = x.EmpresaId,
                        LojaId = x.LojaId,
                        OrcamentoId = Id,
                        Data = x.Data,
                        Dezena = x.Dezena,
                        MetaVenda = x.MetaVenda,
                        PercentualParticipacao = x.PercentualParticipacao
                    });
                response = await _orcamentoApiService.PutEditarDiaMesAsync(Id, entity);

                if (response.IsSuccess)
                {
                    _notificationAppService.ShowToast("Sucesso", response.Message, EToastLevel.Success);

                    // Clearing the flags removes the pink highlight on the next refresh.
                    foreach (var add in Data)
                        add.Editado = false;

                    TotalDiferencaMetaVendaDia = 0;
                    DiferencaMetaVendaDia = 0;
                    DiferencaVisible = false;

                    await Grid.Refresh();
                }
                else
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response?.Message, Conversion.CodeInToastLevel(response.StatusCode));
            }
            else
                _notificationAppService.ShowToast("Atenção", "Existe uma diferença na Meta de Venda e/ou Participação.", EToastLevel.Warning);
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtRecalcularSalvarClick", EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }

    /// <summary>
    /// Reloads the rows from the API, dropping in-memory edits; the gap state and DisabledEditar
    /// are reset even when the reload fails, and TotalMetaVenda is not fetched again.
    /// </summary>
    private async Task BtCancelarClick()
    {
        try
        {
            var response = await _orcamentoApiService.GetItensAsync(Id);
            if (response.IsSuccess)            
                Data = response.Value;                            
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response?.Message, Conversion.CodeInToastLevel(response.StatusCode));

            TotalDiferencaMetaVendaDia = 0;
            DiferencaMetaVendaDia = 0;
            DiferencaVisible = false;
            DisabledEditar = true;
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtCancelarClick", EToastLevel.Error);
        }
    }
}

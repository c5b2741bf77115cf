/*
 * Shows a grid of budgeted purchase values beside their floating values and the variation between
 * them, for the stores and period chosen in a filter dialog. It also offers Excel and PDF export
 * and a help link. OnInitializedAsync loads the store list and preselects every store whose Status
 * is "A". It then either restores the filter saved in sessionStorage under
 * "filtroFlutuacaoLimiteCompra" or saves the default one there, and calls Filtrar, which fetches
 * the rows and refreshes the store label in the breadcrumb. SelectedFilter is the shared state:
 * the dialog's form edits it in place, confirming validates it, reloads the grid and saves it
 * again, and the breadcrumb, export file names and PDF header all read it. The variation
 * percentage in the grid footer, the Excel footer and the PDF footer all come from
 * Grid_PercentualVariacaoCustomSummary, so the three always show the same figure.
 */
#pragma warning disable 1591

namespace Pelrifen.UI.Web.Pages.Controladoria.LimiteCompra
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Security.Claims;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.AspNetCore.Components.WebAssembly.Http;
    using Microsoft.JSInterop;
    using Syncfusion.Blazor;
    using Syncfusion.Blazor.Grids;
    using Pelrifen.UI.Web;
    using Pelrifen.UI.Web.AppServices.Extensions;
    using Pelrifen.Domain.Utils;
    using Syncfusion.Blazor.Calendars;
    #nullable restore
    /// <summary>
    /// A user in any one of the comma-separated roles may open the page.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.AuthorizeAttribute(Roles="Admin, LimiteCompra, ComercialEditar")]
    [Microsoft.AspNetCore.Components.RouteAttribute("/Monitoramento/LimiteCompra/Flutuacao")]
    public class Flutuacao : Microsoft.AspNetCore.Components.ComponentBase
    {
        #nullable disable
        /// <summary>
        /// Grid reference captured when the grid renders; the two export handlers call it.
        /// </summary>
        private Syncfusion.Blazor.Grids.SfGrid<Pelrifen.Domain.Dtos.LimiteCompraFlutuacaoDTO> Grid;
        /// <summary>
        /// Filter dialog reference captured at render; the toolbar button calls Exibir on it, and
        /// confirm and cancel call Ocultar.
        /// </summary>
        private Pelrifen.UI.Web.Components.DialogBox DgFiltrar;
        /// <summary>
        /// Captured inside the dialog's EditForm. ValidarCustom reaches it through ?., so a
        /// reference that has not been captured yet is skipped and causes no error.
        /// </summary>
        private Pelrifen.UI.Web.Utils.CustomValidation customValidation;
        /// <summary>
        /// Bound to the ProgressBar's Exibir parameter. Only OnInitializedAsync sets it, so reloads
        /// started from the dialog show no progress bar.
        /// </summary>
        private bool progressBar;
        #nullable restore

        /// <summary>
        /// The integer passed to each builder call is a sequence number that Blazor's diff uses to
        /// match frames between renders. Keep each number fixed to its place in the code, and give
        /// new elements unused numbers instead of renumbering. The order of rendering is
        /// breadcrumb, progress bar, filter dialog, toolbar, grid.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "breadcrumb-page");
            __builder.OpenElement(2, "span");
            __builder.AddContent(3, "Controladoria  | ");
            // AddMarkupContent inserts raw HTML, so the b tag renders as bold; the AddContent
            // calls around it HTML-encode their text.
            __builder.AddMarkupContent(4, "<b>Flutuação do Limite de Compra</b> | Loja: ");
            __builder.OpenElement(5, "b");
            // NumeroLoja is the " | "-joined store numbers built by ExibirNumeroLojaFiltro after a
            // successful load; until then it is null and renders nothing.
            __builder.AddContent(6, NumeroLoja);
            __builder.CloseElement();
            __builder.AddMarkupContent(7, " | Período: ");
            __builder.OpenElement(8, "b");
            // Only the day of DataInicial is shown, because ValidarCustom requires the period to
            // lie within one month and year. A period from the 5th to the 20th reads "05 a "
            // followed by the full final date.
            __builder.AddContent(9, SelectedFilter.DataInicial.ToString("dd"));
            __builder.CloseElement();
            __builder.AddContent(10, " a ");
            __builder.OpenElement(11, "b");
            __builder.AddContent(12, SelectedFilter.DataFinal.ToString("dd/MM/yyyy"));
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.OpenComponent<Pelrifen.UI.Web.Components.ProgressBar>(14);
            __builder.AddComponentParameter(15, "Exibir", progressBar);
            __builder.CloseComponent();

            __builder.OpenComponent<Pelrifen.UI.Web.Components.DialogBox>(17);
            __builder.AddComponentParameter(18, "Tipo", Domain.Enums.EDialogBoxType.Filtrar);
            __builder.AddComponentParameter(19, "Titulo", "Filtrar");
            __builder.AddComponentParameter(20, "Width", "500px");
            // Cancel only hides the dialog; confirm validates, reloads, saves the filter and then
            // hides it.
            __builder.AddComponentParameter(21, "OnCancelarClick", EventCallback.Factory.Create(this, BtFiltrarCancelarClick));
            __builder.AddComponentParameter(22, "OnConfirmarClick", EventCallback.Factory.Create(this, BtFiltrarConfirmarClick));
            __builder.AddAttribute(23, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<EditForm>(24);
                // The form's model is SelectedFilter itself, so edits land directly on the shared
                // filter. When OnInitializedAsync swaps in a deserialized filter, the next render
                // hands the form the new instance.
                dialogBuilder.AddComponentParameter(25, "Model", SelectedFilter);
                dialogBuilder.AddAttribute(26, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                {
                    formBuilder.OpenComponent<Pelrifen.UI.Web.Utils.CustomValidation>(27);
                    // Keeps the CustomValidation instance so ValidarCustom can clear and show
                    // errors keyed by filter property names.
                    formBuilder.AddComponentReferenceCapture(28, value => customValidation = (Pelrifen.UI.Web.Utils.CustomValidation)value);
                    formBuilder.CloseComponent();

                    formBuilder.OpenElement(30, "div");
                    formBuilder.AddAttribute(31, "class", "row");

                    formBuilder.OpenElement(32, "div");
                    formBuilder.AddAttribute(33, "class", "col-12 mt-2");
                    formBuilder.OpenComponent<Pelrifen.UI.Web.Components.SelectedLoja>(34);
                    // The picker lists every store returned at startup, including those whose
                    // Status is not "A"; only the default selection is limited to "A".
                    formBuilder.AddComponentParameter(35, "Data", DataLoja);
                    formBuilder.AddComponentParameter(36, "Height", "200px");
                    formBuilder.AddComponentParameter(37, "VisibleEstado", false);
                    formBuilder.AddComponentParameter(38, "VisibleMunicipio", false);
                    formBuilder.AddComponentParameter(39, "VisibleBairro", false);
                    // Hands the picker the current ID list, which is either the active-store
                    // default or the list restored from sessionStorage.
                    formBuilder.AddComponentParameter(40, "OnSelecting", SelectedFilter.LojasId);
                    // Picking stores replaces LojasId at once, but the grid is not reloaded until
                    // the dialog is confirmed.
                    formBuilder.AddComponentParameter(41, "OnSelected", EventCallback.Factory.Create<List<Domain.Dtos.EmpresaLojaOutputDTO>>(this, OnSelectedLoja));
                    formBuilder.CloseComponent();
                    formBuilder.OpenComponent<ValidationMessage<List<int>>>(43);
                    // Shows the "Selecione uma loja." error that ValidarCustom files under
                    // nameof(LojasId).
                    formBuilder.AddComponentParameter(44, "For", (Expression<Func<List<int>>>)(() => SelectedFilter.LojasId));
                    formBuilder.CloseComponent();
                    formBuilder.CloseElement();

                    formBuilder.OpenElement(46, "div");
                    formBuilder.AddAttribute(47, "class", "col-12");
                    formBuilder.OpenComponent<SfDateRangePicker<DateTime>>(48);
                    formBuilder.AddComponentParameter(49, "Format", "dd/MM/yyyy");
                    formBuilder.AddComponentParameter(50, "Max", SelectedFilter.MaxDay);
                    formBuilder.AddComponentParameter(51, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
                    formBuilder.AddComponentParameter(52, "Placeholder", "Período:");
                    formBuilder.AddComponentParameter(53, "StartDate", SelectedFilter.DataInicial);
                    // Two-way binding is written out by hand here: StartDateChanged writes the
                    // picked value back into the filter, and StartDateExpression ties the field to
                    // the EditForm so validation messages can find it. The EndDate pair below
                    // works the same way.
                    formBuilder.AddComponentParameter(54, "StartDateChanged", EventCallback.Factory.Create<DateTime>(this, value => { SelectedFilter.DataInicial = value; }));
                    formBuilder.AddComponentParameter(55, "StartDateExpression", (Expression<Func<DateTime>>)(() => SelectedFilter.DataInicial));
                    formBuilder.AddComponentParameter(56, "EndDate", SelectedFilter.DataFinal);
                    formBuilder.AddComponentParameter(57, "EndDateChanged", EventCallback.Factory.Create<DateTime>(this, value => { SelectedFilter.DataFinal = value; }));
                    formBuilder.AddComponentParameter(58, "EndDateExpression", (Expression<Func<DateTime>>)(() => SelectedFilter.DataFinal));
                    formBuilder.CloseComponent();
                    formBuilder.OpenComponent<ValidationMessage<DateTime>>(60);
                    // Two messages are needed because ValidarCustom files the month check under
                    // DataInicial and the unset-date check under DataFinal.
                    formBuilder.AddComponentParameter(61, "For", (Expression<Func<DateTime>>)(() => SelectedFilter.DataInicial));
                    formBuilder.CloseComponent();
                    formBuilder.OpenComponent<ValidationMessage<DateTime>>(63);
                    formBuilder.AddComponentParameter(64, "For", (Expression<Func<DateTime>>)(() => SelectedFilter.DataFinal));
                    formBuilder.CloseComponent();
                    formBuilder.CloseElement();

                    formBuilder.CloseElement();
                }));
                dialogBuilder.CloseComponent();
            }));
            __builder.AddComponentReferenceCapture(65, value => DgFiltrar = (Pelrifen.UI.Web.Components.DialogBox)value);
            __builder.CloseComponent();

            __builder.OpenElement(67, "div");
            __builder.AddAttribute(68, "class", "toolbar-container");
            __builder.OpenComponent<Syncfusion.Blazor.Navigations.SfToolbar>(69);
            __builder.AddComponentParameter(70, "Width", "100%");
            __builder.AddAttribute(71, "ChildContent", (RenderFragment)(toolbarBuilder =>
            {
                toolbarBuilder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItems>(72);
                toolbarBuilder.AddAttribute(73, "ChildContent", (RenderFragment)(itemsBuilder =>
                {
                    itemsBuilder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(74);
                    itemsBuilder.AddComponentParameter(75, "TooltipText", "Voltar");
                    itemsBuilder.AddAttribute(76, "Template", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(77);
                        buttonBuilder.AddComponentParameter(78, "CssClass", "e-outline e-custom");
                        buttonBuilder.AddComponentParameter(79, "IconCss", "bar-voltar");
                        // Goes to the application root, not to a previous page.
                        buttonBuilder.AddComponentParameter(80, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/")));
                        buttonBuilder.CloseComponent();
                    }));
                    itemsBuilder.CloseComponent();

                    itemsBuilder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(82);
                    itemsBuilder.AddComponentParameter(83, "TooltipText", "Filtrar");
                    itemsBuilder.AddAttribute(84, "Template", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(85);
                        buttonBuilder.AddComponentParameter(86, "CssClass", "e-outline e-custom");
                        buttonBuilder.AddComponentParameter(87, "IconCss", "bar-filtrar");
                        // Opening the dialog does not copy the filter. Edits made and then
                        // cancelled stay in SelectedFilter and take effect at the next confirm.
                        buttonBuilder.AddComponentParameter(88, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { DgFiltrar.Exibir(); }));
                        buttonBuilder.AddAttribute(89, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(90, "Filtrar")));
                        buttonBuilder.CloseComponent();
                    }));
                    itemsBuilder.CloseComponent();

                    itemsBuilder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(92);
                    itemsBuilder.AddComponentParameter(93, "TooltipText", "Exporta xlsx");
                    itemsBuilder.AddComponentParameter(94, "Align", Syncfusion.Blazor.Navigations.ItemAlign.Right);
                    itemsBuilder.AddAttribute(95, "Template", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(96);
                        buttonBuilder.AddComponentParameter(97, "CssClass", "e-outline e-custom");
                        buttonBuilder.AddComponentParameter(98, "IconCss", "bar-exportar-xls");
                        buttonBuilder.AddComponentParameter(99, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtExportarXlsClick));
                        buttonBuilder.CloseComponent();
                    }));
                    itemsBuilder.CloseComponent();

                    itemsBuilder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(101);
                    itemsBuilder.AddComponentParameter(102, "TooltipText", "Exporta pdf");
                    itemsBuilder.AddComponentParameter(103, "Align", Syncfusion.Blazor.Navigations.ItemAlign.Right);
                    itemsBuilder.AddAttribute(104, "Template", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(105);
                        buttonBuilder.AddComponentParameter(106, "CssClass", "e-outline e-custom");
                        buttonBuilder.AddComponentParameter(107, "IconCss", "bar-exportar-pdf");
                        buttonBuilder.AddComponentParameter(108, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtExportarPdfClick));
                        buttonBuilder.CloseComponent();
                    }));
                    itemsBuilder.CloseComponent();

                    itemsBuilder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(110);
                    itemsBuilder.AddComponentParameter(111, "TooltipText", "Ajuda");
                    itemsBuilder.AddComponentParameter(112, "Align", Syncfusion.Blazor.Navigations.ItemAlign.Right);
                    itemsBuilder.AddAttribute(113, "Template", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(114);
                        buttonBuilder.AddComponentParameter(115, "CssClass", "e-outline e-custom");
                        buttonBuilder.AddComponentParameter(116, "IconCss", "bar bar-ajuda");
                        // The ValueTask from the JS call is discarded with _, so the click handler
                        // returns without waiting for the window to open.
                        buttonBuilder.AddComponentParameter(117, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _ = _js.InvokeVoidAsync("window.open", "https://docs.example/?docs=flutuacao-do-limite-de-compra"); }));
                        buttonBuilder.CloseComponent();
                    }));
                    itemsBuilder.CloseComponent();
                }));
                toolbarBuilder.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.CloseElement();

            __builder.OpenElement(119, "div");
            __builder.AddAttribute(120, "class", "grid-container");
            __builder.OpenComponent<SfGrid<Domain.Dtos.LimiteCompraFlutuacaoDTO>>(121);
            // Filtrar assigns a new list to Data instead of changing the old one, and the grid
            // picks it up when the component re-renders after the handler finishes.
            __builder.AddComponentParameter(122, "DataSource", Data);
            __builder.AddComponentParameter(123, "Height", "calc(100vh - 255px) !important");
            __builder.AddComponentParameter(124, "Width", "100%");
            __builder.AddComponentParameter(125, "AllowFiltering", true);
            __builder.AddComponentParameter(126, "AllowSorting", true);
            // With paging off, every row lives in one scrolling grid; both exports request
            // AllPages as well.
            __builder.AddComponentParameter(127, "AllowPaging", false);
            __builder.AddComponentParameter(128, "AllowResizing", true);
            __builder.AddComponentParameter(129, "AllowSelection", true);
            __builder.AddComponentParameter(130, "AllowExcelExport", true);
            __builder.AddComponentParameter(131, "AllowPdfExport", true);
            __builder.AddComponentParameter(132, "EnableHover", true);
            __builder.AddAttribute(133, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridSelectionSettings>(134);
                // Cell mode with multiple selection lets the user select individual figures across
                // rows and columns instead of whole rows.
                gridBuilder.AddComponentParameter(135, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Cell);
                gridBuilder.AddComponentParameter(136, "Type", Syncfusion.Blazor.Grids.SelectionType.Multiple);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridFilterSettings>(138);
                // Excel-style filter menus apply only where a column allows filtering. Every
                // numeric column turns it off, which leaves the Mercadologico column as the
                // filterable one.
                gridBuilder.AddComponentParameter(139, "Type", Syncfusion.Blazor.Grids.FilterType.Excel);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridEvents<Domain.Dtos.LimiteCompraFlutuacaoDTO>>(141);
                // CustomizeCell runs once for each rendered cell and adds colour classes to three
                // value columns.
                gridBuilder.AddComponentParameter(142, "QueryCellInfo", EventCallback.Factory.Create<QueryCellInfoEventArgs<Domain.Dtos.LimiteCompraFlutuacaoDTO>>(this, CustomizeCell));
                // These are plain Actions, not EventCallbacks, and they set the values written
                // into footer cells during Excel and PDF export.
                gridBuilder.AddComponentParameter(143, "ExcelAggregateTemplateInfo", new Action<ExcelAggregateEventArgs>(ExcelAggregateTemplateInfoHandler));
                gridBuilder.AddComponentParameter(144, "PdfAggregateTemplateInfo", new Action<PdfAggregateEventArgs>(PdfAggregateTemplateInfoHandler));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridTemplates>(146);
                gridBuilder.AddAttribute(147, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => emptyBuilder =>
                {
                    emptyBuilder.AddMarkupContent(148, "<div class=\"grid-no-data\">Não há dados para exibir</div>");
                }));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(150);
                gridBuilder.AddAttribute(151, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(152);
                    // Hidden key column the grid uses to tell rows apart; it is never displayed.
                    columnsBuilder.AddComponentParameter(153, "Field", "Item");
                    columnsBuilder.AddComponentParameter(154, "Visible", false);
                    columnsBuilder.AddComponentParameter(155, "IsPrimaryKey", true);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(157);
                    columnsBuilder.AddComponentParameter(158, "Field", "Mercadologico");
                    columnsBuilder.AddComponentParameter(159, "HeaderText", "MERCADOLÓGICO");
                    columnsBuilder.AddComponentParameter(160, "MinWidth", "250");
                    // AutoFit sizes the column to its content, and MinWidth keeps it at least 250
                    // wide.
                    columnsBuilder.AddComponentParameter(161, "AutoFit", true);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(163);
                    columnsBuilder.AddComponentParameter(164, "HeaderText", "LIMITE");
                    columnsBuilder.AddComponentParameter(165, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    // The CustomAttributes class is applied to the stacked header cell that spans
                    // the two limit columns below it.
                    columnsBuilder.AddComponentParameter(166, "CustomAttributes", new Dictionary<string, object> { { "class", "e-attr-c" } });
                    // A GridColumn with child GridColumns becomes a stacked header: "LIMITE" sits
                    // above the budgeted and floating value columns.
                    columnsBuilder.AddAttribute(167, "ChildContent", (RenderFragment)(groupBuilder =>
                    {
                        groupBuilder.OpenComponent<GridColumns>(168);
                        groupBuilder.AddAttribute(169, "ChildContent", (RenderFragment)(subBuilder =>
                        {
                            subBuilder.OpenComponent<GridColumn>(170);
                            subBuilder.AddComponentParameter(171, "Field", "OrcadoValorCompra");
                            subBuilder.AddComponentParameter(172, "HeaderText", "Vlr. Orçado");
                            subBuilder.AddComponentParameter(173, "Width", "150");
                            subBuilder.AddComponentParameter(174, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                            subBuilder.AddComponentParameter(175, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                            subBuilder.AddComponentParameter(176, "AllowFiltering", false);
                            subBuilder.AddComponentParameter(177, "Type", Syncfusion.Blazor.Grids.ColumnType.Decimal);
                            subBuilder.AddComponentParameter(178, "Format", "n2");
                            subBuilder.CloseComponent();

                            subBuilder.OpenComponent<GridColumn>(180);
                            subBuilder.AddComponentParameter(181, "Field", "OrcadoValorCompraFlutuante");
                            subBuilder.AddComponentParameter(182, "HeaderText", "Vlr. Flutuante");
                            subBuilder.AddComponentParameter(183, "Width", "150");
                            subBuilder.AddComponentParameter(184, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                            subBuilder.AddComponentParameter(185, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                            subBuilder.AddComponentParameter(186, "AllowFiltering", false);
                            subBuilder.AddComponentParameter(187, "Type", Syncfusion.Blazor.Grids.ColumnType.Decimal);
                            subBuilder.AddComponentParameter(188, "Format", "n2");
                            subBuilder.CloseComponent();
                        }));
                        groupBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(190);
                    columnsBuilder.AddComponentParameter(191, "HeaderText", "VARIAÇÃO");
                    columnsBuilder.AddComponentParameter(192, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    columnsBuilder.AddComponentParameter(193, "CustomAttributes", new Dictionary<string, object> { { "class", "e-attr-c" } });
                    columnsBuilder.AddAttribute(194, "ChildContent", (RenderFragment)(groupBuilder =>
                    {
                        groupBuilder.OpenComponent<GridColumns>(195);
                        groupBuilder.AddAttribute(196, "ChildContent", (RenderFragment)(subBuilder =>
                        {
                            subBuilder.OpenComponent<GridColumn>(197);
                            subBuilder.AddComponentParameter(198, "Field", "PercentualVariacao");
                            subBuilder.AddComponentParameter(199, "HeaderText", "%");
                            subBuilder.AddComponentParameter(200, "Width", "100");
                            subBuilder.AddComponentParameter(201, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                            subBuilder.AddComponentParameter(202, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                            subBuilder.AddComponentParameter(203, "AllowFiltering", false);
                            subBuilder.AddComponentParameter(204, "Type", Syncfusion.Blazor.Grids.ColumnType.Decimal);
                            subBuilder.AddComponentParameter(205, "Format", "n2");
                            // The template replaces the n2 Format of this column, so it formats
                            // the number itself with ToString("n2") in the current culture. A
                            // positive value such as 3.5 shows "3.50" with a green up arrow, a
                            // negative -2 shows "-2.00" with a red down arrow, and zero shows
                            // "0.00" in a plain span.
                            subBuilder.AddAttribute(206, "Template", (RenderFragment<object>)(context => cellBuilder =>
                            {
                                var item = context as Domain.Dtos.LimiteCompraFlutuacaoDTO;

                                if (item.PercentualVariacao > 0)
                                {
                                    cellBuilder.OpenElement(207, "i");
                                    cellBuilder.AddAttribute(208, "class", "icon-grid-seta-acima text-success");
                                    cellBuilder.AddContent(209, item.PercentualVariacao.ToString("n2"));
                                    cellBuilder.CloseElement();
                                }
                                else if (item.PercentualVariacao < 0)
                                {
                                    cellBuilder.OpenElement(210, "i");
                                    cellBuilder.AddAttribute(211, "class", "icon-grid-seta-abaixo text-danger");
                                    cellBuilder.AddContent(212, item.PercentualVariacao.ToString("n2"));
                                    cellBuilder.CloseElement();
                                }
                                else
                                {
                                    cellBuilder.OpenElement(213, "span");
                                    cellBuilder.AddContent(214, item.PercentualVariacao.ToString("n2"));
                                    cellBuilder.CloseElement();
                                }
                            }));
                            subBuilder.CloseComponent();

                            subBuilder.OpenComponent<GridColumn>(216);
                            subBuilder.AddComponentParameter(217, "Field", "ValorVariacao");
                            subBuilder.AddComponentParameter(218, "HeaderText", "Valor");
                            subBuilder.AddComponentParameter(219, "Width", "150");
                            subBuilder.AddComponentParameter(220, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                            subBuilder.AddComponentParameter(221, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                            subBuilder.AddComponentParameter(222, "AllowFiltering", false);
                            subBuilder.AddComponentParameter(223, "Type", Syncfusion.Blazor.Grids.ColumnType.Decimal);
                            subBuilder.AddComponentParameter(224, "Format", "n2");
                            subBuilder.CloseComponent();
                        }));
                        groupBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridAggregates>(226);
                gridBuilder.AddAttribute(227, "ChildContent", (RenderFragment)(aggregatesBuilder =>
                {
                    aggregatesBuilder.OpenComponent<GridAggregate>(228);
                    aggregatesBuilder.AddAttribute(229, "ChildContent", (RenderFragment)(aggregateBuilder =>
                    {
                        aggregateBuilder.OpenComponent<GridAggregateColumns>(230);
                        aggregateBuilder.AddAttribute(231, "ChildContent", (RenderFragment)(columnBuilder =>
                        {
                            columnBuilder.OpenComponent<GridAggregateColumn>(232);
                            columnBuilder.AddComponentParameter(233, "Field", "OrcadoValorCompra");
                            // Sum footer: the grid adds up the column over all rows and the
                            // template prints the Sum from the aggregate context.
                            columnBuilder.AddComponentParameter(234, "Type", (object)Syncfusion.Blazor.Grids.AggregateType.Sum);
                            columnBuilder.AddComponentParameter(235, "Format", "n2");
                            columnBuilder.AddAttribute(236, "FooterTemplate", (RenderFragment<object>)(context => footerBuilder =>
                            {
                                var aggregate = context as AggregateTemplateContext;
                                footerBuilder.OpenElement(237, "span");
                                footerBuilder.AddContent(238, aggregate.Sum);
                                footerBuilder.CloseElement();
                            }));
                            columnBuilder.CloseComponent();

                            columnBuilder.OpenComponent<GridAggregateColumn>(240);
                            columnBuilder.AddComponentParameter(241, "Field", "OrcadoValorCompraFlutuante");
                            columnBuilder.AddComponentParameter(242, "Type", (object)Syncfusion.Blazor.Grids.AggregateType.Sum);
                            columnBuilder.AddComponentParameter(243, "Format", "n2");
                            columnBuilder.AddAttribute(244, "FooterTemplate", (RenderFragment<object>)(context => footerBuilder =>
                            {
                                var aggregate = context as AggregateTemplateContext;
                                footerBuilder.OpenElement(245, "span");
                                footerBuilder.AddContent(246, aggregate.Sum);
                                footerBuilder.CloseElement();
                            }));
                            columnBuilder.CloseComponent();

                            columnBuilder.OpenComponent<GridAggregateColumn>(248);
                            columnBuilder.AddComponentParameter(249, "Field", "PercentualVariacao");
                            // Custom type, because summing row percentages would not give the
                            // overall percentage. The footer ignores the aggregate context and
                            // recomputes the value from the column totals instead.
                            columnBuilder.AddComponentParameter(250, "Type", (object)Syncfusion.Blazor.Grids.AggregateType.Custom);
                            columnBuilder.AddAttribute(251, "FooterTemplate", (RenderFragment<object>)(context => footerBuilder =>
                            {
                                // The computed string is followed by a literal percent sign, added
                                // as markup.
                                footerBuilder.AddContent(252, Grid_PercentualVariacaoCustomSummary());
                                footerBuilder.AddMarkupContent(253, "%");
                            }));
                            columnBuilder.CloseComponent();

                            columnBuilder.OpenComponent<GridAggregateColumn>(255);
                            columnBuilder.AddComponentParameter(256, "Field", "ValorVariacao");
                            columnBuilder.AddComponentParameter(257, "Type", (object)Syncfusion.Blazor.Grids.AggregateType.Sum);
                            columnBuilder.AddComponentParameter(258, "Format", "n2");
                            columnBuilder.AddAttribute(259, "FooterTemplate", (RenderFragment<object>)(context => footerBuilder =>
                            {
                                var aggregate = context as AggregateTemplateContext;
                                footerBuilder.OpenElement(260, "span");
                                footerBuilder.AddContent(261, aggregate.Sum);
                                footerBuilder.CloseElement();
                            }));
                            columnBuilder.CloseComponent();
                        }));
                        aggregateBuilder.CloseComponent();
                    }));
                    aggregatesBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Grid is assigned only after this render has run, so the export buttons depend on the
            // grid having rendered at least once.
            __builder.AddComponentReferenceCapture(262, value => Grid = (SfGrid<Domain.Dtos.LimiteCompraFlutuacaoDTO>)value);
            __builder.CloseComponent();
            __builder.CloseElement();
        }

     /// <summary>
     /// Stays null until the first successful Filtrar; the breadcrumb and the PDF header read it.
     /// </summary>
     private string NumeroLoja { get; set; } = default!;
    /// <summary>
    /// Null until the first successful Filtrar replaces it with the rows returned by the API.
    /// CustomizeCell and Grid_PercentualVariacaoCustomSummary read every row of it.
    /// </summary>
    private List<Pelrifen.Domain.Dtos.LimiteCompraFlutuacaoDTO> Data { get; set; } = default!;
    /// <summary>
    /// Set only when the startup store request succeeds; the picker and ExibirNumeroLojaFiltro read
    /// it.
    /// </summary>
    private IEnumerable<Pelrifen.Domain.Dtos.EmpresaLojaOutputDTO> DataLoja { get; set; } = default!;

    [global::Microsoft.AspNetCore.Components.InjectAttribute] private Infrastructure.Services.ApiClient.Interface.IEmpresaApiService _empresaApiService { get; set; } = default!;
    [global::Microsoft.AspNetCore.Components.InjectAttribute] private Infrastructure.Services.ApiClient.Interface.ILimiteCompraApiService _limiteCompraApiService { get; set; } = default!;
    [global::Microsoft.AspNetCore.Components.InjectAttribute] private Pelrifen.UI.Web.AppServices.Services.NotificationAppService _notificationAppService { get; set; } = default!;
    [global::Microsoft.AspNetCore.Components.InjectAttribute] private NavigationManager _navigation { get; set; } = default!;
    [global::Microsoft.AspNetCore.Components.InjectAttribute] private IJSRuntime _js { get; set; } = default!;
    /// <summary>
    /// Starts with the filter type's defaults. OnInitializedAsync may replace the whole object with
    /// one deserialized from sessionStorage.
    /// </summary>
    private Pelrifen.Domain.Filters.LimiteCompraFlutuacaoFilter SelectedFilter { get; set; } = new Pelrifen.Domain.Filters.LimiteCompraFlutuacaoFilter();

    /// <summary>
    /// The order matters. Stores are loaded first so a default LojasId exists, the session filter
    /// then overrides or saves that default, and only then is the grid loaded with the result.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Shows the progress bar for the whole initialization; the finally block hides it
            // again, even after an exception.
            progressBar = true;

            // Selects
            var dataLoja = await _empresaApiService.GetAsync("X,L,C,D,E", "A,I", true);
            // On success the store list feeds the picker and the default selection. On failure a
            // toast shows the status code, its level is derived from that code, and initialization
            // goes on without DataLoja.
            if (dataLoja.IsSuccess)
            {
                DataLoja = dataLoja.Value;

                SelectedFilter.LojasId = DataLoja.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();
            }
            else
            {
                // After this failure, LojasId keeps whatever value the filter's constructor gave
                // it.
                _notificationAppService.ShowToast($"Status Code: {dataLoja.StatusCode}", dataLoja.Message, dataLoja.StatusCode.CodeInToastLevel());
            }

            // Filtro na sessionStorage
            if (await _js.GetFromSessionStorage("filtroFlutuacaoLimiteCompra") != null)
            {
                // The stored value is read a second time here; the first read only checked it for
                // null.
                var jsonFilter = await _js.GetFromSessionStorage("filtroFlutuacaoLimiteCompra");

                // The restored filter replaces SelectedFilter wholesale, so its saved store list
                // and dates win over the active-store default computed above. The null-forgiving
                // operators assume the stored JSON is a serialized filter.
                SelectedFilter = System.Text.Json.JsonSerializer.Deserialize<Domain.Filters.LimiteCompraFlutuacaoFilter>(jsonFilter!)!;
            }
            else
            {
                // When no filter is saved yet, the defaults are stored so that later visits in the
                // same browser session restore them.
                await _js.SetInSessionStorage("filtroFlutuacaoLimiteCompra", System.Text.Json.JsonSerializer.Serialize(SelectedFilter));
            }

            // Carrega os dados
            await Filtrar(SelectedFilter);
        }
        catch (Exception e)
        {
            // The message uses br and b tags, so the toast content is treated as markup. The event
            // name tells which handler failed.
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }

    /// <summary>
    /// Joins the NumeroLoja of each entry in DataLoja whose LojaId is in the list, in DataLoja's
    /// order, separated by " | ". For example, IDs {5, 2} with numbers "02" and "05" give "02 |
    /// 05". IDs not found in DataLoja are dropped, and an empty list gives an empty string.
    /// </summary>
    private void ExibirNumeroLojaFiltro(List<int> lojasId)
    {
        NumeroLoja = string.Join(" | ", DataLoja.Where(x => lojasId.Contains(x.LojaId)).Select(x => x.NumeroLoja));
    }

    /// <summary>
    /// Only the budgeted, floating and variation value columns get extra classes; all other cells
    /// are left as they are. Each call passes Utils.ConditionalFormatting.Color the full list of
    /// that column's values from Data, this row's value, 5 and the Verdes palette, and adds the
    /// class name it returns.
    /// </summary>
    private void CustomizeCell(QueryCellInfoEventArgs<Domain.Dtos.LimiteCompraFlutuacaoDTO> args)
    {
        if (args.Column.Field == "OrcadoValorCompra")
        {
            args.Cell.AddClass([Utils.ConditionalFormatting.Color(Data.Select(x => x.OrcadoValorCompra).ToList(), args.Data.OrcadoValorCompra, 5, Domain.Enums.EConditionalColor.Verdes)]);
        }
        if (args.Column.Field == "OrcadoValorCompraFlutuante")
        {
            args.Cell.AddClass([Utils.ConditionalFormatting.Color(Data.Select(x => x.OrcadoValorCompraFlutuante).ToList(), args.Data.OrcadoValorCompraFlutuante, 5, Domain.Enums.EConditionalColor.Verdes)]);
        }
        if (args.Column.Field == "ValorVariacao")
        {
            // A negative variation always gets the fixed light-red-fill class. Zero and positive
            // values go through the same green scale as the other two columns.
            if (args.Data.ValorVariacao < 0)
            {
                args.Cell.AddClass(["light-red-fill"]);
            }
            else
            {
                args.Cell.AddClass([Utils.ConditionalFormatting.Color(Data.Select(x => x.ValorVariacao).ToList(), args.Data.ValorVariacao, 5, Domain.Enums.EConditionalColor.Verdes)]);
            }
        }
    }

    /// <summary>
    /// Totals both value columns over every row of Data and expresses the difference as a
    /// percentage of the floating total. For example, budgeted 1000 and floating 1200 give a
    /// variation of 200, and 200 / 1200 * 100 gives "16.67" (decimal separator per current
    /// culture). When the floating total is zero or negative, the literal "0.00" is returned, which
    /// avoids dividing by zero.
    /// </summary>
    private string Grid_PercentualVariacaoCustomSummary()
    {
        decimal sum = Data.Sum(x => x.OrcadoValorCompra);
        decimal sumFlutuante = Data.Sum(x => x.OrcadoValorCompraFlutuante);

        decimal variacao = sumFlutuante - sum;

        return sumFlutuante > 0 ? ((variacao / sumFlutuante) * 100).ToString("n2") : "0.00";
    }

    /// <summary>
    /// Replaces the whole store selection. An empty pick gives an empty list, which ValidarCustom
    /// rejects with "Selecione uma loja.".
    /// </summary>
    private void OnSelectedLoja(List<Pelrifen.Domain.Dtos.EmpresaLojaOutputDTO> empresaLojaOutputDto)
    {
        SelectedFilter.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
    }

    /// <summary>
    /// The filter goes to the API as given, while the store label is built from
    /// SelectedFilter.LojasId. Both callers pass SelectedFilter, so the two match. On success the
    /// label and Data are updated together. On failure both keep their previous values and a toast
    /// is shown. Exceptions are caught and reported here and never rethrown, so a caller's own
    /// catch never sees API errors.
    /// </summary>
    private async Task Filtrar(Pelrifen.Domain.Filters.LimiteCompraFlutuacaoFilter filter)
    {
        try
        {
            var response = await _limiteCompraApiService.GetFlutuacaoAsync(filter);

            if (response.IsSuccess)
            {
                // The label is refreshed only after a successful response, so it keeps describing
                // the rows on screen when a request fails.
                ExibirNumeroLojaFiltro(SelectedFilter.LojasId);

                Data = response.Value.ToList();

                return;
            }

            // CodeInTitle may return null, and the empty string keeps the toast title non-null.
            _notificationAppService.ShowToast(response.StatusCode.CodeInTitle() ?? "", response.Message, response.StatusCode.CodeInToastLevel());
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> Filtrar", Domain.Enums.EToastLevel.Error);
        }
    }

    /// <summary>
    /// Clears earlier errors, collects messages keyed by filter property name, and shows them
    /// through CustomValidation. It returns true only when no rule failed. Any exception becomes a
    /// toast and a false result. Each key is added at most once, so Dictionary.Add cannot throw on
    /// a duplicate key even when several rules fail together.
    /// </summary>
    private bool ValidarCustom()
    {
        try
        {
            customValidation?.ClearErrors();

            Dictionary<string, List<string>> errors = [];

            if (SelectedFilter.LojasId.Count == 0)
            {
                errors.Add(nameof(SelectedFilter.LojasId), ["Selecione uma loja."]);
            }
            // Month and year are both compared, so the same month in two different years is
            // rejected. A period from the 28th of one month to the 3rd of the next is also
            // rejected.
            if (SelectedFilter.DataInicial.Month != SelectedFilter.DataFinal.Month || SelectedFilter.DataInicial.Year != SelectedFilter.DataFinal.Year)
            {
                errors.Add(nameof(SelectedFilter.DataInicial), ["Período fora do mesmo mês."]);
            }
            // Year 1 is default(DateTime), the value of a date that was never set. When only one
            // date is unset, the month check above usually fails too, and both messages appear
            // under their separate keys.
            if (SelectedFilter.DataInicial.Year == 1 || SelectedFilter.DataFinal.Year == 1)
            {
                errors.Add(nameof(SelectedFilter.DataFinal), ["Período inválido."]);
            }

            if (errors.Any())
            {
                customValidation?.DisplayErrors(errors);
            }
            else
            {
                return true;
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> ValidarCustom", Domain.Enums.EToastLevel.Error);
        }

        return false;
    }

    /// <summary>
    /// Validation comes first, so the dialog stays open with its messages when it fails. Because
    /// Filtrar reports its own failures instead of throwing, the filter is saved and the dialog
    /// closed even when the reload did not succeed.
    /// </summary>
    private async Task BtFiltrarConfirmarClick()
    {
        try
        {
            if (ValidarCustom())
            {
                await Filtrar(SelectedFilter);

                // Registra o Filtro na sessionStorage
                await _js.SetInSessionStorage("filtroFlutuacaoLimiteCompra", System.Text.Json.JsonSerializer.Serialize(SelectedFilter));

                DgFiltrar.Ocultar();
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", Domain.Enums.EToastLevel.Error);
        }
    }

    private void BtFiltrarCancelarClick()
    {
        // Only hides the dialog; any edits already written to SelectedFilter remain.
        DgFiltrar.Ocultar();
    }

    /// <summary>
    /// Footer values for Excel export. The percentage column gets the same recomputed string as the
    /// on-screen footer, and every other column passes its computed aggregate value through
    /// unchanged.
    /// </summary>
    private void ExcelAggregateTemplateInfoHandler(ExcelAggregateEventArgs args)
    {
        if (args.Column.Field.Equals("PercentualVariacao"))
        {
            args.Cell.Value = Grid_PercentualVariacaoCustomSummary();
        }
        else
        {
            args.Cell.Value = args.Value;
        }
    }

    private async Task BtExportarXlsClick()
    {
        // The file name holds the start day and the full end date with hyphens, because slashes
        // cannot appear in file names; it ends with .xlsx. IncludeTemplateColumn keeps the
        // percentage column, which uses a cell template, in the export.
        ExcelExportProperties excelExportProperties = new()
        {
            FileName = $"FlutuacaoLimiteCompra_{SelectedFilter.DataInicial:dd}_a_{SelectedFilter.DataFinal:dd-MM-yyyy}.xlsx",
            ExportType = Syncfusion.Blazor.Grids.ExportType.AllPages,
            IncludeTemplateColumn = true
        };

        // Uses the captured Grid reference, so the export follows the grid's current rows, sorting
        // and filtering settings.
        await Grid.ExportToExcelAsync(excelExportProperties);
    }

    private void PdfAggregateTemplateInfoHandler(PdfAggregateEventArgs args)
    {
        if (args.Column.Field.Equals("PercentualVariacao"))
        {
            args.Cell.Value = Grid_PercentualVariacaoCustomSummary();
        }
        else
        {
            args.Cell.Value = args.Value;
        }
    }

    private async Task BtExportarPdfClick()
    {
        // The PDF header line repeats the breadcrumb's store list and period, since the exported
        // file carries no page chrome.
        List<PdfHeaderFooterContent> headerContents =
        [
            new PdfHeaderFooterContent
            {
                Type = ContentType.Text,
                Value = $"Loja: {NumeroLoja} | Período: {SelectedFilter.DataInicial:dd} a {SelectedFilter.DataFinal:dd/MM/yyyy}",
                Position = new PdfPosition { X = 0, Y = 0 },
                Style = new PdfContentStyle { TextBrushColor = "#000000", FontSize = 9 }
            }
        ];
        // A 20-unit band at the very top of each page holds the single text line defined above.
        PdfHeader header = new() { FromTop = 0, Height = 20, Contents = headerContents };

        // The file name follows the Excel pattern, with the start day and the hyphenated end date,
        // and ends with .pdf. AllPages, IncludeTemplateColumn and the header are set the same way
        // as for the Excel export.
        PdfExportProperties pdfExportProperties = new()
        {
            FileName = $"FlutuacaoLimiteCompra_{SelectedFilter.DataInicial:dd}_a_{SelectedFilter.DataFinal:dd-MM-yyyy}.pdf",
            ExportType = Syncfusion.Blazor.Grids.ExportType.AllPages,
            PageOrientation = PageOrientation.Landscape,
            IncludeTemplateColumn = true,
            Header = header
        };

        // Exports through the captured Grid; the footer values come from
        // PdfAggregateTemplateInfoHandler.
        await Grid.ExportToPdfAsync(pdfExportProperties);
    }

    #nullable restore
}
}
#pragma warning restore 1591

/*
 * Renders the data-entry list page entirely in C# through BuildRenderTree: a period header, a
 * progress bar, a delete dialog, a filter dialog, a toolbar and a grid of EntradaDadoOutputDTO
 * rows. OnInitializedAsync loads the auxiliary dropdown lists and the store list, restores or
 * seeds the filter kept in browser session storage under "filtroEntradaDado", and then calls
 * Filtrar. Filtrar is the only method that replaces Data and recomputes the Ocorrencia flag. Row
 * selection events refresh SelectedDataItens, and the toolbar visibility rules and bulk actions
 * (Gerar, Abrir, Reabrir, Excluir, Conferir) all read that list. Generating and reopening call the
 * gerencial or financeiro demonstrativo service chosen by the row's Layout ("E" or "F") and patch
 * Status locally before refreshing the grid, while deleting reloads the whole list through
 * Filtrar.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Extensions;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.SplitButtons;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using GridTextAlign = Syncfusion.Blazor.Grids.TextAlign;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.EntradaDado
{
    /// <summary>
    /// A user in either listed role may open the page. It is reached at /EntradaDado, and the
    /// toolbar buttons navigate to sibling routes under that path.
    /// </summary>
    [Authorize(Roles = "Admin, ApuracaoEditar")]
    [Route("/EntradaDado")]
    public class Index : ComponentBase
    {
        // ---------------------------------------------------------------------
        //         I N J E C T I O N  |  D E P E N D Y  |  I N V E R S I O N
        // ---------------------------------------------------------------------
        [Inject] private IEmpresaApiService _empresaApiService { get; set; } = default!;
        /// <summary>
        /// Used for rows whose Layout is "F": PostAsync when generating, and DeleteAsync when
        /// reopening.
        /// </summary>
        [Inject] private IDemonstrativoFinanceiroApiService _demonstraticoFinanceiroApiService { get; set; } = default!;
        /// <summary>
        /// Used for rows whose Layout is "E": PostAsync when generating, and DeleteAsync when
        /// reopening.
        /// </summary>
        [Inject] private IDemonstrativoGerencialApiService _demonstraticoGerencialApiService { get; set; } = default!;
        /// <summary>
        /// Filtrar calls GetAsync with the current filter to load the grid, and
        /// BtExcluirConfirmarClick calls DeleteAsync with each selected Id.
        /// </summary>
        [Inject] private IEntradaDadoApiService _entradaDadoApiService { get; set; } = default!;
        /// <summary>
        /// Every outcome is reported through toasts. Most handlers catch their exceptions and show
        /// the message here, so the exception does not reach the renderer.
        /// </summary>
        [Inject] private NotificationAppService _notificationAppService { get; set; } = default!;
        /// <summary>
        /// Every NavigateTo call in this class passes forceLoad false and replace false. Navigation
        /// therefore stays client-side and adds a browser history entry.
        /// </summary>
        [Inject] NavigationManager _navigation { get; set; } = default!;
        /// <summary>
        /// Serves the session-storage helpers and the window.open call. Every use dereferences it
        /// with the null-forgiving operator.
        /// </summary>
        [Inject] IJSRuntime? _js { get; set; } = default!;

        // ---------------
        //         G R I D

        // Rererência Grid
        SfGrid<EntradaDadoOutputDTO>? Grid;

        // Dados da Grid
        private List<EntradaDadoOutputDTO> Data { get; set; } = [];
        /// <summary>
        /// The grid's selected records. The selection handlers replace this list wholesale on every
        /// select and deselect. It starts empty, so the visibility checks can read Count before any
        /// row is chosen. It is cleared after a deletion.
        /// </summary>
        private List<EntradaDadoOutputDTO> SelectedDataItens { get; set; } = [];
        /// <summary>
        /// Set by Filtrar to true when the Ocorrencia values of the loaded rows add up to anything
        /// other than zero. It controls whether the occurrence-correction menu is visible.
        /// </summary>
        private bool Ocorrencia { get; set; } = false;

        // ------------------
        //         F I L T R O

        private EntradaDadoFilter SelectedFilter = new();

        // Auxiliares de filtro
        private IEnumerable<EntradaDadoAuxiliaryData> DataLayout { get; set; } = default!;
        /// <summary>
        /// Feeds the Layout dropdown in the filter dialog. DataLayout, the other list, feeds the
        /// Layout column's filter menu in the grid.
        /// </summary>
        private IEnumerable<EntradaDadoAuxiliaryData> DataLayoutAll { get; set; } = default!;
        /// <summary>
        /// Feeds the Status column's filter menu in the grid. DataStatusAll feeds the dialog
        /// dropdown instead.
        /// </summary>
        private IEnumerable<EntradaDadoAuxiliaryData> DataStatus { get; set; } = default!;
        /// <summary>
        /// Feeds the Status dropdown in the filter dialog.
        /// </summary>
        private IEnumerable<EntradaDadoAuxiliaryData> DataStatusAll { get; set; } = default!;
        /// <summary>
        /// The store list for the store selector in the filter dialog. It is assigned only when the
        /// empresa service call in OnInitializedAsync succeeds.
        /// </summary>
        private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; } = default!;

        // ------------------
        //         D I A L O G

        // Referência DialogBox
        private DialogBox? DgExcluir;
        /// <summary>
        /// The dialog references are captured during rendering and are null until the first render
        /// completes. The handlers that call Exibir or Ocultar on them depend on the page having
        /// rendered.
        /// </summary>
        private DialogBox? DgFiltrar;

        /// <summary>
        /// Starts as a detached instance. The CustomValidation component captured in CamposFiltro
        /// replaces it when the filter form renders, and ValidarCustom writes its errors through
        /// whichever instance is current.
        /// </summary>
        private CustomValidation customValidation = new();

        // ---------------
        //         P R O G R E S S B A R

        private bool progressBar = false;

        // ---------------------------------------------------------------------
        //         L A Y O U T
        // ---------------------------------------------------------------------
        /// <summary>
        /// Monta a página: cabeçalho, diálogos, barra de ferramentas e grid
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Cabeçalho
            builder.OpenElement(0, "div");
            // Sequence numbers are literal constants tied to each source position, so the diffing
            // algorithm can match frames between renders. Every nested RenderFragment lambda
            // starts its own numbering from 0.
            builder.AddAttribute(1, "class", "breadcrumb-page");
            builder.OpenElement(2, "span");
            builder.AddMarkupContent(3, "Apuração de Resultado | ");
            builder.AddMarkupContent(4, "<b>Entrada de Dados</b> | Período: ");
            builder.OpenElement(5, "b");
            // Both period bounds are formatted as abbreviated month and year in the current
            // culture. They read straight from SelectedFilter, so dialog edits appear here on the
            // next render even before the filter is confirmed.
            builder.AddContent(6, SelectedFilter.PeriodoInicial.ToString("MMM yyyy"));
            builder.CloseElement();
            builder.AddContent(7, " a ");
            builder.OpenElement(8, "b");
            builder.AddContent(9, SelectedFilter.PeriodoFinal.ToString("MMM yyyy"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // OnInitializedAsync awaits, so Blazor renders once while progressBar is true and
            // again after the finally block clears it. That is what shows and then hides the bar.
            builder.OpenComponent<ProgressBar>(10);
            builder.AddComponentParameter(11, "Exibir", progressBar);
            builder.CloseComponent();

            // Diálogo de exclusão
            builder.OpenComponent<DialogBox>(12);
            builder.AddComponentParameter(13, "Tipo", EDialogBoxType.Danger);
            builder.AddComponentParameter(14, "Titulo", "Atenção!");
            // Creating the callbacks with this component as receiver makes Blazor re-render the
            // page after each handler finishes. That is how the toolbar and grid changes become
            // visible.
            builder.AddComponentParameter(15, "OnCancelarClick", EventCallback.Factory.Create(this, BtExcluirCancelarClick));
            builder.AddComponentParameter(16, "OnConfirmarClick", EventCallback.Factory.Create(this, BtExcluirConfirmarClick));
            builder.AddComponentParameter(17, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<div>Confirma exclusão?</div>")));
            // The Excluir toolbar button opens this dialog through DgExcluir.
            // BtExcluirConfirmarClick closes it in its finally block, so the dialog closes even
            // when a deletion throws.
            builder.AddComponentReferenceCapture(18, reference => DgExcluir = (DialogBox)reference);
            builder.CloseComponent();

            // Diálogo de filtro
            builder.OpenComponent<DialogBox>(19);
            builder.AddComponentParameter(20, "Tipo", EDialogBoxType.Filtrar);
            builder.AddComponentParameter(21, "Titulo", "Filtrar");
            builder.AddComponentParameter(22, "Width", "500px");
            builder.AddComponentParameter(23, "OnCancelarClick", EventCallback.Factory.Create(this, BtFiltrarCancelarClick));
            builder.AddComponentParameter(24, "OnConfirmarClick", EventCallback.Factory.Create(this, BtFiltrarConfirmarClick));
            // The dialog body is FormularioFiltro. Its fields write straight into SelectedFilter
            // while the dialog is open, and the grid reloads only when Confirmar runs
            // BtFiltrarConfirmarClick.
            builder.AddComponentParameter(25, "ChildContent", (RenderFragment)FormularioFiltro);
            builder.AddComponentReferenceCapture(26, reference => DgFiltrar = (DialogBox)reference);
            builder.CloseComponent();

            // Barra de ferramentas
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "toolbar-container");
            builder.OpenComponent<SfToolbar>(29);
            builder.AddComponentParameter(30, "Width", "100%");
            // ToolbarItems wraps ItensToolbar, so each AdicionarItemToolbar call inside it adds
            // one ToolbarItem to this toolbar.
            builder.AddComponentParameter(31, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<ToolbarItems>(0);
                toolbar.AddComponentParameter(1, "ChildContent", (RenderFragment)ItensToolbar);
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // Grid
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "grid-container");
            builder.OpenComponent<SfGrid<EntradaDadoOutputDTO>>(34);
            // Filtrar assigns a new list, so the next render gives the grid a new reference.
            // Changes to Status made in place on existing rows need an explicit Grid.Refresh
            // instead.
            builder.AddComponentParameter(35, "DataSource", Data);
            // The grid is as tall as the viewport minus 215 pixels. For example, a 1000px-high
            // viewport gives a 785px grid.
            builder.AddComponentParameter(36, "Height", "calc(100vh - 215px) !important");
            builder.AddComponentParameter(37, "Width", "100%");
            // Paging is off, so every row returned by Filtrar sits in one scrolling grid. Sorting,
            // filtering, resizing and reordering work on that loaded list.
            builder.AddComponentParameter(38, "AllowPaging", false);
            builder.AddComponentParameter(39, "AllowSorting", true);
            builder.AddComponentParameter(40, "AllowFiltering", true);
            builder.AddComponentParameter(41, "AllowResizing", true);
            builder.AddComponentParameter(42, "AllowReordering", true);
            builder.AddComponentParameter(43, "AllowSelection", true);
            builder.AddComponentParameter(44, "ChildContent", (RenderFragment)ConteudoGrid);
            // The captured Grid is used by the selection handlers to read selected records and by
            // the generate and reopen actions to refresh the grid.
            builder.AddComponentReferenceCapture(45, reference => Grid = (SfGrid<EntradaDadoOutputDTO>)reference);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Campos do diálogo de filtro
        /// </summary>
        private void FormularioFiltro(RenderTreeBuilder builder)
        {
            // EditForm builds its EditContext from SelectedFilter. OnInitializedAsync may replace
            // SelectedFilter with a deserialized instance, and the form then receives the new
            // model on the next render.
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Model", SelectedFilter);
            // The EditContext argument is ignored. The form body is always CamposFiltro.
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment<EditContext>)(context => CamposFiltro));
            builder.CloseComponent();
        }

        private void CamposFiltro(RenderTreeBuilder builder)
        {
            // The captured component replaces the initial customValidation instance. Its errors
            // appear in the ValidationMessage components below, which are matched to it by field
            // name.
            builder.OpenComponent<CustomValidation>(0);
            builder.AddComponentReferenceCapture(1, reference => customValidation = (CustomValidation)reference);
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");

            // Lojas
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-12 mt-2");
            // Lists DataLoja with the state, municipality and neighbourhood columns turned off.
            // OnSelecting receives the current LojasId, which holds either the active stores
            // chosen by default or the ids restored from session storage.
            builder.OpenComponent<SelectedLoja>(6);
            builder.AddComponentParameter(7, "Data", DataLoja);
            builder.AddComponentParameter(8, "Height", "200px");
            builder.AddComponentParameter(9, "VisibleEstado", false);
            builder.AddComponentParameter(10, "VisibleMunicipio", false);
            builder.AddComponentParameter(11, "VisibleBairro", false);
            builder.AddComponentParameter(12, "OnSelecting", SelectedFilter.LojasId);
            // OnSelectedLoja overwrites SelectedFilter.LojasId with the ids of the stores picked
            // here.
            builder.AddComponentParameter(13, "OnSelected", EventCallback.Factory.Create<List<EmpresaLojaOutputDTO>>(this, OnSelectedLoja));
            builder.CloseComponent();
            // Shows the "Selecione uma loja." message that ValidarCustom registers under the key
            // "LojasId". The key must keep matching the LojasId property named in this For
            // expression.
            builder.OpenComponent<ValidationMessage<List<int>>>(14);
            builder.AddComponentParameter(15, "For", (Expression<Func<List<int>>>)(() => SelectedFilter.LojasId));
            builder.CloseComponent();
            builder.CloseElement();

            // Layout
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-12 mt-2");
            // Bound two-way through Value, ValueChanged and ValueExpression. Each pick is written
            // into SelectedFilter.Layout at once, before Confirmar is pressed.
            builder.OpenComponent<SfDropDownList<string, EntradaDadoAuxiliaryData>>(18);
            builder.AddComponentParameter(19, "PopupHeight", "230px");
            builder.AddComponentParameter(20, "DataSource", DataLayoutAll);
            builder.AddComponentParameter(21, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(22, "Placeholder", "Layout:");
            builder.AddComponentParameter(23, "Value", SelectedFilter.Layout);
            builder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedFilter.Layout = value));
            builder.AddComponentParameter(25, "ValueExpression", (Expression<Func<string>>)(() => SelectedFilter.Layout));
            // CamposDropDownComImagem maps the item properties used for text, value and icon. The
            // Status dropdown below shares the same mapping.
            builder.AddComponentParameter(26, "ChildContent", (RenderFragment)CamposDropDownComImagem);
            builder.CloseComponent();
            builder.CloseElement();

            // Status
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "col-12 mt-2");
            // Uses the same binding pattern as the Layout dropdown, writing each pick into
            // SelectedFilter.Status at once and reading its items from DataStatusAll.
            builder.OpenComponent<SfDropDownList<string, EntradaDadoAuxiliaryData>>(29);
            builder.AddComponentParameter(30, "PopupHeight", "230px");
            builder.AddComponentParameter(31, "DataSource", DataStatusAll);
            builder.AddComponentParameter(32, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(33, "Placeholder", "Status:");
            builder.AddComponentParameter(34, "Value", SelectedFilter.Status);
            builder.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedFilter.Status = value));
            builder.AddComponentParameter(36, "ValueExpression", (Expression<Func<string>>)(() => SelectedFilter.Status));
            builder.AddComponentParameter(37, "ChildContent", (RenderFragment)CamposDropDownComImagem);
            builder.CloseComponent();
            builder.CloseElement();

            // Período
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "col-12");
            // With Start and Depth both set to Year, the calendar opens on the year view and stops
            // at months, so only month-level ranges are picked. The MMM yyyy format matches the
            // page header.
            builder.OpenComponent<SfDateRangePicker<DateTime>>(40);
            builder.AddComponentParameter(41, "Format", "MMM yyyy");
            builder.AddComponentParameter(42, "Start", CalendarView.Year);
            builder.AddComponentParameter(43, "Depth", CalendarView.Year);
            builder.AddComponentParameter(44, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(45, "Placeholder", "Período:");
            builder.AddComponentParameter(46, "StartDate", SelectedFilter.PeriodoInicial);
            builder.AddComponentParameter(47, "StartDateChanged", EventCallback.Factory.Create<DateTime>(this, value => SelectedFilter.PeriodoInicial = value));
            builder.AddComponentParameter(48, "StartDateExpression", (Expression<Func<DateTime>>)(() => SelectedFilter.PeriodoInicial));
            builder.AddComponentParameter(49, "EndDate", SelectedFilter.PeriodoFinal);
            builder.AddComponentParameter(50, "EndDateChanged", EventCallback.Factory.Create<DateTime>(this, value => SelectedFilter.PeriodoFinal = value));
            builder.AddComponentParameter(51, "EndDateExpression", (Expression<Func<DateTime>>)(() => SelectedFilter.PeriodoFinal));
            builder.CloseComponent();
            // This is the only period message, and it is bound to PeriodoInicial. ValidarCustom
            // files an unset PeriodoFinal under that key too, so both errors appear here.
            builder.OpenComponent<ValidationMessage<DateTime>>(52);
            builder.AddComponentParameter(53, "For", (Expression<Func<DateTime>>)(() => SelectedFilter.PeriodoInicial));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Maps the dropdown fields to the Descricao, Id and Image properties of
        /// EntradaDadoAuxiliaryData. It is static because it reads no instance state.
        /// </summary>
        private static void CamposDropDownComImagem(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DropDownListFieldSettings>(0);
            builder.AddComponentParameter(1, "Text", "Descricao");
            builder.AddComponentParameter(2, "Value", "Id");
            builder.AddComponentParameter(3, "IconCss", "Image");
            builder.CloseComponent();
        }

        /// <summary>
        /// Itens da barra de ferramentas
        /// </summary>
        private void ItensToolbar(RenderTreeBuilder builder)
        {
            // Each region gives its own scope to the fixed sequence numbers 0 to 4 inside
            // AdicionarItemToolbar. Without regions, consecutive calls would emit the same numbers
            // at one level and confuse diffing.
            builder.OpenRegion(0);
            // Passing null as the text gives an icon-only button. This one goes back to the root
            // route.
            AdicionarItemToolbar(builder, "Voltar",
                BotaoToolbar("e-outline e-custom", "bar bar-voltar", null, EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/", false, false))));
            builder.CloseRegion();

            builder.OpenRegion(1);
            // Always visible, and it does not depend on the selection. It navigates to the page
            // that creates an entry.
            AdicionarItemToolbar(builder, "Cria movimento de dados da loja informada.",
                BotaoToolbar("e-outline e-custom", "bar bar-criar", "Criar", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/EntradaDado/Criar", false, false))));
            builder.CloseRegion();

            builder.OpenRegion(2);
            // Shown only under the multi-row rule in VisualizarBtGerar. A single row is generated
            // through the row's own Gerar command instead.
            AdicionarItemToolbar(builder, "Processa os dados conforme plano de contas e gera o demonstrativo.",
                BotaoToolbar("e-outline e-custom", "bar bar-gerar", "Gerar", EventCallback.Factory.Create<MouseEventArgs>(this, BtGerarClick)),
                VisualizarBtGerar());
            builder.CloseRegion();

            builder.OpenRegion(3);
            // Shown only when exactly one selected row has a status other than "F". See
            // VisualizarBtAbrir.
            AdicionarItemToolbar(builder, "Abre movimento de dados da loja selecionada.",
                BotaoToolbar("e-outline e-custom", "bar bar-abrir", "Abrir", EventCallback.Factory.Create<MouseEventArgs>(this, BtAbrirClick)),
                VisualizarBtAbrir());
            builder.CloseRegion();

            builder.OpenRegion(4);
            // Shown when the selection holds at least one row whose status is not "A". See
            // VisualizarBtReabrir.
            AdicionarItemToolbar(builder, "Reabre movimento de dados da loja selecionada.",
                BotaoToolbar("e-outline e-custom", "bar bar-reabrir", "Reabrir", EventCallback.Factory.Create<MouseEventArgs>(this, BtReabrirClick)),
                VisualizarBtReabrir());
            builder.CloseRegion();

            builder.OpenRegion(5);
            // Clicking only opens the confirmation dialog. The deletion itself runs in
            // BtExcluirConfirmarClick after the user confirms.
            AdicionarItemToolbar(builder, "Excluir",
                BotaoToolbar("e-outline e-danger e-custom", "bar bar-excluir", "Excluir", EventCallback.Factory.Create<MouseEventArgs>(this, () => DgExcluir!.Exibir())),
                VisualizarBtExcluir());
            builder.CloseRegion();

            builder.OpenRegion(6);
            // Always visible. It navigates to the import page.
            AdicionarItemToolbar(builder, "Cria movimento de dados da(s) loja(s) informada(s) e Importa dados Gerenciais e Financeiros do LORDETRA Master.",
                BotaoToolbar("e-outline e-custom", "bar bar-importar", "Importar", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/EntradaDado/Importar", false, false))));
            builder.CloseRegion();

            builder.OpenRegion(7);
            // Visible whenever the selection is not empty. For example, with three rows selected
            // the button shows, and BtConferirClick opens only the first of them.
            AdicionarItemToolbar(builder, "Permite a conferência dos dados que compõem o movimento selecionado.",
                BotaoToolbar("e-outline e-custom", "bar bar-conferir", "Conferir", EventCallback.Factory.Create<MouseEventArgs>(this, BtConferirClick)),
                !(SelectedDataItens?.Count == 0));
            builder.CloseRegion();

            builder.OpenRegion(8);
            // Opens the filter dialog. The dialog fields edit SelectedFilter directly.
            AdicionarItemToolbar(builder, "Filtrar",
                BotaoToolbar("e-outline e-custom", "bar bar-filtrar", "Filtrar", EventCallback.Factory.Create<MouseEventArgs>(this, () => DgFiltrar!.Exibir())));
            builder.CloseRegion();

            builder.OpenRegion(9);
            // Visible only while Ocorrencia is true, that is, when the rows last loaded by Filtrar
            // report occurrences.
            AdicionarItemToolbar(builder, "Vínculo entre LORDETRA Master e LORDETRA Controller.", MenuOcorrencia, Ocorrencia);
            builder.CloseRegion();

            builder.OpenRegion(10);
            // This button and the two after it use ItemAlign.Right, so they group at the right end
            // of the toolbar.
            AdicionarItemToolbar(builder, "Demonstrativo Gerencial",
                BotaoToolbar("e-outline e-custom", "bar-gerencial", null, EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Demonstrativo/Gerencial", false, false))),
                align: ItemAlign.Right);
            builder.CloseRegion();

            builder.OpenRegion(11);
            AdicionarItemToolbar(builder, "Demonstrativo Financeiro",
                BotaoToolbar("e-outline e-custom", "bar-financeiro", null, EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Demonstrativo/Financeiro", false, false))),
                align: ItemAlign.Right);
            builder.CloseRegion();

            builder.OpenRegion(12);
            // The window.open call is discarded without being awaited. The click returns at once,
            // and any interop failure is not observed here.
            AdicionarItemToolbar(builder, "Ajuda",
                BotaoToolbar("e-outline e-custom", "bar bar-ajuda", null, EventCallback.Factory.Create<MouseEventArgs>(this, () => { _ = _js!.InvokeVoidAsync("window.open", "https://ajuda.example/?docs=entrada-de-dados"); })),
                align: ItemAlign.Right);
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps a button or menu fragment in a ToolbarItem with a tooltip. Visibility defaults to
        /// true and alignment to left unless the caller passes other values.
        /// </summary>
        private static void AdicionarItemToolbar(RenderTreeBuilder builder, string tooltip, RenderFragment template, bool visible = true, ItemAlign align = ItemAlign.Left)
        {
            builder.OpenComponent<ToolbarItem>(0);
            builder.AddComponentParameter(1, "TooltipText", tooltip);
            builder.AddComponentParameter(2, "Visible", visible);
            builder.AddComponentParameter(3, "Align", align);
            builder.AddComponentParameter(4, "Template", template);
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns a fragment that renders the SfButton only when the toolbar invokes it. The
        /// ChildContent frame is added only when texto is not null, which is how the icon-only
        /// buttons are built.
        /// </summary>
        private static RenderFragment BotaoToolbar(string cssClass, string iconCss, string? texto, EventCallback<MouseEventArgs> onClick) => builder =>
        {
            builder.OpenComponent<SfButton>(0);
            builder.AddComponentParameter(1, "CssClass", cssClass);
            builder.AddComponentParameter(2, "IconCss", iconCss);
            builder.AddComponentParameter(3, "OnClick", onClick);
            if (texto is not null)
            {
                builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, texto)));
            }
            builder.CloseComponent();
        };

        /// <summary>
        /// Menu para correção de ocorrências
        /// </summary>
        private static void MenuOcorrencia(RenderTreeBuilder builder)
        {
            // A static dropdown button with two entries whose Url values open the Gerencial and
            // Financeiro occurrence pages. It needs no callbacks because each entry navigates by
            // its own link.
            builder.OpenComponent<SfDropDownButton>(0);
            builder.AddComponentParameter(1, "Content", "Corrigir Ocorrência(s)");
            builder.AddComponentParameter(2, "CssClass", "e-outline e-info e-custom");
            builder.AddComponentParameter(3, "IconCss", "bar bar-ocorrencia");
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(button =>
            {
                button.OpenComponent<DropDownMenuItems>(0);
                button.AddComponentParameter(1, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<DropDownMenuItem>(0);
                    items.AddComponentParameter(1, "Text", "Gerencial");
                    items.AddComponentParameter(2, "IconCss", "bar bar-item-gerencial");
                    items.AddComponentParameter(3, "Url", "/EntradaDado/Ocorrencia/Gerencial");
                    items.CloseComponent();
                    items.OpenComponent<DropDownMenuItem>(4);
                    items.AddComponentParameter(5, "Text", "Financeiro");
                    items.AddComponentParameter(6, "IconCss", "bar bar-item-financeiro");
                    items.AddComponentParameter(7, "Url", "/EntradaDado/Ocorrencia/Financeiro");
                    items.CloseComponent();
                }));
                button.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Configurações, eventos, colunas e totais da grid
        /// </summary>
        private void ConteudoGrid(RenderTreeBuilder builder)
        {
            // Multiple row selection is what lets the bulk Gerar, Reabrir and Excluir loops
            // receive more than one record. Each selection change raises RowSelected or
            // RowDeselected.
            builder.OpenComponent<GridSelectionSettings>(0);
            builder.AddComponentParameter(1, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Row);
            builder.AddComponentParameter(2, "Type", Syncfusion.Blazor.Grids.SelectionType.Multiple);
            builder.CloseComponent();

            // Menu filtering is the mode in which the FilterTemplate fragments on the Layout and
            // Status columns are shown.
            builder.OpenComponent<GridFilterSettings>(3);
            builder.AddComponentParameter(4, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
            builder.CloseComponent();

            // Connects selection changes to GridRowSelect and GridRowDeselect, which keep
            // SelectedDataItens in step, and connects the per-row command buttons to
            // OnCommandClicked.
            builder.OpenComponent<GridEvents<EntradaDadoOutputDTO>>(5);
            builder.AddComponentParameter(6, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<EntradaDadoOutputDTO>>(this, GridRowSelect));
            builder.AddComponentParameter(7, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<EntradaDadoOutputDTO>>(this, GridRowDeselect));
            builder.AddComponentParameter(8, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<EntradaDadoOutputDTO>>(this, OnCommandClicked));
            builder.CloseComponent();

            // Shown when Data is empty, for example when Filtrar returned no rows for the filter.
            builder.OpenComponent<GridTemplates>(9);
            builder.AddComponentParameter(10, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
                empty.AddMarkupContent(0, "<div class=\"grid-no-data\">Não há dados para exibir</div>")));
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(11);
            builder.AddComponentParameter(12, "ChildContent", (RenderFragment)ColunasGrid);
            builder.CloseComponent();

            // The footer counts Id and sums Registro and Ocorrencia over the grid rows. For
            // example, three rows with Ocorrencia 0, 2 and 5 give a count of 3 and an Ocorrencia
            // total of 7.
            builder.OpenComponent<GridAggregates>(13);
            builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(aggregates =>
            {
                aggregates.OpenComponent<GridAggregate>(0);
                aggregates.AddComponentParameter(1, "ChildContent", (RenderFragment)(aggregate =>
                {
                    aggregate.OpenComponent<GridAggregateColumns>(0);
                    aggregate.AddComponentParameter(1, "ChildContent", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<GridAggregateColumn>(0);
                        columns.AddComponentParameter(1, "Field", "Id");
                        columns.AddComponentParameter(2, "Type", AggregateType.Count);
                        columns.AddComponentParameter(3, "Format", "d4");
                        columns.CloseComponent();
                        columns.OpenComponent<GridAggregateColumn>(4);
                        columns.AddComponentParameter(5, "Field", "Registro");
                        columns.AddComponentParameter(6, "Type", AggregateType.Sum);
                        columns.AddComponentParameter(7, "Format", "d4");
                        columns.CloseComponent();
                        columns.OpenComponent<GridAggregateColumn>(8);
                        columns.AddComponentParameter(9, "Field", "Ocorrencia");
                        columns.AddComponentParameter(10, "Type", AggregateType.Sum);
                        columns.AddComponentParameter(11, "Format", "d4");
                        columns.CloseComponent();
                    }));
                    aggregate.CloseComponent();
                }));
                aggregates.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void ColunasGrid(RenderTreeBuilder builder)
        {
            // Ações
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "HeaderText", "Ações");
            builder.AddComponentParameter(2, "TextAlign", GridTextAlign.Center);
            builder.AddComponentParameter(3, "Width", "100");
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(column =>
            {
                // Two buttons per row, with IDs "BtVisualizar" and "BtGerar". OnCommandClicked
                // dispatches on these exact strings, so renaming one means changing both places.
                column.OpenComponent<GridCommandColumns>(0);
                column.AddComponentParameter(1, "ChildContent", (RenderFragment)(commands =>
                {
                    commands.OpenComponent<GridCommandColumn>(0);
                    commands.AddComponentParameter(1, "ID", "BtVisualizar");
                    commands.AddComponentParameter(2, "ButtonOption", new CommandButtonOptions { CssClass = "e-outline e-custom", IconCss = "icon-grid icon-grid-bt-visualizar" });
                    commands.AddComponentParameter(3, "Title", "Visualizar");
                    commands.CloseComponent();
                    commands.OpenComponent<GridCommandColumn>(4);
                    commands.AddComponentParameter(5, "ID", "BtGerar");
                    commands.AddComponentParameter(6, "ButtonOption", new CommandButtonOptions { CssClass = "e-outline e-custom", IconCss = "icon-grid icon-grid-bt-gerar" });
                    commands.AddComponentParameter(7, "Title", "Gerar");
                    commands.CloseComponent();
                }));
                column.CloseComponent();
            }));
            builder.CloseComponent();

            // ID
            builder.OpenComponent<GridColumn>(5);
            // Marks Id as the grid's primary-key field. BtReabrirClick also matches rows in Data
            // by Id.
            builder.AddComponentParameter(6, "Field", "Id");
            builder.AddComponentParameter(7, "IsPrimaryKey", true);
            builder.AddComponentParameter(8, "HeaderText", "ID");
            builder.AddComponentParameter(9, "Format", "d10");
            builder.AddComponentParameter(10, "Width", "90");
            builder.AddComponentParameter(11, "HeaderTextAlign", GridTextAlign.Center);
            builder.AddComponentParameter(12, "TextAlign", GridTextAlign.Center);
            builder.AddComponentParameter(13, "AllowFiltering", false);
            builder.CloseComponent();

            // Loja
            builder.OpenComponent<GridColumn>(14);
            // The Equal operator makes the menu filter keep only rows whose store number matches
            // the entered value exactly.
            builder.AddComponentParameter(15, "Field", "NumeroLoja");
            builder.AddComponentParameter(16, "HeaderText", "Loja");
            builder.AddComponentParameter(17, "Width", "80");
            builder.AddComponentParameter(18, "HeaderTextAlign", GridTextAlign.Center);
            builder.AddComponentParameter(19, "TextAlign", GridTextAlign.Center);
            builder.AddComponentParameter(20, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Equal });
            builder.CloseComponent();

            // Período
            builder.OpenComponent<GridColumn>(21);
            // Shown as month and year only. Filtering is off for this column, because the period
            // is already chosen in the filter dialog.
            builder.AddComponentParameter(22, "Field", "Periodo");
            builder.AddComponentParameter(23, "HeaderText", "Período");
            builder.AddComponentParameter(24, "Format", "MM/yyyy");
            builder.AddComponentParameter(25, "Width", "80");
            builder.AddComponentParameter(26, "HeaderTextAlign", GridTextAlign.Center);
            builder.AddComponentParameter(27, "TextAlign", GridTextAlign.Center);
            builder.AddComponentParameter(28, "AllowFiltering", false);
            builder.CloseComponent();

            // Layout
            builder.OpenComponent<GridColumn>(29);
            // The cell template casts the row context to the DTO and renders the output of
            // MarkupHtml.LayoutIcon for its Layout value.
            builder.AddComponentParameter(30, "Field", "Layout");
            builder.AddComponentParameter(31, "HeaderText", "Layout");
            builder.AddComponentParameter(32, "Width", "100");
            builder.AddComponentParameter(33, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Equal });
            builder.AddComponentParameter(34, "Template", (RenderFragment<object>)(context => cell =>
                cell.AddContent(0, MarkupHtml.LayoutIcon((context as EntradaDadoOutputDTO)!.Layout))));
            // The lambda reads DataLayout each time the filter menu renders, not when the column
            // is built.
            builder.AddComponentParameter(35, "FilterTemplate", FiltroDropDown("Layout", () => DataLayout));
            builder.CloseComponent();

            // Status
            builder.OpenComponent<GridColumn>(36);
            // Uses the same pattern as Layout: MarkupHtml.StatusEntradaDadoIcon renders the cell,
            // and FiltroDropDown over DataStatus supplies the filter menu.
            builder.AddComponentParameter(37, "Field", "Status");
            builder.AddComponentParameter(38, "HeaderText", "Status");
            builder.AddComponentParameter(39, "Width", "100");
            builder.AddComponentParameter(40, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Equal });
            builder.AddComponentParameter(41, "Template", (RenderFragment<object>)(context => cell =>
                cell.AddContent(0, MarkupHtml.StatusEntradaDadoIcon((context as EntradaDadoOutputDTO)!.Status))));
            builder.AddComponentParameter(42, "FilterTemplate", FiltroDropDown("Status", () => DataStatus));
            builder.CloseComponent();

            // Registro(s)
            builder.OpenComponent<GridColumn>(43);
            builder.AddComponentParameter(44, "Field", "Registro");
            builder.AddComponentParameter(45, "HeaderText", "Registro(s)");
            builder.AddComponentParameter(46, "Format", "d6");
            builder.AddComponentParameter(47, "Width", "100");
            builder.AddComponentParameter(48, "HeaderTextAlign", GridTextAlign.Center);
            builder.AddComponentParameter(49, "TextAlign", GridTextAlign.Center);
            builder.AddComponentParameter(50, "AllowFiltering", false);
            builder.CloseComponent();

            // Ocorrência(s)
            builder.OpenComponent<GridColumn>(51);
            // Occurrence counts are shown zero-padded, and rows with a positive count are
            // highlighted.
            builder.AddComponentParameter(52, "Field", "Ocorrencia");
            builder.AddComponentParameter(53, "HeaderText", "Ocorrência(s)");
            builder.AddComponentParameter(54, "Format", "d6");
            builder.AddComponentParameter(55, "Width", "100");
            builder.AddComponentParameter(56, "HeaderTextAlign", GridTextAlign.Center);
            builder.AddComponentParameter(57, "TextAlign", GridTextAlign.Center);
            builder.AddComponentParameter(58, "AllowFiltering", false);
            builder.AddComponentParameter(59, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = (context as EntradaDadoOutputDTO)!;
                // Both branches use ToString("d6"), so 7 becomes "000007" either way. Only a
                // positive count adds the text-info wrapper, and the return keeps the plain branch
                // from also running.
                if (item.Ocorrencia > 0)
                {
                    cell.OpenElement(0, "span");
                    cell.AddAttribute(1, "class", "text-info");
                    cell.OpenElement(2, "span");
                    cell.AddContent(3, item.Ocorrencia.ToString("d6"));
                    cell.CloseElement();
                    cell.CloseElement();
                    return;
                }
                cell.AddContent(4, item.Ocorrencia.ToString("d6"));
            }));
            builder.CloseComponent();

            // Data/Hora Importação
            builder.OpenComponent<GridColumn>(60);
            // The import timestamp is shown as day/month/year followed by 24-hour time with
            // seconds.
            builder.AddComponentParameter(61, "Field", "DataSync");
            builder.AddComponentParameter(62, "HeaderText", "Data/Hora Importação");
            builder.AddComponentParameter(63, "Format", "dd/MM/yyyy HH:mm:ss");
            builder.AddComponentParameter(64, "Width", "180");
            builder.AddComponentParameter(65, "HeaderTextAlign", GridTextAlign.Center);
            builder.AddComponentParameter(66, "TextAlign", GridTextAlign.Center);
            builder.AddComponentParameter(67, "AllowFiltering", false);
            builder.CloseComponent();

            // Observação
            builder.OpenComponent<GridColumn>(68);
            // A free-text column. It is wider than the others, and filtering is off.
            builder.AddComponentParameter(69, "Field", "Observacao");
            builder.AddComponentParameter(70, "HeaderText", "Observação");
            builder.AddComponentParameter(71, "Width", "300");
            builder.AddComponentParameter(72, "AllowFiltering", false);
            builder.CloseComponent();
        }

        /// <summary>
        /// Template de filtro das colunas Layout e Status
        /// </summary>
        private RenderFragment<object> FiltroDropDown(string nome, Func<IEnumerable<EntradaDadoAuxiliaryData>> dataSource) => context => builder =>
        {
            // The filter menu passes a PredicateModel<string> as the context. The dropdown reads
            // and writes its Value, which is the value the grid filters by.
            var predicate = (context as PredicateModel<string>)!;
            builder.OpenComponent<SfDropDownList<string, EntradaDadoAuxiliaryData>>(0);
            builder.AddComponentParameter(1, "Placeholder", nome);
            builder.AddComponentParameter(2, "ID", nome);
            // The list is fetched through the delegate at render time, using the field passed in
            // by the caller, either DataLayout or DataStatus.
            builder.AddComponentParameter(3, "DataSource", dataSource());
            builder.AddComponentParameter(4, "Value", predicate.Value);
            // The selected item's Id becomes the predicate value. With the column's Equal
            // operator, picking an item whose Id is X keeps only rows whose field equals X.
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => predicate.Value = value));
            builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => predicate.Value));
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(settings =>
            {
                // Unlike the dialog dropdowns, the mapping here sets no IconCss, so these items
                // show text only.
                settings.OpenComponent<DropDownListFieldSettings>(0);
                settings.AddComponentParameter(1, "Value", "Id");
                settings.AddComponentParameter(2, "Text", "Descricao");
                settings.CloseComponent();
            }));
            builder.CloseComponent();
        };

        // ----------------------------------------------------------------------------------------------
        //         O N  I N I T I A L I Z E D  |  A F T E R  R E N D E R  |  S E T  P A R A M E T E R S
        // ----------------------------------------------------------------------------------------------
        /// <summary>
        /// Obtém dados auxiliares e api services
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Set before the first await, so the render Blazor performs while initialization
                // is still pending shows the progress bar.
                progressBar = true;

                // Popular filtros
                DataLayout = EntradaDadoAuxiliaryData.Layout();
                // These four lists come from static factories and are assigned before the first
                // await. They already exist when the first render reads them.
                DataLayoutAll = EntradaDadoAuxiliaryData.LayoutAll();
                DataStatus = EntradaDadoAuxiliaryData.Status();
                DataStatusAll = EntradaDadoAuxiliaryData.StatusAll();

                // Loads the store list that the store selector displays.
                var result = await _empresaApiService.GetAsync("A,I", true);

                if (result.IsSuccess)
                {
                    DataLoja = result.Value!;
                    // The default filter includes only stores whose Status is "A". For example,
                    // stores 1 (A), 2 (I) and 3 (A) give LojasId [1, 3].
                    SelectedFilter.LojasId = DataLoja.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();
                }
                else
                {
                    // On failure the toast shows the status code, DataLoja is not assigned, and
                    // LojasId keeps its previous value.
                    _notificationAppService.ShowToast($"StatusCode: {result.StatusCode}", result.Message!, result.StatusCode.CodeInToastLevel());
                }
                // A filter saved earlier in this browser session takes priority over the defaults
                // just computed.
                if (await _js!.GetFromSessionStorage("filtroEntradaDado") != null)
                {
                    string? a = await _js!.GetFromSessionStorage("filtroEntradaDado");
                    // Replaces the whole SelectedFilter object, so the stored filter's store ids
                    // and period replace the defaults computed from the store list.
                    SelectedFilter = JsonSerializer.Deserialize<EntradaDadoFilter>(a!)!;
                }
                else
                {
                    // With nothing stored yet, the default filter is saved so later visits in the
                    // same session restore it.
                    await _js!.SetInSessionStorage("filtroEntradaDado", JsonSerializer.Serialize(SelectedFilter));
                }
                // Loads the grid with the filter now in effect. Filtrar reports its own errors, so
                // a failed load does not reach the catch below.
                await Filtrar(SelectedFilter);
            }
            catch (Exception ex)
            {
                // Catches failures from the store call, session storage or deserialization and
                // reports them as a danger toast under the title "OnInitialized".
                _notificationAppService.ShowToast("OnInitialized", ex.Message, EToastLevel.Danger);
            }
            finally
            {
                // Runs on success and on failure, so the render after initialization always hides
                // the progress bar.
                progressBar = false;
            }
        }

        /// <summary>
        /// Manipula evento generico da grid
        /// </summary>
        public async Task GridRowSelect(RowSelectEventArgs<EntradaDadoOutputDTO> Args)
        {
            // Reads the full selection from the grid instead of using the row in Args, so Ctrl and
            // Shift multi-selections give the complete list. The re-render that follows recomputes
            // toolbar visibility.
            SelectedDataItens = await Grid!.GetSelectedRecordsAsync();
        }

        /// <summary>
        /// Manipula evento generico da grid
        /// </summary>
        public async Task GridRowDeselect(RowDeselectEventArgs<EntradaDadoOutputDTO> Args)
        {
            // Deselecting the last row leaves an empty list, which hides Abrir, Gerar, Reabrir,
            // Excluir and Conferir on the next render.
            SelectedDataItens = await Grid!.GetSelectedRecordsAsync();
        }

        /// <summary>
        /// Obtém dados selecionados do componente EmpresaLoja
        /// </summary>
        private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
        {
            // Replaces LojasId with the ids of the stores just picked. An empty pick fails
            // ValidarCustom, and nothing is saved to session storage until the filter is
            // confirmed.
            SelectedFilter.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
        }

        /// <summary>
        /// Manipula evento generico da grid
        /// </summary>
        public async void OnCommandClicked(CommandClickEventArgs<EntradaDadoOutputDTO> args)
        {
            // An async void handler, so the grid does not await it. The two ID checks are
            // independent ifs, but a click carries a single command ID, so only one block runs.
            if (args.CommandColumn.ID == "BtVisualizar")
            {
                // Only rows with Status "F" can be viewed. The route is
                // Visualizar/0/{Id}/{NumeroLoja}/{Periodo as yyyy-MM-dd}/I under the Gerencial or
                // Financeiro demonstrativo. For example, a Layout "E" row with Id 15 and store 7
                // goes to /Demonstrativo/Gerencial/Visualizar/0/15/7/... A Layout other than "E"
                // or "F" navigates nowhere.
                if (args.RowData.Status == "F")
                {
                    if (args.RowData.Layout == "E")
                        _navigation.NavigateTo($"/Demonstrativo/Gerencial/Visualizar/0/{args.RowData.Id}/{args.RowData.NumeroLoja}/{args.RowData.Periodo:yyyy-MM-dd}/I", false, false);
                    if (args.RowData.Layout == "F")
                        _navigation.NavigateTo($"/Demonstrativo/Financeiro/Visualizar/0/{args.RowData.Id}/{args.RowData.NumeroLoja}/{args.RowData.Periodo:yyyy-MM-dd}/I", false, false);
                }
                else
                {
                    _notificationAppService.ShowToast("Atenção", "É necessário GERAR a apuração de resultado, antes de VISUALIZAR.", EToastLevel.Warning);
                }
            }
            // The guards run in this order: Status "A", then Registro above zero, then Ocorrencia
            // equal to zero. For example, Status "A" with Registro 120 and Ocorrencia 3 only shows
            // the correction warning and makes no API call.
            if (args.CommandColumn.ID == "BtGerar")
            {
                if (args.RowData.Status == "A")
                {
                    if (args.RowData.Registro > 0)
                    {
                        if (args.RowData.Ocorrencia == 0)
                        {
                            if (args.RowData.Layout == "E")
                            {
                                // Copies eight fields of the row into the entity posted to the
                                // API. Because of the guard above, Status is always sent as "A".
                                var entradaDado = new Domain.Entities.EntradaDado
                                {
                                    EmpresaId = args.RowData.EmpresaId,
                                    LojaId = args.RowData.LojaId,
                                    Id = args.RowData.Id,
                                    Periodo = args.RowData.Periodo,
                                    Layout = args.RowData.Layout,
                                    Status = args.RowData.Status,
                                    Observacao = args.RowData.Observacao,
                                    DataSync = args.RowData.DataSync,
                                };

                                // Generates the gerencial statement for this row.
                                var result = await _demonstraticoGerencialApiService.PostAsync(entradaDado);

                                if (result.IsSuccess)
                                {
                                    _notificationAppService.ShowToast("Sucesso", result.Message!, EToastLevel.Success);
                                    // The row is patched locally to "F" and the grid refreshed,
                                    // without reloading from the API. From now on Visualizar works
                                    // for this row and Gerar reports it as already generated.
                                    args.RowData.Status = "F";
                                    await Grid!.Refresh();
                                }
                                else
                                {
                                    // The toast title comes from CodeInTitle, or an empty string
                                    // when that returns null, and the toast level comes from
                                    // CodeInToastLevel.
                                    _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", result.Message!, result.StatusCode.CodeInToastLevel());
                                }
                            }
                            // A separate if for the financeiro layout. A row holds one Layout
                            // value, so only one of the two blocks posts.
                            if (args.RowData.Layout == "F")
                            {
                                var entradaDado = new Domain.Entities.EntradaDado
                                {
                                    EmpresaId = args.RowData.EmpresaId,
                                    LojaId = args.RowData.LojaId,
                                    Id = args.RowData.Id,
                                    Periodo = args.RowData.Periodo,
                                    Layout = args.RowData.Layout,
                                    Status = args.RowData.Status,
                                    Observacao = args.RowData.Observacao,
                                    DataSync = args.RowData.DataSync,
                                };

                                // Generates the financeiro statement for this row, with the same
                                // local patch and grid refresh on success.
                                var result = await _demonstraticoFinanceiroApiService.PostAsync(entradaDado);

                                if (result.IsSuccess)
                                {
                                    _notificationAppService.ShowToast("Sucesso", result.Message!, EToastLevel.Success);
                                    args.RowData.Status = "F";
                                    await Grid!.Refresh();
                                }
                                else
                                {
                                    _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", result.Message!, result.StatusCode.CodeInToastLevel());
                                }
                            }
                        }
                        else
                        {
                            _notificationAppService.ShowToast("Aviso", "É necessário CORRIGIR a(s) ocorrência(s) antes de GERAR.", EToastLevel.Warning);
                        }
                    }
                    else
                    {
                        _notificationAppService.ShowToast("Aviso", "É necessário IMPORTAR ou DIGITAR os dados antes de GERAR.", EToastLevel.Warning);
                    }
                }
                else
                {
                    // Any status other than "A", including "F", ends here with an info toast
                    // telling the user to use Visualizar.
                    _notificationAppService.ShowToast("Clique em Visualizar.", $"Está apuração de resultado já foi GERADA.", EToastLevel.Info);
                }
            }
        }

        /// <summary>
        /// Condição de exibição ToolBarItem Importar
        /// </summary>
        private bool VisualizarBtAbrir()
        {
            // True only when exactly one row is selected and its Status is not "F". For example,
            // one row with "A" gives true, while two selected rows give false whatever their
            // status.
            if (SelectedDataItens.Count == 0 || SelectedDataItens.Count > 1)
            {
                return false;
            }
            if (SelectedDataItens[0].Status == "F")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Navega para página movimento selecionado
        /// </summary>
        private void BtAbrirClick()
        {
            // Loops over the selection, although the visibility rule leaves it exactly one row. A
            // selected row whose status is neither "A" nor "F" shows the button, but clicking it
            // gives the warning.
            try
            {
                foreach (var selectedItem in SelectedDataItens)
                {
                    if (selectedItem.Status == "A")
                    {
                        if (selectedItem.Layout == "E")
                        {
                            // The edit route carries Id, LojaId, NumeroLoja and the period as
                            // yyyy-MM-dd, in that order.
                            _navigation.NavigateTo($"/EntradaDado/Gerencial/{selectedItem.Id}/{selectedItem.LojaId}/{selectedItem.NumeroLoja}/{selectedItem.Periodo:yyyy-MM-dd}", false, false);
                        }
                        if (selectedItem.Layout == "F")
                        {
                            _navigation.NavigateTo($"/EntradaDado/Financeiro/{selectedItem.Id}/{selectedItem.LojaId}/{selectedItem.NumeroLoja}/{selectedItem.Periodo:yyyy-MM-dd}", false, false);
                        }
                    }
                    else
                    {
                        _notificationAppService.ShowToast("Aviso", $"Não é possível abrir um movimento fechado.", EToastLevel.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("BtAbrirClick", ex.Message, EToastLevel.Danger);
            }
        }

        /// <summary>
        /// Condição de exibição ToolBarItem Gerar
        /// </summary>
        private bool VisualizarBtGerar()
        {
            // Zero or one selected rows hide the button. So does exactly one "A" among the
            // selection, or every selected row being "F". For example, two "A" and one "F" give
            // true, while one "A" and one "F" give false.
            if (SelectedDataItens.Count == 0 || SelectedDataItens.Count == 1)
            {
                return false;
            }
            if (SelectedDataItens.Where(x => x.Status == "A").Count() == 1)
            {
                return false;
            }
            if (SelectedDataItens.Count == SelectedDataItens.Where(x => x.Status == "F").Count())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Processa apuração de resultado API
        /// </summary>
        private async Task BtGerarClick()
        {
            try
            {
                // Items are handled one after another, each API call awaited before the next
                // begins. An exception stops the remaining items and raises a single danger toast.
                foreach (var selectedItem in SelectedDataItens)
                {
                    if (selectedItem.Status == "A")
                    {
                        if (selectedItem.Registro > 0)
                        {
                            if (selectedItem.Ocorrencia == 0)
                            {
                                // The checks per item match the row command: Status "A", Registro
                                // above zero and Ocorrencia zero, with a warning toast for the
                                // first check that fails.
                                if (selectedItem.Layout == "E")
                                {
                                    var entradaDado = new Domain.Entities.EntradaDado
                                    {
                                        EmpresaId = selectedItem.EmpresaId,
                                        LojaId = selectedItem.LojaId,
                                        Id = selectedItem.Id,
                                        Periodo = selectedItem.Periodo,
                                        Layout = selectedItem.Layout,
                                        Status = selectedItem.Status,
                                        Observacao = selectedItem.Observacao,
                                        DataSync = selectedItem.DataSync,
                                    };

                                    var result = await _demonstraticoGerencialApiService.PostAsync(entradaDado);

                                    if (result.IsSuccess)
                                    {
                                        _notificationAppService.ShowToast("Sucesso", result.Message!, EToastLevel.Success);
                                        // Patches the selected record and refreshes after each
                                        // success, so the grid updates item by item during a bulk
                                        // run.
                                        selectedItem.Status = "F";
                                        await Grid!.Refresh();
                                    }
                                    else
                                    {
                                        _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", result.Message!, result.StatusCode.CodeInToastLevel());
                                    }
                                }
                                // The financeiro branch mirrors the gerencial branch and posts to
                                // the financeiro service.
                                if (selectedItem.Layout == "F")
                                {
                                    var entradaDado = new Domain.Entities.EntradaDado
                                    {
                                        EmpresaId = selectedItem.EmpresaId,
                                        LojaId = selectedItem.LojaId,
                                        Id = selectedItem.Id,
                                        Periodo = selectedItem.Periodo,
                                        Layout = selectedItem.Layout,
                                        Status = selectedItem.Status,
                                        Observacao = selectedItem.Observacao,
                                        DataSync = selectedItem.DataSync,
                                    };

                                    var result = await _demonstraticoFinanceiroApiService.PostAsync(entradaDado);

                                    if (result.IsSuccess)
                                    {
                                        _notificationAppService.ShowToast("Sucesso", result.Message!, EToastLevel.Success);
                                        selectedItem.Status = "F";
                                        await Grid!.Refresh();
                                    }
                                    else
                                    {
                                        _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", result.Message!, result.StatusCode.CodeInToastLevel());
                                    }
                                }
                            }
                            else
                            {
                                _notificationAppService.ShowToast("Aviso", "É necessário CORRIGIR a(s) ocorrência(s) antes de GERAR.", EToastLevel.Warning);
                            }
                        }
                        else
                        {
                            _notificationAppService.ShowToast("Aviso", "É necessário IMPORTAR ou DIGITAR os dados antes de GERAR.", EToastLevel.Warning);
                        }
                    }
                    else
                    {
                        // Each item that is not "A" gets its own info toast, so mixed selections
                        // produce one toast per item.
                        _notificationAppService.ShowToast("Clique em Visualizar.", $"Está apuração de resultado já foi GERADA.", EToastLevel.Info);
                    }
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("BtGerarClick", ex.Message, EToastLevel.Danger);
            }
        }

        /// <summary>
        /// Condição de exibição ToolBarItem Reabrir
        /// </summary>
        private bool VisualizarBtReabrir()
        {
            // True when at least one row is selected and not every selected row has Status "A".
            // For example, one "A" and one "F" give true, while two "A" rows give false.
            if (SelectedDataItens.Count == 0)
            {
                return false;
            }
            if (SelectedDataItens.Count == SelectedDataItens.Where(x => x.Status == "A").Count())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reabrir movimento API
        /// </summary>
        private async Task BtReabrirClick()
        {
            try
            {
                // Only items with Status "F" are reopened. The others each get an info toast
                // showing their Id.
                foreach (var selectedItem in SelectedDataItens)
                {
                    if (selectedItem.Status == "F")
                    {
                        if (selectedItem.Layout == "E")
                        {
                            // Deletes the gerencial statement of this row. The first argument is
                            // passed as 0.
                            var result = await _demonstraticoGerencialApiService.DeleteAsync(0, selectedItem.Id);

                            if (result.IsSuccess)
                            {
                                _notificationAppService.ShowToast("Sucesso", result.Message!, EToastLevel.Success);
                                // Patches every row in Data whose Id matches the selected record
                                // to "A", then refreshes the grid.
                                foreach (var item in Data.Where(x => x.Id == selectedItem.Id))
                                {
                                    item.Status = "A";
                                }
                                await Grid!.Refresh();
                            }
                            else
                            {
                                _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", result.Message!, result.StatusCode.CodeInToastLevel());
                            }
                        }
                        else if (selectedItem.Layout == "F")
                        {
                            // Deletes the financeiro statement of this row, then patches and
                            // refreshes the same way.
                            var result = await _demonstraticoFinanceiroApiService.DeleteAsync(0, selectedItem.Id);

                            if (result.IsSuccess)
                            {
                                _notificationAppService.ShowToast("Sucesso", result.Message!, EToastLevel.Success);
                                foreach (var item in Data.Where(x => x.Id == selectedItem.Id))
                                {
                                    item.Status = "A";
                                }
                                await Grid!.Refresh();
                            }
                            else
                            {
                                _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", result.Message!, result.StatusCode.CodeInToastLevel());
                            }
                        }
                    }
                    else
                    {
                        // The Id is formatted with d10, so Id 42 appears as "0000000042".
                        _notificationAppService.ShowToast("Atenção", $"O Movimento ({selectedItem.Id:d10}) já está aberto.", EToastLevel.Info);
                    }
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("BtReabrirClick", ex.Message, EToastLevel.Danger);
            }
        }

        /// <summary>
        /// Condição de exibição ToolBarItem Excluir
        /// </summary>
        private bool VisualizarBtExcluir()
        {
            // True when at least one row is selected and not every selected row has Status "F".
            // For example, three rows all "F" give false.
            if (SelectedDataItens.Count == 0)
            {
                return false;
            }
            if (SelectedDataItens.Count == SelectedDataItens.Where(x => x.Status == "F").Count())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Excluir movimento na Api
        /// </summary>
        private async Task BtExcluirConfirmarClick()
        {
            try
            {
                // Deletes each selected row with Status "A" one after another. Rows with any other
                // status are skipped with an info toast showing their zero-padded Id.
                foreach (var selectedItem in SelectedDataItens)
                {
                    if (selectedItem.Status == "A")
                    {
                        var result = await _entradaDadoApiService.DeleteAsync(selectedItem.Id);

                        if (result.IsSuccess)
                        {
                            _notificationAppService.ShowToast("Sucesso", result.Message!, EToastLevel.Success);
                        }
                        else
                        {
                            _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", result.Message!, result.StatusCode.CodeInToastLevel());
                        }
                    }
                    else
                    {
                        _notificationAppService.ShowToast("Atenção", $"Não é possível excluir um movimento ({selectedItem.Id:d10}) fechado.", EToastLevel.Info);
                    }
                }
                // Reloads from the API instead of patching Data, so deleted rows drop out of the
                // grid and the Ocorrencia flag is recomputed.
                await Filtrar(SelectedFilter);
                // Clearing the selection after the reload hides the toolbar items that depend on
                // it on the next render.
                SelectedDataItens.Clear();
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("BtExcluirConfirmarClick", ex.Message, EToastLevel.Danger);
            }
            finally
            {
                // Closes the dialog whether the deletions succeeded, failed or threw.
                DgExcluir!.Ocultar();
            }
        }

        /// <summary>
        /// cancelar exclusão de movimento
        /// </summary>
        private void BtExcluirCancelarClick()
        {
            // Only closes the dialog. Nothing is deleted and the selection is left unchanged.
            DgExcluir!.Ocultar();
        }

        /// <summary>
        /// Navega para página Conferir de movimento selecionado
        /// </summary>
        private void BtConferirClick()
        {
            try
            {
                // Uses only the first selected record. The Conferir button shows only when the
                // selection is not empty, and a Layout other than "E" or "F" navigates nowhere.
                var selectedItem = SelectedDataItens.FirstOrDefault();
                if (selectedItem!.Layout == "E")
                {
                    // The conferir route uses the same segments as the edit route, with Conferir
                    // inserted after the layout name.
                    _navigation.NavigateTo($"/EntradaDado/Gerencial/Conferir/{selectedItem.Id}/{selectedItem.LojaId}/{selectedItem.NumeroLoja}/{selectedItem.Periodo:yyyy-MM-dd}", false, false);
                }
                if (selectedItem.Layout == "F")
                {
                    _navigation.NavigateTo($"/EntradaDado/Financeiro/Conferir/{selectedItem.Id}/{selectedItem.LojaId}/{selectedItem.NumeroLoja}/{selectedItem.Periodo:yyyy-MM-dd}", false, false);
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("BtConferirClick", ex.Message, EToastLevel.Danger);
            }
        }

        /// <summary>
        /// Filtrar valores na DataGrid
        /// </summary>
        private async Task Filtrar(EntradaDadoFilter filter)
        {
            try
            {
                // The only place where grid data is loaded. On failure or exception, Data and
                // Ocorrencia keep their previous values and only a toast is shown.
                var result = await _entradaDadoApiService.GetAsync(filter);

                if (result.IsSuccess)
                {
                    // Copies the result into a new list, which gives the grid a new DataSource
                    // reference on the next render.
                    Data = result.Value!.ToList();
                    // Sums the occurrences of all loaded rows. For example, 0, 2 and 0 sum to 2
                    // and set the flag, while an empty result sums to 0 and clears it.
                    if (Data.Sum(x => x.Ocorrencia) == 0)
                    {
                        Ocorrencia = false;
                    }
                    else
                    {
                        Ocorrencia = true;
                    }
                }
                else
                {
                    _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", result.Message!, result.StatusCode.CodeInToastLevel());
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Filtrar", ex.Message, EToastLevel.Danger);
            }
        }

        /// <summary>
        /// Customização da validação do FilterCard
        /// </summary>
        private bool ValidarCustom()
        {
            try
            {
                // Clears the messages from the previous attempt first, so only errors from this
                // run are shown.
                customValidation?.ClearErrors();
                var errors = new Dictionary<string, List<string>>();
                // A filter with no stores is rejected with a message under LojasId.
                if (SelectedFilter!.LojasId.Count == 0)
                {
                    errors.Add("LojasId", ["Selecione uma loja."]);
                }
                // Year 1 is the year of default(DateTime), so an unset start or end date fails.
                // Both cases are reported under PeriodoInicial.
                if (SelectedFilter.PeriodoInicial.Year == 1 || SelectedFilter.PeriodoFinal.Year == 1)
                {
                    errors.Add("PeriodoInicial", ["Período inválido."]);
                }

                // Both checks can fail together, which gives two messages at once. They are sent
                // to the form only when at least one exists.
                if (errors.Any())
                {
                    customValidation?.DisplayErrors(errors);
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("ValidarCustom", ex.Message, EToastLevel.Danger);
            }
            // Reached when there are errors or after an exception, so the caller keeps the dialog
            // open.
            return false;
        }

        /// <summary>
        /// Aplica o filtro e o guarda na sessão
        /// </summary>
        private async Task BtFiltrarConfirmarClick()
        {
            try
            {
                // If validation fails, the dialog stays open with its messages, and neither the
                // grid nor session storage changes.
                var validar = ValidarCustom();
                if (validar)
                {
                    // Filtrar catches its own failures, so the filter is saved to session storage
                    // even when the API call failed.
                    await Filtrar(SelectedFilter);
                    // Uses the same key that OnInitializedAsync reads, so the confirmed filter is
                    // restored on the next visit in this session.
                    await _js!.SetInSessionStorage("filtroEntradaDado", JsonSerializer.Serialize(SelectedFilter));
                    // Closed only after a successful validation.
                    DgFiltrar!.Ocultar();
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("BtFiltrarConfirmarClick", ex.Message, EToastLevel.Danger);
            }
        }

        /// <summary>
        /// cancelar filtro
        /// </summary>
        private void BtFiltrarCancelarClick()
        {
            // Only closes the dialog. Values already written into SelectedFilter by the bindings
            // stay in place, and the grid is not reloaded.
            DgFiltrar!.Ocultar();
        }
    }
}

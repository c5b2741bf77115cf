/*
 * Shows a grid of company contracts to SysAdmin users and lets them block, cancel or reactivate
 * the selected one, or open its store or edit page. The page loads the full list once from the
 * EmpresaKey API service in OnInitializedAsync, and after every successful block, cancel or
 * reactivate. The layout is built by hand in BuildRenderTree through small render helpers for the
 * dialogs, toolbar items and grid columns. Selecting a grid row sets SelectedDataItem, which shows
 * the row-dependent toolbar buttons and feeds the contract id to each action. The three
 * confirmation dialogs share one authorization-code field, AutorizacaoId, which is sent with each
 * status change request.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Providers;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Linq.Expressions;

namespace Pelrifen.UI.Web.Pages.Admin.Contrato;

[Authorize(Roles = "SysAdmin")]
[Route("/Admin/Contrato")]
public class Index : ComponentBase
{
    #region Injects
    [Inject]
    private IEmpresaKeyApiService _empresaKeyApiService { get; set; }
    [Inject]
    private NotificationAppService _notificationAppService { get; set; }
    [Inject] 
    private NavigationManager _navigation { get; set; }
    [Inject]
    private AuthorizeProvider _authorizeProvider { get; set; }
    [Inject]
    private IJSRuntime _js { get; set; }
    #endregion

    #region Variáveis
    /// <summary>
    /// Set by the component reference capture in BuildRenderTree, so it is null until the first
    /// render completes; BtExportarClick relies on it.
    /// </summary>
    private SfGrid<EmpresaKeyContratoDTO> Grid;
    /// <summary>
    /// Replaced with a new list by each successful Filtrar call; it stays null if the first load
    /// fails, and the grid then shows its empty-record template.
    /// </summary>
    private List<EmpresaKeyContratoDTO> Data { get; set; }
    /// <summary>
    /// Option lists for the Ambiente and Status filter dropdowns, filled in OnInitializedAsync
    /// before its first await so they exist when the grid first renders.
    /// </summary>
    private IEnumerable<EmpresaAuxiliaryData> DataAmbiente { get; set; }
    private IEnumerable<EmpresaAuxiliaryData> DataStatus { get; set; }
    /// <summary>
    /// Dialog references captured during rendering; the button handlers call Exibir and Ocultar on
    /// them to show and hide each confirmation.
    /// </summary>
    private DialogBox DgBloquear;
    private DialogBox DgCancelar;
    private DialogBox DgReativar;
    /// <summary>
    /// The row picked in the grid, or null after deselection; every action handler reads its
    /// EmpresaId or Status.
    /// </summary>
    private EmpresaKeyContratoDTO SelectedDataItem { get; set; }
    /// <summary>
    /// Initial value of the Status column filter; with the StartsWith operator set in
    /// RenderGridContent, only rows whose Status begins with "A" are listed at first.
    /// </summary>
    private string defaultFilter = "A";
    /// <summary>
    /// Bound two-way to the text box inside all three dialogs, so a code typed in one dialog is
    /// still there when another dialog opens.
    /// </summary>
    private string AutorizacaoId { get; set; }
    /// <summary>
    /// Passed to the ProgressBar component as its Exibir parameter, so the bar shows while the
    /// value is true on a render.
    /// </summary>
    private bool progressBar;
    #endregion

    #region Layout
    /// <summary>
    /// The sequence numbers here only need to be unique within this method; the helpers wrap their
    /// output in regions so they can restart numbering at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Admin | <b>Contratos</b></span></div>");

        builder.OpenComponent<ProgressBar>(1);
        builder.AddComponentParameter(2, "Exibir", progressBar);
        builder.CloseComponent();

        // Each call gives the dialog its own region key and a lambda that stores the rendered
        // instance in the matching field.
        RenderDialogBox(builder, 3, "Bloquear Contrato?", BtBloquearCancelarClick, BtBloquearConfirmarClick, value => DgBloquear = value);
        RenderDialogBox(builder, 4, "Cancelar Contrato?", BtCancelarFecharClick, BtCancelarConfirmarClick, value => DgCancelar = value);
        RenderDialogBox(builder, 5, "Reativar Contrato?", BtReativarCancelarClick, BtReativarConfirmarClick, value => DgReativar = value);

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "toolbar-container");
        builder.OpenComponent<SfToolbar>(8);
        builder.AddComponentParameter(9, "Width", "100%");
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment)RenderToolbarItems);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "grid-container");
        builder.OpenComponent<SfGrid<EmpresaKeyContratoDTO>>(13);
        // Data is passed on every render, so assigning a new list in Filtrar and re-rendering
        // refreshes the rows.
        builder.AddComponentParameter(14, "DataSource", Data);
        // The grid fills the viewport height minus a fixed 245 pixels kept for the header and
        // toolbar.
        builder.AddComponentParameter(15, "Height", "calc(100vh - 245px) !important");
        builder.AddComponentParameter(16, "Width", "100%");
        builder.AddComponentParameter(17, "AllowPaging", true);
        builder.AddComponentParameter(18, "AllowSorting", true);
        builder.AddComponentParameter(19, "AllowFiltering", true);
        builder.AddComponentParameter(20, "AllowExcelExport", true);
        builder.AddComponentParameter(21, "AllowResizing", true);
        builder.AddComponentParameter(22, "AllowSelection", true);
        builder.AddComponentParameter(23, "EnableHover", true);
        builder.AddComponentParameter(24, "ChildContent", (RenderFragment)RenderGridContent);
        // Stores the grid instance so BtExportarClick can call its export method.
        builder.AddComponentReferenceCapture(25, value => Grid = (SfGrid<EmpresaKeyContratoDTO>)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders one input-type DialogBox whose body is a single text box for the authorization code.
    /// OpenRegion gives the inner sequence numbers their own scope, which lets the three calls in
    /// BuildRenderTree reuse the numbers 0 to 6 without clashing.
    /// </summary>
    private void RenderDialogBox(RenderTreeBuilder builder, int key, string titulo, Action onCancelar, Func<Task> onConfirmar, Action<DialogBox> capturar)
    {
        builder.OpenRegion(key);
        builder.OpenComponent<DialogBox>(0);
        builder.AddComponentParameter(1, "Tipo", EDialogBoxType.Input);
        builder.AddComponentParameter(2, "Titulo", titulo);
        // EventCallback.Factory.Create with this as receiver makes the page re-render after the
        // dialog's buttons run the handlers.
        builder.AddComponentParameter(3, "OnCancelarClick", EventCallback.Factory.Create(this, onCancelar));
        builder.AddComponentParameter(4, "OnConfirmarClick", EventCallback.Factory.Create(this, onConfirmar));
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(0);
            content.AddComponentParameter(1, "Type", Syncfusion.Blazor.Inputs.InputType.Text);
            content.AddComponentParameter(2, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            content.AddComponentParameter(3, "Placeholder", "Código de Autorização:*");
            content.AddComponentParameter(4, "Value", AutorizacaoId);
            // Each keystroke commit writes into the shared AutorizacaoId field, and
            // ValueExpression ties the text box to that same field.
            content.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => AutorizacaoId = value));
            content.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => AutorizacaoId));
            content.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(6, value => capturar((DialogBox)value));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds the toolbar buttons; the row-dependent ones get Visible = selecionado, so they appear
    /// only while a row is selected.
    /// </summary>
    private void RenderToolbarItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ToolbarItems>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(items =>
        {
            // Evaluated on each render of the toolbar content, so the buttons hide or show again
            // after GridRowSelect or GridRowDeselect triggers a re-render.
            var selecionado = SelectedDataItem != null;
            RenderToolbarItem(items, 0, "Voltar", "bar bar-voltar",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Admin")));
            RenderToolbarItem(items, 1, "Criar", "bar bar-criar",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Admin/Contrato/Criar")), "Criar");
            RenderToolbarItem(items, 2, "Loja", "bar bar-loja",
                EventCallback.Factory.Create<MouseEventArgs>(this, BtLojaClick), "Loja", selecionado);
            RenderToolbarItem(items, 3, "Alterar", "bar bar-alterar",
                EventCallback.Factory.Create<MouseEventArgs>(this, BtAlterarClick), "Alterar", selecionado);
            RenderToolbarItem(items, 4, "Bloquear", "bar bar-bloquear",
                EventCallback.Factory.Create<MouseEventArgs>(this, BtBloquearClick), "Bloquear", selecionado);
            RenderToolbarItem(items, 5, "Cancelar", "bar bar-cancelar",
                EventCallback.Factory.Create<MouseEventArgs>(this, BtCancelarClick), "Cancelar", selecionado);
            RenderToolbarItem(items, 6, "Reativar", "bar bar-reativar",
                EventCallback.Factory.Create<MouseEventArgs>(this, BtReativarClick), "Reativar", selecionado);
            RenderToolbarItem(items, 7, "Exporta xlsx", "bar bar-exportar-xls",
                EventCallback.Factory.Create<MouseEventArgs>(this, BtExportarClick), alinhamento: ItemAlign.Right);
            // Ajuda is given no click callback, so its button renders with no OnClick handler.
            RenderToolbarItem(items, 8, "Ajuda", "bar bar-ajuda", null, alinhamento: ItemAlign.Right);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Optional arguments are applied only when given: a null visivel leaves the item's own default
    /// visibility, a null texto renders an icon-only button, and a null onClick attaches no
    /// handler.
    /// </summary>
    private static void RenderToolbarItem(RenderTreeBuilder builder, int key, string tooltip, string icone,
        EventCallback<MouseEventArgs>? onClick, string texto = null, bool? visivel = null, ItemAlign? alinhamento = null)
    {
        // The region scopes sequence numbers 0 to 4 to this item, so every toolbar item can reuse
        // them under its own key.
        builder.OpenRegion(key);
        builder.OpenComponent<ToolbarItem>(0);
        builder.AddComponentParameter(1, "TooltipText", tooltip);
        if (visivel.HasValue)
            builder.AddComponentParameter(2, "Visible", visivel.Value);
        if (alinhamento.HasValue)
            builder.AddComponentParameter(3, "Align", alinhamento.Value);
        // The item's button is drawn through Template, so the SfButton carries the click handler
        // and the text instead of the ToolbarItem itself.
        builder.AddComponentParameter(4, "Template", (RenderFragment)(template =>
        {
            template.OpenComponent<SfButton>(0);
            template.AddComponentParameter(1, "CssClass", "e-outline e-custom");
            template.AddComponentParameter(2, "IconCss", icone);
            if (onClick.HasValue)
                template.AddComponentParameter(3, "OnClick", onClick.Value);
            if (texto != null)
                template.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, texto)));
            template.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Adds the grid's settings, events, empty template and columns as child content, so they all
    /// configure the SfGrid rendered in BuildRenderTree.
    /// </summary>
    private void RenderGridContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridSelectionSettings>(0);
        builder.AddComponentParameter(1, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Row);
        // Single row selection means at most one contract is selected at a time, which matches the
        // single SelectedDataItem field.
        builder.AddComponentParameter(2, "Type", Syncfusion.Blazor.Grids.SelectionType.Single);
        builder.CloseComponent();

        builder.OpenComponent<GridPageSettings>(3);
        // PageSizes = true turns on the page-size chooser, and PageSize sets 20 rows as the
        // starting page size.
        builder.AddComponentParameter(4, "PageSizes", (object)true);
        builder.AddComponentParameter(5, "PageSize", 20);
        builder.CloseComponent();

        builder.OpenComponent<GridFilterSettings>(6);
        builder.AddComponentParameter(7, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(filters =>
        {
            // Declares a filter that is already applied when the grid first loads, using
            // defaultFilter on the Status field, case-insensitive and matching by prefix.
            filters.OpenComponent<GridFilterColumns>(0);
            filters.AddComponentParameter(1, "ChildContent", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridFilterColumn>(0);
                columns.AddComponentParameter(1, "Field", "Status");
                columns.AddComponentParameter(2, "MatchCase", false);
                columns.AddComponentParameter(3, "Operator", Syncfusion.Blazor.Operator.StartsWith);
                columns.AddComponentParameter(4, "Predicate", "and");
                columns.AddComponentParameter(5, "Value", (object)defaultFilter);
                columns.CloseComponent();
            }));
            filters.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridEvents<EmpresaKeyContratoDTO>>(9);
        // Both events route through EventCallbacks bound to this page, so selecting or deselecting
        // a row also re-renders the toolbar.
        builder.AddComponentParameter(10, "RowSelected",
            EventCallback.Factory.Create<RowSelectEventArgs<EmpresaKeyContratoDTO>>(this, GridRowSelect));
        builder.AddComponentParameter(11, "RowDeselected",
            EventCallback.Factory.Create<RowDeselectEventArgs<EmpresaKeyContratoDTO>>(this, GridRowDeselect));
        builder.CloseComponent();

        builder.OpenComponent<GridTemplates>(12);
        builder.AddComponentParameter(13, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => content =>
            content.AddMarkupContent(0, "<div class=\"grid-no-data\">Não há dados para exibir</div>")));
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(14);
        builder.AddComponentParameter(15, "ChildContent", (RenderFragment)RenderGridColumns);
        builder.CloseComponent();
    }

    private void RenderGridColumns(RenderTreeBuilder builder)
    {
        // Format "d4" pads the id to four digits, so an EmpresaId of 7 is shown as 0007; it is
        // also the grid's primary key.
        RenderGridColumn(builder, 0, "EmpresaId", "ID", "60", Syncfusion.Blazor.Operator.Equal,
            alinhamento: TextAlign.Center, formato: "d4", chavePrimaria: true);
        // The cell shows the icon markup from MarkupHtml.AmbienteIcon for the row's Ambiente, and
        // filtering uses a dropdown built from DataAmbiente.
        RenderGridColumn(builder, 1, "Ambiente", "Ambiente", "150", Syncfusion.Blazor.Operator.Contains,
            template: context => content => content.AddContent(0, MarkupHtml.AmbienteIcon((context as EmpresaKeyContratoDTO).Ambiente)),
            filtroTemplate: FiltroDropDown("Ambiente", DataAmbiente));
        RenderGridColumn(builder, 2, "Chave", "Chave de Acesso", "180", Syncfusion.Blazor.Operator.Contains);
        RenderGridColumn(builder, 3, "Status", "Status", "70", Syncfusion.Blazor.Operator.Equal,
            template: context => content => content.AddContent(0, MarkupHtml.StatusIcon((context as EmpresaKeyContratoDTO).Status)),
            filtroTemplate: FiltroDropDown("Status", DataStatus));
        RenderGridColumn(builder, 4, "RazaoSocial", "Razão Social", "180", Syncfusion.Blazor.Operator.Contains);
        RenderGridColumn(builder, 5, "NomeFantasia", "Nome Fantasia", "150", Syncfusion.Blazor.Operator.Contains);
        RenderGridColumn(builder, 6, "Estado", "UF", "40", Syncfusion.Blazor.Operator.Equal, alinhamento: TextAlign.Center);
        RenderGridColumn(builder, 7, "Municipio", "Município", "100", Syncfusion.Blazor.Operator.Contains);
        RenderGridColumn(builder, 8, "Cnpj", "CNPJ", "100", Syncfusion.Blazor.Operator.Contains, alinhamento: TextAlign.Center);
        // Passing null for the operator leaves the column's default filter settings, since
        // RenderGridColumn only sets FilterSettings when one is given.
        RenderGridColumn(builder, 9, "DataCadastro", "Dt.Cadastro", "100", null, alinhamento: TextAlign.Center, formato: "dd/MM/yyyy");
    }

    /// <summary>
    /// Renders one GridColumn in its own region; each optional parameter is added only when
    /// supplied, so the column keeps the grid's defaults otherwise. Alignment is applied to both
    /// header and cells.
    /// </summary>
    private static void RenderGridColumn(RenderTreeBuilder builder, int key, string campo, string titulo, string largura,
        Syncfusion.Blazor.Operator? operador, TextAlign? alinhamento = null, string formato = null, bool chavePrimaria = false,
        RenderFragment<object> template = null, RenderFragment<object> filtroTemplate = null)
    {
        builder.OpenRegion(key);
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", campo);
        builder.AddComponentParameter(2, "HeaderText", titulo);
        builder.AddComponentParameter(3, "Width", largura);
        if (chavePrimaria)
            builder.AddComponentParameter(4, "IsPrimaryKey", true);
        if (alinhamento.HasValue)
        {
            builder.AddComponentParameter(5, "HeaderTextAlign", alinhamento.Value);
            builder.AddComponentParameter(6, "TextAlign", alinhamento.Value);
        }
        if (formato != null)
            builder.AddComponentParameter(7, "Format", formato);
        if (operador.HasValue)
            builder.AddComponentParameter(8, "FilterSettings", new FilterSettings { Operator = operador.Value });
        if (template != null)
            builder.AddComponentParameter(9, "Template", template);
        if (filtroTemplate != null)
            builder.AddComponentParameter(10, "FilterTemplate", filtroTemplate);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Returns a filter template that puts a dropdown in the column's filter menu. The grid passes
    /// a PredicateModel&lt;string&gt; as context, and the dropdown writes the chosen item's Id into
    /// model.Value, which becomes the filter value. Descricao is the text shown for each item.
    /// </summary>
    private RenderFragment<object> FiltroDropDown(string campo, IEnumerable<EmpresaAuxiliaryData> fonte) => context => builder =>
    {
        // The cast uses as, so a context of any other type leaves model null, and reading
        // model.Value would throw.
        var model = context as PredicateModel<string>;
        builder.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<string, EmpresaAuxiliaryData>>(0);
        builder.AddComponentParameter(1, "Placeholder", campo);
        builder.AddComponentParameter(2, "ID", campo);
        builder.AddComponentParameter(3, "DataSource", fonte);
        builder.AddComponentParameter(4, "Value", model.Value);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.Value = value));
        builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => model.Value));
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(0);
            content.AddComponentParameter(1, "Value", "Id");
            content.AddComponentParameter(2, "Text", "Descricao");
            content.CloseComponent();
        }));
        builder.CloseComponent();
    };
    #endregion

    /// <summary>
    /// progressBar is set before the first await, so the first render already shows the bar; the
    /// finally block turns it off whether the load succeeded or threw.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;
            DataAmbiente = EmpresaAuxiliaryData.Ambiente();
            DataStatus = EmpresaAuxiliaryData.Status();
            await Filtrar();
        }
        catch (Exception e)
        {
            // The toast shows the message, the inner exception and the event name, so the failing
            // step can be told apart from the other handlers, which use the same format.
            _notificationAppService.ShowToast("Erro",
                $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnInitialized",
                EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }
    
    /// <summary>
    /// Keeps the row object from the grid event; the toolbar and the action handlers all read from
    /// it.
    /// </summary>
    private void GridRowSelect(RowSelectEventArgs<EmpresaKeyContratoDTO> Args)
    {
        SelectedDataItem = Args.Data;
    }
    
    private void GridRowDeselect(RowDeselectEventArgs<EmpresaKeyContratoDTO> Args) { SelectedDataItem = null; }
    
    private void BtAlterarClick()
    {
        // With no row selected the id is empty and the URL ends in a slash; the button is only
        // visible with a selection, though.
        _navigation.NavigateTo($"/Admin/Contrato/Alterar/{SelectedDataItem?.EmpresaId}");
    }
    
    /// <summary>
    /// Opens the store page only when the logged-in user's EmpresaId equals the selected
    /// contract's; otherwise a warning asks the user to activate the matching company first.
    /// </summary>
    private async void BtLojaClick()
    {
        var user = await _authorizeProvider.GetAuthenticatedUser();
        if(user.EmpresaId == SelectedDataItem?.EmpresaId)
            _navigation.NavigateTo($"/Admin/Contrato/Loja/{SelectedDataItem?.EmpresaId}");
        else
            _notificationAppService.ShowToast("Atenção", 
                $"Ative a EMPRESA correspondente ao CONTRATO selecionado.", 
                EToastLevel.Warning);
    }
    
    /// <summary>
    /// Loads all contracts in one call. On success Data is replaced; on a failed result or an
    /// exception the old Data stays and a toast reports the problem, with the title taken from
    /// CodeInTitle or an empty string and the level from CodeInToastLevel.
    /// </summary>
    private async Task Filtrar()
    {
        try
        {
            var result = await _empresaKeyApiService.GetAsync();
            if (result.IsSuccess)
                Data = result.Value.ToList();
            else
                _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", 
                    result.Message, 
                    result.StatusCode.CodeInToastLevel());
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro",
                $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> Filtrar",
                EToastLevel.Error);
        }
    }
    
    #region Bloquear
    private void BtBloquearClick()
    { 
        try
        {
            switch (SelectedDataItem.Status)
            {
                case "C" or "X":
                    _notificationAppService.ShowToast("Ação não permitida","O Contrato selecionado está cancelado.", EToastLevel.Warning);
                    break;
                case "B":
                    _notificationAppService.ShowToast("Ação não permitida","O Contrato selecionado já está bloqueado.", EToastLevel.Warning);
                    break;
                case "I":
                    _notificationAppService.ShowToast("Ação não permitida","O Contrato selecionado está inativo.", EToastLevel.Warning);
                    break;
                default:
                    DgBloquear.Exibir();
                    break;
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", 
                $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtBloquearClick", 
                EToastLevel.Error);
        }  
    }
    
    /// <summary>
    /// Sends the block request with the contract id and the typed authorization code. On success it
    /// shows the API message and reloads the list so the grid shows the new status. The finally
    /// block closes the dialog after success, failure or an exception alike.
    /// </summary>
    private async Task BtBloquearConfirmarClick()
    { 
        try
        {
            var result = await _empresaKeyApiService.PutBloquearAsync(SelectedDataItem.EmpresaId, AutorizacaoId);
            if (result.IsSuccess)
            {
                _notificationAppService.ShowToast("Sucesso", result.Message, EToastLevel.Success);
                await Filtrar();
            }
            else
                _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", 
                    result.Message, 
                    result.StatusCode.CodeInToastLevel());
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", 
                $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtBloquearConfirmarClick", 
                EToastLevel.Error);
        }   
        finally { DgBloquear.Ocultar(); }
    }
    
    /// <summary>
    /// Closes the dialog without a request; AutorizacaoId keeps whatever was typed.
    /// </summary>
    private void BtBloquearCancelarClick() { DgBloquear.Ocultar(); }
    #endregion
    
    #region Cancelar
    /// <summary>
    /// Unlike blocking, a blocked contract (B) may be cancelled; only the statuses the toast texts
    /// call cancelled (C, X) or inactive (I) are refused.
    /// </summary>
    private void BtCancelarClick()
    { 
        try
        {
            switch (SelectedDataItem.Status)
            {
                case "C" or "X":
                    _notificationAppService.ShowToast("Ação não permitida","O Contrato selecionado está cancelado.", EToastLevel.Warning);
                    break;
                case "I":
                    _notificationAppService.ShowToast("Ação não permitida","O Contrato selecionado está inativo.", EToastLevel.Warning);
                    break;
                default:
                    DgCancelar.Exibir();
                    break;
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", 
                $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtCancelarClick", 
                EToastLevel.Error);
        }  
    }
    
    /// <summary>
    /// Same flow as BtBloquearConfirmarClick but calls PutCancelarAsync; the dialog is hidden in
    /// finally after every outcome, and the list is reloaded only on success.
    /// </summary>
    private async Task BtCancelarConfirmarClick()
    { 
        try
        {
            var result = await _empresaKeyApiService.PutCancelarAsync(SelectedDataItem.EmpresaId, AutorizacaoId);
            if (result.IsSuccess)
            {
                _notificationAppService.ShowToast("Sucesso", result.Message, EToastLevel.Success);
                await Filtrar();
            }
            else
                _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", 
                    result.Message, 
                    result.StatusCode.CodeInToastLevel());
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", 
                $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtCancelarConfirmarClick", 
                EToastLevel.Error);
        }   
        finally { DgCancelar.Ocultar(); }
    }
    
    private void BtCancelarFecharClick() { DgCancelar.Ocultar(); }
    #endregion
    
    #region Reativar
    /// <summary>
    /// Refuses A and B, which the toast text calls active; every other status, including the
    /// cancelled and inactive ones, opens the reactivation dialog.
    /// </summary>
    private void BtReativarClick()
    { 
        try
        {
            switch (SelectedDataItem.Status)
            {
                case "A" or "B":
                    _notificationAppService.ShowToast("Ação não permitida","O Contrato selecionado está ativo.", EToastLevel.Warning);
                    break;
                default:
                    DgReativar.Exibir();
                    break;
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", 
                $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtReativarClick", 
                EToastLevel.Error);
        }  
    }
    
    /// <summary>
    /// Same flow as the other confirm handlers but calls PutReativarAsync; the list is reloaded
    /// only on success, and the dialog always closes.
    /// </summary>
    private async Task BtReativarConfirmarClick()
    { 
        try
        {
            var result = await _empresaKeyApiService.PutReativarAsync(SelectedDataItem.EmpresaId, AutorizacaoId);
            if (result.IsSuccess)
            {
                _notificationAppService.ShowToast("Sucesso", result.Message, EToastLevel.Success);
                await Filtrar();
            }
            else
                _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", 
                    result.Message, 
                    result.StatusCode.CodeInToastLevel());
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", 
                $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtReativarConfirmarClick", 
                EToastLevel.Error);
        }   
        finally { DgReativar.Ocultar(); }
    }
    
    private void BtReativarCancelarClick() { DgReativar.Ocultar(); }
    #endregion
    
    #region Exportar Excel
    
    /// <summary>
    /// ExportType.CurrentPage exports only the rows on the page being shown, 20 by default, not the
    /// whole list. The file name adds today's date as eight digits in day, month, year order, as in
    /// Contratos + ddMMyyyy + .xlsx.
    /// </summary>
    private async Task BtExportarClick()
    {
        ExcelExportProperties excelProperties = new ExcelExportProperties{
            ExportType = ExportType.CurrentPage,
            FileName =  $"Contratos{DateTime.Today:ddMMyyyy}.xlsx"
        };
        // Grid is only assigned after the first render, which is why the export goes through the
        // captured reference.
        await this.Grid.ExportToExcelAsync(excelProperties);
        
    }
    
    #endregion
}

/*
 * Shows a grid of users that only the Admin and Config roles can reach, with toolbar actions to
 * add, edit, delete, reset the password, block, unblock and filter by status. On start it loads
 * the two status option lists and calls Filtrar with the default filter "A,B", which fetches users
 * from the API service and replaces Data, the list the grid is bound to. Selecting a row stores it
 * in SelectedDataItem, and both the toolbar's visible items and each per-user action read that
 * field. Delete, block and unblock go through confirmation dialogs whose confirm handlers call the
 * API, reload through Filtrar with the current filter, show a toast and hide the dialog in
 * finally. Errors become toasts instead of propagating.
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
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;

namespace Pelrifen.UI.Web.Pages.Configuracoes.Usuario;

/// <summary>
/// The role list is comma-separated, so a user in either Admin or Config may open the page.
/// </summary>
[Authorize(Roles = "Admin, Config")]
[Route("/Usuario")]
public class Index : ComponentBase
{
    #region Variaveis (Inject)
    /// <summary>
    /// User API client: GetAsync feeds the grid, and DeleteAsync, PutBloquearAsync and
    /// PutDesbloquearAsync back the three confirmation dialogs.
    /// </summary>
    [Inject] private IUsuarioApiService _usuarioApiService { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] private NavigationManager _navigation { get; set; }
    [Inject] private IJSRuntime _js { get; set; }
    #endregion

    #region Variaveis e propriedades
    /// <summary>
    /// Filled by the reference capture in BuildRenderTree once the grid has been rendered.
    /// </summary>
    SfGrid<UsuarioOutputDTO> Grid;
    /// <summary>
    /// Each dialog field is assigned by its reference capture during rendering and stays null until
    /// then. The toolbar and dialog lambdas read these fields when clicked, not when built, so they
    /// see the captured instance.
    /// </summary>
    DialogBox DgExcluir, DgFiltrar, DgBloquear, DgDesbloquear;
    /// <summary>
    /// Bound to the ProgressBar's Exibir attribute; it is only true while OnInitializedAsync is
    /// running.
    /// </summary>
    bool progressBar;
    /// <summary>
    /// Default status filter sent to GetAsync. The filter dialog dropdown edits it, and every
    /// reload after an action reuses its current value. Its codes "A" and "B" are the same values
    /// the toolbar compares against Status.
    /// </summary>
    string SelectedFiltroStatus { get; set; } = "A,B";
    /// <summary>
    /// Null until the first successful Filtrar. Each reload assigns a new list instead of changing
    /// this one, so the next render hands the grid the new reference.
    /// </summary>
    List<UsuarioOutputDTO> Data { get; set; }
    /// <summary>
    /// Set by GridRowSelect and cleared by GridRowDeselect. While null, the Alterar, Excluir,
    /// Senha, Bloquear and Desbloquear toolbar items are hidden.
    /// </summary>
    UsuarioOutputDTO SelectedDataItem { get; set; }
    /// <summary>
    /// Options for the Status column's filter dropdown in the grid, filled in OnInitializedAsync.
    /// </summary>
    IEnumerable<UsuarioAuxiliaryData> DataStatus { get; set; }
    /// <summary>
    /// Options for the filter dialog dropdown, filled in OnInitializedAsync alongside DataStatus.
    /// </summary>
    IEnumerable<UsuarioAuxiliaryData> DataStatusAll { get; set; }
    #endregion

    #region Layout
    /// <summary>
    /// Renders the breadcrumb, progress bar, four confirmation dialogs, toolbar and grid in that
    /// order. The integer passed with each frame is its sequence number for diffing and must stay
    /// the same for the same frame on every render. New frames need new unused numbers instead of
    /// renumbering existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Configurações | <b>Usuários e Permissões</b></span></div>\n\n");
        __builder.OpenComponent<ProgressBar>(1);
        __builder.AddAttribute(2, "Exibir", progressBar);
        __builder.CloseComponent();

        __builder.OpenComponent<DialogBox>(4);
        __builder.AddAttribute(5, "Tipo", EDialogBoxType.Excluir);
        __builder.AddAttribute(6, "Titulo", "Confirma exclusão?");
        // Cancel only hides the dialog. Confirm runs BtExcluirConfirmarClick, which hides the
        // dialog itself once the API call ends.
        __builder.AddAttribute(7, "OnCancelarClick", EventCallback.Factory.Create(this, () => DgExcluir.Ocultar()));
        __builder.AddAttribute(8, "OnConfirmarClick", EventCallback.Factory.Create(this, BtExcluirConfirmarClick));
        __builder.AddAttribute(9, "ChildContent", new RenderFragment(b => b.AddMarkupContent(10, "<div>Não será possível desfazer essa operação.</div>")));
        // Stores the rendered DialogBox instance so the toolbar's Excluir button and the cancel
        // callback can call Exibir and Ocultar on it.
        __builder.AddComponentReferenceCapture(11, value => DgExcluir = (DialogBox)value);
        __builder.CloseComponent();

        __builder.OpenComponent<DialogBox>(13);
        __builder.AddAttribute(14, "Tipo", EDialogBoxType.Filtrar);
        __builder.AddAttribute(15, "Titulo", "Filtrar");
        __builder.AddAttribute(16, "OnCancelarClick", EventCallback.Factory.Create(this, () => DgFiltrar.Ocultar()));
        __builder.AddAttribute(17, "OnConfirmarClick", EventCallback.Factory.Create(this, BtFiltrarConfirmarClick));
        // The dialog body is the status dropdown from FiltroContent. A changed choice only takes
        // effect when confirm runs BtFiltrarConfirmarClick.
        __builder.AddAttribute(18, "ChildContent", new RenderFragment(FiltroContent));
        __builder.AddComponentReferenceCapture(36, value => DgFiltrar = (DialogBox)value);
        __builder.CloseComponent();

        __builder.OpenComponent<DialogBox>(38);
        __builder.AddAttribute(39, "Tipo", EDialogBoxType.Bloquear);
        __builder.AddAttribute(40, "Titulo", "Restrição de Acesso");
        __builder.AddAttribute(41, "OnCancelarClick", EventCallback.Factory.Create(this, () => DgBloquear.Ocultar()));
        __builder.AddAttribute(42, "OnConfirmarClick", EventCallback.Factory.Create(this, BtBloquearConfirmarClick));
        __builder.AddAttribute(43, "ChildContent", new RenderFragment(b => b.AddMarkupContent(44, "<div>Confirma bloqueio?</div>")));
        __builder.AddComponentReferenceCapture(45, value => DgBloquear = (DialogBox)value);
        __builder.CloseComponent();

        __builder.OpenComponent<DialogBox>(47);
        __builder.AddAttribute(48, "Tipo", EDialogBoxType.Desbloquear);
        __builder.AddAttribute(49, "Titulo", "Permissão de Acesso");
        __builder.AddAttribute(50, "OnCancelarClick", EventCallback.Factory.Create(this, () => DgDesbloquear.Ocultar()));
        __builder.AddAttribute(51, "OnConfirmarClick", EventCallback.Factory.Create(this, BtDesbloquearConfirmarClick));
        __builder.AddAttribute(52, "ChildContent", new RenderFragment(b => b.AddMarkupContent(53, "<div>Confirma desbloqueio?</div>")));
        __builder.AddComponentReferenceCapture(54, value => DgDesbloquear = (DialogBox)value);
        __builder.CloseComponent();

        __builder.OpenElement(56, "div");
        __builder.AddAttribute(57, "class", "toolbar-container");
        __builder.OpenComponent<SfToolbar>(58);
        __builder.AddAttribute(59, "Width", "100%");
        __builder.AddAttribute(60, "ChildContent", new RenderFragment(b =>
        {
            b.OpenComponent<ToolbarItems>(61);
            b.AddAttribute(62, "ChildContent", new RenderFragment(ToolbarContent));
            b.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();

        __builder.OpenElement(155, "div");
        __builder.AddAttribute(156, "class", "grid-container");
        __builder.OpenComponent<SfGrid<UsuarioOutputDTO>>(157);
        // Data is read on every render, so after Filtrar assigns a new list the grid receives it
        // on the next render.
        __builder.AddAttribute(158, "DataSource", Data);
        // The grid height is the viewport height minus 215px.
        __builder.AddAttribute(159, "Height", "calc(100vh - 215px) !important");
        __builder.AddAttribute(160, "Width", "100%");
        // Paging is off, so every row returned by Filtrar is shown at once. Sorting, column
        // filters, resizing and reordering work on that loaded list.
        __builder.AddAttribute(161, "AllowPaging", false);
        __builder.AddAttribute(162, "AllowSorting", true);
        __builder.AddAttribute(163, "AllowFiltering", true);
        __builder.AddAttribute(164, "AllowResizing", true);
        __builder.AddAttribute(165, "AllowReordering", true);
        __builder.AddAttribute(166, "AllowSelection", true);
        __builder.AddAttribute(167, "ChildContent", new RenderFragment(GridContent));
        __builder.AddComponentReferenceCapture(243, value => Grid = (SfGrid<UsuarioOutputDTO>)value);
        __builder.CloseComponent();
        __builder.CloseElement();
    }

    /// <summary>
    /// Builds the filter dialog body: one dropdown over DataStatusAll that shows Descricao and
    /// stores Id. ValueChanged writes the choice back into SelectedFiltroStatus, and
    /// ValueExpression gives the component the bound property.
    /// </summary>
    private void FiltroContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "row");
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "col-12");
        builder.OpenComponent<SfDropDownList<string, UsuarioAuxiliaryData>>(23);
        builder.AddAttribute(24, "PopupHeight", "230px");
        builder.AddAttribute(25, "DataSource", DataStatusAll);
        builder.AddAttribute(26, "FloatLabelType", FloatLabelType.Always);
        builder.AddAttribute(27, "Placeholder", "Status:");
        builder.AddAttribute(28, "Value", SelectedFiltroStatus);
        builder.AddAttribute(29, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedFiltroStatus = value));
        builder.AddAttribute(30, "ValueExpression", (Expression<Func<string>>)(() => SelectedFiltroStatus));
        builder.AddAttribute(31, "ChildContent", new RenderFragment(b =>
        {
            b.OpenComponent<DropDownListFieldSettings>(32);
            b.AddAttribute(33, "Text", "Descricao");
            b.AddAttribute(34, "Value", "Id");
            b.AddAttribute(35, "IconCss", "Image");
            b.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the toolbar buttons. The Visible flags are evaluated on each render, so a row
    /// selection, which re-renders through its EventCallback, shows or hides the per-user items.
    /// For example, a selected row with Status "A" shows Bloquear and hides Desbloquear, and a row
    /// whose Status is neither "A" nor "B" shows neither.
    /// </summary>
    private void ToolbarContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ToolbarItem>(63);
        builder.AddAttribute(64, "TooltipText", "Voltar");
        builder.AddAttribute(65, "Template", Botao("e-outline e-custom", "bar bar-voltar",
            EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/"))));
        builder.CloseComponent();

        builder.OpenComponent<ToolbarItem>(71);
        builder.AddAttribute(72, "TooltipText", "Incluir");
        builder.AddAttribute(73, "Template", Botao("e-outline e-custom", "bar bar-incluir",
            EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Usuario/Incluir")), "Incluir"));
        builder.CloseComponent();

        builder.OpenComponent<ToolbarItem>(81);
        builder.AddAttribute(82, "TooltipText", "Alterar");
        // Shown only when a row is selected, because BtAlterarClick builds its route from the
        // selected Id.
        builder.AddAttribute(83, "Visible", SelectedDataItem != null);
        builder.AddAttribute(84, "Template", Botao("e-outline e-custom", "bar bar-alterar",
            EventCallback.Factory.Create<MouseEventArgs>(this, BtAlterarClick), "Alterar"));
        builder.CloseComponent();

        builder.OpenComponent<ToolbarItem>(92);
        builder.AddAttribute(93, "TooltipText", "Excluir");
        builder.AddAttribute(94, "Visible", SelectedDataItem != null);
        // This button only opens the confirmation dialog; the delete itself runs in
        // BtExcluirConfirmarClick.
        builder.AddAttribute(95, "Template", Botao("e-outline e-danger e-custom", "bar bar-excluir",
            EventCallback.Factory.Create<MouseEventArgs>(this, () => DgExcluir.Exibir()), "Excluir"));
        builder.CloseComponent();

        builder.OpenComponent<ToolbarItem>(103);
        builder.AddAttribute(104, "TooltipText", "Redefinir Senha");
        builder.AddAttribute(105, "Visible", SelectedDataItem != null);
        builder.AddAttribute(106, "Template", Botao("e-outline e-custom", "bar bar-senha",
            EventCallback.Factory.Create<MouseEventArgs>(this, BtSenhaClick), "Senha"));
        builder.CloseComponent();

        builder.OpenComponent<ToolbarItem>(114);
        builder.AddAttribute(115, "TooltipText", "Bloquear");
        // The comparison is case-sensitive and ordinal, so only an exact "A" shows Bloquear.
        builder.AddAttribute(116, "Visible", SelectedDataItem != null && SelectedDataItem.Status == "A");
        builder.AddAttribute(117, "Template", Botao("e-outline e-custom", "bar bar-bloquear",
            EventCallback.Factory.Create<MouseEventArgs>(this, () => DgBloquear.Exibir()), "Bloquear"));
        builder.CloseComponent();

        builder.OpenComponent<ToolbarItem>(125);
        builder.AddAttribute(126, "TooltipText", "Desbloquear");
        // Likewise only an exact "B" shows Desbloquear, so at most one of the two is visible at a
        // time.
        builder.AddAttribute(127, "Visible", SelectedDataItem != null && SelectedDataItem.Status == "B");
        builder.AddAttribute(128, "Template", Botao("e-outline e-custom", "bar bar-desbloquear",
            EventCallback.Factory.Create<MouseEventArgs>(this, () => DgDesbloquear.Exibir()), "Desbloquear"));
        builder.CloseComponent();

        builder.OpenComponent<ToolbarItem>(136);
        builder.AddAttribute(137, "TooltipText", "Filtrar");
        builder.AddAttribute(138, "Template", Botao("e-outline e-custom", "bar bar-filtrar",
            EventCallback.Factory.Create<MouseEventArgs>(this, () => DgFiltrar.Exibir()), "Filtrar"));
        builder.CloseComponent();

        builder.OpenComponent<ToolbarItem>(146);
        builder.AddAttribute(147, "TooltipText", "Ajuda");
        // Ajuda is the only item aligned to the right edge of the toolbar.
        builder.AddAttribute(148, "Align", ItemAlign.Right);
        builder.AddAttribute(149, "Template", Botao("e-outline e-custom", "bar bar-ajuda",
            EventCallback.Factory.Create<MouseEventArgs>(this, () => { _ = _js.InvokeVoidAsync("window.open", "https://ajuda.example/?docs=usuarios-e-permissoes"); })));
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a fragment that renders one SfButton with the given classes, icon and click
    /// callback. Sequence numbers restart at 0 because each fragment is its own render region.
    /// Button text is added only when texto is non-null, so Voltar and Ajuda render as icon-only
    /// buttons.
    /// </summary>
    private static RenderFragment Botao(string cssClass, string iconCss, EventCallback<MouseEventArgs> onClick, string? texto = null) => builder =>
    {
        builder.OpenComponent<SfButton>(0);
        builder.AddAttribute(1, "CssClass", cssClass);
        builder.AddAttribute(2, "IconCss", iconCss);
        builder.AddAttribute(3, "OnClick", onClick);
        if (texto != null)
            builder.AddAttribute(4, "ChildContent", new RenderFragment(b => b.AddContent(5, texto)));
        builder.CloseComponent();
    };

    /// <summary>
    /// Configures the grid: single-row selection, menu filters, select and deselect events, an
    /// empty-data message, five columns, and a Count aggregate on Status.
    /// </summary>
    private void GridContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridSelectionSettings>(168);
        builder.AddAttribute(169, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Row);
        // Single selection keeps SelectedDataItem to at most one row, which every per-user action
        // assumes.
        builder.AddAttribute(170, "Type", Syncfusion.Blazor.Grids.SelectionType.Single);
        builder.CloseComponent();

        builder.OpenComponent<GridFilterSettings>(172);
        builder.AddAttribute(173, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
        builder.CloseComponent();

        builder.OpenComponent<GridEvents<UsuarioOutputDTO>>(175);
        // Both callbacks are created against this component, so each selection change re-renders
        // the page and updates the toolbar.
        builder.AddAttribute(176, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<UsuarioOutputDTO>>(this, GridRowSelect));
        builder.AddAttribute(177, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<UsuarioOutputDTO>>(this, GridRowDeselect));
        builder.CloseComponent();

        builder.OpenComponent<GridTemplates>(179);
        builder.AddAttribute(180, "EmptyRecordTemplate", new RenderFragment<EmptyRecordTemplateContext>(context => b =>
            b.AddMarkupContent(181, "<div class=\"grid-no-data\">Não há dados para exibir</div>")));
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(183);
        builder.AddAttribute(184, "ChildContent", new RenderFragment(b =>
        {
            b.OpenComponent<GridColumn>(185);
            b.AddAttribute(186, "Field", "Status");
            b.AddAttribute(187, "HeaderText", "Status");
            b.AddAttribute(188, "Width", "60");
            // Status filters by exact match and uses StatusFilterTemplate instead of the default
            // filter input.
            b.AddAttribute(189, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Equal });
            b.AddAttribute(190, "Template", new RenderFragment<object>(context => b2 =>
                b2.AddContent(191, MarkupHtml.StatusIcon((context as UsuarioOutputDTO).Status))));
            b.AddAttribute(192, "FilterTemplate", new RenderFragment<object>(StatusFilterTemplate));
            b.CloseComponent();

            b.OpenComponent<GridColumn>(205);
            b.AddAttribute(206, "Field", "Perfil");
            b.AddAttribute(207, "HeaderText", "Perfil");
            b.AddAttribute(208, "Width", "90");
            // Perfil filters through a checkbox list of its values, matched exactly, and its cell
            // shows PerfilIcon markup.
            b.AddAttribute(209, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Equal, Type = Syncfusion.Blazor.Grids.FilterType.CheckBox });
            b.AddAttribute(210, "Template", new RenderFragment<object>(context => b2 =>
                b2.AddContent(211, MarkupHtml.PerfilIcon((context as UsuarioOutputDTO).Perfil))));
            b.CloseComponent();

            b.OpenComponent<GridColumn>(213);
            b.AddAttribute(214, "Field", "Nome");
            b.AddAttribute(215, "HeaderText", "Nome Completo");
            b.AddAttribute(216, "Width", "200");
            // Nome and Login filter by substring, so typing part of a name or address matches.
            b.AddAttribute(217, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
            b.CloseComponent();

            b.OpenComponent<GridColumn>(219);
            b.AddAttribute(220, "Field", "Login");
            b.AddAttribute(221, "HeaderText", "Login/ E-Mail");
            b.AddAttribute(222, "Width", "200");
            b.AddAttribute(223, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
            b.CloseComponent();

            b.OpenComponent<GridColumn>(225);
            b.AddAttribute(226, "Field", "ReceberNotificacao");
            b.AddAttribute(227, "HeaderText", "Notificação");
            b.AddAttribute(228, "Width", "100");
            b.AddAttribute(229, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
            // Boolean type with DisplayAsCheckBox shows ReceberNotificacao as a checkbox instead
            // of true or false text.
            b.AddAttribute(230, "Type", Syncfusion.Blazor.Grids.ColumnType.Boolean);
            b.AddAttribute(231, "DisplayAsCheckBox", true);
            b.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridAggregates>(233);
        builder.AddAttribute(234, "ChildContent", new RenderFragment(b =>
        {
            b.OpenComponent<GridAggregate>(235);
            b.AddAttribute(236, "ChildContent", new RenderFragment(b2 =>
            {
                b2.OpenComponent<GridAggregateColumns>(237);
                b2.AddAttribute(238, "ChildContent", new RenderFragment(b3 =>
                {
                    b3.OpenComponent<GridAggregateColumn>(239);
                    b3.AddAttribute(240, "Field", "Status");
                    // Count gives the number of rows shown in the grid. Format d2 pads it to at
                    // least two digits, so 7 users appear as "07", while 120 stays "120".
                    b3.AddAttribute(241, "Type", Syncfusion.Blazor.Grids.AggregateType.Count);
                    b3.AddAttribute(242, "Format", "d2");
                    b3.CloseComponent();
                }));
                b2.CloseComponent();
            }));
            b.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Receives the grid's filter context as a PredicateModel&lt;string&gt;. The dropdown writes
    /// the chosen Id into predicate.Value, which the grid uses when the Status filter is applied.
    /// The options come from DataStatus, not from the dialog's DataStatusAll.
    /// </summary>
    private RenderFragment StatusFilterTemplate(object context)
    {
        var predicate = context as PredicateModel<string>;
        return builder =>
        {
            builder.OpenComponent<SfDropDownList<string, UsuarioAuxiliaryData>>(193);
            builder.AddAttribute(194, "Placeholder", "Status");
            builder.AddAttribute(195, "ID", "Status");
            builder.AddAttribute(196, "DataSource", DataStatus);
            builder.AddAttribute(197, "Value", predicate.Value);
            builder.AddAttribute(198, "ValueChanged", EventCallback.Factory.Create<string>(this, value => predicate.Value = value));
            builder.AddAttribute(199, "ValueExpression", (Expression<Func<string>>)(() => predicate.Value));
            builder.AddAttribute(200, "ChildContent", new RenderFragment(b =>
            {
                b.OpenComponent<DropDownListFieldSettings>(201);
                b.AddAttribute(202, "Value", "Id");
                b.AddAttribute(203, "Text", "Descricao");
                b.CloseComponent();
            }));
            builder.CloseComponent();
        };
    }
    #endregion

    /// <summary>
    /// Loads both status lists, then the first grid data through Filtrar with the default "A,B".
    /// Filtrar shows its own errors as toasts, so this catch only reports failures from the other
    /// steps.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Set before the first await, so the render Blazor makes while initialization is
            // awaiting shows the progress bar.
            progressBar = true;
            DataStatus = UsuarioAuxiliaryData.Status();
            DataStatusAll = UsuarioAuxiliaryData.StatusAll();
            #region Car. Grid 
            await Filtrar(this.SelectedFiltroStatus);
            #endregion
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
        finally
        {
            // Cleared in finally, so the bar hides even when loading fails.
            progressBar = false;
        }
    }

    #region Grid (Selecionar e Deselecionar)
    /// <summary>
    /// Stores the selected row's DTO, which the toolbar and all per-user handlers read.
    /// </summary>
    public void GridRowSelect(RowSelectEventArgs<UsuarioOutputDTO> Args)
    {
        SelectedDataItem = Args.Data;
    }

    /// <summary>
    /// Clearing the selection hides the per-user toolbar items on the next render.
    /// </summary>
    public void GridRowDeselect(RowDeselectEventArgs<UsuarioOutputDTO> Args)
    {
        SelectedDataItem = null;
    }
    #endregion

    #region Evendo Alterar
    private void BtAlterarClick()
    {
        // Opens the edit route with the selected Id. The Alterar button is only visible while a
        // row is selected, so SelectedDataItem is set when this runs.
        _navigation.NavigateTo($"/Usuario/Alterar/{SelectedDataItem?.Id}");
    }
    #endregion

    #region Evendo Excluir
    private async Task BtExcluirConfirmarClick()
    {
        try
        {
            // The null-forgiving operator relies on the Excluir button being reachable only while
            // a row is selected.
            var apiResponse = await _usuarioApiService.DeleteAsync(SelectedDataItem!.Id);
            // On success the grid reloads with the current filter before the toast appears. On
            // failure the status code is mapped to a toast title and level through Conversion, and
            // a null title becomes an empty string.
            if (apiResponse.IsSuccess)
            {
                await Filtrar(this.SelectedFiltroStatus);
                _notificationAppService.ShowToast("Sucesso", apiResponse.Message, EToastLevel.Success);
            }
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "", apiResponse.Message, Conversion.CodeInToastLevel(apiResponse.StatusCode));
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtExcluirConfirmarClick", EToastLevel.Error);
        }
        finally
        {
            // The dialog is hidden in finally, so it closes whether the call succeeded, failed or
            // threw.
            DgExcluir.Ocultar();
        }
    }
    #endregion

    #region Evendo Senha
    private void BtSenhaClick()
    {
        _navigation.NavigateTo($"/Usuario/Senha/{SelectedDataItem?.Id}");
    }
    #endregion

    #region Evendo Bloquear/ Desbloquear
    /// <summary>
    /// Same flow as delete, but it calls PutBloquearAsync. It is reachable only from a selected row
    /// whose Status is "A".
    /// </summary>
    private async Task BtBloquearConfirmarClick()
    {
        try
        {
            var apiResponse = await _usuarioApiService.PutBloquearAsync(SelectedDataItem!.Id);
            if (apiResponse.IsSuccess)
            {
                await Filtrar(this.SelectedFiltroStatus);
                _notificationAppService.ShowToast("Sucesso", apiResponse.Message, EToastLevel.Success);
            }
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "", apiResponse.Message, Conversion.CodeInToastLevel(apiResponse.StatusCode));
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtBloquearConfirmarClick", EToastLevel.Error);
        }
        finally
        {
            // Hidden in finally so the block dialog always closes.
            DgBloquear.Ocultar();
        }
    }

    /// <summary>
    /// Mirror of the block handler using PutDesbloquearAsync. It is reachable only from a selected
    /// row whose Status is "B".
    /// </summary>
    private async Task BtDesbloquearConfirmarClick()
    {
        try
        {
            var apiResponse = await _usuarioApiService.PutDesbloquearAsync(SelectedDataItem!.Id);
            if (apiResponse.IsSuccess)
            {
                await Filtrar(this.SelectedFiltroStatus);
                _notificationAppService.ShowToast("Sucesso", apiResponse.Message, EToastLevel.Success);
            }
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "", apiResponse.Message, Conversion.CodeInToastLevel(apiResponse.StatusCode));
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtDesbloquearConfirmarClick", EToastLevel.Error);
        }
        finally
        {
            // Hidden in finally so the unblock dialog always closes.
            DgDesbloquear.Ocultar();
        }
    }
    #endregion

    #region Filtrar
    /// <summary>
    /// Fetches users for the given status string and replaces Data only on success. On an API
    /// failure Data keeps its previous rows and a toast reports the mapped status code. Exceptions
    /// are caught and shown here, not rethrown, so callers' catch blocks do not see failures from
    /// this call.
    /// </summary>
    private async Task Filtrar(string status) 
    {
        try
        {
            var apiResponse = await _usuarioApiService.GetAsync(status);
            if (apiResponse.IsSuccess)
                Data = apiResponse.Value!.ToList();
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "", apiResponse.Message, Conversion.CodeInToastLevel(apiResponse.StatusCode));
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Error);
        }
    }

    /// <summary>
    /// Applies the dialog's chosen status by reloading, then closes the dialog in finally whatever
    /// the result.
    /// </summary>
    private async Task BtFiltrarConfirmarClick()
    {
        try
        {
            await Filtrar(this.SelectedFiltroStatus);
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", EToastLevel.Error);
        }
        finally
        {
            DgFiltrar.Ocultar();
        }
    }
    #endregion
}

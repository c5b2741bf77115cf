/*
 * Lists user accounts in a Syncfusion grid on a Blazor page that only the SysAdmin role may open.
 * On initialization it loads the status lookup lists and then fetches users from the API service
 * into Data, which the grid binds to. Failures and exceptions become toasts through the
 * notification service. A progress flag is held on while the load runs. The render tree is built
 * by hand: a breadcrumb, a progress bar, a toolbar, and a grid with a preset Status filter and a
 * dropdown filter template fed by DataStatus.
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
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;

namespace Pelrifen.UI.Web.Pages.Admin.Usuario;

/// <summary>
/// Together with the route attribute, this makes the page reachable at /Admin/Usuario only for
/// authenticated users in the SysAdmin role.
/// </summary>
[Authorize(Roles = "SysAdmin")]
[Route("/Admin/Usuario")]
public class Index : ComponentBase
{
    #region INJECTS
    /// <summary>
    /// The injected properties are filled by the DI container before OnInitializedAsync runs; null!
    /// only silences the nullable warning and does not guard against a missing registration.
    /// </summary>
    [Inject]
    private IUsuarioApiService _usuarioApiService { get; set; } = null!;
    [Inject]
    private NotificationAppService _notificationAppService { get; set; } = null!;
    [Inject]
    private NavigationManager _navigation { get; set; } = null!;
    #endregion

    #region GRID
    /// <summary>
    /// Data stays null until a successful API call, so the first render and any failed load pass
    /// null as the grid's DataSource.
    /// </summary>
    private List<UsuarioOutputDTO> Data { get; set; } = null!;
    private SfGrid<UsuarioOutputDTO> Grid = null!;
    /// <summary>
    /// This is the value of the grid's initial Status filter, so rows start narrowed to status "A"
    /// even though the load requests more statuses.
    /// </summary>
    private string defaultFilter = "A";
    private string? SelectedFiltroStatus { get; set; } = "A,B";
    private IEnumerable<UsuarioAuxiliaryData> DataStatus { get; set; } = null!;
    private IEnumerable<UsuarioAuxiliaryData> DataStatusAll { get; set; } = null!;
    #endregion

    #region PROGRESS BAR
    /// <summary>
    /// This is bound to the ProgressBar's Exibir parameter, so changing it only shows on screen
    /// after the component re-renders.
    /// </summary>
    private bool progressBar = false;
    #endregion

    #region LAYOUT
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Every integer passed to the builder is a sequence number that Blazor's diffing uses to
        // match frames between renders, so keep each a fixed literal, unique within its builder,
        // and never computed at run time.
        __builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Admin | <b>Usuários</b></span></div>\n\n");
        __builder.OpenComponent<ProgressBar>(1);
        __builder.AddComponentParameter(2, "Exibir", progressBar);
        __builder.CloseComponent();

        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "toolbar-container");
        __builder.OpenComponent<SfToolbar>(6);
        __builder.AddComponentParameter(7, "Width", "100%");
        __builder.AddAttribute(8, "ChildContent", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<ToolbarItems>(9);
            toolbar.AddAttribute(10, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<ToolbarItem>(11);
                items.AddComponentParameter(12, "TooltipText", "Voltar");
                items.AddAttribute(13, "Template", (RenderFragment)(button =>
                {
                    button.OpenComponent<SfButton>(14);
                    button.AddComponentParameter(15, "CssClass", "e-outline e-custom");
                    button.AddComponentParameter(16, "IconCss", "bar bar-voltar");
                    // With forceLoad false and replace false this is a client-side navigation that
                    // adds a new history entry instead of reloading the app.
                    button.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Admin", false, false)));
                    button.CloseComponent();
                }));
                items.CloseComponent();

                items.OpenComponent<ToolbarItem>(19);
                items.AddComponentParameter(20, "TooltipText", "Ajuda");
                items.AddComponentParameter(21, "Align", ItemAlign.Right);
                items.AddAttribute(22, "Template", (RenderFragment)(button =>
                {
                    button.OpenComponent<SfButton>(23);
                    button.AddComponentParameter(24, "CssClass", "e-outline e-custom");
                    button.AddComponentParameter(25, "IconCss", "bar bar-ajuda");
                    button.CloseComponent();
                }));
                items.CloseComponent();
            }));
            toolbar.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();

        __builder.OpenElement(27, "div");
        __builder.AddAttribute(28, "class", "grid-container");
        __builder.OpenComponent<SfGrid<UsuarioOutputDTO>>(29);
        // Data is passed by reference on each render; a reassignment of Data followed by a
        // re-render hands the grid the new list.
        __builder.AddComponentParameter(30, "DataSource", Data);
        // The grid height is the viewport minus 280px for the breadcrumb and toolbar, and the
        // !important is passed through inside the CSS value.
        __builder.AddComponentParameter(31, "Height", "calc(100vh - 280px) !important");
        __builder.AddComponentParameter(32, "Width", "100%");
        __builder.AddComponentParameter(33, "AllowPaging", true);
        __builder.AddComponentParameter(34, "AllowSorting", true);
        __builder.AddComponentParameter(35, "AllowFiltering", true);
        __builder.AddComponentParameter(36, "AllowSelection", true);
        __builder.AddComponentParameter(37, "AllowResizing", true);
        __builder.AddComponentParameter(38, "AllowReordering", true);
        __builder.AddComponentParameter(39, "EnableAltRow", true);
        __builder.AddAttribute(40, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<GridSelectionSettings>(41);
            // Only one row can be selected at a time, and a click selects the whole row.
            grid.AddComponentParameter(42, "Mode", SelectionMode.Row);
            grid.AddComponentParameter(43, "Type", SelectionType.Single);
            grid.CloseComponent();

            grid.OpenComponent<GridPageSettings>(45);
            // Passing true rather than an array of numbers shows the page-size selector with the
            // grid's default choices.
            grid.AddComponentParameter(46, "PageSizes", (object)true);
            grid.CloseComponent();

            grid.OpenComponent<GridFilterSettings>(48);
            // Menu is the filter UI for all columns unless a column sets its own type, as the
            // Perfil column does with CheckBox.
            grid.AddComponentParameter(49, "Type", FilterType.Menu);
            grid.AddAttribute(50, "ChildContent", (RenderFragment)(filters =>
            {
                filters.OpenComponent<GridFilterColumns>(51);
                filters.AddAttribute(52, "ChildContent", (RenderFragment)(filterColumns =>
                {
                    filterColumns.OpenComponent<GridFilterColumn>(53);
                    filterColumns.AddComponentParameter(54, "Field", "Status");
                    filterColumns.AddComponentParameter(55, "MatchCase", false);
                    filterColumns.AddComponentParameter(56, "Operator", Operator.Equal);
                    filterColumns.AddComponentParameter(57, "Predicate", "and");
                    // An Equal, case-insensitive predicate on Status with defaultFilter is active
                    // from the first render, so the user sees only status "A" rows until they
                    // clear or change it.
                    filterColumns.AddComponentParameter(58, "Value", (object)defaultFilter);
                    filterColumns.CloseComponent();
                }));
                filters.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<GridEvents<UsuarioOutputDTO>>(60);
            grid.CloseComponent();

            grid.OpenComponent<GridTemplates>(62);
            // This template replaces the grid's default empty message whenever the current data
            // and filters leave no rows.
            grid.AddAttribute(63, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
            {
                empty.AddMarkupContent(64, "<div class=\"grid-no-data\">Não há dados para exibir</div>");
            }));
            grid.CloseComponent();

            grid.OpenComponent<GridColumns>(66);
            grid.AddAttribute(67, "ChildContent", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(68);
                columns.AddComponentParameter(69, "Field", "Id");
                columns.AddComponentParameter(70, "HeaderText", "ID");
                columns.AddComponentParameter(71, "Width", "100");
                columns.AddComponentParameter(72, "HeaderTextAlign", TextAlign.Center);
                columns.AddComponentParameter(73, "TextAlign", TextAlign.Center);
                columns.AddComponentParameter(74, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                // "d4" pads the integer with leading zeros to at least four digits, so 7 shows as
                // "0007" while 12345 stays "12345".
                columns.AddComponentParameter(75, "Format", "d4");
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(77);
                columns.AddComponentParameter(78, "Field", "Status");
                columns.AddComponentParameter(79, "HeaderText", "Status");
                columns.AddComponentParameter(80, "Width", "80");
                columns.AddComponentParameter(81, "FilterSettings", new FilterSettings { Operator = Operator.Equal });
                columns.AddAttribute(82, "Template", (RenderFragment<object>)(context => cell =>
                {
                    // The cell context is the row object, cast to UsuarioOutputDTO, and its Status
                    // is turned into markup by MarkupHtml.StatusIcon.
                    cell.AddContent(83, MarkupHtml.StatusIcon((context as UsuarioOutputDTO)!.Status));
                }));
                columns.AddAttribute(84, "FilterTemplate", (RenderFragment<object>)(context => filter =>
                {
                    // For a filter template the context is the column's PredicateModel<string>,
                    // and the value chosen in the dropdown is written into predicate.Value, which
                    // the grid uses when the filter is applied.
                    var predicate = context as PredicateModel<string>;
                    filter.OpenComponent<SfDropDownList<string, UsuarioAuxiliaryData>>(85);
                    filter.AddComponentParameter(86, "Placeholder", "Status");
                    filter.AddComponentParameter(87, "ID", "Status");
                    // DataStatus is assigned in OnInitializedAsync before the first await, so it
                    // is already set when this template renders.
                    filter.AddComponentParameter(88, "DataSource", DataStatus);
                    // Value, ValueChanged and ValueExpression together are the hand-written form
                    // of @bind-Value; ValueExpression gives the dropdown a field identifier for
                    // the bound value.
                    filter.AddComponentParameter(89, "Value", predicate!.Value);
                    filter.AddComponentParameter(90, "ValueChanged", EventCallback.Factory.Create<string>(this, value => predicate!.Value = value));
                    filter.AddComponentParameter(91, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => predicate!.Value));
                    filter.AddAttribute(92, "ChildContent", (RenderFragment)(fields =>
                    {
                        fields.OpenComponent<DropDownListFieldSettings>(93);
                        // Each UsuarioAuxiliaryData item shows its Descricao and supplies its Id
                        // as the value stored in the predicate.
                        fields.AddComponentParameter(94, "Value", "Id");
                        fields.AddComponentParameter(95, "Text", "Descricao");
                        fields.CloseComponent();
                    }));
                    filter.CloseComponent();
                }));
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(97);
                columns.AddComponentParameter(98, "Field", "Perfil");
                columns.AddComponentParameter(99, "HeaderText", "Perfil");
                columns.AddComponentParameter(100, "Width", "100");
                // Perfil uses a checkbox list filter instead of the menu filter set at grid level.
                columns.AddComponentParameter(101, "FilterSettings", new FilterSettings { Operator = Operator.Equal, Type = FilterType.CheckBox });
                columns.AddAttribute(102, "Template", (RenderFragment<object>)(context => cell =>
                {
                    // The row's Perfil is rendered through MarkupHtml.PerfilIcon in the same way
                    // the Status column renders its icon.
                    cell.AddContent(103, MarkupHtml.PerfilIcon((context as UsuarioOutputDTO)!.Perfil));
                }));
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(105);
                columns.AddComponentParameter(106, "Field", "Nome");
                columns.AddComponentParameter(107, "HeaderText", "Nome Completo");
                columns.AddComponentParameter(108, "Width", "250");
                columns.AddComponentParameter(109, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(111);
                columns.AddComponentParameter(112, "Field", "Login");
                columns.AddComponentParameter(113, "HeaderText", "Login/ E-Mail");
                columns.AddComponentParameter(114, "Width", "250");
                columns.AddComponentParameter(115, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(117);
                columns.AddComponentParameter(118, "Field", "EmpresaId");
                columns.AddComponentParameter(119, "HeaderText", "Empresa ID");
                columns.AddComponentParameter(120, "Width", "100");
                columns.AddComponentParameter(121, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                columns.AddComponentParameter(122, "Format", "d4");
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(124);
                columns.AddComponentParameter(125, "Field", "ConsultoriaId");
                columns.AddComponentParameter(126, "HeaderText", "Consultoria ID");
                columns.AddComponentParameter(127, "Width", "100");
                columns.AddComponentParameter(128, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                columns.AddComponentParameter(129, "Format", "d4");
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(131);
                columns.AddComponentParameter(132, "Field", "DataAtivo");
                columns.AddComponentParameter(133, "HeaderText", "Dt.Ativo");
                columns.AddComponentParameter(134, "Width", "100");
                columns.AddComponentParameter(135, "HeaderTextAlign", TextAlign.Center);
                columns.AddComponentParameter(136, "TextAlign", TextAlign.Center);
                // Dates are shown as two-digit day, two-digit month and four-digit year, separated
                // by slashes.
                columns.AddComponentParameter(137, "Format", "dd/MM/yyyy");
                columns.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        // Grid is assigned only after the grid component has been rendered, so it is null during
        // initialization and the first BuildRenderTree pass.
        __builder.AddComponentReferenceCapture(138, reference => Grid = (SfGrid<UsuarioOutputDTO>)reference);
        __builder.CloseComponent();
        __builder.CloseElement();
    }
    #endregion

    #region ONINIT
    protected async override Task OnInitializedAsync()
    {
        try
        {
            // Blazor renders once when OnInitializedAsync first awaits an unfinished task, so
            // setting the flag before the API call makes the bar visible while the request is in
            // flight.
            progressBar = true;
            // The lookup lists are loaded before the await so that the filter dropdown has its
            // source on the first render.
            DataStatus = UsuarioAuxiliaryData.Status();
            DataStatusAll = UsuarioAuxiliaryData.StatusAll();

            // The request asks for statuses A and B as one comma-separated string, and the preset
            // grid filter then narrows the display to A.
            var api = await _usuarioApiService.GetAdminAsync("A,B");
            // On success the result is copied into a new list; on failure Data keeps its previous
            // value, null on first load, and the toast title comes from the status code, with ""
            // used when no title is mapped.
            if (api.IsSuccess)
                Data = api.Value!.ToList();
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(api.StatusCode) ?? "", api.Message, Conversion.CodeInToastLevel(api.StatusCode));
        }
        catch (Exception ex)
        {
            // The inner exception is interpolated after a line break; a null InnerException turns
            // into an empty string, so the message still ends with the event name.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
        finally
        {
            // Because this runs in finally, the flag is cleared on success, failure and exception
            // alike, and the render after initialization completes hides the bar.
            progressBar = false;
        }
    }
    #endregion
}

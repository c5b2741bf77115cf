/*
 * Implements the page that creates a new user by building its render tree by hand instead of from
 * Razor markup. On initialization it loads the profile options and three lists from API services:
 * roles, stores and mercadológicos. The user fills the data tab and picks entries on the other
 * tabs, and grid and component callbacks keep the Selected* lists in step with those picks. On a
 * valid submit, ValidarCustom checks the login and the selections, then fills the usuario entity's
 * assignment collections from the Selected* lists, and BtSalvarClick posts the entity. The
 * progressBar flag is shared by loading and saving; it shows the progress component and disables
 * the save button while either runs.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.Utils;
using Syncfusion.Blazor.Grids;
using Pelrifen.Domain.Enums;

namespace Pelrifen.UI.Web.Pages.Configuracoes.Usuario
{
    /// <summary>
    /// The Roles string is comma separated, so a user in either listed role may open the page.
    /// </summary>
    [Authorize(Roles ="Admin, Config")]
    [Route("/Usuario/Incluir")]
    public class Incluir : ComponentBase
    {
        /// <summary>
        /// Filled by dependency injection before OnInitializedAsync runs, so every method below can
        /// use these services directly.
        /// </summary>
        [Inject]
        private IMercadologicoApiService _mercadologicoApiService { get; set; }
        [Inject]
        private IEmpresaApiService _empresaApiService { get; set; }
        [Inject]
        private ISegurancaRoleApiService _segurancaRoleApiService { get; set; }
        [Inject]
        private IUsuarioApiService _usuarioApiService { get; set; }
        [Inject]
        private NotificationAppService _notificationAppService { get; set; }
        [Inject]
        private NavigationManager _navigation { get; set; }

        /// <summary>
        /// Set through AddComponentReferenceCapture in AddGrid when the grids render, and read by
        /// the selection handlers to fetch the current selection.
        /// </summary>
        private SfGrid<SegurancaRoleOutputDTO>? GridSegurancaRole;
        private SfGrid<MercadologicoOutputDTO>? GridMercadologico;

        /// <summary>
        /// Null until OnInitializedAsync assigns them; if an API call fails, the matching tab's
        /// DataSource stays null.
        /// </summary>
        private IEnumerable<UsuarioAuxiliaryData>? DataPerfil { get; set; }
        private IEnumerable<SegurancaRoleOutputDTO>? DataSegurancaRole { get; set; }
        private IEnumerable<EmpresaLojaOutputDTO>? DataLoja { get; set; }
        private IEnumerable<MercadologicoOutputDTO>? DataMercadologico { get; set; }
        /// <summary>
        /// Not initialized: each stays null until its first selection callback, which is why
        /// ValidarCustom checks roles and stores for null and only iterates mercadológicos when
        /// non-null.
        /// </summary>
        private List<SegurancaRoleOutputDTO> SelectedSegurancaRole { get; set; }
        private List<EmpresaLojaOutputDTO> SelectedLoja { get; set; }
        private List<MercadologicoOutputDTO> SelectedMercadologico { get; set; }

        /// <summary>
        /// The single form model: EditForm validates it, every input binds to it, and ValidarCustom
        /// rewrites its assignment collections before it is posted.
        /// </summary>
        Domain.Entities.Usuario usuario = new Domain.Entities.Usuario(); //* Entidade Principal */
        /// <summary>
        /// True while data loads or a save runs; read on render by the ProgressBar's Exibir
        /// parameter and by the save button's Disabled parameter.
        /// </summary>
        private bool progressBar;

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders;
        /// keep each one constant and increasing within its parent or region when editing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Configurações | Usuário | <b>Incluir</b></span></div>\n\n");
            builder.OpenComponent<Components.ProgressBar>(1);
            builder.AddComponentParameter(2, "Exibir", progressBar);
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container mt-3");
            builder.OpenComponent<EditForm>(5);
            builder.AddComponentParameter(6, "Model", usuario);
            // EditForm raises OnValidSubmit only after its validators pass, so BtSalvarClick never
            // runs for a model with data-annotation errors.
            builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, BtSalvarClick));
            // The EditContext argument is ignored; the lambda returns BuildFormContent as the
            // fragment, and the method reads fields directly.
            builder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CustomValidation>(0);
            // Stores the rendered CustomValidation instance in customValidation, which
            // ValidarCustom later uses to clear and display its own errors.
            builder.AddComponentReferenceCapture(1, reference => customValidation = (CustomValidation)reference);
            builder.CloseComponent();
            builder.OpenComponent<DataAnnotationsValidator>(2);
            builder.CloseComponent();

            // Static Bootstrap pill tabs: each data-bs-target must match an id passed to
            // AddTabPane below, and each button id must equal that id plus "-tab" for
            // aria-labelledby to resolve.
            builder.AddMarkupContent(3, "<ul class=\"nav nav-tabs nab-tabs-text mb-3\" id=\"pills-tab\" role=\"tablist\">"
                + "<li class=\"nav-item\" role=\"presentation\"><button class=\"nav-link active\" id=\"pills-dados-tab\" data-bs-toggle=\"pill\" data-bs-target=\"#pills-dados\" type=\"button\" role=\"tab\" aria-controls=\"pills-dados\" aria-selected=\"true\">Dados</button></li>\n"
                + "<li class=\"nav-item\" role=\"presentation\"><button class=\"nav-link\" id=\"pills-permissoes-tab\" data-bs-toggle=\"pill\" data-bs-target=\"#pills-permissoes\" type=\"button\" role=\"tab\" aria-controls=\"pills-permissoes\" aria-selected=\"false\">Permissões de Acesso</button></li>\n"
                + "<li class=\"nav-item\" role=\"presentation\"><button class=\"nav-link\" id=\"pills-lojas-tab\" data-bs-toggle=\"pill\" data-bs-target=\"#pills-lojas\" type=\"button\" role=\"tab\" aria-controls=\"pills-lojas\" aria-selected=\"false\">Lojas</button></li>\n"
                + "<li class=\"nav-item\" role=\"presentation\"><button class=\"nav-link\" id=\"pills-mercadologico-tab\" data-bs-toggle=\"pill\" data-bs-target=\"#pills-mercadologico\" type=\"button\" role=\"tab\" aria-controls=\"pills-mercadologico\" aria-selected=\"false\">Mercadológicos</button></li></ul>\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "tab-content");
            builder.AddAttribute(6, "id", "pills-tabContent");
            // Only the Dados pane gets "show active", matching the one tab button marked active
            // above.
            AddTabPane(builder, 7, "pills-dados", "tab-pane fade show active", BuildDadosTab);
            AddTabPane(builder, 8, "pills-permissoes", "tab-pane fade", BuildPermissoesTab);
            AddTabPane(builder, 9, "pills-lojas", "tab-pane fade", BuildLojasTab);
            AddTabPane(builder, 10, "pills-mercadologico", "tab-pane fade", BuildMercadologicoTab);
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "Row");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-12");
            // These two messages sit outside the tabs so role and store errors stay visible
            // whichever tab is open; ValidarCustom's keys "UsuarioRoles" and "UsuarioEmpresas" are
            // these properties' names.
            AddValidationMessage(builder, 15, () => usuario.UsuarioRoles);
            builder.CloseElement();
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-12");
            AddValidationMessage(builder, 18, () => usuario.UsuarioEmpresas);
            builder.CloseElement();
            builder.CloseElement();

            // The footer is placed inside the EditForm so its submit button triggers
            // OnValidSubmit.
            BuildRodape(builder, 19);
        }

        /// <summary>
        /// Wraps the pane in a region so the content's sequence numbers restart at zero; for id
        /// "pills-dados" it emits aria-labelledby "pills-dados-tab", the id of the matching button.
        /// </summary>
        private static void AddTabPane(RenderTreeBuilder builder, int sequence, string id, string cssClass, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, "id", id);
            builder.AddAttribute(3, "role", "tabpanel");
            builder.AddAttribute(4, "aria-labelledby", $"{id}-tab");
            builder.AddContent(5, content);
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void BuildDadosTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-body");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row");

            // Each call passes the current value, a setter and an expression over the same
            // property, which together act like a two-way binding and let the validation message
            // find the field.
            AddTextBox(builder, 6, "col-2 mt-2", Syncfusion.Blazor.Inputs.InputType.Text, "Sds.:", false,
                usuario.Sds, value => usuario.Sds = value, () => usuario.Sds);
            AddTextBox(builder, 7, "col-10 mt-2", Syncfusion.Blazor.Inputs.InputType.Text, "Nome Completo:*", false,
                usuario.Nome, value => usuario.Nome = value, () => usuario.Nome);
            // The login and password fields pass true so the text box gets autocomplete switched
            // off.
            AddTextBox(builder, 8, "col-12 col-lg-10 mt-2", Syncfusion.Blazor.Inputs.InputType.Email, "Login/ E-Mail:*", true,
                usuario.Login, value => usuario.Login = value, () => usuario.Login);

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "col-12 col-lg-2 mt-2");
            builder.OpenComponent<Syncfusion.Blazor.Inputs.SfMaskedTextBox>(11);
            // A phone mask in which each 0 stands for one digit, giving two digits in parentheses,
            // five digits, a hyphen, then four digits.
            builder.AddComponentParameter(12, "Mask", "(00)00000-0000");
            builder.AddComponentParameter(13, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            builder.AddComponentParameter(14, "Placeholder", "Celular:");
            builder.AddComponentParameter(15, "Value", usuario.Celular);
            builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => usuario.Celular = value));
            // The expression tells the edit context which field this input edits; without it the
            // validation message below would not be linked to usuario.Celular.
            builder.AddComponentParameter(17, "ValueExpression", (Expression<Func<string>>)(() => usuario.Celular));
            builder.CloseComponent();
            AddValidationMessage(builder, 18, () => usuario.Celular);
            builder.CloseElement();

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "col-12 col-lg-2 mt-2");
            // The first type argument is the bound value type (int, stored in usuario.Perfil) and
            // the second is the item type of DataPerfil.
            builder.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<int, UsuarioAuxiliaryData>>(21);
            builder.AddComponentParameter(22, "PopupHeight", "230px");
            builder.AddComponentParameter(23, "DataSource", DataPerfil);
            builder.AddComponentParameter(24, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            builder.AddComponentParameter(25, "Placeholder", "Perfil:*");
            builder.AddComponentParameter(26, "Value", usuario.Perfil);
            builder.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<int>(this, value => usuario.Perfil = value));
            builder.AddComponentParameter(28, "ValueExpression", (Expression<Func<int>>)(() => usuario.Perfil));
            builder.AddAttribute(29, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(0);
                // Field names are given as strings, so they must match the member names of
                // UsuarioAuxiliaryData exactly or the list shows no text or values.
                fields.AddComponentParameter(1, "Text", "Descricao");
                fields.AddComponentParameter(2, "Value", "IId");
                fields.AddComponentParameter(3, "IconCss", "Image");
                fields.CloseComponent();
            }));
            builder.CloseComponent();
            AddValidationMessage(builder, 30, () => usuario.Perfil);
            builder.CloseElement();

            // Senha and ConfirmaSenha are bound to separate properties of usuario; nothing in this
            // page compares them.
            AddTextBox(builder, 31, "col-12 col-lg-5 mt-2", Syncfusion.Blazor.Inputs.InputType.Password, "Senha:*", true,
                usuario.Senha, value => usuario.Senha = value, () => usuario.Senha);
            AddTextBox(builder, 32, "col-12 col-lg-5 mt-2", Syncfusion.Blazor.Inputs.InputType.Password, "Confirma Senha:*", true,
                usuario.ConfirmaSenha, value => usuario.ConfirmaSenha = value, () => usuario.ConfirmaSenha);

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "col-12 mt-2");
            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(35);
            builder.AddComponentParameter(36, "Label", "Receber Notificação?");
            builder.AddComponentParameter(37, "LabelPosition", Syncfusion.Blazor.Buttons.LabelPosition.After);
            // Bound through Checked, CheckedChanged and CheckedExpression, the checkbox's
            // equivalent of Value, ValueChanged and ValueExpression.
            builder.AddComponentParameter(38, "Checked", usuario.ReceberNotificacao);
            builder.AddComponentParameter(39, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => usuario.ReceberNotificacao = value));
            builder.AddComponentParameter(40, "CheckedExpression", (Expression<Func<bool>>)(() => usuario.ReceberNotificacao));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Shared builder for the plain text inputs: a column div holding the Syncfusion text box
        /// and its validation message, all inside one region keyed by the caller's sequence.
        /// </summary>
        private void AddTextBox(RenderTreeBuilder builder, int sequence, string cssClass, Syncfusion.Blazor.Inputs.InputType type, string placeholder, bool autocompleteOff,
            string value, Action<string> valueChanged, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(2);
            builder.AddComponentParameter(3, "Type", type);
            builder.AddComponentParameter(4, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            builder.AddComponentParameter(5, "Placeholder", placeholder);
            // The Autocomplete frame is added only when asked; skipping sequence 6 is fine because
            // the remaining numbers still increase.
            if (autocompleteOff)
                builder.AddComponentParameter(6, "Autocomplete", Syncfusion.Blazor.Inputs.AutoComplete.Off);
            builder.AddComponentParameter(7, "Value", value);
            // Wrapping the setter in an EventCallback bound to this component makes Blazor
            // re-render the page after each change.
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
            builder.AddComponentParameter(9, "ValueExpression", valueExpression);
            builder.CloseComponent();
            // Uses the input's own expression, so this message also shows the "Login" error that
            // ValidarCustom raises for the login field.
            AddValidationMessage(builder, 10, valueExpression);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// TValue is inferred from the expression; for () =&gt; usuario.Perfil it builds a
        /// ValidationMessage&lt;int&gt;.
        /// </summary>
        private static void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> expression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ValidationMessage<TValue>>(0);
            builder.AddComponentParameter(1, "For", expression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void BuildPermissoesTab(RenderTreeBuilder builder)
        {
            // Both selection handlers re-read the whole selection, so SelectedSegurancaRole always
            // mirrors what is ticked in this grid.
            AddGrid<SegurancaRoleOutputDTO>(builder, 0, DataSegurancaRole, GetSelectedSegurancaRole, GetDeselectedSegurancaRole,
                BuildSegurancaRoleColumns, grid => GridSegurancaRole = grid);
        }

        private void BuildSegurancaRoleColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            // The hidden Id column is the grid's primary key, which persisted selection uses to
            // tell rows apart.
            builder.AddComponentParameter(1, "Field", "Id");
            builder.AddComponentParameter(2, "IsPrimaryKey", true);
            builder.AddComponentParameter(3, "Visible", false);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(4);
            // A checkbox column, which together with Multiple selection lets the user tick several
            // roles.
            builder.AddComponentParameter(5, "Type", ColumnType.CheckBox);
            builder.AddComponentParameter(6, "Width", "50");
            builder.AddComponentParameter(7, "HeaderTextAlign", TextAlign.Center);
            builder.AddComponentParameter(8, "TextAlign", TextAlign.Center);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(9);
            builder.AddComponentParameter(10, "Field", "Nome");
            builder.AddComponentParameter(11, "HeaderText", "Nome");
            builder.AddComponentParameter(12, "Width", "150");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(13);
            builder.AddComponentParameter(14, "Field", "Descricao");
            builder.AddComponentParameter(15, "HeaderText", "Descrição");
            builder.AddComponentParameter(16, "Width", "500");
            builder.CloseComponent();
        }

        /// <summary>
        /// Store picking is left to the SelectedLoja component; its OnSelected callback hands back
        /// the chosen list and a new empty list is passed as OnSelecting on every render.
        /// </summary>
        private void BuildLojasTab(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Components.SelectedLoja>(0);
            builder.AddComponentParameter(1, "Data", DataLoja);
            builder.AddComponentParameter(2, "Height", "300px");
            builder.AddComponentParameter(3, "OnSelecting", new List<int>());
            builder.AddComponentParameter(4, "OnSelected", EventCallback.Factory.Create<List<EmpresaLojaOutputDTO>>(this, OnSelectedLoja));
            builder.CloseComponent();
        }

        private void BuildMercadologicoTab(RenderTreeBuilder builder)
        {
            // Same grid setup as the roles tab; the handlers keep SelectedMercadologico equal to
            // the grid's current selection.
            AddGrid<MercadologicoOutputDTO>(builder, 0, DataMercadologico, GetSelectedMercadologico, GetDeselectedMercadologico,
                BuildMercadologicoColumns, grid => GridMercadologico = grid);
        }

        private void BuildMercadologicoColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", "Id");
            builder.AddComponentParameter(2, "IsPrimaryKey", true);
            builder.AddComponentParameter(3, "Visible", false);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(4);
            builder.AddComponentParameter(5, "Type", ColumnType.CheckBox);
            builder.AddComponentParameter(6, "Width", "50");
            builder.AddComponentParameter(7, "HeaderTextAlign", TextAlign.Center);
            builder.AddComponentParameter(8, "TextAlign", TextAlign.Center);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(9);
            builder.AddComponentParameter(10, "Field", "MercadologicoId");
            builder.AddComponentParameter(11, "HeaderText", "ID");
            builder.AddComponentParameter(12, "Width", "100");
            builder.AddComponentParameter(13, "HeaderTextAlign", TextAlign.Center);
            builder.AddComponentParameter(14, "TextAlign", TextAlign.Center);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(15);
            builder.AddComponentParameter(16, "Field", "Status");
            builder.AddComponentParameter(17, "HeaderText", "Status");
            builder.AddComponentParameter(18, "Width", "70");
            // The template receives each row as object; the as cast turns it back into
            // MercadologicoOutputDTO so its Status can be drawn by MarkupHtml.StatusIcon.
            builder.AddAttribute(19, "Template", (RenderFragment<object>)(contextMercadologico => status =>
            {
                status.AddContent(0, MarkupHtml.StatusIcon((contextMercadologico as MercadologicoOutputDTO).Status));
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(20);
            builder.AddComponentParameter(21, "Field", "Descricao");
            builder.AddComponentParameter(22, "HeaderText", "Descrição");
            builder.AddComponentParameter(23, "Width", "450");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(24);
            builder.AddComponentParameter(25, "Field", "Nivel");
            builder.AddComponentParameter(26, "HeaderText", "Nível");
            builder.AddComponentParameter(27, "Width", "50");
            // The d2 format pads the level to at least two digits, so a level of 3 is shown as
            // "03".
            builder.AddComponentParameter(28, "Format", "d2");
            builder.AddComponentParameter(29, "AllowFiltering", false);
            builder.AddComponentParameter(30, "AllowSorting", false);
            builder.AddComponentParameter(31, "HeaderTextAlign", TextAlign.Center);
            builder.AddComponentParameter(32, "TextAlign", TextAlign.Center);
            builder.CloseComponent();
        }

        /// <summary>
        /// Shared grid setup for the roles and mercadológico tabs: unpaged, sortable, filterable,
        /// with multi-row persisted selection, and events wired to the caller's handlers.
        /// </summary>
        private void AddGrid<TValue>(RenderTreeBuilder builder, int sequence, IEnumerable<TValue>? data,
            Func<RowSelectEventArgs<TValue>, Task> rowSelected, Func<RowDeselectEventArgs<TValue>, Task> rowDeselected,
            RenderFragment columns, Action<SfGrid<TValue>> captureReference)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfGrid<TValue>>(0);
            builder.AddComponentParameter(1, "DataSource", data);
            builder.AddComponentParameter(2, "Height", "300px");
            builder.AddComponentParameter(3, "Width", "100%");
            builder.AddComponentParameter(4, "CssClass", "mt-2");
            builder.AddComponentParameter(5, "AllowPaging", false);
            builder.AddComponentParameter(6, "AllowSorting", true);
            builder.AddComponentParameter(7, "AllowFiltering", true);
            builder.AddComponentParameter(8, "AllowSelection", true);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridSelectionSettings>(0);
                grid.AddComponentParameter(1, "Mode", SelectionMode.Row);
                grid.AddComponentParameter(2, "Type", SelectionType.Multiple);
                // PersistSelection keeps ticked rows, keyed by the primary-key column, when the
                // grid is sorted or filtered.
                grid.AddComponentParameter(3, "PersistSelection", true);
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<TValue>>(4);
                // EventCallback.Factory with this as receiver re-renders the page after each
                // handler completes.
                grid.AddComponentParameter(5, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<TValue>>(this, rowSelected));
                grid.AddComponentParameter(6, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<TValue>>(this, rowDeselected));
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(7);
                grid.AddAttribute(8, "ChildContent", columns);
                grid.CloseComponent();
            }));
            // Passes the created grid to the caller's setter, which stores it in GridSegurancaRole
            // or GridMercadologico for the selection handlers.
            builder.AddComponentReferenceCapture(10, reference => captureReference((SfGrid<TValue>)reference));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Footer with Salvar and Cancelar; flex-row-reverse lays the buttons out from right to
        /// left.
        /// </summary>
        private void BuildRodape(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-md-12 mt-2 mb-2");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-footer");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row row-cols-auto d-flex flex-row-reverse");
            builder.OpenElement(8, "div");

            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(9);
            // A submit button inside the EditForm, so clicking it runs validation and then
            // OnValidSubmit instead of calling a handler directly.
            builder.AddAttribute(10, "type", "submit");
            builder.AddComponentParameter(11, "CssClass", "e-primary");
            builder.AddComponentParameter(12, "IconCss", "icon-btn icon-btn-salvar");
            // Disabled while progressBar is true, which blocks a second submit during loading or
            // saving.
            builder.AddComponentParameter(13, "Disabled", progressBar);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Salvar")));
            builder.CloseComponent();

            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(15);
            builder.AddAttribute(16, "type", "reset");
            builder.AddComponentParameter(17, "CssClass", "e-secundary");
            builder.AddComponentParameter(18, "IconCss", "icon-btn icon-btn-cancelar");
            // Cancel leaves for the user list without saving; nothing entered on this page is
            // kept.
            builder.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Usuario")));
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cancelar")));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The three lists load one after another. An unsuccessful response shows a toast and
        /// loading continues with the next list, while an exception skips the remaining loads.
        /// Blazor renders once at the first await, so the progress bar is visible while the calls
        /// run.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                // Profile options come from UsuarioAuxiliaryData and need no API call.
                DataPerfil = UsuarioAuxiliaryData.Perfil();

                ApiResponseDTO<ICollection<SegurancaRoleOutputDTO>> api_Seguranca = await _segurancaRoleApiService.GetAsync();

                if (api_Seguranca.IsSuccess)
                {
                    DataSegurancaRole = api_Seguranca.Value;
                }
                else
                {
                    // The toast title shows the HTTP status, and its level comes from
                    // CodeInToastLevel on the same code.
                    _notificationAppService.ShowToast($"Status Code: {api_Seguranca.StatusCode}", api_Seguranca.Message, api_Seguranca.StatusCode.CodeInToastLevel());
                }

                ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>> api_EmpresaLoja = await _empresaApiService.GetAsync("A", false);

                if (api_EmpresaLoja.IsSuccess)
                {
                    DataLoja = api_EmpresaLoja.Value;
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {api_EmpresaLoja.StatusCode}", api_EmpresaLoja.Message, api_EmpresaLoja.StatusCode.CodeInToastLevel());
                }

                ApiResponseDTO<ICollection<MercadologicoOutputDTO>> api_Mercadologico = await _mercadologicoApiService.GetAsync("A", 0);

                if (api_Mercadologico.IsSuccess)
                {
                    DataMercadologico = api_Mercadologico.Value;
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {api_Mercadologico.StatusCode}", api_Mercadologico.Message, api_Mercadologico.StatusCode.CodeInToastLevel());
                }

            }
            catch (Exception ex)
            {
                // The message includes the inner exception and the event name so the toast shows
                // where the failure happened.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.Error);
            }
            finally
            {
                // Runs on success, on failure and on exception, so the progress bar and the
                // disabled save button are always released.
                progressBar = false;
            }
        }
        /// <summary>
        /// The event args are not used; the handler asks the grid for all currently selected
        /// records, so the list stays exact after any mix of selects and deselects.
        /// </summary>
        public async Task GetSelectedSegurancaRole(RowSelectEventArgs<SegurancaRoleOutputDTO> args)
        {
            SelectedSegurancaRole = await GridSegurancaRole.GetSelectedRecordsAsync();
        }

        /// <summary>
        /// Deselection repeats the full re-read instead of removing one row, keeping the list equal
        /// to the grid's selection.
        /// </summary>
        public async Task GetDeselectedSegurancaRole(RowDeselectEventArgs<SegurancaRoleOutputDTO> args)
        {
            SelectedSegurancaRole = await GridSegurancaRole.GetSelectedRecordsAsync();
        }

        /// <summary>
        /// Replaces the list with what the component reports, so the latest callback wins.
        /// </summary>
        private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
        {
            SelectedLoja = empresaLojaOutputDto;
        }

        /// <summary>
        /// Same full re-read as the roles grid, for mercadológicos.
        /// </summary>
        public async Task GetSelectedMercadologico(RowSelectEventArgs<MercadologicoOutputDTO> args)
        {
            SelectedMercadologico = await GridMercadologico.GetSelectedRecordsAsync();
        }

        public async Task GetDeselectedMercadologico(RowDeselectEventArgs<MercadologicoOutputDTO> args)
        {
            SelectedMercadologico = await GridMercadologico.GetSelectedRecordsAsync();
        }

        //* Bt Salvar */
        private CustomValidation? customValidation;

        /// <summary>
        /// Collects errors in a dictionary keyed by field name and runs every check before
        /// deciding, so all problems show together. On success it rebuilds the three assignment
        /// collections of usuario from the current selections and returns true; on any failure or
        /// exception it returns false and nothing is posted.
        /// </summary>
        private async Task<bool> ValidarCustom()
        {
            try
            {
                // Removes errors left from an earlier submit before new checks run.
                customValidation?.ClearErrors();

                var erros = new Dictionary<string, List<string>>();

                //* Login Existe? */ 
                var apiLogin = await _usuarioApiService.GetExisteAsync(this.usuario.Login);
                // A true Value from the existence check adds the API's own message as the login
                // error; the check calls the API on every submit, even when other checks fail.
                if (apiLogin.Value)
                    erros.Add("Login", new List<string> { apiLogin.Message });

                //* Roles */
                if (SelectedSegurancaRole == null || SelectedSegurancaRole.Count == 0)
                    erros.Add("UsuarioRoles", new List<string>() { "Selecione as Permissões de Acesso." });
                else if(SelectedSegurancaRole.Count > 1)
                {
                    // Only checked when more than one role is selected: for example, roles with Id
                    // 1 and Id 3 add an error, while Id 1 alone passes. Each key is added at most
                    // once, because Dictionary.Add throws on a duplicate key.
                    if(SelectedSegurancaRole.Any(x=>x.Id == 1))
                        erros.Add("UsuarioRoles", new List<string>() { "Seleção das Permissões de Acesso, inválida." });
                }
                    

                //* Empresa/Loja */
                if (SelectedLoja == null || SelectedLoja.Count == 0)
                    erros.Add("UsuarioEmpresas", new List<string>() { "Selecione uma Loja." });

                // Stop before touching usuario, so a rejected submit leaves the model's
                // collections as they were.
                if (erros.Any())
                {
                    // DisplayErrors receives the dictionary whose keys name the fields, matching
                    // the ValidationMessage expressions above.
                    customValidation?.DisplayErrors(erros);
                    return false;
                }

                //* Carrega Lista de Atribuição */
                this.usuario.UsuarioRoles.Clear();
                // The collections are cleared first so a second submit, after a failed post, does
                // not add the same assignments twice.
                this.usuario.UsuarioEmpresas.Clear();
                this.usuario.UsuarioMercadologicos.Clear();

                foreach (var role in SelectedSegurancaRole)
                {
                    // UsuarioId is 0 because the user is not yet saved and has no id.
                    this.usuario.UsuarioRoles.Add(new UsuarioRole
                    {
                        UsuarioId = 0,
                        RoleId = role.Id
                    });
                }

                foreach (var loja in SelectedLoja)
                {
                    // EmpresaId comes from the store's Id and LojaId from its LojaId, one entry
                    // per selected store.
                    this.usuario.UsuarioEmpresas.Add(new UsuarioEmpresa
                    {
                        UsuarioId = 0,
                        EmpresaId = loja.Id,
                        LojaId = loja.LojaId
                    });
                }

                // Mercadológicos are optional: with no selection the list is null or empty and the
                // user is saved with no mercadológico entries.
                if (SelectedMercadologico != null)
                {
                    foreach (var mercadologico in SelectedMercadologico)
                    {
                        // MercadologicoId takes the DTO's Id, not its MercadologicoId column shown
                        // in the grid, and EmpresaId takes the DTO's EmpresaId.
                        this.usuario.UsuarioMercadologicos.Add(new UsuarioMercadologico
                        {
                            UsuarioId = 0,
                            EmpresaId = mercadologico.EmpresaId,
                            MercadologicoId = mercadologico.Id
                        });
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the API or from DisplayErrors ends up here and returns false,
                // so BtSalvarClick does not post.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", Domain.Enums.EToastLevel.Error);
                return false;
            }
        }

        /// <summary>
        /// Runs only after data-annotation validation passes; it then applies ValidarCustom and
        /// posts usuario only if that returns true.
        /// </summary>
        private async Task BtSalvarClick()
        {
            try
            {
                // Set before validation so the save button is disabled for the whole
                // validate-and-post sequence.
                progressBar = true;

                if (await ValidarCustom())
                {
                    var api = await _usuarioApiService.PostAsync(this.usuario);

                    if (api.IsSuccess)
                    {
                        _notificationAppService.ShowToast("Sucesso", api.Message, EToastLevel.Success);
                        // Navigation happens only on success; on any other result the user stays
                        // on the form with the values still entered.
                        _navigation.NavigateTo("/Usuario");
                    }
                    else
                    {
                        // The title comes from CodeInTitle and falls back to an empty string when
                        // that returns null.
                        _notificationAppService.ShowToast(api.StatusCode.CodeInTitle() ?? "", api.Message, api.StatusCode.CodeInToastLevel()); ;
                    }
                }


            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", Domain.Enums.EToastLevel.Error); ;
            }
            finally
            {
                // Always cleared so the save button is enabled again after a failed or rejected
                // save.
                progressBar = false;
            }
        }
    }
}

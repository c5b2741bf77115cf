/*
 * Blazor page that creates a new account group, built by hand as a render tree around an EditForm
 * bound to grupoConta. When it initializes, it fills the Layout and Tipo dropdowns from static
 * GrupoContaAuxiliaryData lists and loads existing groups from the API into the Calcular
 * multi-select. Before every render, ShouldRender enables that multi-select only while Tipo is "T"
 * and clears its selection otherwise. On a valid submit, BtSalvarClick runs ValidarCustom, which
 * turns the selected ids into grupoConta.Calcular, then posts the entity and returns to the list
 * on success. Errors are shown as toasts, and progressBar is raised around each async step.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using System.Linq.Expressions;

namespace Pelrifen.UI.Web.Pages.Configuracoes.GrupoConta
{
    /// <summary>
    /// Only users in the roles listed here can reach the page, and Route maps it to the create URL.
    /// </summary>
    [Authorize(Roles = "Admin, Config")]
    [Route("/GrupoConta/Incluir")]
    public class Incluir : ComponentBase
    {
        [Inject]
        private IGrupoContaApiService _grupoContaApiService { get; set; }
        [Inject]
        private NotificationAppService _notificationAppService { get; set; }
        [Inject]
        private NavigationManager _navigation { get; set; }

        /// <summary>
        /// True while data is loading or a save is running. It drives the ProgressBar's Exibir
        /// attribute and disables the save button, so the button can't be pressed again until the
        /// finally block clears it.
        /// </summary>
        private bool progressBar = false;
        /// <summary>
        /// Recomputed from grupoConta.Tipo in ShouldRender before each render and passed to the
        /// multi-select's Enabled attribute, so it should not be set anywhere else.
        /// </summary>
        private bool calcular = false;
        private IEnumerable<GrupoContaAuxiliaryData> DataLayout { get; set; }
        private IEnumerable<GrupoContaAuxiliaryData> DataTipo { get; set; }
        /// <summary>
        /// Assigned by the component reference capture during rendering, so it stays null until the
        /// form has rendered once. That is why every call on it uses the null-conditional operator.
        /// </summary>
        private CustomValidation customValidation;
        /// <summary>
        /// Holds existing groups returned by the API. It stays null when the request fails, and the
        /// multi-select then offers no options.
        /// </summary>
        private IEnumerable<GrupoContaListaOutputDTO> DataCalcular { get; set; }

        /// <summary>
        /// The entity the EditForm validates and posts. Each input writes straight into its
        /// properties through its ValueChanged callback.
        /// </summary>
        private Pelrifen.Domain.Entities.GrupoConta grupoConta = new Pelrifen.Domain.Entities.GrupoConta();

        /// <summary>
        /// Ids picked in the Calcular multi-select, kept apart from the entity because the entity
        /// stores Calcular as a string. ValidarCustom converts them just before saving.
        /// </summary>
        private int[] CalcularValues { get; set; } = null;

        /// <summary>
        /// Sequence numbers are literal constants in source order so the render diff can match
        /// frames between renders. A new frame needs its own fixed number rather than one computed
        /// at runtime.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Configurações | Grupo de Contas | <b>Incluir</b></span></div>\n\n");

            builder.OpenComponent<ProgressBar>(1);
            builder.AddAttribute(2, "Exibir", progressBar);
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container mt-3");

            builder.OpenComponent<EditForm>(5);
            builder.AddAttribute(6, "Model", grupoConta);
            // The EditForm raises OnValidSubmit only when the DataAnnotationsValidator finds no
            // errors. The Calcular rule is checked afterwards, inside BtSalvarClick.
            builder.AddAttribute(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, BtSalvarClick));
            builder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<CustomValidation>(9);
                // Stores the CustomValidation instance after it renders, which gives ValidarCustom
                // a way to clear and show its own messages.
                formBuilder.AddComponentReferenceCapture(10, value => customValidation = (CustomValidation)value);
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<DataAnnotationsValidator>(11);
                formBuilder.CloseComponent();

                formBuilder.OpenElement(12, "div");
                formBuilder.AddAttribute(13, "class", "row");

                formBuilder.OpenElement(14, "div");
                formBuilder.AddAttribute(15, "class", "col-md-12");
                formBuilder.OpenElement(16, "div");
                formBuilder.AddAttribute(17, "class", "card");
                formBuilder.AddMarkupContent(18, "<div class=\"card-header\">\n                        Dados\n                    </div>\n                    ");
                formBuilder.OpenElement(19, "div");
                formBuilder.AddAttribute(20, "class", "card-body");
                formBuilder.OpenElement(21, "div");
                formBuilder.AddAttribute(22, "class", "row");

                // Descrição
                formBuilder.OpenElement(23, "div");
                formBuilder.AddAttribute(24, "class", "col-12");
                formBuilder.OpenComponent<SfTextBox>(25);
                formBuilder.AddAttribute(26, "Type", InputType.Text);
                formBuilder.AddAttribute(27, "FloatLabelType", FloatLabelType.Always);
                formBuilder.AddAttribute(28, "Placeholder", "Descrição:*");
                // Value, ValueChanged and ValueExpression together form a manual two-way binding.
                // ValueExpression tells the EditForm which model field the input belongs to, so
                // its validation state and messages can be tracked.
                formBuilder.AddAttribute(29, "Value", grupoConta.Descricao);
                formBuilder.AddAttribute(30, "ValueChanged", EventCallback.Factory.Create<string>(this, value => grupoConta.Descricao = value));
                formBuilder.AddAttribute(31, "ValueExpression", (Expression<Func<string>>)(() => grupoConta.Descricao));
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ValidationMessage<string>>(32);
                formBuilder.AddAttribute(33, "For", (Expression<Func<string>>)(() => grupoConta.Descricao));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();

                // Layout
                formBuilder.OpenElement(34, "div");
                formBuilder.AddAttribute(35, "class", "col-12 col-lg-6 mt-2");
                formBuilder.OpenComponent<SfDropDownList<string, GrupoContaAuxiliaryData>>(36);
                formBuilder.AddAttribute(37, "DataSource", DataLayout);
                formBuilder.AddAttribute(38, "PopupHeight", "230px");
                formBuilder.AddAttribute(39, "FloatLabelType", FloatLabelType.Always);
                formBuilder.AddAttribute(40, "Placeholder", "Layout:*");
                formBuilder.AddAttribute(41, "Value", grupoConta.Layout);
                formBuilder.AddAttribute(42, "ValueChanged", EventCallback.Factory.Create<string>(this, value => grupoConta.Layout = value));
                formBuilder.AddAttribute(43, "ValueExpression", (Expression<Func<string>>)(() => grupoConta.Layout));
                formBuilder.AddAttribute(44, "ChildContent", (RenderFragment)(fieldBuilder =>
                {
                    fieldBuilder.OpenComponent<DropDownListFieldSettings>(45);
                    // Options show the Descricao property and bind their Id property, so the
                    // chosen option's Id is what ends up in grupoConta.Layout.
                    fieldBuilder.AddAttribute(46, "Text", "Descricao");
                    fieldBuilder.AddAttribute(47, "Value", "Id");
                    fieldBuilder.AddAttribute(48, "IconCss", "Image");
                    fieldBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ValidationMessage<string>>(49);
                formBuilder.AddAttribute(50, "For", (Expression<Func<string>>)(() => grupoConta.Layout));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();

                // Tipo
                formBuilder.OpenElement(51, "div");
                formBuilder.AddAttribute(52, "class", "col-12 col-lg-6 mt-2");
                formBuilder.OpenComponent<SfDropDownList<string, GrupoContaAuxiliaryData>>(53);
                formBuilder.AddAttribute(54, "PopupHeight", "230px");
                formBuilder.AddAttribute(55, "DataSource", DataTipo);
                formBuilder.AddAttribute(56, "FloatLabelType", FloatLabelType.Always);
                formBuilder.AddAttribute(57, "Placeholder", "Tipo:*");
                // The value written here decides, on the next render, whether the Calcular
                // multi-select is enabled: it is enabled only for "T".
                formBuilder.AddAttribute(58, "Value", grupoConta.Tipo);
                formBuilder.AddAttribute(59, "ValueChanged", EventCallback.Factory.Create<string>(this, value => grupoConta.Tipo = value));
                formBuilder.AddAttribute(60, "ValueExpression", (Expression<Func<string>>)(() => grupoConta.Tipo));
                formBuilder.AddAttribute(61, "ChildContent", (RenderFragment)(fieldBuilder =>
                {
                    fieldBuilder.OpenComponent<DropDownListFieldSettings>(62);
                    fieldBuilder.AddAttribute(63, "Text", "Descricao");
                    fieldBuilder.AddAttribute(64, "Value", "Id");
                    fieldBuilder.AddAttribute(65, "IconCss", "Image");
                    fieldBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ValidationMessage<string>>(66);
                formBuilder.AddAttribute(67, "For", (Expression<Func<string>>)(() => grupoConta.Tipo));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();

                // Calcular
                formBuilder.OpenElement(68, "div");
                formBuilder.AddAttribute(69, "class", "col-12 mt-2");
                formBuilder.OpenComponent<SfMultiSelect<int[], GrupoContaListaOutputDTO>>(70);
                formBuilder.AddAttribute(71, "DataSource", DataCalcular);
                // Comes from the calcular flag that ShouldRender sets, so changing Tipo enables or
                // disables this box on the next render.
                formBuilder.AddAttribute(72, "Enabled", calcular);
                formBuilder.AddAttribute(73, "AllowCustomValue", false);
                formBuilder.AddAttribute(74, "Mode", VisualMode.Box);
                formBuilder.AddAttribute(75, "DelimiterChar", ",");
                formBuilder.AddAttribute(76, "FloatLabelType", FloatLabelType.Always);
                formBuilder.AddAttribute(77, "Placeholder", "Calcular:");
                // Binds the int[] of selected group ids. Options use Descricao as text and Id as
                // value, as set in the field settings below.
                formBuilder.AddAttribute(78, "Value", CalcularValues);
                formBuilder.AddAttribute(79, "ValueChanged", EventCallback.Factory.Create<int[]>(this, value => CalcularValues = value));
                formBuilder.AddAttribute(80, "ValueExpression", (Expression<Func<int[]>>)(() => CalcularValues));
                formBuilder.AddAttribute(81, "ChildContent", (RenderFragment)(fieldBuilder =>
                {
                    fieldBuilder.OpenComponent<MultiSelectFieldSettings>(82);
                    fieldBuilder.AddAttribute(83, "Text", "Descricao");
                    fieldBuilder.AddAttribute(84, "Value", "Id");
                    fieldBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ValidationMessage<string>>(85);
                // Points at grupoConta.Calcular, the property whose name matches the "Calcular"
                // key ValidarCustom reports its error under. The picker itself binds
                // CalcularValues, so this message is the only place that error appears.
                formBuilder.AddAttribute(86, "For", (Expression<Func<string>>)(() => grupoConta.Calcular));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();

                // These four calls close the inner row, card-body, card and col-md-12 elements
                // opened above, in reverse order.
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                // Botões
                formBuilder.OpenElement(87, "div");
                formBuilder.AddAttribute(88, "class", "col-md-12 mt-2 mb-2");
                formBuilder.OpenElement(89, "div");
                formBuilder.AddAttribute(90, "class", "card");
                formBuilder.OpenElement(91, "div");
                formBuilder.AddAttribute(92, "class", "card-footer");
                formBuilder.OpenElement(93, "div");
                formBuilder.AddAttribute(94, "class", "row row-cols-auto d-flex flex-row-reverse");
                formBuilder.OpenElement(95, "div");

                formBuilder.OpenComponent<SfButton>(96);
                // A submit-type button makes the EditForm run validation and, if it passes, call
                // BtSalvarClick.
                formBuilder.AddAttribute(97, "type", "submit");
                formBuilder.AddAttribute(98, "CssClass", "e-primary");
                formBuilder.AddAttribute(99, "IconCss", "icon-btn icon-btn-salvar");
                formBuilder.AddAttribute(100, "Disabled", progressBar);
                formBuilder.AddAttribute(101, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(102, "Salvar")));
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<SfButton>(103);
                // The reset-type button does not submit. Its OnClick leaves for the list page
                // without saving, with forceLoad and replace both false.
                formBuilder.AddAttribute(104, "type", "reset");
                formBuilder.AddAttribute(105, "CssClass", "e-secundary");
                formBuilder.AddAttribute(106, "IconCss", "icon-btn icon-btn-cancelar");
                formBuilder.AddAttribute(107, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/GrupoConta", false, false)));
                formBuilder.AddAttribute(108, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(109, "Cancelar")));
                formBuilder.CloseComponent();

                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                // Closes the outer row opened at the start of the form content.
                formBuilder.CloseElement();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Raised before the awaited call so the first render, which happens while the
                // request is pending, shows the progress bar.
                progressBar = true;

                DataLayout = GrupoContaAuxiliaryData.Layout();
                DataTipo = GrupoContaAuxiliaryData.Tipo();

                // Three filter strings are passed to GetAsync, and the result feeds the Calcular
                // multi-select's options.
                var responseGrupoConta = await _grupoContaApiService.GetAsync("A", "E,F,A", "A,O,T");

                if (responseGrupoConta.IsSuccess)
                {
                    DataCalcular = responseGrupoConta.Value;
                }
                else
                {
                    // A failed response becomes a toast whose title and level come from the status
                    // code. The title falls back to an empty string when CodeInTitle returns null.
                    _notificationAppService.ShowToast(responseGrupoConta.StatusCode.CodeInTitle() ?? "", responseGrupoConta.Message, responseGrupoConta.StatusCode.CodeInToastLevel());
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown as a danger toast naming the event, and the page stays
                // usable with whatever was loaded before the failure.
                _notificationAppService.ShowToast("Erro",
                     $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Danger);
            }
            finally
            {
                // Cleared in finally so the progress bar also hides after an error. The render
                // that follows completion of OnInitializedAsync shows the change.
                progressBar = false;
            }


        }

        /// <summary>
        /// Used as a hook that changes state before each render, not only to decide whether to
        /// render. For example, if Tipo is "T" and ids 3 and 7 are picked, switching Tipo to
        /// another value disables the box and sets CalcularValues to null, so the old picks are not
        /// saved.
        /// </summary>
        protected override bool ShouldRender()
        {

            if (this.grupoConta.Tipo == "T")
            {
                calcular = true;
            }
            else
            {
                calcular = false;
                CalcularValues = null;
            }

            // Keeps the base decision, which by default lets every render go ahead.
            return base.ShouldRender();
        }

        /// <summary>
        /// Returns true only when the custom rules pass, and copies the selection into the entity
        /// only in that case. Errors from an earlier attempt are cleared first so a corrected form
        /// does not keep showing them.
        /// </summary>
        private bool ValidarCustom()
        {
            try
            {
                customValidation?.ClearErrors();

                Dictionary<string, List<string>> validationErrors = new Dictionary<string, List<string>>();

                // Type "T" needs at least one selected group. A null array and an empty array both
                // count as missing.
                if (this.grupoConta.Tipo == "T" && (CalcularValues is null || CalcularValues.Count() == 0))
                {
                    validationErrors.Add("Calcular", new List<string> { "Informe o(s) Grupo(s) que será(ão) Calculado(s)." });
                }

                if (validationErrors.Any())
                {
                    // Sends the errors to CustomValidation for display and falls through to return
                    // false.
                    customValidation?.DisplayErrors(validationErrors);
                }
                else
                {
                    // Worked example: [3, 7] joins to "3,7", and the Replace turns it into "3;7".
                    // With no selection, grupoConta.Calcular is left unchanged.
                    if (CalcularValues is not null && CalcularValues.Count() > 0)
                    {
                        grupoConta.Calcular = string.Join(",", CalcularValues);
                        grupoConta.Calcular = grupoConta.Calcular.Replace(",", ";");
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A thrown exception is shown as a toast, and the method then returns false so
                // nothing is posted.
                _notificationAppService.ShowToast("Erro",
                         $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Danger);
            }
            return false;
        }

        /// <summary>
        /// Runs only after the data annotations pass. It raises progressBar, applies ValidarCustom
        /// and posts grupoConta only if that returns true.
        /// </summary>
        private async Task BtSalvarClick()
        {
            try
            {
                progressBar = true;
                if (ValidarCustom())
                {
                    var response = await _grupoContaApiService.PostAsync(grupoConta);

                    if (response.IsSuccess)
                    {
                        // On success, a toast with the server's message is shown and the page goes
                        // back to the list.
                        _notificationAppService.ShowToast("Sucesso", response.Message, EToastLevel.Success);
                        _navigation.NavigateTo("/GrupoConta",false,false);
                    }
                    else
                    {
                        // On failure, the page stays open with the entered data, so the user can
                        // correct it and submit again.
                        _notificationAppService.ShowToast(response.StatusCode.CodeInTitle() ?? "", response.Message, response.StatusCode.CodeInToastLevel());
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from validation or the post are reported as a danger toast naming
                // this handler.
                _notificationAppService.ShowToast("Erro",
                         $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Danger);
            }
            finally
            {
                // Always cleared so the save button works again after a failure or a failed
                // validation.
                progressBar = false;
            }



        }

    }
}

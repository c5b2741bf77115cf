/*
 * Edits one existing account group on a Blazor page whose markup is built by hand in
 * BuildRenderTree. OnInitializedAsync loads three fixed option lists and a filtered list of groups
 * from the API service for the Calcular multiselect. It then fetches the group named by the route
 * Id and copies its fields into the form model, turning the stored Calcular string into the int
 * array the multiselect binds to. ShouldRender enables that multiselect only while Tipo is "T" and
 * clears it otherwise. On a valid submit, BtSalvarClick runs the extra Calcular rule, writes the
 * selected ids back as a semicolon-joined string, sends a PUT and returns to the list on success.
 */
using System.Linq.Expressions;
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
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;

namespace Pelrifen.UI.Web.Pages.Configuracoes.GrupoConta;

/// <summary>
/// The int constraint means paths whose last segment is not an integer do not match this page, and
/// only users in either listed role can open it.
/// </summary>
[Route("/GrupoConta/Alterar/{Id:int}")]
[Authorize(Roles = "Admin, Config")]
public class Alterar : ComponentBase
{
    #region Inject
    [Inject]
    IGrupoContaApiService _grupoContaApiService { get; set; }

    [Inject]
    NotificationAppService _notificationAppService { get; set; }
    [Inject]
    NavigationManager _navigation { get; set; }
    #endregion
    /// <summary>
    /// Form model of the EditForm; it is created once and only its fields are assigned afterwards,
    /// so the EditForm keeps the same model instance for the page's whole life.
    /// </summary>
    Domain.Entities.GrupoConta grupoConta = new Domain.Entities.GrupoConta();
    /// <summary>
    /// True while loading or saving; it drives the ProgressBar's Exibir and disables the Save
    /// button, and both handlers reset it in finally.
    /// </summary>
    private bool progressBar;
    /// <summary>
    /// Set in ShouldRender from Tipo, not from user input; it is the Enabled value of the Calcular
    /// multiselect.
    /// </summary>
    private bool calcular;
    /// <summary>
    /// Filled by the component reference capture during render, so it is null until the form has
    /// rendered once; callers use ?. for that reason.
    /// </summary>
    private CustomValidation customValidation;
    [Parameter]
    public int Id { get; set; }
    private IEnumerable<GrupoContaAuxiliaryData> DataStatus { get; set; }
    private IEnumerable<GrupoContaAuxiliaryData> DataLayout { get; set; }
    private IEnumerable<GrupoContaAuxiliaryData> DataTipo { get; set; }
    /// <summary>
    /// Stays null when the API call in OnInitializedAsync fails, leaving the multiselect with no
    /// options.
    /// </summary>
    private IEnumerable<GrupoContaListaOutputDTO> DataCalcular { get; set; }
    /// <summary>
    /// Ids selected in the multiselect; kept apart from grupoConta.Calcular, which holds them as
    /// text only after ValidarCustom succeeds. Set to null by ShouldRender whenever Tipo is not
    /// "T".
    /// </summary>
    private int[] CalcularValues { get; set; }

    /// <summary>
    /// Sequence numbers are literal constants that Blazor's diff uses to match frames between
    /// renders, so each must stay fixed and unique per source position; the Open/Close calls must
    /// stay balanced in the same nesting as the markup.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Configurações | Grupo de Contas | <b>Alterar</b></span></div>");

        builder.OpenComponent<ProgressBar>(1);
        builder.AddAttribute(2, "Exibir", progressBar);
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "container mt-3");
        builder.OpenComponent<EditForm>(6);
        builder.AddAttribute(7, "Model", grupoConta);
        builder.AddAttribute(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, BtSalvarClick));
        // The EditContext parameter is not used; validation state is reached through
        // CustomValidation and the ValidationMessage components instead.
        builder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => form =>
        {
            form.OpenComponent<CustomValidation>(10);
            form.AddComponentReferenceCapture(11, component => customValidation = (CustomValidation)component);
            form.CloseComponent();

            // Checks the data-annotation attributes of GrupoConta; OnValidSubmit fires only when
            // these pass, and the Calcular rule is checked afterwards in BtSalvarClick.
            form.OpenComponent<DataAnnotationsValidator>(13);
            form.CloseComponent();

            form.OpenElement(15, "div");
            form.AddAttribute(16, "class", "row");

            form.OpenElement(17, "div");
            form.AddAttribute(18, "class", "col-md-12");
            form.OpenElement(19, "div");
            form.AddAttribute(20, "class", "card");
            form.AddMarkupContent(21, "<div class=\"card-header\">\n                        Dados\n                    </div>");
            form.OpenElement(22, "div");
            form.AddAttribute(23, "class", "card-body");
            form.OpenElement(24, "div");
            form.AddAttribute(25, "class", "row");

            #region Id
            form.OpenElement(26, "div");
            form.AddAttribute(27, "class", "col-12 col-lg-6");
            form.OpenComponent<SfNumericTextBox<int>>(28);
            // The d4 format pads the read-only Id to four digits, for example 7 shows as 0007.
            form.AddAttribute(29, "Format", "d4");
            form.AddAttribute(30, "FloatLabelType", FloatLabelType.Always);
            form.AddAttribute(31, "Placeholder", "ID:");
            form.AddAttribute(32, "ShowSpinButton", false);
            form.AddAttribute(33, "Readonly", true);
            form.AddAttribute(34, "Value", grupoConta.Id);
            form.AddAttribute(35, "ValueChanged", EventCallback.Factory.Create<int>(this, value => grupoConta.Id = value));
            form.AddAttribute(36, "ValueExpression", (Expression<Func<int>>)(() => grupoConta.Id));
            form.CloseComponent();
            form.CloseElement();
            #endregion

            #region Status
            form.OpenElement(38, "div");
            form.AddAttribute(39, "class", "col-12 col-lg-6");
            // Binds the string Id of each GrupoContaAuxiliaryData to grupoConta.Status, showing
            // its Descricao; Layout and Tipo below follow the same pattern with their own lists.
            form.OpenComponent<SfDropDownList<string, GrupoContaAuxiliaryData>>(40);
            form.AddAttribute(41, "PopupHeight", "230px");
            form.AddAttribute(42, "DataSource", DataStatus);
            form.AddAttribute(43, "FloatLabelType", FloatLabelType.Always);
            form.AddAttribute(44, "Placeholder", "Status:*");
            form.AddAttribute(45, "Value", grupoConta.Status);
            form.AddAttribute(46, "ValueChanged", EventCallback.Factory.Create<string>(this, value => grupoConta.Status = value));
            form.AddAttribute(47, "ValueExpression", (Expression<Func<string>>)(() => grupoConta.Status));
            form.AddAttribute(48, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(49);
                fields.AddAttribute(50, "Text", "Descricao");
                fields.AddAttribute(51, "Value", "Id");
                fields.AddAttribute(52, "IconCss", "Image");
                fields.CloseComponent();
            }));
            form.CloseComponent();
            form.OpenComponent<ValidationMessage<string>>(54);
            form.AddAttribute(55, "For", (Expression<Func<string>>)(() => grupoConta.Status));
            form.CloseComponent();
            form.CloseElement();
            #endregion

            #region Descricao
            form.OpenElement(57, "div");
            form.AddAttribute(58, "class", "col-12 mt-2");
            form.OpenComponent<SfTextBox>(59);
            form.AddAttribute(60, "Type", InputType.Text);
            form.AddAttribute(61, "FloatLabelType", FloatLabelType.Always);
            form.AddAttribute(62, "Placeholder", "Descrição:*");
            form.AddAttribute(63, "Value", grupoConta.Descricao);
            form.AddAttribute(64, "ValueChanged", EventCallback.Factory.Create<string>(this, value => grupoConta.Descricao = value));
            form.AddAttribute(65, "ValueExpression", (Expression<Func<string>>)(() => grupoConta.Descricao));
            form.CloseComponent();
            form.OpenComponent<ValidationMessage<string>>(67);
            form.AddAttribute(68, "For", (Expression<Func<string>>)(() => grupoConta.Descricao));
            form.CloseComponent();
            form.CloseElement();
            #endregion

            #region Layout
            form.OpenElement(70, "div");
            form.AddAttribute(71, "class", "col-12 col-lg-6 mt-2");
            form.OpenComponent<SfDropDownList<string, GrupoContaAuxiliaryData>>(72);
            form.AddAttribute(73, "DataSource", DataLayout);
            form.AddAttribute(74, "PopupHeight", "230px");
            form.AddAttribute(75, "FloatLabelType", FloatLabelType.Always);
            form.AddAttribute(76, "Placeholder", "Layout:*");
            form.AddAttribute(77, "Value", grupoConta.Layout);
            form.AddAttribute(78, "ValueChanged", EventCallback.Factory.Create<string>(this, value => grupoConta.Layout = value));
            form.AddAttribute(79, "ValueExpression", (Expression<Func<string>>)(() => grupoConta.Layout));
            form.AddAttribute(80, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(81);
                fields.AddAttribute(82, "Text", "Descricao");
                fields.AddAttribute(83, "Value", "Id");
                fields.AddAttribute(84, "IconCss", "Image");
                fields.CloseComponent();
            }));
            form.CloseComponent();
            form.OpenComponent<ValidationMessage<string>>(86);
            form.AddAttribute(87, "For", (Expression<Func<string>>)(() => grupoConta.Layout));
            form.CloseComponent();
            form.CloseElement();
            #endregion

            #region Tipo
            form.OpenElement(89, "div");
            form.AddAttribute(90, "class", "col-12 col-lg-6 mt-2");
            form.OpenComponent<SfDropDownList<string, GrupoContaAuxiliaryData>>(91);
            form.AddAttribute(92, "PopupHeight", "230px");
            form.AddAttribute(93, "DataSource", DataTipo);
            form.AddAttribute(94, "FloatLabelType", FloatLabelType.Always);
            form.AddAttribute(95, "Placeholder", "Tipo:*");
            form.AddAttribute(96, "Value", grupoConta.Tipo);
            // Changing Tipo through this callback triggers a re-render, which runs ShouldRender
            // and enables or clears the Calcular multiselect.
            form.AddAttribute(97, "ValueChanged", EventCallback.Factory.Create<string>(this, value => grupoConta.Tipo = value));
            form.AddAttribute(98, "ValueExpression", (Expression<Func<string>>)(() => grupoConta.Tipo));
            form.AddAttribute(99, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(100);
                fields.AddAttribute(101, "Text", "Descricao");
                fields.AddAttribute(102, "Value", "Id");
                fields.AddAttribute(103, "IconCss", "Image");
                fields.CloseComponent();
            }));
            form.CloseComponent();
            form.OpenComponent<ValidationMessage<string>>(105);
            form.AddAttribute(106, "For", (Expression<Func<string>>)(() => grupoConta.Tipo));
            form.CloseComponent();
            form.CloseElement();
            #endregion

            #region Calcular
            form.OpenElement(108, "div");
            form.AddAttribute(109, "class", "col-12 mt-2");
            // Multiselect of int ids over DataCalcular, shown as comma-separated text; custom
            // values are off so only listed groups can be picked.
            form.OpenComponent<SfMultiSelect<int[], GrupoContaListaOutputDTO>>(110);
            form.AddAttribute(111, "DataSource", DataCalcular);
            form.AddAttribute(112, "Enabled", calcular);
            form.AddAttribute(113, "AllowCustomValue", false);
            form.AddAttribute(114, "Mode", VisualMode.Delimiter);
            form.AddAttribute(115, "DelimiterChar", ",");
            form.AddAttribute(116, "FloatLabelType", FloatLabelType.Always);
            form.AddAttribute(117, "Placeholder", "Calcular:");
            form.AddAttribute(118, "Value", CalcularValues);
            form.AddAttribute(119, "ValueChanged", EventCallback.Factory.Create<int[]>(this, value => CalcularValues = value));
            form.AddAttribute(120, "ValueExpression", (Expression<Func<int[]>>)(() => CalcularValues));
            form.AddAttribute(121, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<MultiSelectFieldSettings>(122);
                fields.AddAttribute(123, "Text", "Descricao");
                fields.AddAttribute(124, "Value", "Id");
                fields.CloseComponent();
            }));
            form.CloseComponent();
            form.OpenComponent<ValidationMessage<string>>(126);
            // Bound to grupoConta.Calcular rather than CalcularValues, matching the key
            // nameof(grupoConta.Calcular) that ValidarCustom passes to CustomValidation.
            form.AddAttribute(127, "For", (Expression<Func<string>>)(() => grupoConta.Calcular));
            form.CloseComponent();
            form.CloseElement();
            #endregion

            // These four closes end the inner row, card-body, card and col-md-12 opened above, in
            // reverse order.
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();

            #region Botões
            form.OpenElement(129, "div");
            form.AddAttribute(130, "class", "col-md-12 mt-2 mb-2");
            form.OpenElement(131, "div");
            form.AddAttribute(132, "class", "card");
            form.OpenElement(133, "div");
            form.AddAttribute(134, "class", "card-footer");
            form.OpenElement(135, "div");
            form.AddAttribute(136, "class", "row row-cols-auto d-flex flex-row-reverse");
            form.OpenElement(137, "div");

            form.OpenComponent<SfButton>(138);
            // A submit button makes the EditForm validate and, if valid, call BtSalvarClick.
            form.AddAttribute(139, "type", "submit");
            form.AddAttribute(140, "CssClass", "e-primary");
            form.AddAttribute(141, "IconCss", "icon-btn icon-btn-salvar");
            form.AddAttribute(142, "Disabled", progressBar);
            form.AddAttribute(143, "ChildContent", (RenderFragment)(content => content.AddContent(144, "Salvar")));
            form.CloseComponent();

            form.OpenComponent<SfButton>(146);
            form.AddAttribute(147, "type", "reset");
            form.AddAttribute(148, "CssClass", "e-secundary");
            form.AddAttribute(149, "IconCss", "icon-btn icon-btn-cancelar");
            // Leaves for the list without saving; nothing typed here is kept.
            form.AddAttribute(150, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/GrupoConta", false, false)));
            form.AddAttribute(151, "ChildContent", (RenderFragment)(content => content.AddContent(152, "Cancelar")));
            form.CloseComponent();

            // Closes the button wrapper, row, card-footer, card and column in reverse order of
            // opening.
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();
            #endregion

            // Closes the outer row opened at the start of the form content.
            form.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Steps run in order: the static lists, then the candidate list for Calcular, then the record
    /// itself. A failed API response shows a toast but does not stop the later steps. An exception
    /// skips the rest and is shown as a toast. Blazor renders once at the first await and again
    /// when the task ends, after finally has cleared progressBar.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;

            DataStatus = GrupoContaAuxiliaryData.Status();

            DataLayout = GrupoContaAuxiliaryData.Layout();

            DataTipo = GrupoContaAuxiliaryData.Tipo();

            #region Calcular
            // The three arguments are filter lists passed through to the service as they stand;
            // the result fills the Calcular choices.
            var responseCalcular = await _grupoContaApiService.GetAsync("A,I", "E,F,A", "A,O,T");

            if (responseCalcular.IsSuccess)
            {
                DataCalcular = responseCalcular.Value;
            }
            else
            {
                _notificationAppService.ShowToast($"Status Code: {responseCalcular.StatusCode}", responseCalcular.Message, Conversion.CodeInToastLevel(responseCalcular.StatusCode));
            }
            #endregion

            #region Editar 
            ApiResponseDTO<Domain.Entities.GrupoConta?> responseGet = await _grupoContaApiService.GetAsync(Id);

            if (responseGet.IsSuccess)
            {
                // Fields are copied one by one onto the existing model. Calcular is not copied
                // here; it goes to CalcularValues below and is rebuilt as text on save.
                grupoConta.Id = responseGet.Value.Id;
                grupoConta.Status = responseGet.Value.Status;
                grupoConta.Descricao = responseGet.Value.Descricao;
                grupoConta.Layout = responseGet.Value.Layout;
                grupoConta.Tipo = responseGet.Value.Tipo;
                CalcularValues = Conversion.StringToArrayInt(responseGet.Value.Calcular);
            }
            else
            {
                // CodeInTitle may give null, so an empty title is used instead.
                _notificationAppService.ShowToast(Conversion.CodeInTitle(responseGet.StatusCode) ?? "", responseGet.Message, Conversion.CodeInToastLevel(responseGet.StatusCode));
            }
            #endregion
        }
        catch (Exception ex)
        {
            // The toast shows the message, the inner exception and the event name to locate the
            // failing handler.
            _notificationAppService.ShowToast($"Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }

    /// <summary>
    /// Blazor calls this before every re-render except the first, so the multiselect starts
    /// disabled and is enabled on the render after loading finishes if Tipo is "T". Changing Tipo
    /// away from "T" discards the selection, so switching back starts empty. Rendering still
    /// happens because ComponentBase returns true.
    /// </summary>
    protected override bool ShouldRender()
    {
        //Habilita Calcular se tipo for Total.
        if (grupoConta.Tipo == "T")
            calcular = true;
        else
        {
            calcular = false;
            CalcularValues = null;
        }

        return base.ShouldRender();
    }

    /// <summary>
    /// Efetua validações personalizadas.
    /// </summary>
    /// <returns></returns>
    private bool ValidarCustom()
    {
        // Returns true only when there are no errors and no exception. Example: Tipo "T" with
        // CalcularValues null adds an error and returns false. Tipo "T" with [3, 8, 12] passes and
        // sets Calcular to "3;8;12". With no selection and another Tipo, Calcular is left as it
        // was.
        try
        {
            // Clears earlier messages so a fixed error stops showing after the next submit.
            customValidation?.ClearErrors();

            Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

            if (grupoConta.Tipo == "T")
            {
                if (CalcularValues == null || CalcularValues.Count() == 0)
                {
                    errors.Add(nameof(grupoConta.Calcular), new List<string> { "Para um 'Tipo' totalizador de grupo, é necessário 'Calcular'." });
                }
            }

            if (errors.Any())
            {
                customValidation?.DisplayErrors(errors);
            }
            else
            {
                if (CalcularValues != null && CalcularValues.Count() > 0)
                {
                    // Join gives "3,8,12" for [3, 8, 12]; the Replace turns it into "3;8;12", the
                    // form that is sent.
                    grupoConta.Calcular = string.Join(',', CalcularValues);
                    grupoConta.Calcular = grupoConta.Calcular.Replace(",", ";");
                }
                return true;
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast($"Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
        }

        return false;
    }

    /// <summary>
    /// Salva.
    /// </summary>
    /// <returns></returns>
    private async Task BtSalvarClick()
    {
        // progressBar is raised before validation. The early return still runs finally, so the
        // spinner and the disabled Save button are reset on a failed check too.
        try
        {
            progressBar = true;

            #region Validações personalizadas.
            if (!ValidarCustom())
            {
                return;
            }
            #endregion

            #region Put/Salvar
            // Sends the whole model, including the Calcular text just built by ValidarCustom.
            var response = await _grupoContaApiService.PutAsync(grupoConta);

            if (response.IsSuccess)
            {
                _notificationAppService.ShowToast("Sucesso", response.Message, EToastLevel.Success);

                // Only a successful save leaves the page; on failure the user stays with the
                // entered values intact.
                _navigation.NavigateTo("/GrupoConta", false, false);
            }
            else
            {
                _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
            }
            #endregion
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast($"Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }
}

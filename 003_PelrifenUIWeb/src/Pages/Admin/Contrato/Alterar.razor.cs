/*
 * Renders an administrator-only page that edits one contract record chosen by the integer Id in
 * the route, with the markup built by hand through RenderTreeBuilder instead of Razor syntax. On
 * initialization the page loads the record, the fixed option lists and the state and municipality
 * lists into private fields that both the render methods and the event handlers read and write.
 * The form binds every input two-way to empresaKeyContratoDto through AddBind, so user edits land
 * directly on that object. A submit runs the data-annotation validation, then ValidarCustom, and
 * only when both pass does the record go back to the API. A success then returns the user to the
 * contract list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Validations;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;

namespace Pelrifen.UI.Web.Pages.Admin.Contrato
{
    /// <summary>
    /// Only users in the SysAdmin role reach the page, and the :int route constraint means a URL
    /// whose last segment is not an integer does not match this page at all.
    /// </summary>
    [Authorize(Roles = "SysAdmin")]
    [Route("/Admin/Contrato/Alterar/{Id:int}")]
    public class Alterar : ComponentBase
    {
        #region Parameters

        /// <summary>
        /// Filled by the router from the {Id:int} segment and used once, in OnInitializedAsync, to
        /// fetch the record to edit.
        /// </summary>
        [Parameter]
        public int Id { get; set; }

        #endregion Parameters

        #region Properties

        /// <summary>
        /// Indica se a barra de progresso está sendo exibida.
        /// </summary>
        private bool progressBar;

        /// <summary>
        /// Referência ao componente de validação customizada do formulário.
        /// </summary>
        private CustomValidation customValidation;

        /// <summary>
        ///  Propriedade que recebe o objeto a ser utilizado na tela.
        /// </summary>
        private EmpresaKeyContratoDTO empresaKeyContratoDto = new();

        /// <summary>
        /// Propriedade que recebe o conteudo do combo Ambiente.
        /// </summary>
        private IEnumerable<EmpresaAuxiliaryData> DataAmbiente { get; set; }

        /// <summary>
        /// Propriedade que recebe o conteudo do combo Status.
        /// </summary>
        private IEnumerable<EmpresaAuxiliaryData> DataStatus { get; set; }

        /// <summary>
        /// Propriedade que recebe o conteudo do combo Estado.
        /// </summary>
        private IEnumerable<Estado> DataEstado { get; set; }

        /// <summary>
        /// Propriedade que recebe o conteudo do combo Municipio.
        /// </summary>
        private IEnumerable<Municipio> DataMunicipio { get; set; }

        #endregion Properties

        #region Layout

        /// <summary>
        /// Monta a estrutura visual da tela.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Static breadcrumb markup, emitted as one raw block because none of it depends on
            // component state.
            builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Admin | Contrato | <b>Alterar</b></span></div>\n\n");

            // The progress indicator reads progressBar only when the tree is rebuilt, so it shows
            // whatever value the field holds at the re-render that Blazor runs around an awaited
            // handler.
            builder.OpenComponent<ProgressBar>(1);
            builder.AddComponentParameter(2, "Exibir", progressBar);
            builder.CloseComponent();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "container mt-3");

            // EditForm calls BtSalvarClick only after the form's validators report no errors,
            // which is why the save handler can assume the data-annotation checks already passed.
            builder.OpenComponent<EditForm>(6);
            builder.AddComponentParameter(7, "Model", empresaKeyContratoDto);
            builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, BtSalvarClick));
            // The EditContext argument is ignored, and BuildFormulario is handed over as a plain
            // RenderFragment, so the form body always renders from the component's own fields.
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormulario));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Monta o conteúdo do formulário.
        /// </summary>
        private void BuildFormulario(RenderTreeBuilder builder)
        {
            // The captured reference lets ValidarCustom clear and show errors on this component
            // later; it stays null until the first render completes.
            builder.OpenComponent<CustomValidation>(10);
            builder.AddComponentReferenceCapture(11, value => customValidation = (CustomValidation)value);
            builder.CloseComponent();

            // Runs the model's attribute-based validation alongside the custom checks, so a field
            // can receive messages from both sources.
            builder.OpenComponent<DataAnnotationsValidator>(13);
            builder.CloseComponent();

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "row");

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "col-12");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "card");
            builder.AddMarkupContent(21, "<div class=\"card-header\">\n                        Dados\n                    </div>\n                    ");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "card-body");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "row");

            // ID
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "col-12 col-lg-6");
            builder.OpenComponent<SfNumericTextBox<int>>(28);
            // Format d4 pads the number to four digits, so an EmpresaId of 7 displays as 0007; the
            // box is read-only and has no spin buttons, so the Id cannot be edited here.
            builder.AddComponentParameter(29, "Format", "d4");
            builder.AddComponentParameter(30, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(31, "Placeholder", "ID:");
            builder.AddComponentParameter(32, "ShowSpinButton", false);
            builder.AddComponentParameter(33, "Readonly", true);
            // AddBind consumes sequence numbers 34, 35 and 36, which is why the next hand-assigned
            // number in this block starts at 38.
            AddBind(builder, 34, empresaKeyContratoDto.EmpresaId, value => empresaKeyContratoDto.EmpresaId = value, () => empresaKeyContratoDto.EmpresaId);
            builder.CloseComponent();
            builder.CloseElement();

            // Status
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "col-12 col-lg-6");
            builder.OpenComponent<SfDropDownList<string, EmpresaAuxiliaryData>>(40);
            builder.AddComponentParameter(41, "PopupHeight", "230px");
            builder.AddComponentParameter(42, "DataSource", DataStatus);
            builder.AddComponentParameter(43, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(44, "Placeholder", "Status:*");
            // Uses 45 to 47 for Value, ValueChanged and ValueExpression, leaving 48 free for the
            // field-settings child content.
            AddBind(builder, 45, empresaKeyContratoDto.Status, value => empresaKeyContratoDto.Status = value, () => empresaKeyContratoDto.Status);
            // The field settings tell the dropdown to show each item's Descricao and to store its
            // Id as the selected value in Status.
            builder.AddComponentParameter(48, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(49);
                fields.AddComponentParameter(50, "Text", "Descricao");
                fields.AddComponentParameter(51, "Value", "Id");
                fields.AddComponentParameter(52, "IconCss", "Image");
                fields.CloseComponent();
            }));
            builder.CloseComponent();
            AddValidationMessage(builder, 54, () => empresaKeyContratoDto.Status);
            builder.CloseElement();

            // Chave de Acesso
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "col-12 col-lg-8");
            builder.OpenComponent<SfTextBox>(59);
            builder.AddComponentParameter(60, "Type", InputType.Text);
            // The access key is shown read-only; there is no input path on this page that changes
            // it.
            builder.AddComponentParameter(61, "Readonly", true);
            builder.AddComponentParameter(62, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(63, "Placeholder", "Chave de Acesso:*");
            AddBind(builder, 64, empresaKeyContratoDto.Chave, value => empresaKeyContratoDto.Chave = value, () => empresaKeyContratoDto.Chave);
            builder.CloseComponent();
            AddValidationMessage(builder, 68, () => empresaKeyContratoDto.Chave);
            builder.CloseElement();

            // Ambiente
            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "col-12 col-lg-4");
            builder.OpenComponent<SfDropDownList<string, EmpresaAuxiliaryData>>(73);
            builder.AddComponentParameter(74, "DataSource", DataAmbiente);
            builder.AddComponentParameter(75, "PopupHeight", "230px");
            builder.AddComponentParameter(76, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(77, "Placeholder", "Ambiente:*");
            // Bound to the Ambiente string, whose emptiness ValidarCustom checks before any save.
            AddBind(builder, 78, empresaKeyContratoDto.Ambiente, value => empresaKeyContratoDto.Ambiente = value, () => empresaKeyContratoDto.Ambiente);
            builder.AddComponentParameter(81, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(82);
                fields.AddComponentParameter(83, "Text", "Descricao");
                fields.AddComponentParameter(84, "Value", "Id");
                fields.AddComponentParameter(85, "IconCss", "Image");
                fields.CloseComponent();
            }));
            builder.CloseComponent();
            AddValidationMessage(builder, 87, () => empresaKeyContratoDto.Ambiente);
            builder.CloseElement();

            // Razão Social
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "col-12 col-lg-6 mt-2");
            builder.OpenComponent<SfTextBox>(92);
            builder.AddComponentParameter(93, "Type", InputType.Text);
            builder.AddComponentParameter(94, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(95, "Placeholder", "Razão Social:*");
            AddBind(builder, 96, empresaKeyContratoDto.RazaoSocial, value => empresaKeyContratoDto.RazaoSocial = value, () => empresaKeyContratoDto.RazaoSocial);
            builder.CloseComponent();
            AddValidationMessage(builder, 100, () => empresaKeyContratoDto.RazaoSocial);
            builder.CloseElement();

            // Nome Fantasia
            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "class", "col-12 col-lg-6 mt-2");
            builder.OpenComponent<SfTextBox>(105);
            builder.AddComponentParameter(106, "Type", InputType.Text);
            builder.AddComponentParameter(107, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(108, "Placeholder", "Nome Fantasia:*");
            AddBind(builder, 109, empresaKeyContratoDto.NomeFantasia, value => empresaKeyContratoDto.NomeFantasia = value, () => empresaKeyContratoDto.NomeFantasia);
            builder.CloseComponent();
            AddValidationMessage(builder, 113, () => empresaKeyContratoDto.NomeFantasia);
            builder.CloseElement();

            // UF
            builder.OpenElement(116, "div");
            builder.AddAttribute(117, "class", "col-12 col-lg-3 mt-2");
            // The combo value is the nullable Estado Id, so null means no state is selected, which
            // ValidarCustom reports as a missing state.
            builder.OpenComponent<SfComboBox<int?, Estado>>(118);
            builder.AddComponentParameter(119, "DataSource", DataEstado);
            builder.AddComponentParameter(120, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(121, "Placeholder", "UF:");
            builder.AddComponentParameter(122, "ShowClearButton", false);
            AddBind(builder, 123, empresaKeyContratoDto.EstadoId, value => empresaKeyContratoDto.EstadoId = value, () => empresaKeyContratoDto.EstadoId);
            builder.AddComponentParameter(126, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<ComboBoxFieldSettings>(127);
                fields.AddComponentParameter(128, "Text", "Nome");
                fields.AddComponentParameter(129, "Value", "Id");
                fields.CloseComponent();

                // Registering ValueChange here makes every state change reload the municipality
                // list and clear the chosen municipality through ChangeEstado.
                fields.OpenComponent<ComboBoxEvents<int?, Estado>>(131);
                fields.AddComponentParameter(132, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<int?, Estado>>(this, ChangeEstado));
                fields.CloseComponent();
            }));
            builder.CloseComponent();
            // The message watches the Estado property rather than EstadoId, and ValidarCustom adds
            // its missing-state error under the same name, Estado.
            AddValidationMessage(builder, 134, () => empresaKeyContratoDto.Estado);
            builder.CloseElement();

            // Município
            builder.OpenElement(137, "div");
            builder.AddAttribute(138, "class", "col-12 col-lg-6 mt-2");
            builder.OpenComponent<SfComboBox<int?, Municipio>>(139);
            // DataMunicipio is replaced whenever the state changes, so this combo only offers
            // municipalities of the state currently chosen.
            builder.AddComponentParameter(140, "DataSource", DataMunicipio);
            builder.AddComponentParameter(141, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(142, "Placeholder", "Município:");
            builder.AddComponentParameter(143, "ShowClearButton", false);
            AddBind(builder, 144, empresaKeyContratoDto.MunicipioId, value => empresaKeyContratoDto.MunicipioId = value, () => empresaKeyContratoDto.MunicipioId);
            builder.AddComponentParameter(147, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<ComboBoxFieldSettings>(148);
                fields.AddComponentParameter(149, "Text", "Nome");
                fields.AddComponentParameter(150, "Value", "Id");
                fields.CloseComponent();
            }));
            builder.CloseComponent();
            // Shows errors recorded under Municipio, the name ValidarCustom uses when MunicipioId
            // is null.
            AddValidationMessage(builder, 152, () => empresaKeyContratoDto.Municipio);
            builder.CloseElement();

            // CNPJ
            builder.OpenElement(155, "div");
            builder.AddAttribute(156, "class", "col-12 col-lg-3 mt-2");
            builder.OpenComponent<SfMaskedTextBox>(157);
            // Each 0 in the mask takes one digit, so the box accepts the 14 digits of a CNPJ with
            // the dots, slash and dash added around them.
            builder.AddComponentParameter(158, "Mask", "00.000.000/0000-00");
            builder.AddComponentParameter(159, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(160, "Placeholder", "CNPJ:");
            AddBind(builder, 161, empresaKeyContratoDto.Cnpj, value => empresaKeyContratoDto.Cnpj = value, () => empresaKeyContratoDto.Cnpj);
            builder.CloseComponent();
            AddValidationMessage(builder, 165, () => empresaKeyContratoDto.Cnpj);
            builder.CloseElement();

            // Data do Cadastro
            builder.OpenElement(168, "div");
            builder.AddAttribute(169, "class", "col-12 col-lg-2 mt-2");
            builder.OpenComponent<SfDatePicker<DateTime?>>(170);
            builder.AddComponentParameter(171, "Format", "dd/MM/yyyy");
            builder.AddComponentParameter(172, "Start", CalendarView.Year);
            builder.AddComponentParameter(173, "Depth", CalendarView.Year);
            // The registration date is displayed read-only in day/month/year form and is not part
            // of any custom validation.
            builder.AddComponentParameter(174, "Readonly", true);
            builder.AddComponentParameter(175, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(176, "Placeholder", "Data do Cadastro:*");
            AddBind(builder, 177, empresaKeyContratoDto.DataCadastro, value => empresaKeyContratoDto.DataCadastro = value, () => empresaKeyContratoDto.DataCadastro);
            builder.CloseComponent();
            builder.CloseElement();

            // Observação
            builder.OpenElement(181, "div");
            builder.AddAttribute(182, "class", "col-12 col-lg-10 mt-2");
            builder.OpenComponent<SfTextBox>(183);
            builder.AddComponentParameter(184, "Type", InputType.Text);
            builder.AddComponentParameter(185, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(186, "Placeholder", "Observação:");
            AddBind(builder, 187, empresaKeyContratoDto.Observacao, value => empresaKeyContratoDto.Observacao = value, () => empresaKeyContratoDto.Observacao);
            builder.CloseComponent();
            AddValidationMessage(builder, 191, () => empresaKeyContratoDto.Observacao);
            builder.CloseElement();

            // These four closes end, in order, the row, card-body, card and col-12 elements opened
            // at the top of the data card.
            builder.CloseElement(); // row
            builder.CloseElement(); // card-body
            builder.CloseElement(); // card
            builder.CloseElement(); // col-12

            // Botões
            builder.OpenElement(194, "div");
            builder.AddAttribute(195, "class", "col-12 mt-2 mb-2");
            builder.OpenElement(196, "div");
            builder.AddAttribute(197, "class", "card");
            builder.OpenElement(198, "div");
            builder.AddAttribute(199, "class", "card-footer");
            builder.OpenElement(200, "div");
            builder.AddAttribute(201, "class", "row row-cols-auto d-flex flex-row-reverse");
            builder.OpenElement(202, "div");

            builder.OpenComponent<SfButton>(203);
            builder.AddAttribute(204, "type", "submit");
            builder.AddComponentParameter(205, "CssClass", "e-primary");
            builder.AddComponentParameter(206, "IconCss", "icon-btn icon-btn-salvar");
            // The save button is disabled while progressBar is true, so a second submit cannot
            // start while a save is still awaiting the API.
            builder.AddComponentParameter(207, "Disabled", progressBar);
            builder.AddComponentParameter(208, "ChildContent", (RenderFragment)(content => content.AddContent(209, "Salvar")));
            builder.CloseComponent();

            builder.OpenComponent<SfButton>(211);
            // A reset-type button keeps the click from submitting the form; its OnClick just goes
            // back to the list.
            builder.AddAttribute(212, "type", "reset");
            builder.AddComponentParameter(213, "CssClass", "e-secundary");
            builder.AddComponentParameter(214, "IconCss", "icon-btn icon-btn-cancelar");
            // Navigates without forcing a full page load and without replacing the history entry,
            // so unsaved edits are simply dropped.
            builder.AddComponentParameter(215, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => _navigation.NavigateTo("/Admin/Contrato", false, false)));
            builder.AddComponentParameter(216, "ChildContent", (RenderFragment)(content => content.AddContent(217, "Cancelar")));
            builder.CloseComponent();

            // Closes, in order, the inner div, the flex row, the card-footer, the card and the
            // col-12 wrapper of the button area.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Closes the outer row opened at the start of BuildFormulario, so the open and close
            // calls above stay balanced.
            builder.CloseElement(); // row
        }

        /// <summary>
        /// Adiciona a ligação de valor (Value, ValueChanged e ValueExpression) a um componente.
        /// </summary>
        private void AddBind<TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setter, Expression<Func<TValue>> expression)
        {
            // Passes the current value at render time; the component reports edits through
            // ValueChanged and does not write this copy back.
            builder.AddComponentParameter(sequence, "Value", value);
            // Wrapping the setter in an EventCallback bound to this component makes Blazor
            // re-render the page after each change, so dependent fields see the new value.
            builder.AddComponentParameter(sequence + 1, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setter));
            // ValueExpression lets the input identify its model field for validation, and each
            // call uses sequence, sequence plus one and sequence plus two, so callers must leave
            // three numbers free.
            builder.AddComponentParameter(sequence + 2, "ValueExpression", expression);
        }

        /// <summary>
        /// Adiciona a mensagem de validação de um campo.
        /// </summary>
        private static void AddValidationMessage(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field)
        {
            // Only string properties can be passed, because the expression type is Func<string>;
            // the message shows errors recorded for whatever field the expression names.
            builder.OpenComponent<ValidationMessage<string>>(sequence);
            builder.AddComponentParameter(sequence + 1, "For", field);
            builder.CloseComponent();
        }

        #endregion Layout

        #region Events

        /// <summary>
        ///  Evento método que é executado quando o componente é carregado.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Set before the first await, so the first render shows the progress bar and the
                // disabled save button while data loads.
                progressBar = true;

                // The environment and status option lists come from EmpresaAuxiliaryData and do
                // not need the API, so they are filled even if the record fetch fails.
                DataAmbiente = EmpresaAuxiliaryData.Ambiente();

                DataStatus = EmpresaAuxiliaryData.StatusLimit();

                // Fetches the record named by the route Id; every later step in this block depends
                // on its success.
                var result = await _empresakeyApiService.GetAsync(Id);
                
                if (result.IsSuccess)
                {
                    // Replaces the empty DTO created at field initialization, so the bindings show
                    // the stored values on the next render.
                    empresaKeyContratoDto = result.Value;

                    // The state list is loaded only after the record arrives; if this call fails
                    // DataEstado stays unset and the UF combo has no options.
                    var resultEstado = await _localidadeApiService.GetEstadosAsync(1058);
                
                    if (resultEstado.IsSuccess)
                    {
                        DataEstado = resultEstado.Value;
                    }

                    // Loads the municipalities of the record's saved state so the municipality
                    // combo can display the stored selection on the first render instead of an
                    // empty list.
                    var resultMunicipio = await _localidadeApiService.GetMunicipiosAsync(empresaKeyContratoDto.EstadoId.Value);
                
                    if (resultMunicipio.IsSuccess)
                    {
                        DataMunicipio = resultMunicipio.Value;

                        empresaKeyContratoDto.MunicipioId = empresaKeyContratoDto.MunicipioId.Value;
                        empresaKeyContratoDto.Municipio = empresaKeyContratoDto.Municipio;
                    }
                }
                else
                {
                    // On a failed fetch the status code chooses both the toast title and its
                    // level; a null title is replaced by an empty string.
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(result.StatusCode) ?? "", result.Message, Conversion.CodeInToastLevel(result.StatusCode));
                }
            }
            catch (Exception ex)
            {
                // Any exception during loading becomes an error toast naming this event, and the
                // page stays on the empty or partly filled DTO.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                // Runs on success, failure and exception alike, so the progress bar never stays
                // visible and the save button is enabled again.
                progressBar = false;
            }
        }

        /// <summary>
        /// Método que captura as alterações do drop Estado.
        /// </summary>
        public async Task ChangeEstado(ChangeEventArgs<int?, Estado> args)
        {
            // Loads the municipalities of the newly chosen state from the selected Id.
            var resultMun = await _localidadeApiService.GetMunicipiosAsync(args.Value.Value);
                
            // If the lookup fails, the previous list stays in DataMunicipio, but the selection
            // below is still cleared.
            if (resultMun.IsSuccess)
            {
                DataMunicipio = resultMun.Value;
            }

            // Clearing the selection keeps a municipality from the old state from staying attached
            // to the new one; the user must choose again or ValidarCustom rejects the save.
            empresaKeyContratoDto.MunicipioId = null;
            empresaKeyContratoDto.Municipio = null;
        }

        /// <summary>
        /// Método que valida os campos do formulário.
        /// </summary>
        /// <returns>Retorna uma referência booleana.</returns>
        private bool ValidarCustom()
        {
            try
            {
                // Old errors are removed first, so a field the user has corrected stops showing
                // its earlier message when the form is validated again.
                customValidation?.ClearErrors();

                // Keys are model property names and values are the messages shown for them; each
                // key is added at most once per run, so Add never meets a duplicate.
                var customErrors = new Dictionary<string, List<string>>();

                if (string.IsNullOrEmpty(empresaKeyContratoDto.Ambiente))
                {
                    customErrors.Add("Ambiente", ["Informe o Ambiente Contratado."]);
                }

                if (string.IsNullOrEmpty(empresaKeyContratoDto.RazaoSocial))
                {
                    customErrors.Add("RazaoSocial", ["Informe a Razão Social."]);
                }

                if (string.IsNullOrEmpty(empresaKeyContratoDto.NomeFantasia))
                {
                    customErrors.Add("NomeFantasia", ["Informe o Nome Fantasia."]);
                }

                // The check is on EstadoId, but the error is stored under Estado, the property
                // named by the UF field's validation message.
                if (empresaKeyContratoDto.EstadoId == null)
                {
                    customErrors.Add("Estado", ["Informe o Estado."]);
                }

                if (empresaKeyContratoDto.MunicipioId == null)
                {
                    customErrors.Add("Municipio", ["Informe o Município."]);
                }

                // An empty CNPJ gets the missing-value message and never reaches the format check,
                // so the field shows one message rather than two.
                if (string.IsNullOrEmpty(empresaKeyContratoDto.Cnpj)) 
                {
                    customErrors.Add("Cnpj", ["Informe o CNPJ."]);
                }
                else if(!CNPJValidation.IsCnpj(empresaKeyContratoDto.Cnpj))
                {
                    customErrors.Add("Cnpj", ["CNPJ inválido."]);
                }

                // With errors, every message is shown at once and false blocks the save; with
                // none, true lets BtSalvarClick send the record.
                if (customErrors.Any())
                {
                    customValidation?.DisplayErrors(customErrors);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // An exception inside validation is reported as a toast and falls through to the
                // final false, so the save is blocked rather than attempted.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
            }

            return false;
        }


        /// <summary>
        /// Evento Método que salva os dados.
        /// </summary>
        public async Task BtSalvarClick()
        {
            try
            {
                // Raised before validation, so the button stays disabled through both the checks
                // and the PUT call.
                progressBar = true;
                
                // Reached only after the data-annotation validation passed, because EditForm calls
                // this through OnValidSubmit; ValidarCustom adds the field checks that need custom
                // messages.
                if(ValidarCustom())
                {
                    // Sends the whole edited DTO, including read-only fields such as the Id and
                    // access key loaded in OnInitializedAsync.
                    var result = await _empresakeyApiService.PutAsync(empresaKeyContratoDto);

                    if (result.IsSuccess)
                    {
                        _notificationAppService.ShowToast("Sucesso", result.Message, EToastLevel.Success);
                        // Navigates only after a successful save, so on failure the user stays on
                        // the form with the edits intact.
                        _navigation.NavigateTo("/Admin/Contrato", false);
                    }    
                    else
                    {
                        // Uses the same status-code-to-title and status-code-to-level mapping as
                        // the load failure in OnInitializedAsync.
                        _notificationAppService.ShowToast(Conversion.CodeInTitle(result.StatusCode) ?? "", result.Message, Conversion.CodeInToastLevel(result.StatusCode));
                    }
                }
            }
            catch (Exception ex)
            {
                // The error toast names this event so a save failure can be told apart from one
                // during loading or validation.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Error);
            }
            finally
            {
                progressBar = false; // finaliza o progress bar  
            }            
        }

        #endregion Events

        #region Injection

        /// <summary>
        /// Supplies the state and municipality lists used in OnInitializedAsync and ChangeEstado.
        /// </summary>
        [Inject]
        private ILocalidadeApiService _localidadeApiService { get; set; }

        /// <summary>
        /// Handles reading the record by Id and sending the edited record back.
        /// </summary>
        [Inject]
        private IEmpresaKeyApiService _empresakeyApiService { get; set; }

        /// <summary>
        /// Used by every handler to report success, API failures and exceptions as toasts.
        /// </summary>
        [Inject]
        private NotificationAppService _notificationAppService { get; set; }

        /// <summary>
        /// Used for both exits from the page: after a successful save and from the cancel button.
        /// </summary>
        [Inject]
        private NavigationManager _navigation { get; set; }

        #endregion Injection
    }
}

/*
 * Renders an admin edit page for one store record, building the Blazor render tree by hand instead
 * of from markup. On initialization it fills the status and type option lists, loads the record
 * through the company API service using the route Id and LojaId, and copies the returned fields
 * into a local Empresa model. It then loads the states for the record's country and the
 * municipalities for its state, and turns any stored logo bytes into a preview URL. Every input
 * binds to that one model. An uploaded image replaces the logo bytes and the preview. A valid
 * submit sends the model and the replicate-logo flag through PutAsync, then calls the hub client
 * and returns to the store list. The progressBar flag is raised while loading and saving.
 */
using Pelrifen.Domain.Dtos;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Pelrifen.Domain.Entities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Utils;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Buttons;

namespace Pelrifen.UI.Web.Pages.Admin.Loja
{
    /// <summary>
    /// Only the SysAdmin role reaches the page, and both route segments must be integers for the
    /// route to match.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "SysAdmin")]
    [Route("/Admin/Loja/Alterar/{Id:int}/{LojaId:int}")]
    public class Alterar : ComponentBase
    {
        /// <summary>
        /// Route value used to fetch the record and then written into the model's Id, so the PUT
        /// targets the same record.
        /// </summary>
        [Parameter]
        public int Id { get; set; }

        /// <summary>
        /// Second route value, passed to the fetch alongside Id and copied into the model before
        /// the form shows it.
        /// </summary>
        [Parameter]
        public int LojaId { get; set; }

        /// <summary>
        /// The single model shared by every input, the EditForm and the PUT payload. It is created
        /// up front so the form can render empty fields before the fetch completes.
        /// </summary>
        private Domain.Entities.Empresa empresa = new Domain.Entities.Empresa();         

        /// <summary>
        /// Option lists for the Tipo and Status dropdowns, filled synchronously from
        /// LojaAuxiliaryData at startup. The dropdowns show Descricao and store Id.
        /// </summary>
        private IEnumerable<LojaAuxiliaryData> DataStatus { get; set; }
        private IEnumerable<LojaAuxiliaryData> DataTipo { get; set; }

        /// <summary>
        /// Option lists for the UF and Município combos. Each stays null if its request fails,
        /// which leaves that combo without items.
        /// </summary>
        private IEnumerable<Estado> DataEstado { get; set; }
        private IEnumerable<Municipio> DataMunicipio { get; set; }

        /// <summary>
        /// Preview source in the form "data:{mime};base64,{payload}". It stays null until a stored
        /// or uploaded logo exists.
        /// </summary>
        private string ImageUrl { get; set; }
        /// <summary>
        /// Bound to the checkbox and passed as the second argument of PutAsync when saving.
        /// </summary>
        private bool ReplicaLogo { get; set; }
        /// <summary>
        /// Drives the ProgressBar component and also disables Salvar, so a second submit cannot
        /// start while one is running.
        /// </summary>
        private bool progressBar = false;

        /// <summary>
        /// Sequence numbers here are fixed literals. Blazor's diff matches frames by these numbers
        /// across renders, so each one must stay tied to the same call site.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Admin | Loja | <b>Alterar</b></span></div>");
            builder.OpenComponent<ProgressBar>(1);
            builder.AddAttribute(2, "Exibir", progressBar);
            builder.CloseComponent();
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container mt-3");
            builder.OpenComponent<EditForm>(5);
            builder.AddAttribute(6, "Model", empresa);
            builder.AddAttribute(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, BtSalvarClick));
            // The EditContext argument is ignored. The BuildFormContent method group itself serves
            // as the fragment, so the form content always renders from the same empresa field.
            builder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Lays out three blocks inside one row: the data card (col-lg-8), the logo card (col-lg-4)
        /// and a footer with the buttons. DataAnnotationsValidator comes first so that EditForm
        /// raises OnValidSubmit only when the model passes its annotations.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "row");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "col-12 col-lg-8");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "card");
            builder.AddMarkupContent(7, "<div class=\"card-header\">Dados</div>");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "card-body");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "col-12 col-lg-2");
            // Store Id is read-only and formatted "d2", so 5 displays as "05". Value, ValueChanged
            // and ValueExpression are still supplied together, as the two-way binding pattern
            // needs.
            builder.OpenComponent<SfNumericTextBox<int>>(14);
            builder.AddAttribute(15, "Readonly", true);
            builder.AddAttribute(16, "ShowSpinButton", false);
            builder.AddAttribute(17, "Format", "d2");
            builder.AddAttribute(18, "FloatLabelType", FloatLabelType.Always);
            builder.AddAttribute(19, "Placeholder", "Id da Loja:*");
            builder.AddAttribute(20, "Value", empresa.LojaId);
            builder.AddAttribute(21, "ValueChanged", EventCallback.Factory.Create<int>(this, value => empresa.LojaId = value));
            builder.AddAttribute(22, "ValueExpression", (Expression<Func<int>>)(() => empresa.LojaId));
            builder.CloseComponent();
            builder.CloseElement();

            // Each helper opens a region at one outer sequence number, so its inner numbering can
            // restart at 0 without clashing. For example, AddTextBox at 23 uses 0 to 11 inside
            // region 23, and the next call starts at 24.
            AddTextBox(builder, 23, "col-12 col-lg-2", "Número da Loja:*", false, empresa.NumeroLoja, value => empresa.NumeroLoja = value, () => empresa.NumeroLoja);
            AddDropDown(builder, 24, "Tipo:*", false, DataTipo, empresa.Tipo, value => empresa.Tipo = value, () => empresa.Tipo);
            // Status and Razão Social are passed as read-only. Tipo, Número da Loja and Nome
            // Fantasia stay editable.
            AddDropDown(builder, 25, "Status:*", true, DataStatus, empresa.Status, value => empresa.Status = value, () => empresa.Status);
            AddTextBox(builder, 26, "col-12 mt-2", "Razão Social:*", true, empresa.RazaoSocial, value => empresa.RazaoSocial = value, () => empresa.RazaoSocial);
            AddTextBox(builder, 27, "col-12 mt-2", "Nome Fantasia:*", false, empresa.NomeFantasia, value => empresa.NomeFantasia = value, () => empresa.NomeFantasia);
            // AddComboBox always sets Readonly to true, so UF and Município only display the ids
            // loaded with the record.
            AddComboBox(builder, 28, "col-12 col-lg-3 mt-2", "UF:", DataEstado, empresa.EstadoId, value => empresa.EstadoId = value, () => empresa.EstadoId);
            AddComboBox(builder, 29, "col-12 col-lg-9 mt-2", "Município:", DataMunicipio, empresa.MunicipioId, value => empresa.MunicipioId = value, () => empresa.MunicipioId);
            AddTextBox(builder, 30, "col-12 col-lg-8 mt-2", "Bairro:", true, empresa.Bairro, value => empresa.Bairro = value, () => empresa.Bairro);

            // CNPJ is shown read-only through a mask that groups its 14 digits as
            // 00.000.000/0000-00.
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "col-12 col-lg-4 mt-2");
            builder.OpenComponent<SfMaskedTextBox>(33);
            builder.AddAttribute(34, "Type", "InputType.Text");
            builder.AddAttribute(35, "Mask", "00.000.000/0000-00");
            builder.AddAttribute(36, "FloatLabelType", FloatLabelType.Always);
            builder.AddAttribute(37, "Placeholder", "CNPJ:");
            builder.AddAttribute(38, "Readonly", true);
            builder.AddAttribute(39, "Value", empresa.Cnpj);
            builder.AddAttribute(40, "ValueChanged", EventCallback.Factory.Create<string>(this, value => empresa.Cnpj = value));
            builder.AddAttribute(41, "ValueExpression", (Expression<Func<string>>)(() => empresa.Cnpj));
            builder.CloseComponent();
            builder.CloseElement();

            // Observação is editable and, like the other text boxes, carries its own
            // ValidationMessage.
            AddTextBox(builder, 42, "col-12 mt-2", "Observação:", false, empresa.Observacao, value => empresa.Observacao = value, () => empresa.Observacao);

            // These four closes end the inner row, the card-body, the card and the col-lg-8
            // column, in the reverse order of their opening.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Right-hand column holding the logo preview, the uploader and the replicate option.
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "col-12 col-lg-4 mt-2 mt-lg-0");
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "card");
            builder.AddMarkupContent(47, "<div class=\"card-header\">Logo</div>");
            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "card-body");
            builder.OpenElement(50, "img");
            // Reads ImageUrl on each render, so setting it in OnInitializedAsync or OnUploadStart
            // updates the preview on the next render.
            builder.AddAttribute(51, "src", ImageUrl);
            builder.AddAttribute(52, "style", "height:130px; max-width:270px; margin-bottom:5px;");
            builder.CloseElement();

            // Accepts a single file of the four listed image types, up to 512000 bytes, which
            // matches the 512KB note shown below it.
            builder.OpenComponent<SfUploader>(53);
            builder.AddAttribute(54, "AllowMultiple", false);
            builder.AddAttribute(55, "ShowFileList", false);
            builder.AddAttribute(56, "AllowedExtensions", ".jpg, .jpeg, .gif, .png");
            builder.AddAttribute(57, "MaxFileSize", 512000d);
            builder.AddAttribute(58, "ChildContent", (RenderFragment)(uploader =>
            {
                // The file is captured in OnUploadStart and stored in the model, so the logo
                // reaches the server through PutAsync on save.
                uploader.OpenComponent<UploaderEvents>(0);
                uploader.AddAttribute(1, "OnUploadStart", EventCallback.Factory.Create<UploadingEventArgs>(this, OnUploadStart));
                uploader.CloseComponent();
                uploader.OpenComponent<UploaderAsyncSettings>(2);
                uploader.AddAttribute(3, "SaveUrl", "\\");
                uploader.AddAttribute(4, "RemoveUrl", "\\");
                uploader.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(59, "<span>Tamanho máximo do arquivo: 512KB.</span>");
            builder.AddMarkupContent(60, "<p>Tamanho recomendado da image: 270x130.</p>");
            builder.AddMarkupContent(61, "<p>Você pode fazer upload de JPG, JPEG, GIF ou PNG.</p>");

            // Checkbox bound to ReplicaLogo through Checked, CheckedChanged and CheckedExpression.
            builder.OpenComponent<SfCheckBox<bool>>(62);
            builder.AddAttribute(63, "Label", "Replicar para todas as lojas");
            builder.AddAttribute(64, "Checked", ReplicaLogo);
            builder.AddAttribute(65, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => ReplicaLogo = value));
            builder.AddAttribute(66, "CheckedExpression", (Expression<Func<bool>>)(() => ReplicaLogo));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Footer column holding the Salvar and Cancelar buttons.
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "col-12 col-lg-8 mt-2 mb-2");
            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "card");
            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "card-footer");
            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "row row-cols-auto d-flex flex-row-reverse");
            builder.OpenElement(75, "div");

            // Submit button: EditForm validates first and calls BtSalvarClick only when the model
            // is valid. It is disabled while progressBar is true.
            builder.OpenComponent<SfButton>(76);
            builder.AddAttribute(77, "type", "submit");
            builder.AddAttribute(78, "CssClass", "e-primary");
            builder.AddAttribute(79, "IconCss", "icon-btn icon-btn-salvar");
            builder.AddAttribute(80, "Disabled", progressBar);
            builder.AddAttribute(81, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Salvar")));
            builder.CloseComponent();

            // Cancelar navigates back to the list without saving. With forceLoad false the
            // navigation stays inside the app, and with replace false it adds a history entry.
            builder.OpenComponent<SfButton>(82);
            builder.AddAttribute(83, "type", "reset");
            builder.AddAttribute(84, "CssClass", "e-secundary");
            builder.AddAttribute(85, "IconCss", "icon-btn icon-btn-cancelar");
            builder.AddAttribute(86, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Admin/Loja", false, false)));
            builder.AddAttribute(87, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cancelar")));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Closes the outer row opened at the start of the form content.
            builder.CloseElement();
        }

        /// <summary>
        /// Emits one region holding a column div, an SfTextBox bound through setValue and
        /// valueExpression, and a ValidationMessage for the same expression. That message shows
        /// errors for the bound property only when the expression points at the model member being
        /// edited.
        /// </summary>
        private void AddTextBox(RenderTreeBuilder builder, int sequence, string cssClass, string placeholder, bool readOnly, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.OpenComponent<SfTextBox>(2);
            builder.AddAttribute(3, "Type", InputType.Text);
            builder.AddAttribute(4, "Readonly", readOnly);
            builder.AddAttribute(5, "FloatLabelType", FloatLabelType.Always);
            builder.AddAttribute(6, "Placeholder", placeholder);
            builder.AddAttribute(7, "Value", value);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(9, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(10);
            builder.AddAttribute(11, "For", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same pattern as AddTextBox, but the column class is fixed at col-6 col-lg-4. The field
        /// settings map each LojaAuxiliaryData item's Descricao to the text, Id to the value and
        /// Image to the icon class.
        /// </summary>
        private void AddDropDown(RenderTreeBuilder builder, int sequence, string placeholder, bool readOnly, IEnumerable<LojaAuxiliaryData> dataSource, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-6 col-lg-4");
            builder.OpenComponent<SfDropDownList<string, LojaAuxiliaryData>>(2);
            builder.AddAttribute(3, "PopupHeight", "230px");
            builder.AddAttribute(4, "DataSource", dataSource);
            builder.AddAttribute(5, "Readonly", readOnly);
            builder.AddAttribute(6, "FloatLabelType", FloatLabelType.Always);
            builder.AddAttribute(7, "Placeholder", placeholder);
            builder.AddAttribute(8, "Value", value);
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(10, "ValueExpression", valueExpression);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(0);
                fields.AddAttribute(1, "Text", "Descricao");
                fields.AddAttribute(2, "Value", "Id");
                fields.AddAttribute(3, "IconCss", "Image");
                fields.CloseComponent();
            }));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(12);
            builder.AddAttribute(13, "For", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Generic over the item type so one helper serves both Estado and Municipio lists. Each
        /// item must expose Nome and Id, which the field settings name. Unlike the other helpers,
        /// it adds no ValidationMessage.
        /// </summary>
        private void AddComboBox<TItem>(RenderTreeBuilder builder, int sequence, string cssClass, string placeholder, IEnumerable<TItem> dataSource, int? value, Action<int?> setValue, Expression<Func<int?>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.OpenComponent<SfComboBox<int?, TItem>>(2);
            builder.AddAttribute(3, "DataSource", dataSource);
            builder.AddAttribute(4, "FloatLabelType", FloatLabelType.Always);
            builder.AddAttribute(5, "Placeholder", placeholder);
            builder.AddAttribute(6, "Readonly", true);
            builder.AddAttribute(7, "Value", value);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<int?>(this, setValue));
            builder.AddAttribute(9, "ValueExpression", valueExpression);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<ComboBoxFieldSettings>(0);
                fields.AddAttribute(1, "Text", "Nome");
                fields.AddAttribute(2, "Value", "Id");
                fields.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Order matters here. The state and municipality lookups read PaisId and EstadoId from the
        /// model, so they run after the record is copied in. If either id is null, .Value throws
        /// and the catch shows an error toast instead of the lists.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;
                
                // Both option lists are set before the first await, so the dropdowns have items on
                // the render that happens while the fetch is pending.
                DataStatus = LojaAuxiliaryData.Status();
                DataTipo = LojaAuxiliaryData.Tipo();                

                var response = await _empresaApiService.GetAsync(Id, LojaId);
                if (response.IsSuccess)
                {
                    // Fields are copied one by one into the existing instance, so the form keeps
                    // the same model object it was built with. Id and LojaId come from the route
                    // rather than the response.
                    empresa.Id = Id;
                    empresa.LojaId = LojaId;
                    empresa.NumeroLoja = response.Value.NumeroLoja;
                    empresa.Status = response.Value.Status;
                    empresa.Tipo = response.Value.Tipo;
                    empresa.RazaoSocial = response.Value.RazaoSocial;
                    empresa.NomeFantasia = response.Value.NomeFantasia;
                    empresa.Logo = response.Value.Logo;
                    empresa.LogoType = response.Value.LogoType;
                    empresa.Endereco = response.Value.Endereco;
                    empresa.Numero = response.Value.Numero;
                    empresa.Complemento = response.Value.Complemento;
                    empresa.Bairro = response.Value.Bairro;
                    empresa.EstadoId = response.Value.EstadoId;
                    empresa.MunicipioId = response.Value.MunicipioId;
                    empresa.Cep = response.Value.Cep;
                    empresa.PaisId = response.Value.PaisId;
                    empresa.Cnpj = response.Value.Cnpj;
                    empresa.InscricaoEstadual = response.Value.InscricaoEstadual;
                    empresa.Contato = response.Value.Contato;
                    empresa.DDI = response.Value.DDI;
                    empresa.DDD = response.Value.DDD;
                    empresa.Telefone = response.Value.Telefone;
                    empresa.Celular = response.Value.Celular;
                    empresa.EMail = response.Value.EMail;
                    empresa.Site = response.Value.Site;
                    empresa.DataAbertura = response.Value.DataAbertura;
                    empresa.DataCadastro = response.Value.DataCadastro;
                    empresa.Observacao = response.Value.Observacao;                                        
                }
                else
                {
                    // A failed fetch shows a toast whose title and level come from the status
                    // code, with an empty title if there is none. Execution continues to the
                    // lookups.
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                }

                // Runs whether or not the record fetch succeeded, using whatever PaisId the model
                // holds.
                var responseEstado = await _localidadeApiService.GetEstadosAsync(empresa.PaisId.Value);
                if (responseEstado.IsSuccess)
                {
                    DataEstado = responseEstado.Value;
                }

                var responseMunicipio = await _localidadeApiService.GetMunicipiosAsync(empresa.EstadoId.Value);
                if (responseMunicipio.IsSuccess)
                {
                    DataMunicipio = responseMunicipio.Value;
                }

                // Stored bytes become a data URL. For example, LogoType "image/png" gives
                // "data:image/png;base64,..." followed by the encoded bytes.
                if(empresa.Logo != null)
                {
                    var base64 = Convert.ToBase64String(empresa.Logo, 0, empresa.Logo.Length);
                    ImageUrl = string.Format("data:{0};base64,{1}", empresa.LogoType, base64);
                }
            }
            catch (Exception ex)
            {
                // Any exception during loading ends up here. The toast shows the message, the
                // inner exception and the event name.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                // Cleared in finally so the progress bar hides and Salvar re-enables even after an
                // error.
                progressBar = false;
            }
        }

        /// <summary>
        /// Expects the string form of RawFile to be a data URL. It splits on ";base64," into at
        /// most two parts and decodes the second. For example, "data:image/png;base64,AAAA" gives
        /// ["data:image/png", "AAAA"]. Without the separator, words[1] throws and the catch shows a
        /// toast.
        /// </summary>
        private void OnUploadStart(Syncfusion.Blazor.Inputs.UploadingEventArgs args)
        {
            try
            {
                string[] words = args.FileData.RawFile.ToString().Split(new[] { ";base64," }, 2, StringSplitOptions.RemoveEmptyEntries);
                byte[] data = Convert.FromBase64String(words[1]);
                // Re-encodes the decoded bytes to build the preview.
                var base64 = Convert.ToBase64String(data, 0, data.Length);
                // The MIME type comes from the file data rather than from the split prefix.
                var fileType = args.FileData.MimeContentType;                           

                // Only the model and preview change here. Nothing is sent until Salvar.
                empresa.Logo = data;
                empresa.LogoType = fileType;

                ImageUrl = string.Format("data:{0};base64,{1}", fileType, base64);
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnUploadStart", EToastLevel.Error);
            }
        }

        /// <summary>
        /// Called by OnValidSubmit after validation passes. It sends the whole model and
        /// ReplicaLogo in one PutAsync. On success it calls the hub client, shows a toast and
        /// leaves for the list. On failure it stays on the page and shows a status-based toast.
        /// </summary>
        public async Task BtSalvarClick()
        {
            try
            {
                progressBar = true;

                var response = await _empresaApiService.PutAsync(empresa, ReplicaLogo);

                if (response.IsSuccess)
                {
                    // Runs only after a successful PUT, before the success toast and navigation.
                    _hubClientAppService.TerminalRestartParameters();
                    _notificationAppService.ShowToast("Sucesso", response.Message, EToastLevel.Success);
                    _navigation.NavigateTo($"/Admin/Loja", false, false);
                }
                else
                {
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                }              
            }
            catch (Exception ex)
            {
                // Exceptions during save show a toast naming BtSalvarClick and leave the user on
                // the form.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Error);
            }
            finally
            {
                // Reset in finally so Salvar becomes usable again after both failure and error.
                progressBar = false;
            }
        }

        /// <summary>
        /// Services supplied by dependency injection. They are set before OnInitializedAsync, which
        /// uses the localidade, empresa and notification services.
        /// </summary>
        [Inject]
        private ILocalidadeApiService _localidadeApiService { get; set; }
        [Inject]
        private IEmpresaApiService _empresaApiService { get; set; }
        [Inject]
        private IHubClientAppService _hubClientAppService { get; set; }
        [Inject]
        private NotificationAppService _notificationAppService { get; set; }
        [Inject]
        private NavigationManager _navigation { get; set; }
    }
}

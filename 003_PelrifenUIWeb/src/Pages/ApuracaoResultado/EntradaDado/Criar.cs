/*
 * Blazor page for creating data-entry records for one or more stores. On start it loads the layout
 * options and the store list from the company API. The user picks stores, a month, a layout and an
 * optional note, all bound to the one shared entradaDado instance. On a valid submit,
 * ValidarCustom checks that a store was chosen, then BtSalvarClick posts one record per store for
 * each layout letter present and returns to the list. The shared progressBar flag shows the
 * progress bar and disables Salvar while loading or saving.
 */
using System.Linq.Expressions;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.EntradaDado
{
    /// <summary>
    /// Only users in at least one of the listed roles can open this route.
    /// </summary>
    [Route("/EntradaDado/Criar")]
    [Authorize(Roles = "Admin, ApuracaoEditar")]
    public class Criar : ComponentBase
    {
        [Inject]
        private IEmpresaApiService _empresaApiService { get; set; }
        [Inject]
        private IEntradaDadoApiService _entradaDadoApiService { get; set; }
        [Inject]
        private NotificationAppService _notificationAppService { get; set; }
        [Inject]
        private NavigationManager _navigation { get; set; }

        /// <summary>
        /// The single form model, bound by EditForm and every input. BtSalvarClick overwrites
        /// LojaId and Layout on this same instance before each post, so after a save it holds the
        /// last store and the last layout letter.
        /// </summary>
        private Domain.Entities.EntradaDado entradaDado = new();
        /// <summary>
        /// Layout options for the dropdown, which shows Descricao and stores the Id into
        /// entradaDado.Layout.
        /// </summary>
        private IEnumerable<EntradaDadoAuxiliaryData> DataLayoutAll { get; set; }
        /// <summary>
        /// Stays null if the store request fails, and is passed on to the SelectedLoja component as
        /// it is.
        /// </summary>
        private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; }
        /// <summary>
        /// Starts empty and is replaced whole by OnSelectedLoja; ValidarCustom rejects it while it
        /// is null or empty.
        /// </summary>
        private List<EmpresaLojaOutputDTO> SelectedLoja { get; set; } = new List<EmpresaLojaOutputDTO>();

        /// <summary>
        /// True during loading and saving; it drives the ProgressBar component and the Disabled
        /// state of Salvar.
        /// </summary>
        private bool progressBar;
        /// <summary>
        /// Fills the layout list synchronously, then awaits the store request. A failed result
        /// becomes a toast with its status code, and an exception becomes an error toast. In every
        /// case the finally block clears progressBar.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;
                DataLayoutAll = EntradaDadoAuxiliaryData.LayoutAll();

                var ret = await _empresaApiService.GetAsync("A", true);

                if (ret.IsSuccess)
                {
                    DataLoja = ret.Value;
                }
                else
                {
                    // The toast severity comes from the status code, so different failures can
                    // show at different levels.
                    _notificationAppService.ShowToast($"Status Code: {ret.StatusCode}", ret.Message, ret.StatusCode.CodeInToastLevel());
                }
            }
            catch (Exception ex)
            {
                // The message is HTML with line breaks and names the handler, so error toasts from
                // the three handlers can be told apart.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }

        /// <summary>
        /// Callback from the SelectedLoja component; it keeps the reference it receives rather than
        /// copying items into the old list.
        /// </summary>
        private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
        {
            SelectedLoja = empresaLojaOutputDto;
        }
        /// <summary>
        /// Filled by the reference capture in the render tree, so it is null until the form has
        /// rendered once; hence the null-conditional calls below.
        /// </summary>
        private Utils.CustomValidation customValidation;
        /// <summary>
        /// Clears earlier custom errors, then collects field-to-messages errors. The only rule is
        /// that at least one store is selected. It returns true only when there are no errors;
        /// displayed errors or an exception return false.
        /// </summary>
        private bool ValidarCustom()
        {
            try
            {
                customValidation?.ClearErrors();

                var errorsValidation = new Dictionary<string, List<string>>();

                if (SelectedLoja == null || SelectedLoja.Count == 0)
                {
                    // The error is keyed by the LojaId field name so the ValidationMessage bound
                    // to entradaDado.LojaId shows it under the store picker.
                    errorsValidation.Add(nameof(entradaDado.LojaId), new List<string>() { "Selecione uma Loja." });
                }

                if (errorsValidation.Any())
                {
                    customValidation?.DisplayErrors(errorsValidation);
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
            }

            return false;
        }

        /// <summary>
        /// Runs from OnValidSubmit, so the data-annotation checks have already passed; the custom
        /// store check still has to pass before anything is posted.
        /// </summary>
        private async Task BtSalvarClick()
        {
            try
            {
                progressBar = true;

                if (ValidarCustom())
                {
                    // The chosen layout is saved before the loop because the loop overwrites
                    // entradaDado.Layout with a single letter. For two stores and a value
                    // containing both E and F, the posts are store1 E, store1 F, store2 E, store2
                    // F. Reading entradaDado.Layout inside the loop instead would leave it at F
                    // after the first store, so E would be skipped for the second. A null layout
                    // makes Contains throw, which lands in the catch before any post.
                    var selectedLayout = entradaDado.Layout;

                    // Posts run one after another. A failed post shows its toast and the loop
                    // moves on, while earlier successful posts stay created.
                    foreach (var item in SelectedLoja)
                    {
                        entradaDado.LojaId = item.LojaId;

                        if (selectedLayout.Contains("E"))
                        {
                            entradaDado.Layout = "E";
                            var ret = await _entradaDadoApiService.PostAsync(entradaDado);

                            if (ret.IsSuccess)
                            {
                                // The id is zero-padded to ten digits, so 42 is shown as
                                // 0000000042.
                                _notificationAppService.ShowToast("Sucesso", $"Movimento Gerencial criado com sucesso. ID({ret.Value.Id:d10})", EToastLevel.Success);
                            }
                            else
                            {
                                // The title from the status code may be null, so an empty title is
                                // used instead.
                                _notificationAppService.ShowToast(ret.StatusCode.CodeInTitle() ?? "", ret.Message, ret.StatusCode.CodeInToastLevel());
                            }
                        }
                        
                        if (selectedLayout.Contains("F"))
                        {
                            entradaDado.Layout = "F";
                            var ret = await _entradaDadoApiService.PostAsync(entradaDado);

                            if (ret.IsSuccess)
                            {
                                _notificationAppService.ShowToast("Sucesso", $"Movimento Financeiro criado com sucesso. ID({ret.Value.Id:d10})", EToastLevel.Success);
                            }
                            else
                            {
                                _notificationAppService.ShowToast(ret.StatusCode.CodeInTitle() ?? "", ret.Message, ret.StatusCode.CodeInToastLevel());
                            }
                        }
                    }

                    // Reached after the loop even when some posts failed. Only a failed validation
                    // or an exception keeps the user on this page.
                    _navigation.NavigateTo("/EntradaDado", false, false);
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Error);
            }
            finally
            {
                // Runs after success, failure or exception, so Salvar is always enabled again.
                progressBar = false;
            }
        }

        /// <summary>
        /// Builds the markup by hand. The sequence numbers are fixed literals that Blazor uses to
        /// match frames between renders, so each call site must keep its own unique, increasing
        /// constant. Every Open call must be matched by a Close in reverse order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Entrada de Dados | <b>Criar</b></span></div>\n\n");

            builder.OpenComponent<Components.ProgressBar>(1);
            builder.AddComponentParameter(2, "Exibir", progressBar);
            builder.CloseComponent();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "container mt-3");

            builder.OpenComponent<EditForm>(6);
            builder.AddComponentParameter(7, "Model", entradaDado);
            builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, BtSalvarClick));
            // The EditContext argument is not used; the fragment only adds the validators and
            // fields.
            builder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<Utils.CustomValidation>(10);
                // Runs on each render and sets the field that ValidarCustom uses to show and clear
                // errors.
                formBuilder.AddComponentReferenceCapture(11, reference => customValidation = (Utils.CustomValidation)reference);
                formBuilder.CloseComponent();

                // Applies the data-annotation attributes of entradaDado; OnValidSubmit fires only
                // when these pass.
                formBuilder.OpenComponent<DataAnnotationsValidator>(13);
                formBuilder.CloseComponent();

                formBuilder.OpenElement(15, "div");
                formBuilder.AddAttribute(16, "class", "row");

                formBuilder.OpenElement(17, "div");
                formBuilder.AddAttribute(18, "class", "col-md-12");
                formBuilder.OpenElement(19, "div");
                formBuilder.AddAttribute(20, "class", "card");
                formBuilder.AddMarkupContent(21, "<div class=\"card-header\">\n                        Dados\n                    </div>\n                    ");
                formBuilder.OpenElement(22, "div");
                formBuilder.AddAttribute(23, "class", "card-body");
                formBuilder.OpenElement(24, "div");
                formBuilder.AddAttribute(25, "class", "row");

                formBuilder.OpenElement(26, "div");
                formBuilder.AddAttribute(27, "class", "col-12");
                formBuilder.OpenComponent<Components.SelectedLoja>(28);
                formBuilder.AddComponentParameter(29, "Data", DataLoja);
                formBuilder.AddComponentParameter(30, "Height", "250px");
                formBuilder.AddComponentParameter(31, "OnSelecting", new List<int>());
                // Selection changes come back through OnSelectedLoja; other parameters are passed
                // to the component as they stand.
                formBuilder.AddComponentParameter(32, "OnSelected", EventCallback.Factory.Create<List<EmpresaLojaOutputDTO>>(this, OnSelectedLoja));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();

                formBuilder.OpenElement(34, "div");
                formBuilder.AddAttribute(35, "class", "col-12 mt-2");
                formBuilder.OpenComponent<ValidationMessage<int>>(36);
                // Shows the store error added by ValidarCustom and any annotation error on LojaId.
                formBuilder.AddComponentParameter(37, "For", (Expression<Func<int>>)(() => entradaDado.LojaId));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();

                formBuilder.OpenElement(39, "div");
                formBuilder.AddAttribute(40, "class", "col-12 col-lg-6 mt-2");
                // Start and Depth are both Year, so the calendar picks a month rather than a day.
                // Value, ValueChanged and ValueExpression form a manual two-way binding to
                // Periodo, and the expression tells validation which field this is.
                formBuilder.OpenComponent<SfDatePicker<DateTime>>(41);
                formBuilder.AddComponentParameter(42, "Format", "MMMM yyyy");
                formBuilder.AddComponentParameter(43, "Start", CalendarView.Year);
                formBuilder.AddComponentParameter(44, "Depth", CalendarView.Year);
                formBuilder.AddComponentParameter(45, "EnableMask", true);
                formBuilder.AddComponentParameter(46, "FloatLabelType", FloatLabelType.Always);
                formBuilder.AddComponentParameter(47, "Placeholder", "Período:*");
                formBuilder.AddComponentParameter(48, "Value", entradaDado.Periodo);
                formBuilder.AddComponentParameter(49, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => { entradaDado.Periodo = value; }));
                formBuilder.AddComponentParameter(50, "ValueExpression", (Expression<Func<DateTime>>)(() => entradaDado.Periodo));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();

                formBuilder.OpenElement(52, "div");
                formBuilder.AddAttribute(53, "class", "col-12 col-lg-6 mt-2");
                // Binds the string Layout to the Id of the chosen EntradaDadoAuxiliaryData item
                // through the same Value/ValueChanged/ValueExpression pattern.
                formBuilder.OpenComponent<SfDropDownList<string, EntradaDadoAuxiliaryData>>(54);
                formBuilder.AddComponentParameter(55, "DataSource", DataLayoutAll);
                formBuilder.AddComponentParameter(56, "PopupHeight", "230px");
                formBuilder.AddComponentParameter(57, "FloatLabelType", FloatLabelType.Always);
                formBuilder.AddComponentParameter(58, "Placeholder", "Layout:*");
                formBuilder.AddComponentParameter(59, "Value", entradaDado.Layout);
                formBuilder.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { entradaDado.Layout = value; }));
                formBuilder.AddComponentParameter(61, "ValueExpression", (Expression<Func<string>>)(() => entradaDado.Layout));
                formBuilder.AddAttribute(62, "ChildContent", (RenderFragment)(fieldsBuilder =>
                {
                    // Maps the item properties to the dropdown's text, value and icon fields.
                    fieldsBuilder.OpenComponent<DropDownListFieldSettings>(63);
                    fieldsBuilder.AddComponentParameter(64, "Text", "Descricao");
                    fieldsBuilder.AddComponentParameter(65, "Value", "Id");
                    fieldsBuilder.AddComponentParameter(66, "IconCss", "Image");
                    fieldsBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ValidationMessage<string>>(68);
                formBuilder.AddComponentParameter(69, "For", (Expression<Func<string>>)(() => entradaDado.Layout));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();

                formBuilder.OpenElement(71, "div");
                formBuilder.AddAttribute(72, "class", "col-12 mt-2");
                formBuilder.OpenComponent<SfTextBox>(73);
                formBuilder.AddComponentParameter(74, "Type", InputType.Text);
                formBuilder.AddComponentParameter(75, "FloatLabelType", FloatLabelType.Always);
                formBuilder.AddComponentParameter(76, "Placeholder", "Observação:");
                // Optional note, bound two-way to Observacao; its ValidationMessage shows only
                // annotation errors.
                formBuilder.AddComponentParameter(77, "Value", entradaDado.Observacao);
                formBuilder.AddComponentParameter(78, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { entradaDado.Observacao = value; }));
                formBuilder.AddComponentParameter(79, "ValueExpression", (Expression<Func<string>>)(() => entradaDado.Observacao));
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ValidationMessage<string>>(81);
                formBuilder.AddComponentParameter(82, "For", (Expression<Func<string>>)(() => entradaDado.Observacao));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();

                // Closes the row, card-body, card and col-md-12 elements opened for the data card,
                // innermost first.
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                formBuilder.OpenElement(84, "div");
                formBuilder.AddAttribute(85, "class", "col-md-12 mt-2 mb-2");
                formBuilder.OpenElement(86, "div");
                formBuilder.AddAttribute(87, "class", "card");
                formBuilder.OpenElement(88, "div");
                formBuilder.AddAttribute(89, "class", "card-footer");
                formBuilder.OpenElement(90, "div");
                formBuilder.AddAttribute(91, "class", "row row-cols-auto d-flex flex-row-reverse");
                formBuilder.OpenElement(92, "div");

                formBuilder.OpenComponent<SfButton>(93);
                formBuilder.AddComponentParameter(94, "type", "submit");
                formBuilder.AddComponentParameter(95, "CssClass", "e-primary");
                formBuilder.AddComponentParameter(96, "IconCss", "icon-btn icon-btn-salvar");
                // Salvar is greyed out while progressBar is true, so it cannot be clicked again
                // while a save is still running.
                formBuilder.AddComponentParameter(97, "Disabled", progressBar);
                formBuilder.AddAttribute(98, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(99, "Salvar")));
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<SfButton>(101);
                // This reset button does not submit; its click leaves for the list page without
                // saving the form.
                formBuilder.AddComponentParameter(102, "type", "reset");
                formBuilder.AddComponentParameter(103, "CssClass", "e-secundary");
                formBuilder.AddComponentParameter(104, "IconCss", "icon-btn icon-btn-cancelar");
                formBuilder.AddComponentParameter(105, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/EntradaDado", false, false)));
                formBuilder.AddAttribute(106, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(107, "Cancelar")));
                formBuilder.CloseComponent();

                // Closes the five nested elements opened for the footer, innermost first.
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                // Closes the outer row that holds both cards.
                formBuilder.CloseElement();
            }));
            builder.CloseComponent();

            // Closes the container div that wraps the EditForm.
            builder.CloseElement();
        }
    }
}

/*
 * Blazor page that starts the budget export (Balancete Sintético) for the chosen stores and month,
 * and shows progress pushed back through a hub client service. The markup is built by hand in
 * BuildRenderTree and RenderFormulario, and every input is bound to the single
 * orcamentoExportarDto model. OnInitializedAsync subscribes to the hub state and progress events
 * and loads the store list, and Dispose removes those same subscriptions. A submit passes the
 * data-annotation checks, then ValidarCustom, then BtExportarClick sends a ParametroHubFilter to
 * OrcamentoExportar. Progress events then update ProgressValue and add rows to hubProgressDto.
 */
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Pelrifen.Domain.Dtos;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.AppServices.Services;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Inputs;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Web;

namespace Pelrifen.UI.Web.Pages.Controladoria.Orcamento
{
    /// <summary>
    /// Only users in one of the listed roles can open the page, which is served at
    /// /Orcamento/Exportar.
    /// </summary>
    [Authorize(Roles = "Admin, ComercialEditar")]
    [Route("/Orcamento/Exportar")]
    public class Exportar : ComponentBase, IDisposable
    {
        /// <summary>
        /// Shared hub state: its OnChange event triggers a re-render of this page, and its
        /// IsDisable flag controls whether the Exportar button is enabled.
        /// </summary>
        [Inject] private HubClientState _hubClientState { get; set; }
        [Inject] private IEmpresaApiService _empresaApiService { get; set; }
        [Inject] private IOrcamentoApiService _orcamentoApiService { get; set; }
        [Inject] private IHubClientAppService _hubClientAppService { get; set; }
        [Inject] private NotificationAppService _notificationAppService { get; set; }
        [Inject] private NavigationManager _navigation { get; set; }
        /**********************************************************************************/
        private bool progressBar;
        /// <summary>
        /// Created at field initialisation so EditForm gets a non-null Model on the first render;
        /// BtExportarClick reads its LojasId, ExcluirDadoExistente and Periodo when building the
        /// filter.
        /// </summary>
        private OrcamentoExportarDTO orcamentoExportarDto = new OrcamentoExportarDTO();
        /**********************************************************************************/
        CustomValidation customValidation;
        /**********************************************************************************/
        private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; }
        /*********************************************************************************/
        private double ProgressValue { get; set; }
        /// <summary>
        /// Progress rows shown in GridProgresso: BtExportarClick clears it before each export and
        /// OnProgress appends to it.
        /// </summary>
        private ObservableCollection<HubProgressDTO> hubProgressDto { get; set; } = new ObservableCollection<HubProgressDTO>();
        /*********************************************************************************/
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals that Blazor uses to diff renders, so keep them
            // unique and stable within each builder method when adding markup.
            builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Orçamento | <b>Exportar (Balancete Sintético)</b></span></div>");

            // The progress overlay is driven by the progressBar flag, which is true only while
            // OnInitializedAsync loads the stores.
            builder.OpenComponent<ProgressBar>(1);
            builder.AddComponentParameter(2, "Exibir", progressBar);
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container mt-3");

            builder.OpenComponent<EditForm>(5);
            builder.AddComponentParameter(6, "Model", orcamentoExportarDto);
            // OnValidSubmit fires only after the EditContext validation passes (the
            // DataAnnotationsValidator rules), so BtExportarClick runs only on a form valid by
            // annotations and then applies its own store check.
            builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, BtExportarClick));
            // The EditContext argument is ignored; RenderFormulario reads the component's fields
            // directly.
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormulario));
            builder.CloseComponent();

            builder.CloseElement();
        }
        /*******************************************************************/
        private void RenderFormulario(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CustomValidation>(10);
            // Stores the CustomValidation instance so ValidarCustom can clear and show errors; the
            // field stays null until this fragment first renders, hence the null-conditional calls
            // there.
            builder.AddComponentReferenceCapture(11, value => customValidation = (CustomValidation)value);
            builder.CloseComponent();

            builder.OpenComponent<DataAnnotationsValidator>(12);
            builder.CloseComponent();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "row");

            /* Parâmetros */
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "col-12 col-lg-7");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "card");
            builder.AddMarkupContent(19, "<div class=\"card-header\">Parâmetros</div>");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "card-body");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "row");

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "col-12");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "tab-pane fade show active");
            builder.AddAttribute(28, "id", "pills-lojas");
            builder.AddAttribute(29, "role", "tabpanel");
            builder.AddAttribute(30, "aria-labelledby", "pills-lojas-tab");
            // The store picker gets the loaded list (null if the load failed), the current LojasId
            // as its preselection, and OnSelectedLoja as its selection callback.
            builder.OpenComponent<SelectedLoja>(31);
            builder.AddComponentParameter(32, "Data", DataLoja);
            builder.AddComponentParameter(33, "Height", "200px");
            builder.AddComponentParameter(34, "VisibleBairro", false);
            builder.AddComponentParameter(35, "OnSelecting", orcamentoExportarDto.LojasId);
            builder.AddComponentParameter(36, "OnSelected", EventCallback.Factory.Create<List<EmpresaLojaOutputDTO>>(this, OnSelectedLoja));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "col-12 mt-2");
            // Shows messages for LojasId, including the "Selecione a(s) Loja(s)." error that
            // ValidarCustom adds under the "LojasId" key.
            builder.OpenComponent<ValidationMessage<List<int>>>(39);
            builder.AddComponentParameter(40, "For", (Expression<Func<List<int>>>)(() => orcamentoExportarDto.LojasId));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "col-12 mt-2");
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "row ms-0");
            builder.OpenElement(45, "ul");
            builder.AddAttribute(46, "class", "list-group");
            builder.OpenElement(47, "li");
            builder.AddAttribute(48, "class", "list-group-item d-flex justify-content-between align-items-center");
            builder.AddMarkupContent(49, "Excluir dado(s) existente(s)?:*");
            builder.OpenComponent<SfSwitch<bool>>(50);
            builder.AddComponentParameter(51, "OnLabel", "Sim");
            builder.AddComponentParameter(52, "OffLabel", "Não");
            // Checked, CheckedChanged and CheckedExpression together act as a hand-written two-way
            // binding; the expression tells the EditForm which model field this input edits.
            builder.AddComponentParameter(53, "Checked", orcamentoExportarDto.ExcluirDadoExistente);
            builder.AddComponentParameter(54, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => { orcamentoExportarDto.ExcluirDadoExistente = value; }));
            builder.AddComponentParameter(55, "CheckedExpression", (Expression<Func<bool>>)(() => orcamentoExportarDto.ExcluirDadoExistente));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "col-6 mt-2");
            builder.OpenComponent<SfDatePicker<DateTime>>(58);
            // With Start and Depth both set to Year, the calendar opens on months and a pick ends
            // at month level, so Periodo holds a month shown as month name plus year.
            builder.AddComponentParameter(59, "Format", "MMMM yyyy");
            builder.AddComponentParameter(60, "Start", CalendarView.Year);
            builder.AddComponentParameter(61, "Depth", CalendarView.Year);
            builder.AddComponentParameter(62, "ShowClearButton", false);
            builder.AddComponentParameter(63, "EnableMask", true);
            builder.AddComponentParameter(64, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(65, "Placeholder", "Período:*");
            builder.AddComponentParameter(66, "Value", orcamentoExportarDto.Periodo);
            builder.AddComponentParameter(67, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => { orcamentoExportarDto.Periodo = value; }));
            builder.AddComponentParameter(68, "ValueExpression", (Expression<Func<DateTime>>)(() => orcamentoExportarDto.Periodo));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "col-6 mt-2");
            builder.OpenComponent<SfTextBox>(71);
            // Read-only display of FonteDeDados; the ValueChanged binding is wired, but the user
            // cannot type into the box.
            builder.AddComponentParameter(72, "Readonly", true);
            builder.AddComponentParameter(73, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(74, "Placeholder", "Fonte de dados:");
            builder.AddComponentParameter(75, "Value", orcamentoExportarDto.FonteDeDados);
            builder.AddComponentParameter(76, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { orcamentoExportarDto.FonteDeDados = value; }));
            builder.AddComponentParameter(77, "ValueExpression", (Expression<Func<string>>)(() => orcamentoExportarDto.FonteDeDados));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            /* Progresso */
            builder.OpenElement(78, "div");
            builder.AddAttribute(79, "class", "col-12 col-lg-5 mt-2 mt-lg-0");
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "card");
            builder.AddMarkupContent(82, "<div class=\"card-header\">Progresso</div>");
            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "class", "card-body");
            builder.OpenComponent<GridProgresso>(85);
            // The grid receives the live row collection plus the latest Index reported by
            // OnProgress.
            builder.AddComponentParameter(86, "Data", hubProgressDto);
            builder.AddComponentParameter(87, "Value", ProgressValue);
            builder.AddComponentParameter(88, "Height", "263px");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            /* Botões */
            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "col-12 mt-2 mb-2");
            builder.OpenElement(91, "div");
            builder.AddAttribute(92, "class", "card");
            builder.OpenElement(93, "div");
            builder.AddAttribute(94, "class", "card-footer");
            builder.OpenElement(95, "div");
            builder.AddAttribute(96, "class", "row row-cols-auto d-flex flex-row-reverse");
            builder.OpenElement(97, "div");

            builder.OpenComponent<SfButton>(98);
            builder.AddComponentParameter(99, "type", "submit");
            builder.AddComponentParameter(100, "CssClass", "e-primary");
            builder.AddComponentParameter(101, "IconCss", "icon-btn icon-btn-exportar");
            // Disabled follows _hubClientState.IsDisable, and because OnChange calls
            // StateHasChanged, the button updates when the hub state changes.
            builder.AddComponentParameter(102, "Disabled", _hubClientState.IsDisable);
            builder.AddComponentParameter(103, "ChildContent", (RenderFragment)(content => content.AddContent(104, "Exportar")));
            builder.CloseComponent();

            builder.OpenComponent<SfButton>(105);
            // Despite type "reset", its click handler leaves the page for /Orcamento.
            builder.AddComponentParameter(106, "type", "reset");
            builder.AddComponentParameter(107, "CssClass", "e-secundary");
            builder.AddComponentParameter(108, "IconCss", "icon-btn icon-btn-voltar");
            builder.AddComponentParameter(109, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Orcamento")));
            builder.AddComponentParameter(110, "ChildContent", (RenderFragment)(content => content.AddContent(111, "Voltar")));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
        /*********************************************************************************/
        protected override async Task OnInitializedAsync()
        {
            // Any exception from subscribing or loading becomes an error toast naming the event
            // instead of breaking the page's initialisation.
            try
            {
                /********************************************************************************************/
                _hubClientState.OnChange += StateHasChanged;
                // Both subscriptions are removed in Dispose; if they were not, the services would
                // keep calling back into a removed component.
                _hubClientAppService.ReturnProgress += OnProgress;
                /********************************************************************************************/
                progressBar = true;
                // Loads the stores for the picker using the argument values passed here; on a
                // failed result, a toast shows the status code, and Conversion.CodeInToastLevel
                // picks the toast level.
                var LojaOutput = await _empresaApiService.GetAsync("L,C,D,E", "A",true);
                if (LojaOutput.IsSuccess)
                {
                    DataLoja = LojaOutput.Value;
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {LojaOutput.StatusCode}", LojaOutput.Message, Conversion.CodeInToastLevel(LojaOutput.StatusCode));
                }
                /********************************************************************************************/
            }
            catch (Exception ex)
            {
                // The toast body joins the message, the inner exception and the event name with
                // HTML line breaks.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                // Clears the overlay on both success and failure; Blazor renders again once
                // OnInitializedAsync completes, which hides it.
                progressBar = false;
            }
        }
        /*******************************************************************/
        private void OnProgress(HubProgressDTO _hubProgressDto)
        {
            // Index from the hub becomes the progress value passed to GridProgresso; a render is
            // requested before the row is appended to the collection.
            ProgressValue = _hubProgressDto.Index;
            StateHasChanged();
            hubProgressDto.Add(_hubProgressDto);
        }
        /********************************************************************************************/
        private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
        {
            // Replaces LojasId with the LojaId of every selected store, e.g. stores with ids 3 and
            // 7 give [3, 7]; an empty selection gives an empty list, which ValidarCustom rejects.
            orcamentoExportarDto.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
        }

        /// <summary>
        /// Returns true only when at least one store is selected. It first clears earlier custom
        /// errors so stale messages disappear, and returns false after showing errors or on any
        /// exception. For example, LojasId = [] produces {"LojasId": ["Selecione a(s) Loja(s)."]},
        /// which is shown, and the method returns false.
        /// </summary>
        private bool ValidarCustom()
        {
            try
            {
                customValidation?.ClearErrors();
                Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

                if (orcamentoExportarDto.LojasId == null || orcamentoExportarDto.LojasId.Count == 0)
                {
                    errors.Add("LojasId", new List<string> { "Selecione a(s) Loja(s)." });
                }

                // When there are errors, control falls through to the final return false after
                // displaying them.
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
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
            }
            return false;
        }

        /// <summary>
        /// Submit handler. Stops silently after ValidarCustom shows its errors; otherwise it clears
        /// old progress rows so the grid lists only this run, then builds the hub filter from the
        /// model. Any exception raised here is shown as an error toast.
        /// </summary>
        private void BtExportarClick()
        {
            try
            {
                if (ValidarCustom())
                {
                    hubProgressDto.Clear();
                    // ExcluirDadoExistente from the switch is passed as ExcluirDadoPlanilha;
                    // LojasId and Periodo keep their names.
                    ParametroHubFilter filters = new ParametroHubFilter
                    {
                        LojasId = orcamentoExportarDto.LojasId,
                        ExcluirDadoPlanilha = orcamentoExportarDto.ExcluirDadoExistente,
                        Periodo = orcamentoExportarDto.Periodo
                    };
                    /********************************************************************************************/
                    _hubClientAppService.OrcamentoExportar(filters);
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtExportarClick", EToastLevel.Error);
            }
        }

        /// <summary>
        /// Blazor calls this when the page is removed; it detaches the same handlers attached in
        /// OnInitializedAsync.
        /// </summary>
        public void Dispose()
        {
            _hubClientState.OnChange -= StateHasChanged;
            _hubClientAppService.ReturnProgress -= OnProgress;
        }
    }
}

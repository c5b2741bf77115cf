/*
 * A Blazor page that collects stores (lojas), mercadológico entries, a date period and two yes/no
 * switches, then starts a purchase-limit export through a hub client service and shows its
 * progress. On initialization it subscribes to hub state changes and progress events, loads the
 * store and mercadológico lists plus one setting, and copies the route dates into the form model.
 * Submitting runs data-annotation validation first, then ValidarCustom; only when both pass does
 * BtExportarClick clear the previous progress, build a ParametroHubFilter and call
 * LimiteCompraExportar. Progress events update the percentage and append rows to the collection
 * bound to the progress grid, and Dispose removes both subscriptions.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Inputs;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace Pelrifen.UI.Web.Pages.Controladoria.LimiteCompra
{
    /// <summary>
    /// Any one of the listed roles grants access. The second route binds both dates from the URL
    /// with a datetime constraint; on the first route the parameters keep their DateTime.Now
    /// defaults.
    /// </summary>
    [Authorize(Roles = "Admin, LimiteCompra, ComercialEditar")]
    [Route("/Monitoramento/LimiteCompra/Exportar")]
    [Route("/Monitoramento/LimiteCompra/Exportar/{dataInicial:datetime}/{dataFinal:datetime}")]
    public class Exportar : ComponentBase, IDisposable
    {
        /// <summary>
        /// Shared hub state: its OnChange event triggers re-rendering here, and its IsDisable flag
        /// disables the Exportar button.
        /// </summary>
        [Inject]
        private HubClientState _hubClientState { get; set; } = null!;

        [Inject]
        private ISettingApiService _settingApiService { get; set; }

        [Inject]
        private IMercadologicoApiService _mercadologicoApiService { get; set; }

        [Inject]
        private IEmpresaApiService _empresaApiService { get; set; }

        [Inject]
        private IOrcamentoApiService _orcamentoApiService { get; set; }

        /// <summary>
        /// Starts the export (LimiteCompraExportar) and raises ReturnProgress for each progress
        /// update, which OnProgress handles.
        /// </summary>
        [Inject]
        private IHubClientAppService _hubClientAppService { get; set; }

        [Inject]
        private NotificationAppService _notificationAppService { get; set; }

        [Inject]
        private NavigationManager _navigation { get; set; }

        /// <summary>
        /// Route value that reaches the form only through OnInitializedAsync, and only when the
        /// setting request succeeds.
        /// </summary>
        [Parameter]
        public DateTime DataInicial { get; set; } = DateTime.Now;

        [Parameter]
        public DateTime DataFinal { get; set; } = DateTime.Now;

        /// <summary>
        /// Form model for the EditForm; the switches, the date picker and the selection callbacks
        /// write into it, and BtExportarClick reads it to build the filter.
        /// </summary>
        LimiteCompraExportarDTO limiteCompraExportarDto = new();
        /// <summary>
        /// Passed to the ProgressBar component as Exibir; true only while OnInitializedAsync is
        /// running.
        /// </summary>
        private bool progressBar = false;
        /// <summary>
        /// Filled by the reference capture during rendering, so it is null until the first render;
        /// ValidarCustom uses null-conditional calls because of this.
        /// </summary>
        private CustomValidation? customValidation;

        private IEnumerable<EmpresaLojaOutputDTO>? DataLoja { get; set; }
        private IEnumerable<MercadologicoOutputDTO>? DataMercadologico { get; set; }
        /// <summary>
        /// The same instance stays bound to GridProgresso for the page's lifetime; each new export
        /// clears it rather than replacing it.
        /// </summary>
        private ObservableCollection<HubProgressDTO> hubProgressDto { get; set; } = new ObservableCollection<HubProgressDTO>();

        private double ProgressValue { get; set; }

        /// <summary>
        /// Hand-written render tree. Sequence numbers must stay fixed literals for each position so
        /// the diffing algorithm can match frames between renders. The form's ChildContent fragment
        /// uses its own builder, so its numbering is independent of the outer builder's.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Limites de Compras | <b>Exportar</b></span></div>");

            builder.OpenComponent<Pelrifen.UI.Web.Components.ProgressBar>(1);
            builder.AddComponentParameter(2, "Exibir", progressBar);
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container mt-3");
            builder.OpenComponent<EditForm>(5);
            builder.AddComponentParameter(6, "Model", limiteCompraExportarDto);
            // OnValidSubmit runs only after the DataAnnotationsValidator passes; BtExportarClick
            // then applies the extra rules in ValidarCustom.
            builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, BtExportarClick));
            builder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<CustomValidation>(10);
                // Stores the rendered CustomValidation instance so ValidarCustom can clear and
                // display errors on it.
                form.AddComponentReferenceCapture(11, value => customValidation = (CustomValidation)value);
                form.CloseComponent();

                form.OpenComponent<DataAnnotationsValidator>(12);
                form.CloseComponent();

                form.OpenElement(13, "div");
                form.AddAttribute(14, "class", "row");

                // Parâmetros
                form.OpenElement(15, "div");
                form.AddAttribute(16, "class", "col-12 col-lg-7");
                form.OpenElement(17, "div");
                form.AddAttribute(18, "class", "card");
                form.AddMarkupContent(19, "<div class=\"card-header\">Parâmetros</div>");
                form.OpenElement(20, "div");
                form.AddAttribute(21, "class", "card-body");
                form.OpenElement(22, "div");
                form.AddAttribute(23, "class", "row");

                form.OpenElement(24, "div");
                form.AddAttribute(25, "class", "col-12");
                form.AddMarkupContent(26, "<ul class=\"nav nav-tabs nab-tabs-text mb-3\" id=\"pills-tab\" role=\"tablist\">"
                    + "<li class=\"nav-item\" role=\"presentation\"><button class=\"nav-link active\" id=\"pills-lojas-tab\" data-bs-toggle=\"pill\" data-bs-target=\"#pills-lojas\" type=\"button\" role=\"tab\" aria-controls=\"pills-lojas\" aria-selected=\"true\">Lojas</button></li>"
                    + "<li class=\"nav-item\" role=\"presentation\"><button class=\"nav-link\" id=\"pills-mercadologico-tab\" data-bs-toggle=\"pill\" data-bs-target=\"#pills-mercadologico\" type=\"button\" role=\"tab\" aria-controls=\"pills-mercadologico\" aria-selected=\"false\">Mercadológicos</button></li></ul>");
                form.OpenElement(27, "div");
                form.AddAttribute(28, "class", "tab-content");
                form.AddAttribute(29, "id", "pills-tabContent");

                form.OpenElement(30, "div");
                form.AddAttribute(31, "class", "tab-pane fade show active");
                form.AddAttribute(32, "id", "pills-lojas");
                form.AddAttribute(33, "role", "tabpanel");
                form.AddAttribute(34, "aria-labelledby", "pills-lojas-tab");
                form.OpenComponent<SelectedLoja>(35);
                form.AddComponentParameter(36, "Data", DataLoja);
                form.AddComponentParameter(37, "Height", "200px");
                form.AddComponentParameter(38, "VisibleBairro", false);
                // Passes the ids already chosen so the selection survives re-renders; OnSelected
                // then replaces LojasId with the new choice.
                form.AddComponentParameter(39, "OnSelecting", limiteCompraExportarDto.LojasId);
                form.AddComponentParameter(40, "OnSelected", EventCallback.Factory.Create<List<EmpresaLojaOutputDTO>>(this, OnSelectedLoja));
                form.CloseComponent();
                form.CloseElement();

                form.OpenElement(41, "div");
                form.AddAttribute(42, "class", "tab-pane fade");
                form.AddAttribute(43, "id", "pills-mercadologico");
                form.AddAttribute(44, "role", "tabpanel");
                form.AddAttribute(45, "aria-labelledby", "pills-mercadologico-tab");
                form.OpenComponent<SelectedMercadologico>(46);
                // Null until the mercadológico request finishes; a failed request leaves it null
                // and only a toast is shown.
                form.AddComponentParameter(47, "Data", DataMercadologico);
                form.AddComponentParameter(48, "Height", "200px");
                form.AddComponentParameter(49, "OnSelecting", limiteCompraExportarDto.MercadologicosId);
                form.AddComponentParameter(50, "OnSelected", EventCallback.Factory.Create<List<MercadologicoOutputDTO>>(this, OnSelectedMercadologico));
                form.CloseComponent();
                form.CloseElement();

                form.CloseElement();
                form.CloseElement();

                form.OpenElement(51, "div");
                form.AddAttribute(52, "class", "col-12 mt-2");
                // ValidarCustom reports errors under the keys "LojasId" and "MercadologicosId",
                // matching these two expressions, so the messages for empty selections appear
                // here.
                form.OpenComponent<ValidationMessage<List<int>>>(53);
                form.AddComponentParameter(54, "For", (Expression<Func<List<int>>>)(() => limiteCompraExportarDto.LojasId));
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<List<int>>>(55);
                form.AddComponentParameter(56, "For", (Expression<Func<List<int>>>)(() => limiteCompraExportarDto.MercadologicosId));
                form.CloseComponent();
                form.CloseElement();

                form.OpenElement(57, "div");
                form.AddAttribute(58, "class", "col-12 mt-2");
                form.OpenElement(59, "div");
                form.AddAttribute(60, "class", "row ms-0");
                form.OpenElement(61, "ul");
                form.AddAttribute(62, "class", "list-group");

                form.OpenElement(63, "li");
                form.AddAttribute(64, "class", "list-group-item d-flex justify-content-between align-items-center");
                form.AddMarkupContent(65, "Limite por Loja?:*");
                form.OpenComponent<SfSwitch<bool>>(66);
                form.AddComponentParameter(67, "OnLabel", "Sim");
                form.AddComponentParameter(68, "OffLabel", "Não");
                form.AddComponentParameter(69, "Checked", limiteCompraExportarDto.LimitePorLoja);
                // Manual expansion of two-way binding: Checked supplies the value, CheckedChanged
                // writes it back, and CheckedExpression identifies the field for the EditContext.
                form.AddComponentParameter(70, "CheckedChanged", EventCallback.Factory.Create<bool>(this, new Action<bool>(value => limiteCompraExportarDto.LimitePorLoja = value)));
                form.AddComponentParameter(71, "CheckedExpression", (Expression<Func<bool>>)(() => limiteCompraExportarDto.LimitePorLoja));
                form.CloseComponent();
                form.CloseElement();

                form.OpenElement(72, "li");
                form.AddAttribute(73, "class", "list-group-item d-flex justify-content-between align-items-center");
                form.AddMarkupContent(74, "Calcular saldo último mês?:*");
                form.OpenComponent<SfSwitch<bool>>(75);
                form.AddComponentParameter(76, "OnLabel", "Sim");
                form.AddComponentParameter(77, "OffLabel", "Não");
                // Its initial value comes from the setting loaded in OnInitializedAsync; the user
                // can still change it before exporting.
                form.AddComponentParameter(78, "Checked", limiteCompraExportarDto.CalcularSaldoMesAnterior);
                form.AddComponentParameter(79, "CheckedChanged", EventCallback.Factory.Create<bool>(this, new Action<bool>(value => limiteCompraExportarDto.CalcularSaldoMesAnterior = value)));
                form.AddComponentParameter(80, "CheckedExpression", (Expression<Func<bool>>)(() => limiteCompraExportarDto.CalcularSaldoMesAnterior));
                form.CloseComponent();
                form.CloseElement();

                form.CloseElement();
                form.CloseElement();
                form.CloseElement();

                form.OpenElement(81, "div");
                form.AddAttribute(82, "class", "col-6 mt-2");
                // The start and end dates are written separately into the model; ValidarCustom
                // later requires both to fall in the same month and year.
                form.OpenComponent<SfDateRangePicker<DateTime>>(83);
                form.AddComponentParameter(84, "Format", "dd/MM/yyyy");
                form.AddComponentParameter(85, "FloatLabelType", FloatLabelType.Always);
                form.AddComponentParameter(86, "Placeholder", "Período:");
                form.AddComponentParameter(87, "StartDate", limiteCompraExportarDto.DataInicial);
                form.AddComponentParameter(88, "StartDateChanged", EventCallback.Factory.Create<DateTime>(this, new Action<DateTime>(value => limiteCompraExportarDto.DataInicial = value)));
                form.AddComponentParameter(89, "StartDateExpression", (Expression<Func<DateTime>>)(() => limiteCompraExportarDto.DataInicial));
                form.AddComponentParameter(90, "EndDate", limiteCompraExportarDto.DataFinal);
                form.AddComponentParameter(91, "EndDateChanged", EventCallback.Factory.Create<DateTime>(this, new Action<DateTime>(value => limiteCompraExportarDto.DataFinal = value)));
                form.AddComponentParameter(92, "EndDateExpression", (Expression<Func<DateTime>>)(() => limiteCompraExportarDto.DataFinal));
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<DateTime>>(93);
                // The same-month error is keyed "DataInicial" and the invalid-period error
                // "DataFinal", so each appears under its own message component.
                form.AddComponentParameter(94, "For", (Expression<Func<DateTime>>)(() => limiteCompraExportarDto.DataInicial));
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<DateTime>>(95);
                form.AddComponentParameter(96, "For", (Expression<Func<DateTime>>)(() => limiteCompraExportarDto.DataFinal));
                form.CloseComponent();
                form.CloseElement();

                form.OpenElement(97, "div");
                form.AddAttribute(98, "class", "col-6 mt-2");
                form.OpenComponent<SfTextBox>(99);
                // Read-only, so the value is only displayed; ValueChanged is wired for
                // completeness of the binding.
                form.AddComponentParameter(100, "Readonly", true);
                form.AddComponentParameter(101, "FloatLabelType", FloatLabelType.Always);
                form.AddComponentParameter(102, "Placeholder", "Fonte de dados:");
                form.AddComponentParameter(103, "Value", limiteCompraExportarDto.FonteDeDados);
                form.AddComponentParameter(104, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => limiteCompraExportarDto.FonteDeDados = value)));
                form.AddComponentParameter(105, "ValueExpression", (Expression<Func<string>>)(() => limiteCompraExportarDto.FonteDeDados));
                form.CloseComponent();
                form.CloseElement();

                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();

                // Progresso
                form.OpenElement(106, "div");
                form.AddAttribute(107, "class", "col-12 col-lg-5 mt-2 mt-lg-0");
                form.OpenElement(108, "div");
                form.AddAttribute(109, "class", "card");
                form.AddMarkupContent(110, "<div class=\"card-header\">Progresso</div>");
                form.OpenElement(111, "div");
                form.AddAttribute(112, "class", "card-body");
                form.OpenComponent<GridProgresso>(113);
                // Receives the live collection and the latest index from OnProgress; both refresh
                // when the page re-renders.
                form.AddComponentParameter(114, "Data", hubProgressDto);
                form.AddComponentParameter(115, "Value", ProgressValue);
                form.AddComponentParameter(116, "Height", "362px");
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();

                // Botões
                form.OpenElement(117, "div");
                form.AddAttribute(118, "class", "col-12 mt-2 mb-2");
                form.OpenElement(119, "div");
                form.AddAttribute(120, "class", "card");
                form.OpenElement(121, "div");
                form.AddAttribute(122, "class", "card-footer");
                form.OpenElement(123, "div");
                form.AddAttribute(124, "class", "row row-cols-auto d-flex flex-row-reverse");
                form.OpenElement(125, "div");

                form.OpenComponent<SfButton>(126);
                form.AddComponentParameter(127, "type", "submit");
                form.AddComponentParameter(128, "CssClass", "e-primary");
                form.AddComponentParameter(129, "IconCss", "icon-btn icon-btn-exportar");
                // Re-evaluated on each render; the OnChange subscription keeps this in step with
                // the hub state.
                form.AddComponentParameter(130, "Disabled", _hubClientState.IsDisable);
                form.AddAttribute(131, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Exportar")));
                form.CloseComponent();

                form.OpenComponent<SfButton>(132);
                // Resets the form and navigates back to the list page; no export is started.
                form.AddComponentParameter(133, "type", "reset");
                form.AddComponentParameter(134, "CssClass", "e-secundary");
                form.AddComponentParameter(135, "IconCss", "icon-btn icon-btn-voltar");
                form.AddComponentParameter(136, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Monitoramento/LimiteCompra")));
                form.AddAttribute(137, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Voltar")));
                form.CloseComponent();

                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();

                form.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Loads the three data sources in sequence; a failure in one shows a toast but does not
        /// stop the others, while an exception aborts the remaining loads.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Both subscriptions hold references to this component and must be removed in
                // Dispose, or events would keep reaching a discarded page.
                _hubClientState.OnChange += StateHasChanged;
                _hubClientAppService.ReturnProgress += OnProgress;
                // The first await below yields, so the page renders once with the progress bar
                // visible while the requests run.
                progressBar = true;

                // On failure the toast level is derived from the HTTP status code, and DataLoja
                // stays null.
                var responseLojas = await _empresaApiService.GetAsync("X,L,C,D,E", "A", true);

                if (responseLojas.IsSuccess)
                {
                    DataLoja = responseLojas.Value;
                }
                else
                    _notificationAppService.ShowToast($"Status Code: {responseLojas.StatusCode}", responseLojas.Message, Conversion.CodeInToastLevel(responseLojas.StatusCode));

                var responseMercadologicos = await _mercadologicoApiService.GetAsync("A", 0);

                if (responseMercadologicos.IsSuccess)
                {
                    DataMercadologico = responseMercadologicos.Value;
                }
                else
                    _notificationAppService.ShowToast($"Status Code: {responseMercadologicos.StatusCode}", responseMercadologicos.Message, Conversion.CodeInToastLevel(responseMercadologicos.StatusCode));

                // Its Valor decides the default for the "calculate last month's balance" switch.
                var responseCalcularSaldo = await _settingApiService.GetAsync(11);

                if (responseCalcularSaldo.IsSuccess)
                {
                    // Only the exact string "S" turns the switch on; for example "N", "s" or an
                    // empty value all give false.
                    limiteCompraExportarDto.CalcularSaldoMesAnterior = responseCalcularSaldo.Value.Valor == "S" ? true : false;
                    // Inside the success branch, so if the setting request fails the route dates
                    // are not copied and the model keeps its own dates.
                    limiteCompraExportarDto.DataInicial = DataInicial;
                    limiteCompraExportarDto.DataFinal = DataFinal;
                }
                else
                    _notificationAppService.ShowToast($"Status Code: {responseCalcularSaldo.StatusCode}", responseCalcularSaldo.Message, Conversion.CodeInToastLevel(responseCalcularSaldo.StatusCode));

            }
            catch (Exception er)
            {
                // The inner exception and the event name are added so the toast shows where the
                // failure happened.
                _notificationAppService.ShowToast("Erro", $"{er.Message}<br>{er.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                // Runs after success or failure; the framework re-renders after OnInitializedAsync
                // completes, hiding the progress bar.
                progressBar = false;
            }
        }

        /// <summary>
        /// Handler for ReturnProgress, subscribed during initialization. The Index of each update
        /// becomes the value shown by GridProgresso, and the update itself is appended as a row to
        /// the collection the grid displays.
        /// </summary>
        private void OnProgress(HubProgressDTO _hubProgressDto)
        {
            ProgressValue = _hubProgressDto.Index;

            // Requests a render; the row added afterwards is shown in that render or the next.
            StateHasChanged();

            hubProgressDto.Add(_hubProgressDto);
        }

        private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
        {
            // Keeps only the LojaId of each selected item; an empty selection gives an empty list,
            // which ValidarCustom rejects.
            limiteCompraExportarDto.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
        }

        private void OnSelectedMercadologico(List<MercadologicoOutputDTO> mercadologicoOutputDto)
        {
            // Same approach as the store selection, keeping only each item's Id.
            limiteCompraExportarDto.MercadologicosId = mercadologicoOutputDto.Select(x => x.Id).ToList();
        }

        /// <summary>
        /// Checks rules the data annotations do not cover and shows any failures through
        /// CustomValidation. Earlier errors are cleared first, all rules are collected into one
        /// dictionary, and the method returns true only when none fail; an exception also returns
        /// false.
        /// </summary>
        private bool ValidarCustom()
        {
            try
            {
                customValidation?.ClearErrors();
                Dictionary<string, List<string>> erro = new Dictionary<string, List<string>>();

                // Null and empty are treated alike, so an untouched or cleared selection both
                // fail.
                if (limiteCompraExportarDto.LojasId == null || limiteCompraExportarDto.LojasId.Count == 0)
                {
                    erro.Add("LojasId", new List<string>() { "Selecione a(s) Loja(s)." });
                }

                if (limiteCompraExportarDto.MercadologicosId == null || limiteCompraExportarDto.MercadologicosId.Count == 0)
                {
                    erro.Add("MercadologicosId", new List<string>() { "Selecione os Mercadológicos." });
                }

                // Compares month and year, not the span length. For example, 5 March to 1 April
                // fails because the months differ, and January in two different years fails on the
                // year even with equal months.
                if (limiteCompraExportarDto.DataInicial.Month != limiteCompraExportarDto.DataFinal.Month
                    || limiteCompraExportarDto.DataInicial.Year != limiteCompraExportarDto.DataFinal.Year)
                {
                    erro.Add("DataInicial", new List<string>() { "Período fora do mesmo mês." });
                }

                // Year 1 is the year of default(DateTime), i.e. a date never set. Such a date also
                // usually differs in month or year from the other date, so both this error and the
                // same-month error can appear together.
                if (limiteCompraExportarDto.DataInicial.Year == 1 || limiteCompraExportarDto.DataFinal.Year == 1)
                {
                    erro.Add("DataFinal", new List<string>() { "Período inválido." });
                }

                // All failed rules are displayed at once instead of stopping at the first.
                if (erro.Any())
                {
                    customValidation?.DisplayErrors(erro);
                    return false;
                }

                return true;
            }
            catch (Exception er)
            {
                // Any exception counts as invalid, so the export is not started.
                _notificationAppService.ShowToast("Erro", $"{er.Message}<br>{er.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
                return false;
            }
        }

        /// <summary>
        /// Submit handler reached only after annotation validation passes. It runs ValidarCustom
        /// and, on success, copies the model into the hub filter and starts the export; updates
        /// then arrive through OnProgress.
        /// </summary>
        private void BtExportarClick()
        {
            try
            {
                if (ValidarCustom())
                {
                    // Removes rows from the previous run so the grid shows only the new export's
                    // progress.
                    hubProgressDto.Clear();

                    // The switch values are renamed here: CalcularSaldoMesAnterior becomes
                    // SaldoUltimoMes, and MercadologicosId becomes MercadologicoId.
                    ParametroHubFilter filter = new()
                    {
                        LojasId = limiteCompraExportarDto.LojasId,
                        MercadologicoId = limiteCompraExportarDto.MercadologicosId,
                        LimitePorLoja = limiteCompraExportarDto.LimitePorLoja,
                        SaldoUltimoMes = limiteCompraExportarDto.CalcularSaldoMesAnterior,
                        DataInicial = limiteCompraExportarDto.DataInicial,
                        DataFinal = limiteCompraExportarDto.DataFinal
                    };

                    // Called without awaiting anything on this page, so the handler returns at
                    // once and progress is reported only through ReturnProgress.
                    _hubClientAppService.LimiteCompraExportar(filter);


                }
            }
            catch (Exception er)
            {
                // Catches failures from building the filter or starting the export and reports
                // them as a toast.
                _notificationAppService.ShowToast("Erro", $"{er.Message}<br>{er.InnerException}<br><b>Evento:</b> BtExportarClick", EToastLevel.Error);
            }
        }

        /// <summary>
        /// Detaches the same handlers attached in OnInitializedAsync so the hub state and service
        /// stop calling into this disposed component.
        /// </summary>
        public void Dispose()
        {
            _hubClientState.OnChange -= StateHasChanged;
            _hubClientAppService.ReturnProgress -= OnProgress;
        }
    }
}

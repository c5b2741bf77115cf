/*
 * Shows one management results statement as a Blazor page and lets the user drill into it, print
 * it or export it. Initialization loads the statement's items once and splits them: rows of every
 * type except "CA" feed the main grid, and "CA" rows are kept for the detail grid under each row.
 * SelectedPrintAnalitico and SelectedPrintOcultar are bound to both dialogs and to the toolbar
 * toggle. They drive the detail filter and the report layout code, so a choice made in one place
 * carries to the others. The detail command loads the underlying entries into a modal grid with
 * totals.
 */
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Microsoft.AspNetCore.Components.Rendering;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.Providers;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.Demonstrativo.Gerencial
{
    /// <summary>
    /// A user in any one of the three listed roles may open the page. The route fills the five
    /// parameters from the URL. Id and EntradaDadoId must parse as integers and Periodo as a date,
    /// or the route does not match. NumeroLoja and Tipo accept any text segment, and the
    /// initialization code reinterprets both of them.
    /// </summary>
    [Authorize(Roles = "Admin, Apuracao, ApuracaoEditar")]
    [Route("/Demonstrativo/Gerencial/Visualizar/{Id:int}/{EntradaDadoId:int}/{NumeroLoja}/{Periodo:datetime}/{Tipo}")]
    public class Visualizar : ComponentBase
    {
        /// <summary>
        /// Statement identifier taken from the route. A value of 0 is allowed: initialization then
        /// replaces it with the first DemonstrativoGerencialId returned by the API. Every later
        /// call (store lookup, detail fetch, print and export URLs) uses the replaced value.
        /// </summary>
        [Parameter]
        public int Id { get; set; }

        /// <summary>
        /// Data-entry identifier from the route. It is declared nullable because initialization
        /// turns a route value of 0 into null before calling the API, so 0 acts as "no data entry
        /// selected".
        /// </summary>
        [Parameter]
        public int? EntradaDadoId { get; set; }

        /// <summary>
        /// Store label shown in the page header. For a consolidated view initialization overwrites
        /// the route value with the text returned by the consolidated-stores lookup. If that lookup
        /// fails, the original route text stays.
        /// </summary>
        [Parameter]
        public string NumeroLoja { get; set; }

        /// <summary>
        /// Period from the route. It is used only for display, formatted as abbreviated month and
        /// four-digit year, so the current culture decides the month name.
        /// </summary>
        [Parameter]
        public DateTime Periodo { get; set; }

        /// <summary>
        /// Arrives as a short code and is rewritten to a display word during initialization. "I"
        /// becomes "Individual", and anything else, including an empty or unexpected code, becomes
        /// "Consolidado". The consolidated-store lookup compares against the rewritten word, not
        /// the code.
        /// </summary>
        [Parameter]
        public string Tipo { get; set; }

        #region 

        [Inject]
        private IEmpresaApiService _empresaApiService { get; set; }

        [Inject]
        private IDemonstrativoGerencialApiService _demonstraticoGerencialApiService { get; set; }

        /// <summary>
        /// Used twice: to list the stores of a consolidated statement, and to fetch the entries
        /// behind one detail row when its command button is clicked.
        /// </summary>
        [Inject]
        private IEntradaDadoApiService _entradaDadoApiService { get; set; }

        /// <summary>
        /// Shows every error and warning toast on this page. API failures, exceptions and the "no
        /// details" notice all go through it.
        /// </summary>
        [Inject]
        private NotificationAppService _notificationAppService { get; set; }        
        
        /// <summary>
        /// Supplies the authenticated user whose EmpresaId and UserId are appended to the print and
        /// export report URLs.
        /// </summary>
        [Inject]
        private AuthorizeProvider _authorizeProvider { get; set; }        

        [Inject]
        private NavigationManager _navigation { get; set; }

        /// <summary>
        /// Read on each print or export click for the "ReportUrl" key, which is the base of the
        /// report address. A missing key interpolates as an empty string, so the opened address
        /// becomes relative to the current page.
        /// </summary>
        [Inject]
        private IConfiguration _configuration { get; set; }
        
        /// <summary>
        /// Used to call browser functions directly: window.open for reports and help, and
        /// history.go for the back button.
        /// </summary>
        [Inject]
        private IJSRuntime _js { get; set; }

        #endregion

        /// <summary>
        /// Controls the details modal. Bound two-way to the dialog's Visible/VisibleChanged, so the
        /// command handler opens the modal by setting it true and the dialog's close icon sets it
        /// back to false.
        /// </summary>
        private bool IsDetalhesVisible { get; set; }

        /// <summary>
        /// Reference to the main grid, assigned by the component reference capture when the grid is
        /// rendered, so it is null until the first render completes.
        /// </summary>
        private SfGrid<DemonstrativoGerencialItemOutputDTO> Grid;

        #region Imprimir

        /// <summary>
        /// References to the two confirmation dialogs, filled by the reference captures during
        /// rendering. Handlers call Ocultar on them to close the dialogs, and the toolbar buttons
        /// hand their Exibir methods to the buttons' click events.
        /// </summary>
        DialogBox DgExportar;
        DialogBox DgImprimir;

        /// <summary>
        /// Chooses the analytic layout for print and export. Both dialogs bind their checkbox to
        /// this one property, so ticking it in one dialog shows it ticked in the other.
        /// </summary>
        private bool SelectedPrintAnalitico { get; set; }
        /// <summary>
        /// Hides zero-value accounts. Three controls write it: the toolbar toggle and the checkbox
        /// in each dialog. It filters the detail grids on screen and picks the "AZ" report layout,
        /// but only while SelectedPrintAnalitico is also true.
        /// </summary>
        private bool SelectedPrintOcultar { get; set; }

        #endregion

        /// <summary>
        /// Drives the ProgressBar component. It is set true before the API calls and false in the
        /// finally block, so the bar shows during the awaits and always clears, even after an
        /// exception.
        /// </summary>
        private bool progressBar;

        /// <summary>
        /// Top-level rows for the main grid: every loaded item whose Tipo is not "CA". Null until
        /// loading succeeds, which leaves the grid empty.
        /// </summary>
        private List<DemonstrativoGerencialItemOutputDTO> Data { get; set; }
        /// <summary>
        /// Items whose Tipo is "CA". Each expanded main-grid row shows the subset that shares its
        /// SubGrupo, so this list holds the children of all rows at once.
        /// </summary>
        private List<DemonstrativoGerencialItemOutputDTO> DataAnalitico { get; set; }
        /// <summary>
        /// Entries for the details modal, replaced on each successful command click. A failed fetch
        /// leaves the previous contents in place.
        /// </summary>
        private IEnumerable<DadoGerencialOutputDTO> DataDetalhes { get; set; }

        /// <summary>
        /// Loads the statement once per component instance. Order matters: the route values are
        /// normalized first, then the items are fetched (which may resolve Id from 0), and only
        /// then is the consolidated-store lookup run with that resolved Id. Any exception is shown
        /// as a toast naming the event, and the finally block always hides the progress bar.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                // Example: the route segment "I" gives "Individual", and "C" or any other text
                // gives "Consolidado". The rewritten word is shown in the header and tested
                // further down.
                Tipo = Tipo == "I" ? "Individual" : "Consolidado";

                // Converts the route's 0 into null, so the API call receives "no data entry"
                // instead of an identifier of 0.
                EntradaDadoId = EntradaDadoId == 0 ? null : EntradaDadoId;
                var cresult = await _demonstraticoGerencialApiService.GetAsync(Id, EntradaDadoId);

                if (cresult.IsSuccess)
                {
                    // When the route carried Id 0, the first item's DemonstrativoGerencialId is
                    // adopted. For example, items returned with DemonstrativoGerencialId 57 make
                    // Id 57 for all later calls. An empty result leaves Id at 0 through
                    // FirstOrDefault.
                    if (Id == 0)
                    {
                        Id = cresult.Value.Select(x => x.DemonstrativoGerencialId).FirstOrDefault();
                    }

                    // Both lists come from the same result. Every item lands in exactly one of
                    // them, split on whether Tipo equals "CA", so a mixed list of CS, GA, GT and
                    // CA items puts the CS, GA and GT rows in Data and the CA rows in
                    // DataAnalitico.
                    Data = cresult.Value.Where(x => x.Tipo != "CA").ToList();

                    DataAnalitico = cresult.Value.Where(x => x.Tipo == "CA").ToList();
                }
                else
                {
                    // On failure the grid lists stay null. The toast title comes from
                    // Conversion.CodeInTitle, with an empty string when that returns null, and its
                    // level is mapped from the status code.
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(cresult.StatusCode) ?? "", cresult.Message, Conversion.CodeInToastLevel(cresult.StatusCode));
                }

                // Runs even when the item fetch failed, because it only depends on Tipo and Id. In
                // that case the lookup uses the route Id, or 0 if none was resolved.
                if (Tipo == "Consolidado")
                {
                    // The "E" argument is passed as is. The returned text replaces the header's
                    // store label.
                    var lojaResult = await _entradaDadoApiService.GetLojasConsolidadasAsync(Id, "E");

                    if (lojaResult.IsSuccess)
                    {
                        NumeroLoja = lojaResult.Value;
                    }
                    else
                    {
                        // Unlike the item-fetch failure, this toast titles itself with the raw
                        // status code instead of the converted title.
                        _notificationAppService.ShowToast($"Status Code: {lojaResult.StatusCode}", lojaResult.Message, Conversion.CodeInToastLevel(lojaResult.StatusCode));
                    }

                }

            }
            catch (Exception ex)
            {
                // The message embeds HTML breaks and bold tags, the inner exception's text and the
                // event name, so a toast can be traced to the lifecycle step that failed.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.Erro);
            }
            finally
            {
                progressBar = false;
            }
        }

        /// <summary>
        /// Styles main-grid rows by their Tipo as each row is bound. CS rows get emphasis only. GA
        /// and GT rows also get "e-nodetail", which the style block at the end of the page uses to
        /// disable and hide the detail expand toggle, so those rows cannot be expanded. Other types
        /// get no class.
        /// </summary>
        void RowBound(RowDataBoundEventArgs<DemonstrativoGerencialItemOutputDTO> args)
        {
            if (args.Data.Tipo == "CS")
            {
                args.Row.AddClass(new string[] { "format-condition-cs" });
            }
            else if (args.Data.Tipo == "GA")
            {
                args.Row.AddClass(new string[] { "format-condition-ga e-nodetail" });
            }
            else if (args.Data.Tipo == "GT")
            {
                args.Row.AddClass(new string[] { "format-condition-gt e-nodetail" });
            }
        }

        /// <summary>
        /// Runs for every cell. It highlights only the "% A.V." cell, and only when the row's KPI
        /// percentage exceeds its vertical-analysis percentage. Example: PercentualKpi 12.5 and
        /// PercentualAnaliseVertical 10 adds "format-condition-kpi". Equal values, 10 and 10, add
        /// nothing.
        /// </summary>
        void CustomizeCell(QueryCellInfoEventArgs<DemonstrativoGerencialItemOutputDTO> args)
        {
            if (args.Column.Field == "PercentualAnaliseVertical" && args.Data.PercentualKpi > args.Data.PercentualAnaliseVertical)
            {
                args.Cell.AddClass(new string[] { "format-condition-kpi" });
            }
        }

        /// <summary>
        /// Builds the filter the detail grid applies to DataAnalitico for one parent row. It always
        /// matches the parent's SubGrupo, and while zero hiding is on it also drops rows whose
        /// ValorRealizado is 0. Example: parent SubGrupo 3 with hiding on keeps only SubGrupo 3
        /// rows with a non-zero realized value. The toggle re-renders the page, so open detail
        /// grids receive the new query.
        /// </summary>
        Syncfusion.Blazor.Data.Query DetalhesQuery(DemonstrativoGerencialItemOutputDTO value)
        {
            if (SelectedPrintOcultar)
            {
                return new Syncfusion.Blazor.Data.Query().Where("SubGrupo", "equal", value.SubGrupo).Where("ValorRealizado", "notequal", 0);
            }

            return new Syncfusion.Blazor.Data.Query().Where("SubGrupo", "equal", value.SubGrupo);
        }

        /// <summary>
        /// Handles the "Detalhes" command in a detail-grid row. A row with a realized value of 0
        /// skips the API call and shows a warning toast. Otherwise the entries for that row's
        /// statement and plan-account pair are fetched and the modal is opened, even if the fetch
        /// did not succeed.
        /// </summary>
        async Task OnCommandClicked(CommandClickEventArgs<DemonstrativoGerencialItemOutputDTO> args)
        {
            if (args.RowData.ValorRealizado != 0)
            {
                // The row's own DemonstrativoGerencialId is used here, not the page's Id, together
                // with its PlanoContaId read through .Value.
                var result = await _entradaDadoApiService.GetGerencialItemAsync(args.RowData.DemonstrativoGerencialId, args.RowData.PlanoContaId.Value);

                if (result.IsSuccess)
                {
                    DataDetalhes = result.Value;
                }

                IsDetalhesVisible = true;
            }
            else
            {
                _notificationAppService.ShowToast("Aviso", "Não há detalhes para exibir.", Domain.Enums.EToastLevel.Aviso);
            }
        }

        /// <summary>
        /// Label and icon of the toolbar toggle. They start in the "hide" state, matching
        /// SelectedPrintOcultar's default of false, and BtOcultarDadosClick keeps the two in step.
        /// </summary>
        private string btOcultarText = "Ocultar Dados Zerado";

        private string btOcultarIcon = "bar bar-ocultar";

        /// <summary>
        /// Flips zero hiding and updates the button to offer the opposite action. Trace from the
        /// default: the flag is false, so the text becomes "Exibir Dados Zerado" and the icon "bar
        /// bar-reexibir", then the flag becomes true. A second click restores the "Ocultar" text
        /// and icon and sets the flag false. The label is chosen before the flip, so each branch
        /// describes the state after it.
        /// </summary>
        private void BtOcultarDadosClick()
        {
            try
            {
                if (SelectedPrintOcultar == false)
                {
                    btOcultarText = "Exibir Dados Zerado";
                    btOcultarIcon = "bar bar-reexibir";
                }
                else
                {
                    btOcultarText = "Ocultar Dados Zerado";
                    btOcultarIcon = "bar bar-ocultar";
                }

                SelectedPrintOcultar = !SelectedPrintOcultar;
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtOcultarDadosClick", Domain.Enums.EToastLevel.Erro);
            }
        }

        #region Imprimir

        /// <summary>
        /// Export format sent in the export URL. It starts as "xlsx", which equals the Excel radio
        /// button's Value, so that option appears selected. The PDF radio sets it to "pdf".
        /// </summary>
        string formatValue = "xlsx";

        /// <summary>
        /// Confirms printing by opening the report address in a new browser window. Everything the
        /// report needs travels in the query string: the layout code, Id, the user's company and
        /// the user's id. The finally block closes the dialog whether the open succeeded or threw.
        /// </summary>
        async Task BtImprimirConfirmarClick()
        {
            try
            {
                var ReportUrl = _configuration["ReportUrl"];

                var authenticatedUser = await _authorizeProvider.GetAuthenticatedUser();
                var EmpresaId = authenticatedUser.EmpresaId;
                var UsuarioId = authenticatedUser.UserId;

                // Layout codes: not analytic gives "DRES", analytic with zero hiding gives
                // "DREAZ", and analytic without it gives "DREA". Zero hiding is ignored for the
                // synthetic layout, so a flag left on by the toolbar toggle still yields "DRES".
                var Layout = "DRE" + (SelectedPrintAnalitico ? (SelectedPrintOcultar ? "AZ" : "A") : "S");

                // Example: ReportUrl "base/", analytic on, hiding off, Id 12, company 3 and user 5
                // open "base/?report=DREA&id=12&eid=3&uid=5". The query string is appended
                // directly to ReportUrl.
                await _js.InvokeVoidAsync("window.open", $"{ReportUrl}?report={Layout}&id={Id}&eid={EmpresaId}&uid={UsuarioId}");
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtImprimirConfirmarClick", Domain.Enums.EToastLevel.Erro);
            }
            finally
            {
                DgImprimir.Ocultar();
            }
        }

        /// <summary>
        /// Closes the print dialog without opening anything. The checkbox choices stay in the
        /// shared flags.
        /// </summary>
        void BtImprimirCancelarClick()
        {
            DgImprimir.Ocultar();
        }

        /// <summary>
        /// Same flow as printing, but the path has "Export.aspx" appended to ReportUrl and the
        /// chosen format is added. With the same inputs as the print example and PDF chosen, it
        /// opens "base/Export.aspx?report=DREA&amp;id=12&amp;eid=3&amp;uid=5&amp;format=pdf".
        /// ReportUrl therefore needs a trailing separator for the export path to join correctly.
        /// </summary>
        async Task BtExportarConfirmarClick()
        {
            try
            {
                var ReportUrl = _configuration["ReportUrl"];

                var authenticatedUser = await _authorizeProvider.GetAuthenticatedUser();
                var EmpresaId = authenticatedUser.EmpresaId;
                var UsuarioId = authenticatedUser.UserId;

                var Layout = "DRE" + (SelectedPrintAnalitico ? (SelectedPrintOcultar ? "AZ" : "A") : "S");

                await _js.InvokeVoidAsync("window.open", $"{ReportUrl}Export.aspx?report={Layout}&id={Id}&eid={EmpresaId}&uid={UsuarioId}&format={formatValue}");
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtExportarConfirmarClick", Domain.Enums.EToastLevel.Erro);
            }
            finally
            {
                DgExportar.Ocultar();
            }
        }

        /// <summary>
        /// Closes the export dialog only. formatValue and the shared flags keep their last values
        /// for the next time it opens.
        /// </summary>
        void BtExportarCancelarClick()
        {
            DgExportar.Ocultar();
        }

        #endregion

        #region render

        /// <summary>
        /// Builds the page by hand with the render-tree builder. Each sequence number must stay a
        /// fixed literal that rises through the method, because Blazor diffs renders by these
        /// numbers. Renumbering, or computing them at run time, disturbs the diff and can rebuild
        /// or mismatch child components. Nested fragments get their own builder variables, and
        /// their numbers continue the same sequence.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "breadcrumb-page");
                __builder.OpenElement(2, "span");
                // The header reads "Demonstrativo Gerencial | Tipo: … | Loja: … | Período: …". It
                // shows the values as initialization left them: the rewritten Tipo word, and the
                // store list for consolidated views.
                __builder.AddMarkupContent(3, "<b>Demonstrativo Gerencial</b> | Tipo: ");
                    __builder.OpenElement(4, "b");
                    __builder.AddContent(5, Tipo);
                    __builder.CloseElement();
                    __builder.AddContent(6, " | Loja: ");
                    __builder.OpenElement(7, "b");
                    __builder.AddContent(8, NumeroLoja);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(9, " | Período: ");
                    __builder.OpenElement(10, "b");
                    // The period format depends on the current culture. For example, March of a
                    // given year renders its abbreviated month name followed by the four-digit
                    // year.
                    __builder.AddContent(11, Periodo.ToString("MMM yyyy"));
                    __builder.CloseElement();
                __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(12, "\n\n");

            // Exibir follows progressBar, which is true while initialization awaits its API calls.
            // Blazor renders during those awaits, so the bar is visible while loading.
            __builder.OpenComponent<ProgressBar>(13);
            __builder.AddComponentParameter(14, "Exibir", progressBar);
            __builder.CloseComponent();
            __builder.AddMarkupContent(15, "\n\n");

            // Export confirmation dialog. Cancel and confirm are wired to the export handlers, and
            // the body holds the format radios and the two layout checkboxes, all bound two-way to
            // page state.
            __builder.OpenComponent<DialogBox>(16);
            __builder.AddComponentParameter(17, "Tipo", Domain.Enums.EDialogBoxType.Exportar);
            __builder.AddComponentParameter(18, "Titulo", "Exportar");
            __builder.AddComponentParameter(19, "OnCancelarClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, BtExportarCancelarClick));
            __builder.AddComponentParameter(20, "OnConfirmarClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, BtExportarConfirmarClick));
            __builder.AddAttribute(21, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(22, "div");
                __builder2.AddAttribute(23, "class", "text-center fs-6 fw-bold");
                    __builder2.OpenElement(24, "p");
                    __builder2.AddContent(25, "Exportar Demontrativo Gerencial ");
                    // "d4" pads the Id to four digits, so Id 7 reads "0007".
                    __builder2.AddContent(26, Id.ToString("d4"));
                    __builder2.AddContent(27, "?");
                    __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(28, "\n    ");
                __builder2.OpenElement(29, "div");
                __builder2.AddAttribute(30, "class", "row mb-2");
                    // Both radio buttons share the group name "formato" and bind Checked to
                    // formatValue. Picking one writes its Value, "xlsx" or "pdf", into
                    // formatValue.
                    __builder2.OpenComponent<SfRadioButton<string>>(31);
                    __builder2.AddComponentParameter(32, "Label", "Exportar para Excel");
                    __builder2.AddComponentParameter(33, "Name", "formato");
                    __builder2.AddComponentParameter(34, "Value", "xlsx");
                    __builder2.AddComponentParameter(35, "Checked", formatValue);
                    __builder2.AddComponentParameter(36, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => formatValue = __value, formatValue)));
                    __builder2.AddComponentParameter(37, "CheckedExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => formatValue));
                    __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(38, "\n    ");
                __builder2.OpenElement(39, "div");
                __builder2.AddAttribute(40, "class", "row mb-4");
                    __builder2.OpenComponent<SfRadioButton<string>>(41);
                    __builder2.AddComponentParameter(42, "Label", "Exportar para Pdf");
                    __builder2.AddComponentParameter(43, "Name", "formato");
                    __builder2.AddComponentParameter(44, "Value", "pdf");
                    __builder2.AddComponentParameter(45, "Checked", formatValue);
                    __builder2.AddComponentParameter(46, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => formatValue = __value, formatValue)));
                    __builder2.AddComponentParameter(47, "CheckedExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => formatValue));
                    __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(48, "\n    ");
                __builder2.OpenElement(49, "div");
                __builder2.AddAttribute(50, "class", "row mb-2");
                    __builder2.OpenComponent<SfCheckBox<bool>>(51);
                    __builder2.AddComponentParameter(52, "Label", "Layout Analítico?");
                    __builder2.AddComponentParameter(53, "LabelPosition", Syncfusion.Blazor.Buttons.LabelPosition.After);
                    __builder2.AddComponentParameter(54, "Checked", SelectedPrintAnalitico);
                    __builder2.AddComponentParameter(55, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SelectedPrintAnalitico = __value, SelectedPrintAnalitico)));
                    __builder2.AddComponentParameter(56, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => SelectedPrintAnalitico));
                    __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(57, "\n    ");
                __builder2.OpenElement(58, "div");
                __builder2.AddAttribute(59, "class", "row");
                    __builder2.OpenComponent<SfCheckBox<bool>>(60);
                    __builder2.AddComponentParameter(61, "Label", "Ocultar Conta com Valor Zerado?");
                    // The zero-hiding checkbox is disabled while the analytic layout is off.
                    // Disabling does not clear SelectedPrintOcultar, which the layout code ignores
                    // in that case anyway.
                    __builder2.AddComponentParameter(62, "Disabled", !SelectedPrintAnalitico);
                    __builder2.AddComponentParameter(63, "LabelPosition", Syncfusion.Blazor.Buttons.LabelPosition.After);
                    __builder2.AddComponentParameter(64, "Checked", SelectedPrintOcultar);
                    __builder2.AddComponentParameter(65, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SelectedPrintOcultar = __value, SelectedPrintOcultar)));
                    __builder2.AddComponentParameter(66, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => SelectedPrintOcultar));
                    __builder2.CloseComponent();
                __builder2.CloseElement();
            }));
            // Stores the rendered dialog in DgExportar after it is created. The export handlers
            // and the toolbar button reach the dialog through this field.
            __builder.AddComponentReferenceCapture(67, __value => DgExportar = (DialogBox)__value);
            __builder.CloseComponent();
            __builder.AddMarkupContent(68, "\n\n");

            // Print confirmation dialog. Its checkboxes bind to the same two properties as the
            // export dialog, so both dialogs always show the same layout choices.
            __builder.OpenComponent<DialogBox>(69);
            __builder.AddComponentParameter(70, "Tipo", Domain.Enums.EDialogBoxType.Imprimir);
            __builder.AddComponentParameter(71, "Titulo", "Confirma Impressão?");
            __builder.AddComponentParameter(72, "OnCancelarClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, BtImprimirCancelarClick));
            __builder.AddComponentParameter(73, "OnConfirmarClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, BtImprimirConfirmarClick));
            __builder.AddAttribute(74, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(75, "div");
                __builder2.AddAttribute(76, "class", "text-center fs-6 fw-bold");
                    __builder2.OpenElement(77, "p");
                    __builder2.AddContent(78, "Imprimir Demontrativo Gerencial ");
                    __builder2.AddContent(79, Id.ToString("d4"));
                    __builder2.AddContent(80, "?");
                    __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(81, "\n    ");
                __builder2.OpenElement(82, "div");
                __builder2.AddAttribute(83, "class", "row mb-2");
                    __builder2.OpenComponent<SfCheckBox<bool>>(84);
                    __builder2.AddComponentParameter(85, "Label", "Layout Analítico?");
                    __builder2.AddComponentParameter(86, "LabelPosition", Syncfusion.Blazor.Buttons.LabelPosition.After);
                    __builder2.AddComponentParameter(87, "Checked", SelectedPrintAnalitico);
                    __builder2.AddComponentParameter(88, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SelectedPrintAnalitico = __value, SelectedPrintAnalitico)));
                    __builder2.AddComponentParameter(89, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => SelectedPrintAnalitico));
                    __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(90, "\n    ");
                __builder2.OpenElement(91, "div");
                __builder2.AddAttribute(92, "class", "row");
                    __builder2.OpenComponent<SfCheckBox<bool>>(93);
                    __builder2.AddComponentParameter(94, "Label", "Ocultar Conta com Valor Zerado?");
                    __builder2.AddComponentParameter(95, "Disabled", !SelectedPrintAnalitico);
                    __builder2.AddComponentParameter(96, "LabelPosition", Syncfusion.Blazor.Buttons.LabelPosition.After);
                    __builder2.AddComponentParameter(97, "Checked", SelectedPrintOcultar);
                    __builder2.AddComponentParameter(98, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SelectedPrintOcultar = __value, SelectedPrintOcultar)));
                    __builder2.AddComponentParameter(99, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => SelectedPrintOcultar));
                    __builder2.CloseComponent();
                __builder2.CloseElement();
            }));
            // Captures the print dialog into DgImprimir, which the print handlers close through
            // its Ocultar method.
            __builder.AddComponentReferenceCapture(100, __value => DgImprimir = (DialogBox)__value);
            __builder.CloseComponent();
            __builder.AddMarkupContent(101, "\n\n");

            __builder.OpenElement(102, "div");
            __builder.AddAttribute(103, "class", "toolbar-container");
                __builder.OpenComponent<SfToolbar>(104);
                __builder.AddComponentParameter(105, "Width", "100%");
                __builder.AddAttribute(106, "ChildContent", (RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<ToolbarItems>(107);
                    __builder2.AddAttribute(108, "ChildContent", (RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<ToolbarItem>(109);
                        __builder3.AddComponentParameter(110, "TooltipText", "Voltar");
                        __builder3.AddAttribute(111, "Template", (RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<SfButton>(112);
                            __builder4.AddComponentParameter(113, "CssClass", "e-outline e-custom");
                            __builder4.AddComponentParameter(114, "IconCss", "bar bar-voltar");
                            // Goes back one entry in the browser history instead of navigating to
                            // a fixed route, so the user returns to whichever page opened this
                            // one.
                            __builder4.AddComponentParameter(115, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => _js.InvokeVoidAsync("history.go", -1)));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(116, "\n            ");
                        __builder3.OpenComponent<ToolbarItem>(117);
                        __builder3.AddComponentParameter(118, "TooltipText", "Ocultar ou Exibir dados com valor zerado");
                        __builder3.AddAttribute(119, "Template", (RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<SfButton>(120);
                            __builder4.AddComponentParameter(121, "CssClass", "e-outline e-custom");
                            // Icon and label are read from the fields BtOcultarDadosClick updates.
                            // After each click Blazor re-renders, and the button shows the action
                            // that is now available.
                            __builder4.AddComponentParameter(122, "IconCss", btOcultarIcon);
                            __builder4.AddComponentParameter(123, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, BtOcultarDadosClick));
                            __builder4.AddAttribute(124, "ChildContent", (RenderFragment)((__builder5) => {
                                __builder5.AddContent(125, btOcultarText);
                            }));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(126, "            \n            ");
                        __builder3.OpenComponent<ToolbarItem>(127);
                        __builder3.AddComponentParameter(128, "TooltipText", "Exporta xlsx e pdf");
                        __builder3.AddAttribute(129, "Template", (RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<SfButton>(130);
                            __builder4.AddComponentParameter(131, "CssClass", "e-outline e-custom");
                            __builder4.AddComponentParameter(132, "IconCss", "bar bar-exportar");
                            // Hands the captured dialog's Exibir method to the button, so clicking
                            // opens the export confirmation instead of exporting straight away.
                            __builder4.AddComponentParameter(133, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, DgExportar.Exibir));
                            __builder4.AddAttribute(134, "ChildContent", (RenderFragment)((__builder5) => {
                                __builder5.AddContent(135, "Exportar");
                            }));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(136, "\n            ");
                        __builder3.OpenComponent<ToolbarItem>(137);
                        __builder3.AddComponentParameter(138, "TooltipText", "Imprimir");
                        __builder3.AddAttribute(139, "Template", (RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<SfButton>(140);
                            __builder4.AddComponentParameter(141, "CssClass", "e-outline e-custom");
                            __builder4.AddComponentParameter(142, "IconCss", "bar bar-imprimir");
                            // Opens the print confirmation through the captured dialog's Exibir,
                            // so the layout checkboxes can be reviewed before the report window
                            // opens.
                            __builder4.AddComponentParameter(143, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, DgImprimir.Exibir));
                            __builder4.AddAttribute(144, "ChildContent", (RenderFragment)((__builder5) => {
                                __builder5.AddContent(145, "Imprimir");
                            }));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(146, "\n            ");
                        __builder3.OpenComponent<ToolbarItem>(147);
                        __builder3.AddComponentParameter(148, "TooltipText", "Ajuda");
                        __builder3.AddComponentParameter(149, "Align", ItemAlign.Right);
                        __builder3.AddAttribute(150, "Template", (RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<SfButton>(151);
                            __builder4.AddComponentParameter(152, "CssClass", "e-outline e-custom");
                            __builder4.AddComponentParameter(153, "IconCss", "bar bar-ajuda");
                            // Opens the help page in a new window through window.open.
                            __builder4.AddComponentParameter(154, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => _js.InvokeVoidAsync("window.open", "https://ajuda.example/?docs=demonstrativo-resultado-gerencial")));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(155, "\n\n");

            __builder.OpenElement(156, "div");
            __builder.AddAttribute(157, "class", "grid-container");
                // Main grid, bound to the non-"CA" rows. Row styling and the KPI cell highlight
                // come from the RowDataBound and QueryCellInfo handlers wired below, and each
                // expandable row renders its own child grid through the DetailTemplate.
                __builder.OpenComponent<SfGrid<DemonstrativoGerencialItemOutputDTO>>(158);
                __builder.AddComponentParameter(159, "DataSource", Data);
                __builder.AddComponentParameter(160, "Height", "calc(100vh - 205px) !important");
                __builder.AddComponentParameter(161, "Width", "100%");
                __builder.AddComponentParameter(162, "RowHeight", 50D);
                __builder.AddComponentParameter(163, "AllowFiltering", true);
                __builder.AddComponentParameter(164, "AllowReordering", false);
                __builder.AddComponentParameter(165, "AllowResizing", true);
                __builder.AddComponentParameter(166, "AllowSelection", false);
                __builder.AddComponentParameter(167, "AllowSorting", false);
                __builder.AddComponentParameter(168, "AllowPaging", true);
                __builder.AddComponentParameter(169, "IsResponsive", false);
                __builder.AddComponentParameter(170, "ChildContent", (RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<GridSelectionSettings>(171);
                    __builder2.AddComponentParameter(172, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Row);
                    __builder2.AddComponentParameter(173, "Type", SelectionType.Single);
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(174, "\n        ");
                    __builder2.OpenComponent<GridEvents<DemonstrativoGerencialItemOutputDTO>>(175);
                    // RowDataBound styles rows and QueryCellInfo styles cells. Both run as the
                    // grid binds the data, so the classes are applied again whenever the rows are
                    // rebuilt.
                    __builder2.AddComponentParameter(176, "RowDataBound", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<RowDataBoundEventArgs<DemonstrativoGerencialItemOutputDTO>>(this, RowBound));
                    __builder2.AddComponentParameter(177, "QueryCellInfo", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<QueryCellInfoEventArgs<DemonstrativoGerencialItemOutputDTO>>(this, CustomizeCell));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(178, "\n        ");
                    __builder2.OpenComponent<GridColumns>(179);
                    __builder2.AddAttribute(180, "ChildContent", (RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<GridColumn>(181);
                        // Item is the hidden primary key of the main grid's rows. It never appears
                        // as a column.
                        __builder3.AddComponentParameter(182, "Field", "Item");
                        __builder3.AddComponentParameter(183, "IsPrimaryKey", true);
                        __builder3.AddComponentParameter(184, "Visible", false);
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(185, "\n            ");
                        __builder3.OpenComponent<GridColumn>(186);
                        __builder3.AddComponentParameter(187, "Field", "PlanoConta");
                        __builder3.AddComponentParameter(188, "HeaderText", "DEMONSTRATIVO RESULTADO GERENCIAL");
                        __builder3.AddComponentParameter(189, "Width", "600");
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(190, "            \n            ");
                        __builder3.OpenComponent<GridColumn>(191);
                        __builder3.AddComponentParameter(192, "Field", "ValorRealizado");
                        __builder3.AddComponentParameter(193, "HeaderText", "Vlr. Realizado");
                        __builder3.AddComponentParameter(194, "Format", "n2");
                        __builder3.AddComponentParameter(195, "Width", "140");
                        __builder3.AddComponentParameter(196, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                        __builder3.AddComponentParameter(197, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(198, "\n            ");
                        __builder3.OpenComponent<GridColumn>(199);
                        __builder3.AddComponentParameter(200, "Field", "PercentualAnaliseVertical");
                        __builder3.AddComponentParameter(201, "HeaderText", "% A.V.");
                        __builder3.AddComponentParameter(202, "Format", "n2");
                        __builder3.AddComponentParameter(203, "Width", "100");
                        __builder3.AddComponentParameter(204, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                        __builder3.AddComponentParameter(205, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                        // Replaces the cell's default display with the raw value followed by a
                        // percent sign. The span writes the value through AddContent's own string
                        // conversion rather than the column's "n2" Format, and the value is not
                        // scaled, so 12.5 shows as "12.5%".
                        __builder3.AddAttribute(206, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                            var item = context as DemonstrativoGerencialItemOutputDTO;
                            __builder4.OpenElement(207, "span");
                            __builder4.AddContent(208, item.PercentualAnaliseVertical);
                            __builder4.AddContent(209, "%");
                            __builder4.CloseElement();
                        }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(210, "\n            ");
                        __builder3.OpenComponent<GridColumn>(211);
                        __builder3.AddComponentParameter(212, "Field", "PercentualKpi");
                        __builder3.AddComponentParameter(213, "HeaderText", "% KPI");
                        __builder3.AddComponentParameter(214, "Format", "n2");
                        __builder3.AddComponentParameter(215, "MinWidth", "100");
                        __builder3.AddComponentParameter(216, "AutoFit", true);
                        __builder3.AddComponentParameter(217, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                        __builder3.AddComponentParameter(218, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                        // Same percent rendering as the vertical-analysis column. The value is
                        // shown as stored with "%" appended, so a KPI of 8 displays "8%".
                        __builder3.AddAttribute(219, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                            var item = context as DemonstrativoGerencialItemOutputDTO;
                            __builder4.OpenElement(220, "span");
                            __builder4.AddContent(221, item.PercentualKpi);
                            __builder4.AddContent(222, "%");
                            __builder4.CloseElement();
                        }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(223, "\n            ");
                        __builder3.OpenComponent<GridColumn>(224);
                        __builder3.AddComponentParameter(225, "Field", "ValorKpi");
                        __builder3.AddComponentParameter(226, "HeaderText", "Vlr. KPI");
                        __builder3.AddComponentParameter(227, "Format", "n2");
                        __builder3.AddComponentParameter(228, "Width", "120");
                        __builder3.AddComponentParameter(229, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                        __builder3.AddComponentParameter(230, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(231, "\n            ");
                        __builder3.OpenComponent<GridColumn>(232);
                        __builder3.AddComponentParameter(233, "Field", "ValorDiferenca");
                        __builder3.AddComponentParameter(234, "HeaderText", "Vlr. Diferença");
                        __builder3.AddComponentParameter(235, "Format", "n2");
                        __builder3.AddComponentParameter(236, "Width", "120");
                        __builder3.AddComponentParameter(237, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                        __builder3.AddComponentParameter(238, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(239, "\n        ");
                    __builder2.OpenComponent<GridTemplates>(240);
                    // Renders a child grid for each expanded parent row. Every child grid is bound
                    // to the whole DataAnalitico list and narrowed by DetalhesQuery to the
                    // parent's SubGrupo, with zero rows removed while hiding is on. GA and GT
                    // parents cannot be expanded because of the "e-nodetail" class.
                    __builder2.AddAttribute(241, "DetailTemplate", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder3) => {
                        var item = context as DemonstrativoGerencialItemOutputDTO;
                        __builder3.OpenComponent<SfGrid<DemonstrativoGerencialItemOutputDTO>>(242);
                        __builder3.AddComponentParameter(243, "DataSource", (IEnumerable<DemonstrativoGerencialItemOutputDTO>)DataAnalitico);
                        // The query is rebuilt on every render, so toggling zero hiding updates
                        // child grids that are already expanded without reloading any data.
                        __builder3.AddComponentParameter(244, "Query", DetalhesQuery(item));
                        __builder3.AddComponentParameter(245, "AllowPaging", false);
                        __builder3.AddAttribute(246, "ChildContent", (RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<GridEvents<DemonstrativoGerencialItemOutputDTO>>(247);
                            // The command button in each child row raises CommandClicked, which
                            // OnCommandClicked turns into the details fetch and modal.
                            __builder4.AddComponentParameter(248, "CommandClicked", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<CommandClickEventArgs<DemonstrativoGerencialItemOutputDTO>>(this, OnCommandClicked));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(249, "\n                        ");
                            __builder4.OpenComponent<GridColumns>(250);
                            __builder4.AddAttribute(251, "ChildContent", (RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<GridColumn>(252);
                                __builder5.AddComponentParameter(253, "Field", "PlanoConta");
                                __builder5.AddComponentParameter(254, "HeaderText", "Descrição");
                                __builder5.AddComponentParameter(255, "Width", "500");
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(256, "            \n                            ");
                                __builder5.OpenComponent<GridColumn>(257);
                                __builder5.AddComponentParameter(258, "Field", "ValorRealizado");
                                __builder5.AddComponentParameter(259, "HeaderText", "Vlr. Realizado");
                                __builder5.AddComponentParameter(260, "Format", "n2");
                                __builder5.AddComponentParameter(261, "Width", "120");
                                __builder5.AddComponentParameter(262, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                                __builder5.AddComponentParameter(263, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(264, "\n                            ");
                                __builder5.OpenComponent<GridColumn>(265);
                                __builder5.AddComponentParameter(266, "Field", "PercentualAnaliseVertical");
                                __builder5.AddComponentParameter(267, "HeaderText", "% A.V.");
                                __builder5.AddComponentParameter(268, "Format", "n2");
                                __builder5.AddComponentParameter(269, "Width", "100");
                                __builder5.AddComponentParameter(270, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                                __builder5.AddComponentParameter(271, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(272, "\n                            ");
                                __builder5.OpenComponent<GridColumn>(273);
                                __builder5.AddComponentParameter(274, "HeaderText", "Detalhes");
                                __builder5.AddComponentParameter(275, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                                __builder5.AddComponentParameter(276, "Width", "150");
                                __builder5.AddAttribute(277, "ChildContent", (RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<GridCommandColumns>(278);
                                    __builder6.AddAttribute(279, "ChildContent", (RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<GridCommandColumn>(280);
                                        // A single command button per row. Its CSS classes only
                                        // set appearance, and its click is handled by the grid's
                                        // CommandClicked event.
                                        __builder7.AddComponentParameter(281, "ButtonOption", new CommandButtonOptions() { CssClass = "e-outline e-custom e-success", IconCss = "icon-grid icon-grid-bt-detalhar" });
                                        __builder7.AddComponentParameter(282, "Title", "Detalhes");
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                }));
                __builder.AddComponentReferenceCapture(283, __value => Grid = (SfGrid<DemonstrativoGerencialItemOutputDTO>)__value);
                __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(284, "\n\n");

            // Modal with the entries behind one account. Visible is bound to IsDetalhesVisible,
            // and VisibleChanged writes back into it when the close icon is used, so the next
            // command click can reopen the modal.
            __builder.OpenComponent<SfDialog>(285);
            __builder.AddComponentParameter(286, "ShowCloseIcon", true);
            __builder.AddComponentParameter(287, "IsModal", true);
            __builder.AddComponentParameter(288, "Width", "90%");
            __builder.AddComponentParameter(289, "ZIndex", 10000D);
            __builder.AddComponentParameter(290, "Visible", IsDetalhesVisible);
            __builder.AddComponentParameter(291, "VisibleChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => IsDetalhesVisible = __value, IsDetalhesVisible)));
            __builder.AddAttribute(292, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<DialogTemplates>(293);
                __builder2.AddAttribute(294, "Header", (RenderFragment)((__builder3) => {
                    __builder3.AddContent(295, "Detalhes");
                }));
                __builder2.AddAttribute(296, "Content", (RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<SfGrid<DadoGerencialOutputDTO>>(297);
                    // Shows whatever the last successful fetch stored. Before any command click
                    // the source is null and the grid is empty.
                    __builder3.AddComponentParameter(298, "DataSource", DataDetalhes);
                    __builder3.AddComponentParameter(299, "Height", "550");
                    __builder3.AddComponentParameter(300, "Width", "100%");
                    __builder3.AddComponentParameter(301, "AllowFiltering", true);
                    __builder3.AddComponentParameter(302, "AllowResizing", true);
                    __builder3.AddComponentParameter(303, "AllowSorting", true);
                    __builder3.AddComponentParameter(304, "AllowPaging", true);
                    __builder3.AddComponentParameter(305, "IsResponsive", true);
                    __builder3.AddComponentParameter(306, "EnableHover", true);
                    __builder3.AddComponentParameter(307, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<GridSelectionSettings>(308);
                        __builder4.AddComponentParameter(309, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Cell);
                        __builder4.AddComponentParameter(310, "Type", SelectionType.Single);
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(311, "\n                ");
                        __builder4.OpenComponent<GridFilterSettings>(312);
                        // Excel-style filtering is the default for this grid. Individual columns
                        // below override the operator, and some override the filter type, or turn
                        // filtering off.
                        __builder4.AddComponentParameter(313, "Type", Syncfusion.Blazor.Grids.FilterType.Excel);
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(314, "\n                ");
                        __builder4.OpenComponent<GridPageSettings>(315);
                        // Shows fifty entries per page. The aggregates below summarize the bound
                        // data.
                        __builder4.AddComponentParameter(316, "PageSize", 50);
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(317, "\n                ");
                        __builder4.OpenComponent<GridColumns>(318);
                        __builder4.AddAttribute(319, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<GridColumn>(320);
                            __builder5.AddComponentParameter(321, "Field", "Item");
                            __builder5.AddComponentParameter(322, "HeaderText", "Item");
                            __builder5.AddComponentParameter(323, "Width", "80");
                            __builder5.AddComponentParameter(324, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            __builder5.AddComponentParameter(325, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            // "d6" zero-pads the item number, so 42 shows as "000042".
                            __builder5.AddComponentParameter(326, "Format", "d6");
                            __builder5.AddComponentParameter(327, "AllowFiltering", false);
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(328, "\n                    ");
                            __builder5.OpenComponent<GridColumn>(329);
                            __builder5.AddComponentParameter(330, "Field", "NumeroLoja");
                            __builder5.AddComponentParameter(331, "HeaderText", "Loja");
                            __builder5.AddComponentParameter(332, "Width", "80");
                            __builder5.AddComponentParameter(333, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            __builder5.AddComponentParameter(334, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            // The store filter matches on a substring, so typing part of a store
                            // number finds it anywhere in the value.
                            __builder5.AddComponentParameter(335, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.Contains });
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(336, "\n                    ");
                            __builder5.OpenComponent<GridColumn>(337);
                            __builder5.AddComponentParameter(338, "Field", "Entrada");
                            __builder5.AddComponentParameter(339, "HeaderText", "Entrada");
                            __builder5.AddComponentParameter(340, "Width", "70");
                            __builder5.AddComponentParameter(341, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            __builder5.AddComponentParameter(342, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            __builder5.AddComponentParameter(343, "AllowFiltering", false);
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(344, "\n                    ");
                            __builder5.OpenComponent<GridColumn>(345);
                            __builder5.AddComponentParameter(346, "Field", "PessoaId");
                            __builder5.AddComponentParameter(347, "HeaderText", "ID");
                            __builder5.AddComponentParameter(348, "Format", "d4");
                            __builder5.AddComponentParameter(349, "Width", "60");
                            __builder5.AddComponentParameter(350, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            __builder5.AddComponentParameter(351, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            __builder5.AddComponentParameter(352, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.Contains });
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(353, "\n                    ");
                            __builder5.OpenComponent<GridColumn>(354);
                            __builder5.AddComponentParameter(355, "Field", "Nome");
                            __builder5.AddComponentParameter(356, "HeaderText", "Cliente/Fornec.");
                            __builder5.AddComponentParameter(357, "Width", "180");
                            // The name column uses a checkbox list filter whose search matches
                            // from the start of the text. This overrides the grid's Excel default
                            // for this column only.
                            __builder5.AddComponentParameter(358, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.StartsWith, Type = Syncfusion.Blazor.Grids.FilterType.CheckBox });
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(359, "\n                    ");
                            __builder5.OpenComponent<GridColumn>(360);
                            __builder5.AddComponentParameter(361, "Field", "HistoricoId");
                            __builder5.AddComponentParameter(362, "HeaderText", "ID");
                            __builder5.AddComponentParameter(363, "Format", "d4");
                            __builder5.AddComponentParameter(364, "Width", "60");
                            __builder5.AddComponentParameter(365, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            __builder5.AddComponentParameter(366, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            __builder5.AddComponentParameter(367, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.Contains });
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(368, "\n                    ");
                            __builder5.OpenComponent<GridColumn>(369);
                            __builder5.AddComponentParameter(370, "Field", "Descricao");
                            __builder5.AddComponentParameter(371, "HeaderText", "Histórico");
                            __builder5.AddComponentParameter(372, "Width", "180");
                            __builder5.AddComponentParameter(373, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.StartsWith, Type = Syncfusion.Blazor.Grids.FilterType.CheckBox });
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(374, "\n                    ");
                            __builder5.OpenComponent<GridColumn>(375);
                            __builder5.AddComponentParameter(376, "Field", "NumeroDocumento");
                            __builder5.AddComponentParameter(377, "HeaderText", "Nro.Doc.");
                            __builder5.AddComponentParameter(378, "Width", "90");
                            __builder5.AddComponentParameter(379, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.StartsWith });
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(380, "\n                    ");
                            __builder5.OpenComponent<GridColumn>(381);
                            __builder5.AddComponentParameter(382, "Field", "DataEmissao");
                            __builder5.AddComponentParameter(383, "HeaderText", "Dt.Emissão");
                            __builder5.AddComponentParameter(384, "Width", "100");
                            __builder5.AddComponentParameter(385, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            __builder5.AddComponentParameter(386, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            // Issue dates use day/month/year order with two-digit day and month.
                            __builder5.AddComponentParameter(387, "Format", "dd/MM/yyyy");
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(388, "\n                     ");
                            __builder5.OpenComponent<GridColumn>(389);
                            __builder5.AddComponentParameter(390, "Field", "ValorParcela");
                            __builder5.AddComponentParameter(391, "HeaderText", "Vlr.Parcela");
                            __builder5.AddComponentParameter(392, "Width", "120");
                            __builder5.AddComponentParameter(393, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            __builder5.AddComponentParameter(394, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                            __builder5.AddComponentParameter(395, "Format", "n2");
                            __builder5.AddComponentParameter(396, "AllowFiltering", false);
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(397, "\n                    ");
                            __builder5.OpenComponent<GridColumn>(398);
                            __builder5.AddComponentParameter(399, "Field", "ValorAcrescimo");
                            __builder5.AddComponentParameter(400, "HeaderText", "Vlr.Acres.");
                            __builder5.AddComponentParameter(401, "Width", "120");
                            __builder5.AddComponentParameter(402, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            __builder5.AddComponentParameter(403, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                            __builder5.AddComponentParameter(404, "Format", "n2");
                            __builder5.AddComponentParameter(405, "AllowFiltering", false);
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(406, "\n                    ");
                            __builder5.OpenComponent<GridColumn>(407);
                            __builder5.AddComponentParameter(408, "Field", "ValorAbatimento");
                            __builder5.AddComponentParameter(409, "HeaderText", "Vlr.Abat.");
                            __builder5.AddComponentParameter(410, "Width", "120");
                            __builder5.AddComponentParameter(411, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            __builder5.AddComponentParameter(412, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                            __builder5.AddComponentParameter(413, "Format", "n2");
                            __builder5.AddComponentParameter(414, "AllowFiltering", false);
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(415, "\n                    ");
                            __builder5.OpenComponent<GridColumn>(416);
                            __builder5.AddComponentParameter(417, "Field", "ValorLiquido");
                            __builder5.AddComponentParameter(418, "HeaderText", "Vlr.Líquido");
                            __builder5.AddComponentParameter(419, "Width", "120");
                            __builder5.AddComponentParameter(420, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            __builder5.AddComponentParameter(421, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                            __builder5.AddComponentParameter(422, "Format", "n2");
                            __builder5.AddComponentParameter(423, "AllowFiltering", false);
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(424, "\n                    ");
                            __builder5.OpenComponent<GridColumn>(425);
                            __builder5.AddComponentParameter(426, "Field", "Observacao");
                            __builder5.AddComponentParameter(427, "HeaderText", "Observação");
                            __builder5.AddComponentParameter(428, "Width", "200");
                            __builder5.AddComponentParameter(429, "AllowFiltering", false);
                            __builder5.AddComponentParameter(430, "AllowSorting", false);
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(431, "\n                ");
                        // Footer totals for the details grid: a count of entries by Item, shown
                        // zero-padded ("d4", so 37 entries read "0037"), and sums of the
                        // installment, increase, deduction and net value columns, each formatted
                        // with two decimals.
                        __builder4.OpenComponent<GridAggregates>(432);
                        __builder4.AddAttribute(433, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<GridAggregate>(434);
                            __builder5.AddAttribute(435, "ChildContent", (RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<GridAggregateColumns>(436);
                                __builder6.AddAttribute(437, "ChildContent", (RenderFragment)((__builder7) => {
                                    __builder7.OpenComponent<GridAggregateColumn>(438);
                                    __builder7.AddComponentParameter(439, "Field", "Item");
                                    __builder7.AddComponentParameter(440, "Type", Syncfusion.Blazor.Grids.AggregateType.Count);
                                    __builder7.AddComponentParameter(441, "Format", "d4");
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(442, "\n                            ");
                                    __builder7.OpenComponent<GridAggregateColumn>(443);
                                    __builder7.AddComponentParameter(444, "Field", "ValorParcela");
                                    __builder7.AddComponentParameter(445, "Type", Syncfusion.Blazor.Grids.AggregateType.Sum);
                                    __builder7.AddComponentParameter(446, "Format", "n2");
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(447, "\n                            ");
                                    __builder7.OpenComponent<GridAggregateColumn>(448);
                                    __builder7.AddComponentParameter(449, "Field", "ValorAcrescimo");
                                    __builder7.AddComponentParameter(450, "Type", Syncfusion.Blazor.Grids.AggregateType.Sum);
                                    __builder7.AddComponentParameter(451, "Format", "n2");
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(452, "\n                            ");
                                    __builder7.OpenComponent<GridAggregateColumn>(453);
                                    __builder7.AddComponentParameter(454, "Field", "ValorAbatimento");
                                    __builder7.AddComponentParameter(455, "Type", Syncfusion.Blazor.Grids.AggregateType.Sum);
                                    __builder7.AddComponentParameter(456, "Format", "n2");
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(457, "\n                            ");
                                    __builder7.OpenComponent<GridAggregateColumn>(458);
                                    __builder7.AddComponentParameter(459, "Field", "ValorLiquido");
                                    __builder7.AddComponentParameter(460, "Type", Syncfusion.Blazor.Grids.AggregateType.Sum);
                                    __builder7.AddComponentParameter(461, "Format", "n2");
                                    __builder7.CloseComponent();
                                }));
                                __builder6.CloseComponent();
                            }));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(462, "\n    ");
                // Places the modal at the centre of the viewport horizontally and vertically.
                __builder2.OpenComponent<DialogPositionData>(463);
                __builder2.AddComponentParameter(464, "X", "center");
                __builder2.AddComponentParameter(465, "Y", "center");
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(466, "\n\n");
            // Page-level CSS that the handlers rely on. "e-nodetail" rows get an expand cell that
            // ignores clicks and hides its arrow, which blocks GA and GT rows from expanding. The
            // format-condition classes give emphasis, background colours or bold text to the CS,
            // GA and GT rows and to the highlighted KPI cell.
            __builder.AddMarkupContent(467, "<style>\n    .e-row.e-nodetail .e-detailrowcollapse { \n        pointer-events:none; \n    } \n    .e-row.e-nodetail .e-detailrowcollapse .e-dtdiagonalright { \n        display:none; \n    }  \n\n    .format-condition-cs {\n        font-weight: 500;\n    }\n\n    .format-condition-ga {\n        background-color: #c6efce;\n        font-weight: bold;\n    }\n\n    .format-condition-gt {\n        background-color: #ffeb9c;\n        font-weight: bold;\n    }\n\n    .format-condition-kpi {\n        background-color: #ffc7ce;\n    }\n</style>");
        }
        #endregion
    }
}

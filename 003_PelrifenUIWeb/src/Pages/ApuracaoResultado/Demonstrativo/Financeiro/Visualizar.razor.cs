/*
 * Blazor page that loads a financial statement's items by statement id and data-entry id and
 * splits them into main grid rows and analytic ("CA") rows. For consolidated statements it also
 * replaces the store number with the value returned by the data-entry API. Grid rows are styled by
 * item type. A row command opens detail entries only when the row's realized value is non-zero. A
 * toggle switches whether zero-valued details are hidden. Print and export build the same report
 * code from the analytic and hide flags, open a report URL in a new browser window, then close
 * their dialog, reporting failures as toasts instead of throwing.
 */
using Pelrifen.Domain.Dtos;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Providers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.Demonstrativo.Financeiro
{
    [Authorize(Roles = "Admin, Apuracao, ApuracaoEditar")]
    [Route("/Demonstrativo/Financeiro/Visualizar/{Id:int}/{EntradaDadoId:int}/{NumeroLoja}/{Periodo:datetime}/{Tipo}")]
    public partial class Visualizar : ComponentBase
    {
        [Inject] protected IEmpresaApiService? _empresaApiService { get; set; }
        [Inject] protected IDemonstrativoFinanceiroApiService? _demonstraticoFinanceiroApiService { get; set; }
        [Inject] protected IEntradaDadoApiService? _entradaDadoApiService { get; set; }
        [Inject] protected NotificationAppService? _notificationAppService { get; set; }
        [Inject] protected AuthorizeProvider? _authorizeProvider { get; set; }
        [Inject] protected NavigationManager? _navigation { get; set; }
        [Inject] protected IConfiguration? _configuration { get; set; }
        [Inject] protected IJSRuntime? _js { get; set; }

        /// <summary>
        /// Label and icon of the hide/show button, flipped by BtOcultarDadosClick; they start in
        /// the "hide" state, matching SelectedPrintOcultar being false.
        /// </summary>
        private string btOcultarText = "Ocultar Dados Zerado";
        private string btOcultarIcon = "bar bar-ocultar";
        /// <summary>
        /// Sent as the format query parameter by BtExportarConfirmarClick.
        /// </summary>
        private string formatValue = "xlsx";

        private SfGrid<DemonstrativoFinanceiroItemOutputDTO>? Grid;
        private DialogBox? DgExportar;
        private DialogBox? DgImprimir;

        [Parameter] public int Id { get; set; }
        /// <summary>
        /// A route value of 0 is turned into null before the API call, meaning no data-entry
        /// filter.
        /// </summary>
        [Parameter] public int? EntradaDadoId { get; set; }
        [Parameter] public string? NumeroLoja { get; set; }
        [Parameter] public DateTime Periodo { get; set; }
        [Parameter] public string? Tipo { get; set; }

        private bool IsDetalhesVisible { get; set; } = false;
        private bool SelectedPrintAnalitico { get; set; }
        /// <summary>
        /// Besides the button state, this flag filters detail rows in DetalhesQuery and selects the
        /// "AZ" analytic report suffix.
        /// </summary>
        private bool SelectedPrintOcultar { get; set; }

        /// <summary>
        /// True only while OnInitializedAsync runs; the finally block resets it even after an
        /// exception.
        /// </summary>
        private bool progressBar;
        private List<DemonstrativoFinanceiroItemOutputDTO>? Data { get; set; }
        private List<DemonstrativoFinanceiroItemOutputDTO>? DataAnalitico { get; set; }
        private IEnumerable<DadoFinanceiroOutputDTO>? DataDetalhes { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                // Route value "I" becomes "Individual"; any other value, null included, becomes
                // "Consolidado", so the store lookup below runs for everything except "I".
                Tipo = (Tipo == "I" ? "Individual" : "Consolidado");

                ApiResponseDTO<ICollection<DemonstrativoFinanceiroItemOutputDTO>> responsePost;
                EntradaDadoId = (EntradaDadoId == 0) ? null : EntradaDadoId;
                responsePost = await _demonstraticoFinanceiroApiService!.GetAsync(Id, EntradaDadoId);
                if (responsePost.IsSuccess)
                {
                    // With a route Id of 0, the page adopts the statement id of the first returned
                    // item (0 if none came back), and that id then feeds the store lookup and the
                    // report URLs.
                    if (Id == 0)
                    {
                        Id = responsePost.Value.Select(x => x.DemonstrativoFinanceiroId).FirstOrDefault();
                    }
                    // Data holds every non-"CA" item and DataAnalitico only the "CA" ones; both
                    // stay null when the call fails.
                    Data = responsePost.Value.Where(x => x.Tipo != "CA").ToList();
                    DataAnalitico = responsePost.Value.Where(x => x.Tipo == "CA").ToList();
                }
                else
                {
                    _notificationAppService!.ShowToast(Conversion.CodeInTitle(responsePost.StatusCode) ?? "",
                        responsePost.Message, Conversion.CodeInToastLevel(responsePost.StatusCode));
                }

                if (Tipo == "Consolidado")
                {
                    // Uses Id after the possible update above, so a page opened with Id 0 queries
                    // the adopted statement.
                    var responsePostAux = await _entradaDadoApiService!.GetLojasConsolidadasAsync(Id, "F");

                    if (responsePostAux.IsSuccess)
                    {
                        NumeroLoja = responsePostAux.Value;
                    }
                    else
                    {
                        _notificationAppService!.ShowToast($"Status Code: {responsePostAux.StatusCode}",
                            responsePostAux.Message, Conversion.CodeInToastLevel(responsePostAux.StatusCode));
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures from both API calls, so an error in the first skips the store
                // lookup.
                _notificationAppService!.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }
        /// <summary>
        /// "CS", "GA" and "GT" rows get their own CSS class, and GA and GT also get e-nodetail;
        /// rows of any other type are left unstyled.
        /// </summary>
        private void RowBound(RowDataBoundEventArgs<DemonstrativoFinanceiroItemOutputDTO> args)
        {
            switch (args.Data.Tipo)
            {
                case "CS":
                    args.Row.AddClass(new string[] { "format-condition-cs" });
                    break;
                case "GA":
                    args.Row.AddClass(new string[] { "format-condition-ga e-nodetail" });
                    break;
                case "GT":
                    args.Row.AddClass(new string[] { "format-condition-gt e-nodetail" });
                    break;
            }
        }

        /// <summary>
        /// Builds the detail-grid query for a parent row: items with the same SubGrupo, plus
        /// ValorRealizado not 0 when hiding is on. The flag is read when the query is built, so a
        /// toggle affects detail grids built afterwards.
        /// </summary>
        private Query DetalhesQuery(DemonstrativoFinanceiroItemOutputDTO value)
        {
            if (SelectedPrintOcultar)
            {
                return new Query().Where("SubGrupo", "equal", value.SubGrupo).Where("ValorRealizado", "notequal", 0);
            }

            return new Query().Where("SubGrupo", "equal", value.SubGrupo);
        }

        private async Task OnCommandClicked(CommandClickEventArgs<DemonstrativoFinanceiroItemOutputDTO> args)
        {
            // A zero realized value shows a warning instead of calling the API, so the details
            // dialog opens only for rows with an amount.
            if (args.RowData.ValorRealizado != 0)
            {
                var responsePost = await _entradaDadoApiService!.GetFinanceiroItemAsync(args.RowData.DemonstrativoFinanceiroId, args.RowData.PlanoContaId!.Value);
                if (responsePost.IsSuccess)
                {
                    DataDetalhes = responsePost.Value;
                }

                IsDetalhesVisible = true;
            }
            else
            {
                _notificationAppService!.ShowToast("Aviso", "Não há detalhes para exibir.", Domain.Enums.EToastLevel.Warning);
            }
        }

        private void BtOcultarDadosClick()
        {
            try
            {
                // The labels describe the next action: when hiding is currently off it is about to
                // turn on, so the button then offers "Exibir". The flag is flipped only after the
                // labels are set.
                if (!SelectedPrintOcultar)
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
                _notificationAppService!.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtOcultarDadosClick", Domain.Enums.EToastLevel.Error);
            }
        }

        private async Task BtImprimirConfirmarClick()
        {
            try
            {
                var ReportUrl = _configuration!["ReportUrl"];
                var userAuth = await _authorizeProvider!.GetAuthenticatedUser();
                var empresaId = userAuth.EmpresaId;
                var userId = userAuth.UserId;
                // Analytic with hide gives "DRFAZ", analytic alone gives "DRFA", and non-analytic
                // gives "DRFS" whatever the hide flag is.
                var tipoRelatorio = "DRF" + (SelectedPrintAnalitico ? (SelectedPrintOcultar ? "AZ" : "A") : "S");
                // The configured ReportUrl is the base; the query carries the report code, the
                // statement Id and the authenticated user's company and user ids.
                await _js!.InvokeVoidAsync("window.open", $"{ReportUrl}?report={tipoRelatorio}&id={Id}&eid={empresaId}&uid={userId}");
            }
            catch (Exception ex)
            {
                _notificationAppService!.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtImprimirConfirmarClick", Domain.Enums.EToastLevel.Error);
            }
            finally
            {
                // Runs in finally, so the dialog closes whether or not the window opened.
                DgImprimir!.Ocultar();
            }
        }

        private void BtImprimirCancelarClick()
        {
            DgImprimir!.Ocultar();
        }

        private async Task BtExportarConfirmarClick()
        {
            try
            {
                var ReportUrl = _configuration!["ReportUrl"];
                var userAuth = await _authorizeProvider!.GetAuthenticatedUser();
                var empresaId = userAuth.EmpresaId;
                var userId = userAuth.UserId;
                var tipoRelatorio = "DRF" + (SelectedPrintAnalitico ? (SelectedPrintOcultar ? "AZ" : "A") : "S");
                // Same report code as printing, but "Export.aspx" is appended directly to
                // ReportUrl, so the configured value must end where a page name can follow;
                // formatValue selects the file type.
                await _js!.InvokeVoidAsync("window.open", $"{ReportUrl}Export.aspx?report={tipoRelatorio}&id={Id}&eid={empresaId}&uid={userId}&format={formatValue}");
            }
            catch (Exception ex)
            {
                _notificationAppService!.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtExportarConfirmarClick", Domain.Enums.EToastLevel.Error);
            }
            finally
            {
                DgExportar!.Ocultar();
            }
        }

        private void BtExportarCancelarClick()
        {
            DgExportar!.Ocultar();
        }
    }
}

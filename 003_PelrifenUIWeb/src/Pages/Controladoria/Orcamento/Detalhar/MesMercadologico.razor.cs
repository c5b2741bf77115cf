/*
 * Loads the budget rows for the route Id, shows them in a Syncfusion grid with colour-coded cells
 * and weighted totals, and exports the grid to Excel. OnInitializedAsync fills Data and MetaVenda
 * once; on failure it shows a toast and leaves Data unset. CustomizeCell, the two summary methods
 * and the Excel aggregate handler all read Data on each call, so they expect a successful load
 * first. The Excel handler reuses the grid's summary methods so the exported totals match the
 * screen. The detail buttons send the same Id, store and period on to the other detail pages.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;

namespace Pelrifen.UI.Web.Pages.Controladoria.Orcamento.Detalhar
{
    [Authorize(Roles = "Admin, Comercial, ComercialEditar")]
    [Route("/Orcamento/Detalhar/MesMercadologico/{Id:int}/{NumeroLoja}/{Periodo:datetime}")]
    public partial class MesMercadologico
    {
        [Inject]
        private IMonitoramentoComercialApiService _monitoramentoComercialApiService { get; set; }
        [Inject]
        private NotificationAppService _notificationAppService { get; set; }
        [Inject]
        private NavigationManager _navigation { get; set; }
        [Inject]
        private IJSRuntime _js { get; set; }

        [Parameter]
        public int Id { get; set; }

        [Parameter]
        public string NumeroLoja { get; set; }

        [Parameter]
        public DateTime Periodo { get; set; }

        private IEnumerable<MonitoramentoMercadologicoDTO> Data { get; set; }

        /// <summary>
        /// True while the API call is pending; the finally block resets it whether the call
        /// succeeds, fails or throws.
        /// </summary>
        private bool progressBar;

        /// <summary>
        /// Used only by BtExportarXlsClick, so it must already hold the rendered grid's reference
        /// when export is clicked.
        /// </summary>
        SfGrid<MonitoramentoMercadologicoDTO> Grid;

        /// <summary>
        /// Sum of OrcadoVendaLiquida over all rows; for example, rows of 100 and 250 give 350. It
        /// stays 0 if the load fails.
        /// </summary>
        private decimal MetaVenda { get; set; }

        protected async override Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;
                var response = await _monitoramentoComercialApiService.GetEditarAsync(Id);

                if (response.IsSuccess)
                {
                    Data = response.Value;
                    MetaVenda = Data.Sum(x => x.OrcadoVendaLiquida);
                }
                else
                {
                    // Title, message and toast level all come from the response's status code; a
                    // null title becomes an empty string.
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                }


            }
            catch (Exception ex)
            {
                // The message is built as HTML with line breaks, so the toast shows the inner
                // exception and the event name on separate lines.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }

        /// <summary>
        /// Unknown rotina values fall through to the default case and do nothing; Periodo is
        /// written as yyyy-MM-dd in the target path.
        /// </summary>
        private void BtDetalharClick(string rotina)
        {
            switch (rotina)
            {
                case "DiasMes":

                    _navigation.NavigateTo($"/Orcamento/Detalhar/DiasMes/{Id}/{NumeroLoja}/{Periodo:yyyy-MM-dd}", false);

                    break;

                case "DiaMercadologico":

                    _navigation.NavigateTo($"/Orcamento/Detalhar/DiaMercadologico/{Id}/{NumeroLoja}/{Periodo:yyyy-MM-dd}", false);

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Runs once per rendered cell, and only the six budget columns below are styled. A value
        /// outside its allowed range gets light-red-fill. Otherwise the cell gets a class from
        /// ConditionalFormatting.Color, computed against every value in that column. Participation
        /// must be above 0. Margin and CMV must lie strictly between 0 and 100. Losses, breakage
        /// and consumption may be 0 to 10 inclusive. So CMV 100 is red, while losses of exactly 10
        /// still get the yellow scale.
        /// </summary>
        private void CustomizeCell(QueryCellInfoEventArgs<MonitoramentoMercadologicoDTO> args)
        {

            if (args.Column.Field == "OrcadoParticipacao")
            {
                if (args.Data.OrcadoParticipacao <= 0)
                {
                    args.Cell.AddClass(new string[] { "light-red-fill" });
                }
                else
                {
                    // The column's values are gathered from Data for each cell, so each colour is
                    // relative to the whole current data set.
                    var valores = Data.Select(x => x.OrcadoParticipacao).ToList();
                    args.Cell.AddClass(new string[] { ConditionalFormatting.Color(valores, args.Data.OrcadoParticipacao, 5, EConditionalColor.Green) });
                }
            }

            if (args.Column.Field == "OrcadoMargemContribuicao")
            {
                if (args.Data.OrcadoMargemContribuicao <= 0 || args.Data.OrcadoMargemContribuicao >= 100)
                {
                    args.Cell.AddClass(new string[] { "light-red-fill" });
                }
                else
                {
                    var valores = Data.Select(x => x.OrcadoMargemContribuicao).ToList();
                    args.Cell.AddClass(new string[] { ConditionalFormatting.Color(valores, args.Data.OrcadoMargemContribuicao, 5, EConditionalColor.Red) });
                }
            }

            if (args.Column.Field == "OrcadoPercentualCMV")
            {
                if (args.Data.OrcadoPercentualCMV <= 0 || args.Data.OrcadoPercentualCMV >= 100)
                {
                    args.Cell.AddClass(new string[] { "light-red-fill" });
                }
                else
                {
                    var valores = Data.Select(x => x.OrcadoPercentualCMV).ToList();
                    args.Cell.AddClass(new string[] { ConditionalFormatting.Color(valores, args.Data.OrcadoPercentualCMV, 5, EConditionalColor.Yellow) });
                }
            }

            if (args.Column.Field == "OrcadoPercentualPerdas")
            {
                if (args.Data.OrcadoPercentualPerdas < 0 || args.Data.OrcadoPercentualPerdas > 10)
                {
                    args.Cell.AddClass(new string[] { "light-red-fill" });
                }
                else
                {
                    var valores = Data.Select(x => x.OrcadoPercentualPerdas).ToList();
                    args.Cell.AddClass(new string[] { ConditionalFormatting.Color(valores, args.Data.OrcadoPercentualPerdas, 5, EConditionalColor.Yellow) });
                }
            }

            if (args.Column.Field == "OrcadoPercentualQuebras")
            {
                if (args.Data.OrcadoPercentualQuebras < 0 || args.Data.OrcadoPercentualQuebras > 10)
                {
                    args.Cell.AddClass(new string[] { "light-red-fill" });
                }
                else
                {
                    var valores = Data.Select(x => x.OrcadoPercentualQuebras).ToList();
                    args.Cell.AddClass(new string[] { ConditionalFormatting.Color(valores, args.Data.OrcadoPercentualQuebras, 5, EConditionalColor.Yellow) });
                }
            }

            if (args.Column.Field == "OrcadoPercentualConsumo")
            {
                if (args.Data.OrcadoPercentualConsumo < 0 || args.Data.OrcadoPercentualConsumo > 10)
                {
                    args.Cell.AddClass(new string[] { "light-red-fill" });
                }
                else
                {
                    var valores = Data.Select(x => x.OrcadoPercentualConsumo).ToList();
                    args.Cell.AddClass(new string[] { ConditionalFormatting.Color(valores, args.Data.OrcadoPercentualConsumo, 5, EConditionalColor.Yellow) });
                }
            }
        }

        /// <summary>
        /// Weighted margin: total contribution over total net sales, times 100, rather than an
        /// average of the row percentages. For rows with contributions 30 and 10 on sales 100 and
        /// 300, the result is 40/400*100 = 10.00, where averaging the rows would give 16.67. When
        /// total sales is zero or less, the result is the literal "0.00", which avoids dividing by
        /// zero.
        /// </summary>
        private string Grid_OrcadoMargemContribuicaoCustomSummary()
        {
            var vendaLiquida = Data.Sum(x => x.OrcadoVendaLiquida);
            var totalMargem = Data.Sum(x => x.OrcadoValorContribuicao);
            return vendaLiquida > 0 ? ((totalMargem / vendaLiquida) * 100M).ToString("n2") : "0.00";
        }

        /// <summary>
        /// Same weighting as the margin summary, using the total CMV value over total net sales,
        /// with the same "0.00" fallback.
        /// </summary>
        private string Grid_OrcadoPercentualCMVCustomSummary()
        {
            var vendaLiquida = Data.Sum(x => x.OrcadoVendaLiquida);
            var totalCMV = Data.Sum(x => x.OrcadoValorCMV);
            return vendaLiquida > 0 ? ((totalCMV / vendaLiquida) * 100M).ToString("n2") : "0.00";
        }

        /// <summary>
        /// Called for each aggregate cell in the Excel export. The two ratio columns get their
        /// recomputed strings, and each return stops the default assignment from overwriting them.
        /// Every other column keeps the aggregate value the grid supplied.
        /// </summary>
        private void ExcelAggregateTemplateInfoHandler(ExcelAggregateEventArgs args)
        {
            if (args.Column.Field.Equals("OrcadoMargemContribuicao"))
            {
                args.Cell.Value = Grid_OrcadoMargemContribuicaoCustomSummary();
                return;
            }

            if (args.Column.Field.Equals("OrcadoPercentualCMV"))
            {
                args.Cell.Value = Grid_OrcadoPercentualCMVCustomSummary();
                return;
            }

            args.Cell.Value = args.Value;
        }

        /// <summary>
        /// AllPages exports every row rather than only the visible page. The file name ends with
        /// Periodo as a two-digit month followed by a four-digit year.
        /// </summary>
        private async Task BtExportarXlsClick()
        {
            var excelExportProperties = new ExcelExportProperties();
            excelExportProperties.ExportType = ExportType.AllPages;
            excelExportProperties.FileName = $"EditarMetaMesMercadologicos{Periodo.ToString("MMyyyy")}.xlsx";
            await Grid.ExportToExcelAsync(excelExportProperties);
        }
    }
}

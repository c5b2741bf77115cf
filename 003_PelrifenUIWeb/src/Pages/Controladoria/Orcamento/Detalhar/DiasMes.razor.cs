/*
 * Blazor page code-behind that loads the items of one Orcamento by Id and shows them in a
 * Syncfusion grid with cell coloring, bold Sunday rows and Excel export. OnInitializedAsync
 * fetches the items through the API service, keeps them in Data and sums their MetaVenda, or shows
 * a toast on failure. The grid's cell handler reads Data, so it depends on that load having
 * succeeded. The detail buttons pass the route parameters on to other detail pages.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Utils;

namespace Pelrifen.UI.Web.Pages.Controladoria.Orcamento.Detalhar
{
    [Authorize(Roles = "Admin, Comercial, ComercialEditar")]
    [Route("/Orcamento/Detalhar/DiasMes/{Id:int}/{NumeroLoja}/{Periodo:datetime}")]
    public partial class DiasMes
    {

        [Inject] IOrcamentoApiService _orcamentoApiService { get; set; } = null!;
        [Inject] private NotificationAppService _notificationAppService { get; set; } = null!;
        [Inject] private NavigationManager _navigation { get; set; } = null!;
        [Inject] private IJSRuntime _js { get; set; } = null!;

        /* parameters */
        [Parameter] public int Id { get; set; } = 0;

        [Parameter] public string NumeroLoja { get; set; } = null!;

        [Parameter] public DateTime Periodo { get; set; }

        /* fields */
        private bool progressBar = false;
        /// <summary>
        /// Set only by a successful load. CustomizeCell reads it to compare each cell against the
        /// whole column.
        /// </summary>
        IEnumerable<OrcamentoItemOutputDTO> Data { get; set; } = null!;
        private SfGrid<OrcamentoItemOutputDTO> Grid = null!;
        /// <summary>
        /// Total MetaVenda of all loaded items; for example, items with 100 and 250 give 350.
        /// </summary>
        private decimal MetaVenda { get; set; }

        /* methods */
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // The finally block clears this again, even when the call throws.
                progressBar = true;

                var response = await _orcamentoApiService.GetItensAsync(Id);
                if (response.IsSuccess)
                {
                    Data = response.Value!;
                    MetaVenda = Data.Sum(x => x.MetaVenda);
                }
                else
                {
                    // The title and toast level come from the status code; a null title becomes an
                    // empty string.
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                }
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }

        private void BtDetalharClick(string rotina)
        {
            // Any other rotina value does nothing.
            switch (rotina)
            {
                case "DiaMercadologico":
                    // Periodo is formatted as yyyy-MM-dd, so the date segment of the path has no
                    // time part.
                    _navigation.NavigateTo($"/Orcamento/Detalhar/DiaMercadologico/{Id}/{NumeroLoja}/{Periodo.ToString("yyyy-MM-dd")}");
                    break;
                case "MesMercadologico":
                    _navigation.NavigateTo($"/Orcamento/Detalhar/MesMercadologico/{Id}/{NumeroLoja}/{Periodo.ToString("yyyy-MM-dd")}");
                    break;
            }
        }

        private void CustomizeCell(QueryCellInfoEventArgs<OrcamentoItemOutputDTO> args)
        {
            if (args.Column.Field == "Dezena")
            {
                // Dezena values 1, 2 and 3 map to the min, avg and max classes; any other value
                // adds no class.
                if (args.Data.Dezena == 1) { args.Cell.AddClass(["min-lightyellow"]); }
                else if (args.Data.Dezena == 2) { args.Cell.AddClass(["avg-lightyellow"]); }
                else if (args.Data.Dezena == 3) { args.Cell.AddClass(["max-lightyellow"]); }
            }

            // The class comes from where this row's MetaVenda falls within the list of all rows'
            // MetaVenda, so the color is relative to the other rows.
            if (args.Column.Field == "MetaVenda")
                args.Cell.AddClass([ConditionalFormatting.Color(Data.Select(x => x.MetaVenda).ToList(), args.Data.MetaVenda, 5, EConditionalColor.RedGreen)]);

            if (args.Column.Field == "PercentualParticipacao")
                args.Cell.AddClass([ConditionalFormatting.Color(Data.Select(x => x.MetaVenda).ToList(), args.Data.MetaVenda, 5, EConditionalColor.BlueYellow)]);
        }

        public void RowBound(RowDataBoundEventArgs<OrcamentoItemOutputDTO> args)
        {
            // Here Data is the item's own date, not the page's Data list.
            if(args.Data.Data.DayOfWeek == DayOfWeek.Sunday)
                args.Row.AddClass(["fw-bold"]);
        }

        private void ExcelAggregateTemplateInfoHandler(ExcelAggregateEventArgs args)
        {
            // Copies the aggregate into the exported cell so footer values appear in the Excel
            // file.
            args.Cell.Value = args.Value;
        }

        private async Task BtExportarXlsClick()
        {
           // The name embeds Periodo's month and year, so March 2024 gives MetaDias032024.xlsx.
           // AllPages exports every row, not just the visible page.
           var excelExportProperties = new ExcelExportProperties { FileName = $"MetaDias{Periodo:MMyyyy}.xlsx", ExportType = ExportType.AllPages };
           await Grid.ExportToExcelAsync(excelExportProperties);
        }

    }
}

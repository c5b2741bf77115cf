/*
 * Fetches horizontal report rows for a date range, a regional and optional clusters from the API
 * each time the component's parameters are set, stores them in ListFaturas and re-renders.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.UI.Web.Extensions;
using Pelrifen.UI.Web.Pages.ApuracaoResultado.Demonstrativo.Financeiro;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.Demonstrativo.Horizontal.Financeiro
{
    public partial class FiltrarPorCluster
    {
        [Parameter] public int? regional { get; set; }
        [Parameter] public int[]? clusters { get; set; }
        [Parameter] public DateTime dataIni { get; set; }
        [Parameter] public DateTime dataFim { get; set; }

        [CascadingParameter] public EventCallback OnSubmit { get; set; }

        private IEnumerable<DemonstrativoFinanceiroHorizontalDTO>? ListFaturas { get; set; }


        #region[LoadList]
        /// <summary>
        /// Runs after every parameter change, so each new filter set sends a fresh request.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await LoadLista();
        }

        public async Task LoadLista()
        {
            // Dates are sent as yyyy-MM-dd; a null regional leaves the regional value empty.
            string url = $"api/ApuracaoResultado/Reports/horizontal/financeiro/cluster?dataIni={dataIni:yyyy-MM-dd}&dataFim={dataFim:yyyy-MM-dd}&regional={regional}";

            if (clusters.HasChildren())
                url += $"&cluster={string.Join("&cluster=", clusters!)}";

            var response = await _httpClient.GetAsync(url);
            ListFaturas = await AUtilsHttp.TratarRetornoComo<IEnumerable<DemonstrativoFinanceiroHorizontalDTO>>(response, ctrlmessage, NavigationM);

            // Forces a re-render so the new ListFaturas shows, also when LoadLista is called
            // outside the parameter lifecycle.
            StateHasChanged();
        }
        #endregion
    }
}

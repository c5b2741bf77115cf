/*
 * Code-behind for a Blazor page that only users in the Admin or Metricas role may open, holding
 * references to three Syncfusion charts.
 */
using Pelrifen.Domain.Dtos;
using Syncfusion.Blazor.Grids;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Charts;
using Pelrifen.UI.Web.Utils;
using Pelrifen.UI.Web.Components;

namespace Pelrifen.UI.Web.Pages.Controladoria.Metrica
{
    [Authorize(Roles = "Admin, Metricas")]
    public partial class Index : ComponentBase
    {
        /// <summary>
        /// These chart references stay null until assigned, and nothing in this part of the class
        /// sets or reads them.
        /// </summary>
        private SfChart ChartMercadologico;
        private SfChart ChartComercial;
        private SfChart ChartFinanceiro;
    }
}

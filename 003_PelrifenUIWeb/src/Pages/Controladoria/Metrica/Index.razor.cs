using Pelrifen.Domain.Dtos;
using Syncfusion.Blazor.Grids;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Pelrifen.Api.Client;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Charts;
using Pelrifen.UI.Web.Utils;
using Pelrifen.UI.Web.Components;

namespace Pelrifen.UI.Web.Pages.Controladoria.Metrica
{
    [Authorize(Roles = "Admin, Metricas")]
    [Route("/Monitoramento/Metrica")]
    public partial class Index : ComponentBase
    {
        private Pelrifen.UI.Web.Components.DialogBox DgFiltrar;
        private CustomValidation? customValidation;

        private SfGrid<MetricaAnaliseDadoDTO>? GridAnalise;
        private SfGrid<MetricaQualidadeDadoDTO>? GridQualidade;

        private SfChart ChartMercadologico;
        private SfChart ChartComercial;
        private SfChart ChartFinanceiro;

        /// <summary>
        /// Both flags start false.
        /// </summary>
        private bool isLayoutRender { get; set; } = false;
        private bool progressBar { get; set; } = false;
    }
}

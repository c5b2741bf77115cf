using Pelrifen.Api.Client.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Pelrifen.Api.Client;
using Pelrifen.UI.Web.Models.Entities;
using System.Text.Json;
using Pelrifen.UI.Web.Utils;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Charts;
using Syncfusion.Blazor.CircularGauge;
using Pelrifen.UI.Web.Components;

namespace Pelrifen.UI.Web.Pages.Analytics.Dashboard
{
    [Authorize(Roles = "Admin,AnalyticsLoja")]
    [Route("/Analytics/Dashboard/Loja")]
    public partial class PorLoja : ComponentBase, IDisposable
    {         
        /// <summary>
        /// These dialog fields start as null; the null-forgiving operator only silences the
        /// compiler, so using them before they are assigned throws NullReferenceException.
        /// </summary>
        private DialogBox DgFiltrarLojas = null!;
        private DialogBox DgTempo = null!;
        private DialogBox DgFiltroAvancado = null!;
        private CustomValidation customValidation = null!;
        
        /// <summary>
        /// This gauge starts as a directly constructed instance rather than null, so code can
        /// reference it before any assignment.
        /// </summary>
        private SfCircularGauge CircularGauge = new SfCircularGauge();
        /// <summary>
        /// Defaults to false, so no progress is indicated until code sets it.
        /// </summary>
        bool progressBar;
    }
}

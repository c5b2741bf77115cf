/*
 * Declares part of a Blazor page component, open only to users in the Admin or AnalyticsLoja
 * roles, that holds references to two dialog boxes.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Text.Json;
using Pelrifen.UI.Web.Utils;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Charts;
using Syncfusion.Blazor.CircularGauge;
using Pelrifen.UI.Web.Components;

namespace Pelrifen.UI.Web.Pages.Analytics.Dashboard
{
    [Authorize(Roles = "Admin,AnalyticsLoja")]
    public partial class PorLoja : ComponentBase, IDisposable
    {         
        /// <summary>
        /// Both dialog fields start as null! only to silence nullable warnings, so each must be
        /// assigned before any of its members is used.
        /// </summary>
        private DialogBox DgFiltrarLojas = null!;
        private DialogBox DgFiltroAvancado = null!;
    }
}

using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.InfraStructure;
using Pelrifen.UI.Web.Services;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Charts;
using System;

namespace Pelrifen.UI.Web.Pages.Analytics.Dashboard;

[Route("/Analytics/Dashboard/Mercadologico")]
[Authorize(Roles = "Admin,AnalyticsMerca")]
public partial class PorMercadologico : ComponentBase, IDisposable
{
    /// <summary>
    /// Each dialog field is a component reference, assigned only after the page first renders, so
    /// it stays null until then.
    /// </summary>
    private DialogBox DgFiltrarLojas;
    private DialogBox DgFiltrarMercadologicos;
    private DialogBox DgFiltroAvancado;
    private DialogBox DgTempo;
    private CustomValidation customValidation;
    /// <summary>
    /// When true, the progress indicator is shown.
    /// </summary>
    private bool progressBar;
}

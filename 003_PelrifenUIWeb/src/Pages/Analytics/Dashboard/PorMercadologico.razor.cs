/*
 * Blazor page component that only users in the Admin or AnalyticsMerca roles may open; it keeps
 * references to three dialog boxes.
 */
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Charts;
using System;

namespace Pelrifen.UI.Web.Pages.Analytics.Dashboard;

[Authorize(Roles = "Admin,AnalyticsMerca")]
public partial class PorMercadologico : ComponentBase, IDisposable
{
    /// <summary>
    /// None of these fields has an initializer, so each starts as null until assigned.
    /// </summary>
    private DialogBox DgFiltrarLojas;
    private DialogBox DgFiltrarMercadologicos;
    private DialogBox DgFiltroAvancado;
}

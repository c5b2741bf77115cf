/*
 * Declares the commercial monitoring page at "/Monitoramento/Comercial" and limits it to the
 * Admin, Comercial and ComercialEditar roles. It also supplies the navigation, JavaScript interop
 * and API client services that the other parts of the partial Index component use.
 */
using Pelrifen.Api.Client;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Infra;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using System.Text.Json;
using Pelrifen.UI.Web.Utils;
using Syncfusion.Blazor.Inputs;
using Pelrifen.Domain.Data;

namespace Pelrifen.UI.Web.Pages.Controladoria.Monitoramento.Comercial
{
    #region [ CLASSE ]  
    [Authorize(Roles = "Admin, Comercial, ComercialEditar")]
    [Route("/Monitoramento/Comercial")]
    public partial class Index : ComponentBase
    {
        [Inject] private NavigationManager _navigation { get; set; }
        [Inject] private IJSRuntime _js { get; set; }
        /// <summary>
        /// Blazor sets these [Inject] properties after the constructor and before the lifecycle
        /// methods, so they are still null inside the constructor.
        /// </summary>
        [Inject] private Client _client { get; set; }
    }
    #endregion [ CLASSE ]
}

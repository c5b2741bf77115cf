/*
 * Admin page, limited to the SysAdmin role, that loads time-log entries for a chosen date and time
 * into a grid. The first load uses the current time. The filter dialog's confirm button reloads
 * using FiltroDataHora and then closes the dialog, while cancel only closes it. API failures and
 * exceptions are shown as toast notifications instead of being rethrown.
 */
using Pelrifen.Domain.Dtos;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelrifen.UI.Web.Pages.Admin.TimeLog;

[Authorize(Roles = "SysAdmin")]
[Route("/Admin/TimeLog")]
public partial class Index
{
    [Inject] private ITimeLogApiService _timeLogApiService { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] NavigationManager _navigation { get; set; }

    /// <summary>
    /// Null until the first load finishes, and reset to null when the API reports failure, so the
    /// grid shows no stale rows.
    /// </summary>
    private List<TimeLogOutputDTO> Data { get; set; }

    private SfGrid<TimeLogOutputDTO> Grid;
    /// <summary>
    /// Starts at the moment the component is created; both the initial load and the confirm button
    /// query with this value.
    /// </summary>
    private DateTime FiltroDataHora { get; set; } = DateTime.Now;

    private DialogBox DgFiltrar;

    private bool progressBar;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Set only around the initial load; the finally block clears it even when loading
            // throws.
            progressBar = true;

            await Filtrar(FiltroDataHora);
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.error);
        }
        finally
        {
            progressBar = false;
        }
    }

    private async Task Filtrar(DateTime data)
    {
        try
        {
            var customers = await _timeLogApiService.GetAdminAsync(data);

            if (customers.IsSuccess)
                Data = customers.Value.ToList();
            else
            {
                Data = null;

                // CodeInTitle may return null, so the toast title falls back to an empty string.
                _notificationAppService.ShowToast(customers.StatusCode.CodeInTitle() ?? "", customers.Message, customers.StatusCode.CodeInToastLevel());
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", Domain.Enums.EToastLevel.error);
        }
    }

    private async Task BtFiltrarConfirmarClick()
    {
        try
        {
            await Filtrar(FiltroDataHora);
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", Domain.Enums.EToastLevel.error);
        }
        finally
        {
            // Placed in finally so the dialog closes whether the reload succeeds or fails.
            DgFiltrar.Ocultar();
        }
    }

    private void BtFiltrarCancelarClick()
    {
        DgFiltrar.Ocultar();
    }
}

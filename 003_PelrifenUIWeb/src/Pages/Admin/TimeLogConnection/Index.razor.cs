/*
 * Loads time log connection records for one date and time from the API service into Data, which
 * backs the page's list of TimeLogConnectionDTO rows. The first load runs on initialization using
 * the current time. Later loads run when the filter dialog is confirmed, using FiltroDataHora.
 * Each call goes through Filtrar, which either replaces Data or clears it and shows a toast.
 */
using Pelrifen.Domain.Enums;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.Domain.Dtos;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Components;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.UI.Web.Components;
using Pelrifen.Domain.Utils;
using Syncfusion.Blazor.Grids;

namespace Pelrifen.UI.Web.Pages.Admin.TimeLogConnection;

public partial class Index : ComponentBase
{
    [Inject] private ITimeLogConnectionApiService _timeLogConnectionApiService { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] private NavigationManager _navigation { get; set; }
    private SfGrid<TimeLogConnectionDTO> Grid;
    private DialogBox DgFiltrar;
    private bool progressBar;
    private List<TimeLogConnectionDTO> Data { get; set; }
    /// <summary>
    /// Starts as the time the component was created, so the first load queries the current moment
    /// until the user picks another value.
    /// </summary>
    private DateTime FiltroDataHora { get; set; } = DateTime.Now;
    private void BtFiltrarCancelarClick() => DgFiltrar.Ocultar();
    private async Task BtFiltrarConfirmarClick()
    {
        try
        {
            await Filtrar(FiltroDataHora);
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", EToastLevel.Error);
        }
        finally
        {
            // Placed in finally so the dialog closes whether filtering succeeds or throws.
            DgFiltrar.Ocultar();
        }
    }
    private async Task Filtrar(DateTime data)
    {
        try
        {
            // The same value is passed as both arguments.
            var response = await _timeLogConnectionApiService.GetAsync(data, data);
            if (response.IsSuccess == true)
            {
                Data = response.Value.ToList();
            }
            else
            {
                // Clearing Data on failure keeps earlier results from staying visible after a
                // failed query.
                Data = null;

                // The toast title and level both come from the response status code, and a null
                // title becomes an empty string.
                _notificationAppService.ShowToast(response.StatusCode.CodeInTitle() ?? "", response.Message, response.StatusCode.CodeInToastLevel());
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Error);
        }
    }
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Stays true only while the initial load runs, and finally resets it even on error.
            progressBar = true;
            await Filtrar(FiltroDataHora);
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }
}

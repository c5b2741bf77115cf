/*
 * An admin page, limited to the SysAdmin role, that shows hub connection logs and a dashboard of
 * counts. On load it counts sync keys and active admin users, then fetches the log list and asks
 * the hub client for connected users. Matching rows are marked "On" when the hub client raises
 * ReturnConnectedUsers, and per-device online counts are rebuilt from them. A Live toggle starts a
 * repeating timer that refreshes every Tempo minutes, the grid can be exported to Excel, and
 * Dispose unhooks the event and the timer.
 */
using System.Timers;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Dtos.Admin;
using Pelrifen.Domain.Enums;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Syncfusion.Blazor.Grids;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;

namespace Pelrifen.UI.Web.Pages.Admin.TimeLogHub;

[Authorize(Roles = "SysAdmin")]
public partial class Index : IDisposable
{
    // service
    [Inject] private IHubClientAppService _hubClientAppService { get; set; } = null!;
    [Inject] private ITimeLogHubApiService _timeLogHubApiService { get; set; } = null!;
    [Inject] private IUsuarioApiService _usuarioApiService { get; set; } = null!;
    [Inject] private IEmpresaKeyApiService _empresaKeyApiService { get; set; } = null!;
    [Inject] private HubClientState _hubClientState { get; set; } = null!;
    [Inject] private NotificationAppService _notificationAppService { get; set; } = null!;
    [Inject] private NavigationManager _navigation { get; set; } = null!;

    // lista
    private List<TimeLogHubDTO> Data { get; set; } = null!;

    // status
    private string BtSyncText { get; set; } = "Atualizar";
    private string BtLiveText { get; set; } = "Iniciar";
    private string BtLiveIcon { get; set; } = "bar-live-start";
    private string statusFilter = "Off";
    private EDeviceType deviceFilter = EDeviceType.SyncOnLine;
    private double Tempo { get; set; } = 5;
    private LogHubDashboardDTO LogHubDashboardDto { get; set; } = new LogHubDashboardDTO();

    // Ui
    private SfGrid<TimeLogHubDTO> Grid = null!;
    private DialogBox DgConfigurar = null!;
    private bool progressBar = false;

    /// <summary>
    /// Being static, this one timer field is shared by every instance of the page in the process;
    /// it is null while live mode is off.
    /// </summary>
    private static System.Timers.Timer? _timer;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Attached before AtualizarAsync requests connected users, so that the
            // ReturnConnectedUsers reply reaches OnConnectedUsers; Dispose detaches it.
            _hubClientAppService.ReturnConnectedUsers += OnConnectedUsers;

            progressBar = true;

            // Syncs
            var appcr = await _empresaKeyApiService.GetAsync();
            if (appcr.IsSuccess)
            {
                // Counts keys whose Status is a substring of "A,B", such as "A" or "B".
                LogHubDashboardDto.SyncTotal = appcr.Value!
                .Where(x => "A,B".Contains(x.Status))
                .ToList().Count();
                
            }
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(appcr.StatusCode) ?? "", 
                    appcr.Message, Conversion.CodeInToastLevel(appcr.StatusCode));

            // Users
            var uiapi = await _usuarioApiService.GetAdminAsync("A");
            if (uiapi.IsSuccess)
            {
                // UserTotal is the number of admin users returned for the "A" filter.
                LogHubDashboardDto.UserTotal = uiapi.Value!.ToList().Count();
            }
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(uiapi.StatusCode) ?? "",
                    uiapi.Message, Conversion.CodeInToastLevel(uiapi.StatusCode));

            // lista hub
            await AtualizarAsync();
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro",
                $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }

    /// <summary>
    /// Each connection id is matched against every row, so one id can mark several rows; rows are
    /// only ever set to "On" here, and the counts are rebuilt from the whole list. Example: 3
    /// SyncOnLine, 2 Portal and 1 Android rows On give SyncOnline 3, PortalOnline 2, AndroidOnline
    /// 1 and UserOnline 3, since UserOnline counts every device except SyncOnLine.
    /// </summary>
    private void OnConnectedUsers(ICollection<string> connectedUsers)
    {
        foreach (var connectionId in connectedUsers)
        {
            foreach (var item in Data.Where(x => x.ConnectionId == connectionId))
            {
                item.Status = "On";
            }
        }

        LogHubDashboardDto.SyncOnline = Data.Where(x => x.Dispositivo == EDeviceType.SyncOnLine && x.Status == "On")
            .Count();
        LogHubDashboardDto.PortalOnline = Data.Where(x => x.Dispositivo == EDeviceType.Portal && x.Status == "On")
            .Count();
        LogHubDashboardDto.AndroidOnline = Data.Where(x => x.Dispositivo == EDeviceType.Android && x.Status == "On")
            .Count();
        LogHubDashboardDto.IosOnline = Data.Where(x => x.Dispositivo == EDeviceType.Ios && x.Status == "On")
            .Count();
        LogHubDashboardDto.UserOnline = Data
            .Where(x => x.Dispositivo != EDeviceType.SyncOnLine && x.Status == "On").Count();

        // Requests a re-render, because this runs from the hub event rather than from a UI
        // callback that would render on its own.
        StateHasChanged();
    }

    private async Task AtualizarAsync()
    {
        try
        {
            // On success Data is replaced with a fresh list carrying the API's statuses; on
            // failure the previous Data stays and a toast is shown.
            var tlhapi = await _timeLogHubApiService.GetAsync();
            if (tlhapi.IsSuccess)
                Data = tlhapi.Value!.ToList();
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(tlhapi.StatusCode) ?? "", 
                    tlhapi.Message, Conversion.CodeInToastLevel(tlhapi.StatusCode));

            // The connected-user reply then sets "On" on the new rows through OnConnectedUsers.
            _hubClientAppService.GetConnectedUsers();
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro",
                $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
    }

    private void OnTimedEvent(object sender, ElapsedEventArgs e)
    {
        // The button text doubles as the live-mode flag, so ticks that arrive after stopping do
        // nothing.
        if (BtLiveText == "Live")
            AtualizarAsync();
    }

    private void BtIniciarPararClick()
    {
        try
        {
            if (BtLiveText == "Live")
            {
                BtLiveText = "Iniciar";
                BtLiveIcon = "bar-live-start";
                // Disposing the timer stops further Elapsed ticks.
                _timer?.Dispose();
                _timer = null;
            }
            else
            {
                BtLiveText = "Live";
                BtLiveIcon = "bar-live-stop";
                // Tempo is in minutes: the default 5 gives 5 × 60000 = 300000 ms.
                _timer = new System.Timers.Timer(Tempo * 60000);
                _timer.Elapsed += OnTimedEvent;
                // AutoReset makes it fire every interval instead of once; setting Enabled starts
                // it.
                _timer.AutoReset = true;
                _timer.Enabled = true;
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", 
                $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtIniciarPararClick", EToastLevel.Error);
        }
            
    }

    private async Task BtExportarClick()
    {
        // AllPages exports every row, not just the visible page; the name embeds today's date as
        // ddMMyyyy.
        ExcelExportProperties excelExportProperties = new ExcelExportProperties
        {
            ExportType = ExportType.AllPages,
            FileName = $"Hub{DateTime.Today:ddMMyyyy}.xlsx"
        };

        await Grid.ExportToExcelAsync(excelExportProperties);
    }

    public void Dispose()
    {
        _hubClientAppService.ReturnConnectedUsers -= OnConnectedUsers;

        // Stops the shared timer so no refresh ticks follow once the page is gone.
        _timer?.Dispose();
    }
}

/*
 * Blazor page, limited to the Admin and Config roles, that shows time log entries in a grid
 * alongside PDV consistency records. On initialization it subscribes to hub client events, loads
 * the store list and the filter origin options, and sets the date range to today. Clicking filter
 * with origin 1 loads entries from the time log API and then sends both hub requests. Any other
 * origin clears the grid and sends only the hub requests. Results from the ReturnLogTransacao and
 * ReturnConsistenciaPdv events are merged into the page state, and Dispose removes the three
 * subscriptions.
 */
using System.Collections.ObjectModel;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;

namespace Pelrifen.UI.Web.Pages.Configuracoes.TimeLog;

[Authorize(Roles = "Admin, Config")]
[Route("/TimeLog")]
public partial class Index : IDisposable
{
    private SfGrid<TimeLogOutputDTO> Grid = null!;
    /// <summary>
    /// Origin 1 combines API time log rows with hub data; any other value shows hub data only.
    /// </summary>
    private int OrigemFiltro { get; set; } = 1;
    private List<TimeLogOutputDTO> Data { get; set; } = new();
    /// <summary>
    /// Holds the date range used by the API query and by both hub requests, so they all cover the
    /// same period.
    /// </summary>
    private ParametroHubFilter parametroHubFilter = new();
    private SfGrid<ConsistenciaPdvDTO> GridConsistencia = null!;
    private DialogBox DgConsistencia = null!;
    /// <summary>
    /// Stays null until the first OnConsistenciaPdv event assigns it.
    /// </summary>
    private ObservableCollection<ConsistenciaPdvDTO> DataConsistencia { get; set; } = null!;
    private IEnumerable<OrigemFiltroAuxiliaryData> DataOrigemFiltro { get; set; } = null!;
    private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; } = null!;
    private bool progressBar = false;

    [Inject] private IEmpresaApiService _empresaApiService { get; set; } = null!;
    [Inject] private ITimeLogApiService _timeLogApiService { get; set; } = null!;
    [Inject] private IHubClientAppService _hubClientAppService { get; set; } = null!;
    [Inject] private HubClientState _hubClientState { get; set; } = null!;
    [Inject] private NotificationAppService _notificationAppService { get; set; } = null!;
    [Inject] private NavigationManager _navigation { get; set; } = null!;
    [Inject] private IJSRuntime _js { get; set; } = null!;
    
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // These subscriptions are removed in Dispose. Without that, the hub service would keep
            // calling handlers on a discarded page.
            _hubClientState.OnChange += StateHasChanged;
            _hubClientAppService.ReturnLogTransacao += OnLogTransacao;
            _hubClientAppService.ReturnConsistenciaPdv += OnConsistenciaPdv;

            progressBar = true;
            var respEmpresa = await _empresaApiService.GetAsync("A,I", true);
            if (respEmpresa.IsSuccess)
            {
                DataLoja = respEmpresa.Value!;
            }
            else
            {
                _notificationAppService.ShowToast($"Status Code: {respEmpresa.StatusCode}", respEmpresa.Message,
                    Conversion.CodeInToastLevel(respEmpresa.StatusCode));
            }

            // Supplies the options for the origin selector that sets OrigemFiltro.
            DataOrigemFiltro = OrigemFiltroAuxiliaryData.Tipo();

            // Both ends start at today, so the default query covers a single day.
            parametroHubFilter.DataInicial = DateTime.Today;
            parametroHubFilter.DataFinal = DateTime.Today;
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro",$"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnInitialized",EToastLevel.Erro);
        }
        finally
        {
            progressBar = false;
        }
    }
    
    /// <summary>
    /// Only stores the chosen range; nothing is queried until BtFiltrarClick runs.
    /// </summary>
    private void OnSelectedRangeDate(Syncfusion.Blazor.Calendars.RangePickerEventArgs<DateTime> args)
    {
        parametroHubFilter.DataInicial = args.StartDate;
        parametroHubFilter.DataFinal = args.EndDate;
    }
    
    private void OnLogTransacao(ObservableCollection<LogTransacaoDTO> logTransacaoDto)
    {
        try
        {
            progressBar = true;
            // The loop walks a new collection built from the incoming items, so changes to the
            // caller's collection cannot break the enumeration.
            foreach (var item in new ObservableCollection<LogTransacaoDTO>(logTransacaoDto))
            {
                Data.Add(new TimeLogOutputDTO()
                {
                    DataHora= item.DataHora,
                    NumeroLoja = item.Id_Loja.ToString("d2"),
                    Nome = item.Nome,
                    Rotina = item.Formulario,
                    Funcao = item.TipoTransacao,
                    RotinaId = item.Referencia,
                    Dispositivo = EDeviceType.Time
                });
            }
            
            // Rows are appended to the same list in place, so the grid is refreshed explicitly to
            // show them.
            Grid.Refresh();
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro",$"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnLogTransacao",EToastLevel.Erro);
        }
        finally
        {
            progressBar = false;
        }
    }

    private void OnConsistenciaPdv(ObservableCollection<ConsistenciaPdvDTO> ConsistenciaPdvDto)
    {
        try
        {
            // Copies the incoming items into a new collection that belongs to this page.
            DataConsistencia = new ObservableCollection<ConsistenciaPdvDTO>(ConsistenciaPdvDto);

            foreach (var item in DataConsistencia)
                item.NumeroLoja = DataLoja.Where(x => x.LojaId == item.Id_Loja).Select(x => x.NumeroLoja).FirstOrDefault();

            StateHasChanged();
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro",
                $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnConsistenciaPdv",
                EToastLevel.Erro);
        }
    }
    
    private async Task BtFiltrarClick()
    {
        try 
        {
            progressBar = true;
            
            if (OrigemFiltro == 1)
            {
                var response = await _timeLogApiService.GetAsync(parametroHubFilter.DataInicial, parametroHubFilter.DataFinal);
                if (response.IsSuccess)
                {
                    // Replaces the list with the API rows. Log entries from the hub are then
                    // appended to it by OnLogTransacao, so one grid shows both sources.
                    Data = response.Value!.ToList();
                    _hubClientAppService.GetLogTransacao(parametroHubFilter);
                    _hubClientAppService.GetConsistenciaPdv(parametroHubFilter);
                }else
                {
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                    // Ends early without sending the hub requests; the finally block still clears
                    // the progress flag.
                    return;
                }
            }
            else
            {
                // Clear keeps the same list instance, so later hub rows are added to the list the
                // grid already uses.
                Data.Clear();
                _hubClientAppService.GetLogTransacao(parametroHubFilter);
                _hubClientAppService.GetConsistenciaPdv(parametroHubFilter);
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro",$"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtFiltrarClick",EToastLevel.Erro);
            return;
        }
        finally
        {
            progressBar = false;
        }
    }

    /// <summary>
    /// Detaches exactly the three handlers attached in OnInitializedAsync.
    /// </summary>
    public void Dispose()
    {
        _hubClientState.OnChange -= StateHasChanged;
        _hubClientAppService.ReturnLogTransacao -= OnLogTransacao;
        _hubClientAppService.ReturnConsistenciaPdv -= OnConsistenciaPdv;
    }
}

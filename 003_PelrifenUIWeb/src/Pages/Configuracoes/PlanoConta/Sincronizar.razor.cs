/*
 * Sync page for the chart of accounts that listens to two injected hub services: on init it
 * subscribes to the state change event and the progress event, the button starts the sync, and
 * each progress message updates the bar value and is appended to a list. Dispose removes both
 * subscriptions.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Collections.ObjectModel;

namespace Pelrifen.UI.Web.Pages.Configuracoes.PlanoConta
{
    [Authorize(Roles = "Admin, Config")]
    [Route("/PlanoConta/Sincronizar")]

    public partial class Sincronizar : IDisposable
    {
        [Inject] private HubClientState _hubClientState { get; set; } = null!;
        [Inject] private IHubClientAppService _hubClientAppService { get; set; } = null!;
        [Inject] private NotificationAppService _notificationAppService { get; set; } = null!;
        [Inject] private IJSRuntime _js { get; set; } = null!;

        /// <summary>
        /// Holds the Index of the latest progress message unchanged, so its range is whatever the
        /// hub sends.
        /// </summary>
        private double ProgressValue { get; set; } = 0;
        /// <summary>
        /// Grows by one entry per progress message and is never cleared here, so repeated syncs
        /// keep adding to it.
        /// </summary>
        private ObservableCollection<HubProgressDTO> hubProgressDto { get; set; } = new ObservableCollection<HubProgressDTO>();

        protected override void OnInitialized()
        {
            try
            {
                // These handlers tie the injected services to this component until Dispose removes
                // them.
                _hubClientState.OnChange += StateHasChanged;
                _hubClientAppService.ReturnProgress += OnProgress;

            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
        }
        private void OnProgress(HubProgressDTO _hubProgressDto)
        {
            ProgressValue = _hubProgressDto.Index;
            StateHasChanged();
            hubProgressDto.Add(_hubProgressDto);
        }

        private void BtSincronizarClick()
        {
            try
            {

                // Nothing is returned to use here; progress is seen only through the
                // ReturnProgress subscription.
                _hubClientAppService.TipoEntradaSaidaSincronizar();

            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSincronizarClick", EToastLevel.Error);
            }
        }

        public void Dispose()
        {
            // Unsubscribing keeps the services from calling OnProgress or StateHasChanged on a
            // disposed component.
            _hubClientState.OnChange -= StateHasChanged;
            _hubClientAppService.ReturnProgress -= OnProgress;
        }
    }
}

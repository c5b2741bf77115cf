/*
 * Blazor page that lists every dashboard configuration and is open only to the Admin and Config
 * roles. On start, OnInitializedAsync sets progressBar, awaits Filtrar and clears the flag in
 * finally. Filtrar fetches the full list from the API and replaces Data. Both methods report
 * failures as toasts instead of throwing to the renderer.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.Dashboard.Configuracao
{
    [Authorize(Roles = "Admin, Config")]
    [Route("/Dashboard/Configuracao")]
    public partial class Index
    {
        #region Injection
        [Inject]
        private IDashboardConfiguracaoApiService _dashboardConfiguracaoApiService { get; set; } = null!;
        [Inject]
        private NotificationAppService _notificationAppService { get; set; } = null!;
        [Inject]
        private NavigationManager _navigation { get; set; } = null!;
        [Inject]
        private IJSRuntime _js { get; set; } = null!;
        #endregion

        #region Properties
        /// <summary>
        /// Starts as an empty list so the markup can render before the first load finishes.
        /// </summary>
        private List<DashboardConfiguracaoOutputDTO> Data { get; set; } = new();
        private bool progressBar;
        #endregion

        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                await Filtrar();
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }

        /// <summary>
        /// Filtrar does not touch progressBar; callers set and clear it around the call. It catches
        /// its own exceptions and reports them under the event name Filtrar.
        /// </summary>
        private async Task Filtrar()
        {
            try
            {
                var dados = await _dashboardConfiguracaoApiService.GetAsync();
                if (dados.IsSuccess)
                {
                    // On success the result is copied into a new list that replaces Data entirely.
                    Data = dados.Value.ToList();
                }
                else
                {
                    // On failure Data keeps its previous contents, which are still empty on the
                    // first load.
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(dados.StatusCode) ?? "", dados.Message, Conversion.CodeInToastLevel(dados.StatusCode));
                }
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Error);
            }
        }
    }
}

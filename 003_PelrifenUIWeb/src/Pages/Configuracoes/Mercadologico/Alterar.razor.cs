/*
 * Edit page for one Mercadologico record chosen by the route Id: on first load it fetches the
 * record through the API service and copies its fields into a local entity, and the save button
 * sends that entity's Id and Status back with PutAsync. Both steps set progressBar while running
 * and clear it afterwards. API failures and exceptions are shown as toasts rather than rethrown,
 * and only a successful save navigates back to the list page.
 */
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace Pelrifen.UI.Web.Pages.Configuracoes.Mercadologico
{
    [Authorize(Roles = "Admin, Config")]
    [Route("/Mercadologico/Alterar/{Id:int}")]
    public partial class Alterar
    {

        [Inject] private IMercadologicoApiService _mercadologicoApiService { get; set; } = null!;
        [Inject] private NotificationAppService _notificationAppService { get; set; } = null!;
        [Inject] private NavigationManager _navigation { get; set; } = null!;
        [Parameter] public int Id { get; set; }

        /// <summary>
        /// Starts as an empty instance, so it is never null before the load finishes and simply
        /// stays empty if the load fails.
        /// </summary>
        private Pelrifen.Domain.Entities.Mercadologico mercadologico = new();
        private bool progressBar;
        private IEnumerable<Pelrifen.Domain.Data.MercadologicoAuxiliaryData> DataStatus { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                // The status options are built locally before the API call, so they are set even
                // when the fetch fails or throws.
                DataStatus = Pelrifen.Domain.Data.MercadologicoAuxiliaryData.Status();

                var response = await _mercadologicoApiService.GetAsync(Id);

                if (response.IsSuccess)
                {
                    // On success Value is assumed non-null; fields are copied one by one into the
                    // existing instance rather than replacing it.
                    mercadologico.Id = response.Value!.Id;
                    mercadologico.Mercadologico1 = response.Value.Mercadologico1;
                    mercadologico.Mercadologico2 = response.Value.Mercadologico2;
                    mercadologico.Mercadologico3 = response.Value.Mercadologico3;
                    mercadologico.Status = response.Value.Status;
                    mercadologico.Descricao = response.Value.Descricao;
                    mercadologico.Nivel = response.Value.Nivel;
                }
                else
                {
                    // The toast title and level are both derived from the status code, and a null
                    // title becomes an empty string.
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                }

            }
            catch (Exception ex)
            {
                // The message is HTML, with the inner exception and the event name appended after
                // line breaks.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }

        private async Task BtSalvarClick()
        {
            try
            {
                progressBar = true;

                // Only Id and Status are sent, so changes to any other field are not saved by this
                // call.
                var response = await _mercadologicoApiService.PutAsync(mercadologico.Id, mercadologico.Status!);

                if (response.IsSuccess)
                {
                    _notificationAppService.ShowToast("Sucesso", response.Message, EToastLevel.Success);

                    // With forceLoad and replace both false this is a client-side navigation that
                    // adds a history entry; on failure the user stays on the page with the edits
                    // intact.
                    _navigation.NavigateTo("/Mercadologico", false, false);
                }
                else
                {
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }
    }
}

/*
 * Profile page that loads the signed-in user's record and lets them submit a new password. On
 * initialization it asks the authorize provider for the authenticated user, fetches that user
 * through the API service by UserId and copies the returned fields into the local usuario. Saving
 * sends usuario.Id and usuario.Senha to the password-reset endpoint, then either navigates home or
 * shows a toast built from the status code. Both handlers raise progressBar while they run and
 * clear it in finally, and turn any exception into a danger toast naming the event.
 */
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Providers;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Calendars;
using System.ComponentModel.DataAnnotations;
using Syncfusion.Blazor.Notifications;
using Pelrifen.UI.Web.Components;
using Pelrifen.Domain.Dtos;

namespace Pelrifen.UI.Web.Pages.Account
{
    [Authorize]
    [Route("/Account/Profile")]
    public partial class Profile
    {
        [Inject] AuthorizeProvider _authorizeProvider { get; set; }
        [Inject] private IUsuarioApiService _usuarioApiService { get; set; }
        [Inject] private NotificationAppService _notificationAppService { get; set; }
        [Inject] private NavigationManager _navigation { get; set; }

        /// <summary>
        /// Starts as an empty instance so the page has an object to bind before loading finishes,
        /// and it stays that way if the fetch does not succeed.
        /// </summary>
        private Usuario usuario = new();
        private bool progressBar = false;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                var currentUsuario = await _authorizeProvider.GetAuthenticatedUser();

                var ret = await _usuarioApiService.GetAsync(currentUsuario.UserId);
                // An unsuccessful result shows nothing here and usuario keeps its defaults; Senha
                // is not among the copied fields.
                if (ret.IsSuccess)
                {
                    usuario.Id = ret.Value.Id;
                    usuario.Status = ret.Value.Status;
                    usuario.Sds = ret.Value.Sds;
                    usuario.Nome = ret.Value.Nome;
                    usuario.Login = ret.Value.Login;
                    usuario.AlterarConfiguracao = ret.Value.AlterarConfiguracao;
                    usuario.ReceberNotificacao = ret.Value.ReceberNotificacao;
                    usuario.Perfil = ret.Value.Perfil;
                    usuario.EmpresaId = ret.Value.EmpresaId;
                    usuario.LojaId = ret.Value.LojaId;
                    usuario.DataAtivo = ret.Value.DataAtivo;
                    usuario.LastUpdate = ret.Value.LastUpdate;
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Danger);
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

                // LastUpdate is stamped locally, but only Id and Senha are passed to the call
                // below.
                usuario.LastUpdate = DateTime.UtcNow;
                var ret = await _usuarioApiService.PutRedefinirSenhaAsync(usuario.Id, usuario.Senha);
                if (ret.IsSuccess)
                {
                    _notificationAppService.ShowToast("Sucesso", ret.Message, EToastLevel.Success);
                    _navigation.NavigateTo("/", false);
                }
                else
                {
                    // CodeInTitle can return null, which becomes an empty toast title.
                    _notificationAppService.ShowToast(ret.StatusCode.CodeInTitle() ?? "", ret.Message, ret.StatusCode.CodeInToastLevel());
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Danger);
            }
            finally
            {
                progressBar = false;
            }
        }

    }
}

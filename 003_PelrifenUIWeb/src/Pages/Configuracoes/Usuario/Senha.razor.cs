/*
 * Code-behind for a password reset page. On initialization it loads the user whose Id comes from
 * the route parameter through the user API service and copies the returned fields into a local
 * Usuario. The save handler then sends that user's Id and Senha to the reset-password endpoint.
 * progressBar is raised during each call and cleared in finally, even after an exception. Success
 * shows a toast and navigates to /Usuario, an API failure shows a toast chosen by status code, and
 * an exception shows an error toast naming the event.
 */
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Interfaces;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.AspNetCore.Components;

namespace Pelrifen.UI.Web.Pages.Configuracoes.Usuario
{
    public partial class Senha
    {

        #region Injetando o serviço no Razor
        [Inject]
        private IUsuarioApiService _usuarioApiService { get; set; }

        [Inject]
        private NotificationAppService _notificationAppService { get; set; }

        [Inject]
        private NavigationManager _navigation { get; set; }


        #endregion

        #region Parametros
        [Parameter]
        public int Id { get; set; }
        #endregion

        private bool progressBar;

        /// <summary>
        /// Created empty so the page has an object before loading finishes; if the load fails or is
        /// unsuccessful, its fields keep their initial values and a later save sends them.
        /// </summary>
        private Domain.Entities.Usuario usuario = new();

        #region Métodos

        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;
                var response = await _usuarioApiService.GetAsync(Id);
                if (response.IsSuccess)
                {
                    // Fields are copied one by one into the existing instance rather than
                    // replacing it; Senha is not among them.
                    usuario.Id = response.Value.Id;
                    usuario.Status = response.Value.Status;
                    usuario.Sds = response.Value.Sds;
                    usuario.Nome = response.Value.Nome;
                    usuario.Login = response.Value.Login;
                    usuario.AlterarConfiguracao = response.Value.AlterarConfiguracao;
                    usuario.ReceberNotificacao = response.Value.ReceberNotificacao;
                    usuario.Perfil = response.Value.Perfil;
                    usuario.EmpresaId = response.Value.EmpresaId;
                    usuario.LojaId = response.Value.LojaId;
                    usuario.DataAtivo = response.Value.DataAtivo;
                    // Stamped with the current UTC time instead of being taken from the response.
                    usuario.LastUpdate = DateTime.UtcNow;
                }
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

        private async Task BtSalvarClick()
        {
            try
            {
                progressBar = true;
                var response = await _usuarioApiService.PutRedefinirSenhaAsync(usuario.Id, usuario.Senha);
                if (response.IsSuccess)
                {
                    _notificationAppService.ShowToast("Sucesso", response.Message, EToastLevel.Success);
                    // Passing false navigates without forcing a full page reload.
                    _navigation.NavigateTo("/Usuario", false);
                }
                else
                {
                    // Title and toast level are derived from the status code; a null title becomes
                    // an empty string.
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
        #endregion
    }
}

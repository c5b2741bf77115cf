/*
 * Lists the companies returned by the consultancy query in a grid and lets a user with the
 * MultiAcesso role activate one of them. Initialization loads the rows into Data, row selection
 * and deselection keep SelectedDataItem current, and the activate button posts that item's Id with
 * the MultiAcesso role to get a new token. On success it signs in again with that token and fully
 * reloads the app at the root; API failures and exceptions are shown as toasts. The progressBar
 * flag is set around both remote calls.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Extensions;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Providers;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;

namespace Pelrifen.UI.Web.Pages.Account
{
    [Authorize(Roles = "MultiAcesso")]
    [Route("/Account/Active")]
    public partial class Active
    {
        #region Fields
        [Inject] private IEmpresaApiService _empresaApiService { get; set; }
        [Inject] private IAccountApiService _accountApiService { get; set; }
        [Inject] private NotificationAppService _notificationAppService { get; set; }
        [Inject] private NavigationManager _navigation { get; set; }
        [Inject] private AuthorizeProvider _authProvider { get; set; }
        [Inject] private IJSRuntime _js { get; set; }
        private List<EmpresaAtivarOutputDTO> Data { get; set; } = new();
        private SfGrid<EmpresaAtivarOutputDTO> Grid;
        private bool progressBar;
        /// <summary>
        /// Holds the grid's current row; it is written only by the select and deselect handlers and
        /// is read by the activate button and PermitirAtivacao.
        /// </summary>
        private EmpresaAtivarOutputDTO SelectedDataItem { get; set; }

        #endregion

        #region Life-Cycle
        /// <summary>
        /// Evento gerado inicialização do componente.
        /// </summary>
        /// <returns></returns>
        protected async override Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                ApiResponseDTO<ICollection<EmpresaAtivarOutputDTO>>? apiResponse = await _empresaApiService.GetEmpresaConsultoriaAsync();

                // On failure Data keeps its initial empty list, so the grid shows no rows.
                if (apiResponse.IsSuccess)
                {
                    Data = apiResponse.Value.ToList();
                }
                else
                {
                    // The toast title and level come from the status code; a null title falls back
                    // to an empty string.
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "",
                                                             apiResponse.Message,
                                                             Conversion.CodeInToastLevel(apiResponse.StatusCode));
                }
            }
            catch (Exception e)
            {
                // The toast text joins the exception message, its inner exception and the event
                // name with HTML line breaks.
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                // Runs on success, failure and exception, so the progress indicator is always
                // cleared.
                progressBar = false;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Evento gerado ao selecionar um registro da Grid.
        /// </summary>
        /// <param name="Args"></param>
        private void GridRowSelect(RowSelectEventArgs<EmpresaAtivarOutputDTO> Args)
        {
            SelectedDataItem = Args.Data;
        }

        /// <summary>
        /// Evento gerado ao desselecionar um registro da Grid.
        /// </summary>
        private void GridRowDeselect(RowDeselectEventArgs<EmpresaAtivarOutputDTO> Args)
        {
            SelectedDataItem = null;
        }

        /// <summary>
        /// Evento gerado ao clicar no botão 'ATIVAR'
        /// </summary>
        /// <returns></returns>
        private async Task BtAtivarClick()
        {
            try
            {
                progressBar = true;

                // With no row selected, SelectedDataItem is null, so reading Id throws and the
                // catch block shows the error toast.
                ApiResponseDTO<TokenOutputDTO> apiResponse = await _accountApiService.PostAsync(SelectedDataItem!.Id, (int)Papel.MultiAcesso);

                if (apiResponse.IsSuccess) // Usuario logado com sucesso?
                {
                    // The keep-logged-in choice is read before session storage is cleared, then
                    // passed to Login with the new token.
                    bool manterLogado = await _authProvider.keepLoggedIn();
                    await _js.ClearSessionStorage();
                    await _authProvider.Login(apiResponse.Value, manterLogado);

                    // The forced reload restarts the app so it picks up the new login state.
                    _navigation.NavigateTo("/", true);
                }

                else
                {
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "",
                                                              apiResponse.Message,
                                                              Conversion.CodeInToastLevel(apiResponse.StatusCode));
                }
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtAtivarClick", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }
        #endregion
        /// <summary>
        /// Returns false only when a row is selected and Data holds more than one item. For
        /// example, three rows with one selected gives false; one row selected, or no selection,
        /// gives true.
        /// </summary>
        private bool PermitirAtivacao()
        {
            if (SelectedDataItem != null && Data.Count() > 1) 
            {
                return false;
            }            

            return true;
        }
    }
}

/*
 * Admin page, restricted to the SysAdmin role, that lists consultoria records in a Syncfusion grid
 * and lets the user open a selected record for editing or delete it after a confirmation dialog.
 * On initialization it loads the status auxiliary data and calls Filtrar, which fetches records
 * with the filter "A,I" and replaces Data. After a successful delete, Filtrar runs again to
 * refresh the list. SelectedDataItem is shared state: the grid selection events set it, and the
 * edit and delete handlers read it. API failures and exceptions are reported as toasts rather than
 * rethrown.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;

using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;

namespace Pelrifen.UI.Web.Pages.Admin.Consultoria
{
    [Authorize(Roles = "SysAdmin")]
    [Route("/Admin/Consultoria")]
    public partial class Index : ComponentBase
    {
        #region >>> Props & Dependency Injection <<<
        #region Inject
        [Inject]
        private IConsultoriaApiService _consultoriaApiService { get; set; }
        [Inject]
        private NotificationAppService _notificationAppService { get; set; }
        [Inject]
        private NavigationManager _navigation { get; set; }
        [Inject]
        private IJSRuntime _js { get; set; }
        #endregion
        #region Fields
        private SfGrid<ConsultoriaOutputDTO> Grid;
        private DialogBox DgExcluir;
        private bool progressBar;
        private string defaultFilter = "A";
        #endregion
        #region Properties                
        private List<ConsultoriaOutputDTO> Data { get; set; }
        private ConsultoriaOutputDTO SelectedDataItem { get; set; }
        private IEnumerable<ConsultoriaAuxiliaryData> DataStatus {get; set;}
        #endregion
        #endregion

        #region >>> Public Area <<<
        #region Properties
        #endregion
        #region Lifecycle Event Handlers
        #endregion
        #endregion        

        #region >>> Private Area <<<
        #region Lifecycle Event Handlers
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Shows the progress bar while loading; the finally block clears it whether
                // loading succeeds or fails.
                progressBar = true;

                DataStatus = ConsultoriaAuxiliaryData.Status();

                await Filtrar();
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast(title: "Erro",message: $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", level: EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }
        #endregion
        #region Auxiliary Methods
        #region Event Handlers
        public void GridRowSelect(RowSelectEventArgs<ConsultoriaOutputDTO> Args)
        {
            SelectedDataItem = Args.Data;
        }
        public void GridRowDeselect(RowDeselectEventArgs<ConsultoriaOutputDTO> Args)
        {
            SelectedDataItem = null;
        }
        private void BtAlterarClick()
        {
            // With no row selected, the null-conditional yields an empty id, so the URL ends at
            // "Alterar/".
            _navigation.NavigateTo($"/Admin/Consultoria/Alterar/{SelectedDataItem?.Id}");
        }
        private void BtExcluirClick()
        {
            DgExcluir.Exibir();
        }
        private async Task BtExcluirConfirmarClick()
        {
            try
            {
                // Needs a selected row; a null selection throws here, inside the try, and is
                // reported as an error toast.
                var apiResponse = await _consultoriaApiService.DeleteAsync(SelectedDataItem.Id);
                if (apiResponse.IsSuccess)
                {
                    // Refreshes the grid before the success toast and only then clears the
                    // selection.
                    await Filtrar();
                    _notificationAppService.ShowToast(title: "Sucesso", message: apiResponse.Message, level: EToastLevel.Success);
                    SelectedDataItem = null;
                }
                else
                {
                    // The status code picks the toast title and level; a null title becomes an
                    // empty string.
                    _notificationAppService.ShowToast(title: Conversion.CodeInTitle(apiResponse.StatusCode)??"", message: apiResponse.Message, level: Conversion.CodeInToastLevel(apiResponse.StatusCode));
                }

            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast(title: "Erro", message: $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtExcluirConfirmarClick", level: EToastLevel.Error);
            }
            finally
            {
                // Closing the dialog in finally means it is hidden after success, API failure or
                // an exception.
                DgExcluir.Ocultar();
            }
        }
        private void BtExcluirCancelarClick()
        {
            DgExcluir.Ocultar();
        }
        #endregion
        #region Others
        private async Task Filtrar()
        {
            try
            {
                var apiResponse = await _consultoriaApiService.GetAsync("A,I");
                if (apiResponse.IsSuccess)
                {

                    // Replaces the whole list; on failure Data keeps its previous value, which is
                    // null on the first load.
                    Data = apiResponse.Value.ToList();
                }
                else
                {
                    _notificationAppService.ShowToast(title: Conversion.CodeInTitle(apiResponse.StatusCode)??"", message: apiResponse.Message, level: Conversion.CodeInToastLevel(apiResponse.StatusCode));
                }
            }
            catch (Exception ex)
            {
                // Filtrar handles its own exceptions, so callers such as OnInitializedAsync never
                // see them; the message names this method as the event.
                _notificationAppService.ShowToast(title: "Erro", message:$"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", level: EToastLevel.Error);
            }
        }
        #endregion
        #endregion
        #endregion
    }
}

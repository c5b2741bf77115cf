/*
 * Lists application settings in a grid for users in the Admin or Config roles. On initialization
 * it fetches the settings from the API and fills each item's description from SettingDetalheData
 * by matching Id. API errors and exceptions are shown as toasts. Selecting a grid row records the
 * item, and the edit action navigates to that item's edit route.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;

namespace Pelrifen.UI.Web.Pages.Configuracoes.Setting;

[Authorize(Roles = "Admin, Config")]
[Route("/Setting")]
public partial class Index
{
    #region Injeções
    [Inject] private ISettingApiService _settingApiService { get; set; } = null!;
    [Inject] private NotificationAppService _notificationAppService { get; set; } = null!;
    [Inject] private NavigationManager _navigation { get; set; } = null!;
    [Inject] private IJSRuntime _js { get; set; } = null!;
    #endregion

    #region Variáveis
    private SfGrid<SettingOutputDTO> Grid = null!;
    private List<SettingOutputDTO> Data { get; set; } = null!;
    /// <summary>
    /// Set by GridRowSelect and cleared by GridRowDeselect, so it holds the last selected row or
    /// null.
    /// </summary>
    private SettingOutputDTO? SelectedDataItem { get; set; } = null!;
    private bool progressBar;
    #endregion

    #region Eventos

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The flag is raised before loading and lowered in finally, so it resets whether
            // Filtrar succeeds or throws.
            progressBar = true;
            await Filtrar();
        }
        catch (Exception exc)
        {
            _notificationAppService
                .ShowToast("Erro", $"{exc.Message}<br>{exc.InnerException}<br><b>Evento:</b> OnInitialized",
                    Domain.Enums.EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }

    public void GridRowSelect(RowSelectEventArgs<SettingOutputDTO> Args)
    {
        SelectedDataItem = Args.Data;
    }

    public void GridRowDeselect(RowDeselectEventArgs<SettingOutputDTO> Args)
    {
        SelectedDataItem = null;
    }

    #endregion

    #region Ações

    /// <summary>
    /// With no row selected the Id interpolates as empty, giving "/Setting/Alterar/".
    /// </summary>
    private void BtAlterarClick() => _navigation.NavigateTo($"/Setting/Alterar/{SelectedDataItem?.Id}");

    #endregion

    #region Procedimentos

    private async Task Filtrar()
    {
        try
        {
            var response = await _settingApiService.GetAsync();
            if (response.IsSuccess)
            {
                // Data is replaced only on a successful response.
                Data = response.Value!.ToList();
                foreach (var item in Data)
                {
                    // FirstOrDefault yields null when no entry shares the Id, e.g. an item with Id
                    // 7 and no matching entry keeps a null Descricao.
                    item.Descricao = SettingDetalheData.Descricao().Where(x => x.Id == item.Id).Select(x => x.Text).FirstOrDefault();
                }
            }
            else
            {
                // The title falls back to an empty string when the status code maps to none.
                _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
            }
        }
        catch (Exception exc)
        {
            _notificationAppService
                .ShowToast("Erro", $"{exc.Message}<br>{exc.InnerException}<br><b>Evento:</b> Filtrar",
                    Domain.Enums.EToastLevel.Error);
        }
    }
    #endregion

}

/*
 * Code-behind for a Blazor page that shows GrupoConta records in a Syncfusion grid. On
 * initialization it fills the status, layout and type option lists, restores the filter saved in
 * browser session storage under "filtroGrupoConta" (or saves the default one), then loads rows
 * through Filtrar. Row select and deselect events keep SelectedDataItem current, and both the edit
 * navigation and the delete confirmation read it. API failures and exceptions are reported as
 * toasts rather than thrown.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Extensions;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Syncfusion.Blazor.Grids;
using System.Text.Json;

namespace Pelrifen.UI.Web.Pages.Configuracoes.GrupoConta;

public partial class Index
{
    private SfGrid<GrupoContaOutputDTO> Grid;
    private DialogBox DgExcluir;
    private DialogBox DgFiltrar;
    private bool progressBar;

    private List<GrupoContaOutputDTO> Data { get; set; }
    private GrupoContaOutputDTO SelectedDataItem { get; set; }

    private IEnumerable<GrupoContaAuxiliaryData> DataStatus { get; set; }
    private IEnumerable<GrupoContaAuxiliaryData> DataStatusAll { get; set; }
    private IEnumerable<GrupoContaAuxiliaryData> DataLayoutGroup { get; set; }
    private IEnumerable<GrupoContaAuxiliaryData> DataTipo { get; set; }

    private GrupoContaFilter SelectedFilter = new GrupoContaFilter();

    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;

            DataStatus = GrupoContaAuxiliaryData.Status();
            DataStatusAll = GrupoContaAuxiliaryData.StatusAll();
            DataLayoutGroup = GrupoContaAuxiliaryData.LayoutGroup();
            DataTipo = GrupoContaAuxiliaryData.Tipo();

            // A filter saved earlier in this browser session is restored, so the page reopens with
            // the last confirmed filter. Otherwise the default filter is written, so later visits
            // find one.
            if (await _js.GetFromSessionStorage("filtroGrupoConta") != null)
            {
                var sessionSearch = await _js.GetFromSessionStorage("filtroGrupoConta");
                SelectedFilter = JsonSerializer.Deserialize<GrupoContaFilter>(sessionSearch);
            }
            else
                await _js.SetInSessionStorage("filtroGrupoConta", JsonSerializer.Serialize(SelectedFilter));

            // Only Status and Layout from the filter are sent to the API, passed as two separate
            // strings.
            await Filtrar(SelectedFilter.Status, SelectedFilter.Layout);
        }
        catch (Exception ex)
        {
            // The message includes the event name, and the progress bar is cleared in finally
            // whether loading succeeded or not.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }

    public void GridRowSelect(RowSelectEventArgs<GrupoContaOutputDTO> Args)
    {
        SelectedDataItem = Args.Data;
    }

    public void GridRowDeselect(RowDeselectEventArgs<GrupoContaOutputDTO> Args)
    {
        SelectedDataItem = null;
    }

    private void BtAlterarClick()
    {
        // With no row selected, the null-conditional gives an empty id segment, producing
        // "/GrupoConta/Alterar/".
        _navigation.NavigateTo($"/GrupoConta/Alterar/{SelectedDataItem?.Id}", false);
    }

    private async Task BtExcluirConfirmarClick()
    {
        try
        {
            // Expects a row to have been selected before the delete dialog is confirmed.
            ApiResponseDTO<bool> apiResponse = await _grupoContaApiService.DeleteAsync(SelectedDataItem.Id);

            if (apiResponse.IsSuccess)
            {
                // The grid is reloaded with the current filter before the selection is cleared, so
                // the deleted row disappears from the list.
                await Filtrar(SelectedFilter.Status, SelectedFilter.Layout);
                _notificationAppService.ShowToast("Sucesso", apiResponse.Message, EToastLevel.Success);
                SelectedDataItem = null;
            }
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "", apiResponse.Message, Conversion.CodeInToastLevel(apiResponse.StatusCode));
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtExcluirConfirmarClick", EToastLevel.Error);
        }
        finally
        {
            // Running in finally closes the dialog after a success, an API error or an exception
            // alike.
            DgExcluir.Ocultar();
        }
    }

    private void BtExcluirCancelarClick()
    {
        DgExcluir.Ocultar();
    }

    /// <summary>
    /// Data is replaced only on success. On a failed response the previous rows stay, and the
    /// status code is mapped to the toast's title and level.
    /// </summary>
    private async Task Filtrar(string status, string layout)
    {
        try
        {
            ApiResponseDTO<ICollection<GrupoContaOutputDTO>> apiResponse = await _grupoContaApiService.GetAsync(status, layout);

            if (apiResponse.IsSuccess)
                Data = apiResponse.Value.ToList();
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "", apiResponse.Message, Conversion.CodeInToastLevel(apiResponse.StatusCode));
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Error);
        }
    }

    private async Task BtFiltrarConfirmarClick()
    {
        try
        {
            await Filtrar(SelectedFilter.Status, SelectedFilter.Layout);
            // Filtrar catches its own errors, so the filter is saved even when the reload failed,
            // and it is restored on the next visit.
            await _js.SetInSessionStorage("filtroGrupoConta", JsonSerializer.Serialize(SelectedFilter));
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", EToastLevel.Error);
        }
        finally
        {
            // The dialog is hidden whatever the outcome of filtering or saving.
            DgFiltrar.Ocultar();
        }
    }

    private void BtFiltrarCancelarClick()
    {
        DgFiltrar.Ocultar();
    }
}

/*
 * Code-behind for an authorized page listing chart-of-accounts entries in a grouped Syncfusion
 * grid, with filter and delete dialogs. On initialization it fills the dropdown option sets,
 * restores the filter from browser session storage (or saves the default there), and loads rows
 * through Filtrar. Row selection sets SelectedDataItem, which the edit navigation and delete
 * confirmation read. Confirming a filter reloads the rows and saves the filter under the same
 * session key, so it survives page reloads. Every API failure or exception is shown as a toast
 * rather than thrown.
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
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using System.Text.Json;

namespace Pelrifen.UI.Web.Pages.Configuracoes.PlanoConta;

[Authorize(Roles = $"{nameof(EPermissoes.Admin)}, {nameof(EPermissoes.Config)}")]
public partial class Index
{
    /// <summary>
    /// Rows are grouped by their ContaSinteticoId value.
    /// </summary>
    private string[] GroupedColumns = new string[] { "ContaSinteticoId" };
    private SfGrid<PlanoContaOutputDTO> Grid = null!;
    private List<PlanoContaOutputDTO> Data { get; set; } = null!;
    /// <summary>
    /// Set by row selection and cleared on deselect or after a successful delete.
    /// </summary>
    private PlanoContaOutputDTO? SelectedDataItem { get; set; } = null!;
    private PlanoContaFilter SelectedFilter = new();
    private DialogBox DgExcluir = null!;
    private DialogBox DgFiltrar = null!;
    private IEnumerable<PlanoContaAuxiliaryData> DataStatusAll { get; set; } = null!;
    private IEnumerable<PlanoContaAuxiliaryData> DataLayoutGroup { get; set; } = null!;
    private IEnumerable<PlanoContaAuxiliaryData> DataStatus { get; set; } = null!;
    private IEnumerable<PlanoContaAuxiliaryData> DataTipo { get; set; } = null!;
    private IEnumerable<PlanoContaAuxiliaryData> DataFluxo { get; set; } = null!;
    private IEnumerable<PlanoContaAuxiliaryData> DataLayout { get; set; } = null!;
    private bool progressBar = false;

    // Injects

    [Inject] private IPlanoContaApiService _planoContaApiService { get; set; }

    [Inject] private NotificationAppService _notificationAppService { get; set; }

    [Inject] private NavigationManager _navigation { get; set; }

    [Inject] private IJSRuntime _js { get; set; }

    // Injects

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The finally block resets this flag even if loading throws.
            progressBar = true;
            // Data
            DataStatusAll = PlanoContaAuxiliaryData.StatusAll();
            DataLayoutGroup = PlanoContaAuxiliaryData.LayoutGroup();
            DataStatus = PlanoContaAuxiliaryData.Status();
            DataTipo = PlanoContaAuxiliaryData.Tipo();
            DataFluxo = PlanoContaAuxiliaryData.Fluxo();
            DataLayout = PlanoContaAuxiliaryData.Layout();

            // Get OnInitialized filters persisted Session Storage
            var getFiltroPlanoConta = await _js.GetFromSessionStorage("filtroPlanoConta");

            if (getFiltroPlanoConta is not null)
            {
                var getFiltros = await _js.GetFromSessionStorage("filtroPlanoConta");
                // The stored JSON replaces the default filter, so the grid reopens with the last
                // confirmed filter.
                SelectedFilter = JsonSerializer.Deserialize<PlanoContaFilter>(getFiltros)!;
            }
            else
            {
                // Nothing is stored yet, so the default filter is saved for later visits.
                await _js.SetInSessionStorage("filtroPlanoConta", JsonSerializer.Serialize(SelectedFilter));
            }

            // The filter's Layout is passed positionally as Filtrar's second argument.
            await Filtrar(SelectedFilter.Status, SelectedFilter.Layout);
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

    public void RowBound(RowDataBoundEventArgs<PlanoContaOutputDTO> args)
    {
        // Rows whose Tipo is "S" are rendered in bold.
        if (args.Data.Tipo == "S")
        {
            args.Row.AddClass(new string[] { "fw-bold" });
        }
    }

    public void GridRowSelect(RowSelectEventArgs<PlanoContaOutputDTO> Args)
    {
        SelectedDataItem = Args.Data;
    }

    public void GridRowDeselect(RowDeselectEventArgs<PlanoContaOutputDTO> Args)
    {
        SelectedDataItem = null!;
    }

    private void BtAlterarClick()
    {
        // With no row selected, the null-conditional leaves the id segment empty in the URL.
        _navigation.NavigateTo($"/PlanoConta/Alterar/{SelectedDataItem?.Id}");
    }

    private async Task BtExcluirConfirmarClick()
    {
        try
        {
            // If nothing is selected, the dereference throws and the catch below shows it as a
            // toast.
            ApiResponseDTO<bool> apiResponse = await _planoContaApiService.DeleteAsync(SelectedDataItem!.Id);
            if (apiResponse.IsSuccess)
            {
                // The grid is reloaded with the current filter before the success toast and the
                // clearing of the selection.
                await Filtrar(SelectedFilter.Status, SelectedFilter.Layout);
                _notificationAppService.ShowToast("Sucesso", apiResponse.Message, EToastLevel.Success);
                SelectedDataItem = null;
            }
            else
            {
                // Non-success responses map the status code to a toast title and level; a null
                // title becomes an empty string.
                _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "", apiResponse.Message, Conversion.CodeInToastLevel(apiResponse.StatusCode));
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtExcluirConfirmarClick", EToastLevel.Danger);
        }
        finally
        {
            // The confirmation dialog closes on success, on failure and on exceptions alike.
            DgExcluir.Ocultar();
        }
    }

    private void BtExcluirCancelarClick()
    {
        DgExcluir.Ocultar();
    }

    private async Task Filtrar(string status, string tipo)
    {
        try
        {
            // Errors are reported here and not rethrown, so callers carry on after a failed load.
            ApiResponseDTO<ICollection<PlanoContaOutputDTO>> apiResponse = await _planoContaApiService.GetAsync(status, tipo);
            if (apiResponse.IsSuccess)
            {
                // On success, Value is assumed non-null; on failure, Data keeps its previous rows.
                Data = apiResponse.Value!.ToList();
            }
            else
            {
                _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "", apiResponse.Message, Conversion.CodeInToastLevel(apiResponse.StatusCode));
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Danger);
        }
    }

    private async Task BtFiltrarConfirmarClick()
    {
        try
        {
            await Filtrar(SelectedFilter!.Status, SelectedFilter!.Layout);
            // This runs after Filtrar, which swallows its own errors, so the filter is saved even
            // when the reload failed.
            await _js.SetInSessionStorage("filtroPlanoConta", JsonSerializer.Serialize(SelectedFilter));
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", EToastLevel.Danger);
        }
        finally
        {
            // The filter dialog closes whatever the outcome.
            DgFiltrar.Ocultar();
        }
    }

    private void BtFiltrarCancelarClick()
    {
        DgFiltrar.Ocultar();
    }
}

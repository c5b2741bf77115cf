/*
 * Backs a budget list page. On load it fetches the stores, preselects the active ones in the
 * filter, and then either restores a filter saved in browser session storage or saves the current
 * one. It then queries the budgets into the grid. The grid selection is kept in SelectedDataItens,
 * and that list drives everything else: which buttons are visible, the routes the navigation
 * handlers build from the first selected row, and which rows the delete confirmation removes one
 * by one. The filter dialog validates the filter, queries with it and writes it back to session
 * storage, so a later visit starts from the last filter that was applied.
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
using Pelrifen.UI.Web.Providers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.SplitButtons;
using System.Text.Json;
using CustomValidation = Pelrifen.UI.Web.Utils.CustomValidation;

namespace Pelrifen.UI.Web.Pages.Controladoria.Orcamento;

[Route("/Orcamento")]
[Authorize(Roles = "Admin, Comercial, ComercialEditar")]
public partial class Index //razor.cs
{
    [Inject] private IEmpresaApiService _empresaApiService { get; set; }
    [Inject] private IOrcamentoApiService _orcamentoApiService { get; set; }
    [Inject] private AuthorizeProvider _authorizeProvider { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] private NavigationManager _navigation { get; set; }
    [Inject] private IJSRuntime _js { get; set; }

    /// <summary>
    /// Syncfusion grid reference, set by the markup; the selection handlers read the full selection
    /// from it.
    /// </summary>
    private SfGrid<OrcamentoOutputDTO> Grid;
    /// <summary>
    /// Stays null until the first successful query, and keeps its previous rows whenever a later
    /// query fails.
    /// </summary>
    private List<OrcamentoOutputDTO> Data { get; set; }
    /// <summary>
    /// Holds the grid's current selection; the handlers below use its first element as the row to
    /// act on.
    /// </summary>
    private List<OrcamentoOutputDTO> SelectedDataItens { get; set; } = new();
    private DialogBox DgExcluir;
    private DialogBox DgFiltrar;
    private OrcamentoFilter SelectedFilter = new();
    private CustomValidation customValidation;
    private IEnumerable<OrcamentoAuxiliaryData> DataStatus { get; set; }
    private IEnumerable<OrcamentoAuxiliaryData> DataStatusAll { get; set; }
    private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; }
    /// <summary>
    /// Set for the length of OnInitializedAsync so the markup can show loading; the finally block
    /// clears it even when loading throws.
    /// </summary>
    private bool progressBar;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;

            DataStatus = OrcamentoAuxiliaryData.Status();
            DataStatusAll = OrcamentoAuxiliaryData.StatusAll();

            // Loads both active and inactive stores, so the store picker can list every one while
            // only the active ones are preselected below.
            ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>> result = await _empresaApiService.GetAsync("A,I", true);
            if (result.IsSuccess)
                {
                    DataLoja = result.Value;
                    // Preselects only stores with status "A". If a saved session filter exists, it
                    // replaces this whole filter a few lines later, so the preselection then has
                    // no effect.
                    SelectedFilter.LojasId = DataLoja.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {result.StatusCode}", result.Message, Conversion.CodeInToastLevel(result.StatusCode));
                }

            //Verificar se existe Filtro Salvo no Session. 
            if (await _js.GetFromSessionStorage("filtroOrcamento") != null)
            {
                string filterSalvo = await _js.GetFromSessionStorage("filtroOrcamento");
                // The restored filter replaces the whole SelectedFilter object, including its
                // periods and store ids.
                SelectedFilter = JsonSerializer.Deserialize<OrcamentoFilter>(filterSalvo);
            }
            else
            {
                // With no saved filter, the default one built above is stored, so the next visit
                // in the same session restores it.
                await _js.SetInSessionStorage("filtroOrcamento", JsonSerializer.Serialize(SelectedFilter));
            }

            // The initial query runs with whichever filter won: the restored one or the default.
            await Filtrar(SelectedFilter);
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

    public async Task GridRowSelect(RowSelectEventArgs<OrcamentoOutputDTO> args)
    {
        // The whole selection is re-read from the grid instead of using the event's row, so
        // multi-row selection and deselection stay in step.
        SelectedDataItens = await Grid.GetSelectedRecordsAsync();
   }
    public async Task GridRowDeselect(RowDeselectEventArgs<OrcamentoOutputDTO> args)
   {
        SelectedDataItens = await Grid.GetSelectedRecordsAsync();
   }


    private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
    {
        // Replaces, rather than merges, the filter's store ids with the picker's current choice;
        // an empty choice leaves an empty list, which ValidarCustom rejects.
        SelectedFilter.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
    }

    private void BtAlterarClick()
    {
        try
        {
            // Uses the first selected row; with no selection the index throws, and the catch below
            // shows it as a toast.
            _navigation.NavigateTo($"/Orcamento/Alterar/{SelectedDataItens[0].Id}");
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtAlterarClick", EToastLevel.Error);
        }
    }

    private void BtCalcularClick()
    {
        try
        {
            // With no selection it opens the calculation page without parameters.
            if (SelectedDataItens == null || SelectedDataItens.Count == 0)
            {
                _navigation.NavigateTo($"/Orcamento/Calcular");
            }
            else
            {
                // Every selected row contributes its LojaId, but the period segment comes only
                // from the first row, formatted as year-month-day with zero padding.
                _navigation.NavigateTo(
                    $"/Orcamento/Calcular/" + Conversion.ListIntToString(SelectedDataItens.Select(x => x.LojaId).ToList())
                    + "/" + SelectedDataItens[0].Periodo.ToString("yyyy-MM-dd"));
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtCalcularClick", EToastLevel.Error);
        }
    }

    private void EditarClick(MenuEventArgs args)
    {
        // The menu item id picks the route segment, and the selected row's Id, NumeroLoja and
        // period fill the rest. "EditarMercadologico" maps to the "Mercadologico" segment, and
        // unknown ids navigate nowhere.
        switch (args.Item.Id)
        {
            case "DiaMercadologico":
                _navigation.NavigateTo($"/Orcamento/Editar/DiaMercadologico/{SelectedDataItens[0].Id}/{SelectedDataItens[0].NumeroLoja}/{SelectedDataItens[0].Periodo.ToString("yyyy-MM-dd")}");
                break;
            case "DiasMes":
                _navigation.NavigateTo($"/Orcamento/Editar/DiasMes/{SelectedDataItens[0].Id}/{SelectedDataItens[0].NumeroLoja}/{SelectedDataItens[0].Periodo.ToString("yyyy-MM-dd")}");
                break;
            case "MesMercadologico":
                _navigation.NavigateTo($"/Orcamento/Editar/MesMercadologico/{SelectedDataItens[0].Id}/{SelectedDataItens[0].NumeroLoja}/{SelectedDataItens[0].Periodo.ToString("yyyy-MM-dd")}");
                break;
            case "EditarMercadologico":
                _navigation.NavigateTo($"/Orcamento/Editar/Mercadologico/{SelectedDataItens[0].Id}/{SelectedDataItens[0].NumeroLoja}/{SelectedDataItens[0].Periodo.ToString("yyyy-MM-dd")}");
                break;
        }
    }

    private void DetalharClick(MenuEventArgs args)
    {
        // Same routing scheme as EditarClick but under Detalhar, with three options and no
        // Mercadologico case.
        switch (args.Item.Id)
        {
            case "DiaMercadologico":
                _navigation.NavigateTo($"/Orcamento/Detalhar/DiaMercadologico/{SelectedDataItens[0].Id}/{SelectedDataItens[0].NumeroLoja}/{SelectedDataItens[0].Periodo.ToString("yyyy-MM-dd")}");
                break;
            case "DiasMes":
                _navigation.NavigateTo($"/Orcamento/Detalhar/DiasMes/{SelectedDataItens[0].Id}/{SelectedDataItens[0].NumeroLoja}/{SelectedDataItens[0].Periodo.ToString("yyyy-MM-dd")}");
                break;
            case "MesMercadologico":
                _navigation.NavigateTo($"/Orcamento/Detalhar/MesMercadologico/{SelectedDataItens[0].Id}/{SelectedDataItens[0].NumeroLoja}/{SelectedDataItens[0].Periodo.ToString("yyyy-MM-dd")}");
                break;
        }
    }

    private bool VisualizarBtAlterar()
    {
        // Visible only when exactly one row is selected.
        if (SelectedDataItens.Count == 0 || SelectedDataItens.Count > 1)
            return false;
        else
            return true;
    }

    private bool VisualizarBtEditar()
    {
        if (SelectedDataItens.Count == 0 || SelectedDataItens.Count > 1)
            return false;
        else
        {
            // Besides requiring exactly one row, this hides Editar when that row's Status is "A".
            if (SelectedDataItens[0].Status == "A") return false;
            else return true;
        }
    }

    private bool VisualizarBtDetalhar()
    {
        if (SelectedDataItens.Count == 0 || SelectedDataItens.Count > 1)
            return false;
        else
        {
            // Same rule as VisualizarBtEditar: one row selected and Status other than "A".
            if (SelectedDataItens[0].Status == "A") return false;
            else return true;
        }
    }

    private async Task BtExcluirClick()
    {
        try
        {
            // The page admits Comercial, but deletion needs Admin or ComercialEditar. Admin is
            // checked first, and the second role is queried only if it fails.
            var result = await _authorizeProvider.IsRoleUser("Admin");
            if (!result)
                result = await _authorizeProvider.IsRoleUser("ComercialEditar");

            if (result)
                DgExcluir.Exibir();
            else
                _notificationAppService.ShowToast("Aviso", "Permissão de Acesso Negado.", EToastLevel.Info);
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtExcluirClick", EToastLevel.Error);
        }
    }

    private async Task BtExcluirConfirmarClick()
    {
        try
        {
            // Deletes run one at a time, with one toast per row. A failed response does not stop
            // the loop, but an exception does, leaving the remaining rows undeleted and the
            // selection uncleared.
            foreach (var item in SelectedDataItens)
            {
                ApiResponseDTO<bool> result = await _orcamentoApiService.DeleteAsync(item.Id);
                if (result.IsSuccess)
                    _notificationAppService.ShowToast("Sucesso", result.Message, EToastLevel.Success);
                else
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(result.StatusCode) ?? "", result.Message, Conversion.CodeInToastLevel(result.StatusCode));

            }
            // Refreshes the grid before clearing the selection. The finally block hides the dialog
            // on every path.
            await Filtrar(SelectedFilter);
            SelectedDataItens.Clear();
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtExcluirConfirmarClick", EToastLevel.Error);
        }
        finally
        {
            DgExcluir.Ocultar();
        }
    }

    private void BtExcluirCancelarClick()
    {
        DgExcluir.Ocultar();
    }


    private async Task Filtrar(OrcamentoFilter filter)
    {
        try
        {
            // Exceptions are caught here, so callers never see a failed query through their own
            // catch blocks.
            ApiResponseDTO<ICollection<OrcamentoOutputDTO>> result = await _orcamentoApiService.GetAsync(filter);
            if (result.IsSuccess)
                Data = result.Value.ToList();
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(result.StatusCode) ?? "", result.Message, Conversion.CodeInToastLevel(result.StatusCode));
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Error);
        }
    }

    private bool ValidarCustom()
    {
        try
        {
            // Clears errors from any earlier attempt first, so messages that are no longer true
            // disappear.
            customValidation?.ClearErrors();
            var errors = new Dictionary<string, List<string>>();

            if (SelectedFilter.LojasId.Count == 0)
                errors.Add(nameof(SelectedFilter.LojasId), new() { "Selecione uma loja." });

            // A year of 1 marks an unset default date. An error on either bound is reported under
            // the PeriodoInicial key only.
            if(SelectedFilter.PeriodoInicial.Year == 1 || SelectedFilter.PeriodoFinal.Year == 1)
                errors.Add(nameof(SelectedFilter.PeriodoInicial), new() { "Período inválido." });


            if (errors.Any())
                customValidation?.DisplayErrors(errors);
            else
                return true;
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
        }

        // Reached when errors were shown or an exception occurred, such as a null LojasId list; in
        // both cases the filter is not applied.
        return false;

    }

    private async Task BtFiltrarConfirmarClick()
    {
        try
        {
            if (ValidarCustom())
            {
                await Filtrar(SelectedFilter);
                // The filter is saved after the query even if Filtrar reported a failure, since
                // Filtrar swallows its errors. The dialog then closes; when validation fails it
                // stays open with the messages.
                await _js.SetInSessionStorage("filtroOrcamento", JsonSerializer.Serialize(SelectedFilter));
                DgFiltrar.Ocultar();
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", EToastLevel.Error);
        }
    }

    private void BtFiltrarCancelarClick()
    {
        // Only closes the dialog; SelectedFilter is not reset here.
        DgFiltrar.Ocultar();
    }
}

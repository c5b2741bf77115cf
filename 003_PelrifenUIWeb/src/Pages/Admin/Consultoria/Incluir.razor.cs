/*
 * Blazor page, limited to the SysAdmin role, for creating a consultoria record and linking
 * companies to it. On load it fills the state list and a company grid. Picking a state loads that
 * state's municipalities and clears the chosen municipality. Selecting or deselecting grid rows
 * re-reads the selected companies. Saving checks the CNPJ, rebuilds the company links from the
 * selection, posts the entity and, on success, returns to the consultoria list.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Utils;
using static System.Runtime.InteropServices.JavaScript.JSType;
using Syncfusion.Blazor.DropDowns;
using Pelrifen.Domain.Utils;
using Pelrifen.Domain.Validations;

namespace Pelrifen.UI.Web.Pages.Admin.Consultoria;

[Authorize(Roles = RolesName.SysAdmin)]
[Route("/Admin/Consultoria/Incluir")]
public partial class Incluir : ComponentBase
{
    #region Injeções de Dependências

    [Inject] private ILocalidadeApiService _localidadeApiService { get; set; } = default!;
    [Inject] private IConsultoriaApiService _consultoriaApiService { get; set; } = default!;
    [Inject] private IEmpresaApiService _empresaApiService { get; set; } = default!;
    [Inject] private NotificationAppService _notificationAppService { get; set; } = default!;
    [Inject] private NavigationManager _navigation { get; set; } = default!;

    #endregion

    #region Vairáves

    /// <summary>
    /// Bound from the markup; both row handlers read the current selection from it.
    /// </summary>
    private SfGrid<EmpresaOutputDTO> Grid = default!;

    private IEnumerable<EmpresaOutputDTO> DataEmpresa { get; set; } = default!;
    private IEnumerable<Estado> DataEstado { get; set; } = default!;
    private IEnumerable<Municipio> DataMunicipio { get; set; } = default!;
    /// <summary>
    /// Stays null until the first row event, which is why ValidarCustom checks for null before
    /// using it.
    /// </summary>
    private List<EmpresaOutputDTO> SelectedEmpresas { get; set; } = default!;
    
    private bool progressBar = false;
    /// <summary>
    /// Entity bound to the form and posted unchanged by BtSalvarClick, apart from its
    /// ConsultoriaEmpresas list, which ValidarCustom rebuilds.
    /// </summary>
    private Pelrifen.Domain.Entities.Consultoria consultoria = new Pelrifen.Domain.Entities.Consultoria();
    private CustomValidation customValidation = default!;

    #endregion

    #region Overrides

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Reset in the finally block, so the indicator clears even when a call throws.
            progressBar = true;

            // A failed state request shows no toast and leaves DataEstado at its default, unlike
            // the company request below.
            var response = await _localidadeApiService.GetEstadosAsync(1058);
            if (response.IsSuccess)
            {
                DataEstado = response.Value;
            }

            var responseEmpresa = await _empresaApiService.GetAsync(0, 0, "G", "A");
            if (responseEmpresa.IsSuccess)
            {
                DataEmpresa = responseEmpresa.Value.ToList();
            }
            else
            {
                _notificationAppService.ShowToast(responseEmpresa.StatusCode.CodeInTitle() ?? "", responseEmpresa.Message, responseEmpresa.StatusCode.CodeInToastLevel());
            }
        }
        catch (Exception ex)
        {
            // The message carries the inner exception and the handler name, so the toast shows
            // which event failed.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }

    #endregion

    #region Eventos

    /// <summary>
    /// When the state is cleared (null value), no request is made and DataMunicipio keeps the
    /// previous state's municipalities.
    /// </summary>
    private async Task ChangeEstado(ChangeEventArgs<int?, Estado> args)
    {
        if (args.Value.HasValue)
        {
            var response = await _localidadeApiService.GetMunicipiosAsync(args.Value.Value);
            if (response.IsSuccess)
            {
                DataMunicipio = response.Value;
            }
        }
        
        // Runs whether or not a state was chosen, so a municipality from another state cannot stay
        // selected.
        consultoria.MunicipioId = null;
        consultoria.Municipio = null;
    }
    
    /// <summary>
    /// Reads the whole selection back from the grid instead of adding the single row, so
    /// multi-select and deselect both leave the list accurate.
    /// </summary>
    public async Task GetSelected(RowSelectEventArgs<EmpresaOutputDTO> args)
    {
        SelectedEmpresas = await Grid.GetSelectedRecordsAsync();
    }

    public async Task GetDeselected(RowDeselectEventArgs<EmpresaOutputDTO> args)
    {
        SelectedEmpresas = await Grid.GetSelectedRecordsAsync();
    }

    /// <summary>
    /// Returns true only when there are no errors. An empty or null Cnpj passes because only a
    /// non-empty value is checked. An exception shows a toast and returns false.
    /// </summary>
    private bool ValidarCustom()
    {
        try
        {
            customValidation?.ClearErrors();

            Dictionary<string, List<string>> errors = new();

            if (!string.IsNullOrEmpty(consultoria.Cnpj) && !CNPJValidation.IsCnpj(consultoria.Cnpj))
            {
                errors.Add(nameof(consultoria.Cnpj), new List<string> { "CNPJ inválido." });
            }

            if (errors.Any())
            {
                customValidation?.DisplayErrors(errors);
            }
            else
            {
                // Cleared first so repeated save attempts don't stack links: two selected
                // companies and two clicks still give two links, not four.
                consultoria.ConsultoriaEmpresas.Clear();

                if (SelectedEmpresas != null && SelectedEmpresas.Count > 0)
                {
                    foreach (var empresa in SelectedEmpresas)
                    {
                        // Each link takes only EmpresaId from the grid row; ConsultoriaId and
                        // LojaId are set to 0.
                        consultoria.ConsultoriaEmpresas.Add(new ConsultoriaEmpresa
                        {
                            ConsultoriaId = 0,
                            EmpresaId = empresa.Id,
                            LojaId = 0,
                        });
                    }
                }
                
                return true;
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
        }

        return false;
    }
    
    public async Task BtSalvarClick()
    {
        try
        {
            progressBar = true;
            
            // On failed validation nothing is posted; ValidarCustom has already shown the errors.
            if (ValidarCustom())
            {
                var response = await _consultoriaApiService.PostAsync(consultoria);
                if (response.IsSuccess)
                {
                    _notificationAppService.ShowToast("Sucesso", response.Message, EToastLevel.Success);
                    _navigation.NavigateTo("/Admin/Consultoria", false);
                }
                else
                {
                    // On a failed post the page stays open with the form data intact, so the user
                    // can retry.
                    _notificationAppService.ShowToast(response.StatusCode.CodeInTitle() ?? "", response.Message, response.StatusCode.CodeInToastLevel());

                }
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

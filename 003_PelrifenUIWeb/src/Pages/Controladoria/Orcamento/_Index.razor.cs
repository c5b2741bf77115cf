/*
 * Blazor page that creates a budget record. On start it subscribes to hub-state changes and to the
 * hub's pre-calculation event, then loads the store list from the company API. The user picks
 * stores and a period and asks for a pre-calculation; the hub's answer comes back through
 * OnOrcamentoPreCalculo rather than as a return value, and fills the computed fields. Saving
 * checks the form and the store selection, posts the record, and then either navigates away or
 * resets the form, depending on the chosen option. Dispose removes both event subscriptions added
 * at start.
 */
namespace Pelrifen.UI.Web.Pages.Controladoria.Orcamento;

using AppServices.Services;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Authorization;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Buttons;
using static Pelrifen.Domain.Utils.Conversion;

/// <summary>
/// Page Criar Orcameto.
/// </summary>
[Authorize(Roles = "Admin, ComercialEditar")]
[Route("/Orcamento/Criar")]
public partial class Criar : ComponentBase, IDisposable
{
    [Inject] private IEmpresaApiService _empresaApiService { get; set; }
    [Inject] private IOrcamentoApiService _orcamentoApiService { get; set; }
    [Inject] private IHubClientAppService _hubClientAppService { get; set; }
    [Inject] private HubClientState _hubClientState { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] private NavigationManager _navigation { get; set; }

    /// <summary>
    /// Default caption, shown until a pre-calculation result replaces it with the label sent by the
    /// hub.
    /// </summary>
    private string faturamentoBaseLabel = "Faturamento Base:";
    /// <summary>
    /// Busy flag for the page. It is set before each operation and cleared in a finally block,
    /// except for the hub request, where it is cleared only when the result event arrives.
    /// </summary>
    private bool progressBar;
    private EditContext EditFormContext { get; set; }
    /// <summary>
    /// Model bound to the form. Whenever this instance is replaced, EditFormContext must be rebuilt
    /// around the new one, as BtSalvarClick does.
    /// </summary>
    private Orcamento orcamento = new Orcamento();
    
    /// <summary>
    /// May be null, so every use goes through the null-conditional operator.
    /// </summary>
    private CustomValidation customValidation;
    
    private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; }
    private List<EmpresaLojaOutputDTO> SelectedLoja { get; set; } = new List<EmpresaLojaOutputDTO>();

    /// <summary>
    /// OnInitializedAsync.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Each subscription here is paired with a removal in Dispose.
            _hubClientState.OnChange += StateHasChanged;
            _hubClientAppService.ReturnOrcamentoPreCalculo += OnOrcamentoPreCalculo;
            EditFormContext = new EditContext(orcamento);
            progressBar = true;
            // If the call fails, a toast shows the status code and DataLoja stays null.
            var response = await _empresaApiService.GetAsync("A", true);
            if (response.IsSuccess)
            {
                DataLoja = response.Value;
            }
            else
            {
                _notificationAppService.ShowToast($"Status Code: {response.StatusCode}", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.Danger);
        }
        finally
        {
            progressBar = false;
        }
    }

    private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
    {
        // The whole reference is replaced, so a null list can reach the later checks. Those checks
        // treat null the same as empty.
        SelectedLoja = empresaLojaOutputDto;
    }
    
    private void BtBuscarDadosClick()
    {
        try
        {
            if (SelectedLoja == null || SelectedLoja.Count == 0)
            {
                _notificationAppService.ShowToast("Atenção", "Selecione uma Loja", Domain.Enums.EToastLevel.Warning);
                return;
            }
            // The flag is not reset in this method; OnOrcamentoPreCalculo clears it once the hub
            // replies.
            progressBar = true;

            // Every selected store's LojaId is sent, together with the period currently in the
            // form.
            var filter = new ParametroHubFilter
            {
                LojasId = SelectedLoja.Select(x => x.LojaId).ToList(),
                Periodo = orcamento.Periodo
            };
            _hubClientAppService.OrcamentoPreCalculo(filter);
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtFiltrarClick", Domain.Enums.EToastLevel.Danger);
        }
    }
    
    private void OnOrcamentoPreCalculo(OrcamentoPreCalculoDTO values)
    {
        try
        {
            orcamento.Desembolso = values.Desembolso;
            orcamento.MargemMedia = values.MargemMedia;
            orcamento.FaturamentoBase = values.FaturamentoBase;
            faturamentoBaseLabel = values.FaturamentoBaseLabel;

            progressBar = false;
            // The hub service calls this handler, not a UI event, so the page would not re-render
            // without this call.
            StateHasChanged();
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnOrcamentoPreCalculo", Domain.Enums.EToastLevel.Danger);
        }
    }
    
    private bool ValidarCustom()
    {
        try
        {
            customValidation?.ClearErrors();
            var errors = new Dictionary<string, List<string>>();
            if (SelectedLoja == null || SelectedLoja.Count == 0)
            {
                errors.Add(nameof(orcamento.LojaId), new List<string> { "Selecione uma Loja." });
            }

            // The form rules run before the store error is shown. If both fail, false is returned
            // and only the field errors appear.
            if (!(EditFormContext.Validate()))
            {
                return false;
            }

            if (errors.Any())
            {
                customValidation?.DisplayErrors(errors);
            }
            else
            {
                // Only the first selected store is stored. For example, with stores 5 and 9
                // selected, LojaId becomes 5.
                orcamento.LojaId = SelectedLoja.Select(x => x.LojaId).FirstOrDefault();
                return true;
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> ValidarCustom", Domain.Enums.EToastLevel.Danger);
        }
        // Reached when the store error was displayed or an exception was caught.
        return false;
    }
    
    /// <summary>
    /// "calcular" opens the calculation page, "continuar" resets the form for another entry, and
    /// any other value returns to the list.
    /// </summary>
    private async Task BtSalvarClick(string opcaoSalvar)
    {
        try
        {
            progressBar = true;
            if (ValidarCustom())
            {
                var response = await _orcamentoApiService.PostAsync(orcamento);
                if (response.IsSuccess)
                {
                    _notificationAppService.ShowToast("Sucesso", response.Message, Domain.Enums.EToastLevel.Success);
                    switch (opcaoSalvar)
                    {
                        case "calcular":
                            // The URL carries the saved store id and the period in year-month-day
                            // form.
                            _navigation.NavigateTo($"/Orcamento/Calcular/{orcamento.LojaId}/{orcamento.Periodo:yyyy-MM-dd}", false);
                            break;
                        case "continuar":
                            // The period is kept so the next entry starts with it. The model, the
                            // selection and the EditContext are all renewed, so old values and
                            // validation state are cleared.
                            var periodo = orcamento.Periodo;
                            orcamento = new Orcamento();
                            orcamento.Periodo = periodo;
                            SelectedLoja.Clear();
                            EditFormContext = new EditContext(orcamento);
                            break;
                        default:
                            _navigation.NavigateTo("/Orcamento", false);
                            break;
                    }
                }
                else
                {
                    // CodeInTitle may give null, which is replaced by an empty title.
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                }
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtSalvarClick", Domain.Enums.EToastLevel.Danger);
        }
        finally
        {
            progressBar = false;
        }
    }
    
    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
        // Unsubscribing keeps the hub from calling back into this page after it is gone.
        _hubClientState.OnChange -= StateHasChanged;
        _hubClientAppService.ReturnOrcamentoPreCalculo -= OnOrcamentoPreCalculo;
    }
}

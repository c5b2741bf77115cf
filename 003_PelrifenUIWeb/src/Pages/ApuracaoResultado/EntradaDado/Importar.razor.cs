/*
 * Blazor page where the user picks stores, a period and import options, and starts an import
 * through the hub client service. It then shows the progress that service reports back. On init it
 * subscribes to hub state changes and progress events and loads the store list. Dispose removes
 * both subscriptions. Each progress event updates a numeric value and is added to an observable
 * list, which is cleared whenever a new import starts. Errors are shown as toasts that name the
 * event where they occurred.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.Collections.ObjectModel;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Inputs;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.EntradaDado
{
    [Authorize(Roles = "Admin, ApuracaoEditar")]
    [Route("/EntradaDado/Importar")]
    public partial class Importar : ComponentBase, IDisposable
    {
        [Inject] private HubClientState _hubClientState { get; set; } = null!;
        [Inject] private IEmpresaApiService _empresaApiService { get; set; } = null!;
        [Inject] private IEntradaDadoApiService _entradaDadoApiService { get; set; } = null!;
        [Inject] private IHubClientAppService _hubClientAppService { get; set; } = null!;
        [Inject] private NotificationAppService _notificationAppService { get; set; } = null!;
        [Inject] private NavigationManager _navigation { get; set; } = null!;
        private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; } = null!;
        private EntradaDadoImportarDTO entradaDadoImportarDto = new();
        private CustomValidation? customValidation;
        private ObservableCollection<HubProgressDTO> hubProgressDto { get; set; } = new();
        private double ProgressValue { get; set; }
        private bool progressBar;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Both handlers are removed in Dispose; otherwise the services would keep calling
                // into this component after it is gone.
                _hubClientState.OnChange += StateHasChanged;
                _hubClientAppService.ReturnProgress += OnProgress;

                progressBar = true;
                var responseLoja = await _empresaApiService.GetAsync("A", true);
                if (responseLoja.IsSuccess)
                {
                    DataLoja = responseLoja.Value!;
                }
                else
                {
                    // On a failed response DataLoja stays unassigned, and the status code sets the
                    // toast's level.
                    _notificationAppService.ShowToast($"Status Code: {responseLoja.StatusCode}", responseLoja.Message, responseLoja.StatusCode.CodeInToastLevel());
                }
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.danger);
            }
            finally
            {
                // Runs in finally, so the loading bar is cleared on success, on an error response
                // and on an exception.
                progressBar = false;
            }
        }

        private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
        {
            // Each selection change replaces the whole id list. Clearing the selection gives an
            // empty list, which ValidarCustom rejects.
            entradaDadoImportarDto.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
        }

        private void OnProgress(HubProgressDTO _hubProgressDto)
        {
            // The bar shows the Index of the latest event. Earlier events stay in hubProgressDto
            // until the next import starts.
            ProgressValue = _hubProgressDto.Index;
            StateHasChanged();
            hubProgressDto.Add(_hubProgressDto);
        }

        /// <summary>
        /// Clears earlier messages, then collects errors keyed by field name so the validation
        /// component can attach them to those fields. Returns true only when no rule fails; an
        /// exception raises a toast and returns false.
        /// </summary>
        private bool ValidarCustom()
        {
            try
            {
                customValidation?.ClearErrors();
                Dictionary<string, List<string>> errors = new();

                if (entradaDadoImportarDto.LojasId == null || !entradaDadoImportarDto.LojasId.Any())
                    errors.Add(nameof(entradaDadoImportarDto.LojasId), new List<string>() { "Selecione uma Loja." });

                // The error is filed under FonteDeDados, although the check reads the two import
                // flags.
                if (!entradaDadoImportarDto.ImportarGerencial && !entradaDadoImportarDto.ImportarFinanceiro)
                    errors.Add(nameof(entradaDadoImportarDto.FonteDeDados), new List<string>() { "Obrigatório importar layout gerencial ou financeiro."});

                if (errors.Any())
                {
                    customValidation?.DisplayErrors(errors);
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.danger);
            }

            return false;
        }

        private void BtImportarClick()
        {
            try
            {
                if (ValidarCustom())
                {
                    // Clears the previous run's entries so the list shows only this import's
                    // progress.
                    hubProgressDto.Clear();

                    var parametros = new ParametroHubFilter() { 
                        LojasId = entradaDadoImportarDto.LojasId!,
                        Periodo = entradaDadoImportarDto.Periodo,
                        ExcluirDadoImportado = true,
                        ExcluirDadoPlanilha = entradaDadoImportarDto.ExcluirDadoPlanilha,
                        ExcluirDadoDigitado = entradaDadoImportarDto.ExcluirDadoDigitado,
                        ImportarGerencial = entradaDadoImportarDto.ImportarGerencial,
                        ImportarFinanceiro = entradaDadoImportarDto.ImportarFinanceiro,
                    };

                    // Progress for this run comes back through the ReturnProgress subscription
                    // made in OnInitializedAsync.
                    _hubClientAppService.EntradaDadoImportar(parametros);
                }
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtImportar", EToastLevel.danger);
            }
        }

        public void Dispose()
        {
            _hubClientState.OnChange -= StateHasChanged;
            _hubClientAppService.ReturnProgress -= OnProgress;
        }
    }
}

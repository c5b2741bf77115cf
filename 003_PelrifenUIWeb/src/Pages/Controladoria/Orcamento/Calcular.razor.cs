/*
 * Lets a user pick stores, merchandise categories and a period, then starts a calculation through
 * the hub client and shows its progress. OnInitializedAsync subscribes to hub events and loads the
 * store list, three on/off settings and the category list, pre-filling the form from the route.
 * The selection handlers edit orcamentoCalcularDto, which is the form state shared by every
 * method. BtCalcularClick validates that state, copies it into a ParametroHubFilter and passes it
 * to the hub client. Progress arrives later through OnProgress, and Dispose removes the two
 * handlers that initialization attached.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Inputs;
using System.Collections.ObjectModel;

namespace Pelrifen.UI.Web.Pages.Controladoria.Orcamento
{
    [Authorize(Roles = "Admin, ComercialEditar")]
    [Route("/Orcamento/Calcular")]
    [Route("/Orcamento/Calcular/{LojasId}")]
    [Route("/Orcamento/Calcular/{LojasId}/{Periodo:datetime}")]
    public partial class Calcular : ComponentBase, IDisposable
    {
        #region Injects
        [Inject]
        private HubClientState _hubClientState { get; set; } = default!;

        [Inject]
        private ISettingApiService _settingApiService { get; set; } = default!;  

        [Inject]
        private IMercadologicoApiService _mercadologicoApiService { get; set; } = default!;

        [Inject]
        private IEmpresaApiService _empresaApiService { get; set; } = default!;

        [Inject]
        private IOrcamentoApiService _orcamentoApiService { get; set; } = default!;

        [Inject]
        private IHubClientAppService _hubClientAppService { get; set; } = default!;

        [Inject]
        private NotificationAppService _notificationAppService { get; set; } = default!;   

        [Inject]
        private NavigationManager _navigation { get; set; } = default!;

        [Inject]
        private IJSRuntime _js { get; set; } = default!;
        #endregion

        #region Parameters variables
        #endregion

        #region State
        /// <summary>
        /// Form state, filled from the route and settings at startup, changed by the selection
        /// handlers and copied into the hub filter on each click.
        /// </summary>
        private OrcamentoCalcularDTO orcamentoCalcularDto = new OrcamentoCalcularDTO();
        [Parameter]
        public string LojasId { get; set; } = default!;
        [Parameter]
        public DateTime? Periodo { get; set; } = default!;
        private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; } = default!;
        private IEnumerable<MercadologicoOutputDTO> DataMercadologico { get; set; } = default!;

        /// <summary>
        /// Progress entries for the current run, one per hub event; cleared when a new calculation
        /// starts.
        /// </summary>
        private ObservableCollection<HubProgressDTO> hubProgressDto { get; set; } = new ObservableCollection<HubProgressDTO>();

        //Progress
        private bool progressBar;
        private double ProgressValue { get; set; }

        //Validation
        CustomValidation customValidation = default!;
        #endregion

        #region OnInitialized
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Both subscriptions keep a reference to this component inside the services, so
                // Dispose must remove them or the handlers keep firing after the page is gone.
                _hubClientState.OnChange += StateHasChanged;
                _hubClientAppService.ReturnProgress += OnProgress;

                // Shown while the three loads run; the finally block hides it even when a load
                // throws.
                progressBar = true;

                var _resultLoja = await _empresaApiService.GetAsync("A", true);

                if (_resultLoja.IsSuccess)
                {
                    // Route values are applied only here, so a failed store load also drops the
                    // preselected stores and period; with no Periodo in the route the DTO keeps
                    // its own default.
                    DataLoja = _resultLoja.Value;

                    // Select Loja
                    orcamentoCalcularDto.LojasId = this.LojasId.StringToListInt();
                    // Periodo
                    orcamentoCalcularDto.Periodo = (Periodo != null) ? Convert.ToDateTime(Periodo!) : orcamentoCalcularDto.Periodo;
                }
                else
                    _notificationAppService.ShowToast($"Status Code: {_resultLoja.StatusCode}", _resultLoja.Message, _resultLoja.StatusCode.CodeInToastLevel());

                //Search Settings
                var _resultSettings = await _settingApiService.GetAsync();

                if (_resultSettings.IsSuccess)
                {
                    // Setting ids 1, 2 and 3 switch Perda, Quebra and Consumo; only the exact
                    // value "S" turns a flag on, and a missing setting yields null and so false.
                    orcamentoCalcularDto.CalcularPerda = _resultSettings.Value.Where(x => x.Id == 1).Select(x => x.Valor).FirstOrDefault() == "S" ? true : false;
                    orcamentoCalcularDto.CalcularQuebra = _resultSettings.Value.Where(x => x.Id == 2).Select(x => x.Valor).FirstOrDefault() == "S" ? true : false;
                    orcamentoCalcularDto.CalcularConsumo = _resultSettings.Value.Where(x => x.Id == 3).Select(x => x.Valor).FirstOrDefault() == "S" ? true : false;
                }
                else
                    _notificationAppService.ShowToast($"Status Code: {_resultSettings.StatusCode}", _resultSettings.Message, _resultSettings.StatusCode.CodeInToastLevel());

                //Search Mercadologico
                var _resultMercadologicos = await _mercadologicoApiService.GetAsync("A", 0);

                // On failure DataMercadologico stays unset, which ValidarCustom then reports, so
                // the calculation cannot be started.
                if (_resultMercadologicos.IsSuccess)
                    DataMercadologico = _resultMercadologicos.Value;
                else
                    _notificationAppService.ShowToast($"Status Code: {_resultMercadologicos.StatusCode}", _resultMercadologicos.Message, _resultMercadologicos.StatusCode.CodeInToastLevel());
            }
            catch (Exception ex)
            {
                // An exception from any load stops the remaining loads; the toast names the event
                // so the source of the failure is visible.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.Danger);
            }
            finally
            {
                progressBar = false;
            }
        }

        /// <summary>
        /// Index is used directly as the bar value, so the hub decides its scale; each event is
        /// also kept in hubProgressDto for the list display.
        /// </summary>
        private void OnProgress(HubProgressDTO _hubProgressDto)
        {
            ProgressValue = _hubProgressDto.Index;
            StateHasChanged();

            hubProgressDto.Add(_hubProgressDto);
        }
        #endregion

        #region Events
        /// <summary>
        /// Replaces the whole store list with the selected LojaId values on every change; clearing
        /// the selection gives an empty list, which validation rejects.
        /// </summary>
        private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
        {
            orcamentoCalcularDto.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
        }

        /// <summary>
        /// An empty category selection is allowed and later means every loaded category.
        /// </summary>
        private void OnSelectedMercadologico(List<MercadologicoOutputDTO> mercadologicoOutputDto)
        {
            orcamentoCalcularDto.MercadologicosId = mercadologicoOutputDto.Select(x => x.Id).ToList();
        }

        #region Button
        //Validate
        private bool ValidarCustom()
        {
            try
            {
                // Clear the existing errors
                customValidation?.ClearErrors();

                // Create a dictionary to hold our validation errors
                var _erros = new Dictionary<string, List<string>>();

                // Null and empty are both treated as no store chosen.
                if (orcamentoCalcularDto.LojasId == null || orcamentoCalcularDto.LojasId.Count == 0)
                    _erros.Add("LojasId", new List<string>() { "Selecione a(s) Loja(s)." });
                
                // Checks the loaded category list, not the user's selection, because an empty
                // selection is expanded to all loaded categories on click.
                if (DataMercadologico == null || DataMercadologico.Count() == 0)
                    _erros.Add("MercadologicosId", new List<string>() { "Mercadológico(s) não localizado(s)." });


                // Errors are keyed by the DTO property names, and nothing is displayed when both
                // checks pass.
                if (_erros.Any())
                {
                    //Display the errors
                    customValidation?.DisplayErrors(_erros);

                    //Error validations
                    return false;
                }
                else
                    //Returns success validations
                    return true;
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", Domain.Enums.EToastLevel.Danger);
            }
            // Reached only after an exception, so a failing validation never starts the
            // calculation.
            return false;
        }

        private void BtCalcularClick()
        {
            try
            {
                if (ValidarCustom())
                {
                    // Drops the entries of the previous run before new progress events arrive.
                    hubProgressDto.Clear();

                    // Example: with categories 10, 20 and 30 loaded and none selected, the filter
                    // receives [10, 20, 30]; the expanded list is written back into the DTO, so it
                    // stays in effect for later clicks until the selection changes.
                    if (orcamentoCalcularDto.MercadologicosId.Count() == 0)
                        orcamentoCalcularDto.MercadologicosId = DataMercadologico.Select(x => x.Id).ToList();

                    // Copies every calculation input from the form; results are not read here but
                    // come back as ReturnProgress events handled by OnProgress.
                    ParametroHubFilter _parametroHubFilter = new ParametroHubFilter()
                    {
                        LojasId = this.orcamentoCalcularDto.LojasId,
                        MercadologicoId = orcamentoCalcularDto.MercadologicosId,
                        CalcularPerda = orcamentoCalcularDto.CalcularPerda,
                        CalcularQuebra = this.orcamentoCalcularDto.CalcularQuebra,
                        CalcularConsumo = this.orcamentoCalcularDto.CalcularConsumo,
                        ParticipacaoVendaAnual = this.orcamentoCalcularDto.ParticipacaoVendaAnual,
                        MediaComercial = this.orcamentoCalcularDto.MediaComercial,
                        MediaFinanceiro = this.orcamentoCalcularDto.MediaFinanceiro,
                        Periodo = this.orcamentoCalcularDto.Periodo,
                    };

                    // Chamar um método no servidor
                    _hubClientAppService.OrcamentoCalcular(_parametroHubFilter);
                }
            }
            catch (Exception ex)
            {
                // Errors thrown while building the filter or calling the hub surface as a toast
                // instead of breaking the page.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtCalcularClick", Domain.Enums.EToastLevel.Danger);
            }
        }
        #endregion
        #endregion

        #region Dispose
        /// <summary>
        /// Removes exactly the two handlers added in OnInitializedAsync, using the same method
        /// references so the unsubscription matches.
        /// </summary>
        public void Dispose()
        {
            _hubClientState.OnChange -= StateHasChanged;
            _hubClientAppService.ReturnProgress -= OnProgress;
        }
        #endregion
    }
}

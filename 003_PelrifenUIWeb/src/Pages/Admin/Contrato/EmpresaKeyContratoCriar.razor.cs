/*
 * A Blazor page for SysAdmin users that creates a company key contract. On load it generates a key
 * for the DTO and loads the environment and state options. Picking a state reloads the
 * municipality list, and the save button validates the form before posting the DTO. Validation
 * messages reach the form through the customValidation reference. Failures and exceptions appear
 * as toasts rather than being thrown.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.Domain.Validations;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.Linq.Expressions;

namespace Pelrifen.UI.Web.Pages.Admin.Contrato
{
    [Authorize(Roles = "SysAdmin")]
    [Route("/Admin/Contrato/Criar")]
    public partial class Criar : ComponentBase
    {
        [Inject] private ILocalidadeApiService _localidadeApiService { get; set; }
        [Inject] private IEmpresaKeyApiService _empresakeyApiService { get; set; }
        [Inject] private NotificationAppService _notificationAppService { get; set; }
        [Inject] private NavigationManager _navigation { get; set; }

        /// <summary>
        /// Set to true while loading or saving runs, and reset in finally blocks so it clears even
        /// when an exception is shown as a toast.
        /// </summary>
        private bool progressBar;
        /// <summary>
        /// Reference to the form's validation component; it may be null before the first render,
        /// hence the null-conditional calls.
        /// </summary>
        private CustomValidation customValidation;
        /// <summary>
        /// The single DTO the form binds to; it is posted unchanged on save.
        /// </summary>
        private EmpresaKeyContratoDTO empresaKeyContratoDto = new EmpresaKeyContratoDTO();
        private IEnumerable<EmpresaAuxiliaryData> DataAmbiente { get; set; } 
        private IEnumerable<Estado> DataEstado { get; set; }
        private IEnumerable<Municipio> DataMunicipio { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;
                // The key is produced once per page load, so every visit to this page starts with
                // a new key.
                empresaKeyContratoDto.Chave = EmpresaKeyContratoDTO.GerarChave();

                //data Comboboxs
                DataAmbiente = EmpresaAuxiliaryData.Ambiente();
                // On a failed result DataEstado stays null, which leaves the state list empty and
                // shows no toast.
                var ufs = await _localidadeApiService.GetEstadosAsync(1058);
                if (ufs.IsSuccess)
                    DataEstado = ufs.Value;

            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.ERROR);
            }
            finally
            {
                progressBar = false;
            }
        }
        /// <summary>
        /// Reads args.Value.Value directly, so it expects a non-null state selection.
        /// </summary>
        private async Task ChangeEstado(Syncfusion.Blazor.DropDowns.ChangeEventArgs<int?, Estado> args)
        {
            var municipios = await _localidadeApiService.GetMunicipiosAsync(args.Value.Value);
            if (municipios.IsSuccess)
                DataMunicipio = municipios.Value;

            // Clearing the chosen municipality stops a city from the previous state being
            // submitted with the new state.
            empresaKeyContratoDto.MunicipioId = null;
            empresaKeyContratoDto.Municipio = null;
        }
        /// <summary>
        /// Gathers every field error in one pass so the user sees all problems at once; returns
        /// true only when none are found, and false on errors or on an exception.
        /// </summary>
        private bool ValidarCustom()
        {
            try
            {
                customValidation?.ClearErrors();
                var errors = new Dictionary<string, List<string>>();

                if (string.IsNullOrEmpty(empresaKeyContratoDto.Ambiente))
                    errors.Add(nameof(EmpresaKeyContratoDTO.Ambiente), new List<string> { "Informe o Ambiente Contratado." });

                if (string.IsNullOrEmpty(empresaKeyContratoDto.RazaoSocial))
                    errors.Add(nameof(EmpresaKeyContratoDTO.RazaoSocial), new List<string> { "Informe a Razão Social." });
                
                if (string.IsNullOrEmpty(empresaKeyContratoDto.NomeFantasia))
                    errors.Add(nameof(EmpresaKeyContratoDTO.NomeFantasia), new List<string> { "Informe o Nome Fantasia." });
                
                // State and municipality are checked through their Id values but reported under
                // the Estado and Municipio keys, which is where the messages are shown.
                if (!empresaKeyContratoDto.EstadoId.HasValue)
                    errors.Add(nameof(EmpresaKeyContratoDTO.Estado), new List<string> { "Informe o Estado." });
                
                if (!empresaKeyContratoDto.MunicipioId.HasValue)
                    errors.Add(nameof(EmpresaKeyContratoDTO.Municipio), new List<string> { "Informe o Município." });
                 
                // The else branch keeps at most one Cnpj entry, since Dictionary.Add throws on a
                // duplicate key: an empty value gives the "Informe" message, otherwise
                // CNPJValidation decides.
                if (string.IsNullOrEmpty(empresaKeyContratoDto.Cnpj))
                    errors.Add(nameof(EmpresaKeyContratoDTO.Cnpj), new List<string> { "Informe o CNPJ." });
                else if (!CNPJValidation.IsCnpj(empresaKeyContratoDto.Cnpj))
                    errors.Add(nameof(EmpresaKeyContratoDTO.Cnpj), new List<string> { "CNPJ inválido."});


                if (errors.Any())
                {
                    customValidation?.DisplayErrors(errors);
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.ERROR);
            }

            return false;
        }
        /// <summary>
        /// Validation runs before any network call, so a form that fails it never reaches the API.
        /// </summary>
        public async Task BtSalvarClick()
        {
            try
            { 
                    progressBar = true; 
                if (ValidarCustom())
                {
                      var response = await _empresakeyApiService.PostAsync(empresaKeyContratoDto);
                      if (response.IsSuccess)
                      {
                          _notificationAppService.ShowToast("Sucesso", response.Message, EToastLevel.SUCCESS);
                          // With forceLoad false the navigation stays client-side, and with
                          // replace false it adds a history entry.
                          _navigation.NavigateTo("/Admin/Contrato", false, false);
                      }
                      else
                          _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                }
            }
            catch (Exception ex)
            {            
                    _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.ERROR);
            }
            finally
            {
                progressBar = false; 
            }
        }
    }
}

/*
 * Shows a store record for editing, lets the user replace its logo and saves the changes through
 * the company API. On start it loads the status and type option lists and the record for the route
 * id. It then fetches states by the record's country and municipalities by its state. Uploads
 * decode the chosen image into the shared empresa object and refresh the preview. Saving sends
 * that same object back.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Syncfusion.Blazor.Inputs;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.UI.Web.Pages.Configuracoes.Loja
{
    [Authorize(Roles = "Admin, Config")]
    [Route("/Loja/Alterar/{LojaId:int}")]
    public partial class Alterar : ComponentBase
    {
        /// <summary>
        /// Filled from the {LojaId:int} route segment, so only integer ids reach this page. It
        /// selects the record to load and is copied onto empresa so the update targets the same
        /// store.
        /// </summary>
        [Parameter] public int LojaId { get; set; }
        #region Propriedades

        /// <summary>
        /// Set at the start of loading and saving and cleared in each finally block, so it also
        /// resets when a call throws.
        /// </summary>
        private bool progressBar;
        /// <summary>
        /// Created up front so the form has an object to bind before loading ends. If the fetch
        /// fails, its fields stay at their defaults.
        /// </summary>
        private Empresa empresa = new Empresa();
        private IEnumerable<LojaAuxiliaryData>? DataStatus { get; set; }
        private IEnumerable<LojaAuxiliaryData>? DataTipo { get; set; }
        private IEnumerable<Domain.Entities.Estado>? DataEstado { get; set; }
        private IEnumerable<Municipio>? DataMunicipio { get; set; }
        private string? ImageUrl { get; set; }
        /// <summary>
        /// Passed unchanged as the second argument of PutAsync when saving.
        /// </summary>
        private bool ReplicaLogo { get; set; }

        #endregion

        #region Injects

        [Inject]
        private ILocalidadeApiService _localidadeApiService { get; set; }
        [Inject]
        private IEmpresaApiService _empresaApiService { get; set; }
        [Inject]
        private NotificationAppService _notificationAppService { get; set; }
        [Inject]
        private NavigationManager _navigation { get; set; }
        #endregion

        #region Métodos


        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                DataStatus = LojaAuxiliaryData.Status();
                DataTipo = LojaAuxiliaryData.Tipo();

                // Fields are copied one by one onto the existing empresa instead of replacing the
                // object, so the form keeps the same instance.
                var resultEmpresa = await _empresaApiService.GetAsync(LojaId);

                if (resultEmpresa.IsSuccess)
                {
                    empresa.LojaId = LojaId;
                    empresa.NumeroLoja = resultEmpresa.Value.NumeroLoja;
                    empresa.Status = resultEmpresa.Value.Status;
                    empresa.Tipo = resultEmpresa.Value.Tipo;
                    empresa.RazaoSocial = resultEmpresa.Value.RazaoSocial;
                    empresa.NomeFantasia = resultEmpresa.Value.NomeFantasia;
                    empresa.Logo = resultEmpresa.Value.Logo;
                    empresa.LogoType = resultEmpresa.Value.LogoType;
                    empresa.Endereco = resultEmpresa.Value.Endereco;
                    empresa.Numero = resultEmpresa.Value.Numero;
                    empresa.Complemento = resultEmpresa.Value.Complemento;
                    empresa.Bairro = resultEmpresa.Value.Bairro;
                    empresa.EstadoId = resultEmpresa.Value.EstadoId;
                    empresa.MunicipioId = resultEmpresa.Value.MunicipioId;
                    empresa.Cep = resultEmpresa.Value.Cep;
                    empresa.PaisId = resultEmpresa.Value.PaisId;
                    empresa.Cnpj = resultEmpresa.Value.Cnpj;
                    empresa.InscricaoEstadual = resultEmpresa.Value.InscricaoEstadual;
                    empresa.Contato = resultEmpresa.Value.Contato;
                    empresa.DDI = resultEmpresa.Value.DDI;
                    empresa.DDD = resultEmpresa.Value.DDD;
                    empresa.Telefone = resultEmpresa.Value.Telefone;
                    empresa.Celular = resultEmpresa.Value.Celular;
                    empresa.EMail = resultEmpresa.Value.EMail;
                    empresa.Site = resultEmpresa.Value.Site;
                    empresa.DataAbertura = resultEmpresa.Value.DataAbertura;
                    empresa.DataCadastro = resultEmpresa.Value.DataCadastro;
                    empresa.Observacao = resultEmpresa.Value.Observacao;
                }
                else
                {
                    // The status code is mapped to a toast title and level. A null title becomes
                    // an empty string.
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(resultEmpresa.StatusCode) ?? "", resultEmpresa.Message, Conversion.CodeInToastLevel(resultEmpresa.StatusCode));
                }

                // Both location lookups depend on PaisId and EstadoId copied above. If either is
                // null, .Value throws and the outer catch shows the error toast.
                ApiResponseDTO<ICollection<Domain.Entities.Estado>> resultDataEstado = await _localidadeApiService.GetEstadosAsync(empresa.PaisId.Value);
                if (resultDataEstado.IsSuccess)
                {
                    DataEstado = resultDataEstado.Value;
                }

                ApiResponseDTO<ICollection<Municipio>> resultDataMunicipio = await _localidadeApiService.GetMunicipiosAsync(empresa.EstadoId.Value);
                if (resultDataMunicipio.IsSuccess)
                {
                    DataMunicipio = resultDataMunicipio.Value;
                }

                // Builds a data URL for the stored logo. LogoType "image/png" gives
                // "data:image/png;base64,<bytes as base64>".
                if (empresa.Logo != null)
                {
                    string imageBase64Data = Convert.ToBase64String(empresa.Logo, 0, empresa.Logo.Length);
                    ImageUrl = string.Format("data:{0};base64,{1}", empresa.LogoType, imageBase64Data);
                }
            }
            catch (Exception ex)
            {
                // Shows the exception and inner exception messages with HTML line breaks, naming
                // the event that failed.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}" + $"<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }

        /// <summary>
        /// Runs when an upload starts and stores the chosen image in empresa so the next save
        /// includes it.
        /// </summary>
        private void OnUploadStart(Syncfusion.Blazor.Inputs.UploadingEventArgs args)
        {
            try
            {
                // RawFile is treated as a data URL. Splitting at most twice on ";base64," turns
                // "data:image/png;base64,AAAA" into ["data:image/png", "AAAA"], and index 1 is the
                // payload. Without the marker the array has one item and the index throws, which
                // is caught below.
                var base64 = args.FileData.RawFile.ToString().Split(new[] { ";base64," }, 2, StringSplitOptions.RemoveEmptyEntries)[1];
                // Decoding throws FormatException on invalid base64 before empresa is changed, so
                // a bad file leaves the previous logo in place.
                byte[] byteArray = Convert.FromBase64String(base64);
                string imageBase64Data = Convert.ToBase64String(byteArray, 0, byteArray.Length);
                string type = args.FileData.MimeContentType;

                // The MIME type comes from the upload arguments rather than the data URL prefix,
                // and it is also used for the preview.
                empresa.Logo = byteArray;
                empresa.LogoType = type;

                ImageUrl = string.Format("data:{0};base64,{1}", type, imageBase64Data);
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}" + $"<br><b>Evento:</b> OnUploadStart", EToastLevel.Error);

            }
        }

        /// <summary>
        /// Sends the whole edited empresa, together with ReplicaLogo, in a single update call.
        /// </summary>
        public async Task BtSalvarClick()
        {
            try
            {
                progressBar = true;

                var result = await _empresaApiService.PutAsync(empresa, ReplicaLogo);
                if (result.IsSuccess)
                {
                    _notificationAppService.ShowToast("Sucesso", result.Message, EToastLevel.Success);
                    // On success the page returns to the store list. The return skips the error
                    // toast, and finally still clears progressBar.
                    _navigation.NavigateTo("/Loja", false, false);

                    return;
                }

                // Failure responses reuse the same code-to-title and code-to-level mapping as the
                // initial load.
                _notificationAppService.ShowToast(Conversion.CodeInTitle(result.StatusCode) ?? "", result.Message, Conversion.CodeInToastLevel(result.StatusCode));

            }
            catch(Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}" + $"<br><b>Evento:</b> {nameof(BtSalvarClick)}", EToastLevel.Error);

            }
            finally
            {
                progressBar = false;
            }
        }

        #endregion
    }
}

/*
 * Loads one setting by its route Id, lets an Admin or Config user edit its value, checks that
 * value against a rule chosen by the setting's parameter name, and saves it through the settings
 * API. OnInitializedAsync fills the shared setting object and Descricao. BtSalvarClick runs
 * ValidarCustom on that same object and calls PutAsync only when it returns true. Both async paths
 * turn progressBar on at the start and off in finally. An unsuccessful API result or an exception
 * ends in a toast rather than propagating.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Microsoft.AspNetCore.Components.Web;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Utils;

namespace Pelrifen.UI.Web.Pages.Configuracoes.Setting;

[Authorize(Roles = "Admin, Config")]
[Route("/Setting/Alterar/{Id:int}")]
public partial class Alterar : ComponentBase
{
    /// <summary>
    /// Bound from the {Id:int} route segment, and the int constraint keeps non-numeric paths from
    /// reaching this component.
    /// </summary>
    [Parameter] public int Id { get; set; }
    [Inject] private ISettingApiService _settingApiService { get; set; }
    [Inject] private IHubClientAppService _hubClientAppService { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] private NavigationManager _navigation { get; set; }
    /// <summary>
    /// Created up front so the edit form has an object to bind to before the API call finishes; it
    /// is later filled field by field rather than replaced.
    /// </summary>
    private Pelrifen.Domain.Entities.Setting setting = new Pelrifen.Domain.Entities.Setting();
    private bool progressBar;
    /// <summary>
    /// Every use goes through ?., so when it is null validation still passes or fails but no field
    /// messages appear.
    /// </summary>
    private Pelrifen.UI.Web.Utils.CustomValidation customValidation;
    public string Descricao { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;

            var retorno = await _settingApiService.GetAsync(Id);

            if (retorno.IsSuccess)
            {
                // Only these four fields are copied from the API result into the existing setting
                // object.
                setting.Id = retorno.Value.Id;
                setting.GrupoId = retorno.Value.GrupoId;
                setting.Parametro = retorno.Value.Parametro;
                setting.Valor = retorno.Value.Valor;
                // Descriptions are matched on the setting's Id, not its Parametro, and when no
                // entry matches, FirstOrDefault leaves Descricao null.
                Descricao = SettingDetalheData.Descricao().Where(x => x.Id == setting.Id).Select(x => x.Text).FirstOrDefault();
            }
            else
            {
                // The status code picks both the toast title and its level; a null title becomes
                // an empty string.
                _notificationAppService.ShowToast(Conversion.CodeInTitle(retorno.StatusCode) ?? "", retorno.Message, Conversion.CodeInToastLevel(retorno.StatusCode));
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.Error);
        }
        finally
        {
            // Runs after success, failure or exception, so the progress indicator is always
            // switched off.
            progressBar = false;
        }
    }

    /// <summary>
    /// Returns true only when no rule message was collected and nothing threw; when it returns
    /// false, any field messages have already been handed to customValidation.
    /// </summary>
    private bool ValidarCustom()
    {
        try
        {
            // Clears messages left by a previous save attempt before new ones are collected.
            customValidation?.ClearErrors();

            // The trim is written back into setting, so the value that gets saved is the trimmed
            // one; a null Valor throws here and ends in the catch below, returning false.
            setting.Valor = setting.Valor.Trim();

            Dictionary<string, List<string>> _validationMessages = new Dictionary<string, List<string>>();

            switch (setting.Parametro)
            {
                case "MatrizId":
                    // The || short-circuits, so Convert.ToInt32 only runs on text that already
                    // parsed; "0" or "-3" is rejected, while "12" passes.
                    if ((int.TryParse(setting.Valor, out int _matrizId) == false) || (Convert.ToInt32(setting.Valor) <= 0))
                        _validationMessages.Add("Valor", new List<string>() { "Informar Id da Loja Matriz." });
                    break;
                case "CalcularPerda":
                    if ((setting.Valor != "S") && (setting.Valor != "N"))
                        _validationMessages.Add("Valor", new List<string>() { "Informar S=Sim ou N=Não." });
                    break;
                case "CalcularQuebra":
                    if ((setting.Valor != "S") && (setting.Valor != "N"))
                        _validationMessages.Add("Valor", new List<string>() { "Informar S=Sim ou N=Não." });
                    break;
                case "CalcularConsumo":
                    if ((setting.Valor != "S") && (setting.Valor != "N"))
                        _validationMessages.Add("Valor", new List<string>() { "Informar S=Sim ou N=Não." });
                    break;
                // For the three Ignorar cases the parsed array is not kept. The call matters only
                // because it throws on a non-integer item, which the catch turns into an error
                // toast and a false result. "3, 5" passes because int.Parse accepts surrounding
                // spaces, while "3,,5" or "3;5" throws.
                case "IgnorarIdTipoMotivoPerda":
                    // After the trim, whitespace-only input is already empty, so both checks
                    // reject the same values.
                    if (string.IsNullOrEmpty(setting.Valor) || string.IsNullOrWhiteSpace(setting.Valor))
                        _validationMessages.Add("Valor", new List<string>() { "Informar o(s) ID(s) que será(ão) ignorado(s)." });
                    else
                        setting.Valor.Split(",").Select(int.Parse).ToArray();
                    break;
                case "IgnorarIdTipoMotivoQuebra":
                    if (string.IsNullOrEmpty(setting.Valor) || string.IsNullOrWhiteSpace(setting.Valor))
                        _validationMessages.Add("Valor", new List<string>() { "Informar o(s) ID(s) que será(ão) ignorado(s)." });
                    else
                        setting.Valor.Split(",").Select(int.Parse).ToArray();
                    break;
                case "IgnorarIdTipoConsumo":
                    if (string.IsNullOrEmpty(setting.Valor) || string.IsNullOrWhiteSpace(setting.Valor))
                        _validationMessages.Add("Valor", new List<string>() { "Informar o(s) ID(s) que será(ão) ignorado(s)." });
                    else
                        setting.Valor.Split(",").Select(int.Parse).ToArray();
                    break;
                case "DreCusto":
                    if ((setting.Valor != "C") && (setting.Valor != "S"))
                        _validationMessages.Add("Valor", new List<string>() { "Informar C=Com Imposto ou S=Sem Imposto." });
                    break;
                case "DreDetalhaORs":
                    if ((setting.Valor != "S") && (setting.Valor != "N"))
                        _validationMessages.Add("Valor", new List<string>() { "Informar S=Sim ou N=Não." });
                    break;
                case "DreDetalhaPerda":
                    if ((setting.Valor != "S") && (setting.Valor != "N"))
                        _validationMessages.Add("Valor", new List<string>() { "Informar S=Sim ou N=Não." });
                    break;
                case "DreDetalhaQuebra":
                    if ((setting.Valor != "S") && (setting.Valor != "N"))
                        _validationMessages.Add("Valor", new List<string>() { "Informar S=Sim ou N=Não." });
                    break;
                case "DreDetalhaConsumo":
                    if ((setting.Valor != "S") && (setting.Valor != "N"))
                        _validationMessages.Add("Valor", new List<string>() { "Informar S=Sim ou N=Não." });
                    break;
                case "DreTipoDataPagarFornecedor":
                    if ((setting.Valor != "E") && (setting.Valor != "V"))
                        _validationMessages.Add("Valor", new List<string>() { "Informar E=Emissão ou V=Vencimento." });
                    break;
                case "MercadologicoNivel":
                    // Accepts only 1 to 3 inclusive: "2" passes, while "4" or "abc" gets the
                    // message.
                    if ((int.TryParse(setting.Valor, out int _niversId) == false)
                        || ((Convert.ToInt32(setting.Valor) >= 1) && (Convert.ToInt32(setting.Valor) <= 3)) == false)
                        _validationMessages.Add("Valor", new List<string>() { "Informar mercadológico nível 1, 2 ou 3." });
                    break;
                case "MonComprasPedidoNotaFiscal":
                    if ((setting.Valor != "NF") && (setting.Valor != "PC"))
                        _validationMessages.Add("Valor", new List<string>() { "Informar NF=NotaFiscal ou PC=PedidoCompra." });
                    break;
                case "MonComprasNotaFiscalSaida":
                    if ((setting.Valor != "S") && (setting.Valor != "N"))
                        _validationMessages.Add("Valor", new List<string>() { "Informar S=Sim ou N=Não." });
                    break;
                case "DreSituacaoNFe":
                    // Compared as exact strings, so "0,1" passes but "1,0" or "0, 1" does not.
                    if ((setting.Valor != "0") && (setting.Valor != "1") && (setting.Valor != "0,1"))
                        _validationMessages.Add("Valor", new List<string>() { "Informar 0=Não Transmitida, 1=Autorizada ou 0,1=Ambos." });
                    break;
                case "TipoRecebivelDinheiro":
                    if ((int.TryParse(setting.Valor, out int _tipoRecebivelDinheiro) == false)
                        || (Convert.ToInt32(setting.Valor) <= 0))
                        _validationMessages.Add("Valor", new List<string>() { "Informar Id do Tipo Recebível Dinheiro." });
                    break;
                case "TipoRecebivelCarteiraDigital":
                    // Unlike the other Id checks, zero is accepted here; only negative or
                    // non-numeric values fail.
                    if ((int.TryParse(setting.Valor, out int _tipoRecebivelCarteiraDigital) == false)
                        || (Convert.ToInt32(setting.Valor) < 0))
                        _validationMessages.Add("Valor", new List<string>() { "Informar Id do Tipo Recebível Carteira Digital." });
                    break;
                case "DrfTipoDataGeral":
                    if ((setting.Valor != "V") && (setting.Valor != "P"))
                        _validationMessages.Add("Valor", new List<string>() { "Informar V=Vencimento ou P=Pagamento." });
                    break;
                case "SaldoAnteriorLimiteCompra":
                    if ((setting.Valor != "S") && (setting.Valor != "N"))
                        _validationMessages.Add("Valor", new List<string>() { "Informar S=Sim ou N=Não." });
                    break;
                // Any Parametro not listed above is rejected, so such settings cannot be saved
                // from this page.
                default:
                    _validationMessages.Add("Valor", new List<string>() { "Parâmetro inválido" });
                    break;
            }

            // Each case adds at most one entry under the "Valor" key, so the dictionary holds zero
            // or one item.
            if (_validationMessages.Any())
            {
                customValidation?.DisplayErrors(_validationMessages);
                return false;
            }
            else
            {
                return true;
            }
        }
        catch (Exception ex)
        {
            // Exceptions, including a FormatException from the Ignorar parsing, produce a toast
            // instead of field messages; execution then falls through to return false.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", Domain.Enums.EToastLevel.Error);
        }

        return false;
    }

    private async Task BtSalvarClick()
    {
        try
        {
            // Set before validation and cleared in finally, even when validation fails and nothing
            // is sent.
            progressBar = true;

            if (ValidarCustom())
            {
                // Sends the whole setting object as edited and trimmed by ValidarCustom.
                var retorno = await _settingApiService.PutAsync(setting);

                if (retorno.IsSuccess)
                {
                    // Called only after the API reports success, before the toast and the redirect
                    // back to the list.
                    _hubClientAppService.TerminalRestartParameters();
                    _notificationAppService.ShowToast("Sucesso", retorno.Message, Domain.Enums.EToastLevel.Success);
                    // Passing false leaves forceLoad off, so navigation stays inside the running
                    // app without a full page reload.
                    _navigation.NavigateTo("/Setting", false);
                }
                else
                {
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(retorno.StatusCode) ?? "", retorno.Message, Conversion.CodeInToastLevel(retorno.StatusCode));
                }
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", Domain.Enums.EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }
}

/*
 * Blazor page for editing one dashboard configuration, picked by the route Id and open only to the
 * Admin and Config roles. On start it loads the account groups the user can choose from, then
 * loads the record. It copies the record's Id and Descricao into dashboardConfiguracao and parses
 * its GrupoId text into GrupoIdValues. On save, ValidarCustom must return true before PutAsync
 * sends the entity, and the page returns to the list only after success. API failures and
 * exceptions become toasts, and progressBar stays set while each async step runs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.Dashboard.Configuracao
{
    [Authorize(Roles = "Admin, Config")]
    [Route("/Dashboard/Configuracao/Alterar/{Id:int}")]
    public partial class Alterar
    {
        #region Injection
        [Inject]
        private IGrupoContaApiService _grupoContaApiService { get; set; } = null!;
        [Inject]
        private IDashboardConfiguracaoApiService _dashboardConfiguracaoApiService { get; set; } = null!;
        [Inject]
        private NotificationAppService _notificationAppService { get; set; } = null!;
        [Inject]
        private NavigationManager _navigation { get; set; } = null!;
        #endregion

        #region Params
        [Parameter]
        public int Id { get; set; }
        #endregion

        #region Properties
        private CustomValidation? customValidation;
        private DashboardConfiguracao dashboardConfiguracao = new();
        private bool progressBar;
        private IEnumerable<GrupoContaListaOutputDTO>? DataGrupoId { get; set; }
        private int[] GrupoIdValues { get; set; } = null!;
        #endregion
        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                // The three filter strings are passed to the group service as given.
                var grupoId = await _grupoContaApiService.GetAsync("A,I", "E,F,A", "A,O,T");
                if (grupoId.IsSuccess)
                {
                    DataGrupoId = grupoId.Value;
                }
                else
                {
                    // A failed group load does not stop the record load below; DataGrupoId stays
                    // null and the form may have no options to pick.
                    _notificationAppService.ShowToast($"Status Code: {grupoId.StatusCode}", grupoId.Message, Conversion.CodeInToastLevel(grupoId.StatusCode));
                }

                var carregar = await _dashboardConfiguracaoApiService.GetAsync(Id);
                if (carregar.IsSuccess)
                {
                    dashboardConfiguracao.Id = carregar.Value.Id;
                    dashboardConfiguracao.Descricao = carregar.Value.Descricao;
                    // If parsing returns null, GrupoIdValues stays null despite the null-forgiving
                    // operator, and ValidarCustom then treats this as no group chosen.
                    GrupoIdValues = Conversion.StringToArrayInt(carregar.Value.GrupoId) ?? null!;
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {carregar.StatusCode}", carregar.Message, Conversion.CodeInToastLevel(carregar.StatusCode));
                }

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

        private bool ValidarCustom()
        {
            try
            {
                customValidation?.ClearErrors();

                var errors = new Dictionary<string, List<string>>();

                // The error fires only when a description is filled and no group array exists; an
                // empty description with no group passes, and an empty non-null array is not
                // checked here.
                if (!string.IsNullOrEmpty(dashboardConfiguracao.Descricao) && GrupoIdValues == null)
                {
                    // The key resolves to "GrupoId", so customValidation attaches the message to
                    // that field.
                    errors.Add(nameof(dashboardConfiguracao.GrupoId), ["Informe o grupo de conta que será exibido no cartão."]);
                }

                if (errors.Any())
                {
                    customValidation?.DisplayErrors(errors);
                }
                else
                {
                    // Example: GrupoIdValues [3, 7, 12] becomes "3,7,12" and then "3;7;12". With
                    // no selection, GrupoId keeps whatever the entity holds, because the load
                    // never copies GrupoId into it.
                    if (GrupoIdValues != null && GrupoIdValues.Count() > 0)
                    {
                        dashboardConfiguracao.GrupoId = String.Join(",", GrupoIdValues);
                        dashboardConfiguracao.GrupoId = dashboardConfiguracao.GrupoId.Replace(",", ";");
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                // An exception here falls through to return false, so BtSalvarClick never sends
                // the PUT.
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
            }

            return false;
        }

        private async Task BtSalvarClick()
        {
            try
            {
                progressBar = true;

                // When validation fails, nothing is sent; the errors were already shown through
                // customValidation.
                if (ValidarCustom())
                {
                    var salvar = await _dashboardConfiguracaoApiService.PutAsync(this.dashboardConfiguracao);
                    if (salvar.IsSuccess)
                    {
                        _notificationAppService.ShowToast("Sucesso", salvar.Message, EToastLevel.Success);

                        // Navigation happens only after a successful PUT, so after a failure the
                        // user stays on the form with their edits.
                        _navigation.NavigateTo("/Dashboard/Configuracao");
                    }
                    else
                    {
                        // CodeInTitle can yield null, so an empty title is used instead.
                        _notificationAppService.ShowToast(Conversion.CodeInTitle(salvar.StatusCode) ?? "", salvar.Message, Conversion.CodeInToastLevel(salvar.StatusCode));
                    }
                }
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }
    }
}

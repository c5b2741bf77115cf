/*
 * Loads the data an edit page needs to change one plan-of-accounts record and keeps the page's
 * dependent fields consistent on each render. OnInitializedAsync fills fixed option lists, fetches
 * four lookup lists from API services, then copies the record chosen by Id into planoConta.
 * ShouldRender runs before each render and rewrites planoConta, the enable flags and the filtered
 * group and synthetic-account lists from the current Tipo, Fluxo and Layout values. A failed call
 * shows a toast and leaves that list or the record as it was.
 */
namespace Pelrifen.UI.Web.Pages.Configuracoes.PlanoConta
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Pelrifen.Domain.Data;
    using Pelrifen.Domain.Dtos;
    using Pelrifen.Domain.Entities;
    using Pelrifen.Domain.Enums;
    using Infrastructure.Services.ApiClient.Interface;
    using Pelrifen.Domain.Utils;
    using Pelrifen.UI.Web.AppServices.Services;
    using Pelrifen.UI.Web.Utils;

    public partial class Alterar : ComponentBase
    {
        /// <summary>
        /// Key of the record to edit, passed to the single-record GetAsync call during
        /// initialization.
        /// </summary>
        [Parameter]
        public int Id { get; set; } = default!;

        private IEnumerable<PlanoContaAuxiliaryData> DataStatus { get; set; } = default!;
        private IEnumerable<PlanoContaAuxiliaryData> DataTipo { get; set; } = default!;
        private IEnumerable<PlanoContaAuxiliaryData> DataFluxo { get; set; } = default!;
        private IEnumerable<PlanoContaAuxiliaryData> DataEntrada { get; set; } = default!;
        private IEnumerable<PlanoContaAuxiliaryData> DataLayout { get; set; } = default!;
        /// <summary>
        /// Tag ids and tag texts kept as arrays apart from planoConta, split from the record's
        /// strings by StringToArrayString.
        /// </summary>
        private string[]? TagIdValues { get; set; } = default!;
        private string[]? TagValues { get; set; } = default!;
        private IEnumerable<GrupoContaListaOutputDTO> DataGrupoConta { get; set; } = default!;
        /// <summary>
        /// Unfiltered lists from the API; ShouldRender derives DataGrupoConta and
        /// DataContaSintetica from these by layout.
        /// </summary>
        private IEnumerable<GrupoContaListaOutputDTO> DataSourceGrupoConta { get; set; } = default!;
        private IEnumerable<PlanoContaListaOutputDTO> DataContaSintetica { get; set; } = default!;
        private IEnumerable<PlanoContaListaOutputDTO> DataSourceContaSintetica { get; set; } = default!;
        private IEnumerable<TipoEntradaOutputDTO> DataTipoEntrada { get; set; } = default!;
        private IEnumerable<TipoSaidaOutputDTO> DataTipoSaida { get; set; } = default!;

        /// <summary>
        /// The calls are awaited one after another, so each list is in place before the record is
        /// read. An exception thrown anywhere skips every later step.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Turned back off in the finally block, so the progress indicator clears on
                // success, on a failed response and on an exception.
                progressBar = true;

                DataStatus = PlanoContaAuxiliaryData.Status();
                DataTipo = PlanoContaAuxiliaryData.Tipo();
                DataFluxo = PlanoContaAuxiliaryData.Fluxo();
                DataEntrada = PlanoContaAuxiliaryData.Entrada();
                DataLayout = PlanoContaAuxiliaryData.Layout();

                // The string arguments are fixed filter codes sent to the service; their order
                // follows the service's parameters.
                var responseGrupo = await _grupoContaApiService.GetAsync("A,I", "E,F,A", "A,O,T");
                if (responseGrupo.IsSuccess)
                {
                    DataSourceGrupoConta = responseGrupo.Value!;
                }
                else
                {
                    // A failed response does not stop the method; DataSourceGrupoConta stays
                    // unassigned and the next calls still run.
                    _notificationAppService.ShowToast($"Status Code: {responseGrupo.StatusCode}", responseGrupo.Message, responseGrupo.StatusCode.CodeInToastLevel());
                }

                var responseConta = await _planoContaApiService.GetAsync("A,I", "S", "E,F,A");
                if (responseConta.IsSuccess)
                {
                    DataSourceContaSintetica = responseConta.Value!;
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {responseConta.StatusCode}", responseConta.Message, responseConta.StatusCode.CodeInToastLevel());
                }

                var responseTipoEntrada = await _tipoEntradaApiService.GetAsync("A");
                if (responseTipoEntrada.IsSuccess)
                {
                    DataTipoEntrada = responseTipoEntrada.Value!;
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {responseTipoEntrada.StatusCode}", responseTipoEntrada.Message, responseTipoEntrada.StatusCode.CodeInToastLevel());
                }

                var responseTipoSaida = await _tipoSaidaApiService.GetAsync("A");
                if (responseTipoSaida.IsSuccess)
                {
                    DataTipoSaida = responseTipoSaida.Value!;
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {responseTipoSaida.StatusCode}", responseTipoSaida.Message, responseTipoSaida.StatusCode.CodeInToastLevel());
                }

                // Runs only after the lookup lists, so the options for the record's group and
                // synthetic account are already loaded.
                var response = await _planoContaApiService.GetAsync(Id);

                if (response.IsSuccess)
                {
                    // Fields are copied one by one into the existing planoConta instead of
                    // replacing it, so the object the page already holds stays the same.
                    planoConta.Id = response.Value!.Id;
                    planoConta.Status = response.Value.Status;
                    planoConta.Tipo = response.Value.Tipo;
                    planoConta.Fluxo = response.Value.Fluxo;
                    planoConta.Entrada = response.Value.Entrada;
                    planoConta.Layout = response.Value.Layout;
                    planoConta.Descricao = response.Value.Descricao;
                    planoConta.Kpi = response.Value.Kpi;
                    planoConta.GrupoContaId = response.Value.GrupoContaId;
                    planoConta.ContaSinteticoId = response.Value.ContaSinteticoId;
                    TagIdValues = response.Value.TagId.StringToArrayString();
                    TagValues = response.Value.Tag.StringToArrayString();
                    planoConta.BaseCalculo = response.Value.BaseCalculo;
                }
                else
                {
                    // Unlike the list failures above, the title comes from CodeInTitle, with an
                    // empty title if that returns null.
                    _notificationAppService.ShowToast(response.StatusCode.CodeInTitle() ?? "", response.Message, response.StatusCode.CodeInToastLevel());                
                }

            }
            catch (Exception ex)
            {
                // The toast body joins the message and the inner exception with HTML line breaks
                // and names the event where it happened.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }

        /// <summary>
        /// Fixes up state here so every re-render reapplies the rules. For example, with Tipo "S"
        /// and Fluxo "E" the synthetic account and tags are cleared and base calculation is
        /// enabled; with Fluxo "S" it is disabled and reset to false. Tipo "A" forces Kpi 0, no
        /// group and no base calculation.
        /// </summary>
        protected override bool ShouldRender()
        {
            if (planoConta.Tipo == "S")
            {
                tipoSintetico = true;
                tipoAnalitico = false;
                planoConta.ContaSinteticoId = null;
                planoConta.TagId = null;
                planoConta.Tag = null;
            }
            else if (planoConta.Tipo == "A")
            {
                tipoSintetico = false;
                tipoAnalitico = true;
                baseCalculoDisabled = true;
                planoConta.Kpi = 0;
                planoConta.GrupoContaId = null;
                planoConta.BaseCalculo = false;
            }

            // Checked after the Tipo block, so for Tipo "S" this decides baseCalculoDisabled. A
            // Tipo "S" record with any other Fluxo keeps whatever value the flag already had.
            if (planoConta.Fluxo == "E" && planoConta.Tipo == "S")
            {
                baseCalculoDisabled = false;
            }
            else if (planoConta.Fluxo == "S")
            {
                baseCalculoDisabled = true;
                planoConta.BaseCalculo = false;
            }

            if (planoConta.Layout == "E")
            {                
                // Contains is a substring test on "E,A", so items whose Layout is "E" or "A" pass.
                DataGrupoConta = DataSourceGrupoConta.Where(x => ("E,A").Contains(x.Layout)).ToList();
                DataContaSintetica = DataSourceContaSintetica.Where(x => ("E,A").Contains(x.Layout)).ToList();
            }
            else if(planoConta.Layout == "F")
            {
                DataGrupoConta = DataSourceGrupoConta.Where(x => ("F,A").Contains(x.Layout)).ToList();
                DataContaSintetica = DataSourceContaSintetica.Where(x => ("F,A").Contains(x.Layout)).ToList();
                // The "F" layout always forces Kpi to 0, whatever Tipo is.
                planoConta.Kpi = 0;
            }
            else if (planoConta.Layout == "A")
            {
                // Left as a deferred Where without ToList, so the filter runs again each time the
                // list is enumerated.
                DataGrupoConta = DataSourceGrupoConta.Where(x => x.Layout == "A");
                DataContaSintetica = DataSourceContaSintetica.Where(x => x.Layout == "A");
            }

            return base.ShouldRender();
        }

        /// <summary>
        /// Services provided by dependency injection; they are not set before the component is
        /// initialized.
        /// </summary>
        [Inject]
        private ITipoSaidaApiService _tipoSaidaApiService { get; set; }

        [Inject]
        private ITipoEntradaApiService _tipoEntradaApiService { get; set; }

        [Inject]
        private IPlanoContaApiService _planoContaApiService { get; set; }

        [Inject]
        private IGrupoContaApiService _grupoContaApiService { get; set; }

        [Inject]
        private NotificationAppService _notificationAppService { get; set; }

        [Inject]
        private NavigationManager _navigation { get; set; }

        private bool progressBar;
        private bool tipoAnalitico;
        private bool tipoSintetico;
        /// <summary>
        /// Starts true, so base calculation stays disabled until ShouldRender enables it for Tipo
        /// "S" with Fluxo "E".
        /// </summary>
        private bool baseCalculoDisabled = true;
        /// <summary>
        /// Model bound to the form; filled by OnInitializedAsync and changed by ShouldRender.
        /// </summary>
        private PlanoConta planoConta = new ();
        private CustomValidation? customValidation = null!;
    }
}

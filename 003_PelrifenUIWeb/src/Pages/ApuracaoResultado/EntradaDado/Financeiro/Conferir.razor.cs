/*
 * Blazor page, open only to the Admin or ApuracaoEditar roles, that loads the financial data
 * entries for the record Id and shows them in a grid. Loading happens once during initialization.
 * Any API failure or exception becomes a toast rather than an error page. Checkbox flags let the
 * user show or hide grid columns through ChangeColumns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.Domain.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.EntradaDado.Financeiro
{
    [Authorize(Roles = "Admin, ApuracaoEditar")]
    public partial class Conferir
    {
        [Parameter]
        public int Id { get; set; }
        [Parameter]
        public int LojaId { get; set; }
        [Parameter]
        public string NumeroLoja { get; set; }
        [Parameter]
        public DateTime Periodo { get; set; }
        [Inject]
        private IEntradaDadoApiService _entradaDadoApiService { get; set; }
        [Inject]
        private NotificationAppService _notificationAppService { get; set; }
        [Inject]
        private NavigationManager _navigation { get; set; }
        [Inject]
        private IJSRuntime _js { get; set; }

        private IEnumerable<DadoFinanceiroOutputDTO> Data { get; set; }
        private IEnumerable<EntradaDadoAuxiliaryData> DataEntrada { get; set; }
        /// <summary>
        /// True while the initial load runs, so the page can show a progress indicator.
        /// </summary>
        private bool progressBar;
        private SfGrid<DadoFinanceiroOutputDTO> Grid;
        private DialogBox DgColunas;
        /// <summary>
        /// Checkbox states for the optional grid columns; all start true.
        /// </summary>
        private bool CkPlanoConta = true;
        private bool CkOrigem = true;
        private bool CkPessoa = true;
        private bool CkHistorico = true;
        private bool CkEntrada = true;
        private bool CkObservacao = true;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;
                DataEntrada = EntradaDadoAuxiliaryData.Entrada();
                var response = await _entradaDadoApiService.GetFinanceiroAsync(Id);
                // On failure the toast title comes from the status code, falling back to an empty
                // string when it gives none.
                if (response.IsSuccess)
                    Data = response.Value;
                else
                    _notificationAppService.ShowToast(response.StatusCode.CodeInTitle() ?? "", response.Message, response.StatusCode.CodeInToastLevel());
            }
            catch (Exception ex)
            {
                // The message and inner exception are joined with HTML line breaks for the toast,
                // and the event name records which step failed.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}" +
                                                        "<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                // Runs on success, API failure and exception alike, so the progress indicator is
                // always cleared.
                progressBar = false;
            }
        }

        /// <summary>
        /// The name is matched against each column's header text, not its field name, so it must
        /// equal the displayed header exactly.
        /// </summary>
        private void ChangeColumns(string name, ChangeEventArgs<bool> args)
        {
            if (args.Checked)
                Grid.ShowColumnAsync(name, "HeaderText");
            else
                Grid.HideColumnAsync(name, "HeaderText");
        }
    }
}

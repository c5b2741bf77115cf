/*
 * Lists the financial data rows of one data-entry record in a Syncfusion grid and lets the user
 * move on to typing, importing, editing or deleting rows. On first load, and after each delete,
 * Filtrar fetches the rows by Id, stores them in Data and sets Ocorrencia when any row has no
 * PlanoContaId. The row-select and deselect handlers copy the grid's selection into
 * SelectedDataItens. That list decides whether the edit button shows, which row it opens, and
 * which rows the delete confirmation removes. Failures appear as toasts instead of being thrown.
 */
using Pelrifen.UI.Web.Components;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using System.Linq;
using Pelrifen.UI.Web.Utils;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.EntradaDado.Financeiro
{
    [Authorize(Roles = "Admin, ApuracaoEditar")]
    [Route("/EntradaDado/Financeiro/{Id:int}/{LojaId:int}/{NumeroLoja}/{Periodo:datetime}")]
    public partial class Index
    {
        /// <summary>
        /// Route values: Id is the data-entry record passed to the API, and the other three are
        /// only forwarded into the URLs of the pages this one navigates to.
        /// </summary>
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
        /// <summary>
        /// Replaced from the grid on every select and deselect, so it mirrors the grid's current
        /// selection rather than being edited item by item.
        /// </summary>
        private List<DadoFinanceiroOutputDTO> SelectedDataItens { get; set; } = [];

        private IEnumerable<EntradaDadoAuxiliaryData> DataEntrada { get; set; }

        private SfGrid<DadoFinanceiroOutputDTO> Grid;
        private DialogBox DgExcluir;
        /// <summary>
        /// Set by Filtrar: true when at least one loaded row has a null PlanoContaId, the same rows
        /// that CustomizeCell paints red.
        /// </summary>
        private bool Ocorrencia { get; set; }

        private bool progressBar;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                // The auxiliary list is built before the fetch, so it is in place even if Filtrar
                // fails.
                DataEntrada = EntradaDadoAuxiliaryData.Entrada();

                await Filtrar();
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.ERROR);
            }
            finally
            {
                // Runs on success or exception, so the progress flag never stays on after
                // initialisation.
                progressBar = false;
            }
        }

        private void CustomizeCell(QueryCellInfoEventArgs<DadoFinanceiroOutputDTO> args)
        {
            // Only the PlanoContaId column is styled, and only in rows missing that value.
            if (args.Column.Field == "PlanoContaId")
                if (args.Data.PlanoContaId == null)
                    args.Cell.AddClass(["light-red-fill"]);
        }

        private async Task GridRowSelect(RowSelectEventArgs<DadoFinanceiroOutputDTO> args)
        {
            SelectedDataItens = await Grid.GetSelectedRecordsAsync();
        }

        private async Task GridRowDeselect(RowDeselectEventArgs<DadoFinanceiroOutputDTO> args)
        {
            SelectedDataItens = await Grid.GetSelectedRecordsAsync();
        }

        void OnCommandClicked(CommandClickEventArgs<DadoFinanceiroOutputDTO> args)
        {
            if (args.CommandColumn.ID == "BtAlterar")
            {
                // The row's Item is placed where BtDigitarClick and BtImportarClick place LojaId,
                // and the period is formatted as yyyy-MM-dd to fit the datetime segment of the
                // route.
                _navigation.NavigateTo($"/EntradaDado/Financeiro/Alterar/{Id}/{args.RowData.Item}/{NumeroLoja}/{Periodo.ToString("yyyy-MM-dd")}");
            }
        }

        private async Task Filtrar()
        {
            try
            {
                var responseApi = await _entradaDadoApiService.GetFinanceiroAsync(Id);

                if (!responseApi.IsSuccess)
                {
                    // On failure it returns early, so Data and Ocorrencia keep their previous
                    // values.
                    _notificationAppService.ShowToast(responseApi.StatusCode.CodeInTitle()??"", responseApi.Message, responseApi.StatusCode.CodeInToastLevel());
                    return;
                }
                else
                {
                    Data = responseApi.Value;

                    // Example: with three rows of which one has a null PlanoContaId, the count is
                    // 1 and Ocorrencia becomes true; with an empty result it is false.
                    if (Data.Where(x => x.PlanoContaId == null).Count() == 0)
                        Ocorrencia = false;
                    else
                        Ocorrencia = true;
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.ERROR);
            }
        }

        private void BtDigitarClick()
        {
            try
            {
                _navigation.NavigateTo($"/EntradaDado/Financeiro/Digitar/{Id}/{LojaId}/{NumeroLoja}/{Periodo.ToString("yyyy-MM-dd")}");
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtDigitarClick", EToastLevel.ERROR);
            }
        }

        private bool VisualizarBtAlterar()
        {
            // True only when exactly one row is selected, which is the precondition for
            // BtAlterarClick.
            if (SelectedDataItens.Count==0 || SelectedDataItens.Count > 1)
            {
                return false;
            }
            return true;
        }
        private void BtAlterarClick()
        {
            // Reads the first selected item with no check of its own, so it relies on being
            // reachable only when VisualizarBtAlterar is true.
            _navigation.NavigateTo($"/EntradaDado/Financeiro/Alterar/{Id}/{SelectedDataItens[0].Item}/{NumeroLoja}/{Periodo.ToString("yyyy-MM-dd")}");
        }

        private void BtImportarClick()
        {
            try
            {
                _navigation.NavigateTo($"/EntradaDado/Financeiro/Importar/{Id}/{LojaId}/{NumeroLoja}/{Periodo.ToString("yyyy-MM-dd")}");
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtImportar", EToastLevel.ERROR);
            }
        }

        private async Task BtExcluirConfirmarClick()
        {
            try
            {
                // Deletes one at a time, with one toast per item, and a failed response does not
                // stop the loop. An exception does stop it and leaves the remaining items
                // undeleted.
                foreach (var item in SelectedDataItens)
                {
                    var apiResponse = await _entradaDadoApiService.DeleteAsync(item.EntradaDadoId, item.Item, "F");

                    if (apiResponse.IsSuccess)
                        _notificationAppService.ShowToast("Sucesso", apiResponse.Message, EToastLevel.SUCCESS);
                    else
                        _notificationAppService.ShowToast(apiResponse.StatusCode.CodeInTitle()??"", apiResponse.Message, apiResponse.StatusCode.CodeInToastLevel());
                }

                // Reloads before clearing, so the grid shows what is left after the deletes.
                await Filtrar();

                // Emptied so that VisualizarBtAlterar is false until the next grid selection
                // refills the list. This line is skipped if an exception occurs earlier.
                SelectedDataItens.Clear();

            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtExcluirConfirmarClick", EToastLevel.ERROR);
            }
            finally
            {
                // The dialog closes whether the deletes succeed or throw.
                DgExcluir.Ocultar();
            }
        }

        private void BtExcluirCancelarClick()
        {
            DgExcluir.Ocultar();
        }
    }
}

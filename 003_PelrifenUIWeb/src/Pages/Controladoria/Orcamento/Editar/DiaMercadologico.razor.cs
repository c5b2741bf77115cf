/*
 * Blazor page for editing how one day's sales target for a budget is split across the rows of a
 * grid of MonitoramentoMercadologicoDTO. On load it fetches the rows and the budget items, then
 * sums the MetaVenda of the items for Periodo into the day target. Editing a row's net sales
 * recomputes that row's participation, contribution, CMV and purchase values against the target,
 * and tracks the gap between the target and the sum of all rows. Saving first runs ValidarCustom,
 * which pushes the participation rounding gap onto one row, and then sends every row in a PUT.
 * Cancelling reloads the rows from the server.
 */
using Pelrifen.Domain;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using System.Data;
using System.Linq;

namespace Pelrifen.UI.Web.Pages.Controladoria.Orcamento.Editar
{
    [Authorize(Roles = "Admin, ComercialEditar")]
    [Route("/Orcamento/Editar/DiaMercadologico/{Id:int}/{NumeroLoja}/{Periodo:datetime}")]
    public partial class DiaMercadologico : ComponentBase
    {
        #region Parâmetros
        /// <summary>
        /// Id keys both API calls, and NumeroLoja is only passed on in navigation URLs.
        /// </summary>
        [Parameter] public int Id { get; set; }
        [Parameter] public string NumeroLoja { get; set; }
        /// <summary>
        /// Selects the day for the row query and filters the budget items whose MetaVenda makes up
        /// TotalMetaVendaDia.
        /// </summary>
        [Parameter] public DateTime Periodo { get; set; }
        #endregion

        #region Listas
        /// <summary>
        /// Grid rows, which stay null until a load succeeds; the summaries, ValidarCustom and the
        /// save assume they are loaded.
        /// </summary>
        private IEnumerable<MonitoramentoMercadologicoDTO> Data { get; set; }
        /// <summary>
        /// Only used to sum MetaVenda for the items whose Data equals Periodo.
        /// </summary>
        private IEnumerable<OrcamentoItemOutputDTO> OrcamentoItem { get; set; }
        #endregion

        #region Variáveis
        /// <summary>
        /// Wide defaults that OnInitializedAsync replaces with Dates.RangeDate(Periodo).
        /// </summary>
        private DateTime MinDate { get; set; } = new DateTime(1, 1, 1);
        private DateTime MaxDate { get; set; } = new DateTime(9999, 1, 1);
        private bool progressBar = false;
        /// <summary>
        /// Starts true, is cleared after a successful cell edit, and is set back to true on save
        /// and on cancel.
        /// </summary>
        private bool DisabledEditar { get; set; } = true;
        private bool DiferencaVisible { get; set; } = false;
        /// <summary>
        /// The day target; cell edits are refused while it is not above zero.
        /// </summary>
        private decimal TotalMetaVendaDia { get; set; } = 0;
        /// <summary>
        /// Target minus the sum of OrcadoVendaLiquida after the last edit, or zero when both match
        /// to two decimals.
        /// </summary>
        private decimal TotalDiferencaMetaVendaDia { get; set; } = 0;
        /// <summary>
        /// Set in EditStartCell and reset to zero after every cell save, a successful save or a
        /// cancel.
        /// </summary>
        private decimal DiferencaMetaVendaItem { get; set; } = 0;
        private SfGrid<MonitoramentoMercadologicoDTO> Grid;
        /// <summary>
        /// Numeric cell editor with a clear button, no spinner and a floor of zero.
        /// </summary>
        private IEditorSettings NumberEditParams = new NumericEditCellParams
        {
            Params = new NumericTextBoxModel<object>()
            {
                ShowClearButton = true,
                ShowSpinButton = false,
                Min = 0,
            }
        };
        #endregion

        #region SERVICES e INJECTS
        [Inject] private IOrcamentoApiService _orcamentoApiService { get; set; }
        [Inject] private IMonitoramentoComercialApiService _monitoramentoComercialApiService { get; set; }
        [Inject] private NotificationAppService _notificationAppService { get; set; }
        [Inject] private NavigationManager _navigation { get; set; }
        [Inject] private IJSRuntime _js { get; set; }
        #endregion

        #region LOAD
        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;
                // The budget items are requested only when this call succeeds; a failure of the
                // second call leaves OrcamentoItem null and shows no toast.
                var response = await _monitoramentoComercialApiService.GetEditarAsync(Id, Periodo);
                if (response.IsSuccess)
                {
                    Data = response.Value;
                    var responseItens = await _orcamentoApiService.GetItensAsync(Id);
                    if (responseItens.IsSuccess)
                    {
                        OrcamentoItem = responseItens.Value;
                        // Example: two items on Periodo with MetaVenda 600 and 400 give a target
                        // of 1000. The comparison is exact, so the time part of Data must match as
                        // well.
                        TotalMetaVendaDia = OrcamentoItem.Where(x => x.Data == Periodo).Sum(x => x.MetaVenda);
                    }
                }
                else _notificationAppService.ShowToast($"Status Code: {response.StatusCode}", response.Message, Conversion.CodeInToastLevel(response.StatusCode));

                // The date range is set even when the row query fails.
                var range = Dates.RangeDate(Periodo);
                MinDate = range.Item1;
                MaxDate = range.Item2;
            }
            catch (Exception ex) { _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.Danger); }
            finally
            {
                // Runs on success, on an API failure and on an exception, so the progress bar is
                // always cleared.
                progressBar = false;
            }
        }
        #endregion

        #region Eventos e Funções da Pagina
        /// <summary>
        /// Any rotina other than the two cases does nothing; Periodo is written as yyyy-MM-dd so it
        /// fits the datetime route segment.
        /// </summary>
        private void BtEditarClick(string rotina)
        {
            switch (rotina)
            {
                case "DiasMes":
                    _navigation.NavigateTo($"/Orcamento/Editar/DiasMes/{Id}/{NumeroLoja}/{Periodo.ToString("yyyy-MM-dd")}");
                    break;
                case "MesMercadologico":
                    _navigation.NavigateTo($"/Orcamento/Editar/MesMercadologico/{Id}/{NumeroLoja}/{Periodo.ToString("yyyy-MM-dd")}");
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Marks the five derived columns on rows flagged Editado; EditSavedCell sets the flag and
        /// a successful save clears it.
        /// </summary>
        private void CustomizeCell(QueryCellInfoEventArgs<MonitoramentoMercadologicoDTO> args)
        {
            if (args.Data.Editado)
            {
                if (args.Column.Field == "OrcadoParticipacao")
                {
                    args.Cell.AddClass(new string[] { "light-pink-fill" });
                }
                if (args.Column.Field == "OrcadoVendaLiquida")
                {
                    args.Cell.AddClass(new string[] { "light-pink-fill" });
                }
                if (args.Column.Field == "OrcadoValorContribuicao")
                {
                    args.Cell.AddClass(new string[] { "light-pink-fill" });
                }
                if (args.Column.Field == "OrcadoValorCMV")
                {
                    args.Cell.AddClass(new string[] { "light-pink-fill" });
                }
                if (args.Column.Field == "OrcadoValorCompra")
                {
                    args.Cell.AddClass(new string[] { "light-pink-fill" });
                }
            }
        }
        /// <summary>
        /// Ratio of the summed values, not an average of per-row margins. Example: contribution 250
        /// over net sales 1000 gives "25.00"; a total at or below zero returns "0.00" and skips the
        /// division.
        /// </summary>
        private string Grid_OrcadoMargemContribuicaoCustomSummary()
        {
            var sumVendaLiquidaOrcado = Data.Sum(x => x.OrcadoVendaLiquida);
            var sumContribuicaoOrcado = Data.Sum(x => x.OrcadoValorContribuicao);
            if (sumVendaLiquidaOrcado <= 0) return "0.00";

            return ((sumContribuicaoOrcado / sumVendaLiquidaOrcado) * 100).ToString("n2"); ;
        }
        /// <summary>
        /// Same ratio rule as the margin summary, applied to OrcadoValorCMV over
        /// OrcadoVendaLiquida.
        /// </summary>
        private string Grid_OrcadoPercentualCMVCustomSummary()
        {
            var sumVendaLiquidaOrcado = Data.Sum(x => x.OrcadoVendaLiquida);
            var sumOrcadoValorCMV = Data.Sum(x => x.OrcadoValorCMV);
            if (sumVendaLiquidaOrcado <= 0) return "0.00";

            return ((sumOrcadoValorCMV / sumVendaLiquidaOrcado) * 100).ToString("n2");
        }
        /// <summary>
        /// The two ratio columns get the recomputed strings, so the file matches the on-screen
        /// summary; every other column keeps its grid aggregate.
        /// </summary>
        private void ExcelAggregateTemplateInfoHandler(ExcelAggregateEventArgs args)
        {
            if (args.Column.Field.Equals("OrcadoMargemContribuicao"))
            {
                args.Cell.Value = Grid_OrcadoMargemContribuicaoCustomSummary();
            }
            else if (args.Column.Field.Equals("OrcadoPercentualCMV"))
            {
                args.Cell.Value = Grid_OrcadoPercentualCMVCustomSummary();
            }
            else
            {
                args.Cell.Value = args.Value;
            }
        }
        private async Task BtExportarXlsClick()
        {
            ExcelExportProperties exportProperties = new ExcelExportProperties();
            exportProperties.ExportType = ExportType.AllPages;
            // The file name ends with Periodo written as day, month and four-digit year with no
            // separators.
            exportProperties.FileName = $"EditarMetaDiaMercadologicos{Periodo:ddMMyyyy}.xlsx";
            await this.Grid.ExportToExcelAsync(exportProperties);
        }
        /// <summary>
        /// Reloads the rows with the Periodo parameter and recomputes the target from the cached
        /// items; a failed response keeps the old rows and shows no toast.
        /// </summary>
        private async Task DiaValueChanged(ChangedEventArgs<DateTime> args)
        {
            try
            {
                var response = await _monitoramentoComercialApiService.GetEditarAsync(Id, Periodo);
                if (response.IsSuccess)
                {
                    Data = response.Value;
                }
                if (OrcamentoItem != null)
                {
                    TotalMetaVendaDia = OrcamentoItem.Where(x => x.Data == Periodo).Sum(x => x.MetaVenda);
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> DiaValueChanged", EToastLevel.Danger);
            }
        }
        /// <summary>
        /// Starts editing the first selected cell by mapping its column index to a field name
        /// through the grid's column list.
        /// </summary>
        private async Task EditSingleClick(CellSelectEventArgs<MonitoramentoMercadologicoDTO> args)
        {
            List<(int, int)> cellIndexes = await this.Grid.GetSelectedRowCellIndexesAsync();
            var CurrentEditRowIndex = cellIndexes[0].Item1;
            var CurrentEditCellIndex = cellIndexes[0].Item2;
            var columnFields = await Grid.GetColumnFieldNamesAsync();
            await this.Grid.EditCellAsync(CurrentEditRowIndex, columnFields[CurrentEditCellIndex]);
        }
        /// <summary>
        /// When a gap exists, stores the value this row would need to close it. Example:
        /// OrcadoVendaLiquida 300 with a gap of 50 gives 350.
        /// </summary>
        private void EditStartCell(CellEditArgs<MonitoramentoMercadologicoDTO> arg)
        {
            if (TotalDiferencaMetaVendaDia != 0)
            {
                DiferencaMetaVendaItem = arg.Data.OrcadoVendaLiquida + TotalDiferencaMetaVendaDia;
            }
        }
        private async Task EditSavedCell(CellSaveArgs<MonitoramentoMercadologicoDTO> args)
        {
            // Both values are cast to decimal, so only decimal columns can go through this
            // handler.
            if ((decimal)args.PreviousValue != (decimal)args.Value)
            {
                decimal val = (decimal)args.Value;
                if (TotalMetaVendaDia > 0)
                {
                    args.Data.Editado = true;
                    // Example: target 1000 and value 250 give participation 25.0000; margin 20
                    // gives contribution 50; CMV percent 70 gives CMV 175; losses, breakage and
                    // consumption of 4 in total give purchases 175 × 0.04 + 175 = 182.
                    args.Data.OrcadoParticipacao = Math.Round(val / TotalMetaVendaDia * 100, 4);
                    args.Data.OrcadoValorContribuicao = (val * args.Data.OrcadoMargemContribuicao / 100);
                    args.Data.OrcadoValorCMV = (val * args.Data.OrcadoPercentualCMV / 100);
                    args.Data.OrcadoValorCompra = ((args.Data.OrcadoValorCMV * ((args.Data.OrcadoPercentualPerdas + args.Data.OrcadoPercentualQuebras + args.Data.OrcadoPercentualConsumo) / 100))) + args.Data.OrcadoValorCMV;

                    // Atualizando
                    await Grid.SetRowDataAsync(args.Data.Item, args.Data);

                    // Compared at two decimals. Example: target 1000 and a row sum of 950 leave a
                    // visible gap of 50.
                    var sumOrcadoVendaLiquida = Data.Sum(x => x.OrcadoVendaLiquida);
                    if (Math.Round(sumOrcadoVendaLiquida, 2) != Math.Round(TotalMetaVendaDia, 2))
                    {
                        TotalDiferencaMetaVendaDia = TotalMetaVendaDia - sumOrcadoVendaLiquida;
                        DiferencaVisible = true;
                    }
                    else
                    {
                        TotalDiferencaMetaVendaDia = 0;
                        DiferencaVisible = false;
                    }

                    DisabledEditar = false;
                    await this.Grid.EndEditAsync();
                }
                else
                {
                    // With a zero target nothing is recomputed and the row is not flagged.
                    _notificationAppService.ShowToast("Aviso", "Não é possível editar com meta de venda zerada.", EToastLevel.Warning);
                }
            }
            // Cleared on every path, including an unchanged value.
            DiferencaMetaVendaItem = 0;
        }
        /// <summary>
        /// Returns false on any negative net sales. Otherwise it rounds the participation sum to
        /// two decimals and adds the shortfall from 100 to the first row, in descending
        /// participation, that stays positive after it. That row's net sales are then recomputed
        /// from the target. Example: a sum of 99.97 adds 0.03 to a top row of 40, giving 40.03 and
        /// 400.3 out of 1000. The method changes Data in place even when it returns false.
        /// </summary>
        private bool ValidarCustom()
        {
            try
            {
                if (Data.Any(x => x.OrcadoVendaLiquida < 0))
                {
                    _notificationAppService.ShowToast("Atenção", "Existe Meta de Venda Negativa.", EToastLevel.Info);
                    return false;
                }
                var sumParticipacao = Math.Round(Data.Select(x => x.OrcadoParticipacao).Sum(), 2);

                var diferenca = 100 - sumParticipacao;
                if (diferenca != 0)
                {
                    foreach (var item in Data.OrderByDescending(x => x.OrcadoParticipacao))
                    {
                        if ((item.OrcadoParticipacao + diferenca) > 0)
                        {
                            item.OrcadoParticipacao += diferenca;
                            item.OrcadoVendaLiquida = Math.Round((TotalMetaVendaDia * item.OrcadoParticipacao / 100), 4);
                            diferenca = 0;
                            break;
                        }
                    }
                }

                var sumVenda = Data.Sum(x => x.OrcadoVendaLiquida);
                // Passes only if the net sales add up to the target at two decimals and the
                // participation gap was fully absorbed.
                if (Math.Round(TotalMetaVendaDia, 2) == Math.Round(sumVenda, 2)
                    && diferenca == 0
                    )
                    return true;
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Danger);
            }
            // Reached when a check fails or an exception is caught.
            return false;
        }
        private async Task BtRecalcularSalvarClick()
        {
            try
            {
                progressBar = true;
                if (ValidarCustom())
                {
                    // Editing stays disabled even if the PUT then fails.
                    DisabledEditar = true;

                    var response = await _monitoramentoComercialApiService.PutEditarDiaMercadologicoAsync(Id, Periodo, Data.ToList());
                    if (response.IsSuccess)
                    {
                        _notificationAppService.ShowToast("Sucesso", response.Message, EToastLevel.Success);

                        // Clearing the flags and refreshing the grid removes the highlights set by
                        // CustomizeCell.
                        foreach (var item in Data)
                        {
                            item.Editado = false;
                        }

                        TotalDiferencaMetaVendaDia = 0;
                        DiferencaMetaVendaItem = 0;
                        DiferencaVisible = false;
                        await this.Grid.Refresh();
                    }
                    else _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                }
                else
                {
                    // On a negative value this follows the toast ValidarCustom already showed, so
                    // two messages appear.
                    _notificationAppService.ShowToast("Atenção", "Existe uma diferença na Meta de Venda e/ou Participação.", EToastLevel.Info);
                }
            }
            catch (Exception ex) { _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtRecalcularSalvarClick", EToastLevel.Danger); }
            finally
            {
                progressBar = false;
            }
        }
        /// <summary>
        /// Drops local edits by reloading from the server; the gap values and the edit flag are
        /// reset even if the reload fails.
        /// </summary>
        private async Task BtCancelarClick()
        {
            try
            {
                var response = await _monitoramentoComercialApiService.GetEditarAsync(Id, Periodo);
                if (response.IsSuccess)
                {
                    Data = response.Value;
                }
                else _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));

                TotalDiferencaMetaVendaDia = 0;
                DiferencaMetaVendaItem = 0;
                DiferencaVisible = false;
                DisabledEditar = true;
            }
            catch (Exception ex) { _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtCancelarClick", EToastLevel.Danger); }
        }
        #endregion
    }
}

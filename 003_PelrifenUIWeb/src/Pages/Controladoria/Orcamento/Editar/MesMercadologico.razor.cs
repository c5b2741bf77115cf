/*
 * Loads the MonitoramentoMercadologicoDTO rows and the budget's total sales target (MetaVenda) for
 * the route Id, then lets the user edit net sales or CMV percentage cell by cell in a Syncfusion
 * grid. Each saved cell recomputes that row's derived values and compares the sum of all rows
 * against TotalMetaVenda, exposing the gap through TotalDiferencaMetaVendaDia and
 * DiferencaVisible. Saving runs ValidarCustom, which adjusts participation values in place, and
 * only then sends the edited rows to the API. All methods share Data and TotalMetaVenda, so
 * OnInitializedAsync must have filled both before any edit or save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;

namespace Pelrifen.UI.Web.Pages.Controladoria.Orcamento.Editar
{
    [Authorize(Roles = "Admin, ComercialEditar")]
    [Route("/Orcamento/Editar/MesMercadologico/{Id:int}/{NumeroLoja}/{Periodo:datetime}")]
    public partial class MesMercadologico
    {
        [Inject] private IOrcamentoApiService? _orcamentoApiService { get; set; }
        [Inject] private IMonitoramentoComercialApiService? _monitoramentoComercialApiService { get; set; }
        [Inject] private NotificationAppService? _notificationAppService { get; set; }
        [Inject] private NavigationManager? _navigation { get; set; }
        [Inject] private IJSRuntime? _js { get; set; }

        /// <summary>
        /// Starts true; a changed cell sets it to false, and a successful save or a cancel sets it
        /// back to true.
        /// </summary>
        private bool DisabledEditar { get; set; } = true;
        [Parameter] public int Id { get;set; }
        [Parameter] public string? NumeroLoja { get;set; }
        [Parameter] public DateTime Periodo { get;set; }
        /// <summary>
        /// True while loading or saving; each finally block clears it, even after an exception.
        /// </summary>
        private bool progressBar;

        private SfGrid<MonitoramentoMercadologicoDTO>? Grid;

        private IEnumerable<MonitoramentoMercadologicoDTO>? Data { get;set; }

        /// <summary>
        /// Set only in EditSavedCell, when the rows' net sales no longer add up to TotalMetaVenda
        /// at two decimals.
        /// </summary>
        private bool DiferencaVisible { get; set; }

        /// <summary>
        /// Copied from the budget's MetaVenda. It stays 0 if the budget request fails, and every
        /// participation figure is derived by dividing by it.
        /// </summary>
        private decimal TotalMetaVenda{ get;set; }
        /// <summary>
        /// TotalMetaVenda minus the sum of row net sales; for example, a target of 1000 with rows
        /// summing to 950 gives 50.
        /// </summary>
        private decimal TotalDiferencaMetaVendaDia{ get;set; }
        /// <summary>
        /// The edited row's net sales plus the outstanding gap, i.e. the value that would close the
        /// gap; for example, 200 + 50 = 250. Reset to 0 after every cell save.
        /// </summary>
        private decimal DiferencaMetaVendaItem {get;set; }
     
        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;
             
                // The budget is requested only after the rows load, and a failed budget request
                // shows no toast.
                var response = await _monitoramentoComercialApiService!.GetEditarAsync(Id);

                if (response.IsSuccess)
                {
                    Data = response.Value;

                    var responseOrcamento = await _orcamentoApiService!.GetAsync(Id);

                    if (responseOrcamento.IsSuccess)
                    {
                        var orcamento = responseOrcamento.Value;
                        
                        TotalMetaVenda = orcamento!.MetaVenda;
                    }
                }
                else
                {
                    // Title and toast level are both derived from the HTTP status code.
                    _notificationAppService!.ShowToast(response.StatusCode.CodeInTitle() ?? "", response.Message, response.StatusCode.CodeInToastLevel());
                }  
            }
            catch (Exception erro)
            {
                _notificationAppService!.ShowToast("Erro", $"{erro.Message}<br>{erro.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Danger);
            }
            finally
            { 
                progressBar = false;
            }
        }
        /// <summary>
        /// Opens a sibling edit page with the same Id and store, formatting Periodo as yyyy-MM-dd
        /// so it matches the datetime route segment. Any other rotina value does nothing.
        /// </summary>
        private void BtEditarClick(string rotina)
        {
            switch (rotina)
            {
                case "DiasMes":
                    _navigation!.NavigateTo($"/Orcamento/Editar/DiasMes/{Id}/{NumeroLoja}/{Periodo.ToString("yyyy-MM-dd")}", false, false);
                    break;
                
                case "DiaMercadologico":
                    _navigation!.NavigateTo($"/Orcamento/Editar/DiaMercadologico/{Id}/{NumeroLoja}/{Periodo.ToString("yyyy-MM-dd")}", false, false);
                    break;
            }
        }
        /// <summary>
        /// Highlights every cell of an edited row except the Descricao column, so pending changes
        /// stay visible until a save clears Editado.
        /// </summary>
        private void CustomizeCell(QueryCellInfoEventArgs<MonitoramentoMercadologicoDTO> args)
        {
            if (args.Data.Editado)
            {
                if (args.Column.Field != "Descricao")
                {
                    args.Cell.AddClass(new string[] { "light-pink-fill" });
                }
            }
        }
        /// <summary>
        /// Weighted margin over all rows: total contribution divided by total net sales, times 100.
        /// For example, 300 / 1000 gives "30.00". When total sales is zero or negative it returns
        /// "0.00".
        /// </summary>
        private string Grid_OrcadoMargemContribuicaoCustomSummary()
        {
            var vl_vendaliquida = Data!.Sum(x => x.OrcadoVendaLiquida);
            var vl_contrib = Data!.Sum(x => x.OrcadoValorContribuicao);
            
            return vl_vendaliquida > 0 ? ((vl_contrib / vl_vendaliquida) * 100).ToString("n2") : "0.00";
        }
        /// <summary>
        /// Weighted CMV percentage, computed the same way; for example, 700 / 1000 gives "70.00".
        /// </summary>
        private string Grid_OrcadoPercentualCMVCustomSummary()
        {
            var vl_vendaliquida = Data!.Sum(x => x.OrcadoVendaLiquida);
            var vl_cmv = Data!.Sum(x => x.OrcadoValorCMV);
            
            return vl_vendaliquida > 0 ? ((vl_cmv / vl_vendaliquida) * 100).ToString("n2") : "0.00";
        }
        /// <summary>
        /// In Excel export, the two ratio columns get the weighted summaries instead of the grid's
        /// own aggregate; every other column keeps the value the grid supplies.
        /// </summary>
        private void ExcelAggregateTemplateInfoHandler(ExcelAggregateEventArgs args)
        {
            if (args.Column.Field.Equals("OrcadoMargemContribuicao"))
            {
                args.Cell.Value = Grid_OrcadoMargemContribuicaoCustomSummary();
            }
            else
            {
                if (args.Column.Field.Equals("OrcadoPercentualCMV"))
                {
                    args.Cell.Value = Grid_OrcadoPercentualCMVCustomSummary();
                }
                else
                {
                    args.Cell.Value = args.Value;
                }
            }
        }
        /// <summary>
        /// Exports all pages, not just the visible one. The file name ends with the period's
        /// two-digit month followed by the four-digit year.
        /// </summary>
        private async Task BtExportarXlsClick()
        {
            ExcelExportProperties option = new ExcelExportProperties
            {
                ExportType = Syncfusion.Blazor.Grids.ExportType.AllPages,
                FileName = $"EditarMetaMesMercadologicos{Periodo.ToString("MMyyyy")}.xlsx"
            };
            await Grid!.ExportToExcelAsync(option);
        }  
        /// <summary>
        /// Turns a cell selection into single-click editing. The column index of the first selected
        /// cell is mapped to a field name through the grid's field list, so at least one selected
        /// cell is expected.
        /// </summary>
        private async Task EditSingleClick(CellSelectEventArgs<MonitoramentoMercadologicoDTO> args)
        {
            var cellindex = await Grid!.GetSelectedRowCellIndexesAsync();
            int CurrentEditRowIndex = cellindex[0].Item1;
            int CurrentEditCellIndex = cellindex[0].Item2;
            var fields = await this.Grid.GetColumnFieldNamesAsync();
            await this.Grid.EditCellAsync(CurrentEditRowIndex, fields[CurrentEditCellIndex]);
        }
        /// <summary>
        /// Runs only while a gap exists. It captures what this row's net sales would need to be to
        /// absorb the whole gap.
        /// </summary>
        private void EditStartCell(CellEditArgs<MonitoramentoMercadologicoDTO> arg)
        {
            if (TotalDiferencaMetaVendaDia != 0)
            {
                DiferencaMetaVendaItem = arg.Data.OrcadoVendaLiquida + TotalDiferencaMetaVendaDia;
            }
        }
        /// <summary>
        /// Both values are cast to decimal, so an unchanged value skips every recalculation and
        /// leaves the grid in edit mode.
        /// </summary>
        private async Task EditSavedCell(CellSaveArgs<MonitoramentoMercadologicoDTO> args)
        {
            if ((decimal)args.PreviousValue != (decimal)args.Value)
            {
                args.Data.Editado = true;
                if (args.ColumnName == "OrcadoVendaLiquida")
                {
                    // New share of the target; for example, 250 / 1000 × 100 = 25.0000. With an
                    // original share of 20, the difference becomes 5.
                    var previewvalue_Participacao = Math.Round((args.Data.OrcadoVendaLiquida / TotalMetaVenda) * 100, 4);
                    
                    args.Data.OrcadoParticipacaoDiferenca = Math.Round(previewvalue_Participacao - args.Data.OrcadoParticipacaoOriginal, 4);
                    args.Data.OrcadoParticipacao = previewvalue_Participacao;
                    
                    // Margin is 100 minus the CMV percentage, but forced to 0 when CMV is 0. For
                    // example, CMV 70 with sales 250 gives margin 30, contribution 75 and CMV
                    // value 175.
                    args.Data.OrcadoMargemContribuicao = (args.Data.OrcadoPercentualCMV == 0 ? 0 : (100 - args.Data.OrcadoPercentualCMV));
                    args.Data.OrcadoValorContribuicao = ((args.Data.OrcadoVendaLiquida * args.Data.OrcadoMargemContribuicao) / 100);
                    
                    args.Data.OrcadoValorCMV = ((args.Data.OrcadoVendaLiquida * args.Data.OrcadoPercentualCMV) / 100);
                }
                
                if (args.ColumnName == "OrcadoPercentualCMV")
                {
                    // The new percentage is written explicitly from args.Value before the
                    // dependent values are derived from it.
                    args.Data.OrcadoPercentualCMV = Convert.ToDecimal(args.Value);
                    
                    args.Data.OrcadoMargemContribuicao = (args.Data.OrcadoPercentualCMV == 0 ? 0 : (100 - args.Data.OrcadoPercentualCMV));
                    args.Data.OrcadoValorContribuicao = ((args.Data.OrcadoVendaLiquida * args.Data.OrcadoMargemContribuicao) / 100);
                    
                    args.Data.OrcadoValorCMV = ((args.Data.OrcadoVendaLiquida * args.Data.OrcadoPercentualCMV) / 100);
                }
                // Purchase value is the CMV value plus losses, breakage and consumption as
                // percentages of it; for example, 175 with 2 + 1 + 1 = 4% gives 175 × 0.04 + 175 =
                // 182. This runs for an edit of either column.
                args.Data.OrcadoValorCompra = (args.Data.OrcadoValorCMV * ((args.Data.OrcadoPercentualPerdas + args.Data.OrcadoPercentualQuebras + args.Data.OrcadoPercentualConsumo) / 100)) + args.Data.OrcadoValorCMV;

                // Pushes the recomputed row back to the grid, keyed by its Item value.
                await Grid!.SetRowDataAsync(args.Data.Item, args.Data);

                var somatotalvendaliquida = Data!.Sum(x => x.OrcadoVendaLiquida);
                
                // Compared at two decimals, so sub-cent drift does not flag a gap.
                if (Math.Round(somatotalvendaliquida, 2) != Math.Round(TotalMetaVenda, 2))
                {
                    TotalDiferencaMetaVendaDia = TotalMetaVenda - somatotalvendaliquida;
                    DiferencaVisible = true;
                }
                else
                {
                    TotalDiferencaMetaVendaDia = 0;
                    DiferencaVisible = false;
                }

                DisabledEditar = false;
                await Grid!.EndEditAsync();
            }
            // Cleared whether or not the value changed.
            DiferencaMetaVendaItem = 0;
        }
        /// <summary>
        /// Returns true only when no row has negative sales and, after the adjustments below, the
        /// rows' sales match TotalMetaVenda at two decimals. Data is modified in place even when
        /// the result is false.
        /// </summary>
        private bool ValidarCustom()
        {
            try
            { 
                var existe_vendaNegativa = Data!.Any(x => x.OrcadoVendaLiquida < 0);

                if (existe_vendaNegativa)
                {
                    _notificationAppService!.ShowToast("Atenção", "Existe Meta de Venda Negativa.", EToastLevel.Warning);

                    return false;
                }

                //AJUSTA a PARTICIPAÇÃO na DIFERENÇA
                var somaparticipa_dif = Data!.Sum(x => x.OrcadoParticipacaoDiferenca);

                // The participation differences should cancel out. If their sum is positive, it is
                // subtracted from the first edited row whose difference is negative; for example,
                // a sum of 0.3 and a row at -2 leaves that row at -2.3. If no such row exists,
                // nothing changes.
                if (somaparticipa_dif > 0)
                {
                    foreach (var d in (from x in Data where x.Editado && x.OrcadoParticipacaoDiferenca < 0 select x).Take(1))
                    {
                        d.OrcadoParticipacaoDiferenca = d.OrcadoParticipacaoDiferenca - somaparticipa_dif;
                    }
                }
                // Mirror case: a negative sum is added to the first edited row whose difference is
                // positive.
                if (somaparticipa_dif < 0)
                {
                    foreach (var d in (from x in Data where x.Editado && x.OrcadoParticipacaoDiferenca > 0 select x).Take(1))
                    {
                        d.OrcadoParticipacaoDiferenca = d.OrcadoParticipacaoDiferenca + somaparticipa_dif;
                    }
                }

                //AJUSTA a DIFERENÇA na PARTICIPAÇÃO
                var vl_PARTICIPACAO = Math.Round(Data!.Sum(x => x.OrcadoParticipacao), 2);

                // Rounding gap to 100%; for example, shares summing to 99.97 leave 0.03.
                var vl_diferenca = 100 - vl_PARTICIPACAO;

                if (vl_diferenca != 0)
                {
                    // The largest share that stays positive after absorbing the gap takes all of
                    // it, and its net sales are rebuilt from TotalMetaVenda. If no row qualifies,
                    // vl_diferenca stays non-zero and validation fails.
                    foreach (var d in Data.OrderByDescending(x => x.OrcadoParticipacao))
                    {
                        if (d.OrcadoParticipacao + vl_diferenca > 0)
                        {
                            d.OrcadoParticipacao = d.OrcadoParticipacao + vl_diferenca;
                            
                            d.OrcadoVendaLiquida = Math.Round((TotalMetaVenda * d.OrcadoParticipacao) / 100, 4);
                                
                            vl_diferenca = 0;
                            break;
                        }
                    }
                }

                //Valida se os Itens são iguais a TotalMetaVenda
                var somatotalvendaliquida = Data!.Sum(x => x.OrcadoVendaLiquida);
                    
                if (Math.Round(TotalMetaVenda, 2) == Math.Round(somatotalvendaliquida, 2) && vl_diferenca == 0)
                {
                    return true;
                }
            }
            catch (Exception erro)
            {
                _notificationAppService!.ShowToast("Erro", $"{erro.Message}<br>{erro.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Danger);
            }
           
            // Reached both on a failed validation and after an exception.
            return false;
        }
        private async Task BtRecalcularSalvarClick()
        {
            try
            {
                progressBar = true;
        
                if (ValidarCustom()) 
                {
                    // Disabled before the request; after a failed PUT it stays disabled until
                    // another cell change.
                    DisabledEditar = true;

                    // Only rows flagged Editado are sent.
                    var response = await _monitoramentoComercialApiService!.PutEditarMesMercadologicoAsync(Id, Data!.Where(x => x.Editado).ToList());

                    if (response.IsSuccess)
                    {
                        _notificationAppService!.ShowToast("Sucesso", response.Message, EToastLevel.Success);
                            
                        // Clearing the flags removes the highlight once Refresh redraws the grid.
                        foreach (var item in Data!) item.Editado = false;
                    
                        TotalDiferencaMetaVendaDia = 0;
                        DiferencaMetaVendaItem = 0;
                        DiferencaVisible = false;
                            
                        await Grid!.Refresh();
                    }
                    else
                    {
                        _notificationAppService!.ShowToast(response.StatusCode.CodeInTitle() ?? "", response.Message, response.StatusCode.CodeInToastLevel());
                    }   
                }
                else
                {
                    _notificationAppService!.ShowToast("Atenção", "Existe uma diferença na Meta de Venda e/ou Participação.", EToastLevel.Warning);
                }
            }
            catch (Exception erro)
            {
                _notificationAppService!.ShowToast("Erro", $"{erro.Message}<br>{erro.InnerException}<br><b>Evento:</b> BtRecalcularSalvarClick", EToastLevel.Danger);
            }
            finally
            { 
                progressBar = false;
            } 
        }  
        /// <summary>
        /// Reloads the rows from the API but keeps TotalMetaVenda. Gap tracking and the edit state
        /// are reset even when the reload fails.
        /// </summary>
        private async Task BtCancelarClick()
        {
            try
            {
                var response = await _monitoramentoComercialApiService!.GetEditarAsync(Id);

                if (response.IsSuccess)
                {
                    Data = response.Value;
                }
                else
                {
                    _notificationAppService!.ShowToast(response.StatusCode.CodeInTitle() ?? "", response.Message, response.StatusCode.CodeInToastLevel());
                }
                TotalDiferencaMetaVendaDia = 0;
                DiferencaMetaVendaItem = 0;
                DiferencaVisible = false;
                DisabledEditar = true;
            }
            catch (Exception erro)
            {
                _notificationAppService!.ShowToast("Erro", $"{erro.Message}<br>{erro.InnerException}<br><b>Evento:</b> BtCancelarClick", EToastLevel.Danger);
            }
        }
        
        /// <summary>
        /// Editor with a minimum of 0, so negative input is not accepted. No Decimals value is set,
        /// unlike NumberEditParams.
        /// </summary>
        private IEditorSettings FullNumberEditParams = new NumericEditCellParams()
        {
            Params = new Syncfusion.Blazor.Inputs.NumericTextBoxModel<object>()
            {
                ShowClearButton = true,
                ShowSpinButton = false,
                Min =0
            }
        };
        /// <summary>
        /// Same minimum of 0, limited to two decimals.
        /// </summary>
        private IEditorSettings NumberEditParams = new NumericEditCellParams()
        {
            Params = new Syncfusion.Blazor.Inputs.NumericTextBoxModel<object>()
            {
                ShowClearButton = true,
                ShowSpinButton = false,
                Min = 0,
                Decimals = 2
            }
        };        
    }
}

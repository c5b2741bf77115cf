/*
 * Drives a Blazor page that shows financial monitoring rows per store in a Syncfusion grid, with a
 * filter dialog, conditional cell colours and Excel export. On first load it fetches the store
 * list and defaults the filter to stores with status "A". It then restores a filter saved in
 * browser session storage, or saves the default one, and runs Filtrar. Filtrar picks the visible
 * columns and grouping from the filter and loads the rows into Data. Confirming the dialog
 * validates SelectedFilter, reloads and saves the filter again, while the navigation and export
 * buttons build their routes or file names from the current filter.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Extensions;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Text.Json;

namespace Pelrifen.UI.Web.Pages.Controladoria.Monitoramento.Financeiro
{
    [Authorize(Roles = "Admin, Financeiro, FinanceiroEditar")]
    [Route("/Monitoramento/Financeiro")]
    public partial class Index
    {
        [Inject] private IEmpresaApiService _empresaApiService { get; set; }
        [Inject] private IMonitoramentoFinanceiroApiService _monitoramentoFinanceiroApiService { get; set; }
        [Inject] private NotificationAppService _notificationAppService { get; set; }
        [Inject] private NavigationManager _navigation { get; set; }
        [Inject] private IJSRuntime _js { get; set; }

        /// <summary>
        /// Grid component that BtExportarXlsClick exports from, so it must be bound before the
        /// export button is used.
        /// </summary>
        private SfGrid<MonitoramentoFinanceiroOutputDTO> Grid;
        private DialogBox DgFiltrar;
        private CustomValidation customValidation;

        private string NumeroLoja { get; set; }
        /// <summary>
        /// Shared filter state: the dialog edits it, Filtrar reads LojasId and ExibirDetalhes from
        /// it, and it is the object serialized to and from session storage.
        /// </summary>
        private MonitoramentoFinanceiroFilter SelectedFilter = new MonitoramentoFinanceiroFilter();
        /// <summary>
        /// Set by Filtrar, where only the "L" layout groups rows, by NumeroLoja.
        /// </summary>
        private string[] GroupedColumns = new string[] { };

        private List<MonitoramentoFinanceiroOutputDTO> Data { get; set; }
        private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; }
        private IEnumerable<MonitoramentoFinanceiroAuxiliaryData> DataTipo { get; set; }
        private bool VisibleNumeroLoja { get; set; }
        private bool VisibleSemana { get; set; }
        /// <summary>
        /// Starts true to match the "D" layout until the first Filtrar call sets every flag.
        /// </summary>
        private bool VisibleDia { get; set; } = true;
        private bool VisibleDezena { get; set; }

        private bool VisibleRealizadoRecebimentoDinheiro { get; set; }
        private bool VisibleRealizadoRecebimentoCredito { get; set; }
        private bool VisibleRealizadoRecebimentoDebito { get; set; }
        private bool VisibleRealizadoRecebimentoCheque { get; set; }
        private bool VisibleRealizadoRecebimentoRotativo { get; set; }
        private bool VisibleRealizadoRecebimentoConvenio { get; set; }
        private bool VisibleRealizadoRecebimentoOutro { get; set; }
        private bool VisibleTotalRealizadoRecebimento { get; set; }
        private bool VisibleSaldoDia { get; set; }

        /// <summary>
        /// True only while OnInitializedAsync runs, and reset in its finally block even when
        /// loading fails.
        /// </summary>
        private bool progressBar = false;
        private bool SetGroup = false;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;
                DataTipo = MonitoramentoFinanceiroAuxiliaryData.Tipo();

                var empresaApiService = await _empresaApiService.GetAsync("A,I", true);

                if (empresaApiService.IsSuccess)
                {
                    DataLoja = empresaApiService.Value;
                    // Default selection is every store whose Status is "A", so stores 1 (A), 2 (I)
                    // and 3 (A) give LojasId [1, 3]; a filter restored from session storage
                    // replaces this.
                    SelectedFilter.LojasId = empresaApiService.Value.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();
                } else _notificationAppService.ShowToast($"Status Code: {empresaApiService.StatusCode}", empresaApiService.Message, Conversion.CodeInToastLevel(empresaApiService.StatusCode));

                // A saved filter replaces SelectedFilter as a whole, including LojasId. Without
                // one, the default is saved so later visits in the same session restore it.
                if (await _js.GetFromSessionStorage("filtroMonitoramentoFinanceiro") != null)
                {
                    var json2 = await _js.GetFromSessionStorage("filtroMonitoramentoFinanceiro");
                    SelectedFilter = JsonSerializer.Deserialize<MonitoramentoFinanceiroFilter>(json2);
                }
                else
                {
                    await _js.SetInSessionStorage("filtroMonitoramentoFinanceiro", JsonSerializer.Serialize(SelectedFilter));
                }
                // Runs even when the store request failed, so DataLoja may still be null when
                // ExibirNumeroLojaFiltro reads it.
                await Filtrar(SelectedFilter);
            }
            catch (Exception ex) { _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Danger); }
            finally { progressBar = false; }
        }

        /// <summary>
        /// Builds the store-number label from DataLoja in DataLoja order, not LojasId order; ids 1
        /// and 3 with numbers "01" and "03" give "01 | 03". Needs DataLoja loaded, because a null
        /// DataLoja throws here and Filtrar's catch shows the toast.
        /// </summary>
        private void ExibirNumeroLojaFiltro(List<int> lojasId)
        {
            NumeroLoja = string.Join(" | ", DataLoja.Where(x => lojasId.Contains(x.LojaId)).Select(x => x.NumeroLoja));
        }

        /// <summary>
        /// Called for each rendered cell; it reads the row from args.Data and, for the measure
        /// columns, the whole column from Data, so Data must be set while the grid renders.
        /// </summary>
        private void CustomizeCell(QueryCellInfoEventArgs<MonitoramentoFinanceiroOutputDTO> args)
        {
            // The Dezena, Semana and Dia cells share one rule: red when the accumulated balance is
            // negative, else yellow when the day's balance is negative. SaldoAcumulado -10 with
            // SaldoDia -5 gives red only.
            if (args.Column.Field == "Dezena")
            {
                if (args.Data.SaldoAcumulado < 0)
                {
                    args.Cell.AddClass(new string[] { "light-red-fill" });
                }
                else if (args.Data.SaldoDia < 0)
                {
                    args.Cell.AddClass(new string[] { "gold-yellow-fill" });
                }
            }
            if (args.Column.Field == "Semana")
            {
                if (args.Data.SaldoAcumulado < 0)
                {
                    args.Cell.AddClass(new string[] { "light-red-fill" });
                }
                else if (args.Data.SaldoDia < 0)
                {
                    args.Cell.AddClass(new string[] { "gold-yellow-fill" });
                }
            }
            if (args.Column.Field == "Dia")
            {
                if (args.Data.SaldoAcumulado < 0)
                {
                    args.Cell.AddClass(new string[] { "light-red-fill" });
                }
                else if (args.Data.SaldoDia < 0)
                {
                    args.Cell.AddClass(new string[] { "gold-yellow-fill" });
                }
            }
            // Each receipt column gets a class computed from all of that column's values in Data
            // plus this cell's value, using Positive; the list is rebuilt for every cell.
            if (args.Column.Field == "RealizadoRecebimentoDinheiro")
            {
                args.Cell.AddClass(new string[] { Utils.ConditionalFormatting.Color(Data.Select(x => x.RealizadoRecebimentoDinheiro).ToList(), args.Data.RealizadoRecebimentoDinheiro, 5, EConditionalColor.Positive) });
            }
            if (args.Column.Field == "RealizadoRecebimentoCredito")
            {
                args.Cell.AddClass(new string[] { Utils.ConditionalFormatting.Color(Data.Select(x => x.RealizadoRecebimentoCredito).ToList(), args.Data.RealizadoRecebimentoCredito, 5, EConditionalColor.Positive) });
            }
            if (args.Column.Field == "RealizadoRecebimentoDebito")
            {
                args.Cell.AddClass(new string[] { Utils.ConditionalFormatting.Color(Data.Select(x => x.RealizadoRecebimentoDebito).ToList(), args.Data.RealizadoRecebimentoDebito, 5, EConditionalColor.Positive) });
            }
            if (args.Column.Field == "RealizadoRecebimentoCheque")
            {
                args.Cell.AddClass(new string[] { Utils.ConditionalFormatting.Color(Data.Select(x => x.RealizadoRecebimentoCheque).ToList(), args.Data.RealizadoRecebimentoCheque, 5, EConditionalColor.Positive) });
            }
            if (args.Column.Field == "RealizadoRecebimentoRotativo")
            {
                args.Cell.AddClass(new string[] { Utils.ConditionalFormatting.Color(Data.Select(x => x.RealizadoRecebimentoRotativo).ToList(), args.Data.RealizadoRecebimentoRotativo, 5, EConditionalColor.Positive) });
            }
            if (args.Column.Field == "RealizadoRecebimentoConvenio")
            {
                args.Cell.AddClass(new string[] { Utils.ConditionalFormatting.Color(Data.Select(x => x.RealizadoRecebimentoConvenio).ToList(), args.Data.RealizadoRecebimentoConvenio, 5, EConditionalColor.Positive) });
            }
            if (args.Column.Field == "RealizadoRecebimentoOutro")
            {
                args.Cell.AddClass(new string[] { Utils.ConditionalFormatting.Color(Data.Select(x => x.RealizadoRecebimentoOutro).ToList(), args.Data.RealizadoRecebimentoOutro, 5, EConditionalColor.Positive) });
            }
            if (args.Column.Field == "TotalRealizadoRecebimento")
            {
                args.Cell.AddClass(new string[] { Utils.ConditionalFormatting.Color(Data.Select(x => x.TotalRealizadoRecebimento).ToList(), args.Data.TotalRealizadoRecebimento, 5, EConditionalColor.Positive) });
            }
            if (args.Column.Field == "TotalPrevisaoRecebimento")
            {
                args.Cell.AddClass(new string[] { Utils.ConditionalFormatting.Color(Data.Select(x => x.TotalPrevisaoRecebimento).ToList(), args.Data.TotalPrevisaoRecebimento, 5, EConditionalColor.Positive) });
            }
            // The two payment columns use the same helper with Negative instead of Positive.
            if (args.Column.Field == "RealizadoPagamentoDespesa")
            {
                args.Cell.AddClass(new string[] { Utils.ConditionalFormatting.Color(Data.Select(x => x.RealizadoPagamentoDespesa).ToList(), args.Data.RealizadoPagamentoDespesa, 5, EConditionalColor.Negative) });
            }
            if (args.Column.Field == "RealizadoPagamentoFornecedor")
            {
                args.Cell.AddClass(new string[] { Utils.ConditionalFormatting.Color(Data.Select(x => x.RealizadoPagamentoFornecedor).ToList(), args.Data.RealizadoPagamentoFornecedor, 5, EConditionalColor.Negative) });
            }
            // SaldoDia always gets the neutral silver fill, whatever its sign.
            if (args.Column.Field == "SaldoDia")
            {
                args.Cell.AddClass(new string[] { "light-silver-fill" });
            }
            // SaldoAcumulado turns red when negative and is silver otherwise, including zero.
            if (args.Column.Field == "SaldoAcumulado")
            {
                if (args.Data.SaldoAcumulado < 0)
                {
                    args.Cell.AddClass(new string[] { "light-red-fill" });
                }
                else
                {
                    args.Cell.AddClass(new string[] { "light-silver-fill" });
                }
            }
        }

        /// <summary>
        /// Replaces LojasId with the dropdown selection; an empty selection leaves an empty list,
        /// which ValidarCustom rejects.
        /// </summary>
        private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
        {
            SelectedFilter.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
        }

        private void BtEditarClick()
        {
            // Route segments are the comma-joined store ids, the NumeroLoja label from the last
            // Filtrar call and DiaInicial as yyyy-MM-dd; ids [1, 3] become "1,3".
            _navigation.NavigateTo($"/Monitoramento/Financeiro/EditarDiaMes/{string.Join(",", SelectedFilter.LojasId)}/{NumeroLoja}/{SelectedFilter.DiaInicial.ToString("yyyy-MM-dd")}");
        }

        private async Task Filtrar(MonitoramentoFinanceiroFilter filter)
        {
            try
            {
                ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
                // Clears the grid before fetching; if the request fails Data stays null.
                Data = null;

                // Column layout per Tipo: "L" shows Dia and SaldoDia grouped by store, "Z" shows
                // Dezena, "S" shows Semana, and "D" shows Dia and SaldoDia ungrouped. Any other
                // value leaves the previous flags in place, and NumeroLoja stays hidden in all
                // four cases.
                switch (filter.Tipo)
                {
                    case "L":
                        VisibleNumeroLoja = false;
                        VisibleDezena = false;
                        VisibleSemana = false;
                        VisibleDia = true;
                        VisibleSaldoDia = true;
                        SetGroup = true;
                        GroupedColumns = new string[] { "NumeroLoja" };
                        break;
                    case "Z":
                        VisibleNumeroLoja = false;
                        VisibleDezena = true;
                        VisibleSemana = false;
                        VisibleDia = false;
                        VisibleSaldoDia = false;
                        SetGroup = true;
                        GroupedColumns = new string[] { };
                        break;
                    case "S":
                        VisibleNumeroLoja = false;
                        VisibleDezena = false;
                        VisibleSemana = true;
                        VisibleDia = false;
                        VisibleSaldoDia = false;
                        SetGroup = false;
                        GroupedColumns = new string[] { };
                        break;
                    case "D":
                        VisibleNumeroLoja = false;
                        VisibleDezena = false;
                        VisibleSemana = false;
                        VisibleDia = true;
                        VisibleSaldoDia = true;
                        SetGroup = false;
                        GroupedColumns = new string[] { };
                        break;
                }

                // The detailed receipt columns and their total are shown together or hidden
                // together, according to ExibirDetalhes.
                VisibleRealizadoRecebimentoDinheiro = SelectedFilter.ExibirDetalhes;
                VisibleRealizadoRecebimentoCredito = SelectedFilter.ExibirDetalhes;
                VisibleRealizadoRecebimentoDebito = SelectedFilter.ExibirDetalhes;
                VisibleRealizadoRecebimentoCheque = SelectedFilter.ExibirDetalhes;
                VisibleRealizadoRecebimentoRotativo = SelectedFilter.ExibirDetalhes;
                VisibleRealizadoRecebimentoConvenio = SelectedFilter.ExibirDetalhes;
                VisibleRealizadoRecebimentoOutro = SelectedFilter.ExibirDetalhes;
                VisibleTotalRealizadoRecebimento = SelectedFilter.ExibirDetalhes;

                var monitoramentoFinanceiroApiService = await _monitoramentoFinanceiroApiService.GetAsync(filter);

                // Failure uses the status code for the title and level, with an empty title when
                // CodeInTitle gives null.
                if (!monitoramentoFinanceiroApiService.IsSuccess)
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(monitoramentoFinanceiroApiService.StatusCode) ?? "", monitoramentoFinanceiroApiService.Message, Conversion.CodeInToastLevel(monitoramentoFinanceiroApiService.StatusCode));
                else
                    Data = monitoramentoFinanceiroApiService.Value.ToList();
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Danger);
            }
        }

        /// <summary>
        /// Returns true only when no rule fails. Failed rules are shown through customValidation,
        /// and an exception shows a toast and returns false.
        /// </summary>
        private bool ValidarCustom()
        {
            try
            {
                customValidation?.ClearErrors();
                var erros = new Dictionary<string, List<string>>();

                if (SelectedFilter.LojasId.Count == 0) erros.Add("LojasId", new List<string>() { "Selecione uma loja." });
                // Compares only the month number, so the same month in two different years passes
                // this check.
                if (SelectedFilter.DiaInicial.Month != SelectedFilter.DiaFinal.Month) erros.Add("DiaInicial", new List<string>() { "Período fora do mesmo mês." });
                // Year 1 is the year of default(DateTime), so this catches a date that was never
                // set.
                if (SelectedFilter.DiaInicial.Year == 1 || SelectedFilter.DiaFinal.Year == 1) erros.Add("DiaFinal", new List<string>() { "Período inválido." });
                // Each rule uses a different key, so Dictionary.Add cannot get a duplicate key
                // here.
                if (erros.Any()) customValidation?.DisplayErrors(erros);
                else return true;
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Danger);
            }
            return false;
        }

        private async Task BtFiltrarConfirmarClick()
        {
            try
            {
                // The dialog closes and the filter is saved only after validation passes. It is
                // saved even if the request fails, because Filtrar handles its own errors.
                if (ValidarCustom())
                {
                    DgFiltrar.Ocultar();
                    await Filtrar(SelectedFilter);
                    await _js.SetInSessionStorage("filtroMonitoramentoFinanceiro", JsonSerializer.Serialize(SelectedFilter));
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", EToastLevel.Danger);
            }
        }

        private void BtFiltrarCancelarClick()
        {
            // Closes without undoing edits: changes stay in SelectedFilter in memory but are not
            // written to session storage.
            DgFiltrar.Ocultar();
        }

        private void BtSincronizarClick()
        {
            // Moves DiaInicial to day 1 of the same month and year, so day 17 becomes day 1; the
            // bool segments render as "False" and "True".
            var primeiroDia = new DateTime(SelectedFilter.DiaInicial.Year, SelectedFilter.DiaInicial.Month, 1);
            _navigation.NavigateTo($"/Monitoramento/Sincronizar/{primeiroDia:yyyy-MM-dd}/{false}/{true}");
        }


        private void ExcelAggregateTemplateInfoHandler(ExcelAggregateEventArgs args)
        {
            // Writes the aggregate's computed value into the exported Excel cell.
            args.Cell.Value = args.Value;
        }

        private async Task BtExportarXlsClick()
        {
            ExcelExportProperties ExportProperties = new ExcelExportProperties();
            // The file name ends with DiaInicial's two-digit month and four-digit year, followed
            // by .xlsx.
            ExportProperties.FileName = $"MonitoramentoFinanceiro{SelectedFilter.DiaInicial:MMyyyy}.xlsx";
            // AllPages exports every row of the grid, not just the current page.
            ExportProperties.ExportType = ExportType.AllPages;
            ExportProperties.IncludeTemplateColumn = true;
            await Grid.ExportToExcelAsync(ExportProperties);
        }
    }
}

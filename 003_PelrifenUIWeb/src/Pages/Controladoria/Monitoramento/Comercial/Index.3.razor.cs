/*
 * Sets up a commercial monitoring grid page. On start it loads the store list and type options,
 * and reads the filter saved in browser session storage, or saves the default filter there. It
 * then runs Filtrar with that filter and works out the bounds of the filter's month and of the
 * month before today. The grid calls the other methods: one colours cells by rank or by sign, and
 * the rest build group and grand-total text for average ticket and budgeted contribution margin.
 * All of these read the shared Data list, and the text methods also read SelectedFilter.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Extensions;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using System.Text.Json;

namespace Pelrifen.UI.Web.Pages.Controladoria.Monitoramento.Comercial;

public partial class Index : ComponentBase
{
    #region Injects & Properties

    /// <summary>
    /// The null! start value only silences the nullable warning, so the grid must not be used until
    /// the component has assigned it.
    /// </summary>
    private SfGrid<MonitoramentoComercialOutputDTO> Grid { get; set; } = null!;

    #endregion Injects & Properties

    #region Fields & Properties

    /// <summary>
    /// Set to true at the start of OnInitializedAsync and cleared in its finally block, so it is
    /// reset even when loading throws.
    /// </summary>
    private bool progressBar;
    private string? NumeroLoja { get; set; }
    private DateTime LastMonth { get; set; }
    private DateTime MonthStart { get; set; }
    private DateTime MonthEnd { get; set; }
    private DateTime LastMonthStart { get; set; }
    private DateTime LastMonthEnd { get; set; }
    private int Days { get; set; }
    /// <summary>
    /// Rows that the cell colouring and the aggregate methods read. Each ranking in CustomizeCell
    /// compares a cell against this whole list, not only against the visible page.
    /// </summary>
    private List<MonitoramentoComercialOutputDTO> Data { get; set; } = [];
    /// <summary>
    /// Stores from the API. It seeds the default store selection and maps store ids to store
    /// numbers for display. It stays empty if the load fails.
    /// </summary>
    private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; } = [];
    private IEnumerable<MonitoramentoComercialAuxiliaryData> DataTipo { get; set; } = [];
    private List<string> DataMercadologico { get; set; } = [];
    private List<MonitoramentoComercialOutputDTO> DataMercadologicoDia { get; set; } = [];
    private string? SelectedMercadologico { get; set; }
    private bool VisibleDDLMercadologico { get; set; }
    private bool DisabledDDLMercadologico { get; set; }
    private bool VisibleNumeroLoja { get; set; }
    private bool FrozenNumeroLoja { get; set; }
    private bool VisibleDezena { get; set; }
    private bool VisibleData { get; set; }
    private bool FrozenData { get; set; }
    private bool VisibleMercadologico { get; set; }
    private bool FrozenMercadologico { get; set; }
    private bool VisibleComprador { get; set; }
    private bool VisibleOrcadoParticipacao { get; set; }
    private bool VisibleRealizadoParticipacao { get; set; }
    private bool VisiblePerformanceVendaLiquida { get; set; }
    private bool VisibleVendaComOferta { get; set; }
    private bool VisibleVendaSemOferta { get; set; }
    private bool VisibleQuantidadeCupom { get; set; }
    private bool VisibleTicketMedio { get; set; }
    private bool VisibleOrcadoMargemContribuicao { get; set; }
    private bool VisibleRealizadoMargemContribuicao { get; set; }
    private bool VisiblePerformanceValorContribuicao { get; set; }
    private bool VisibleParticipacaoVendaRealizado { get; set; }
    private bool VisibleRealizadoValorEntradaCompra { get; set; }
    private bool VisibleRealizadoValorSaidaCompra { get; set; }
    private bool VisibleSaldoEstoqueTotal { get; set; }
    private bool VisibleEstoqueDDV { get; set; }
    private bool VisibleSaldoTroca { get; set; }
    private bool VisibleRealizadoPerda { get; set; }
    private bool VisibleRealizadoQuebra { get; set; }
    private bool VisibleRealizadoConsumo { get; set; }
    private bool VisibleSaldoVendaAcumulado { get; set; }
    private bool VisibleSaldoContribuicaoAcumulado { get; set; }
    private bool VisibleSaldoCompraDia { get; set; }

    #endregion Fields & Properties

    #region LifeCycle

    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;
            DataTipo = MonitoramentoComercialAuxiliaryData.Tipo();
            // On success, the default filter selects only stores whose Status is "A". On failure a
            // toast shows the status code and message, but start-up goes on with no stores
            // selected.
            ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>> responseLoja = await _empresaApiService.GetAsync("X,L,C,D,E", "A,I", true);
            if (responseLoja.IsSuccess)
            {
                DataLoja = responseLoja.Value!;
                SelectedFilter.LojasId = DataLoja.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();
            }
            else
            {
                _notificationAppService.ShowToast($"Status Code: {responseLoja.StatusCode}", responseLoja.Message, Conversion.CodeInToastLevel(responseLoja.StatusCode));
            }

            // This runs after the store seeding, so a filter already saved for the session
            // replaces the seeded LojasId along with every other field. With nothing saved, the
            // current defaults are stored so that later visits in the same session get them back.
            string? jsonFilter = await _js.GetFromSessionStorage("filtroMonitoramentoComercial");
            if (jsonFilter is not null)
            {
                SelectedFilter = JsonSerializer.Deserialize<MonitoramentoComercialFilter>(jsonFilter)!;
            }
            else
            {
                await _js.SetInSessionStorage("filtroMonitoramentoComercial", JsonSerializer.Serialize(SelectedFilter));
            }

            // Filtrar runs before the month properties below are set, so they still hold their
            // default values while it executes.
            await Filtrar(SelectedFilter);

            // DayOfWeek counts from Sunday as 0, so a DataInicial on a Wednesday gives 3 and one
            // on a Saturday gives 6.
            Days = (int)SelectedFilter.DataInicial.DayOfWeek;
            // Taken from the clock, not from the filter, so the previous-month bounds always refer
            // to the month before today, whatever date is filtered.
            LastMonth = DateTime.Now.AddMonths(-1);
            MonthStart = new DateTime(SelectedFilter.DataInicial.Year, SelectedFilter.DataInicial.Month, 1);
            // Adding one month to the 1st and stepping back a day gives the last day of the month.
            // For a February in a leap year, MonthStart is the 1st and MonthEnd the 29th.
            MonthEnd = MonthStart.AddMonths(1).AddDays(-1);
            LastMonthStart = new DateTime(LastMonth.Year, LastMonth.Month, 1);
            LastMonthEnd = LastMonthStart.AddMonths(1).AddDays(-1);
        }
        catch (Exception ex)
        {
            // Any exception during loading ends up here as a toast with the message and the inner
            // exception. Fields assigned before the failure keep their values.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }

    #endregion LifeCycle

    #region Methods

    /// <summary>
    /// Joins store numbers with " | " in DataLoja order, not in lojasId order. Ids missing from
    /// DataLoja are skipped, and an empty list gives an empty string.
    /// </summary>
    private void ExibirNumeroLojaFiltro(List<int> lojasId) =>
        NumeroLoja = string.Join(" | ", DataLoja.Where(x => lojasId.Contains(x.LojaId)).Select(x => x.NumeroLoja));

    /// <summary>
    /// Called for each cell the grid renders. Each branch matches one column field. Ranking
    /// branches pass the whole column's values from Data, the cell's own value, the number 5 and a
    /// colour scheme to ConditionalFormatting.Color, and add the class it returns.
    /// </summary>
    private void CustomizeCell(QueryCellInfoEventArgs<MonitoramentoComercialOutputDTO> args)
    {
        #region Ranking
        if (args.Column.Field == nameof(MonitoramentoComercialOutputDTO.RealizadoVendaLiquida))
        {
            args.Cell.AddClass(new[] { ConditionalFormatting.Color(Data.Select(x => x.RealizadoVendaLiquida).ToList(), args.Data.RealizadoVendaLiquida, 5, EConditionalColor.Sell) });
        }
        if (args.Column.Field == nameof(MonitoramentoComercialOutputDTO.SaldoVendaDia))
        {
            // Daily balances always get the same neutral fill. The accumulated balances further
            // down turn red only when they are below zero, so zero counts as neutral.
            args.Cell.AddClass(new[] { "light-silver-fill" });
        }
        if (args.Column.Field == nameof(MonitoramentoComercialOutputDTO.SaldoVendaAcumulado))
        {
            if (args.Data.SaldoVendaAcumulado < 0)
            {
                args.Cell.AddClass(new[] { "light-red-fill" });
            }
            else
            {
                args.Cell.AddClass(new[] { "light-silver-fill" });
            }
        }
        if (args.Column.Field == "VendaComOfeta")
        {
            args.Cell.AddClass(new[] { ConditionalFormatting.Color(Data.Select(x => x.VendaComOferta).ToList(), args.Data.VendaComOferta, 5, EConditionalColor.Sell) });
        }
        if (args.Column.Field == nameof(MonitoramentoComercialOutputDTO.TicketMedio))
        {
            args.Cell.AddClass(new[] { ConditionalFormatting.Color(Data.Select(x => x.TicketMedio).ToList(), args.Data.TicketMedio, 5, EConditionalColor.Sell) });
        }
        if (args.Column.Field == nameof(MonitoramentoComercialOutputDTO.RealizadoValorContribuicao))
        {
            args.Cell.AddClass(new[] { ConditionalFormatting.Color(Data.Select(x => x.RealizadoValorContribuicao).ToList(), args.Data.RealizadoValorContribuicao, 5, EConditionalColor.Margin) });
        }
        if (args.Column.Field == nameof(MonitoramentoComercialOutputDTO.SaldoContribuicaoDia))
        {
            args.Cell.AddClass(new[] { "light-silver-fill" });
        }
        if (args.Column.Field == nameof(MonitoramentoComercialOutputDTO.SaldoContribuicaoAcumulado))
        {
            if (args.Data.SaldoContribuicaoAcumulado < 0)
            {
                args.Cell.AddClass(new[] { "light-red-fill" });
            }
            else
            {
                args.Cell.AddClass(new[] { "light-silver-fill" });
            }
        }
        if (args.Column.Field == nameof(MonitoramentoComercialOutputDTO.RealizadoValorCompra))
        {
            args.Cell.AddClass(new[] { ConditionalFormatting.Color(Data.Select(x => x.RealizadoValorCompra).ToList(), args.Data.RealizadoValorCompra, 5, EConditionalColor.Buy) });
        }
        if (args.Column.Field == nameof(MonitoramentoComercialOutputDTO.SaldoCompraDia))
        {
            // Three-way choice: a negative value gets red, a positive one gold, and exactly zero
            // silver. For example, -10 is red and 0 is silver.
            args.Cell.AddClass(args.Data.SaldoCompraDia < 0 ? new[] { "light-red-fill" } : args.Data.SaldoCompraDia > 0 ? new[] { "gold-yellow-fill" } : new[] { "light-silver-fill" });
        }
        if (args.Column.Field == nameof(MonitoramentoComercialOutputDTO.SaldoCompraAcumulado))
        {
            args.Cell.AddClass(args.Data.SaldoCompraAcumulado < 0 ? new[] { "light-red-fill" } : args.Data.SaldoCompraAcumulado > 0 ? new[] { "gold-yellow-fill" } : new[] { "light-silver-fill" });
        }
        if (args.Column.Field == nameof(MonitoramentoComercialOutputDTO.RealizadoPerda))
        {
            args.Cell.AddClass(new[] { ConditionalFormatting.Color(Data.Select(x => x.RealizadoPerda).ToList(), args.Data.RealizadoPerda, 5, EConditionalColor.Buy) });
        }
        if (args.Column.Field == nameof(MonitoramentoComercialOutputDTO.RealizadoQuebra))
        {
            args.Cell.AddClass(new[] { ConditionalFormatting.Color(Data.Select(x => x.RealizadoQuebra).ToList(), args.Data.RealizadoQuebra, 5, EConditionalColor.Buy) });
        }
        if (args.Column.Field == nameof(MonitoramentoComercialOutputDTO.RealizadoConsumo))
        {
            args.Cell.AddClass(new[] { ConditionalFormatting.Color(Data.Select(x => x.RealizadoConsumo).ToList(), args.Data.RealizadoConsumo, 5, EConditionalColor.Buy) });
        }
        #endregion Ranking
    }

    /// <summary>
    /// Group footer for average ticket, filled only when ExibirDetalhes is on. The group key is
    /// compared with the store number, merchandise category or buyer, depending on which field the
    /// grid is grouped by. The result is total net sales divided by total coupons, not the mean of
    /// the row tickets. Rows of 100 over 4 coupons and 50 over 1 give 150 / 5 = 30.00.
    /// </summary>
    private string Grid_TicketMedioCustomAggregate(AggregateTemplateContext args)
    {
        if (SelectedFilter.ExibirDetalhes)
        {
            if (args.Field == nameof(MonitoramentoComercialOutputDTO.NumeroLoja))
            {
                int cupom = Data.Where(x => x.NumeroLoja == args.Key).Sum(x => x.QuantidadeCupom);
                decimal venda = Data.Where(x => x.NumeroLoja == args.Key).Sum(x => x.RealizadoVendaLiquida);
                // The c2 format uses the current culture's currency symbol. Groups with zero
                // coupons return the plain text "0.00" instead, which also avoids dividing by
                // zero.
                return cupom > 0 ? $"{decimal.Round((venda / cupom), 2):c2}" : "0.00";
            }
            if (args.Field == nameof(MonitoramentoComercialOutputDTO.Mercadologico))
            {
                int cupom = Data.Where(x => x.Mercadologico == args.Key).Sum(x => x.QuantidadeCupom);
                decimal venda = Data.Where(x => x.Mercadologico == args.Key).Sum(x => x.RealizadoVendaLiquida);
                return cupom > 0 ? $"{decimal.Round((venda / cupom), 2):c2}" : "0.00";
            }
            if (args.Field == nameof(MonitoramentoComercialOutputDTO.Comprador))
            {
                int cupom = Data.Where(x => x.Comprador == args.Key).Sum(x => x.QuantidadeCupom);
                decimal venda = Data.Where(x => x.Comprador == args.Key).Sum(x => x.RealizadoVendaLiquida);
                return cupom > 0 ? $"{decimal.Round((venda / cupom), 2):c2}" : "0.00";
            }
        }
        // Reached when details are off or the grouping field is none of the three handled above.
        return "0.00";
    }

    /// <summary>
    /// Same ratio as the group version, but taken over every row in Data for the grid's total row.
    /// </summary>
    private string Grid_TicketMedioCustomSummary()
    {
        if (SelectedFilter.ExibirDetalhes)
        {
            int cupom = Data.Sum(x => x.QuantidadeCupom);
            decimal venda = Data.Sum(x => x.RealizadoVendaLiquida);
            return cupom > 0 ? $"{decimal.Round(venda / cupom, 2):c2}" : "0.00";
        }
        return "0.00";
    }

    /// <summary>
    /// Group footer for budgeted margin: summed budgeted contribution over summed budgeted net
    /// sales, times 100 and rounded to two places. A group with 30 contribution on 200 sales shows
    /// 15.00%. If budgeted sales are zero or negative, it shows "0.00%".
    /// </summary>
    private string Grid_OrcadoMargemContribuicaoCustomAggregate(AggregateTemplateContext args)
    {
        if (SelectedFilter.ExibirDetalhes)
        {
            if (args.Field == nameof(MonitoramentoComercialOutputDTO.NumeroLoja))
            {
                decimal orcadoVendaLiquida = Data.Where(x => x.NumeroLoja == args.Key).Sum(x => x.OrcadoVendaLiquida);
                decimal orcadoValorContribuicao = Data.Where(x => x.NumeroLoja == args.Key).Sum(x => x.OrcadoValorContribuicao);
                return orcadoVendaLiquida > 0 ? $"{decimal.Round((orcadoValorContribuicao / orcadoVendaLiquida) * 100, 2):n2}%" : "0.00%";
            }
            if (args.Field == nameof(MonitoramentoComercialOutputDTO.Mercadologico))
            {
                decimal orcadoVendaLiquida = Data.Where(x => x.Mercadologico == args.Key).Sum(x => x.OrcadoVendaLiquida);
                decimal orcadoValorContribuicao = Data.Where(x => x.Mercadologico == args.Key).Sum(x => x.OrcadoValorContribuicao);
                return orcadoVendaLiquida > 0 ? $"{decimal.Round((orcadoValorContribuicao / orcadoVendaLiquida) * 100, 2):n2}%" : "0.00%";
            }
            if (args.Field == nameof(MonitoramentoComercialOutputDTO.Comprador))
            {
                decimal orcadoVendaLiquida = Data.Where(x => x.Comprador == args.Key).Sum(x => x.OrcadoVendaLiquida);
                decimal orcadoValorContribuicao = Data.Where(x => x.Comprador == args.Key).Sum(x => x.OrcadoValorContribuicao);
                return orcadoVendaLiquida > 0 ? $"{decimal.Round((orcadoValorContribuicao / orcadoVendaLiquida) * 100, 2):n2}%" : "0.00%";
            }
        }
        // With details off or an unmatched field, the text has no percent sign, unlike the "0.00%"
        // returned for a group without budgeted sales.
        return "0.00";
    }

    /// <summary>
    /// Grand-total margin over all rows in Data, found from the summed values in the same way as
    /// the group version rather than by averaging the row percentages.
    /// </summary>
    private string Grid_OrcadoMargemContribuicaoCustomSummary()
    {
        if (SelectedFilter.ExibirDetalhes)
        {
            decimal orcadoVendaLiquida = Data.Sum(x => x.OrcadoVendaLiquida);
            decimal orcadoValorContribuicao = Data.Sum(x => x.OrcadoValorContribuicao);
            return orcadoVendaLiquida > 0 ? $"{decimal.Round((orcadoValorContribuicao / orcadoVendaLiquida) * 100, 2):n2}%" : "0.00%";
        }
        return "0.00";
    }

    #endregion Methods
}

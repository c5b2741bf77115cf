/*
 * Shows purchase-limit rows in a Syncfusion grid, filtered by stores and a date range, with
 * grouping, conditional cell colours and Excel/PDF export. On start it loads the store list and
 * one setting into a default filter. A filter saved earlier in session storage then replaces that
 * default, and Filtrar runs. Filtrar works out column headers and visibility from the filter's
 * start date, sets grouping from Tipo, clears Data and fetches the rows. Confirming the filter
 * dialog validates the filter, runs Filtrar again and saves the filter back to session storage.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Text.Json;
using Syncfusion.Blazor.Grids;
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

namespace Pelrifen.UI.Web.Pages.Controladoria.LimiteCompra;

[Authorize(Roles = "Admin, LimiteCompra, ComercialEditar")]
[Route("/Monitoramento/LimiteCompra/")]
public partial class Index
{
    #region -> Servcie ApiServices
    [Inject] private ISettingApiService _settingApiService { get; set; } = null!;
    [Inject] private IEmpresaApiService _empresaApiService { get; set; } = null!;
    [Inject] private ILimiteCompraApiService _limiteCompraApiService { get; set; } = null!;
    #endregion

    #region  -> Services
    [Inject] private NotificationAppService _notificationAppService { get; set; } = null!;
    [Inject] private NavigationManager _navigation { get; set; } = null!;
    [Inject] private IJSRuntime _js { get; set; } = null!;
    #endregion

    #region -> Components
    /// <summary>
    /// Grid and DgFiltrar start as null! and are used by the export and dialog handlers, so they
    /// must be assigned before those handlers run.
    /// </summary>
    private SfGrid<LimiteCompraOutputDTO> Grid = null!;
    private DialogBox DgFiltrar = null!;
    private CustomValidation? customValidation;
    private bool progressBar;
    private bool SetGroup;
    #endregion

    #region -> Properties
    /// <summary>
    /// Shared state read by Filtrar, ValidarCustom and every export or navigation handler;
    /// OnInitializedAsync may replace the whole object with the copy from session storage.
    /// </summary>
    private LimiteCompraFilter SelectedFilter = new();
    private string? NumeroLoja { get; set; }
    private List<LimiteCompraOutputDTO>? Data { get; set; }
    private IEnumerable<EmpresaLojaOutputDTO>? DataLoja { get; set; }
    private IEnumerable<LimiteCompraAuxiliaryData>? DataTipo { get; set; }
    private string[] GroupedColumns = [];
    /// <summary>
    /// These defaults show only until the first Filtrar call rewrites both headers from the
    /// filter's start date.
    /// </summary>
    private string HeaderSaldoCompraMesAnterior { get; set; } = "Saldo Mês";
    private string HeaderSaldoCompraMes { get; set; } = "Saldo";
    private bool VisibleNumeroLoja { get; set; } = false;
    private bool VisibleComprador { get; set; } = false;
    private bool VisibleSaldoCompraMesAnterior { get; set; } = false;
    private bool VisibleSaldoCompraMes { get; set; } = false;
    private bool VisibleSaldoCompra { get; set; } = false;
    #endregion

    #region -> OnInitializedAsync
    /// <summary>
    /// progressBar stays true across every load step and is reset in finally, even when a step
    /// throws.
    /// </summary>
    protected async override Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;

            // Carrega os dados de DataTipo e DataLoja
            DataTipo = LimiteCompraAuxiliaryData.Tipo();
            // On success the default filter selects every store whose Status is "A". On failure
            // DataLoja stays null and only a toast is shown.
            var resultLoja = await _empresaApiService.GetAsync("X,L,C,D,E", "A,I", true);
            if (resultLoja.IsSuccess)
            {
                DataLoja = resultLoja.Value;
                SelectedFilter.LojasId = DataLoja.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();
            }
            else
                _notificationAppService.ShowToast($"Status Code: {resultLoja.StatusCode}", resultLoja.Message!, resultLoja.StatusCode!.CodeInToastLevel());

            // Carrega a configuração do cálculo do saldo do mês anterior
            var resultSetting = await _settingApiService.GetAsync(11);
            if (resultSetting.IsSuccess)
                SelectedFilter.CalculaSaldoMesAnterior = resultSetting.Value.Valor == "S" ? true : false;
            else
                _notificationAppService.ShowToast($"Status Code: {resultSetting.StatusCode}", resultSetting.Message!, resultSetting.StatusCode!.CodeInToastLevel());


            // Carrega SelectedFilter
            var storageFiltro = await _js.GetFromSessionStorage("filtroLimiteCompra");
            // A stored filter overwrites the whole object, including the stores and flag set just
            // above, so those defaults apply only when nothing is stored for this session yet.
            if (storageFiltro != null)
            {
                string filtroStorageArmazenado = storageFiltro!;
                SelectedFilter = JsonSerializer.Deserialize<LimiteCompraFilter>(filtroStorageArmazenado)!;
            }
            else
                await _js.SetInSessionStorage("filtroLimiteCompra", JsonSerializer.Serialize(SelectedFilter));


            // The first load skips ValidarCustom and uses whatever filter was restored or built.
            await Filtrar(SelectedFilter);
        }
        catch (Exception ex) { _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error); }
        finally { progressBar = false; }
    }
    #endregion


    #region -> Methods    
    /// <summary>
    /// Joins the store numbers of the given ids, e.g. stores numbered 3 and 7 give "3 | 7". The PDF
    /// header reuses this text.
    /// </summary>
    private void ExibirNumeroLojaFiltro(List<int> lojasId)
    {
        NumeroLoja = string.Join(" | ", DataLoja!.Where(x => lojasId.Contains(x.LojaId)).Select(x => x.NumeroLoja));
    }

    /// <summary>
    /// Runs for each rendered cell. The blue scale ranks the cell's value against the same field
    /// across all rows in Data, so Data must be loaded when cells render.
    /// </summary>
    private void CustomizeCell(QueryCellInfoEventArgs<LimiteCompraOutputDTO> args)
    {
        // Exibir em Cinza 
        if (args.Column.Field == "SaldoCompraMesAnterior" || args.Column.Field == "SaldoCompraMes")
        {
            args.Cell.AddClass(["light-silver-fill"]);
        }

        // Exibir em Silver 
        if (args.Column.Field == "SaldoCompra")
        {
            args.Cell.AddClass(["dark-silver-fill"]);
        }

        // Exibir em Azul          
        if (args.Column.Field == "ValorLimitePeriodo")
            args.Cell.AddClass([ConditionalFormatting.Color(Data!.Select(x => x.ValorLimitePeriodo).ToList(), args.Data.ValorLimitePeriodo, 5, EConditionalColor.Blue)]);

        // Exibe em Vermelho quando negativo, senão em Azul
        if (args.Column.Field == "ValorLimiteIdeal")
        {
            // A negative ideal limit is painted red instead of taking the blue scale.
            if (args.Data.ValorLimiteIdeal < 0)
                args.Cell.AddClass(["light-red-fill"]);
            else
                args.Cell.AddClass([ConditionalFormatting.Color(Data!.Select(x => x.ValorLimiteIdeal).ToList(), args.Data.ValorLimiteIdeal, 5, EConditionalColor.Blue)]);
        }
    }

    /// <summary>
    /// Replaces the store selection with the picked stores rather than adding to it.
    /// </summary>
    private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
    {
        SelectedFilter.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
    }

    /// <summary>
    /// Dates and stores come from SelectedFilter, while Tipo and the API query come from filter;
    /// every caller passes SelectedFilter, so the two agree.
    /// </summary>
    private async Task Filtrar(LimiteCompraFilter filter)
    {
        try
        {
            // Exibe os Num Loja no local do filtro aplicado
            ExibirNumeroLojaFiltro(SelectedFilter.LojasId);

            // Informa as colunas dos aggregates
            var dtMesAnterior = new DateTime(SelectedFilter.DataInicial.Year, SelectedFilter.DataInicial.Month, 01).AddDays(-1); // Indica se é um mês aberto ou fechado
            // Example: a start date of 2024-03-15 gives headers "Saldo de" plus February 2024 in
            // MMM/yyyy (current culture) and "Saldo até 14/03". With a start on day 1, the fixed
            // 1900-12-31 date is formatted, but that column is hidden by VisibleSaldoCompraMes.
            var dtMesAtual = SelectedFilter.DataInicial.Day != 1 ? SelectedFilter.DataInicial.AddDays(-1) : Convert.ToDateTime("1900-12-31");
            HeaderSaldoCompraMesAnterior = $"Saldo de {dtMesAnterior:MMM/yyyy}";
            HeaderSaldoCompraMes = $"Saldo até {dtMesAtual:dd/MM}";

            VisibleSaldoCompraMesAnterior = SelectedFilter.CalculaSaldoMesAnterior;
            VisibleSaldoCompraMes = SelectedFilter.DataInicial.Day != 1;
            // The combined balance column shows only when the month is already in progress and the
            // previous-month balance is on.
            VisibleSaldoCompra = SelectedFilter.DataInicial.Day != 1 && SelectedFilter.CalculaSaldoMesAnterior;

            // Necessário para esvaziar o content da tabela
            Data = null;

            // Agrupamento
            switch (filter.Tipo)
            {
                case "C":
                    // "C" groups by Comprador and shows that column, "L" groups by NumeroLoja, and
                    // "M" turns grouping off.
                    SetGroup = true;
                    VisibleNumeroLoja = false;
                    VisibleComprador = true;
                    GroupedColumns = ["Comprador"];
                    break;
                case "L":
                    SetGroup = true;
                    VisibleNumeroLoja = false;
                    VisibleComprador = false;
                    GroupedColumns = ["NumeroLoja"];
                    break;
                case "M":
                    SetGroup = false;
                    GroupedColumns = [];
                    VisibleNumeroLoja = false;
                    VisibleComprador = false;
                    break;
            }

            var result = await _limiteCompraApiService.GetAsync(filter);
            // If the request fails, Data stays null from the reset above, so the grid stays empty
            // and a toast reports the status.
            if (result.IsSuccess)
                Data = result.Value.ToList();
            else
                _notificationAppService.ShowToast($"{result.StatusCode!.CodeInTitle()}", result.Message!, result.StatusCode!.CodeInToastLevel());
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Error);
        }
    }

    /// <summary>
    /// Returns true only when no rule fails; an exception also returns false. Example: 2024-03-28
    /// to 2024-04-02 fails the same-month rule. A Year of 1 means the DateTime was left at its
    /// default value. Each rule uses a different key, so Add never meets a duplicate.
    /// </summary>
    private bool ValidarCustom()
    {
        try
        {
            customValidation?.ClearErrors();

            //erros na validação
            var errors = new Dictionary<string, List<string>>();

            // Exibe um erro caso o filtro esteja vazio
            if (SelectedFilter.LojasId.Count == 0)
                errors.Add(nameof(LimiteCompraFilter.LojasId), ["Selecione uma loja."]);

            // Exibe um erro caso o período esteja fora do mês/ano atual
            if (SelectedFilter.DataInicial.Month != SelectedFilter.DataFinal.Month || SelectedFilter.DataInicial.Year != SelectedFilter.DataFinal.Year)
                errors.Add(nameof(LimiteCompraFilter.DataInicial), ["Período fora do mesmo mês."]);

            // Exibe um erro caso o período não tenha sido informado
            if (SelectedFilter.DataInicial.Year == 1 || SelectedFilter.DataFinal.Year == 1)
                errors.Add(nameof(LimiteCompraFilter.DataFinal), ["Período inválido."]);

            if (errors.Any())
                customValidation?.DisplayErrors(errors);
            else
                return true;
        }
        catch (Exception ex) { _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error); }
        return false;
    }

    /// <summary>
    /// Filtrar catches its own errors, so the filter is still saved and the dialog still closes
    /// when the fetch fails.
    /// </summary>
    private async Task BtFiltrarConfirmarClick()
    {
        try
        {
            // Rodar o custom validation
            if (ValidarCustom())
            {
                await Filtrar(SelectedFilter);

                // Atualizar o filter
                await _js.SetInSessionStorage("filtroLimiteCompra", JsonSerializer.Serialize(SelectedFilter));

                DgFiltrar.Ocultar();
            }
        }
        catch (Exception ex) { _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", EToastLevel.Error); }
    }

    /// <summary>
    /// Closes the dialog without filtering, so any edits to SelectedFilter stay in memory without
    /// being applied or saved.
    /// </summary>
    private void BtFiltrarCancelarClick() => DgFiltrar.Ocultar();
    private void BtExportarClick()
    {
        try
        {
            // Only the two dates go into the export route; stores and Tipo are not passed.
            _navigation.NavigateTo($"/Monitoramento/LimiteCompra/Exportar/{SelectedFilter.DataInicial:yyyy-MM-dd}/{SelectedFilter.DataFinal:yyyy-MM-dd}");
        }
        catch (Exception ex) { _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtExportarClick", EToastLevel.Error); }
    }

    private void BtSincronizarClick()
    {
        // Always uses the first day of the start month, e.g. a start of 2024-03-15 navigates to
        // /Monitoramento/Sincronizar/2024-03-01/True/False.
        var dtInicio = new DateTime(SelectedFilter.DataInicial.Year, SelectedFilter.DataInicial.Month, 1);
        _navigation.NavigateTo($"/Monitoramento/Sincronizar/{dtInicio:yyyy-MM-dd}/True/False");
    }


    /// <summary>
    /// Copies the aggregate value into the exported cell so Excel receives the computed value of
    /// template aggregates.
    /// </summary>
    private void ExcelAggregateTemplateInfoHandler(ExcelAggregateEventArgs args) => args.Cell.Value = args.Value;
    private async Task BtExportarXlsClick()
    {
        // Example name: 01 to 15/03/2024 gives LimiteCompra_01_a_15-03-2024.xlsx. Only the grid's
        // current page is exported.
        var excelExportProperties = new ExcelExportProperties()
        {
            FileName = $"LimiteCompra_{SelectedFilter.DataInicial:dd}_a_{SelectedFilter.DataFinal:dd-MM-yyyy}.xlsx",
            ExportType = Syncfusion.Blazor.Grids.ExportType.CurrentPage,
            IncludeTemplateColumn = true
        };
        // Unlike the other handlers there is no try/catch here, so export errors reach the caller.
        await Grid.ExportToExcelAsync(excelExportProperties);
    }


    private void PdfAggregateTemplateInfoHandler(PdfAggregateEventArgs args) => args.Cell.Value = args.Value;
    private async Task BtExportarPdfClick()
    {
        // The header text uses NumeroLoja from the last Filtrar call, so it names the stores of
        // the data shown, not of unsaved dialog edits.
        var contents = new List<PdfHeaderFooterContent>() {
            new PdfHeaderFooterContent() {
                Type = ContentType.Text,
                Value = $"Loja: {NumeroLoja} | Período: {SelectedFilter.DataInicial:dd} a {SelectedFilter.DataFinal:dd/MM/yyyy}",
                Position = new PdfPosition{X = 0, Y = 0},
                Style = new PdfContentStyle{TextBrushColor="#000000", FontSize=9}
            }
        };

        // A 20-unit band at the top of the page holds the single text line.
        var header = new PdfHeader { FromTop = 0, Height = 20, Contents = contents };

        var pdfExportProperties = new PdfExportProperties
        {
            FileName = $"LimiteCompra_{SelectedFilter.DataInicial:dd}_a_{SelectedFilter.DataFinal:dd-MM-yyyy}.pdf",
            ExportType = Syncfusion.Blazor.Grids.ExportType.CurrentPage,
            PageOrientation = Syncfusion.Blazor.Grids.PageOrientation.Portrait,
            IncludeTemplateColumn = true,
            Header = header
        };
        await Grid.ExportToPdfAsync(pdfExportProperties, null!);
    }
    #endregion
}

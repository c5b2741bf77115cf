/*
 * Builds the page that shows a month-by-month management statement for the chosen stores across a
 * period of one year. On load it fetches the stores and preselects those with status "A". It then
 * restores the filter saved in session storage, or saves the default filter there, and runs
 * Filtrar. Filtrar clears the grid data, builds the store label, sets the column visibility flags
 * from the month range, and fetches rows, which it splits into main rows and "CA" analytic rows.
 * The filter dialog validates SelectedFilter before querying again and saving it; the grid events
 * style rows by Tipo and cells by KPI.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Extensions;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Providers;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using System.Text.Json;
using Syncfusion.Blazor.Data;
using System.Collections;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.Demonstrativo.Horizontal.Gerencial;

[Authorize(Roles = "Admin, Apuracao, ApuracaoEditar")]
[Route("/Demonstrativo/Horizontal/Gerencial")]

public partial class Index
{
    #region Instâncias

    [Inject] private IEmpresaApiService _empresaApiService { get; set; } = null!;
    /// <summary>
    /// Supplies the rows for both the main list and the analytic list through GetHorizontalAsync in
    /// Filtrar.
    /// </summary>
    [Inject] private IDemonstrativoGerencialApiService _demonstraticoGerencialApiService { get; set; } = null!;
    [Inject] private IEntradaDadoApiService _entradaDadoApiService { get; set; } = null!;
    [Inject] private NotificationAppService _notificationAppService { get; set; } = null!;
    [Inject] private AuthorizeProvider _authorizeProvider { get; set; } = null!;
    [Inject] private NavigationManager _navigation { get; set; } = null!;
    [Inject] private IConfiguration _configuration { get; set; } = null!;
    [Inject] private IJSRuntime _js { get; set; } = null!;

    /// <summary>
    /// Assigned outside this code-behind and null until then; BtExportarXlsClick calls it directly,
    /// so export needs the grid to be rendered.
    /// </summary>
    private SfGrid<DemonstrativoGerencialHorizontalDTO> Grid = null!;

    private DialogBox DgFiltrar = null!;
    /// <summary>
    /// Nullable, and every call goes through ?., so when it is not set, validation still returns
    /// its result but shows no messages.
    /// </summary>
    private CustomValidation? customValidation;

    #endregion

    #region Atributos

    /// <summary>
    /// True only while OnInitializedAsync runs; the finally block resets it even when loading
    /// fails.
    /// </summary>
    private bool progressBar = false;

    /// <summary>
    /// Store numbers joined with " | " by ExibirNumeroLojaFiltro, rebuilt on every Filtrar call.
    /// </summary>
    private string NumeroLoja { get; set; } = null!;
    private DateTime Periodo { get; set; } = DateTime.Now;
    /// <summary>
    /// Rows whose Tipo is neither "CA" nor "GO"; set to null at the start of each Filtrar and left
    /// null if the request fails.
    /// </summary>
    private List<DemonstrativoGerencialHorizontalDTO> Data { get; set; } = null!;
    /// <summary>
    /// Only the "CA" rows from the same response as Data.
    /// </summary>
    private List<DemonstrativoGerencialHorizontalDTO> DataAnalitico { get; set; } = null!;
    private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; } = null!;

    /// <summary>
    /// One flag per calendar month (Primeiro = January through DecimoSegundo = December), and Ah
    /// flags for February to November only; all are recomputed by ExibirOcultarColunaGrid.
    /// </summary>
    private bool PrimeiroPeriodo { get; set; }
    private bool SegundoPeriodo { get; set; }
    private bool AhSegundoPeriodo { get; set; }
    private bool TerceiroPeriodo { get; set; }
    private bool AhTerceiroPeriodo { get; set; }
    private bool QuartoPeriodo { get; set; }
    private bool AhQuartoPeriodo { get; set; }
    private bool QuintoPeriodo { get; set; }
    private bool AhQuintoPeriodo { get; set; }
    private bool SextoPeriodo { get; set; }
    private bool AhSextoPeriodo { get; set; }
    private bool SetimoPeriodo { get; set; }
    private bool AhSetimoPeriodo { get; set; }
    private bool OitavoPeriodo { get; set; }
    private bool AhOitavoPeriodo { get; set; }
    private bool NonoPeriodo { get; set; }
    private bool AhNonoPeriodo { get; set; }
    private bool DecimoPeriodo { get; set; }
    private bool AhDecimoPeriodo { get; set; }
    private bool DecimoPrimeiroPeriodo { get; set; }
    private bool AhDecimoPrimeiroPeriodo { get; set; }
    private bool DecimoSegundoPeriodo { get; set; }

    /// <summary>
    /// Shared by the dialog, ValidarCustom, Filtrar and session storage; replacing it from storage
    /// also replaces the preselected LojasId.
    /// </summary>
    private DemonstrativoHorizontalFilter SelectedFilter = new DemonstrativoHorizontalFilter();

    #endregion

    #region Events

    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;

            var response = await _empresaApiService.GetAsync("A,I", true);

            if (response.IsSuccess)
            {
                DataLoja = response.Value!;
                // Default selection of active stores; this is overwritten below when session
                // storage already holds a filter.
                SelectedFilter.LojasId = DataLoja.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();
            }
            else
            {
                _notificationAppService.ShowToast($"Status Code: {response.StatusCode}",
                    response.Message,
                    Conversion.CodeInToastLevel(response.StatusCode));
            }

            // A filter saved earlier in the session wins over the defaults. Otherwise the defaults
            // are stored, so a later visit restores the same selection.
            if (await _js.GetFromSessionStorage("filtroDemonstrativoHorizontal") is not null)
            {
                var filtroString = await _js.GetFromSessionStorage("filtroDemonstrativoHorizontal");
                SelectedFilter = JsonSerializer.Deserialize<DemonstrativoHorizontalFilter>(filtroString!)!;
            }
            else
            {
                await _js.SetInSessionStorage("filtroDemonstrativoHorizontal", JsonSerializer.Serialize(SelectedFilter));
            }

            // Runs the first query with whichever filter was chosen above, so the page opens with
            // data and without the dialog.
            await Filtrar(SelectedFilter);
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }

    /// <summary>
    /// Adds a CSS class chosen by the row's Tipo: "CS", "GA" and "GT" each get their own format
    /// class, and "GA" and "GT" also get "e-nodetail". Any other Tipo gets no class.
    /// </summary>
    private void RowBound(RowDataBoundEventArgs<DemonstrativoGerencialHorizontalDTO> args)
    {
        var data = args.Data;

        switch (data.Tipo)
        {
            case "CS":
                args.Row.AddClass("format-condition-cs");
                break;

            case "GA":
                args.Row.AddClass("format-condition-ga e-nodetail");
                break;

            case "GT":
                args.Row.AddClass("format-condition-gt e-nodetail");
                break;
        }
    }

    /// <summary>
    /// For each month's _Per_Av column, marks the cell when that month's _Per_Kpi is greater than
    /// its _Per_Av. For example, Jan_Per_Kpi 12.5 against Jan_Per_Av 10 adds
    /// "format-condition-kpi". If either value is null, the lifted comparison is false and the cell
    /// is not marked. The Total_VlrRealiz column always gets the fill class.
    /// </summary>
    private void CustomizeCell(QueryCellInfoEventArgs<DemonstrativoGerencialHorizontalDTO> args)
    {
        if (args.Column.Field == "Jan_Per_Av")
        {
            decimal? kpiPercentage = args.Data.Jan_Per_Kpi;
            if (kpiPercentage > args.Data.Jan_Per_Av)
            {
                args.Cell.AddClass("format-condition-kpi");
            }
        }
        if (args.Column.Field == "Fev_Per_Av")
        {
            decimal? kpiPercentage = args.Data.Fev_Per_Kpi;
            if (kpiPercentage > args.Data.Fev_Per_Av)
            {
                args.Cell.AddClass("format-condition-kpi");
            }
        }
        if (args.Column.Field == "Mar_Per_Av")
        {
            decimal? kpiPercentage = args.Data.Mar_Per_Kpi;
            if (kpiPercentage > args.Data.Mar_Per_Av)
            {
                args.Cell.AddClass("format-condition-kpi");
            }
        }
        if (args.Column.Field == "Abr_Per_Av")
        {
            decimal? kpiPercentage = args.Data.Abr_Per_Kpi;
            if (kpiPercentage > args.Data.Abr_Per_Av)
            {
                args.Cell.AddClass("format-condition-kpi");
            }
        }
        if (args.Column.Field == "Mai_Per_Av")
        {
            decimal? kpiPercentage = args.Data.Mai_Per_Kpi;
            if (kpiPercentage > args.Data.Mai_Per_Av)
            {
                args.Cell.AddClass("format-condition-kpi");
            }
        }
        if (args.Column.Field == "Jun_Per_Av")
        {
            decimal? kpiPercentage = args.Data.Jun_Per_Kpi;
            if (kpiPercentage > args.Data.Jun_Per_Av)
            {
                args.Cell.AddClass("format-condition-kpi");
            }
        }
        if (args.Column.Field == "Jul_Per_Av")
        {
            decimal? kpiPercentage = args.Data.Jul_Per_Kpi;
            if (kpiPercentage > args.Data.Jul_Per_Av)
            {
                args.Cell.AddClass("format-condition-kpi");
            }
        }
        if (args.Column.Field == "Ago_Per_Av")
        {
            decimal? kpiPercentage = args.Data.Ago_Per_Kpi;
            if (kpiPercentage > args.Data.Ago_Per_Av)
            {
                args.Cell.AddClass("format-condition-kpi");
            }
        }
        if (args.Column.Field == "Set_Per_Av")
        {
            decimal? kpiPercentage = args.Data.Set_Per_Kpi;
            if (kpiPercentage > args.Data.Set_Per_Av)
            {
                args.Cell.AddClass("format-condition-kpi");
            }
        }
        if (args.Column.Field == "Out_Per_Av")
        {
            decimal? kpiPercentage = args.Data.Out_Per_Kpi;
            if (kpiPercentage > args.Data.Out_Per_Av)
            {
                args.Cell.AddClass("format-condition-kpi");
            }
        }
        if (args.Column.Field == "Nov_Per_Av")
        {
            decimal? kpiPercentage = args.Data.Nov_Per_Kpi;
            if (kpiPercentage > args.Data.Nov_Per_Av)
            {
                args.Cell.AddClass("format-condition-kpi");
            }
        }
        if (args.Column.Field == "Dez_Per_Av")
        {
            decimal? kpiPercentage = args.Data.Dez_Per_Kpi;
            if (kpiPercentage > args.Data.Dez_Per_Av)
            {
                args.Cell.AddClass("format-condition-kpi");
            }
        }
        if (args.Column.Field == "Total_VlrRealiz")
        {
            args.Cell.AddClass("light-silver-fill");
        }
    }

    /// <summary>
    /// Filters on SubGrupo equal to the given row's SubGrupo; the false fourth argument means case
    /// is not ignored.
    /// </summary>
    private Query DetalhesQuery(DemonstrativoGerencialHorizontalDTO value)
    {
        return new Query().Where("SubGrupo", "equal", value.SubGrupo, false);
    }

    #endregion

    #region Métodos

    /// <summary>
    /// Result order follows DataLoja, not lojasId. For example, ids [7, 3] whose stores have
    /// numbers "05" and "01", listed in DataLoja as 3 then 7, give "01 | 05". Unknown ids are
    /// skipped.
    /// </summary>
    private void ExibirNumeroLojaFiltro(List<int> lojasId)
    {
        var siglaString = DataLoja
            .Where(x => lojasId.Contains(x.LojaId))
            .Select(x => x.NumeroLoja)
            .ToList();
        NumeroLoja = string.Join(" | ", siglaString);
    }

    /// <summary>
    /// Replaces the whole selection; an empty pick leaves an empty list, which ValidarCustom
    /// rejects.
    /// </summary>
    private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
    {
        SelectedFilter.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
    }

    private void ExibirOcultarColunaGrid()
    {
        try
        {
            // All flags are cleared first, so columns from a previous range do not stay visible.
            PrimeiroPeriodo = false;
            SegundoPeriodo = false;
            AhSegundoPeriodo = false;
            TerceiroPeriodo = false;
            AhTerceiroPeriodo = false;
            QuartoPeriodo = false;
            AhQuartoPeriodo = false;
            QuintoPeriodo = false;
            AhQuintoPeriodo = false;
            SextoPeriodo = false;
            AhSextoPeriodo = false;
            SetimoPeriodo = false;
            AhSetimoPeriodo = false;
            OitavoPeriodo = false;
            AhOitavoPeriodo = false;
            NonoPeriodo = false;
            AhNonoPeriodo = false;
            DecimoPeriodo = false;
            AhDecimoPeriodo = false;
            DecimoPrimeiroPeriodo = false;
            AhDecimoPrimeiroPeriodo = false;
            DecimoSegundoPeriodo = false;

            List<int> listMeses = new List<int>();

            // Uses months only and ignores years; ValidarCustom keeps both dates in one year. For
            // example, March to June gives 6 - 3 + 1 = 4 months: 3, 4, 5 and 6. If the final month
            // is earlier than the start, the count is zero or negative and no month flag is set.
            var qtdMeses = ((SelectedFilter.PeriodoFinal.Month - SelectedFilter.PeriodoInicial.Month) + 1);
            
            for (var i = 0; i < qtdMeses; i++)
            {
                listMeses.Add(SelectedFilter.PeriodoInicial.Month + i);
            }

            // The month at index 0 never gets its Ah flag, because no earlier month is in the
            // range. For March to June, TerceiroPeriodo is true with AhTerceiroPeriodo false,
            // while April, May and June get both flags. Cases 1 and 12 only set the month flag.
            for (var i = 0; i < listMeses.Count; i++)
            {
                switch (listMeses[i])
                {
                    case 1:
                        PrimeiroPeriodo = true;
                        break;

                    case 2:
                        SegundoPeriodo = true;
                        AhSegundoPeriodo = i == 0 ? false : true;
                        break;

                    case 3:
                        TerceiroPeriodo = true;
                        AhTerceiroPeriodo = i == 0 ? false : true;
                        break;

                    case 4:
                        QuartoPeriodo = true;
                        AhQuartoPeriodo = i == 0 ? false : true;
                        break;

                    case 5:
                        QuintoPeriodo = true;
                        AhQuintoPeriodo = i == 0 ? false : true;
                        break;

                    case 6:
                        SextoPeriodo = true;
                        AhSextoPeriodo = i == 0 ? false : true;
                        break;

                    case 7:
                        SetimoPeriodo = true;
                        AhSetimoPeriodo = i == 0 ? false : true;
                        break;

                    case 8:
                        OitavoPeriodo = true;
                        AhOitavoPeriodo = i == 0 ? false : true;
                        break;

                    case 9:
                        NonoPeriodo = true;
                        AhNonoPeriodo = i == 0 ? false : true;
                        break;

                    case 10:
                        DecimoPeriodo = true;
                        AhDecimoPeriodo = i == 0 ? false : true;
                        break;

                    case 11:
                        DecimoPrimeiroPeriodo = true;
                        AhDecimoPrimeiroPeriodo = i == 0 ? false : true;
                        break;

                    case 12:
                        DecimoSegundoPeriodo = true;
                        break;
                }
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Error);
        }        
    }

    private async Task Filtrar(DemonstrativoHorizontalFilter filter)
    {
        try
        {
            // Cleared before the request, so rows from the previous filter are not shown while
            // loading or after a failure.
            Data = null!;
            DataAnalitico = null!;

            // These read SelectedFilter rather than the filter parameter; every caller shown
            // passes SelectedFilter, so the two match.
            ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
            ExibirOcultarColunaGrid();

            var response = await _demonstraticoGerencialApiService.GetHorizontalAsync(filter);

            if (response.IsSuccess)
            {
                // "GO" rows are in neither list, and "CA" rows go only to DataAnalitico.
                Data = response.Value!.Where(x => x.Tipo != "CA" && x.Tipo != "GO").ToList();
                DataAnalitico = response.Value!.Where(x => x.Tipo == "CA").ToList();
            }
            else
            {
                // CodeInTitle may return null, so an empty title is used instead.
                _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "",
                    response.Message,
                    Conversion.CodeInToastLevel(response.StatusCode));
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Error);
        }
    }

    #endregion

    #region Validações

    /// <summary>
    /// Returns true only when no rule fails. A thrown exception, such as a null LojasId, also
    /// returns false after a toast.
    /// </summary>
    private bool ValidarCustom()
    {
        try
        {
            customValidation?.ClearErrors();

            var result = new Dictionary<string, List<string>>();

            if (SelectedFilter.LojasId.Count == 0)
                result.Add("LojasId", new List<string> { "Selecione uma loja." });

            // A DateTime year of 1 means the date was never set, since default(DateTime) falls in
            // year 1.
            if (SelectedFilter.PeriodoInicial.Year == 1 || SelectedFilter.PeriodoFinal.Year == 1)
                result.TryAdd("PeriodoInicial", new List<string> { "Período inválido." });

            // TryAdd keeps only the first message under "PeriodoInicial". An unset date, or a
            // single month, is reported before a year mismatch, so only one period error is shown
            // at a time.
            if (SelectedFilter.PeriodoInicial.Month == SelectedFilter.PeriodoFinal.Month)
                result.TryAdd("PeriodoInicial", new List<string> { "Período inválido: Selecionar no mínimo dois meses." });

            // Keeps the range inside one calendar year, which the month arithmetic in
            // ExibirOcultarColunaGrid depends on.
            if (SelectedFilter.PeriodoInicial.Year != SelectedFilter.PeriodoFinal.Year)
                result.TryAdd("PeriodoInicial", new List<string> { "Período inválido: Selecionar no máxima um ano." });

            if (result.Any())
                customValidation?.DisplayErrors(result);
            else
                return true;
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
        }

        return false;
    }

    #endregion

    #region Botões de Filtrar

    private async Task BtFiltrarConfirmarClick()
    {
        try
        {
            // Validação
            if (ValidarCustom())
            {
                // The dialog closes before the query. Filtrar catches its own errors, so the
                // filter below is saved to session storage even when the request fails.
                DgFiltrar.Ocultar();
                await Filtrar(SelectedFilter);
                await _js.SetInSessionStorage("filtroDemonstrativoHorizontal", JsonSerializer.Serialize(SelectedFilter));
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", EToastLevel.Error);
        }
    }

    private void BtFiltrarCancelarClick()
    {
        // Closes the dialog without querying or saving to session storage.
        DgFiltrar.Ocultar();
    }

    #endregion

    #region Botões Exportar

    private async Task BtExportarXlsClick()
    {
        ExcelExportProperties properties = new ExcelExportProperties();
        // The file name carries only the start period's year, formatted "yyyy".
        properties.FileName = $"GerencialHorizontal{SelectedFilter.PeriodoInicial:yyyy}.xlsx";
        // AllPages exports every row, not just the page shown; template columns are included as
        // well.
        properties.ExportType = Syncfusion.Blazor.Grids.ExportType.AllPages;
        properties.IncludeTemplateColumn = true;

        await Grid.ExportToExcelAsync(properties);
    }

    #endregion
}

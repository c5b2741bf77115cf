/*
 * Blazor page code that loads the store list, restores or seeds a filter kept in browser session
 * storage, and fetches a horizontal financial statement for a Syncfusion grid. On startup it loads
 * the stores, makes every store with status "A" the default selection, and then either replaces
 * the filter with the stored JSON or stores the default. It then calls Filtrar. Filtrar rebuilds
 * the store label and the month column flags, calls the API, and splits the rows into a main list
 * and an analytical list. The filter dialog validates before filtering and saving the filter
 * again, and the grid hooks add CSS classes by row type and column.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Extensions;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Providers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Data;
using System.Text.Json;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.Demonstrativo.Horizontal.Financeiro;

[Authorize(Roles = "Admin, Apuracao, ApuracaoEditar")]
[Route("/Demonstrativo/Horizontal/Financeiro")]
public partial class Index : ComponentBase
{
    [Inject] private IEmpresaApiService _empresaApiService { get; set; }
    [Inject] private IDemonstrativoFinanceiroApiService _demonstraticoFinanceiroApiService { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] private AuthorizeProvider _authorizeProvider { get; set; }
    [Inject] private NavigationManager _navigation { get; set; }
    [Inject] private IConfiguration? _configuration { get; set; }
    [Inject] private IJSRuntime _js { get; set; }

    /// <summary>
    /// Grid instance bound from the markup; BtExportarXlsClick needs it to be set before it runs.
    /// </summary>
    private SfGrid<DemonstrativoFinanceiroHorizontalDTO> Grid;

    /// <summary>
    /// True only while OnInitializedAsync runs; the finally block resets it even when loading
    /// fails.
    /// </summary>
    private bool progressBar;

    /// <summary>
    /// Label text built by ExibirNumeroLojaFiltro from the selected store ids.
    /// </summary>
    private string NumeroLoja { get; set; }
    private DateTime Periodo { get; set; } = DateTime.Now;

    /// <summary>
    /// Rows whose Tipo is neither "CA" nor "GO"; set to null at the start of each Filtrar call.
    /// </summary>
    private List<DemonstrativoFinanceiroHorizontalDTO> Data { get; set; }
    /// <summary>
    /// Only the "CA" rows from the same response; "GO" rows end up in neither list.
    /// </summary>
    private List<DemonstrativoFinanceiroHorizontalDTO> DataAnalitico { get; set; }
    private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; }
    /// <summary>
    /// Filter shared by the dialog, Filtrar, validation, export naming and session storage;
    /// OnInitializedAsync may replace the whole instance.
    /// </summary>
    private DemonstrativoHorizontalFilter SelectedFilter = new DemonstrativoHorizontalFilter();

    /// <summary>
    /// Column visibility flags, one per month. The Ah flags exist only for months 2 to 11 and are
    /// set only when that month is not the first of the range.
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

    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;
            
            ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>> empresa = await _empresaApiService.GetAsync("A,I", true);
            
            if (empresa.IsSuccess)
            {                
                DataLoja = empresa.Value;

                // Default selection is every store with status "A"; a filter found in session
                // storage later overwrites it entirely.
                SelectedFilter.LojasId = DataLoja
                    .Where(x => x.Status == "A")
                    .Select(x => x.LojaId).ToList();
            }
            else
                _notificationAppService.ShowToast($@"Status Code: {empresa.StatusCode}", empresa.Message, empresa.StatusCode.CodeInToastLevel());
            
            // Looks up the key that BtFiltrarConfirmarClick also writes, so a reload keeps the
            // last confirmed filter.
            string filtrosDemonstrativoHorizontal = await _js.GetFromSessionStorage("filtroDemonstrativoHorizontal");
            if (filtrosDemonstrativoHorizontal != null)
            {
                SelectedFilter = JsonSerializer.Deserialize<DemonstrativoHorizontalFilter>(filtrosDemonstrativoHorizontal);
            }
            else
            {
                // On a first visit the default filter is stored, so later loads take the
                // deserialize branch.
                await _js.SetInSessionStorage("filtroDemonstrativoHorizontal",JsonSerializer.Serialize(SelectedFilter) );
            }

            // Runs even when the store request failed; any exception raised there is caught by
            // this method's handler.
            await Filtrar(SelectedFilter);            
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast(@"Erro", $@"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Erro);
        }
        finally
        {
            progressBar = false;
        }
    }

    private void RowBound(RowDataBoundEventArgs<DemonstrativoFinanceiroHorizontalDTO> args)
    {
        // Tipo values other than these three get no extra row class.
        switch (args.Data.Tipo)
        {
            case "CS":
                args.Row.AddClass(new[] { "format-condition-cs" });
                break;
            case "GA":
                args.Row.AddClass(new[] { "format-condition-ga e-nodetail" });
                break;
            case "GT":
                args.Row.AddClass(new[] { "format-condition-gt e-nodetail" });
                break;
        }
    }

    private void CustomizeCell(QueryCellInfoEventArgs<DemonstrativoFinanceiroHorizontalDTO> args)
    {
        // Only the realized total column gets the fill class; all other cells are left unchanged.
        if (args.Column.Field == "Total_VlrRealiz")
        {
            args.Cell.AddClass(new[] { "light-silver-fill" });
        }
    }

    private Query DetalhesQuery(DemonstrativoFinanceiroHorizontalDTO value)
    {
        // Detail query that keeps only child rows whose SubGrupo equals the expanded row's
        // SubGrupo.
        var Filter = new Query().Where("SubGrupo", "equal", value.SubGrupo);
        return Filter;
    }

    private void ExibirNumeroLojaFiltro(List<int> lojasId)
    {
        // Order follows DataLoja, not lojasId. For example, ids [7,3] whose stores have numbers
        // "05" and "01", listed as 01 then 05, give "01 | 05".
        NumeroLoja = string.Join(" | ", DataLoja.Where(x => lojasId.Contains(x.LojaId)).Select(x => x.NumeroLoja));
    }

    private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
    {
        // Only replaces the selection; nothing is fetched until the dialog is confirmed.
        SelectedFilter.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
    }

    private void ExibirOcultarColunaGrid()
    {
        try
        {
            // Every flag is cleared first, so months from an earlier filter don't stay visible.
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

            List<int> Meses = new List<int>();
            // Counts months within one year; validation requires both dates in the same year. For
            // example, March to June gives 6 - 3 + 1 = 4, so Meses becomes [3,4,5,6].
            var Intervalo = (SelectedFilter.PeriodoFinal.Month - SelectedFilter.PeriodoInicial.Month) + 1;

            for (var i = 0; i < Intervalo; i++)
            {
                Meses.Add(SelectedFilter.PeriodoInicial.Month + i);
            }

            // Index 0 is the first month of the range, which has no earlier month to compare with.
            // For March to June: TerceiroPeriodo is true and AhTerceiroPeriodo stays false, while
            // months 4 to 6 get both flags.
            for (var i = 0; i < Meses.Count; i++)
            {
                if (Meses[i] == 1)
                {
                    // January can only be the first month, so it has no Ah flag.
                    PrimeiroPeriodo = true;
                }
                else if (Meses[i] == 2)
                {
                    SegundoPeriodo = true;

                    if (i == 0) AhSegundoPeriodo = false;
                    else AhSegundoPeriodo = true;
                }
                else if (Meses[i] == 3)
                {
                    TerceiroPeriodo = true;

                    if (i == 0) AhTerceiroPeriodo = false;
                    else AhTerceiroPeriodo = true;
                }
                else if (Meses[i] == 4)
                {
                    QuartoPeriodo = true;

                    if (i == 0) AhQuartoPeriodo = false;
                    else AhQuartoPeriodo = true;
                }
                else if (Meses[i] == 5)
                {
                    QuintoPeriodo = true;

                    if (i == 0) AhQuintoPeriodo = false;
                    else AhQuintoPeriodo = true;
                }
                else if (Meses[i] == 6)
                {
                    SextoPeriodo = true;

                    if (i == 0) AhSextoPeriodo = false;
                    else AhSextoPeriodo = true;
                }
                else if (Meses[i] == 7)
                {
                    SetimoPeriodo = true;

                    if (i == 0) AhSetimoPeriodo = false;
                    else AhSetimoPeriodo = true;
                }
                else if (Meses[i] == 8)
                {
                    OitavoPeriodo = true;

                    if (i == 0) AhOitavoPeriodo = false;
                    else AhOitavoPeriodo = true;
                }
                else if (Meses[i] == 9)
                {
                    NonoPeriodo = true;

                    if (i == 0) AhNonoPeriodo = false;
                    else AhNonoPeriodo = true;
                }
                else if (Meses[i] == 10)
                {
                    DecimoPeriodo = true;

                    if (i == 0) AhDecimoPeriodo = false;
                    else AhDecimoPeriodo = true;
                }
                else if (Meses[i] == 11)
                {
                    DecimoPrimeiroPeriodo = true;

                    if (i == 0) AhDecimoPrimeiroPeriodo = false;
                    else AhDecimoPrimeiroPeriodo = true;
                }
                else if (Meses[i] == 12)
                {
                    // December has no Ah flag, so no comparison column is enabled for it.
                    DecimoSegundoPeriodo = true;
                }
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast(@"Erro", $@"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Erro);
        }
    }

    private async Task Filtrar(DemonstrativoHorizontalFilter filter)
    {
        try
        {
            // Both lists are cleared up front, so after a failed call neither one still holds the
            // previous result.
            Data = null;
            DataAnalitico = null;
                        
            // Reads SelectedFilter rather than the parameter; every caller shown passes
            // SelectedFilter, so the two match.
            ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
            ExibirOcultarColunaGrid();

            // The month flags are set before the request, so columns reflect the filter even if
            // the call fails.
            ApiResponseDTO<ICollection<DemonstrativoFinanceiroHorizontalDTO>> response = await _demonstraticoFinanceiroApiService.GetHorizontalAsync(filter);

            if (response.IsSuccess)
            {
                Data = response.Value.Where(x => x.Tipo != "CA" && x.Tipo != "GO").ToList();
                DataAnalitico = response.Value.Where(x => x.Tipo is "CA").ToList();
            }
            else
                _notificationAppService.ShowToast(response.StatusCode.CodeInTitle() ?? "", response.Message, response.StatusCode.CodeInToastLevel());
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast(@"Erro", $@"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Erro);
        }
    }

    #region Dialog

    private Components.DialogBox DgFiltrar;

    private Utils.CustomValidation customValidation;

    /// <summary>
    /// Appends to an existing entry so one field can show several messages; all period errors share
    /// the PeriodoInicial key.
    /// </summary>
    private static void AdicionarErro(Dictionary<string, List<string>> errors, string campo, string mensagem)
    {
        if (errors.TryGetValue(campo, out List<string> mensagens))
            mensagens.Add(mensagem);
        else
            errors.Add(campo, new List<string> { mensagem });
    }

    private bool ValidarCustom()
    {
        try
        {
            customValidation?.ClearErrors();

            Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

            // First check, so a plain Add can't meet a duplicate key.
            if (SelectedFilter.LojasId.Count == 0)
            {
                errors.Add(nameof(SelectedFilter.LojasId), new List<string> { "Selecione uma loja." });
            }

            // Year 1 is the year of default(DateTime), so an unset date fails here.
            if (SelectedFilter.PeriodoInicial.Year == 0001 || SelectedFilter.PeriodoFinal.Year == 0001)
            {
                AdicionarErro(errors, nameof(SelectedFilter.PeriodoInicial), "Período inválido.");
            }

            // Compares months only; together with the same-year rule below, this rejects a
            // single-month range such as May to May.
            if (SelectedFilter.PeriodoInicial.Month == SelectedFilter.PeriodoFinal.Month)
            {
                AdicionarErro(errors, nameof(SelectedFilter.PeriodoInicial), "Período inválido: Selecionar no mínimo dois meses.");
            }

            if (SelectedFilter.PeriodoInicial.Year != SelectedFilter.PeriodoFinal.Year)
            {
                AdicionarErro(errors, nameof(SelectedFilter.PeriodoInicial), "Período inválido: Selecionar no máxima um ano.");
            }

            // When errors exist they are shown through customValidation and false is returned; an
            // exception also ends in false.
            if (errors.Any())
            {
                customValidation?.DisplayErrors(errors);
            }
            else
            {
                return true;
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast(@"Erro", $@"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Erro);
        }

        return false;
    }

    private async Task BtFiltrarConfirmarClick()
    {
        try
        {
            if (ValidarCustom())
            {
                // The dialog closes only after validation passes; on failure it stays open with
                // the errors shown.
                DgFiltrar.Ocultar();

                await Filtrar(SelectedFilter);

                // Saved only after a valid, confirmed filter, which is what OnInitializedAsync
                // restores next time.
                await _js.SetInSessionStorage("filtroDemonstrativoHorizontal", JsonSerializer.Serialize(SelectedFilter));
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast(@"Erro", $@"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", EToastLevel.Erro);
        }
    }

    private void BtFiltrarCancelarClick()
    {
        // Closing does not restore SelectedFilter, so a store selection changed through
        // OnSelectedLoja stays in memory, though it is neither fetched nor saved.
        DgFiltrar.Ocultar();
    }

    #endregion

    private async Task BtExportarXlsClick()
    {
        ExcelExportProperties ExportProperties = new ExcelExportProperties();
        // The name uses only the start year, so a range starting in year N exports as
        // FinanceiroHorizontalN.xlsx and different ranges in the same year share a name.
        ExportProperties.FileName = $"FinanceiroHorizontal{SelectedFilter.PeriodoInicial:yyyy}.xlsx";
        // Exports every page of the grid, not just the visible one, and includes template columns.
        ExportProperties.ExportType = ExportType.AllPages;
        ExportProperties.IncludeTemplateColumn = true;

        await Grid.ExportToExcelAsync(ExportProperties);
    }
}

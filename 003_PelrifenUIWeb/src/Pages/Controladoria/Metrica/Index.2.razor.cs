/*
 * Code-behind for a Blazor metrics dashboard page that loads store and setting data on startup,
 * picks a filter, and fills a set of metric panels from the metric API. OnInitializedAsync builds
 * a default filter, or replaces it with one saved in browser session storage, and then calls
 * Filtrar. Filtrar queries each metric endpoint in turn, stores every result in page fields, and
 * derives summary totals and the analysis list from them. The filter dialog runs ValidarCustom
 * before it runs Filtrar again and saves the filter back to session storage. Quality data loads on
 * demand, and both grids can be exported to Excel or PDF. The progressBar and isLayoutRender flags
 * track loading state across all of these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Pelrifen.Domain.Dtos;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using System.Text.Json;
using Pelrifen.UI.Web.AppServices.Extensions;

namespace Pelrifen.UI.Web.Pages.Controladoria.Metrica;

public partial class Index : ComponentBase
{
    /// <summary>
    /// Dialog that holds the filter form. Both the confirm and the cancel handlers hide it.
    /// </summary>
    private DialogBox DgFiltrar = new DialogBox();
    /// <summary>
    /// Nullable, and every use goes through ?., so validation errors are shown only when a
    /// validator instance has been assigned.
    /// </summary>
    Pelrifen.UI.Web.Utils.CustomValidation? customValidation;
    /// <summary>
    /// The export handlers call their Excel and PDF exports on these two grid instances.
    /// </summary>
    SfGrid<Pelrifen.Domain.Dtos.MetricaAnaliseDadoDTO> GridAnalise = new SfGrid<Pelrifen.Domain.Dtos.MetricaAnaliseDadoDTO>();
    SfGrid<Pelrifen.Domain.Dtos.MetricaQualidadeDadoDTO> GridQualidade = new SfGrid<Pelrifen.Domain.Dtos.MetricaQualidadeDadoDTO>();

    /// <summary>
    /// Cleared at the start of Filtrar and set again in its finally block, so it becomes true even
    /// when loading throws.
    /// </summary>
    private bool isLayoutRender = false;
    /// <summary>
    /// Set to true while API calls run. Each loading method clears it in a finally block.
    /// </summary>
    private bool progressBar = false;

    /// <summary>
    /// Store numbers of the filtered stores joined with " | ". Only ExibirNumeroLojaFiltro sets it.
    /// </summary>
    string NumeroLoja
    {
        get;
        set;
    }

    bool AnaliseDadoExibir
    {
        get;
        set;
    }

    /// <summary>
    /// Set to true after quality data loads successfully, even when the returned list is empty.
    /// </summary>
    bool QualidadeDadoExibir
    {
        get;
        set;
    }

    /// <summary>
    /// Used only to read setting 11, which gives the default for CalculaSaldoMesAnterior.
    /// </summary>
    [Inject]
    private ISettingApiService _settingApiService { get; set; }

    [Inject]
    private IIndicadorApiService _indicadorApiService { get; set; }

    [Inject]
    private IEmpresaApiService _empresaApiService { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;

            // Every store returned goes into DataLoja, but only stores whose Status is "A" are
            // preselected in the filter.
            var responseLoja = await _empresaApiService.GetAsync("A,I", true);

            if (responseLoja.IsSuccess)
            {
                DataLoja = responseLoja.Value.ToList();
                SelectedFilter.LojasId = DataLoja.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();
            }
            else _notificationAppService.ShowToast($"Status Code: {responseLoja.StatusCode}", responseLoja.Message, responseLoja.StatusCode.CodeInToastLevel());

            // The setting value "S" maps to true. Any other value maps to false.
            var responseSaldoMesAnterior = await _settingApiService.GetAsync(11);

            if (responseSaldoMesAnterior.IsSuccess)
                SelectedFilter.CalculaSaldoMesAnterior = responseSaldoMesAnterior.Value.Valor == "S" ? true : false;
            else _notificationAppService.ShowToast($"Status Code: {responseSaldoMesAnterior.StatusCode}", responseSaldoMesAnterior.Message, responseSaldoMesAnterior.StatusCode.CodeInToastLevel());

            // A filter saved earlier in session storage replaces SelectedFilter entirely, so its
            // store list and balance flag override the defaults just computed. With no saved
            // filter, the defaults are saved so later visits restore them.
            if (await _js.GetFromSessionStorage("filtroMetrica") != null)
            {
                var _filtroSession = await _js.GetFromSessionStorage("filtroMetrica");

                SelectedFilter = JsonSerializer.Deserialize<Pelrifen.Domain.Filters.MetricaFilter>(_filtroSession);
            }
            else await _js.SetInSessionStorage("filtroMetrica", JsonSerializer.Serialize(SelectedFilter));
            // Runs with the saved filter or the defaults, even when the store or setting call
            // failed and only showed a toast.
            await Filtrar(SelectedFilter);
        }
        catch (Exception ex)
        {
            // Any exception is reported as a danger toast with its message and inner exception,
            // and the page stays usable.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.Danger);
        }
        finally
        {
            progressBar = false;
        }
    }

    /// <summary>
    /// Keeps DataLoja order and skips ids missing from DataLoja. For example, ids 2 and 5 whose
    /// store numbers are "02" and "05" give "02 | 05".
    /// </summary>
    private void ExibirNumeroLojaFiltro(List<int> lojasId)
    {
        NumeroLoja = string.Join(" | ", DataLoja.Where(x => lojasId.Contains(x.LojaId)).Select(x => x.NumeroLoja));
    }

    /// <summary>
    /// Replaces the whole store list with the current selection. NumeroLoja is not refreshed until
    /// the next Filtrar.
    /// </summary>
    private void OnSelectedLoja(List<Domain.Dtos.EmpresaLojaOutputDTO> empresaLojaOutputDto)
    {
        SelectedFilter.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
    }

    /// <summary>
    /// Formats the Y value as currency with two decimals in the current culture, after the X label
    /// and " : ".
    /// </summary>
    private void TooltipCurrencyRender(Syncfusion.Blazor.Charts.TooltipRenderEventArgs args)
    {
        var ponto = Convert.ToDecimal(args.Data.PointY);

        args.Text = $"{args.Data.PointX} : {ponto:c2}";
    }

    /// <summary>
    /// Same currency formatting as TooltipCurrencyRender, exposed publicly for the pie chart.
    /// </summary>
    public void PieTooltipRender(Syncfusion.Blazor.Charts.TooltipRenderEventArgs args)
    {
        var ponto = Convert.ToDecimal(args.Data.PointY);

        args.Text = $"{args.Data.PointX} : {ponto:c2}";
    }

    /// <summary>
    /// Runs the metric calls one after another with the same filter. A failed call shows a toast
    /// and leaves that panel's field with its previous value, and the remaining calls still run.
    /// </summary>
    private async Task Filtrar(Pelrifen.Domain.Filters.MetricaFilter filter)
    {
        try
        {
            // The label is built from SelectedFilter, not from the filter parameter. The two match
            // because every caller passes SelectedFilter.
            ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
            progressBar = true;
            // Clears the layout flag while new data arrives.
            isLayoutRender = false;

            //METRICA VENDA
            var apiResponseVenda = await _metricaApiService.GetPainelVendaAsync(filter);

            if (apiResponseVenda.IsSuccess)
            {
                MetricaPainelVendaDto = apiResponseVenda.Value;
            }
            else _notificationAppService.ShowToast($"Status Code: {apiResponseVenda.StatusCode}", apiResponseVenda.Message, apiResponseVenda.StatusCode.CodeInToastLevel());

            //METRICA CONTRIBUICAO
            var apiResponseContribuicao = await _metricaApiService.GetPainelContribuicaoAsync(filter);

            if (apiResponseContribuicao.IsSuccess)
            {
                MetricaPainelContribuicaoDto = apiResponseContribuicao.Value;
            }
            else _notificationAppService.ShowToast($"Status Code: {apiResponseContribuicao.StatusCode}", apiResponseContribuicao.Message, apiResponseContribuicao.StatusCode.CodeInToastLevel());

            //METRICA COMPRA
            var apiResponseCompra = await _metricaApiService.GetPainelCompraAsync(filter);

            if (apiResponseCompra.IsSuccess)
            {
                MetricaPainelCompraDto = apiResponseCompra.Value;
            }
            else _notificationAppService.ShowToast($"Status Code: {apiResponseCompra.StatusCode}", apiResponseCompra.Message, apiResponseCompra.StatusCode.CodeInToastLevel());

            //METRICA DESPESA
            var apiResponseDespesa = await _metricaApiService.GetPainelDespesaAsync(filter);

            if (apiResponseDespesa.IsSuccess)
            {
                MetricaPainelDespesaDto = apiResponseDespesa.Value;
            }
            else _notificationAppService.ShowToast($"Status Code: {apiResponseDespesa.StatusCode}", apiResponseDespesa.Message, apiResponseDespesa.StatusCode.CodeInToastLevel());

            //METRICA ESTOQUE
            var apiResponseEstoque = await _metricaApiService.GetPainelEstoqueAsync(filter);

            if (apiResponseEstoque.IsSuccess)
            {
                MetricaPainelEstoqueDto = apiResponseEstoque.Value;
            }
            else _notificationAppService.ShowToast($"Status Code: {apiResponseEstoque.StatusCode}", apiResponseEstoque.Message, apiResponseEstoque.StatusCode.CodeInToastLevel());

            //METRICA RESULTADO
            var apiResponseResultado = await _metricaApiService.GetPainelResultadoAsync(filter);

            if (apiResponseResultado.IsSuccess)
            {
                MetricaPainelResultadoDto = apiResponseResultado.Value;
            }
            else _notificationAppService.ShowToast($"Status Code: {apiResponseResultado.StatusCode}", apiResponseResultado.Message, apiResponseResultado.StatusCode.CodeInToastLevel());

            //METRICA PARTICIPACAO VENDA
            var apiResponseParticipacaoVenda = await _metricaApiService.GetPainelParticipacaoOfertaAsync(filter);

            if (apiResponseParticipacaoVenda.IsSuccess)
            {
                MetricaPainelParticipacaoOfertaDto = apiResponseParticipacaoVenda.Value.ToList();
            }
            else _notificationAppService.ShowToast($"Status Code: {apiResponseParticipacaoVenda.StatusCode}", apiResponseParticipacaoVenda.Message, apiResponseParticipacaoVenda.StatusCode.CodeInToastLevel());

            //METRICA PARTICIPACAO COMPRA
            var apiResponseParticipacaoCompra = await _metricaApiService.GetPainelParticipacaoRecebiveisAsync(filter);

            if (apiResponseParticipacaoCompra.IsSuccess)
            {
                MetricaPainelParticipacaoRecebiveisDto = apiResponseParticipacaoCompra.Value.ToList();
            }
            else _notificationAppService.ShowToast($"Status Code: {apiResponseParticipacaoCompra.StatusCode}", apiResponseParticipacaoCompra.Message, apiResponseParticipacaoCompra.StatusCode.CodeInToastLevel());

            //METRICA PRAZO PM
            var apiResponsePrazoPm = await _metricaApiService.GetPainelPrazoMedioPagamentoRecebimentoAsync(filter);

            if (apiResponsePrazoPm.IsSuccess)
            {
                MetricaPainelPrazoMedioPagamentoRecebimentoDto = apiResponsePrazoPm.Value.ToList();
                // Must run after the expense step, because it writes into MetricaPainelDespesaDto
                // and a fresh expense DTO would otherwise overwrite it. The value is the first Dia
                // minus the last Dia, so days 45 then 30 give 15. An empty list subtracts two
                // default values.
                MetricaPainelDespesaDto.DiferencaMediaPagamentoRecebimento = MetricaPainelPrazoMedioPagamentoRecebimentoDto.Select(x => x.Dia).FirstOrDefault() - MetricaPainelPrazoMedioPagamentoRecebimentoDto.Select(x => x.Dia).LastOrDefault();
            }
            else _notificationAppService.ShowToast($"Status Code: {apiResponsePrazoPm.StatusCode}", apiResponsePrazoPm.Message, apiResponsePrazoPm.StatusCode.CodeInToastLevel());

            //METRICA MERCADOLOGICO
            var apiResponseMercadologico = await _metricaApiService.GetPainelMercadologicosAsync(filter);

            if (apiResponseMercadologico.IsSuccess)
            {
                MetricaPainelMercadologicoDto = apiResponseMercadologico.Value.ToList();
            }
            else _notificationAppService.ShowToast($"Status Code: {apiResponseMercadologico.StatusCode}", apiResponseMercadologico.Message, apiResponseMercadologico.StatusCode.CodeInToastLevel());

            //METRICA VENDA / COMPRA
            var apiResponseDre = await _metricaApiService.GetPainelVendaVsCompraAsync(filter);

            if (apiResponseDre.IsSuccess)
            {
                MetricaPainelVendaVsCompraDto = apiResponseDre.Value.ToList();
                // The summary is recomputed only when rows exist. An empty result keeps the
                // previous totals.
                if (MetricaPainelVendaVsCompraDto.Count() > 0)
                {
                    MetricaPainelVendaVsCompraResumoDto.TotalRealizadoVenda = MetricaPainelVendaVsCompraDto.Sum(x => x.RealizadoVendaLiquida);
                    MetricaPainelVendaVsCompraResumoDto.TotalRealizadoCompra = MetricaPainelVendaVsCompraDto.Sum(x => x.RealizadoValorCompra);
                    MetricaPainelVendaVsCompraResumoDto.ValorDiferenca = (MetricaPainelVendaVsCompraResumoDto.TotalRealizadoVenda - MetricaPainelVendaVsCompraResumoDto.TotalRealizadoCompra);
                    // Percent of sales left after purchases. Sales of 1000 and purchases of 800
                    // give 100 - 80 = 20. When sales are zero or negative, the result is 0, which
                    // avoids dividing by zero.
                    MetricaPainelVendaVsCompraResumoDto.PercentualDiferenca = (double)((MetricaPainelVendaVsCompraResumoDto.TotalRealizadoVenda > 0 ? 100 - MetricaPainelVendaVsCompraResumoDto.TotalRealizadoCompra / MetricaPainelVendaVsCompraResumoDto.TotalRealizadoVenda * 100 : 0));
                }
            }
            else _notificationAppService.ShowToast($"Status Code: {apiResponseDre.StatusCode}", apiResponseDre.Message, apiResponseDre.StatusCode.CodeInToastLevel());

            //METRICA RECEBIMENTO / PAGAMENTO
            var apiResponseRecebimentoPagamento = await _metricaApiService.GetPainelRecebimentoPagamentoAsync(filter);

            if (apiResponseRecebimentoPagamento.IsSuccess)
            {
                MetricaPainelRecebimentoVsPagamentoDto = apiResponseRecebimentoPagamento.Value.ToList();
                if (MetricaPainelRecebimentoVsPagamentoDto.Count() > 0)
                {
                    MetricaPainelRecebimentoVsPagamentoResumoDto.TotalRecebimento = MetricaPainelRecebimentoVsPagamentoDto.Sum(x => x.TotalPrevisaoRecebimento);
                    MetricaPainelRecebimentoVsPagamentoResumoDto.TotalPagamento = MetricaPainelRecebimentoVsPagamentoDto.Sum(x => x.TotalRealizadoPagamento);
                    MetricaPainelRecebimentoVsPagamentoResumoDto.ValorDiferenca = (MetricaPainelRecebimentoVsPagamentoResumoDto.TotalRecebimento - MetricaPainelRecebimentoVsPagamentoResumoDto.TotalPagamento);
                    // Same formula as the sales versus purchases summary. Receipts of 500 and
                    // payments of 600 give 100 - 120 = -20, and receipts of zero or less give 0.
                    MetricaPainelRecebimentoVsPagamentoResumoDto.PercentualDiferenca = (double)((MetricaPainelRecebimentoVsPagamentoResumoDto.TotalRecebimento > 0 ? 100 - MetricaPainelRecebimentoVsPagamentoResumoDto.TotalPagamento / MetricaPainelRecebimentoVsPagamentoResumoDto.TotalRecebimento * 100 : 0));
                }
            }
            else _notificationAppService.ShowToast($"Status Code: {apiResponseRecebimentoPagamento.StatusCode}", apiResponseRecebimentoPagamento.Message, apiResponseRecebimentoPagamento.StatusCode.CodeInToastLevel());

            //LISTA METRICAS
            MetricaAnaliseDadoDto.Clear();

            // The list is filled only when the sales goal is positive. Otherwise it stays empty
            // and the count shows "0". It adds 17 entries from six panel DTOs, which may still
            // hold earlier values if their calls failed.
            if (MetricaPainelVendaDto.ValorMeta > 0)
            {
                MetricaAnaliseDadoDto.Add(MetricaPainelVendaDto.AnaliseProgresso);
                MetricaAnaliseDadoDto.Add(MetricaPainelVendaDto.AnaliseTendencia);
                MetricaAnaliseDadoDto.Add(MetricaPainelVendaDto.AnaliseTicketMedio);
                MetricaAnaliseDadoDto.Add(MetricaPainelVendaDto.AnaliseQuantidadeCupom);

                MetricaAnaliseDadoDto.Add(MetricaPainelContribuicaoDto.AnaliseProgresso);
                MetricaAnaliseDadoDto.Add(MetricaPainelContribuicaoDto.AnaliseMargem);

                MetricaAnaliseDadoDto.Add(MetricaPainelCompraDto.AnaliseProgresso);
                MetricaAnaliseDadoDto.Add(MetricaPainelCompraDto.AnaliseCMV);

                MetricaAnaliseDadoDto.Add(MetricaPainelDespesaDto.AnaliseProgresso);
                MetricaAnaliseDadoDto.Add(MetricaPainelDespesaDto.AnaliseFornecedor);
                MetricaAnaliseDadoDto.Add(MetricaPainelDespesaDto.AnaliseDespesa);
                MetricaAnaliseDadoDto.Add(MetricaPainelDespesaDto.AnaliseNCG);

                MetricaAnaliseDadoDto.Add(MetricaPainelEstoqueDto.AnaliseVariacaoEstoque);
                MetricaAnaliseDadoDto.Add(MetricaPainelEstoqueDto.AnalisePerda);
                MetricaAnaliseDadoDto.Add(MetricaPainelEstoqueDto.AnaliseQuebra);
                MetricaAnaliseDadoDto.Add(MetricaPainelEstoqueDto.AnaliseConsumo);

                MetricaAnaliseDadoDto.Add(MetricaPainelResultadoDto.AnaliseResultadoMetrica);
            }

            // The count is stored as text for display.
            AnaliseDadoQuantidade = MetricaAnaliseDadoDto.Count().ToString();
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", Domain.Enums.EToastLevel.Danger);
        }
        finally
        {
            progressBar = false;
            // Runs even after an exception, so the layout is shown with whatever data was loaded.
            isLayoutRender = true;
        }
    }

    /// <summary>
    /// Collects field-keyed errors and returns true only when none were found. An exception shows a
    /// toast and also returns false, so filtering does not proceed.
    /// </summary>
    private bool ValidarCustom()
    {
        try
        {
            customValidation?.ClearErrors();

            Dictionary<string, List<string>> erros = new Dictionary<string, List<string>>();

            // Each rule adds one message under the field it concerns: no store selected, start and
            // end in different months, or an unset date.
            if (SelectedFilter.LojasId.Count == 0)
                erros.Add("LojasId", new List<string> { "Selecione uma loja." });
            if (SelectedFilter.DataInicial.Month != SelectedFilter.DataFinal.Month)
                erros.Add("DataInicial", new List<string> { "Período fora do mesmo mês." });
            // Year 1 is the year of a default DateTime, so an unset start or end date fails this
            // rule.
            if (SelectedFilter.DataInicial.Year == 1 || SelectedFilter.DataFinal.Year == 1)
                erros.Add("DataFinal", new List<string> { "Período inválido." });

            if (erros.Any())
            {
                customValidation?.DisplayErrors(erros);
                return false;
            }
            else return true;
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", Domain.Enums.EToastLevel.Danger);
        }

        return false;
    }

    /// <summary>
    /// When validation fails, the dialog stays open with the errors shown. Otherwise the dialog is
    /// hidden first, then data reloads, and the filter is saved last. Filtrar catches its own
    /// exceptions, so the save still happens after a failed load.
    /// </summary>
    private async Task BtFiltrarConfirmarClick()
    {
        try
        {
            if (ValidarCustom())
            {
                DgFiltrar.Ocultar();
                await Filtrar(SelectedFilter);
                await _js.SetInSessionStorage("filtroMetrica", JsonSerializer.Serialize(SelectedFilter));
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", Domain.Enums.EToastLevel.Danger);
        }
    }

    /// <summary>
    /// Closes the dialog and leaves SelectedFilter as it is, including any edits made in the form.
    /// </summary>
    private void BtFiltrarCancelarClick()
    {
        DgFiltrar.Ocultar();
    }

    /// <summary>
    /// Loads quality rows for the current filter and shows the quality section on success.
    /// </summary>
    private async void BtQualidadeDadosClick()
    {
        try
        {
            progressBar = true;

            // Uses SelectedFilter directly, so edits in the filter form count here even before
            // they are confirmed.
            var apiResponse = await _metricaApiService.GetQualidadeDadoAsync(SelectedFilter);

            if (apiResponse.IsSuccess)
            {
                MetricaQualidadeDadoDto = apiResponse.Value.ToList();

                if (MetricaQualidadeDadoDto != null)
                {
                    QualidadeDadoQuantidade = MetricaQualidadeDadoDto.Count().ToString();
                }
                QualidadeDadoExibir = true;
            }
            else _notificationAppService.ShowToast($"Status Code: {apiResponse.StatusCode}", apiResponse.Message, apiResponse.StatusCode.CodeInToastLevel());
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtQualidadeDados", Domain.Enums.EToastLevel.Danger);
        }
        finally
        {
            progressBar = false;
            // The method returns void, so the caller cannot await it. StateHasChanged is called
            // explicitly to render the new rows and the cleared progress bar.
            StateHasChanged();
        }
    }

    private void BtSincronizarClick()
    {
        // Moves the start date to day 1 of its month and formats it as yyyy-MM-dd in the route.
        // The two trailing True segments are fixed.
        var primeiroDiaDoMes = new DateTime(SelectedFilter.DataInicial.Year,SelectedFilter.DataInicial.Month, 1);
        _navigation.NavigateTo($"/Monitoramento/Sincronizar/{primeiroDiaDoMes:yyyy-MM-dd}/True/True");
    }

    /// <summary>
    /// Exports only the grid's current page to Excel, with template columns included.
    /// </summary>
    private async Task BtExportarAdXlsClick()
    {
        ExcelExportProperties exportProperties = new ExcelExportProperties();
        exportProperties.FileName = "AnaliseDescritivaAlertasDicas.xlsx";
        exportProperties.ExportType = ExportType.CurrentPage;
        exportProperties.IncludeTemplateColumn = true;

        await GridAnalise.ExportToExcelAsync(exportProperties);
    }

    /// <summary>
    /// Same Excel settings as the analysis export, applied to the quality grid under its own file
    /// name.
    /// </summary>
    private async Task BtExportarQdXlsClick()
    {
        ExcelExportProperties exportProperties = new ExcelExportProperties();
        exportProperties.FileName = "QualidadeDados.xlsx";
        exportProperties.ExportType = ExportType.CurrentPage;
        exportProperties.IncludeTemplateColumn = true;

        await GridQualidade.ExportToExcelAsync(exportProperties);
    }

    /// <summary>
    /// Builds a 20-unit header with black 9-point title text at the top-left, then exports the
    /// current page in portrait with template columns.
    /// </summary>
    private async Task BtExportarAdPdfClick()
    {
        List<PdfHeaderFooterContent> headerFooterContents = new List<PdfHeaderFooterContent>() {
                new PdfHeaderFooterContent(){  Type = ContentType.Text,
                    Value = "Análise descritiva, alertas e dicas",
                    Position = new PdfPosition() { X = 0, Y = 0 },
                    Style = new PdfContentStyle(){ TextBrushColor = "#000000", FontSize = 9 }
                }
            };

        PdfHeader topHeader = new PdfHeader()
        {
            FromTop = 0,
            Height = 20,
            Contents = headerFooterContents
        };

        PdfExportProperties exportProperties = new PdfExportProperties();
        exportProperties.FileName = "AnaliseDescritivaAlertasDicas.pdf";
        exportProperties.ExportType = ExportType.CurrentPage;
        exportProperties.PageOrientation = PageOrientation.Portrait;
        exportProperties.IncludeTemplateColumn = true;
        exportProperties.Header = topHeader;

        await GridAnalise.ExportToPdfAsync(exportProperties);
    }

    /// <summary>
    /// Same PDF layout as the analysis export, with the quality title and file name.
    /// </summary>
    private async Task BtExportarQdPdfClick()
    {
        List<PdfHeaderFooterContent> headerFooterContents = new List<PdfHeaderFooterContent>() {
                new PdfHeaderFooterContent(){  Type = ContentType.Text,
                    Value = "Análise da Qualidade dos dados",
                    Position = new PdfPosition() { X = 0, Y = 0 },
                    Style = new PdfContentStyle(){ TextBrushColor = "#000000", FontSize = 9 }
                }
            };

        PdfHeader topHeader = new PdfHeader()
        {
            FromTop = 0,
            Height = 20,
            Contents = headerFooterContents
        };

        PdfExportProperties exportProperties = new PdfExportProperties();
        exportProperties.FileName = "QualidadeDados.pdf";
        exportProperties.ExportType = ExportType.CurrentPage;
        exportProperties.PageOrientation = PageOrientation.Portrait;
        exportProperties.IncludeTemplateColumn = true;
        exportProperties.Header = topHeader;

        await GridQualidade.ExportToPdfAsync(exportProperties);
    }
}

/*
 * Builds a Blazor page that turns the first worksheet of an uploaded spreadsheet into financial
 * entries for the store and month given in the route, then posts them to the API. On load it
 * fetches the account plans and the occurrence tags, both requested with "F". Each upload appends
 * matching rows to DadoFinanceiroOutputDto, which VincularContas then links to account plans and
 * prunes of occurrence rows before the grid shows it through Data. BtImportar maps whatever
 * remains in that list to DadoFinanceiro entities and sends them. BtLimparClick empties the shared
 * state before another upload.
 */
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.Domain.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.XlsIO;
using System.Data;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.EntradaDado.Financeiro
{
    [Authorize(Roles = "Admin, ApuracaoEditar")]
    [Route("/EntradaDado/Financeiro/Importar/{Id:int}/{LojaId:int}/{NumeroLoja}/{Periodo:datetime}")]
    public partial class Importar : ComponentBase
    {
        [Inject] private IEntradaDadoApiService _entradaDadoApiService { get; set; }
        [Inject] private IOcorrenciaTagApiService _ocorrenciaTagApiService { get; set; }
        [Inject] private IPlanoContaApiService _planoContaApiService { get; set; }
        [Inject] private NotificationAppService _notificationAppService { get; set; }
        [Inject] private IJSRuntime _js { get; set; }
        /// <summary>
        /// Rows accumulate here across every file and upload until cleared; after linking, Data
        /// points to this same list instance, so removals done in VincularContas or BtImportar also
        /// change what Data holds.
        /// </summary>
        private List<DadoFinanceiroOutputDTO> DadoFinanceiroOutputDto { get; set; } = new List<DadoFinanceiroOutputDTO>();
        private SfGrid<DadoFinanceiroOutputDTO> Grid;
        private SfUploader Upload;
        /// <summary>
        /// Sequential row number assigned on each accepted row; it keeps counting across files and
        /// uploads, and BtLimparClick leaves it unchanged.
        /// </summary>
        private int Item { get; set; } = 1;

        [Parameter] public int Id { get; set; }
        [Parameter] public int LojaId { get; set; }
        [Parameter] public string NumeroLoja { get; set; }
        [Parameter] public DateTime Periodo { get; set; }
        private IEnumerable<DadoFinanceiroOutputDTO> Data { get; set; }
        private ICollection<PlanoConta> DataPlanoContas { get; set; }
        private OcorrenciaTag DataOcorrenciaTag { get; set; }
        /// <summary>
        /// Counts spreadsheet rows skipped because their store or due month does not match the
        /// route values.
        /// </summary>
        private int Ocorrencia { get; set; } = 0;
        /// <summary>
        /// When true, BtImportar drops every row that has no linked PlanoContaId before posting.
        /// </summary>
        private bool DescartarOcorrencia { get; set; } = false;
        private bool progressBar = false;

        /// <summary>
        /// Loads lookup data once; an unsuccessful response leaves the matching field null, and a
        /// null DataPlanoContas later makes VincularContas show the invalid-parameters warning
        /// instead of linking.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;
                var responsePlanoConta = await _planoContaApiService.GetAsync("F");

                if (responsePlanoConta.IsSuccess)
                    DataPlanoContas = responsePlanoConta.Value!;

                var responseOcorrenciaTag = await _ocorrenciaTagApiService.GetAsync("F");

                if (responseOcorrenciaTag.IsSuccess)
                    DataOcorrenciaTag = responseOcorrenciaTag.Value!;
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Erro);
            }
            finally
            {
                progressBar = false;
            }
        }

        /// <summary>
        /// Marks the PlanoContaId cell with the light-red-fill class for rows that VincularContas
        /// could not link to any account plan.
        /// </summary>
        private void CustomizeCell(QueryCellInfoEventArgs<DadoFinanceiroOutputDTO> args)
        {
            if (args.Column.Field == "PlanoContaId")
            {
                if (args.Data.PlanoContaId is null)
                {
                    args.Cell.AddClass(["light-red-fill"]);
                }
            }
        }

        /// <summary>
        /// Reads each selected file, filters its rows to the routed store and period, and relinks
        /// the whole accumulated list after every file.
        /// </summary>
        private async Task UploadFileChange(UploadChangeEventArgs args)
        {
            try
            {
                using var stream = new MemoryStream();

                foreach (var file in args.Files)
                {
                    // Passing long.MaxValue lifts the default maximum size that OpenReadStream
                    // enforces, so large spreadsheets can be read.
                    await file.File.OpenReadStream(long.MaxValue).CopyToAsync(stream);
                    // CopyToAsync leaves the position at the end, so the stream is rewound before
                    // the workbook is opened from it.
                    stream.Seek(0, SeekOrigin.Begin);

                    using ExcelEngine excelEngine = new ExcelEngine();
                    IApplication application = excelEngine.Excel;
                    application.DefaultVersion = ExcelVersion.Xlsx;

                    var workbook = application.Workbooks.Open(stream);
                    IWorksheet worksheet = workbook.Worksheets[0];
                    // With ColumnNames the first used row becomes the DataTable headers, which is
                    // why the cells below are read by header text such as "LOJA".
                    DataTable dataTable = worksheet.ExportDataTable(worksheet.UsedRange, ExcelExportDataTableOptions.ColumnNames);

                    foreach (DataRow row in dataTable.Rows)
                    {
                        // Empty cells become 0 before conversion, so a row with a blank LOJA gets
                        // store 0 and is kept only if LojaId is also 0.
                        int lojaId = Convert.ToInt32(row["LOJA"].ToString() == "" ? 0 : row["LOJA"]);
                        int pessoaId = Convert.ToInt32(row["ID_PESSOA"].ToString() == "" ? 0 : row["ID_PESSOA"]);
                        var nome = row["NOME"].ToString()!;
                        int historicoId = Convert.ToInt32(row["ID_HISTORICO"].ToString() == "" ? 0 : row["ID_HISTORICO"]);
                        var descricao = row["HISTORICO"].ToString()!;
                        var numeroDocumento = row["NRO_DOC"].ToString()!;
                        // A blank due date converts to DateTime.MinValue, whose year never matches
                        // a real period, so that row is counted as an occurrence.
                        DateTime dataVencimento = Convert.ToDateTime(row["DT_VENCTO"].ToString() == "" ? null : row["DT_VENCTO"]);
                        decimal valorParcela = Convert.ToDecimal(row["VLR_PARCELA"].ToString() == "" ? 0 : row["VLR_PARCELA"]);
                        decimal valorAbatimento = Convert.ToDecimal(row["VLR_ABAT"].ToString() == "" ? 0 : row["VLR_ABAT"]);
                        decimal valorDeducao = Convert.ToDecimal(row["VLR_DEDUCAO"].ToString() == "" ? 0 : row["VLR_DEDUCAO"]);
                        decimal valorAcrescimo = Convert.ToDecimal(row["VLR_ACRES"].ToString() == "" ? 0 : row["VLR_ACRES"]);
                        var observacao = row["OBSERVACAO"].ToString()!;

                        // Both month and year must match Periodo; a row due in the same month of
                        // another year is skipped and counted.
                        if (lojaId == LojaId && dataVencimento.Month == Periodo.Month && dataVencimento.Year == Periodo.Year)
                        {
                            // Text over its limit (255, 255, 100, 500) is cut to that length
                            // without trimming; shorter text is trimmed on both sides. The stored
                            // document number is read by position, the sixth column, while its
                            // length test uses the NRO_DOC value.
                            DadoFinanceiroOutputDto.Add(new()
                            {
                                LojaId = lojaId,
                                Item = Item++,
                                Origem = EOrigemDados.Importação,
                                PessoaId = pessoaId,
                                Nome = nome.Length > 255 ? row["NOME"].ToString()!.Substring(0, 255) : row["NOME"].ToString()!.TrimStart().TrimEnd(),
                                HistoricoId = historicoId,
                                Descricao = descricao.Length > 255 ? row["HISTORICO"].ToString()!.Substring(0, 255) : row["HISTORICO"].ToString()!.TrimStart().TrimEnd(),
                                NumeroDocumento = numeroDocumento.Length > 100 ? row[5].ToString()!.Substring(0, 100) : row[5].ToString()!.TrimStart().TrimEnd(),
                                DataVencimento = dataVencimento,
                                ValorParcela = valorParcela,
                                ValorAbatimento = valorAbatimento,
                                ValorDeducao = valorDeducao,
                                ValorAcrescimo = valorAcrescimo,
                                ValorLiquido = (valorParcela + valorAcrescimo) - (valorAbatimento + valorDeducao),
                                Observacao = observacao.Length > 500 ? row["OBSERVACAO"].ToString()!.Substring(0, 500) : row["OBSERVACAO"].ToString()!.TrimStart().TrimEnd()
                            });
                        }
                        else
                        {
                            Ocorrencia++;
                        }
                    }

                    if (DadoFinanceiroOutputDto.Count > 0)
                    {
                        // Linking runs on the full accumulated list, so rows from earlier files
                        // are linked and filtered again with the new ones.
                        Data = VincularContas(DadoFinanceiroOutputDto);
                    }
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> UploadFileChange", EToastLevel.Erro);
            }
        }

        /// <summary>
        /// Links rows to account plans and removes occurrence rows, mutating and returning the same
        /// list; if an exception occurs, the list is returned as processed so far.
        /// </summary>
        private List<DadoFinanceiroOutputDTO> VincularContas(List<DadoFinanceiroOutputDTO> dadosGerenciaisOutputDto)
        {
            try
            {
                // Vincula Plano de Contas
                if (dadosGerenciaisOutputDto != null && DataPlanoContas != null)
                {
                    foreach (var item in dadosGerenciaisOutputDto)
                    {
                        int planoContaId = 0;

                        // History-id match comes first: the Contains filter is a cheap substring
                        // test (id 12 also hits "112"), and the parsed id list then requires an
                        // exact match. When several plans match, the last one wins.
                        if (item.HistoricoId > 0)
                        {
                            foreach (var plano in DataPlanoContas.Where(x => x.TagId != null && x.TagId.Contains(item.HistoricoId.ToString())))
                            {
                                var t = plano.TagId!.StringToListIntPv();
                                if (t.Count > 0 && t.Contains((int)item.HistoricoId))
                                    planoContaId = plano.Id;
                            }
                        }

                        // Falls back to the description when there is no history id or no plan
                        // matched it; the row's Descricao must equal one parsed Tag entry exactly.
                        if (item.HistoricoId == 0 || planoContaId == 0)
                        {
                            foreach (var plano in DataPlanoContas.Where(x => x.Tag != null && x.Tag.Contains(item.Descricao!)))
                            {
                                var t = plano.Tag!.StringToListString();

                                foreach (var p in t)
                                {
                                    if (p == item.Descricao)
                                        planoContaId = plano.Id;
                                }
                            }
                        }

                        if (planoContaId > 0)
                        {
                            // The found plan is copied to every row with the same history id and
                            // description. PlanoConta receives the row's description, not a plan
                            // name.
                            dadosGerenciaisOutputDto.Where(x => x.HistoricoId == item.HistoricoId && x.Descricao == item.Descricao).ToList().ForEach(x =>
                            {
                                x.PlanoContaId = planoContaId;
                                x.PlanoConta = item.Descricao;
                            });
                        }
                    }

                    // Exclui Ocorrência
                    if (DataOcorrenciaTag.TagId is not null)
                    {
                        var tagsId = DataOcorrenciaTag.TagId.StringToListIntPv();
                        dadosGerenciaisOutputDto.RemoveAll((DadoFinanceiroOutputDTO x) => tagsId.Contains((int)x.HistoricoId!));
                    }

                    // Rows whose description equals an entry in the occurrence Tag list are
                    // removed as well.
                    if (DataOcorrenciaTag.Tag is not null)
                    {
                        List<string> tags = DataOcorrenciaTag.Tag.StringToListString();
                        dadosGerenciaisOutputDto.RemoveAll((DadoFinanceiroOutputDTO x) => tags.Contains(x.Descricao!));
                    }
                }
                else
                {
                    _notificationAppService.ShowToast("Atenção", "Parâmetros para importação inválidos.", EToastLevel.Aviso);
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> VincularContas", EToastLevel.Erro);
            }

            return dadosGerenciaisOutputDto;
        }

        /// <summary>
        /// Resets the skip counter, the uploader, the accumulated rows and the grid source so a
        /// fresh upload starts empty.
        /// </summary>
        private void BtLimparClick()
        {
            Ocorrencia = 0;
            Upload.ClearAllAsync();
            DadoFinanceiroOutputDto.Clear();
            Data = null;
        }

        /// <summary>
        /// Sends the accumulated rows to the API; nothing happens when the list is empty.
        /// </summary>
        private async Task BtImportar()
        {
            try
            {
                if (DadoFinanceiroOutputDto.Count > 0)
                {
                    List<DadoFinanceiro> dadoFinanceiro = new();

                    // Descartar Ocorrência 
                    if (DescartarOcorrencia)
                    {
                        // Runs on the shared list itself, so the discarded rows also disappear
                        // from Data.
                        DadoFinanceiroOutputDto.RemoveAll(x => x.PlanoContaId.HasValue == false);
                    }

                    // Prepara arquivo para importar
                    foreach (var item in DadoFinanceiroOutputDto)
                    {
                        // Each row becomes an entity tied to the route Id, with EmpresaId 0,
                        // Entrada "P" and the import origin stored as its integer value.
                        dadoFinanceiro.Add(new()
                        {
                            EmpresaId = 0,
                            LojaId = item.LojaId,
                            EntradaDadoId = Id,
                            Item = item.Item,
                            Entrada = "P",
                            PlanoContaId = item.PlanoContaId,
                            PessoaId = item.PessoaId,
                            Origem = (int)EOrigemDados.Importação,
                            Nome = item.Nome,
                            HistoricoId = item.HistoricoId,
                            Descricao = item.Descricao,
                            NumeroDocumento = item.NumeroDocumento,
                            DataVencimento = item.DataVencimento,
                            ValorParcela = item.ValorParcela,
                            ValorAbatimento = item.ValorAbatimento,
                            ValorDeducao = item.ValorDeducao,
                            ValorAcrescimo = item.ValorAcrescimo,
                            ValorLiquido = item.ValorLiquido,
                            Observacao = item.Observacao
                        });
                    }

                    // The three boolean arguments are passed as false on every call from this
                    // page.
                    var response = await _entradaDadoApiService.PostFinanceiroImportarAsync(Id, false, false, false, dadoFinanceiro);

                    if (response.IsSuccess)
                    {
                        _notificationAppService.ShowToast("Importação de Arquivo", "Dados importados com sucesso.", EToastLevel.Sucesso);
                        // On success the browser history steps back one entry, returning to the
                        // page that opened the import.
                        await _js.InvokeVoidAsync("history.go", -1);
                    }
                    else
                    {
                        // On failure the toast level is derived from the response status code
                        // through CodeInToastLevel.
                        _notificationAppService.ShowToast($"Status Code: {response.StatusCode}", response.Message!, response.StatusCode.CodeInToastLevel());
                    }
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtImportar", EToastLevel.Erro);
            }
        }
    }
}

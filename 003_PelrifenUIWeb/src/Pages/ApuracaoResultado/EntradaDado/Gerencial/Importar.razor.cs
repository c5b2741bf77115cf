/*
 * Blazor page that imports an .xlsx sheet of management entries for one store and one month,
 * checks them, and sends them to the API. OnInitializedAsync loads the chart of accounts and the
 * exclusion tags first. Each upload then reads the first worksheet into DTOs, keeping only rows
 * whose store and issue month match the route, and passes the whole accumulated list to
 * VincularContas, which links accounts and removes excluded rows. The grid shows that same list.
 * Importar maps it to DadoGerencial entities and posts them, and Limpar empties the list so a new
 * sheet can be loaded.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.XlsIO;
using System.Data;
using Pelrifen.Domain.Enums;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.EntradaDado.Gerencial
{
    /// <summary>
    /// The route supplies the entry id, the store id and number, and the period. The datetime
    /// constraint lets Periodo bind straight from the URL. Users need one of the listed roles to
    /// open the page.
    /// </summary>
    [Route("/EntradaDado/Gerencial/Importar/{Id:int}/{LojaId:int}/{NumeroLoja}/{Periodo:datetime}")]
    [Authorize(Roles = "Admin, ApuracaoEditar")]
    public class Importar : ComponentBase
    {
        [Inject] private IWebAssemblyHostEnvironment _env { get; set; }
        [Inject] private IEntradaDadoApiService _entradaDadoApiService { get; set; }
        [Inject] private IOcorrenciaTagApiService _ocorrenciaTagApiService { get; set; }
        [Inject] private IPlanoContaApiService _planoContaApiService { get; set; }
        [Inject] private NotificationAppService _notificationAppService { get; set; }
        [Inject] private IJSRuntime _js { get; set; }

        /// <summary>
        /// Entry id. Every row sent to the API uses it as EntradaDadoId, and it is also the first
        /// argument of PostGerencialImportarAsync.
        /// </summary>
        [Parameter] public int Id { get; set; }
        /// <summary>
        /// Only sheet rows whose LOJA equals this value are kept. It is also shown in the mismatch
        /// warning.
        /// </summary>
        [Parameter] public int LojaId { get; set; }
        /// <summary>
        /// Display only, in the breadcrumb; it plays no part in filtering.
        /// </summary>
        [Parameter] public string NumeroLoja { get; set; }
        /// <summary>
        /// Only the month and year are compared with each row's DT_EMISSAO; the day is ignored.
        /// </summary>
        [Parameter] public DateTime Periodo { get; set; }

        /// <summary>
        /// Chart of accounts used by VincularContas. If the API call fails it stays an empty list,
        /// so no row gets linked.
        /// </summary>
        private List<PlanoConta> DataPlanoContas { get; set; } = new List<PlanoConta>();
        /// <summary>
        /// Grid data source. It stays null until an upload yields rows, which makes the grid show
        /// its empty-record template. VincularContas returns its argument, so after an upload this
        /// is the same list object as DadoGerencialOutputDto.
        /// </summary>
        private IEnumerable<DadoGerencialOutputDTO> Data { get; set; }
        /// <summary>
        /// Accumulates kept rows across uploads until Limpar clears it. Its count enables or
        /// disables the Limpar and Importar buttons on each render.
        /// </summary>
        private List<DadoGerencialOutputDTO> DadoGerencialOutputDto { get; set; } = new List<DadoGerencialOutputDTO>();
        /// <summary>
        /// Tag ids and tag texts whose rows VincularContas removes after linking accounts.
        /// </summary>
        private OcorrenciaTag DataOcorrenciaTag { get; set; }
        /// <summary>
        /// Running count of sheet rows rejected for a store or period mismatch. Any value above
        /// zero shows the warning panel.
        /// </summary>
        private int Ocorrencia { get; set; }
        /// <summary>
        /// Next sequential row number, starting at 1. It increments for each kept row and is not
        /// reset by Limpar, so numbering continues across uploads on the same page instance.
        /// </summary>
        private int Item { get; set; } = 1;
        /// <summary>
        /// Bound to the checkbox. When true, Importar first removes every row without a
        /// PlanoContaId from the buffer.
        /// </summary>
        private bool DescartarOcorrencia { get; set; }

        /// <summary>
        /// Component references filled by the capture callbacks during render. Limpar uses Upload
        /// to clear the uploader's state.
        /// </summary>
        private SfGrid<DadoGerencialOutputDTO> Grid;
        private SfUploader Upload;
        /// <summary>
        /// Shown while OnInitializedAsync is loading data.
        /// </summary>
        private bool progressBar = false;

        /// <summary>
        /// The sequence numbers are fixed literals, one per position in the markup. Blazor's diff
        /// uses them to match frames between renders, so any element added here needs numbers that
        /// do not collide with its neighbours.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "breadcrumb-page");
            builder.OpenElement(2, "span");
            builder.AddContent(3, "Entrada de Dados | Gerencial | ");
            builder.AddMarkupContent(4, "<b>Importar (Excel)</b> | Loja: ");
            builder.OpenElement(5, "b");
            builder.AddContent(6, NumeroLoja);
            builder.CloseElement();
            builder.AddMarkupContent(7, " | Período: ");
            builder.OpenElement(8, "b");
            // "MMMM yyyy" gives the full month name in the current culture, followed by the
            // four-digit year.
            builder.AddContent(9, Periodo.ToString("MMMM yyyy"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<Pelrifen.UI.Web.Components.ProgressBar>(10);
            builder.AddAttribute(11, "Exibir", progressBar);
            builder.CloseComponent();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "container-fluid");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "row");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-12 col-lg-9 mt-3");
            builder.OpenElement(18, "div");
            builder.OpenComponent<SfGrid<DadoGerencialOutputDTO>>(19);
            // Data is passed by reference. After an upload, the next render shows whatever the
            // list holds at that moment.
            builder.AddAttribute(20, "DataSource", Data);
            builder.AddAttribute(21, "Height", "calc(100vh - 240px) !important");
            builder.AddAttribute(22, "Width", "100%");
            builder.AddAttribute(23, "AllowPaging", true);
            builder.AddAttribute(24, "AllowSorting", true);
            builder.AddAttribute(25, "AllowFiltering", true);
            builder.AddAttribute(26, "AllowGrouping", false);
            builder.AddAttribute(27, "AllowResizing", true);
            builder.AddAttribute(28, "EnableHover", true);
            builder.AddAttribute(29, "ChildContent", (RenderFragment)BuildGridContent);
            builder.AddComponentReferenceCapture(30, value => Grid = (SfGrid<DadoGerencialOutputDTO>)value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "col-12 col-lg-3 mt-3 mb-2");
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "card");
            builder.AddMarkupContent(35, "<div class=\"card-header\">\n                    Carregar Arquivo\n                </div>");

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "card-body");

            builder.OpenComponent<SfUploader>(38);
            builder.AddAttribute(39, "AllowMultiple", false);
            builder.AddAttribute(40, "ShowFileList", false);
            builder.AddAttribute(41, "AllowedExtensions", ".xlsx");
            // 2,000,000 bytes. This matches the note shown below the uploader.
            builder.AddAttribute(42, "MaxFileSize", 2000000d);
            builder.AddAttribute(43, "ChildContent", (RenderFragment)(events =>
            {
                events.OpenComponent<UploaderEvents>(0);
                // Selecting a file fires ValueChange, which runs UploadFileChange as soon as the
                // file is chosen. No separate upload step is needed.
                events.AddAttribute(1, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.UploadChangeEventArgs>(this, UploadFileChange));
                events.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(44, value => Upload = (SfUploader)value);
            builder.CloseComponent();

            builder.AddMarkupContent(45, "<p><small><b>Nota:</b> O tamanho do arquivo selecionado para upload é limitado a 2MB.</small></p>\n                    \n                    <div class=\"dropdown-divider\"></div>");

            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "mb-2");
            builder.OpenComponent<SfCheckBox<bool>>(48);
            builder.AddAttribute(49, "Label", "Descartar Ocorrência(s)?");
            builder.AddAttribute(50, "Checked", DescartarOcorrencia);
            // CheckedChanged and CheckedExpression together provide the two-way binding that
            // @bind-Checked would otherwise generate.
            builder.AddAttribute(51, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => DescartarOcorrencia = value));
            builder.AddAttribute(52, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => DescartarOcorrencia));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(53, "<div class=\"text-muted m-2\"><i class=\"icon-toast-info\"><small> Importa apenas contas com vínculo no plano de contas.</small></i></div>\n\n                    <div class=\"dropdown-divider\"></div>");

            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "mb-2");
            builder.OpenComponent<SfButton>(56);
            builder.AddAttribute(57, "CssClass", "e-outline e-danger");
            builder.AddAttribute(58, "IconCss", "icon-btn icon-btn-excluir");
            // Evaluated on every render, so the button turns on only after an upload has added at
            // least one row.
            builder.AddAttribute(59, "Disabled", DadoGerencialOutputDto.Count == 0);
            builder.AddAttribute(60, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, BtLimparClick));
            builder.AddAttribute(61, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Limpar")));
            builder.CloseComponent();
            builder.AddMarkupContent(62, "<div class=\"m-2\"><i class=\"text-muted icon-toast-info\"><small> Exclui registros carregados da planilha.</small></i></div>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "card-footer");
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "row row-cols-auto d-flex flex-row-reverse");
            builder.OpenElement(67, "div");

            builder.OpenComponent<SfButton>(68);
            builder.AddAttribute(69, "CssClass", "e-primary");
            builder.AddAttribute(70, "IconCss", "icon-btn icon-btn-importar");
            builder.AddAttribute(71, "Disabled", DadoGerencialOutputDto.Count == 0);
            builder.AddAttribute(72, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, BtImportar));
            builder.AddAttribute(73, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Importar")));
            builder.CloseComponent();

            builder.OpenComponent<SfButton>(74);
            builder.AddAttribute(75, "CssClass", "e-secundary");
            builder.AddAttribute(76, "IconCss", "icon-btn icon-btn-cancelar");
            builder.AddAttribute(77, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
            {
                // Goes back one browser history entry without saving. The returned task is not
                // awaited.
                _js.InvokeVoidAsync("history.go", -1);
            }));
            builder.AddAttribute(78, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cancelar")));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Only store/period mismatches count toward this warning. Rows removed by exclusion
            // tags are not counted.
            if (Ocorrencia > 0)
            {
                builder.OpenElement(79, "div");
                builder.AddAttribute(80, "class", "alert alert-warning mt-3");
                builder.AddAttribute(81, "role", "alert");
                builder.AddMarkupContent(82, "<h4 class=\"alert-heading\">Atenção</h4>");
                builder.OpenElement(83, "p");
                builder.AddMarkupContent(84, "O arquivo selecionado possui divergência com a Loja ID: ");
                builder.AddContent(85, LojaId);
                builder.AddMarkupContent(86, " e/ou Período: ");
                builder.AddContent(87, Periodo.ToString("MMMM yyyy"));
                builder.AddContent(88, ".");
                builder.CloseElement();
                builder.AddMarkupContent(89, "<hr>");
                builder.OpenElement(90, "p");
                builder.AddAttribute(91, "class", "mb-0");
                builder.AddContent(92, "Leitura Finalizada: (");
                // "d2" pads to at least two digits, for example 7 becomes "07".
                builder.AddContent(93, Ocorrencia.ToString("d2"));
                builder.AddContent(94, ") registro(s) ignorado(s).");
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Grid child content: multi-cell selection, menu filters, the QueryCellInfo hook, 50 rows
        /// per page, the empty message, the columns and the footer totals.
        /// </summary>
        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridSelectionSettings>(0);
            builder.AddAttribute(1, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Cell);
            builder.AddAttribute(2, "Type", Syncfusion.Blazor.Grids.SelectionType.Multiple);
            builder.CloseComponent();

            builder.OpenComponent<GridFilterSettings>(3);
            builder.AddAttribute(4, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<DadoGerencialOutputDTO>>(5);
            // CustomizeCell runs for every cell the grid renders.
            builder.AddAttribute(6, "QueryCellInfo", EventCallback.Factory.Create<QueryCellInfoEventArgs<DadoGerencialOutputDTO>>(this, CustomizeCell));
            builder.CloseComponent();

            builder.OpenComponent<GridPageSettings>(7);
            builder.AddAttribute(8, "PageSize", 50);
            builder.CloseComponent();

            builder.OpenComponent<GridTemplates>(9);
            builder.AddAttribute(10, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => content =>
                content.AddMarkupContent(0, "<div class=\"grid-no-data\">Nenhum arquivo carregado</div>")));
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(11);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildGridColumns);
            builder.CloseComponent();

            builder.OpenComponent<GridAggregates>(13);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(aggregates =>
            {
                aggregates.OpenComponent<GridAggregate>(0);
                aggregates.AddAttribute(1, "ChildContent", (RenderFragment)(aggregate =>
                {
                    aggregate.OpenComponent<GridAggregateColumns>(0);
                    aggregate.AddAttribute(1, "ChildContent", (RenderFragment)BuildAggregateColumns);
                    aggregate.CloseComponent();
                }));
                aggregates.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The three "ID" columns each precede the name column they identify: account, person and
        /// history. The "d6" format shows item 42 as 000042.
        /// </summary>
        private static void BuildGridColumns(RenderTreeBuilder builder)
        {
            AddGridColumn(builder, "Item", "Item", "80", "d6", Syncfusion.Blazor.Grids.TextAlign.Center);
            AddGridColumn(builder, "LojaId", "Loja", "80", "d2", Syncfusion.Blazor.Grids.TextAlign.Center);
            AddGridColumn(builder, "PlanoContaId", "ID", "60", "d4", Syncfusion.Blazor.Grids.TextAlign.Center);
            AddGridColumn(builder, "PlanoConta", "Plano de Conta", "200");
            AddGridColumn(builder, "PessoaId", "ID", "60", "d4", Syncfusion.Blazor.Grids.TextAlign.Center);
            AddGridColumn(builder, "Nome", "Cliente/Fornec.", "180");
            AddGridColumn(builder, "HistoricoId", "ID", "60", "d4", Syncfusion.Blazor.Grids.TextAlign.Center);
            AddGridColumn(builder, "Descricao", "Histórico", "180");
            AddGridColumn(builder, "NumeroDocumento", "Nro.Doc.", "90");
            AddGridColumn(builder, "DataEmissao", "Dt.Emissão", "100", "dd/MM/yyyy", Syncfusion.Blazor.Grids.TextAlign.Center);
            AddGridColumn(builder, "ValorParcela", "Vlr.Parcela", "120", "n2", Syncfusion.Blazor.Grids.TextAlign.Right);
            AddGridColumn(builder, "ValorAcrescimo", "Vlr.Acres.", "120", "n2", Syncfusion.Blazor.Grids.TextAlign.Right);
            AddGridColumn(builder, "ValorAbatimento", "Vlr.Abat.", "120", "n2", Syncfusion.Blazor.Grids.TextAlign.Right);
            AddGridColumn(builder, "ValorLiquido", "Vlr.Líquido", "120", "n2", Syncfusion.Blazor.Grids.TextAlign.Right);
            AddGridColumn(builder, "Observacao", "Observação", "200", allowSorting: false);
        }

        /// <summary>
        /// Only attributes with values are added. A column without a format or alignment uses the
        /// grid defaults, and sorting is switched off only when asked.
        /// </summary>
        private static void AddGridColumn(RenderTreeBuilder builder, string field, string headerText, string width,
            string format = null, Syncfusion.Blazor.Grids.TextAlign? textAlign = null, bool allowSorting = true)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", headerText);
            builder.AddAttribute(3, "Width", width);
            if (textAlign.HasValue)
            {
                // The header is centered whenever any alignment is given, even when the cell text
                // is right-aligned.
                builder.AddAttribute(4, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                builder.AddAttribute(5, "TextAlign", textAlign.Value);
            }
            if (format != null)
            {
                builder.AddAttribute(6, "Format", format);
            }
            if (!allowSorting)
            {
                builder.AddAttribute(7, "AllowSorting", false);
            }
            builder.CloseComponent();
        }

        /// <summary>
        /// Footer row: a count of Item, which equals the number of rows, and sums of the four money
        /// columns.
        /// </summary>
        private static void BuildAggregateColumns(RenderTreeBuilder builder)
        {
            AddAggregateColumn(builder, "Item", AggregateType.Count, "d4");
            AddAggregateColumn(builder, "ValorParcela", AggregateType.Sum, "n2");
            AddAggregateColumn(builder, "ValorAcrescimo", AggregateType.Sum, "n2");
            AddAggregateColumn(builder, "ValorAbatimento", AggregateType.Sum, "n2");
            AddAggregateColumn(builder, "ValorLiquido", AggregateType.Sum, "n2");
        }

        private static void AddAggregateColumn(RenderTreeBuilder builder, string field, AggregateType type, string format)
        {
            builder.OpenComponent<GridAggregateColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "Type", (object)type);
            builder.AddAttribute(3, "Format", format);
            builder.CloseComponent();
        }

        /// <summary>
        /// Both requests run in order while the progress bar is visible. A non-success response
        /// leaves its field at the default without any message, while an exception shows an error
        /// toast. The finally block hides the bar either way.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                ApiResponseDTO<ICollection<PlanoConta>> getResponsePlanoConta = await _planoContaApiService.GetAsync("E");

                if (getResponsePlanoConta.IsSuccess)
                {
                    DataPlanoContas = getResponsePlanoConta.Value.ToList();
                }

                ApiResponseDTO<OcorrenciaTag> getResponseOcorrenciaTag = await _ocorrenciaTagApiService.GetAsync("E");

                if (getResponseOcorrenciaTag.IsSuccess)
                {
                    DataOcorrenciaTag = getResponseOcorrenciaTag.Value;
                }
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
        /// Marks the account id cell of rows that VincularContas could not link. Importar can
        /// discard those rows when DescartarOcorrencia is set.
        /// </summary>
        private void CustomizeCell(QueryCellInfoEventArgs<DadoGerencialOutputDTO> args)
        {
            if (args.Column.Field == "PlanoContaId")
            {
                if (!args.Data.PlanoContaId.HasValue)
                {
                    args.Cell.AddClass(new[] { "light-red-fill" });
                }
            }
        }

        /// <summary>
        /// Reads the selected file into memory and converts each row of the first worksheet, with
        /// the first row as column names. LOJA, ID_PESSOA, NOME, ID_HISTORICO, HISTORICO, NRO_DOC,
        /// DT_EMISSAO, VLR_PARCELA, VLR_ABAT and OBSERVACAO are read by name; VLR_ACRES is
        /// optional. A missing column or an unconvertible cell throws into the catch and shows a
        /// toast; rows kept before the failure stay in the list.
        /// </summary>
        private async Task UploadFileChange(Syncfusion.Blazor.Inputs.UploadChangeEventArgs args)
        {
            try
            {
                MemoryStream memoryStream = new MemoryStream();

                foreach (var file in args.Files)
                {
                    // Passing long.MaxValue lifts the browser stream's own default size cap,
                    // leaving the uploader's 2 MB limit in force.
                    await file.File.OpenReadStream(long.MaxValue).CopyToAsync(memoryStream);
                    // CopyToAsync leaves the stream position at the end. Without rewinding, the
                    // workbook would be opened from an empty read.
                    memoryStream.Seek(0, SeekOrigin.Begin);

                    using (ExcelEngine excelEngine = new ExcelEngine())
                    {
                        IApplication application = excelEngine.Excel;
                        application.DefaultVersion = ExcelVersion.Xlsx;
                        IWorksheet worksheet = application.Workbooks.Open(memoryStream).Worksheets[0];
                        // Only the used range is exported, so trailing empty rows and columns are
                        // skipped.
                        DataTable table = worksheet.ExportDataTable(worksheet.UsedRange, ExcelExportDataTableOptions.ColumnNames);

                        foreach (DataRow row in table.Rows)
                        {
                            // Blank cells become 0 for the numeric fields. For example, an empty
                            // LOJA yields 0, which never equals a routed store id, so the row is
                            // rejected.
                            int loja_Id = Convert.ToInt32(row["LOJA"].ToString() == "" ? 0 : row["LOJA"]);
                            int pessoa_Id = Convert.ToInt32(row["ID_PESSOA"].ToString() == "" ? 0 : row["ID_PESSOA"]);
                            string nome = row["NOME"].ToString();
                            int historico_Id = Convert.ToInt32(row["ID_HISTORICO"].ToString() == "" ? 0 : row["ID_HISTORICO"]);
                            string descricao = row["HISTORICO"].ToString();
                            string numeroDocumento = row["NRO_DOC"].ToString();
                            // A blank date passes null to Convert.ToDateTime, which returns
                            // DateTime.MinValue. Its year 1 never matches Periodo, so such rows
                            // are counted as Ocorrencia.
                            DateTime dataEmissao = Convert.ToDateTime(row["DT_EMISSAO"].ToString() == "" ? null : row["DT_EMISSAO"]);
                            decimal valorParcela = Convert.ToDecimal(row["VLR_PARCELA"].ToString() == "" ? 0 : row["VLR_PARCELA"]);
                            decimal valorAcrescimo = default;
                            if (table.Columns.Contains("VLR_ACRES"))
                            {
                                valorAcrescimo = Convert.ToDecimal(row["VLR_ACRES"].ToString() == "" ? 0 : row["VLR_ACRES"]);
                            }
                            decimal valorAbatimento = Convert.ToDecimal(row["VLR_ABAT"].ToString() == "" ? 0 : row["VLR_ABAT"]);
                            string observacao = row["OBSERVACAO"].ToString();

                            // A row is kept only if its store and the month and year of its issue
                            // date all match the route. For example, a correct-store row issued in
                            // the month before Periodo increments Ocorrencia instead.
                            if (loja_Id == LojaId && dataEmissao.Month == Periodo.Month
                                && dataEmissao.Year == Periodo.Year)
                            {
                                // Text fields longer than their limit (255, 255, 100 and 500
                                // characters) are cut to that length without trimming; shorter
                                // ones are trimmed at both ends. The document number value is
                                // taken from the sixth column by position, so the sheet's column
                                // order matters there.
                                DadoGerencialOutputDto.Add(new DadoGerencialOutputDTO
                                {
                                    LojaId = loja_Id,
                                    Item = Item++,
                                    PessoaId = pessoa_Id,
                                    Nome = nome.Length > 255 ? row["NOME"].ToString().Substring(0, 255) : row["NOME"].ToString().TrimStart().TrimEnd(),
                                    HistoricoId = historico_Id,
                                    Descricao = descricao.Length > 255 ? row["HISTORICO"].ToString().Substring(0, 255) : row["HISTORICO"].ToString().TrimStart().TrimEnd(),
                                    NumeroDocumento = numeroDocumento.Length > 100 ? row[5].ToString().Substring(0, 100) : row[5].ToString().TrimStart().TrimEnd(),
                                    DataEmissao = dataEmissao,
                                    ValorParcela = valorParcela,
                                    ValorAcrescimo = valorAcrescimo,
                                    ValorAbatimento = valorAbatimento,
                                    ValorLiquido = valorParcela + valorAcrescimo - valorAbatimento,
                                    Observacao = observacao.Length > 500 ? row["OBSERVACAO"].ToString().Substring(0, 500) : row["OBSERVACAO"].ToString().TrimStart().TrimEnd()
                                });
                            }
                            else
                            {
                                Ocorrencia++;
                            }
                        }

                        // The whole accumulated list is relinked on every upload, so rows from
                        // earlier files are processed again together with the new ones.
                        if(DadoGerencialOutputDto.Count > 0)
                        {
                            Data = VincularContas(DadoGerencialOutputDto);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> UploadFileChange", EToastLevel.Error);
            }
        }

        /// <summary>
        /// Links each row to an account, then removes rows matching the exclusion tags. The
        /// argument list is changed in place and also returned, so the removals affect the import
        /// buffer and not just the grid. If an exception occurs, the list is returned as far as it
        /// was processed.
        /// </summary>
        private List<DadoGerencialOutputDTO> VincularContas(List<DadoGerencialOutputDTO> dadosGerenciaisOutputDto)
        {
            try
            {
                if (dadosGerenciaisOutputDto != null && DataPlanoContas != null)
                {
                    foreach (DadoGerencialOutputDTO item in dadosGerenciaisOutputDto)
                    {
                        int planoContaId = 0;

                        //Identificar Plano de Conta por Tag id:
                        if (item.HistoricoId > 0)
                        {
                            // The substring check is only a cheap prefilter. History id 12 also
                            // passes for a TagId text containing "112", so exact membership in the
                            // parsed list decides the match.
                            IEnumerable<PlanoConta> dataPlanoConta = DataPlanoContas
                            .Where(x => x.TagId != null && x.TagId.Contains(item.HistoricoId.ToString()));

                            foreach (PlanoConta planoConta in dataPlanoConta)
                            {
                                List<int> tagsId = Conversion.StringToListIntPv(planoConta.TagId);

                                if (tagsId.Count > 0)
                                {
                                    if (tagsId.Contains((int)item.HistoricoId))
                                    {
                                        // The loop does not stop at the first match. When several
                                        // accounts list the same id, the last one in
                                        // DataPlanoContas wins.
                                        planoContaId = planoConta.Id;
                                    }
                                }
                            }
                        }

                        //Identificar Plano de Conta por Tag texto:
                        if (item.HistoricoId == 0 || planoContaId == 0)
                        {
                            IEnumerable<PlanoConta> dataPlanoConta = DataPlanoContas
                            .Where(x => x.Tag != null && x.Tag.Contains(item.Descricao));

                            foreach (PlanoConta planoConta in dataPlanoConta)
                            {
                                List<string> tags = Conversion.StringToListString(planoConta.Tag);

                                if (tags.Contains(item.Descricao))
                                {
                                    planoContaId = planoConta.Id;
                                }
                            }
                        }

                        if (planoContaId > 0)
                        {
                            // The found account is copied to every row with the same history id
                            // and description, including rows already visited. The PlanoConta
                            // column receives the row's own history text, not an account name.
                            dadosGerenciaisOutputDto.Where(x => x.HistoricoId == item.HistoricoId && x.Descricao == item.Descricao)
                                .ToList()
                                .ForEach(x =>
                                {
                                    x.PlanoContaId = planoContaId;
                                    x.PlanoConta = item.Descricao;
                                });
                        }
                    }

                    //Excluir registros não desejados:
                    if (DataOcorrenciaTag.TagId != null)
                    {
                        List<int> tagsId = Conversion.StringToListIntPv(DataOcorrenciaTag.TagId);
                        dadosGerenciaisOutputDto.RemoveAll(x => tagsId.Contains((int)x.HistoricoId));
                    }

                    if (DataOcorrenciaTag.Tag != null)
                    {
                        List<string> tags = Conversion.StringToListString(DataOcorrenciaTag.Tag);
                        dadosGerenciaisOutputDto.RemoveAll(x => tags.Contains(x.Descricao));
                    }
                }
                else
                {
                    // Shown when the chart of accounts is null. The list is then returned unlinked
                    // and unfiltered.
                    _notificationAppService.ShowToast("Atenção", $"Parâmetros para importação inválidos.", EToastLevel.Warning);
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> VincularContas", EToastLevel.Error);
            }

            return dadosGerenciaisOutputDto;
        }

        /// <summary>
        /// Resets the warning and empties the uploader, the buffer and the grid. This disables
        /// Limpar and Importar until the next upload. The uploader clear is started but not
        /// awaited.
        /// </summary>
        private void BtLimparClick()
        {
            Ocorrencia = 0;
            Upload.ClearAllAsync();
            DadoGerencialOutputDto.Clear();
            Data = null;
        }

        /// <summary>
        /// Does nothing when the buffer is empty. When DescartarOcorrencia is set, unlinked rows
        /// are removed from the buffer itself before mapping, so they also disappear from the
        /// grid's data.
        /// </summary>
        private async Task BtImportar()
        {
            try
            {
                if (DadoGerencialOutputDto.Count > 0)
                {
                    List<DadoGerencial> dadoGerenciais = new List<DadoGerencial>();

                    if (DescartarOcorrencia)
                    {
                        DadoGerencialOutputDto.RemoveAll(x => x.PlanoContaId == null);
                    }

                    foreach (DadoGerencialOutputDTO item in DadoGerencialOutputDto)
                    {
                        // EmpresaId, Entrada and Origem get fixed values for every row. The
                        // mapping carries no ValorAcrescimo field, so an addition reaches the
                        // server only as part of ValorLiquido.
                        dadoGerenciais.Add(new DadoGerencial
                        {
                            EmpresaId = 0,
                            LojaId = item.LojaId,
                            EntradaDadoId = Id,
                            Item = item.Item,
                            Entrada = "P",
                            PlanoContaId = item.PlanoContaId,
                            Origem = 0,
                            PessoaId = item.PessoaId,
                            Nome = item.Nome,
                            HistoricoId = item.HistoricoId,
                            Descricao = item.Descricao,
                            NumeroDocumento = item.NumeroDocumento,
                            DataEmissao = item.DataEmissao,
                            ValorParcela = item.ValorParcela,
                            ValorAbatimento = item.ValorAbatimento,
                            ValorLiquido = item.ValorLiquido,
                            Observacao = item.Observacao
                        });
                    }

                    // The three boolean flags are always passed as false from this page.
                    ApiResponseDTO<bool> getResponse = await _entradaDadoApiService.PostGerencialImportarAsync(Id, false, false, false, dadoGerenciais);

                    // On success the page returns to the previous history entry. On failure the
                    // buffer is kept, so the user can retry.
                    if (getResponse.IsSuccess)
                    {
                        _notificationAppService.ShowToast("Importação de Arquivo", "Dados importados com sucesso.", EToastLevel.Success);
                        await _js.InvokeVoidAsync("history.go", -1);
                    }
                    else
                    {
                        // The toast severity is derived from the response status code by
                        // Conversion.CodeInToastLevel.
                        _notificationAppService.ShowToast($"Status Code: {getResponse.StatusCode}", getResponse.Message, Conversion.CodeInToastLevel(getResponse.StatusCode));
                    }
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtImportar", EToastLevel.Error);
            }
        }
    }
}

/*
 * Renders a page that lists the managerial data-entry rows of one record (`Id`). The page has a
 * breadcrumb, a toolbar, a delete-confirmation dialog and a paged, filterable grid, all built by
 * hand through `RenderTreeBuilder`. On initialization it loads the entry-type options and calls
 * `Filtrar`, which fetches the rows through the API service, stores them in `Data` and sets
 * `Ocorrencia` when any row lacks a `PlanoContaId`. Grid select and deselect events refresh
 * `SelectedDataItens` from the grid. That list decides whether Alterar and Excluir are visible,
 * which row Alterar opens, and which rows are deleted once the dialog is confirmed. The other
 * buttons navigate to sibling routes carrying `Id`, `LojaId`, `NumeroLoja` and `Periodo` formatted
 * as yyyy-MM-dd.
 */
using System.Linq.Expressions;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Utils;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.EntradaDado.Gerencial
{
    /// <summary>
    /// Users in either listed role may open the page; the route constraints require `Id` and
    /// `LojaId` to be integers and `Periodo` to parse as a date, so a URL that fails them never
    /// reaches this component.
    /// </summary>
    [Authorize(Roles = "Admin, ApuracaoEditar")]
    [Route("/EntradaDado/Gerencial/{Id:int}/{LojaId:int}/{NumeroLoja}/{Periodo:datetime}")]
    public class Index : ComponentBase
    {
        [Inject] private IEntradaDadoApiService _entradaDadoApiService { get; set; }
        [Inject] private NotificationAppService _notificationAppService { get; set; }    
        [Inject] private NavigationManager _navigation { get; set; }
        [Inject] private IJSRuntime _js { get; set; }

        [Parameter] public int Id { get; set; }
        [Parameter] public int LojaId { get; set; }
        [Parameter] public string NumeroLoja { get; set; }
        [Parameter] public DateTime Periodo { get; set; }

        /// <summary>
        /// Captured at sequence 44 during the first render, so it is null until then; the selection
        /// handlers only run after the grid exists and can safely read it.
        /// </summary>
        private SfGrid<DadoGerencialOutputDTO> Grid;
        /// <summary>
        /// Captured at sequence 19; the Excluir button shows it, and both dialog callbacks hide it.
        /// </summary>
        private DialogBox DgExcluir;
        /// <summary>
        /// Stays null until `Filtrar` succeeds, so the grid first receives a null `DataSource`; a
        /// failed reload keeps the previous rows.
        /// </summary>
        private IEnumerable<DadoGerencialOutputDTO>? Data { get; set; }
        /// <summary>
        /// Options for the dropdown in the Entrada column's filter, set once in
        /// `OnInitializedAsync`.
        /// </summary>
        private IEnumerable<EntradaDadoAuxiliaryData> DataEntrada { get; set; }
        /// <summary>
        /// Passed to `ProgressBar` as `Exibir` on each render, so changing it only takes effect on
        /// the next render.
        /// </summary>
        private bool progressBar;
        /// <summary>
        /// Decides whether the occurrence-correction button is shown; `Filtrar` recomputes it on
        /// every successful load.
        /// </summary>
        private bool Ocorrencia { get; set; }
        /// <summary>
        /// Starts as an empty list so the `Count` checks in the toolbar work before any row is
        /// selected; each grid selection event replaces it with the grid's current selection.
        /// </summary>
        private List<DadoGerencialOutputDTO> SelectedDataItens { get; set; } = new List<DadoGerencialOutputDTO>();

        /// <summary>
        /// The sequence numbers are fixed literals because Blazor's diffing matches frames by
        /// sequence, so a new element needs its own unchanging number rather than a computed one.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "breadcrumb-page");
            builder.OpenElement(2, "span");
            builder.AddContent(3, "Entrada de Dados | ");
            builder.AddMarkupContent(4, "<b>Gerencial</b> | Loja: ");
            builder.OpenElement(5, "b");
            builder.AddContent(6, NumeroLoja);
            builder.CloseElement();
            builder.AddMarkupContent(7, " | Período: ");
            builder.OpenElement(8, "b");
            // The month name follows the current culture, so the same period can show a different
            // word under another locale.
            builder.AddContent(9, Periodo.ToString("MMMM yyyy"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<ProgressBar>(10);
            builder.AddComponentParameter(11, "Exibir", progressBar);
            builder.CloseComponent();

            builder.OpenComponent<DialogBox>(12);
            builder.AddComponentParameter(13, "Tipo", EDialogBoxType.Confirmacao);
            builder.AddComponentParameter(14, "Titulo", "Atenção!");
            builder.AddComponentParameter(15, "OnCancelarClick", EventCallback.Factory.Create(this, BtExcluirCancelarClick));
            builder.AddComponentParameter(16, "OnConfirmarClick", EventCallback.Factory.Create(this, BtExcluirConfirmarClick));
            // The dialog body is a fixed markup fragment; only the two callbacks above carry
            // behaviour.
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(18, "<div>Confirma exclusão?</div>")));
            builder.AddComponentReferenceCapture(19, referencia => DgExcluir = (DialogBox)referencia);
            builder.CloseComponent();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "toolbar-container");
            builder.OpenComponent<SfToolbar>(22);
            builder.AddComponentParameter(23, "Width", "100%");
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<ToolbarItems>(25);
                // `ItensToolbar` runs again on each render, which is how the visibility of
                // Alterar, Excluir and the occurrence button follows the current selection and
                // `Ocorrencia`.
                toolbar.AddAttribute(26, "ChildContent", (RenderFragment)ItensToolbar);
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "grid-container");
            builder.OpenComponent<SfGrid<DadoGerencialOutputDTO>>(32);
            // After `Filtrar` replaces `Data`, the next render hands the grid the new sequence.
            builder.AddComponentParameter(33, "DataSource", Data);
            builder.AddComponentParameter(34, "Height", "calc(100vh - 275px) !important");
            builder.AddComponentParameter(35, "Width", "100%");
            builder.AddComponentParameter(36, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddComponentParameter(37, "AllowPaging", true);
            builder.AddComponentParameter(38, "AllowSorting", true);
            builder.AddComponentParameter(39, "AllowFiltering", true);
            builder.AddComponentParameter(40, "AllowResizing", true);
            builder.AddComponentParameter(41, "AllowReordering", true);
            builder.AddComponentParameter(42, "AllowSelection", true);
            builder.AddAttribute(43, "ChildContent", (RenderFragment)ConteudoGrid);
            builder.AddComponentReferenceCapture(44, referencia => Grid = (SfGrid<DadoGerencialOutputDTO>)referencia);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Buttons appear in the order added here; visibility arguments are evaluated at render
        /// time. Alterar shows only with exactly one selected row, Excluir shows whenever the
        /// selection is not empty, and the occurrence button shows only when some row lacks a
        /// `PlanoContaId`.
        /// </summary>
        private void ItensToolbar(RenderTreeBuilder builder)
        {
            AddToolbarItem(builder, "Voltar",
                BotaoToolbar("e-outline e-custom", "bar bar-voltar", () => _navigation.NavigateTo("/EntradaDado", false, false)));
            AddToolbarItem(builder, "Digitar",
                BotaoToolbar("e-outline e-custom", "bar bar-digitar", BtDigitarClick, "Digitar"));
            AddToolbarItem(builder, "Alterar",
                BotaoToolbar("e-outline e-custom", "bar bar-alterar", BtAlterarClick, "Alterar"), VisualizarBtAlterar());
            // `!(Count == 0)` is true for any non-empty selection; for example, with 3 rows
            // selected, the button shows and the dialog deletes all 3.
            AddToolbarItem(builder, "Excluir",
                BotaoToolbar("e-outline e-danger e-custom", "bar bar-excluir", () => DgExcluir.Exibir(), "Excluir"), !(SelectedDataItens?.Count == 0));
            AddToolbarItem(builder, "Importa dados do Excel.",
                BotaoToolbar("e-outline e-custom", "bar bar-importar", BtImportarClick, "Importar (Excel)"));
            AddToolbarItem(builder, "Vínculo entre VR Master e VR Controller.",
                BotaoToolbar("e-outline e-info e-custom", "bar bar-ocorrencia", () => _navigation.NavigateTo("/EntradaDado/Ocorrencia/Gerencial", false, false), "Corrigir Ocorrência(s)"), Ocorrencia);
            // The lambda discards the `ValueTask` from `InvokeVoidAsync`, so the click handler
            // returns without waiting for the browser to open the window; this item alone is
            // aligned right.
            AddToolbarItem(builder, "Ajuda",
                BotaoToolbar("e-outline e-custom", "bar bar-ajuda", () => _js.InvokeVoidAsync("window.open", "https://ajuda.example/?docs=entrada-de-dados")), align: ItemAlign.Right);
        }

        /// <summary>
        /// `Visible` and `Align` are emitted only when a value is supplied, so omitting them leaves
        /// the toolbar item's own defaults in effect.
        /// </summary>
        private static void AddToolbarItem(RenderTreeBuilder builder, string tooltip, RenderFragment template, bool? visible = null, ItemAlign? align = null)
        {
            builder.OpenComponent<ToolbarItem>(0);
            builder.AddComponentParameter(1, "TooltipText", tooltip);
            if (visible.HasValue)
            {
                builder.AddComponentParameter(2, "Visible", visible.Value);
            }
            if (align.HasValue)
            {
                builder.AddComponentParameter(3, "Align", align.Value);
            }
            builder.AddAttribute(4, "Template", template);
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns a closure that builds an `SfButton`; wrapping the plain `Action` in an
        /// `EventCallback` bound to `this` makes the component re-render after each click. With
        /// `texto` null the button shows only its icon, as Voltar and Ajuda do.
        /// </summary>
        private RenderFragment BotaoToolbar(string cssClass, string iconCss, Action onClick, string? texto = null) => builder =>
        {
            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(0);
            builder.AddComponentParameter(1, "CssClass", cssClass);
            builder.AddComponentParameter(2, "IconCss", iconCss);
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            if (texto != null)
            {
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, texto)));
            }
            builder.CloseComponent();
        };

        /// <summary>
        /// Sets up multi-row selection, Excel-style filtering, the cell, select and deselect
        /// events, paging, the empty-grid message, the columns and a footer of totals.
        /// </summary>
        private void ConteudoGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridSelectionSettings>(0);
            builder.AddComponentParameter(1, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Row);
            builder.AddComponentParameter(2, "Type", Syncfusion.Blazor.Grids.SelectionType.Multiple);
            builder.CloseComponent();

            builder.OpenComponent<GridFilterSettings>(3);
            builder.AddComponentParameter(4, "Type", Syncfusion.Blazor.Grids.FilterType.Excel);
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<DadoGerencialOutputDTO>>(5);
            // Each rendered cell passes through `CustomizeCell`, which only acts on the
            // `PlanoContaId` column.
            builder.AddComponentParameter(6, "QueryCellInfo", EventCallback.Factory.Create<Syncfusion.Blazor.Grids.QueryCellInfoEventArgs<DadoGerencialOutputDTO>>(this, CustomizeCell));
            builder.AddComponentParameter(7, "RowSelected", EventCallback.Factory.Create<Syncfusion.Blazor.Grids.RowSelectEventArgs<DadoGerencialOutputDTO>>(this, GridRowSelect));
            builder.AddComponentParameter(8, "RowDeselected", EventCallback.Factory.Create<Syncfusion.Blazor.Grids.RowDeselectEventArgs<DadoGerencialOutputDTO>>(this, GridRowDeselect));
            builder.CloseComponent();

            builder.OpenComponent<GridPageSettings>(9);
            // 30 rows per page; the selection read by the handlers comes from the grid, not from
            // the current page's count.
            builder.AddComponentParameter(10, "PageSize", 30);
            builder.CloseComponent();

            builder.OpenComponent<GridTemplates>(11);
            builder.AddAttribute(12, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => content =>
                content.AddMarkupContent(13, "<div class=\"grid-no-data\">Não há dados para exibir</div>")));
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(14);
            builder.AddAttribute(15, "ChildContent", (RenderFragment)Colunas);
            builder.CloseComponent();

            builder.OpenComponent<GridAggregates>(16);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(aggregates =>
            {
                aggregates.OpenComponent<GridAggregate>(18);
                aggregates.AddAttribute(19, "ChildContent", (RenderFragment)(aggregate =>
                {
                    aggregate.OpenComponent<GridAggregateColumns>(20);
                    aggregate.AddAttribute(21, "ChildContent", (RenderFragment)(colunas =>
                    {
                        // The Count of `Item` uses format d4, so 7 rows display as 0007; the four
                        // money columns are summed with two decimals.
                        AddTotal(colunas, "Item", AggregateType.Count, "d4");
                        AddTotal(colunas, "ValorParcela", AggregateType.Sum, "n2");
                        AddTotal(colunas, "ValorAcrescimo", AggregateType.Sum, "n2");
                        AddTotal(colunas, "ValorAbatimento", AggregateType.Sum, "n2");
                        AddTotal(colunas, "ValorLiquido", AggregateType.Sum, "n2");
                    }));
                    aggregate.CloseComponent();
                }));
                aggregates.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The checkbox column comes first and drives multiple selection; `Item` is marked as the
        /// primary key so the grid can tell selected records apart.
        /// </summary>
        private void Colunas(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(100);
            builder.AddComponentParameter(101, "Type", ColumnType.CheckBox);
            builder.AddComponentParameter(102, "Width", "50");
            builder.AddComponentParameter(103, "HeaderTextAlign", TextAlign.Center);
            builder.AddComponentParameter(104, "TextAlign", TextAlign.Center);
            builder.CloseComponent();

            // Format d6 pads the key, so `Item` 42 shows as 000042; this column can be sorted but
            // not filtered.
            AddColuna(builder, "Item", "Item", "80", TextAlign.Center, "d6", filtrar: false, chave: true);

            // Entrada is built inline rather than through `AddColuna` because it needs a custom
            // cell template and a custom filter template.
            builder.OpenComponent<GridColumn>(110);
            builder.AddComponentParameter(111, "Field", "Entrada");
            builder.AddComponentParameter(112, "HeaderText", "Entrada");
            builder.AddComponentParameter(113, "Width", "70");
            builder.AddComponentParameter(114, "HeaderTextAlign", TextAlign.Center);
            builder.AddComponentParameter(115, "TextAlign", TextAlign.Center);
            builder.AddComponentParameter(116, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Equal });
            // The context arrives as `object` and is cast to the DTO before its `Entrada` value is
            // handed to `MarkupHtml.EntradaIcon` for display.
            builder.AddAttribute(117, "Template", (RenderFragment<object>)(context => content =>
                content.AddContent(118, MarkupHtml.EntradaIcon((context as DadoGerencialOutputDTO).Entrada))));
            // The filter context is cast to `PredicateModel<string>` so that `FiltroEntrada` can
            // write the chosen value straight into the grid's filter predicate.
            builder.AddAttribute(119, "FilterTemplate", (RenderFragment<object>)(context => content =>
                FiltroEntrada(content, context as PredicateModel<string>)));
            builder.CloseComponent();

            // Rows with a null `PlanoContaId` get a highlighted cell in this column; `Filtrar`
            // raises `Ocorrencia` under the same condition.
            AddColuna(builder, "PlanoContaId", "ID", "60", TextAlign.Center, filtro: Syncfusion.Blazor.Operator.Equal);
            AddColuna(builder, "PlanoConta", "Plano de Conta", "200", filtro: Syncfusion.Blazor.Operator.Contains, tipoFiltro: Syncfusion.Blazor.Grids.FilterType.CheckBox);
            AddColuna(builder, "Origem", "Origem", "90", filtro: Syncfusion.Blazor.Operator.Equal, tipoFiltro: Syncfusion.Blazor.Grids.FilterType.CheckBox);
            AddColuna(builder, "PessoaId", "ID", "60", TextAlign.Center, filtro: Syncfusion.Blazor.Operator.Equal);
            AddColuna(builder, "Nome", "Cliente/Fornec.", "180", filtro: Syncfusion.Blazor.Operator.Contains, tipoFiltro: Syncfusion.Blazor.Grids.FilterType.CheckBox);
            AddColuna(builder, "HistoricoId", "ID", "60", TextAlign.Center, filtro: Syncfusion.Blazor.Operator.Equal);
            AddColuna(builder, "Descricao", "Histórico", "180", filtro: Syncfusion.Blazor.Operator.Contains, tipoFiltro: Syncfusion.Blazor.Grids.FilterType.CheckBox);
            AddColuna(builder, "NumeroDocumento", "Nro.Doc.", "90", filtro: Syncfusion.Blazor.Operator.Contains);
            // Dates display as day/month/year.
            AddColuna(builder, "DataEmissao", "Dt.Emissão", "100", TextAlign.Center, "dd/MM/yyyy");
            AddColuna(builder, "ValorParcela", "Vlr.Parcela", "120", TextAlign.Right, "n2", filtrar: false);
            AddColuna(builder, "ValorAcrescimo", "Vlr.Acres.", "120", TextAlign.Right, "n2", filtrar: false);
            AddColuna(builder, "ValorAbatimento", "Vlr.Abat.", "120", TextAlign.Right, "n2", filtrar: false);
            AddColuna(builder, "ValorLiquido", "Vlr.Líquido", "120", TextAlign.Right, "n2", filtrar: false);
            // Free-text notes can be neither filtered nor sorted.
            AddColuna(builder, "Observacao", "Observação", "200", filtrar: false, ordenar: false);
        }

        /// <summary>
        /// Only the options a caller supplies are emitted; everything else keeps the grid's
        /// defaults. When `textAlign` is given, the header is always centered and only the cells
        /// take the given alignment. For example, `ValorParcela` with Right and n2 gets a centered
        /// header, right-aligned values with two decimals, and no filter. `tipoFiltro` is used only
        /// together with `filtro`.
        /// </summary>
        private static void AddColuna(RenderTreeBuilder builder, string field, string headerText, string width,
            TextAlign? textAlign = null, string? format = null, Syncfusion.Blazor.Operator? filtro = null,
            Syncfusion.Blazor.Grids.FilterType? tipoFiltro = null, bool filtrar = true, bool ordenar = true, bool chave = false)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "HeaderText", headerText);
            builder.AddComponentParameter(3, "Width", width);
            if (chave)
            {
                builder.AddComponentParameter(4, "IsPrimaryKey", true);
            }
            if (textAlign.HasValue)
            {
                builder.AddComponentParameter(5, "HeaderTextAlign", TextAlign.Center);
                builder.AddComponentParameter(6, "TextAlign", textAlign.Value);
            }
            if (format != null)
            {
                builder.AddComponentParameter(7, "Format", format);
            }
            if (filtro.HasValue)
            {
                // `Type` stays null when no `tipoFiltro` is passed, as for the ID and
                // document-number columns.
                builder.AddComponentParameter(8, "FilterSettings", new FilterSettings { Operator = filtro, Type = tipoFiltro });
            }
            if (!filtrar)
            {
                builder.AddComponentParameter(9, "AllowFiltering", false);
            }
            if (!ordenar)
            {
                builder.AddComponentParameter(10, "AllowSorting", false);
            }
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds one footer aggregate; the field name must match a column field for the total to
        /// line up under it.
        /// </summary>
        private static void AddTotal(RenderTreeBuilder builder, string field, AggregateType tipo, string format)
        {
            builder.OpenComponent<GridAggregateColumn>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "Type", tipo);
            builder.AddComponentParameter(3, "Format", format);
            builder.CloseComponent();
        }

        /// <summary>
        /// Two-way binds the dropdown to the filter predicate. `ValueChanged` writes the choice
        /// back into `filtro.Value`, and `ValueExpression` gives Blazor the bound expression that
        /// the `Value`/`ValueChanged` pattern expects. The items come from `DataEntrada`, using
        /// their `Id` as the value and their `Descricao` as the text.
        /// </summary>
        private void FiltroEntrada(RenderTreeBuilder builder, PredicateModel<string> filtro)
        {
            builder.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<string, EntradaDadoAuxiliaryData>>(0);
            builder.AddComponentParameter(1, "Placeholder", "Entrada");
            builder.AddComponentParameter(2, "ID", "Entrada");
            builder.AddComponentParameter(3, "DataSource", DataEntrada);
            builder.AddComponentParameter(4, "Value", filtro.Value);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => filtro.Value = valor));
            builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => filtro.Value));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(8);
                content.AddComponentParameter(9, "Value", "Id");
                content.AddComponentParameter(10, "Text", "Descricao");
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Blazor renders once the first await yields, so the progress bar is visible while the
        /// rows load; the `finally` clears it for the render that follows completion. `Filtrar`
        /// catches its own errors, so this handler's catch covers the steps outside it.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;
                DataEntrada = EntradaDadoAuxiliaryData.Entrada();
                await Filtrar();
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }

        /// <summary>
        /// Adds the light-red-fill class only to `PlanoContaId` cells whose value is null; all
        /// other cells keep their default styling.
        /// </summary>
        private void CustomizeCell(Syncfusion.Blazor.Grids.QueryCellInfoEventArgs<DadoGerencialOutputDTO> args)
        {
            if (args.Column.Field == "PlanoContaId")
            {
                if (args.Data.PlanoContaId == null)
                {
                    args.Cell.AddClass(new string[] { "light-red-fill" });
                }
            }
        }

        /// <summary>
        /// Re-reads the whole selection from the grid instead of adding the row in `args`, so
        /// checkbox select-all and multi-select leave the list matching the grid.
        /// </summary>
        private async Task GridRowSelect(Syncfusion.Blazor.Grids.RowSelectEventArgs<DadoGerencialOutputDTO> args)
        {
            SelectedDataItens = await Grid.GetSelectedRecordsAsync();
        }

        /// <summary>
        /// Uses the same full re-read as selection, so a deselected row drops out of the list.
        /// </summary>
        private async Task GridRowDeselect(Syncfusion.Blazor.Grids.RowDeselectEventArgs<DadoGerencialOutputDTO> args)
        {
            SelectedDataItens = await Grid.GetSelectedRecordsAsync();
        }

        /// <summary>
        /// Fetches the rows for `Id`. On success it replaces `Data` and recomputes `Ocorrencia`; on
        /// failure it shows a toast whose title and level come from the status code, with an empty
        /// title when none maps. Exceptions become toasts as well, so callers carry on after this
        /// method returns.
        /// </summary>
        private async Task Filtrar()
        {
            try
            {
                var response = await _entradaDadoApiService.GetGerencialAsync(Id);

                if (response.IsSuccess)
                {
                    Data = response.Value;

                    // For example, with 3 rows of which one has a null `PlanoContaId`, the count
                    // is 1, so the occurrence button appears.
                    if (Data.Where(x => x.PlanoContaId == null).Count() > 0)
                    {
                        Ocorrencia = true;
                    }
                    else
                    {
                        Ocorrencia = false;
                    }
                }
                else
                {
                    _notificationAppService.ShowToast(response.StatusCode.CodeInTitle() ?? "", response.Message, response.StatusCode.CodeInToastLevel());
                }
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Error);
            }
        }

        private void BtDigitarClick()
        {
            try
            {
                // `Periodo` is written as yyyy-MM-dd so that the target route's date segment can
                // be parsed back.
                _navigation.NavigateTo($"/EntradaDado/Gerencial/Digitar/{Id}/{LojaId}/{NumeroLoja}/{Periodo.ToString("yyyy-MM-dd")}", false, false);
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtDigitarClick", EToastLevel.Error);
            }
        }

        /// <summary>
        /// Returns true only when exactly one row is selected; both zero and several rows hide
        /// Alterar.
        /// </summary>
        private Boolean VisualizarBtAlterar()
        {
            if (SelectedDataItens.Count == 0 || SelectedDataItens.Count > 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reading index 0 depends on `VisualizarBtAlterar` keeping the button hidden unless
        /// exactly one row is selected; the selected row's `Item` becomes the second route segment.
        /// </summary>
        private void BtAlterarClick()
        {
            _navigation.NavigateTo($"/EntradaDado/Gerencial/Alterar/{Id}/{SelectedDataItens[0].Item}/{NumeroLoja}/{Periodo.ToString("yyyy-MM-dd")}", false, false);
        }

        private void BtImportarClick()
        {
            try
            {
                // Same route shape as Digitar, with `LojaId` and the period carried to the import
                // page.
                _navigation.NavigateTo($"/EntradaDado/Gerencial/Importar/{Id}/{LojaId}/{NumeroLoja}/{Periodo.ToString("yyyy-MM-dd")}", false, false);
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtImportar", EToastLevel.Error);
            }
        }

        /// <summary>
        /// Deletes the selected rows one at a time, one API call per row, showing a toast for each
        /// result. A failed result does not stop the remaining rows; only an exception does.
        /// Afterwards the grid data is reloaded and the selection list emptied, and the dialog is
        /// hidden in every case.
        /// </summary>
        private async Task BtExcluirConfirmarClick()
        {
            try
            {
                foreach (var itemSelecionado in SelectedDataItens)
                {
                    // The row's own `EntradaDadoId` and `Item` identify it, together with the
                    // fixed third argument "E".
                    var result = await _entradaDadoApiService.DeleteAsync(itemSelecionado.EntradaDadoId, itemSelecionado.Item, "E");

                    if (result.IsSuccess)
                    {
                        _notificationAppService.ShowToast("Sucesso", result.Message, EToastLevel.Success);
                    }
                    else
                    {
                        _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "", result.Message, result.StatusCode.CodeInToastLevel());
                    }
                };

                //Filtrar
                await Filtrar();

                //Limpar seleção
                SelectedDataItens.Clear();
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtExcluirConfirmarClick", EToastLevel.Error);
            }
            finally
            {
                // Runs after a success or an exception alike, so the dialog never stays open after
                // a confirmation.
                DgExcluir.Ocultar();
            }
        }

        /// <summary>
        /// Cancelling only hides the dialog; the selection and data stay as they were.
        /// </summary>
        private void BtExcluirCancelarClick()
        {
            DgExcluir.Ocultar();
        }
    }
}

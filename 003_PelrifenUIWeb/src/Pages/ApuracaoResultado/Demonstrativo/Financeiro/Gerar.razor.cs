/*
 * Blazor page that lists data-entry records for the stores returned by the company service and
 * lets the user pick rows in a grid. For each picked row it posts a financial statement, then
 * returns to the listing page. The markup is built by hand in BuildRenderTree and its helper
 * fragments, all of which read the component's fields on each render. OnInitializedAsync fills
 * DataLoja first and then Data, because the record query is filtered by the store ids. Grid row
 * events keep SelectedDataItens in step with the grid, and on valid submit BtGerarClick runs
 * ValidarCustom before posting. The progressBar flag shows the progress indicator and disables the
 * submit button while loading or posting.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using System.Linq.Expressions;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.Demonstrativo.Financeiro;

/// <summary>
/// The Roles string is comma-separated, so a user in either the Admin or the ApuracaoEditar role
/// can open this route.
/// </summary>
[Authorize(Roles = "Admin, ApuracaoEditar")]
[Route("/Demonstrativo/Financeiro/Gerar")]
public class Gerar : ComponentBase
{
    #region Injections

    [Inject] private IEmpresaApiService _empresaApiService { get; set; } = default!;
    [Inject] private IDemonstrativoFinanceiroApiService _demonstraticoFinanceiroApiService { get; set; } = default!;
    [Inject] private IEntradaDadoApiService _entradaDadoApiService { get; set; } = default!;
    [Inject] private NotificationAppService _notificationAppService { get; set; } = default!;
    [Inject] private NavigationManager _navigation { get; set; } = default!;
    #endregion

    /// <summary>
    /// Serves as the EditForm model. Only Observacao is edited on this page, and LojaId is used
    /// solely as the field the selection error is shown against.
    /// </summary>
    private DemonstrativoFinanceiro demonstrativoFinanceiro = new DemonstrativoFinanceiro();

    /// <summary>
    /// Stays null until the record request succeeds, so on the first render and after a failed load
    /// the grid receives no data source and shows the empty-record template.
    /// </summary>
    private List<EntradaDadoOutputDTO> Data { get; set; } = default!;
    private IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; } = default!;
    private SfGrid<EntradaDadoOutputDTO> Grid = default!;
    private List<EntradaDadoOutputDTO> SelectedDataItens { get; set; } = new List<EntradaDadoOutputDTO>();

    /// <summary>
    /// Shared busy flag read by the ProgressBar and by the submit button's Disabled parameter. It
    /// is set and cleared by both OnInitializedAsync and BtGerarClick.
    /// </summary>
    private bool progressBar = false;

    #region Layout

    /// <summary>
    /// Sequence numbers passed to the builder must stay constant literals that are unique within
    /// each builder, because Blazor diffs renders by them. Nested fragments begin again at 0 since
    /// each fragment has its own sequence.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Demonstrativo Financeiro | <b>Gerar</b></span></div>\n\n");

        builder.OpenComponent<ProgressBar>(1);
        builder.AddComponentParameter(2, "Exibir", progressBar);
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "container mt-3");
        builder.OpenComponent<EditForm>(5);
        builder.AddComponentParameter(6, "Model", demonstrativoFinanceiro);
        builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, BtGerarClick));
        // The EditContext argument is ignored; the lambda just returns the RenderFormulario method
        // as the form's content.
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormulario));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderFormulario(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CustomValidation>(0);
        // The reference is only assigned after the form first renders. Until then customValidation
        // is null, which is why ValidarCustom reaches it through the null-conditional operator.
        builder.AddComponentReferenceCapture(1, valor => customValidation = (CustomValidation)valor);
        builder.CloseComponent();
        builder.OpenComponent<DataAnnotationsValidator>(2);
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "row");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "col-md-12");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "card");
        builder.AddMarkupContent(9, "<div class=\"card-header\">\n                        Dados\n                    </div>\n                    ");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "card-body");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "row");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "col-12");
        builder.OpenComponent<SfGrid<EntradaDadoOutputDTO>>(16);
        builder.AddComponentParameter(17, "DataSource", Data);
        builder.AddComponentParameter(18, "Height", "300px");
        builder.AddComponentParameter(19, "Width", "100%");
        builder.AddComponentParameter(20, "AllowPaging", false);
        builder.AddComponentParameter(21, "AllowSorting", true);
        builder.AddComponentParameter(22, "AllowFiltering", true);
        builder.AddComponentParameter(23, "AllowResizing", true);
        builder.AddComponentParameter(24, "AllowSelection", true);
        builder.AddComponentParameter(25, "AllowTextWrap", true);
        builder.AddComponentParameter(26, "ChildContent", (RenderFragment)RenderConfiguracaoGrid);
        // Captures the grid instance so GridRowSelect and GridRowDeselect can query its current
        // selection. Row events can only fire after this capture has happened.
        builder.AddComponentReferenceCapture(27, valor => Grid = (SfGrid<EntradaDadoOutputDTO>)valor);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "col-12 mt-2");
        builder.OpenComponent<ValidationMessage<int>>(30);
        // Bound to LojaId so that it shows the "Selecione um registro." error, which ValidarCustom
        // raises under the key "LojaId", just below the grid.
        builder.AddComponentParameter(31, "For", (Expression<Func<int>>)(() => demonstrativoFinanceiro.LojaId));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "col-12 mt-2");
        builder.OpenComponent<SfTextBox>(34);
        builder.AddComponentParameter(35, "Type", InputType.Text);
        builder.AddComponentParameter(36, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(37, "Placeholder", "Observação:");
        // Value, ValueChanged and ValueExpression together form the two-way binding.
        // ValueExpression tells the EditForm which model field this input belongs to so that
        // validation can target it.
        builder.AddComponentParameter(38, "Value", demonstrativoFinanceiro.Observacao);
        builder.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<string>(this, (string valor) =>
        {
            demonstrativoFinanceiro.Observacao = valor;
        }));
        builder.AddComponentParameter(40, "ValueExpression", (Expression<Func<string>>)(() => demonstrativoFinanceiro.Observacao));
        builder.CloseComponent();
        builder.OpenComponent<ValidationMessage<string>>(41);
        builder.AddComponentParameter(42, "For", (Expression<Func<string>>)(() => demonstrativoFinanceiro.Observacao));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "col-md-12 mt-2 mb-2");
        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "card");
        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "card-footer");
        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "row row-cols-auto d-flex flex-row-reverse");
        builder.OpenElement(51, "div");

        builder.OpenComponent<SfButton>(52);
        builder.AddComponentParameter(53, "type", "submit");
        builder.AddComponentParameter(54, "CssClass", "e-primary");
        builder.AddComponentParameter(55, "IconCss", "icon-btn icon-btn-gerar");
        // Disabling the submit button while progressBar is true stops a second click from starting
        // another posting loop during the awaits in BtGerarClick.
        builder.AddComponentParameter(56, "Disabled", progressBar);
        builder.AddComponentParameter(57, "ChildContent", (RenderFragment)(conteudo => conteudo.AddContent(0, "Gerar")));
        builder.CloseComponent();
        builder.AddMarkupContent(58, "\n                                ");
        builder.OpenComponent<SfButton>(59);
        builder.AddComponentParameter(60, "type", "reset");
        builder.AddComponentParameter(61, "CssClass", "e-secundary");
        builder.AddComponentParameter(62, "IconCss", "icon-btn icon-btn-cancelar");
        // The reset button leaves the page without submitting. Passing false means the navigation
        // happens inside the app instead of forcing a full page reload.
        builder.AddComponentParameter(63, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Demonstrativo/Financeiro", false)));
        builder.AddComponentParameter(64, "ChildContent", (RenderFragment)(conteudo => conteudo.AddContent(0, "Cancelar")));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderConfiguracaoGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridSelectionSettings>(0);
        // Row mode with multiple selection, together with the checkbox column, lets several
        // records be picked for one submit.
        builder.AddComponentParameter(1, "Mode", SelectionMode.Row);
        builder.AddComponentParameter(2, "Type", SelectionType.Multiple);
        builder.CloseComponent();

        builder.OpenComponent<GridFilterSettings>(3);
        builder.AddComponentParameter(4, "Type", FilterType.Excel);
        builder.CloseComponent();

        builder.OpenComponent<GridEvents<EntradaDadoOutputDTO>>(5);
        builder.AddComponentParameter(6, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<EntradaDadoOutputDTO>>(this, GridRowSelect));
        builder.AddComponentParameter(7, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<EntradaDadoOutputDTO>>(this, GridRowDeselect));
        builder.CloseComponent();

        builder.OpenComponent<GridTemplates>(8);
        builder.AddComponentParameter(9, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(contexto => conteudo =>
            conteudo.AddMarkupContent(0, "<div class=\"grid-no-data\">Não há dados para exibir</div>")));
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(10);
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)RenderColunasGrid);
        builder.CloseComponent();

        builder.OpenComponent<GridAggregates>(12);
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)RenderAgregadosGrid);
        builder.CloseComponent();
    }

    private void RenderColunasGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Type", ColumnType.CheckBox);
        builder.AddComponentParameter(2, "Width", "50");
        builder.AddComponentParameter(3, "HeaderTextAlign", TextAlign.Center);
        builder.AddComponentParameter(4, "TextAlign", TextAlign.Center);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(5);
        builder.AddComponentParameter(6, "Field", "Id");
        builder.AddComponentParameter(7, "IsPrimaryKey", true);
        builder.AddComponentParameter(8, "HeaderText", "ID");
        // The d10 format zero-pads the id to ten digits, so an id of 42 is displayed as
        // 0000000042.
        builder.AddComponentParameter(9, "Format", "d10");
        builder.AddComponentParameter(10, "Width", "90");
        builder.AddComponentParameter(11, "HeaderTextAlign", TextAlign.Center);
        builder.AddComponentParameter(12, "TextAlign", TextAlign.Center);
        builder.AddComponentParameter(13, "AllowFiltering", false);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(14);
        builder.AddComponentParameter(15, "Field", "NumeroLoja");
        builder.AddComponentParameter(16, "HeaderText", "Loja");
        builder.AddComponentParameter(17, "Width", "80");
        builder.AddComponentParameter(18, "HeaderTextAlign", TextAlign.Center);
        builder.AddComponentParameter(19, "TextAlign", TextAlign.Center);
        // The Contains operator makes a filter entry such as 12 match any store number that
        // includes those digits.
        builder.AddComponentParameter(20, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(21);
        builder.AddComponentParameter(22, "Field", "Periodo");
        builder.AddComponentParameter(23, "HeaderText", "Período");
        builder.AddComponentParameter(24, "Format", "MM/yyyy");
        builder.AddComponentParameter(25, "Width", "80");
        builder.AddComponentParameter(26, "HeaderTextAlign", TextAlign.Center);
        builder.AddComponentParameter(27, "TextAlign", TextAlign.Center);
        builder.AddComponentParameter(28, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(29);
        builder.AddComponentParameter(30, "Field", "Registro");
        builder.AddComponentParameter(31, "HeaderText", "Registro(s)");
        // The d6 format pads the record count to six digits, so 35 is displayed as 000035.
        builder.AddComponentParameter(32, "Format", "d6");
        builder.AddComponentParameter(33, "Width", "100");
        builder.AddComponentParameter(34, "HeaderTextAlign", TextAlign.Center);
        builder.AddComponentParameter(35, "TextAlign", TextAlign.Center);
        builder.AddComponentParameter(36, "AllowFiltering", false);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(37);
        builder.AddComponentParameter(38, "Field", "DataSync");
        builder.AddComponentParameter(39, "HeaderText", "Data/Hora Importação");
        builder.AddComponentParameter(40, "Format", "dd/MM/yyyy HH:mm:ss");
        builder.AddComponentParameter(41, "Width", "180");
        builder.AddComponentParameter(42, "HeaderTextAlign", TextAlign.Center);
        builder.AddComponentParameter(43, "TextAlign", TextAlign.Center);
        builder.AddComponentParameter(44, "AllowFiltering", false);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(45);
        builder.AddComponentParameter(46, "Field", "Observacao");
        builder.AddComponentParameter(47, "HeaderText", "Observação");
        builder.AddComponentParameter(48, "Width", "200");
        builder.AddComponentParameter(49, "AllowFiltering", false);
        builder.CloseComponent();
    }

    private void RenderAgregadosGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridAggregate>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(agregado =>
        {
            agregado.OpenComponent<GridAggregateColumns>(0);
            agregado.AddComponentParameter(1, "ChildContent", (RenderFragment)(colunas =>
            {
                colunas.OpenComponent<GridAggregateColumn>(0);
                colunas.AddComponentParameter(1, "Field", "Id");
                // Counting Id gives the number of rows shown, and summing Registro in the next
                // column totals their records. For rows with 10 and 25 records, the footer shows
                // 0002 and 0035 in the d4 format.
                colunas.AddComponentParameter(2, "Type", AggregateType.Count);
                colunas.AddComponentParameter(3, "Format", "d4");
                colunas.CloseComponent();

                colunas.OpenComponent<GridAggregateColumn>(4);
                colunas.AddComponentParameter(5, "Field", "Registro");
                colunas.AddComponentParameter(6, "Type", AggregateType.Sum);
                colunas.AddComponentParameter(7, "Format", "d4");
                colunas.CloseComponent();
            }));
            agregado.CloseComponent();
        }));
        builder.CloseComponent();
    }
    #endregion

    /// <summary>
    /// Runs once when the component starts. Blazor re-renders at the first incomplete await, so the
    /// progress bar set below becomes visible while the requests are pending.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;
            #region Filtro de Lojas
            // The store list is loaded first because its LojaId values are the filter passed to
            // the record query below. If this call succeeds, DataLoja holds its value.
            var empresaOutputDTO = await _empresaApiService.GetAsync("A", true);

            if (empresaOutputDTO.IsSuccess)
            {
                DataLoja = empresaOutputDTO.Value!;
            }
            else
                _notificationAppService.ShowToast($"Status Code: {empresaOutputDTO.StatusCode}", empresaOutputDTO.Message,
                Conversion.CodeInToastLevel(empresaOutputDTO.StatusCode));
            #endregion

            // Sends every store id from DataLoja along with the two code arguments. The result
            // fills the grid through Data.
            var entradaDadoOutputDTO = await _entradaDadoApiService.GetAsync(this.DataLoja.Select(x => x.LojaId).ToList(), "F",
                "A");

            if (entradaDadoOutputDTO.IsSuccess)
                Data = entradaDadoOutputDTO.Value!.ToList();
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(entradaDadoOutputDTO.StatusCode) ?? "", entradaDadoOutputDTO.Message,
                    Conversion.CodeInToastLevel(entradaDadoOutputDTO.StatusCode));

        }
        catch (Exception ex)
        {
            // The toast text is HTML that joins the message and the inner exception with line
            // breaks. The Evento label names the method that failed.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.Error);
        }
        finally
        {
            // Runs on success, on failure and after an exception, so the page never stays stuck in
            // the busy state after loading.
            progressBar = false;
        }
    }

    public async Task GridRowSelect(RowSelectEventArgs<EntradaDadoOutputDTO> args)
    {
        // The whole selection is read back from the grid instead of being updated from the event
        // arguments. Replacing the list each time keeps it equal to the grid's current selection.
        SelectedDataItens = await Grid.GetSelectedRecordsAsync();
    }
    public async Task GridRowDeselect(RowDeselectEventArgs<EntradaDadoOutputDTO> args)
    {
        SelectedDataItens = await Grid.GetSelectedRecordsAsync();
    }

    #region Validação

    private CustomValidation? customValidation;

    /// <summary>
    /// Returns true only when at least one row is selected. It returns false when the selection is
    /// null or empty, and also when an exception is caught and shown as a toast.
    /// </summary>
    private bool ValidarCustom()
    {
        try
        {
            // Clears errors from any earlier submit first, so a message does not stay on screen
            // after the user has selected a row.
            customValidation?.ClearErrors();
            var errors = new Dictionary<string, List<string>>();

            if (this.SelectedDataItens == null || this.SelectedDataItens.Count == 0)
            {
                // The key must match the LojaId field used by the ValidationMessage under the
                // grid, or the error will have nowhere to appear.
                errors.Add("LojaId", new List<string> { "Selecione um registro." });
            }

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
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", Domain.Enums.EToastLevel.Error);
        }
        return false;
    }
    #endregion

    /// <summary>
    /// OnValidSubmit calls this only after the DataAnnotations rules pass. ValidarCustom then
    /// checks the selection. Each selected row is posted in turn, and each post is awaited before
    /// the next one starts.
    /// </summary>
    private async Task BtGerarClick()
    {
        try
        {
            this.progressBar = true;

            if (ValidarCustom())
            {
                // A single instance is used for the whole loop. Each field listed below is
                // overwritten from the current item before that item is posted.
                Pelrifen.Domain.Entities.EntradaDado entradaDado=new Pelrifen.Domain.Entities.EntradaDado();

                foreach (var item in SelectedDataItens)
                {
                    entradaDado.EmpresaId = item.EmpresaId;
                    entradaDado.LojaId = item.LojaId;
                    entradaDado.Id = item.Id;
                    entradaDado.Periodo= item.Periodo;
                    entradaDado.Layout = item.Layout;
                    entradaDado.Status = item.Status;

                    // Every posted record receives the same observation typed into the form, not
                    // the observation shown in the grid row.
                    entradaDado.Observacao = demonstrativoFinanceiro.Observacao;

                    entradaDado.DataSync = item.DataSync;

                    var apiResposta = await _demonstraticoFinanceiroApiService.PostAsync(entradaDado);

                    // Each row gets its own toast. A failed post only shows its message, and the
                    // loop goes on with the remaining rows.
                    if (apiResposta.IsSuccess == true)
                        _notificationAppService.ShowToast("Sucesso", apiResposta.Message, Domain.Enums.EToastLevel.Success);
                    else
                        _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResposta.StatusCode) ?? "", apiResposta.Message,
                                Conversion.CodeInToastLevel(apiResposta.StatusCode));
                }

                // This is reached once the loop finishes, whether or not individual posts failed.
                // An exception thrown mid-loop skips the remaining rows and this navigation, and
                // goes to the error toast instead.
                _navigation.NavigateTo("/Demonstrativo/Financeiro", false);
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtGerarClick", Domain.Enums.EToastLevel.Error);
        }
        finally
        {
            // Clearing the flag here re-enables the submit button whether validation failed,
            // posting finished or an exception occurred.
            this.progressBar = false;
        }
    }
}

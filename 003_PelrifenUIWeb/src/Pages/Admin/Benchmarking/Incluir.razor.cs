/*
 * Blazor page, restricted to the SysAdmin role, for creating a benchmarking record; it builds its
 * markup by hand in BuildRenderTree, where helper methods supply the field, grid and button
 * fragments. On initialization it loads the states list, and picking a state in ChangeEstado can
 * fill and enable the municipality combo. Rows entered in the editable grid live in the Data list.
 * On a valid submit, BtSalvarClick copies that list into the benchmarking entity, posts it, and
 * returns to the listing on success. The shared progressBar flag is set around every API call; it
 * drives the progress indicator and disables the Save button meanwhile.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;

namespace Pelrifen.UI.Web.Pages.Admin.Benchmarking;

/// <summary>
/// Only users in the SysAdmin role can reach this route; others are rejected by the authorization
/// layer before the component runs.
/// </summary>
[Authorize(Roles = "SysAdmin")]
[Route("/Admin/Benchmarking/Incluir")]
public class Incluir : ComponentBase
{
    /// <summary>
    /// The injected properties are filled by the framework before any lifecycle method runs, so the
    /// null! initializers only silence nullable warnings.
    /// </summary>
    [Inject]
    ILocalidadeApiService _localidadeApiService { get; set; } = null!;
    [Inject]
    IBenchmarkingApiService _benchmarkingApiService { get; set; } = null!;
    [Inject]
    NotificationAppService _notificationAppService { get; set; } = null!;
    [Inject]
    NavigationManager _navigation { get; set; } = null!;

    /// <summary>
    /// True while an API call is pending; read during rendering for both the ProgressBar Exibir
    /// parameter and the Save button's Disabled state.
    /// </summary>
    private bool progressBar;
    /// <summary>
    /// Assigned by the component reference capture in BuildGrid once the grid has rendered, so it
    /// is null before the first render.
    /// </summary>
    private Syncfusion.Blazor.Grids.SfGrid<BenchmarkingItem> Grid;
    private IEnumerable<Estado>? DataEstado { get; set; }
    /// <summary>
    /// Set by ChangeEstado and passed as the municipality combo's Enabled parameter.
    /// </summary>
    private bool EnableMunicipioDropDown;
    private IEnumerable<Municipio>? DataMunicipio { get; set; }
    /// <summary>
    /// Serves as the EditForm model; each input writes straight into it through its ValueChanged
    /// callback.
    /// </summary>
    private Pelrifen.Domain.Entities.Benchmarking benchmarking = new();
    /// <summary>
    /// The grid's DataSource; rows added, edited or deleted in the grid end up here, and
    /// BtSalvarClick attaches this list to the entity on save.
    /// </summary>
    private List<BenchmarkingItem> Data { get; set; } = new();

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer can diff frames between renders; keep
    /// them unique and constant when adding elements.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Admin | Benchmarking | <b>Incluir</b></span></div>\n\n");

        builder.OpenComponent<ProgressBar>(1);
        builder.AddComponentParameter(2, "Exibir", progressBar);
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "container mt-3");
        builder.OpenComponent<EditForm>(5);
        builder.AddComponentParameter(6, "Model", benchmarking);
        // OnValidSubmit fires only after the DataAnnotationsValidator inside the form passes, so
        // BtSalvarClick never runs with invalid field data.
        builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(BtSalvarClick)));
        // The EditContext argument is ignored; the form body is the BuildFormulario method group,
        // used as a RenderFragment.
        builder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormulario));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Lays out the validator, the field card, the grid and the button footer. Each helper is added
    /// as its own fragment, so its sequence numbers start again at 0 without clashing with these.
    /// </summary>
    private void BuildFormulario(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataAnnotationsValidator>(0);
        builder.CloseComponent();

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "row");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "col-12");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "card");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "card-body");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "row");
        // BuildCampos is passed as a RenderFragment and runs inside this row div, so its columns
        // share one Bootstrap row.
        builder.AddContent(11, BuildCampos);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "col-12 mt-2 mb-2");
        builder.AddContent(14, BuildGrid);
        builder.CloseElement();

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "col-12 mt-2 mb-2");
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "card");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "card-footer");
        builder.OpenElement(21, "div");
        // flex-row-reverse shows the buttons right-aligned and in reverse order, so Salvar sits on
        // the far right.
        builder.AddAttribute(22, "class", "row row-cols-auto d-flex flex-row-reverse");
        builder.OpenElement(23, "div");
        builder.AddContent(24, BuildBotoes);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildCampos(RenderTreeBuilder builder)
    {
        // Descrição
        builder.OpenElement(0, "div");
        // The Value, ValueChanged and ValueExpression trio is two-way binding; ValueExpression
        // lets the EditContext and the ValidationMessage below find the Descricao field.
        builder.AddAttribute(1, "class", "col-12 col-lg-6 mt-2");
        builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(2);
        builder.AddComponentParameter(3, "Type", Syncfusion.Blazor.Inputs.InputType.Text);
        builder.AddComponentParameter(4, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
        builder.AddComponentParameter(5, "Placeholder", "Descrição:*");
        builder.AddComponentParameter(6, "Value", benchmarking.Descricao);
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => benchmarking.Descricao = value));
        builder.AddComponentParameter(8, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => benchmarking.Descricao));
        builder.CloseComponent();
        builder.OpenComponent<ValidationMessage<string>>(9);
        builder.AddComponentParameter(10, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => benchmarking.Descricao));
        builder.CloseComponent();
        builder.CloseElement();

        // Estado
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "col-12 col-lg-3 mt-2");
        // The combo's value is the nullable state Id, so clearing it yields null; the field
        // settings below map display text to Nome and value to Id.
        builder.OpenComponent<SfComboBox<int?, Estado>>(13);
        builder.AddComponentParameter(14, "DataSource", DataEstado);
        builder.AddComponentParameter(15, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
        builder.AddComponentParameter(16, "Placeholder", "Estado:");
        builder.AddComponentParameter(17, "Value", benchmarking.EstadoId);
        builder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => benchmarking.EstadoId = value));
        builder.AddComponentParameter(19, "ValueExpression", (System.Linq.Expressions.Expression<Func<int?>>)(() => benchmarking.EstadoId));
        builder.AddAttribute(20, "ChildContent", (RenderFragment)(estadoBuilder =>
        {
            estadoBuilder.OpenComponent<ComboBoxFieldSettings>(0);
            estadoBuilder.AddComponentParameter(1, "Text", "Nome");
            estadoBuilder.AddComponentParameter(2, "Value", "Id");
            estadoBuilder.CloseComponent();
            estadoBuilder.OpenComponent<ComboBoxEvents<int?, Estado>>(3);
            // Each selection change calls ChangeEstado, which decides whether the municipality
            // combo is enabled and loads its data.
            estadoBuilder.AddComponentParameter(4, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<int?, Estado>>(this, new Func<ChangeEventArgs<int?, Estado>, Task>(ChangeEstado)));
            estadoBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // Município
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "col-12 col-lg-3 mt-2");
        builder.OpenComponent<SfComboBox<int?, Municipio>>(23);
        builder.AddComponentParameter(24, "DataSource", DataMunicipio);
        builder.AddComponentParameter(25, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
        builder.AddComponentParameter(26, "Placeholder", "Município:");
        // The municipality combo stays disabled until ChangeEstado enables it; its data comes from
        // DataMunicipio as loaded there.
        builder.AddComponentParameter(27, "Enabled", EnableMunicipioDropDown);
        builder.AddComponentParameter(28, "Value", benchmarking.MunicipioId);
        builder.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => benchmarking.MunicipioId = value));
        builder.AddComponentParameter(30, "ValueExpression", (System.Linq.Expressions.Expression<Func<int?>>)(() => benchmarking.MunicipioId));
        builder.AddAttribute(31, "ChildContent", (RenderFragment)(municipioBuilder =>
        {
            municipioBuilder.OpenComponent<ComboBoxFieldSettings>(0);
            municipioBuilder.AddComponentParameter(1, "Text", "Nome");
            municipioBuilder.AddComponentParameter(2, "Value", "Id");
            municipioBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildGrid(RenderTreeBuilder builder)
    {
        // The grid edits the Data list in place, in dialog mode, using the column definitions from
        // BuildColunas.
        builder.OpenComponent<Syncfusion.Blazor.Grids.SfGrid<BenchmarkingItem>>(0);
        builder.AddComponentParameter(1, "DataSource", Data);
        // Height is a CSS expression, so the grid takes the viewport height minus 400px.
        builder.AddComponentParameter(2, "Height", "calc(100vh - 400px) !important");
        builder.AddComponentParameter(3, "Toolbar", new List<string> { "Add", "Edit", "Delete" });
        builder.AddComponentParameter(4, "AllowPaging", false);
        builder.AddComponentParameter(5, "AllowSorting", true);
        builder.AddComponentParameter(6, "AllowResizing", true);
        builder.AddComponentParameter(7, "AllowFiltering", false);
        builder.AddComponentParameter(8, "AllowSelection", true);
        builder.AddComponentParameter(9, "AllowTextWrap", true);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<GridSelectionSettings>(0);
            gridBuilder.AddComponentParameter(1, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Both);
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<GridEditSettings>(2);
            gridBuilder.AddComponentParameter(3, "AllowAdding", true);
            gridBuilder.AddComponentParameter(4, "AllowDeleting", true);
            gridBuilder.AddComponentParameter(5, "AllowEditing", true);
            // Dialog editing with confirmations; with NewRowPosition.Bottom, added rows are
            // appended after existing ones.
            gridBuilder.AddComponentParameter(6, "Mode", Syncfusion.Blazor.Grids.EditMode.Dialog);
            gridBuilder.AddComponentParameter(7, "ShowConfirmDialog", true);
            gridBuilder.AddComponentParameter(8, "NewRowPosition", Syncfusion.Blazor.Grids.NewRowPosition.Bottom);
            gridBuilder.AddComponentParameter(9, "ShowDeleteConfirmDialog", true);
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<GridColumns>(10);
            gridBuilder.AddAttribute(11, "ChildContent", (RenderFragment)BuildColunas);
            gridBuilder.CloseComponent();
        }));
        // Stores the rendered grid instance in the Grid field after each render.
        builder.AddComponentReferenceCapture(11, grid => Grid = (Syncfusion.Blazor.Grids.SfGrid<BenchmarkingItem>)grid);
        builder.CloseComponent();
    }

    private void BuildColunas(RenderTreeBuilder builder)
    {
        // Item is the primary key column, which the grid uses to tell rows apart when editing and
        // deleting; it gets no header text and keeps the default editor.
        AddColuna(builder, 0, "Item", null, "50", Syncfusion.Blazor.Grids.TextAlign.Center, "d3", isPrimaryKey: true);
        // Formats follow the grid's standard format strings, for example n1 for one decimal place
        // and c2 for currency with two decimals.
        AddColuna(builder, 1, "MetroQuadradoMinimo", "Metro² Mínimo", "100", Syncfusion.Blazor.Grids.TextAlign.Right, "n1");
        AddColuna(builder, 2, "MetroQuadradoMaximo", "Metro² Máximo", "100", Syncfusion.Blazor.Grids.TextAlign.Right, "n1");
        AddColuna(builder, 3, "TicketMedio", "Ticket Médio", "100", Syncfusion.Blazor.Grids.TextAlign.Right, "c2");
        AddColuna(builder, 4, "FaturamentoMetroQuadrado", "Faturamento por Metro²", "120", Syncfusion.Blazor.Grids.TextAlign.Right, "c2");
        AddColuna(builder, 5, "QuantidadeColaborador", "Quantidade Colaboradores", "120", Syncfusion.Blazor.Grids.TextAlign.Right, "d3");
        AddColuna(builder, 6, "FaturamentoColaborador", "Faturamento por Colaborador", "120", Syncfusion.Blazor.Grids.TextAlign.Right, "c2");
    }

    /// <summary>
    /// Adds one grid column. OpenRegion gives each column its own sequence space, so inner numbers
    /// 0 to 8 can repeat across calls. Optional parameters are skipped rather than sent as null or
    /// false. For example, the Item call sets IsPrimaryKey and leaves out HeaderText and EditType;
    /// every other call gets a header and NumericEdit.
    /// </summary>
    private static void AddColuna(RenderTreeBuilder builder, int sequence, string field, string? headerText, string width,
                                  Syncfusion.Blazor.Grids.TextAlign textAlign, string format, bool isPrimaryKey = false)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", field);
        // When headerText is null, the HeaderText parameter is left out entirely instead of being
        // set to null.
        if (headerText != null) builder.AddComponentParameter(2, "HeaderText", headerText);
        builder.AddComponentParameter(3, "Width", width);
        if (isPrimaryKey) builder.AddComponentParameter(4, "IsPrimaryKey", true);
        builder.AddComponentParameter(5, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddComponentParameter(6, "TextAlign", textAlign);
        builder.AddComponentParameter(7, "Format", format);
        // Non-key columns get a numeric editor in the edit dialog; the key column keeps the grid's
        // default editor.
        if (!isPrimaryKey) builder.AddComponentParameter(8, "EditType", Syncfusion.Blazor.Grids.EditType.NumericEdit);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Salvar is a submit button, so clicking it triggers the EditForm's validation and then
    /// OnValidSubmit; it is disabled while progressBar is true, which blocks a second submit during
    /// a save.
    /// </summary>
    private void BuildBotoes(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfButton>(0);
        builder.AddAttribute(1, "type", "submit");
        builder.AddComponentParameter(2, "CssClass", "e-primary");
        builder.AddComponentParameter(3, "IconCss", "icon-btn icon-btn-salvar");
        builder.AddComponentParameter(4, "Disabled", progressBar);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, "Salvar")));
        builder.CloseComponent();

        builder.OpenComponent<SfButton>(6);
        builder.AddAttribute(7, "type", "reset");
        builder.AddComponentParameter(8, "CssClass", "e-secundary");
        builder.AddComponentParameter(9, "IconCss", "icon-btn icon-btn-cancelar");
        // Cancelar navigates back to the listing without posting; changes made to the model and
        // grid are simply discarded.
        builder.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Admin/Benchmarking")));
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, "Cancelar")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Loads states with the fixed argument 1058. If the result is not successful, DataEstado stays
    /// null and the combo has no items. Exceptions become a danger toast with the message, the
    /// inner exception and the event name, and finally clears the flag so the page renders normally
    /// afterwards.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;
            var _result = await _localidadeApiService.GetEstadosAsync(1058);

            if (_result.IsSuccess)
            {
                DataEstado = _result.Value;
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Danger);
        }
        finally
        {
            progressBar = false;
        }
    }

    /// <summary>
    /// A selected state with a positive Id enables the municipality combo only when its Nome is
    /// exactly "Goiás", and only then calls the API with that state's Id. Otherwise a freshly
    /// constructed response is used, and DataMunicipio is replaced only when a response reports
    /// success. Clearing the selection, which makes ItemData null, takes the else branch.
    /// </summary>
    private async Task ChangeEstado(ChangeEventArgs<int?, Estado> args)
    {
        if(args.ItemData?.Id > 0)
        {
            EnableMunicipioDropDown = args.ItemData.Nome == "Goiás";

            var data = EnableMunicipioDropDown ? await _localidadeApiService.GetMunicipiosAsync(args.ItemData.Id) :
                                          new ApiResponseDTO<ICollection<Municipio>>();

            if (data.IsSuccess) DataMunicipio = data.Value;
        }
        else
        {
            // Disables the municipality combo and clears the chosen municipality, so a cleared
            // state does not leave a municipality Id behind in the model.
            EnableMunicipioDropDown = false;

            benchmarking.MunicipioId = null;
        }
    }

    /// <summary>
    /// Runs only from OnValidSubmit. It attaches the grid rows, posts the entity, and on success
    /// shows a toast and navigates to the listing.
    /// </summary>
    public async Task BtSalvarClick()
    {
        try
        {
            progressBar = true;

            // Atribui o Grid ao objeto
            benchmarking.BenchmarkingItem = Data;

            var result = await _benchmarkingApiService.PostAsync(benchmarking);

            if (result.IsSuccess)
            {
                _notificationAppService.ShowToast("Sucesso", result.Message, EToastLevel.Success);
                _navigation.NavigateTo("/Admin/Benchmarking");
            }
            else
            {
                // On failure the status code picks the toast title and level; a null title becomes
                // an empty string, and the user stays on the page with the data intact.
                _notificationAppService.ShowToast(Conversion.CodeInTitle(result.StatusCode) ?? "", result.Message, Conversion.CodeInToastLevel(result.StatusCode));
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Danger);
        }
        finally
        {
            // Always cleared, so the Save button is enabled again after a failed post or an
            // exception.
            progressBar = false;
        }
    }
}

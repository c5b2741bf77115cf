/*
 * A Blazor page, open only to the SysAdmin role, that loads one benchmarking record by the route
 * Id and lets the user edit it. The user can change its status, description, estado, município and
 * item rows, and the page saves the record back with a PUT. OnInitializedAsync fills the record,
 * the item list Data and the combo box sources. ChangeEstado reloads the município list when the
 * user picks another estado. The render tree is built by hand: BuildRenderTree wraps
 * BuildFormContent in an EditForm, and the item grid nests BuildGridContent and BuildGridColumns.
 * Grid edits live only in Data until BtSalvarClick copies them onto the record just before the
 * PUT.
 */
using System.Linq.Expressions;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;

namespace Pelrifen.UI.Web.Pages.Admin.Benchmarking;

/// <summary>
/// The {Id:int} constraint means only integer segments match this page, so Id always holds a parsed
/// int when the page runs.
/// </summary>
[Authorize(Roles = "SysAdmin")]
[Route("/Admin/Benchmarking/Alterar/{Id:int}")]
public class Alterar : ComponentBase
{
    #region Injects
    [Inject]
    private ILocalidadeApiService _localidadeApiService { get; set; }
    [Inject]
    private IBenchmarkingApiService _benchmarkingApiService { get; set; }
    [Inject]
    private NotificationAppService _notificationAppService { get; set; }
    [Inject]
    private NavigationManager _navigation { get; set; }
    #endregion

    #region Parameter 
    /// <summary>
    /// Id is read only in OnInitializedAsync, which runs once per component instance, so a
    /// parameter change on a live instance does not reload the record.
    /// </summary>
    [Parameter]
    public int Id { get; set; }
    #endregion

    #region Variables
    /// <summary>
    /// Set to true during the initial load and during a save; it drives the ProgressBar "Exibir"
    /// parameter and disables the Salvar button so a second submit can't start while one is
    /// pending.
    /// </summary>
    private bool progressBar;
    #endregion

    #region Properties
    /// <summary>
    /// Starts as an empty instance so the EditForm has a non-null Model before the GET returns, and
    /// so the form still renders if the GET fails.
    /// </summary>
    private Pelrifen.Domain.Entities.Benchmarking benchmarking = new Pelrifen.Domain.Entities.Benchmarking();
    /// <summary>
    /// This is the grid's DataSource, so the grid's Add, Edit and Delete change this list and not
    /// benchmarking.BenchmarkingItem; the two are joined only in BtSalvarClick.
    /// </summary>
    private List<Pelrifen.Domain.Entities.BenchmarkingItem> Data { get; set; } = new List<Pelrifen.Domain.Entities.BenchmarkingItem>();
    /// <summary>
    /// These three sources stay null until their requests succeed, and the combo boxes receive null
    /// as DataSource until then.
    /// </summary>
    private IEnumerable<BenchmarkingAuxiliaryData> DataStatus { get; set; }
    private IEnumerable<Pelrifen.Domain.Entities.Estado> DataEstado { get; set; }
    private IEnumerable<Pelrifen.Domain.Entities.Municipio> DataMunicipio { get; set; }
    SfGrid<Pelrifen.Domain.Entities.BenchmarkingItem>? Grid;
    /// <summary>
    /// True only while DataMunicipio holds the list for the currently selected estado; it drives
    /// the Enabled parameter of the município combo box.
    /// </summary>
    bool EnableMunicipioDropDown;
    #endregion

    #region Events
    /// <summary>
    /// The steps run in order: status options, then the record, then the estados, then the
    /// municípios for the record's estado. The município step needs benchmarking.EstadoId, which is
    /// filled only by the record step.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;

            // Status options come from a local static call and need no request, so the status
            // combo box has data even when the API calls fail.
            DataStatus = Pelrifen.Domain.Data.BenchmarkingAuxiliaryData.Status();

            // On failure a toast is shown but the method goes on, so the estados still load and
            // the form stays editable over the empty instance.
            var response = await _benchmarkingApiService.GetAsync(Id);
            if (response.IsSuccess)
            {
                benchmarking = response.Value;
                // The items are copied into the page's own Data list, while benchmarking keeps its
                // own list reference. If BenchmarkingItem were null, AddRange would throw
                // ArgumentNullException, which the catch below turns into a toast.
                Data.AddRange(response.Value.BenchmarkingItem);
            }
            else
                _notificationAppService.ShowToast(Pelrifen.Domain.Utils.Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Pelrifen.Domain.Utils.Conversion.CodeInToastLevel(response.StatusCode)!);

            // The fixed argument 1058 is passed as is. A failed response leaves DataEstado null
            // with no toast, unlike the record request above.
            var responseEstado = await _localidadeApiService.GetEstadosAsync(1058);
            if (responseEstado.IsSuccess)
            {
                DataEstado = responseEstado.Value;
            }

            // Municípios load on open only when the record already has an estado, so a saved
            // MunicipioId can show its Nome and the combo box starts enabled.
            if (benchmarking.EstadoId != null)
            {
                // The combo box is enabled before the request, so it stays enabled with a null
                // DataSource if the município request fails.
                EnableMunicipioDropDown = true;
                var responseMunicipio = await _localidadeApiService.GetMunicipiosAsync((int)benchmarking.EstadoId);

                if (responseMunicipio.IsSuccess)
                {
                    DataMunicipio = responseMunicipio.Value;
                }
            }
        }
        catch (Exception ex)
        {
            // The message joins the exception text, its inner exception and the event name with
            // <br> separators, so the source of the failure shows in the toast.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.danger);
        }
        finally
        {
            // Runs on success, failure and exception alike, so the progress indicator is always
            // cleared when initialisation ends.
            progressBar = false;
        }
    }

    /// <summary>
    /// Handles the Syncfusion ValueChange event of the estado combo box. It runs in addition to the
    /// ValueChanged callback, which already writes the new EstadoId into benchmarking.
    /// </summary>
    private async Task ChangeEstado(Syncfusion.Blazor.DropDowns.ChangeEventArgs<int?, Domain.Entities.Estado> args)
    {
        // The combo box is disabled first, so it stays locked while the request is pending. It
        // also stays disabled if the estado is cleared, the change was not made by the user, or
        // the request fails.
        EnableMunicipioDropDown = false;
        // IsInteracted is false for changes made in code, such as the initial Value binding, so
        // those changes don't trigger a reload. A cleared estado (null Value) loads nothing.
        // benchmarking.MunicipioId is not changed here and keeps its previous value.
        if (args.IsInteracted && args.Value != null)
        {
            var responseMunicipio = await _localidadeApiService.GetMunicipiosAsync((int)args.Value);

            if (responseMunicipio.IsSuccess)
            {
                DataMunicipio = responseMunicipio.Value;
                EnableMunicipioDropDown = true;
            }
        }
    }
    #endregion

    #region Metodos
    /// <summary>
    /// Called only through the EditForm's OnValidSubmit, so it runs after DataAnnotationsValidator
    /// has accepted the model.
    /// </summary>
    public async Task BtSalvarClick()
    {
        try
        {
            progressBar = true;
            // Copies the grid's list onto the entity. Without this step the PUT would send the
            // item list that came with the GET and not the rows edited in the grid.
            benchmarking.BenchmarkingItem = Data;

            var response = await _benchmarkingApiService.PutAsync(benchmarking);

            if (response.IsSuccess)
            {
                _notificationAppService.ShowToast("Sucesso", response.Message, Domain.Enums.EToastLevel.success);
                // On success the page goes back to the list. The finally block still runs
                // afterwards and resets progressBar on this instance.
                _navigation.NavigateTo("/Admin/Benchmarking", false, false);
            }
            else
                _notificationAppService.ShowToast(Pelrifen.Domain.Utils.Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Pelrifen.Domain.Utils.Conversion.CodeInToastLevel(response.StatusCode)!);
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", Domain.Enums.EToastLevel.danger);
        }
        finally
        {
            progressBar = false;
        }
    }
    #endregion

    #region Layout
    /// <summary>
    /// Sequence numbers are fixed literals and are unique across this method and the builders it
    /// calls. Blazor's diffing matches frames by these numbers, so they must not be computed or
    /// reused when elements are added.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Admin | Benchmarking | <b>Alterar</b></span></div>\n\n");

        builder.OpenComponent<Pelrifen.UI.Web.Components.ProgressBar>(1);
        builder.AddComponentParameter(2, "Exibir", progressBar);
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "container mt-3");
        builder.OpenComponent<EditForm>(6);
        builder.AddComponentParameter(7, "Model", benchmarking);
        builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, BtSalvarClick));
        // The EditContext argument is ignored. BuildFormContent binds straight to benchmarking,
        // which is the same object passed as Model.
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildFormContent(formBuilder)));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // Must sit inside the EditForm so the data annotation attributes on benchmarking are
        // checked before OnValidSubmit fires.
        builder.OpenComponent<DataAnnotationsValidator>(10);
        builder.CloseComponent();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "row");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "col-12");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "card");
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "card-body");
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "row");

        // Status
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "col-12 col-lg-2 mt-2");
        // The status combo box shows Descricao and stores the item's Id as the string in
        // benchmarking.Status, per the field settings below.
        builder.OpenComponent<SfComboBox<string, BenchmarkingAuxiliaryData>>(24);
        builder.AddComponentParameter(25, "DataSource", DataStatus);
        builder.AddComponentParameter(26, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(27, "Placeholder", "Status:*");
        builder.AddComponentParameter(28, "Value", benchmarking.Status);
        builder.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<string>(this, value => benchmarking.Status = value));
        // ValueExpression tells the EditForm which model field this input edits, so validation
        // state can be tied to benchmarking.Status.
        builder.AddComponentParameter(30, "ValueExpression", (Expression<Func<string>>)(() => benchmarking.Status));
        builder.AddComponentParameter(31, "ChildContent", (RenderFragment)(statusBuilder =>
        {
            statusBuilder.OpenComponent<ComboBoxFieldSettings>(32);
            statusBuilder.AddComponentParameter(33, "Text", "Descricao");
            statusBuilder.AddComponentParameter(34, "Value", "Id");
            statusBuilder.AddComponentParameter(35, "IconCss", "Image");
            statusBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // Descrição
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "col-12 col-lg-5 mt-2");
        builder.OpenComponent<SfTextBox>(39);
        builder.AddComponentParameter(40, "Type", InputType.Text);
        builder.AddComponentParameter(41, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(42, "Placeholder", "Descrição:*");
        builder.AddComponentParameter(43, "Value", benchmarking.Descricao);
        builder.AddComponentParameter(44, "ValueChanged", EventCallback.Factory.Create<string>(this, value => benchmarking.Descricao = value));
        builder.AddComponentParameter(45, "ValueExpression", (Expression<Func<string>>)(() => benchmarking.Descricao));
        builder.CloseComponent();
        // Only Descricao has an inline validation message. Errors on the other fields block submit
        // but show no message here.
        builder.OpenComponent<ValidationMessage<string>>(47);
        builder.AddComponentParameter(48, "For", (Expression<Func<string>>)(() => benchmarking.Descricao));
        builder.CloseComponent();
        builder.CloseElement();

        // Estado
        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "col-12 col-lg-2 mt-2");
        // Bound to a nullable int, so the estado can be left empty. Nome is shown and Id is stored
        // in benchmarking.EstadoId.
        builder.OpenComponent<SfComboBox<int?, Pelrifen.Domain.Entities.Estado>>(52);
        builder.AddComponentParameter(53, "DataSource", DataEstado);
        builder.AddComponentParameter(54, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(55, "Placeholder", "Estado:");
        builder.AddComponentParameter(56, "Value", benchmarking.EstadoId);
        builder.AddComponentParameter(57, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => benchmarking.EstadoId = value));
        builder.AddComponentParameter(58, "ValueExpression", (Expression<Func<int?>>)(() => benchmarking.EstadoId));
        builder.AddComponentParameter(59, "ChildContent", (RenderFragment)(estadoBuilder =>
        {
            estadoBuilder.OpenComponent<ComboBoxFieldSettings>(60);
            estadoBuilder.AddComponentParameter(61, "Text", "Nome");
            estadoBuilder.AddComponentParameter(62, "Value", "Id");
            estadoBuilder.CloseComponent();
            // ComboBoxEvents connects the Syncfusion ValueChange event to ChangeEstado, which
            // refreshes the município list and the Enabled flag.
            estadoBuilder.OpenComponent<ComboBoxEvents<int?, Pelrifen.Domain.Entities.Estado>>(64);
            estadoBuilder.AddComponentParameter(65, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<int?, Pelrifen.Domain.Entities.Estado>>(this, ChangeEstado));
            estadoBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // Município
        builder.OpenElement(67, "div");
        builder.AddAttribute(68, "class", "col-12 col-lg-3 mt-2");
        builder.OpenComponent<SfComboBox<int?, Pelrifen.Domain.Entities.Municipio>>(69);
        builder.AddComponentParameter(70, "DataSource", DataMunicipio);
        builder.AddComponentParameter(71, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(72, "Placeholder", "Município:");
        // Enabled follows EnableMunicipioDropDown, which is set in OnInitializedAsync and
        // ChangeEstado.
        builder.AddComponentParameter(73, "Enabled", EnableMunicipioDropDown);
        builder.AddComponentParameter(74, "Value", benchmarking.MunicipioId);
        builder.AddComponentParameter(75, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => benchmarking.MunicipioId = value));
        builder.AddComponentParameter(76, "ValueExpression", (Expression<Func<int?>>)(() => benchmarking.MunicipioId));
        builder.AddComponentParameter(77, "ChildContent", (RenderFragment)(municipioBuilder =>
        {
            municipioBuilder.OpenComponent<ComboBoxFieldSettings>(78);
            municipioBuilder.AddComponentParameter(79, "Text", "Nome");
            municipioBuilder.AddComponentParameter(80, "Value", "Id");
            municipioBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // These five closes end the inner row, card-body, card, col-12 and outer row, so the grid
        // and buttons below are direct children of the EditForm.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Itens
        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "col-12 mt-2 mb-2");
        builder.OpenComponent<SfGrid<Pelrifen.Domain.Entities.BenchmarkingItem>>(84);
        // The grid edits the Data list in place. Changes reach the server only through
        // BtSalvarClick.
        builder.AddComponentParameter(85, "DataSource", Data);
        builder.AddComponentParameter(86, "Height", "calc(100vh - 400px) !important");
        builder.AddComponentParameter(87, "Toolbar", new List<string> { "Add", "Edit", "Delete" });
        builder.AddComponentParameter(88, "AllowPaging", false);
        builder.AddComponentParameter(89, "AllowSorting", true);
        builder.AddComponentParameter(90, "AllowFiltering", true);
        builder.AddComponentParameter(91, "AllowGrouping", false);
        builder.AddComponentParameter(92, "AllowResizing", true);
        builder.AddComponentParameter(93, "AllowTextWrap", true);
        builder.AddComponentParameter(94, "ChildContent", (RenderFragment)BuildGridContent);
        // Sequence 170 follows the grid's child content numbers so it does not clash with them.
        // The captured instance is stored in Grid after render.
        builder.AddComponentReferenceCapture(170, reference => Grid = (SfGrid<Pelrifen.Domain.Entities.BenchmarkingItem>)reference);
        builder.CloseComponent();
        builder.CloseElement();

        // Botões
        builder.OpenElement(172, "div");
        builder.AddAttribute(173, "class", "col-12 mt-2 mb-2");
        builder.OpenElement(174, "div");
        builder.AddAttribute(175, "class", "card");
        builder.OpenElement(176, "div");
        builder.AddAttribute(177, "class", "card-footer");
        builder.OpenElement(178, "div");
        builder.AddAttribute(179, "class", "row row-cols-auto d-flex flex-row-reverse");
        builder.OpenElement(180, "div");

        builder.OpenComponent<SfButton>(181);
        // type "submit" makes the click submit the EditForm, which runs validation and then
        // BtSalvarClick.
        builder.AddAttribute(182, "type", "submit");
        builder.AddComponentParameter(183, "CssClass", "e-primary");
        builder.AddComponentParameter(184, "IconCss", "icon-btn icon-btn-salvar");
        // The button is disabled while progressBar is true, so a save can't be submitted twice
        // while one is in progress.
        builder.AddComponentParameter(185, "Disabled", progressBar);
        builder.AddComponentParameter(186, "ChildContent", (RenderFragment)(salvarBuilder => salvarBuilder.AddContent(187, "Salvar")));
        builder.CloseComponent();

        builder.AddMarkupContent(188, "\n");

        builder.OpenComponent<SfButton>(189);
        // The OnClick handler navigates back to the list without saving, so edits held in
        // benchmarking and Data are dropped with the page.
        builder.AddAttribute(190, "type", "reset");
        builder.AddComponentParameter(191, "CssClass", "e-secundary");
        builder.AddComponentParameter(192, "IconCss", "icon-btn icon-btn-cancelar");
        builder.AddComponentParameter(193, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Admin/Benchmarking", false, false)));
        builder.AddComponentParameter(194, "ChildContent", (RenderFragment)(cancelarBuilder => cancelarBuilder.AddContent(195, "Cancelar")));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Dialog editing adds new rows at the top and asks for confirmation on save and delete. Mode
    /// Both allows row and cell selection.
    /// </summary>
    private void BuildGridContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridSelectionSettings>(95);
        builder.AddComponentParameter(96, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Both);
        builder.CloseComponent();

        builder.OpenComponent<GridEditSettings>(98);
        builder.AddComponentParameter(99, "AllowAdding", true);
        builder.AddComponentParameter(100, "AllowDeleting", true);
        builder.AddComponentParameter(101, "AllowEditing", true);
        builder.AddComponentParameter(102, "Mode", EditMode.Dialog);
        builder.AddComponentParameter(103, "ShowConfirmDialog", true);
        builder.AddComponentParameter(104, "NewRowPosition", NewRowPosition.Top);
        builder.AddComponentParameter(105, "ShowDeleteConfirmDialog", true);
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(107);
        builder.AddComponentParameter(108, "ChildContent", (RenderFragment)BuildGridColumns);
        builder.CloseComponent();
    }

    /// <summary>
    /// Formats: d3 pads whole numbers to three digits, so 7 shows as 007. n1 shows one decimal, so
    /// 12.34 shows as 12.3. c2 shows currency with two decimals in the current culture.
    /// </summary>
    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(109);
        builder.AddComponentParameter(110, "Field", "Item");
        builder.AddComponentParameter(111, "Width", "50");
        // Item is the grid's primary key, so the grid tells rows apart by this value when editing
        // and deleting. Each row therefore needs a distinct Item.
        builder.AddComponentParameter(112, "IsPrimaryKey", true);
        builder.AddComponentParameter(113, "HeaderTextAlign", TextAlign.Center);
        builder.AddComponentParameter(114, "TextAlign", TextAlign.Center);
        builder.AddComponentParameter(115, "Format", "d3");
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(117);
        builder.AddComponentParameter(118, "Field", "MetroQuadradoMinimo");
        builder.AddComponentParameter(119, "HeaderText", "Metro² Mínimo");
        builder.AddComponentParameter(120, "Width", "100");
        builder.AddComponentParameter(121, "HeaderTextAlign", TextAlign.Center);
        builder.AddComponentParameter(122, "TextAlign", TextAlign.Right);
        builder.AddComponentParameter(123, "Format", "n1");
        // NumericEdit gives a numeric input in the edit dialog, as it does for each of the value
        // columns after this one.
        builder.AddComponentParameter(124, "EditType", EditType.NumericEdit);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(126);
        builder.AddComponentParameter(127, "Field", "MetroQuadradoMaximo");
        builder.AddComponentParameter(128, "HeaderText", "Metro² Máximo");
        builder.AddComponentParameter(129, "Width", "100");
        builder.AddComponentParameter(130, "HeaderTextAlign", TextAlign.Center);
        builder.AddComponentParameter(131, "TextAlign", TextAlign.Right);
        builder.AddComponentParameter(132, "Format", "n1");
        builder.AddComponentParameter(133, "EditType", EditType.NumericEdit);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(135);
        builder.AddComponentParameter(136, "Field", "TicketMedio");
        builder.AddComponentParameter(137, "HeaderText", "Ticket Médio");
        builder.AddComponentParameter(138, "Width", "100");
        builder.AddComponentParameter(139, "HeaderTextAlign", TextAlign.Center);
        builder.AddComponentParameter(140, "TextAlign", TextAlign.Right);
        builder.AddComponentParameter(141, "Format", "c2");
        builder.AddComponentParameter(142, "EditType", EditType.NumericEdit);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(144);
        builder.AddComponentParameter(145, "Field", "FaturamentoMetroQuadrado");
        builder.AddComponentParameter(146, "HeaderText", "Faturamento por Metro²");
        builder.AddComponentParameter(147, "Width", "120");
        builder.AddComponentParameter(148, "HeaderTextAlign", TextAlign.Center);
        builder.AddComponentParameter(149, "TextAlign", TextAlign.Right);
        builder.AddComponentParameter(150, "Format", "c2");
        builder.AddComponentParameter(151, "EditType", EditType.NumericEdit);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(153);
        builder.AddComponentParameter(154, "Field", "QuantidadeColaborador");
        builder.AddComponentParameter(155, "HeaderText", "Quantidade Colaboradores");
        builder.AddComponentParameter(156, "Width", "120");
        builder.AddComponentParameter(157, "HeaderTextAlign", TextAlign.Center);
        builder.AddComponentParameter(158, "TextAlign", TextAlign.Right);
        // Like Item, QuantidadeColaborador uses d3, so a count of 25 shows as 025.
        builder.AddComponentParameter(159, "Format", "d3");
        builder.AddComponentParameter(160, "EditType", EditType.NumericEdit);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(162);
        builder.AddComponentParameter(163, "Field", "FaturamentoColaborador");
        builder.AddComponentParameter(164, "HeaderText", "Faturamento por Colaborador");
        builder.AddComponentParameter(165, "Width", "120");
        builder.AddComponentParameter(166, "HeaderTextAlign", TextAlign.Center);
        builder.AddComponentParameter(167, "TextAlign", TextAlign.Right);
        builder.AddComponentParameter(168, "Format", "c2");
        builder.AddComponentParameter(169, "EditType", EditType.NumericEdit);
        builder.CloseComponent();
    }
    #endregion
}

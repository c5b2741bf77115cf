/*
 * Edits one consultoria record in the admin area: it loads the record named by the route Id, shows
 * its data fields next to a grid for picking linked companies, and saves the whole entity back
 * with a PUT. OnInitializedAsync fills the status list, the record, the state and municipality
 * lists and the company grid source. When the grid binds, DataBound turns the record's stored
 * company links into selected rows and empties the link collection. Row select and deselect events
 * keep SelectedEmpresas in step with the grid. On a valid submit, BtSalvarClick runs
 * ValidarCustom, which checks the CNPJ and rebuilds the links from the selection before the PUT,
 * while the shared progressBar flag shows the spinner and disables Salvar.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Grids;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Validations;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Utils;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Utils;

namespace Pelrifen.UI.Web.Pages.Admin.Consultoria;

/// <summary>
/// Only users in the SysAdmin role reach the page, and the route matches only when the Id segment
/// parses as an integer.
/// </summary>
[Authorize(Roles="SysAdmin")]
[Route("/Admin/Consultoria/Alterar/{Id:int}")]
public class Alterar : ComponentBase
{
    /// <summary>
    /// The framework injects these services before OnInitializedAsync runs; each API call returns a
    /// response whose IsSuccess, Value, StatusCode and Message the page reads.
    /// </summary>
    [Inject] private ILocalidadeApiService _localidadeApiService { get; set; }
    [Inject] private IConsultoriaApiService _consultoriaApiService { get; set; }
    [Inject] private IEmpresaApiService _empresaApiService { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] private NavigationManager _navigation { get; set; }
    /// <summary>
    /// Bound from the {Id:int} route segment; used to fetch the record and as ConsultoriaId on
    /// every link that ValidarCustom rebuilds.
    /// </summary>
    [Parameter] public int Id { get; set; }

    /// <summary>
    /// These sources are set only in OnInitializedAsync or ChangeEstado, and only when the call
    /// succeeds; until then, or after a failure, the bound components receive null.
    /// </summary>
    private IEnumerable<EmpresaOutputDTO> DataEmpresa { get; set; } = null!;
    private IEnumerable<ConsultoriaAuxiliaryData> DataStatus { get; set; } = null!;
    private IEnumerable<Estado> DataEstado { get; set; } = null!;
    private IEnumerable<Municipio> DataMunicipio { get; set; } = null!;

    /// <summary>
    /// Starts as an empty entity so the EditForm has a model on the first render, before the fetch
    /// finishes; the fetched entity later replaces it whole.
    /// </summary>
    private Pelrifen.Domain.Entities.Consultoria consultoria = new Pelrifen.Domain.Entities.Consultoria();
    /// <summary>
    /// Stays null until the first row select or deselect event; ValidarCustom adds no links while
    /// it is null.
    /// </summary>
    private List<EmpresaOutputDTO>? SelectedEmpresas { get; set; }
    /// <summary>
    /// Filled by the reference capture when the grid renders, so DataBound, GetSelected and
    /// GetDeselected can use it only after that render.
    /// </summary>
    private SfGrid<EmpresaOutputDTO> Grid = null!;

    /// <summary>
    /// True while loading or saving; it feeds the ProgressBar's Exibir and the Salvar button's
    /// Disabled, and the page shows the new value on its next render.
    /// </summary>
    private bool progressBar = false;

    /// <summary>
    /// Builds the breadcrumb, the progress bar and the EditForm by hand; Blazor's diffing matches
    /// frames by these sequence numbers, so each call site keeps its own fixed literal number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Admin | Consultoria | <b>Alterar</b></span></div>\n\n");
        builder.OpenComponent<Pelrifen.UI.Web.Components.ProgressBar>(1);
        builder.AddAttribute(2, "Exibir", progressBar);
        builder.CloseComponent();
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "container mt-3");
        builder.OpenComponent<EditForm>(5);
        builder.AddAttribute(6, "Model", consultoria);
        // The EditForm calls BtSalvarClick only after the data-annotation rules pass; the CNPJ
        // digit check runs later, inside BtSalvarClick.
        builder.AddAttribute(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, BtSalvarClick));
        // The form's EditContext is not used here; the whole body is drawn by RenderFormulario.
        builder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => form => RenderFormulario(form)));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Draws a row with the data card on the left, the linked-companies grid on the right and the
    /// button bar below; each input's value and valueChanged pair reads and writes the matching
    /// consultoria property directly.
    /// </summary>
    private void RenderFormulario(RenderTreeBuilder form)
    {
        form.OpenComponent<DataAnnotationsValidator>(0);
        form.CloseComponent();
        form.OpenComponent<CustomValidation>(1);
        // Keeps the CustomValidation instance so ValidarCustom can clear and show errors; the
        // field is null until this renders, which is why the calls use ?..
        form.AddComponentReferenceCapture(2, reference => customValidation = (CustomValidation)reference);
        form.CloseComponent();

        form.OpenElement(3, "div");
        form.AddAttribute(4, "class", "row");

        // Dados
        form.OpenElement(5, "div");
        form.AddAttribute(6, "class", "col-12 col-lg-6");
        form.OpenElement(7, "div");
        form.AddAttribute(8, "class", "card");
        form.AddMarkupContent(9, "<div class=\"card-header\">\n                        Dados\n                    </div>\n                    ");
        form.OpenElement(10, "div");
        form.AddAttribute(11, "class", "card-body");
        form.OpenElement(12, "div");
        form.AddAttribute(13, "class", "row");

        form.OpenElement(14, "div");
        form.AddAttribute(15, "class", "col-12 col-lg-6");
        form.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<int>>(16);
        // The d4 format pads the Id to four digits, so 7 shows as 0007; the box is read-only and
        // serves only for display.
        form.AddAttribute(17, "Format", "d4");
        form.AddAttribute(18, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
        form.AddAttribute(19, "Placeholder", "ID:");
        form.AddAttribute(20, "ShowSpinButton", false);
        form.AddAttribute(21, "Readonly", true);
        form.AddAttribute(22, "Value", consultoria.Id);
        form.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<int>(this, value => consultoria.Id = value));
        form.AddAttribute(24, "ValueExpression", (Expression<Func<int>>)(() => consultoria.Id));
        form.CloseComponent();
        form.CloseElement();

        form.OpenElement(25, "div");
        form.AddAttribute(26, "class", "col-12 col-lg-6");
        // Items come from ConsultoriaAuxiliaryData.Status(); the field settings show Descricao and
        // store Id, so consultoria.Status holds the chosen item's Id string.
        form.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<string, ConsultoriaAuxiliaryData>>(27);
        form.AddAttribute(28, "PopupHeight", "230px");
        form.AddAttribute(29, "DataSource", DataStatus);
        form.AddAttribute(30, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
        form.AddAttribute(31, "Placeholder", "Status:*");
        form.AddAttribute(32, "value", consultoria.Status);
        form.AddAttribute(33, "valueChanged", EventCallback.Factory.Create<string>(this, value => consultoria.Status = value));
        form.AddAttribute(34, "ChildContent", (RenderFragment)(status =>
        {
            status.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(0);
            status.AddAttribute(1, "Text", "Descricao");
            status.AddAttribute(2, "Value", "Id");
            status.AddAttribute(3, "IconCss", "Image");
            status.CloseComponent();
        }));
        form.CloseComponent();
        form.OpenComponent<ValidationMessage<string>>(35);
        form.AddAttribute(36, "For", (Expression<Func<string>>)(() => consultoria.Status));
        form.CloseComponent();
        form.CloseElement();

        form.OpenElement(37, "div");
        form.AddAttribute(38, "class", "col-12 mt-2");
        form.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(39);
        form.AddAttribute(40, "Type", Syncfusion.Blazor.Inputs.InputType.Text);
        form.AddAttribute(41, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
        form.AddAttribute(42, "Placeholder", "Razão Social:*");
        form.AddAttribute(43, "value", consultoria.RazaoSocial);
        form.AddAttribute(44, "valueChanged", EventCallback.Factory.Create<string>(this, value => consultoria.RazaoSocial = value));
        form.CloseComponent();
        form.OpenComponent<ValidationMessage<string>>(45);
        form.AddAttribute(46, "For", (Expression<Func<string>>)(() => consultoria.RazaoSocial));
        form.CloseComponent();
        form.CloseElement();

        form.OpenElement(47, "div");
        form.AddAttribute(48, "class", "col-12 mt-2");
        form.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(49);
        form.AddAttribute(50, "Type", Syncfusion.Blazor.Inputs.InputType.Text);
        form.AddAttribute(51, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
        form.AddAttribute(52, "Placeholder", "Nome Fantasia:*");
        form.AddAttribute(53, "value", consultoria.NomeFantasia);
        form.AddAttribute(54, "valueChanged", EventCallback.Factory.Create<string>(this, value => consultoria.NomeFantasia = value));
        form.CloseComponent();
        form.OpenComponent<ValidationMessage<string>>(55);
        form.AddAttribute(56, "For", (Expression<Func<string>>)(() => consultoria.NomeFantasia));
        form.CloseComponent();
        form.CloseElement();

        form.OpenElement(57, "div");
        form.AddAttribute(58, "class", "col-12 col-lg-3 mt-2");
        // Stores the chosen Estado's Id in EstadoId; its ValueChange event runs ChangeEstado,
        // which reloads the municipalities and clears the chosen city.
        form.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<int?, Estado>>(59);
        form.AddAttribute(60, "DataSource", DataEstado);
        form.AddAttribute(61, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
        form.AddAttribute(62, "Placeholder", "UF:");
        form.AddAttribute(63, "value", consultoria.EstadoId);
        form.AddAttribute(64, "valueChanged", EventCallback.Factory.Create<int?>(this, value => consultoria.EstadoId = value));
        form.AddAttribute(65, "ChildContent", (RenderFragment)(estado =>
        {
            estado.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(0);
            estado.AddAttribute(1, "Text", "Nome");
            estado.AddAttribute(2, "Value", "Id");
            estado.CloseComponent();
            estado.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxEvents<int?, Estado>>(3);
            estado.AddAttribute(4, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<int?, Estado>>(this, ChangeEstado));
            estado.CloseComponent();
        }));
        form.CloseComponent();
        form.CloseElement();

        form.OpenElement(66, "div");
        form.AddAttribute(67, "class", "col-12 col-lg-9 mt-2");
        // Lists whatever DataMunicipio currently holds, so its choices change whenever
        // ChangeEstado loads another state's municipalities.
        form.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<int?, Municipio>>(68);
        form.AddAttribute(69, "DataSource", DataMunicipio);
        form.AddAttribute(70, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
        form.AddAttribute(71, "Placeholder", "Município:");
        form.AddAttribute(72, "value", consultoria.MunicipioId);
        form.AddAttribute(73, "valueChanged", EventCallback.Factory.Create<int?>(this, value => consultoria.MunicipioId = value));
        form.AddAttribute(74, "ChildContent", (RenderFragment)(municipio =>
        {
            municipio.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(0);
            municipio.AddAttribute(1, "Text", "Nome");
            municipio.AddAttribute(2, "Value", "Id");
            municipio.CloseComponent();
        }));
        form.CloseComponent();
        form.CloseElement();

        form.OpenElement(75, "div");
        form.AddAttribute(76, "class", "col-12 col-lg-8 mt-2");
        form.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(77);
        form.AddAttribute(78, "Type", Syncfusion.Blazor.Inputs.InputType.Text);
        form.AddAttribute(79, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
        form.AddAttribute(80, "Placeholder", "Bairro:");
        form.AddAttribute(81, "value", consultoria.Bairro);
        form.AddAttribute(82, "valueChanged", EventCallback.Factory.Create<string>(this, value => consultoria.Bairro = value));
        form.CloseComponent();
        form.OpenComponent<ValidationMessage<string>>(83);
        form.AddAttribute(84, "For", (Expression<Func<string>>)(() => consultoria.Bairro));
        form.CloseComponent();
        form.CloseElement();

        form.OpenElement(85, "div");
        form.AddAttribute(86, "class", "col-12 col-lg-4 mt-2");
        form.OpenComponent<Syncfusion.Blazor.Inputs.SfMaskedTextBox>(87);
        form.AddAttribute(88, "Type", "InputType.Text");
        // The masked box formats input as a CNPJ; whatever value it reports is stored in Cnpj and
        // later checked by CNPJValidation.IsCnpj in ValidarCustom.
        form.AddAttribute(89, "Mask", "00.000.000/0000-00");
        form.AddAttribute(90, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
        form.AddAttribute(91, "Placeholder", "CNPJ:");
        form.AddAttribute(92, "value", consultoria.Cnpj);
        form.AddAttribute(93, "valueChanged", EventCallback.Factory.Create<string>(this, value => consultoria.Cnpj = value));
        form.CloseComponent();
        form.OpenComponent<ValidationMessage<string>>(94);
        form.AddAttribute(95, "For", (Expression<Func<string>>)(() => consultoria.Cnpj));
        form.CloseComponent();
        form.CloseElement();

        form.OpenElement(96, "div");
        form.AddAttribute(97, "class", "col-12 mt-2");
        form.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(98);
        form.AddAttribute(99, "Type", Syncfusion.Blazor.Inputs.InputType.Text);
        form.AddAttribute(100, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
        form.AddAttribute(101, "Placeholder", "Contato:");
        form.AddAttribute(102, "value", consultoria.Contato);
        form.AddAttribute(103, "valueChanged", EventCallback.Factory.Create<string>(this, value => consultoria.Contato = value));
        form.CloseComponent();
        form.OpenComponent<ValidationMessage<string>>(104);
        form.AddAttribute(105, "For", (Expression<Func<string>>)(() => consultoria.Contato));
        form.CloseComponent();
        form.CloseElement();

        form.CloseElement();
        form.CloseElement();
        form.CloseElement();
        form.CloseElement();

        // Empresas Vinculadas
        form.OpenElement(106, "div");
        form.AddAttribute(107, "class", "col-12 col-lg-6 mt-2 mt-lg-0");
        form.OpenElement(108, "div");
        form.AddAttribute(109, "class", "card");
        form.AddMarkupContent(110, "<div class=\"card-header\">\n                        Empresas Vinculadas\n                    </div>\n                    ");
        form.OpenElement(111, "div");
        form.AddAttribute(112, "class", "card-body");
        // Multiple row selection through a checkbox column, with PersistSelection on; the Id
        // column is the primary key that DataBound looks up with GetRowIndexByPrimaryKeyAsync.
        form.OpenComponent<SfGrid<EmpresaOutputDTO>>(113);
        form.AddAttribute(114, "DataSource", DataEmpresa);
        form.AddAttribute(115, "Height", "332px");
        form.AddAttribute(116, "Width", "100%");
        form.AddAttribute(117, "class", "mt-2");
        form.AddAttribute(118, "AllowPaging", false);
        form.AddAttribute(119, "AllowSelection", true);
        form.AddAttribute(120, "AllowSorting", true);
        form.AddAttribute(121, "AllowResizing", true);
        form.AddAttribute(122, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<GridSelectionSettings>(0);
            grid.AddAttribute(1, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Row);
            grid.AddAttribute(2, "Type", SelectionType.Multiple);
            grid.AddAttribute(3, "PersistSelection", true);
            grid.CloseComponent();
            grid.OpenComponent<GridEvents<EmpresaOutputDTO>>(4);
            // DataBound preselects the stored links, and both row events re-read the full
            // selection into SelectedEmpresas.
            grid.AddAttribute(5, "DataBound", EventCallback.Factory.Create<object>(this, DataBound));
            grid.AddAttribute(6, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<EmpresaOutputDTO>>(this, GetSelected));
            grid.AddAttribute(7, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<EmpresaOutputDTO>>(this, GetDeselected));
            grid.CloseComponent();
            grid.OpenComponent<GridColumns>(8);
            grid.AddAttribute(9, "ChildContent", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(0);
                columns.AddAttribute(1, "Type", ColumnType.CheckBox);
                columns.AddAttribute(2, "Width", "50");
                columns.AddAttribute(3, "HeaderTextAlign", TextAlign.Center);
                columns.AddAttribute(4, "TextAlign", TextAlign.Center);
                columns.CloseComponent();
                columns.OpenComponent<GridColumn>(5);
                columns.AddAttribute(6, "Field", "Id");
                columns.AddAttribute(7, "HeaderText", "ID");
                columns.AddAttribute(8, "Format", "d4");
                columns.AddAttribute(9, "IsPrimaryKey", true);
                columns.AddAttribute(10, "Width", "60");
                columns.AddAttribute(11, "HeaderTextAlign", TextAlign.Center);
                columns.AddAttribute(12, "TextAlign", TextAlign.Center);
                columns.CloseComponent();
                columns.OpenComponent<GridColumn>(13);
                columns.AddAttribute(14, "Field", "RazaoSocial");
                columns.AddAttribute(15, "HeaderText", "Razão Social");
                columns.AddAttribute(16, "Width", "250");
                columns.CloseComponent();
                columns.OpenComponent<GridColumn>(17);
                columns.AddAttribute(18, "Field", "NomeFantasia");
                columns.AddAttribute(19, "HeaderText", "Nome Fantasia");
                columns.AddAttribute(20, "Width", "180");
                columns.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        // Stores the grid instance in Grid so the event handlers can query and change its
        // selection.
        form.AddComponentReferenceCapture(123, reference => Grid = (SfGrid<EmpresaOutputDTO>)reference);
        form.CloseComponent();
        form.CloseElement();
        form.CloseElement();
        form.CloseElement();

        // Botões
        form.OpenElement(124, "div");
        form.AddAttribute(125, "class", "col-12 mt-2 mb-2");
        form.OpenElement(126, "div");
        form.AddAttribute(127, "class", "card");
        form.OpenElement(128, "div");
        form.AddAttribute(129, "class", "card-footer");
        form.OpenElement(130, "div");
        form.AddAttribute(131, "class", "row row-cols-auto d-flex flex-row-reverse");
        form.OpenElement(132, "div");
        form.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(133);
        // The submit button triggers the EditForm's validation and then OnValidSubmit; it is
        // disabled while progressBar is true.
        form.AddAttribute(134, "type", "submit");
        form.AddAttribute(135, "CssClass", "e-primary");
        form.AddAttribute(136, "IconCss", "icon-btn icon-btn-salvar");
        form.AddAttribute(137, "Disabled", progressBar);
        form.AddAttribute(138, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Salvar")));
        form.CloseComponent();
        form.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(139);
        form.AddAttribute(140, "type", "reset");
        form.AddAttribute(141, "CssClass", "e-secundary");
        form.AddAttribute(142, "IconCss", "icon-btn icon-btn-cancelar");
        // Cancel goes back to the list without sending anything, so unsaved edits to consultoria
        // are dropped.
        form.AddAttribute(143, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Admin/Consultoria", false, false)));
        form.AddAttribute(144, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Cancelar")));
        form.CloseComponent();
        form.CloseElement();
        form.CloseElement();
        form.CloseElement();
        form.CloseElement();
        form.CloseElement();

        form.CloseElement();
    }

    /// <summary>
    /// The first render happens with the empty model; once awaits finish, the page re-renders with
    /// the loaded data, and the finally block always clears progressBar, even after an error.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;
            // The status options come from a local call, with no API round trip.
            DataStatus = ConsultoriaAuxiliaryData.Status();

            // If this call fails, a toast is shown, states and municipalities are not loaded and
            // consultoria stays the empty entity, but the companies are still fetched below.
            var apiResponseConsultoria = await _consultoriaApiService.GetAsync(Id);

            if (apiResponseConsultoria.IsSuccess)
            {
                consultoria = apiResponseConsultoria.Value;

                // Called with the fixed argument 1058; on failure DataEstado stays unset and no
                // message is shown.
                var apiResponseEstado = await _localidadeApiService.GetEstadosAsync(1058);
                if (apiResponseEstado.IsSuccess)
                {
                    DataEstado = apiResponseEstado.Value;
                }

                // Municipalities load only when the record already has a state, so the city combo
                // can show the stored MunicipioId on first display.
                if (consultoria.EstadoId != null)
                {
                    var apiResponseMunicipio = await _localidadeApiService.GetMunicipiosAsync(consultoria.EstadoId.Value);
                    if (apiResponseMunicipio.IsSuccess)
                    {
                        DataMunicipio = apiResponseMunicipio.Value;
                        consultoria.MunicipioId = consultoria.MunicipioId;
                        consultoria.Municipio = consultoria.Municipio;
                    }
                }
            }
            else
            {
                // CodeInTitle can yield null, in which case the toast title falls back to an empty
                // string.
                _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponseConsultoria.StatusCode) ?? "", apiResponseConsultoria.Message, Conversion.CodeInToastLevel(apiResponseConsultoria.StatusCode));
            }

            // The companies are fetched whatever happened with the record, using these fixed
            // arguments as passed.
            var apiResponseEmpresa = await _empresaApiService.GetAsync(0,0,"G","A,I");

            if (apiResponseEmpresa.IsSuccess)
            {   
                // ToList turns the result into a list before it becomes the grid's source.
                DataEmpresa = apiResponseEmpresa.Value.ToList();

            }
            else
            {
                _notificationAppService.ShowToast($"Status Code: {apiResponseEmpresa.StatusCode}", apiResponseEmpresa.Message, Conversion.CodeInToastLevel(apiResponseEmpresa.StatusCode)); 
            }
        }
        catch (Exception ex)
        {
            // Any exception in loading ends here; the toast shows the message, the inner exception
            // and the event name.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.ERROR);
        }
        finally
        {
            progressBar = false;
        }
    }

    /// <summary>
    /// When a state is chosen, its municipalities replace DataMunicipio; when the combo is cleared
    /// or the fetch fails, the old list stays. In every case the city is reset, so switching from
    /// one state to another leaves MunicipioId null until a city of the new state is picked.
    /// </summary>
    private async Task ChangeEstado(Syncfusion.Blazor.DropDowns.ChangeEventArgs<int?, Estado> args)
    {

        if (args.Value.HasValue)
        {
            var apiResponseMunicipio = await _localidadeApiService.GetMunicipiosAsync(args.Value.Value);
            if (apiResponseMunicipio.IsSuccess)
            {
                DataMunicipio = apiResponseMunicipio.Value;
            }
        }

        consultoria.MunicipioId = null;
        consultoria.Municipio = null;
    }

    /// <summary>
    /// Turns the record's stored links into grid selection. For example, links to EmpresaId 3 and 8
    /// sitting at rows 0 and 5 give SelectRowsAsync([0, 5]). The collection is emptied in between
    /// because ValidarCustom later appends a link for every selected company, and without the clear
    /// the old links would be sent twice. After the first run the collection is empty, so any later
    /// DataBound selects nothing new from it.
    /// </summary>
    private async Task DataBound(object args)
    {
        List<int> selectIndex = new List<int>();

        foreach (var l in consultoria.ConsultoriaEmpresas)
        {
            // Each lookup needs the grid already bound, which is why this runs in DataBound and
            // not in OnInitializedAsync.
            selectIndex.Add(await Grid.GetRowIndexByPrimaryKeyAsync(l.EmpresaId));
        }
           
        consultoria.ConsultoriaEmpresas.Clear();

        await Grid.SelectRowsAsync(selectIndex.ToArray());
    }

    /// <summary>
    /// Re-reads the whole selection from the grid instead of using args, so SelectedEmpresas
    /// matches the grid after each event.
    /// </summary>
    private async Task GetSelected(Syncfusion.Blazor.Grids.RowSelectEventArgs<EmpresaOutputDTO> args)
    {
        SelectedEmpresas = await Grid.GetSelectedRecordsAsync();
    }

    /// <summary>
    /// Same as GetSelected, so a deselected row drops out of SelectedEmpresas.
    /// </summary>
    private async Task GetDeselected(Syncfusion.Blazor.Grids.RowDeselectEventArgs<EmpresaOutputDTO> args)
    {
        SelectedEmpresas = await Grid.GetSelectedRecordsAsync();
    }

    /// <summary>
    /// Filled by the reference capture in RenderFormulario.
    /// </summary>
    private CustomValidation? customValidation;
    /// <summary>
    /// Returns true only when the custom rules pass and no exception occurs. On success it also
    /// appends one ConsultoriaEmpresa per selected company, with ConsultoriaId set to Id and LojaId
    /// to 0, into the collection that DataBound emptied, so the PUT carries the current selection.
    /// </summary>
    private bool ValidarCustom()
    {
        try
        {
            // Clears earlier custom messages so a corrected CNPJ no longer shows its old error.
            customValidation?.ClearErrors();

            var errors = new Dictionary<string, List<string>>();

            // An empty or null CNPJ is allowed; only a filled value must pass IsCnpj.
            if (!string.IsNullOrEmpty(consultoria.Cnpj) && !CNPJValidation.IsCnpj(consultoria.Cnpj))
            {
                // The key is "Cnpj", matching the property, so the message appears under the CNPJ
                // field's ValidationMessage.
                errors.Add(nameof(consultoria.Cnpj), new List<string> { "CNPJ inválido." });
            }

            if (errors.Any())
            {
                customValidation?.DisplayErrors(errors);
            }
            else
            {
                // If no select or deselect event has fired, SelectedEmpresas is null and no links
                // are added.
                if (SelectedEmpresas != null)
                {
                    if (SelectedEmpresas.Count > 0){
                        foreach(var l in SelectedEmpresas)
                        {
                           consultoria.ConsultoriaEmpresas.Add(new Pelrifen.Domain.Entities.ConsultoriaEmpresa(){ConsultoriaId = Id, EmpresaId = l.Id, LojaId = 0});
                        }
                    }
                }
                
                return true;
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.ERROR);
        }

        // Reached when the CNPJ fails or an exception was caught, so BtSalvarClick skips the PUT.
        return false;
    }


    /// <summary>
    /// Runs after the data-annotation rules pass. It validates and rebuilds the links through
    /// ValidarCustom, then PUTs the whole entity. On success it shows a toast and returns to the
    /// list; on an API failure it shows a toast and stays on the page with the form filled.
    /// </summary>
    public async Task BtSalvarClick()
    {
        try
        {
            progressBar = true;

            if (ValidarCustom())
            {
                var apiResponse = await _consultoriaApiService.PutAsync(consultoria);
                if (apiResponse.IsSuccess)
                {
                    _notificationAppService.ShowToast("Sucesso", apiResponse.Message, EToastLevel.SUCCESS);
                    _navigation.NavigateTo("/Admin/Consultoria", false, false);
                }
                else
                {
                    // The title comes from CodeInTitle, falling back to an empty string when that
                    // returns null, and the toast level is mapped from the status code.
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "", apiResponse.Message, Conversion.CodeInToastLevel(apiResponse.StatusCode));
                }
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.ERROR);
        }
        finally
        {
            // Always re-enables Salvar and hides the spinner, whether the save succeeded, failed
            // or threw.
            progressBar = false;
        }
    }
}

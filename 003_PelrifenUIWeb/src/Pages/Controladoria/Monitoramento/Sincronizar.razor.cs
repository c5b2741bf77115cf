/*
 * Hand-built Blazor page that lists OrcamentoOutputDTO records from GetCalculadosAsync for a
 * period in a selectable grid and starts a synchronization for the chosen stores through the hub
 * client service. OnInitializedAsync loads the grid and seeds the form model from the route
 * values. The grid selection handlers copy the selected LojaId values into the model. Submit runs
 * data-annotation validation, then ValidarCustom, then sends a ParametroHubFilter. Progress
 * messages return through the ReturnProgress event into a collection shown by GridProgresso, and
 * the subscriptions taken at initialization must stay paired with the removals in Dispose.
 */
#region UI.Web - Razor
namespace Pelrifen.UI.Web.Pages.Controladoria.Monitoramento;
#endregion UI.Web - Razor
#region Blazor - Components
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
#endregion
#region Microsoft- Authorization
using Microsoft.AspNetCore.Authorization;
#endregion Microsoft- Authorization
#region Blazor - Form
using Microsoft.JSInterop;
#endregion Blazor - Form
#region Views -> Components
using Pelrifen.UI.Web.Components;
#endregion Views -> Components
#region Views -> Utils
using Pelrifen.UI.Web.Utils;
#endregion Views -> Utils
#region Domain -> DTO
using Pelrifen.Domain.Dtos;
#endregion
#region Domain -> Util
using Pelrifen.Domain.Utils;
#endregion
#region Domain -> Enum
using Pelrifen.Domain.Enums;
#endregion
#region Domain -> Filter
using Pelrifen.Domain.Filters;
#endregion
#region Domain -> ApiServices
using Infrastructure.Services.ApiClient.Interface;
#endregion
#region AppServices -> Interface
using Pelrifen.UI.Web.AppServices.Interfaces;
#endregion
#region AppServices -> Services
using Pelrifen.UI.Web.AppServices.Services;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

#endregion

/// <summary>
/// Only the listed roles can open the page, and the route needs all three segments: a datetime
/// followed by two bools.
/// </summary>
[Authorize(Roles = "Admin, Comercial, ComercialEditar")]
[Route("/Monitoramento/Sincronizar/{Periodo:datetime}/{Comercial:bool}/{Financeiro:bool}")]
public class Sincronizar : ComponentBase, IDisposable
{
    /// <summary>
    /// Period from the route. OnInitializedAsync passes it to GetCalculadosAsync and copies it into
    /// the form model only when that call succeeds.
    /// </summary>
    [Parameter]
    public DateTime Periodo { get; set; }
    /// <summary>
    /// Flag filtro Dado Comercial; informa que deve sincronizar dados comerciais.
    /// </summary>
    [Parameter]
    public bool Comercial { get; set; }
    /// <summary>
    /// Flag filtro Dado Financeiro; informa que deve sincronizar dados financeiros.
    /// </summary>
    [Parameter]
    public bool Financeiro { get; set; }
    #region Injeções
    /// <summary>
    /// Shared state. Its OnChange event triggers a re-render of this page, and its IsDisable value
    /// disables the Sincronizar button.
    /// </summary>
    [Inject]
    private HubClientState _hubClientState { get; set; } = default!;
    [Inject]
    private IOrcamentoApiService _orcamentoApiService { get; set; } = default!;
    [Inject]
    private IEmpresaApiService _empresaApiService { get; set; } = default!;
    /// <summary>
    /// Starts the synchronization through MonitoramentoSincronizar and reports progress back
    /// through the ReturnProgress event.
    /// </summary>
    [Inject]
    private IHubClientAppService _hubClientAppService { get; set; } = default!;
    [Inject]
    private NotificationAppService _notificationAppService { get; set; } = default!;
    [Inject]
    private IJSRuntime _js { get; set; } = default!;
    #endregion
    #region Declarações
    /// <summary>
    /// Grid source. It stays null until GetCalculadosAsync succeeds, and a failed load leaves it
    /// null.
    /// </summary>
    private IEnumerable<OrcamentoOutputDTO>? Data { get; set; }
    /// <summary>
    /// Replaced with the grid's full current selection on every select or deselect, rather than
    /// updated one item at a time.
    /// </summary>
    private List<OrcamentoOutputDTO> SelectedDataItens { get; set; } = new List<OrcamentoOutputDTO>();
    /// <summary>
    /// Index from the latest progress message, passed to GridProgresso as its Value.
    /// </summary>
    private double ProgressValue { get; set;}
    /// <summary>
    /// Collects every progress message since the last valid submit and is cleared when a new
    /// synchronization starts. The same instance is handed to GridProgresso on every render.
    /// </summary>
    private ObservableCollection<HubProgressDTO> hubProgressDto { get; set; } = new ObservableCollection<HubProgressDTO>();
    /// <summary>
    /// EditForm model. The route values seed it, the grid selection fills LojasId, and
    /// BtSincronizarClick reads it to build the filter.
    /// </summary>
    private MonitoramentoSincronizarDTO monitoramentoSincronizarDto = new MonitoramentoSincronizarDTO();
    /// <summary>
    /// True only while OnInitializedAsync is loading the grid data.
    /// </summary>
    private bool progressBar = false;
    /// <summary>
    /// Set by the reference capture after the first render. The row event handlers use it to read
    /// the selection.
    /// </summary>
    private SfGrid<OrcamentoOutputDTO> Grid;
    /// <summary>
    /// Set by reference capture after render, so it can be null before then; ValidarCustom
    /// therefore uses null-conditional calls.
    /// </summary>
    private CustomValidation? customValidation;
    #endregion
    #region Layout
    /// <summary>
    /// Render tree written by hand. Each integer is a sequence number that Blazor's diff uses to
    /// match frames between renders, so it must stay constant for its code position and must not be
    /// computed or reused within a sibling sequence.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Controladoria | <b>Sincronizar</b></span></div>\n\n");
        builder.OpenComponent<ProgressBar>(1);
        // Read at render time, so the bar shows or hides only when the page re-renders.
        builder.AddComponentParameter(2, "Exibir", progressBar);
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "container mt-3");
        builder.OpenComponent<EditForm>(6);
        builder.AddComponentParameter(7, "Model", monitoramentoSincronizarDto);
        // OnValidSubmit fires only after DataAnnotationsValidator passes. BtSincronizarClick then
        // adds its own check on LojasId.
        builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, BtSincronizarClick));
        // The form's EditContext is ignored. BuildFormulario writes its frames straight into the
        // form's builder.
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormulario));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildFormulario(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CustomValidation>(10);
        // Captured so that ValidarCustom can clear errors and add the LojasId error.
        builder.AddComponentReferenceCapture(11, value => customValidation = (CustomValidation)value);
        builder.CloseComponent();
        builder.OpenComponent<DataAnnotationsValidator>(13);
        builder.CloseComponent();

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "row");

        // Card de parâmetros
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "col-12 col-lg-7");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "card");
        builder.AddMarkupContent(21, "<div class=\"card-header\">\n                        Parâmetros\n                    </div>\n                    ");
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "card-body");
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "row");

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "col-12");
        // BuildGrid writes into this same builder using sequence numbers 28 to 86, which is why
        // the next element starts at 88.
        BuildGrid(builder);
        builder.CloseElement();

        builder.OpenElement(88, "div");
        builder.AddAttribute(89, "class", "col-12 mt-2");
        builder.OpenComponent<ValidationMessage<List<int>>>(90);
        // Shows messages for LojasId, which is the same key ValidarCustom uses when it reports a
        // missing selection.
        builder.AddComponentParameter(91, "For", (Expression<Func<List<int>>>)(() => monitoramentoSincronizarDto.LojasId));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(93, "div");
        builder.AddAttribute(94, "class", "col-12 mt-2");
        builder.OpenElement(95, "div");
        builder.AddAttribute(96, "class", "row ms-0");
        builder.OpenElement(97, "ul");
        builder.AddAttribute(98, "class", "list-group");

        builder.OpenElement(99, "li");
        builder.AddAttribute(100, "class", "list-group-item d-flex justify-content-between align-items-center");
        builder.AddMarkupContent(101, "\n                                            Sincronizar dado comercial?:*\n                                            ");
        builder.OpenComponent<SfSwitch<bool>>(102);
        builder.AddComponentParameter(103, "OnLabel", "Sim");
        builder.AddComponentParameter(104, "OffLabel", "Não");
        builder.AddComponentParameter(105, "Checked", monitoramentoSincronizarDto.Comercial);
        // Checked, CheckedChanged and CheckedExpression together make a manual two-way binding on
        // the model flag, which the route value seeds.
        builder.AddComponentParameter(106, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => monitoramentoSincronizarDto.Comercial = value));
        builder.AddComponentParameter(107, "CheckedExpression", (Expression<Func<bool>>)(() => monitoramentoSincronizarDto.Comercial));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(109, "li");
        builder.AddAttribute(110, "class", "list-group-item d-flex justify-content-between align-items-center");
        builder.AddMarkupContent(111, "\n                                            Sincronizar dado financeiro?:*\n                                            ");
        builder.OpenComponent<SfSwitch<bool>>(112);
        builder.AddComponentParameter(113, "OnLabel", "Sim");
        builder.AddComponentParameter(114, "OffLabel", "Não");
        builder.AddComponentParameter(115, "Checked", monitoramentoSincronizarDto.Financeiro);
        // Same manual binding as the commercial switch, here on the Financeiro flag.
        builder.AddComponentParameter(116, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => monitoramentoSincronizarDto.Financeiro = value));
        builder.AddComponentParameter(117, "CheckedExpression", (Expression<Func<bool>>)(() => monitoramentoSincronizarDto.Financeiro));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(119, "div");
        builder.AddAttribute(120, "class", "col-6 mt-2");
        builder.OpenComponent<SfDatePicker<DateTime>>(121);
        // With Start and Depth both set to Year, the calendar picks months only, which matches the
        // MMMM yyyy display.
        builder.AddComponentParameter(122, "Format", "MMMM yyyy");
        builder.AddComponentParameter(123, "Start", Syncfusion.Blazor.Calendars.CalendarView.Year);
        builder.AddComponentParameter(124, "Depth", Syncfusion.Blazor.Calendars.CalendarView.Year);
        // Read-only, so the period always stays the route value copied in OnInitializedAsync.
        builder.AddComponentParameter(125, "Readonly", true);
        builder.AddComponentParameter(126, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
        builder.AddComponentParameter(127, "Placeholder", "Período:*");
        builder.AddComponentParameter(128, "Value", monitoramentoSincronizarDto.Periodo);
        builder.AddComponentParameter(129, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => monitoramentoSincronizarDto.Periodo = value));
        builder.AddComponentParameter(130, "ValueExpression", (Expression<Func<DateTime>>)(() => monitoramentoSincronizarDto.Periodo));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(132, "div");
        builder.AddAttribute(133, "class", "col-6 mt-2");
        builder.OpenComponent<SfTextBox>(134);
        // Read-only display of FonteDeDados. No code in this page assigns it except its own
        // ValueChanged.
        builder.AddComponentParameter(135, "Readonly", true);
        builder.AddComponentParameter(136, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
        builder.AddComponentParameter(137, "Placeholder", "Fonte de dados:");
        builder.AddComponentParameter(138, "Value", monitoramentoSincronizarDto.FonteDeDados);
        builder.AddComponentParameter(139, "ValueChanged", EventCallback.Factory.Create<string>(this, value => monitoramentoSincronizarDto.FonteDeDados = value));
        builder.AddComponentParameter(140, "ValueExpression", (Expression<Func<string>>)(() => monitoramentoSincronizarDto.FonteDeDados));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Card de progresso
        builder.OpenElement(142, "div");
        builder.AddAttribute(143, "class", "col-12 col-lg-5 mt-2 mt-lg-0");
        builder.OpenElement(144, "div");
        builder.AddAttribute(145, "class", "card");
        builder.AddMarkupContent(146, "<div class=\"card-header\">\n                        Progresso\n                    </div>\n                    ");
        builder.OpenElement(147, "div");
        builder.AddAttribute(148, "class", "card-body");
        // Receives the same observable collection each render, so messages that OnProgress appends
        // reach the grid's data. Value shows the latest index.
        builder.OpenComponent<GridProgresso>(149);
        builder.AddComponentParameter(150, "Data", hubProgressDto);
        builder.AddComponentParameter(151, "Value", ProgressValue);
        builder.AddComponentParameter(152, "Height", "303px");
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The footer sits inside the row div, before the row div is closed.
        BuildRodape(builder);

        builder.CloseElement();
    }

    private void BuildGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfGrid<OrcamentoOutputDTO>>(28);
        builder.AddComponentParameter(29, "DataSource", Data);
        builder.AddComponentParameter(30, "Height", "200px");
        builder.AddComponentParameter(31, "Width", "100%");
        builder.AddComponentParameter(32, "AllowPaging", false);
        builder.AddComponentParameter(33, "AllowSorting", true);
        builder.AddComponentParameter(34, "AllowFiltering", true);
        builder.AddComponentParameter(35, "AllowResizing", false);
        // Multiple row selection together with the checkbox column lets several stores be chosen
        // at once.
        builder.AddComponentParameter(36, "AllowSelection", true);
        builder.AddComponentParameter(37, "EnableHover", true);
        builder.AddComponentParameter(38, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<GridSelectionSettings>(39);
            gridBuilder.AddComponentParameter(40, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Row);
            gridBuilder.AddComponentParameter(41, "Type", Syncfusion.Blazor.Grids.SelectionType.Multiple);
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<GridEvents<OrcamentoOutputDTO>>(43);
            // Both handlers re-read the whole selection from the grid, so LojasId always mirrors
            // what is currently checked.
            gridBuilder.AddComponentParameter(44, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<OrcamentoOutputDTO>>(this, GridRowSelect));
            gridBuilder.AddComponentParameter(45, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<OrcamentoOutputDTO>>(this, GridRowDeselect));
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<GridTemplates>(47);
            gridBuilder.AddComponentParameter(48, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(contextEmpty => emptyBuilder =>
                emptyBuilder.AddMarkupContent(49, "<div class=\"grid-no-data\">Não há orçamento calculado no perído informado</div>")));
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<GridColumns>(51);
            gridBuilder.AddComponentParameter(52, "ChildContent", (RenderFragment)BuildGridColumns);
            gridBuilder.CloseComponent();
        }));
        // Sequence 86 follows the grid's child content. The captured instance is what
        // GridRowSelect and GridRowDeselect query.
        builder.AddComponentReferenceCapture(86, value => Grid = (SfGrid<OrcamentoOutputDTO>)value);
        builder.CloseComponent();
    }

    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(53);
        builder.AddComponentParameter(54, "Type", Syncfusion.Blazor.Grids.ColumnType.CheckBox);
        builder.AddComponentParameter(55, "Width", "50");
        builder.AddComponentParameter(56, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddComponentParameter(57, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(59);
        // Hidden column marked as the primary key, which gives the grid an identity for each row.
        builder.AddComponentParameter(60, "Field", "Id");
        builder.AddComponentParameter(61, "Visible", false);
        builder.AddComponentParameter(62, "IsPrimaryKey", true);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(64);
        builder.AddComponentParameter(65, "Field", "NumeroLoja");
        builder.AddComponentParameter(66, "HeaderText", "Loja");
        builder.AddComponentParameter(67, "Width", "80");
        builder.AddComponentParameter(68, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddComponentParameter(69, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(71);
        builder.AddComponentParameter(72, "Field", "Status");
        builder.AddComponentParameter(73, "HeaderText", "Status");
        builder.AddComponentParameter(74, "Width", "100");
        builder.AddComponentParameter(75, "Template", (RenderFragment<object>)(contextStatus => statusBuilder =>
            statusBuilder.AddContent(76, MarkupHtml.StatusOrcamentoIcon((contextStatus as OrcamentoOutputDTO).Status))));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(78);
        builder.AddComponentParameter(79, "Field", "DataSync");
        builder.AddComponentParameter(80, "HeaderText", "Última Sincronização");
        builder.AddComponentParameter(81, "Format", "dd/MM/yyyy HH:mm:ss");
        builder.AddComponentParameter(82, "Width", "200");
        builder.AddComponentParameter(83, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddComponentParameter(84, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        builder.AddComponentParameter(85, "AllowFiltering", false);
        builder.CloseComponent();
    }

    private void BuildRodape(RenderTreeBuilder builder)
    {
        builder.OpenElement(154, "div");
        builder.AddAttribute(155, "class", "col-12 mt-2 mb-2");
        builder.OpenElement(156, "div");
        builder.AddAttribute(157, "class", "card");
        builder.OpenElement(158, "div");
        builder.AddAttribute(159, "class", "card-footer");
        builder.OpenElement(160, "div");
        builder.AddAttribute(161, "class", "row row-cols-auto d-flex flex-row-reverse");
        builder.OpenElement(162, "div");

        builder.OpenComponent<SfButton>(163);
        // A submit button, so clicking it submits the EditForm. Disabled follows IsDisable, and a
        // new value is picked up when OnChange causes a re-render.
        builder.AddComponentParameter(164, "type", "submit");
        builder.AddComponentParameter(165, "CssClass", "e-primary");
        builder.AddComponentParameter(166, "IconCss", "icon-btn icon-btn-sincronizar");
        builder.AddComponentParameter(167, "Disabled", _hubClientState.IsDisable);
        builder.AddComponentParameter(168, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(169, "Sincronizar")));
        builder.CloseComponent();

        builder.OpenComponent<SfButton>(171);
        builder.AddComponentParameter(172, "type", "reset");
        builder.AddComponentParameter(173, "CssClass", "e-secundary");
        builder.AddComponentParameter(174, "IconCss", "icon-btn icon-btn-voltar");
        // Goes back one step in browser history through JS interop. The returned task is not
        // awaited, so the handler returns at once.
        builder.AddComponentParameter(175, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _js.InvokeVoidAsync("history.go", -1); }));
        builder.AddComponentParameter(176, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(177, "Voltar")));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
    #endregion
    /// <summary>
    /// Evento inicial da página; configurar suas propriedades e carregar os dados iniciais.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Both subscriptions are taken before the first await, so changes raised during
            // loading already re-render the page. Dispose removes both.
            _hubClientState.OnChange += StateHasChanged;
            _hubClientAppService.ReturnProgress += OnProgress;
            // Blazor renders when the first await yields, so the bar is visible while
            // GetCalculadosAsync is running.
            progressBar = true;
            var response = await _orcamentoApiService.GetCalculadosAsync(Periodo);
            // inicializa objeto referente ao botão 'Sincronizar'
            if (response.IsSuccess)
            {
                // The model is seeded only on success. After a failure, Periodo and the two flags
                // keep their default values.
                Data = response.Value;
                monitoramentoSincronizarDto.Periodo = Periodo;
                monitoramentoSincronizarDto.Comercial = Comercial;
                monitoramentoSincronizarDto.Financeiro = Financeiro;
            }
            else
            _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
        }
        catch (Exception ex)
        {
            // Shows the message and inner exception with HTML line breaks, tagged with the event
            // name so the failing step is visible.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
        finally
        {
            // Runs after success, failure or exception. Blazor renders again when
            // OnInitializedAsync completes, which hides the bar.
            progressBar = false;
        }
    }
    /// <summary>
    /// Evento progress; demostrar o progresso no front.
    /// </summary>
    private void OnProgress(HubProgressDTO _hubProgressDto)
    {
        // Each message moves the displayed value to its Index and adds one entry, so the list
        // grows by one per event until the next submit clears it.
        ProgressValue = _hubProgressDto.Index;
        StateHasChanged();
        hubProgressDto.Add(_hubProgressDto);
    }
    /// <summary>
    /// Evento de seleção de itens na grid; coleta dados dos itens selecionados.
    /// </summary>
    private async Task GridRowSelect(RowSelectEventArgs<OrcamentoOutputDTO> args)
    {
        // For example, selecting rows whose LojaId values are 3 and 7 gives LojasId [3, 7].
        SelectedDataItens = await Grid.GetSelectedRecordsAsync();
        monitoramentoSincronizarDto.LojasId = SelectedDataItens.Select(x => x.LojaId).ToList();
    }
    /// <summary>
    /// Evento de desseleção de itens na grid; atualiza os dados dos itens que continuam selecionados.
    /// </summary>
    private async Task GridRowDeselect(RowDeselectEventArgs<OrcamentoOutputDTO> args)
    {
        // Continuing the example, deselecting the row with LojaId 3 leaves LojasId [7].
        // Deselecting every row leaves an empty list, which ValidarCustom rejects.
        SelectedDataItens = await Grid.GetSelectedRecordsAsync();
        monitoramentoSincronizarDto.LojasId = SelectedDataItens.Select(x => x.LojaId).ToList();
    }
    #region Validação
    /// <summary>
    /// Returns true only when at least one store is selected. Errors are cleared first so an old
    /// message does not linger, and an exception shows a toast and returns false.
    /// </summary>
    private bool ValidarCustom()
    {
        try
        {
            customValidation?.ClearErrors();
            Dictionary<string, List<string>> errorsBase = new Dictionary<string, List<string>>();
            // A null list and an empty list both count as no selection.
            if (monitoramentoSincronizarDto.LojasId == null || monitoramentoSincronizarDto.LojasId.Count == 0)
            {
                errorsBase.Add("LojasId", new List<string> { $"Selecione a(s) Loja(s)." });
            }
            if (errorsBase.Any())
            {
                customValidation?.DisplayErrors(errorsBase);
            }
            else
            {
                return true;
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
        }
        return false;
    }
    #endregion
    /// <summary>
    /// Evento de click do botão 'Sincronizar' do 'EditForm'; inicia o processo de sincronização.
    /// </summary>
    private void BtSincronizarClick()
    {
        try
        {
            // Progress is cleared only after validation passes, so a rejected submit leaves the
            // previous run's messages on screen.
            if (ValidarCustom())
            {
                hubProgressDto.Clear();
                ParametroHubFilter parametroFilter = new()
                {
                    LojasId = monitoramentoSincronizarDto.LojasId,
                    SincronizarComercial = monitoramentoSincronizarDto.Comercial,
                    SincronizarFinanceiro = monitoramentoSincronizarDto.Financeiro,
                    Periodo = monitoramentoSincronizarDto.Periodo,
                };
                // Progress for this run comes back later through ReturnProgress into OnProgress.
                _hubClientAppService.MonitoramentoSincronizar(parametroFilter);
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtSincronizarClick", EToastLevel.Error);
        }
    }
    /// <summary>
    /// Ação que ocorre quando ao sair da página
    /// </summary>
    public void Dispose()
    {
        // Removes the handlers added in OnInitializedAsync. If these services outlive the page,
        // leaving the handlers attached would keep calling StateHasChanged and OnProgress on a
        // disposed component.
        _hubClientState.OnChange -= StateHasChanged;
        _hubClientAppService.ReturnProgress -= OnProgress;
    }
}

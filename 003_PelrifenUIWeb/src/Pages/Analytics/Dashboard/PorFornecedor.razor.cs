/*
 * Renders a supplier analytics dashboard: summary cards with totals and percentages, and a paged
 * grid with one row per supplier. The user picks stores in a dialog and a date range in the
 * toolbar. Both go into SelectedFilter, which is restored from and saved to browser session
 * storage under "filtroAnalytics". Pressing Filtrar validates the filter and sends it through the
 * hub client service without waiting. The result arrives later through the ReturnAnalitycsHub
 * event, which replaces DTO and fills the timing values. Progress events fill the time dialog, and
 * the progressBar flag swaps cards and grid for skeletons while a request is running.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Pelrifen.Domain.Dtos.Analytics;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Extensions;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Text.Json;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using MouseEventArgs = Microsoft.AspNetCore.Components.Web.MouseEventArgs;

namespace Pelrifen.UI.Web.Pages.Analytics.Dashboard;

/// <summary>
/// The page can only be opened by users in either of the two listed roles, and it is served at the
/// route below.
/// </summary>
[Authorize(Roles = "Admin,AnalyticsFornec")]
[Route("/Analytics/Dashboard/Fornecedor")]
public class PorFornecedor : ComponentBase, IDisposable
{
    /// <summary>
    /// Shared client state. Its IsDisable value disables the Lojas and Filtrar buttons, and its
    /// OnChange event is wired to StateHasChanged so those buttons follow state changes.
    /// </summary>
    [Inject] private HubClientState _hubClientState { get; set; }
    [Inject] private IMercadologicoApiService _mercadologicoApiService { get; set; }
    /// <summary>
    /// Supplies the store list used by the store dialog and the breadcrumb.
    /// </summary>
    [Inject] private IEmpresaApiService _empresaApiService { get; set; }
    /// <summary>
    /// Sends the analytics request (GetAnalitycsHub) and raises the ReturnAnalitycsHub and
    /// ReturnProgress events that this page handles.
    /// </summary>
    [Inject] private IHubClientAppService _hubClientAppService { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] private NavigationManager _navigation { get; set; }
    /// <summary>
    /// Used for the session storage extension methods and for opening the help page in a new
    /// window.
    /// </summary>
    [Inject] private IJSRuntime _js { get; set; }

    /// <summary>
    /// Store dialog reference, assigned by component reference capture during rendering. It is null
    /// until the first render completes. The toolbar and the dialog's own cancel callback call
    /// Exibir and Ocultar on it.
    /// </summary>
    private DialogBox DgFiltrarLojas;
    /// <summary>
    /// Time dialog reference. BtFiltrarClick shows it when a request starts, and the finally block
    /// of OnAnalitycsHub hides it when any response arrives.
    /// </summary>
    private DialogBox DgTempo;
    /// <summary>
    /// Captured inside the EditForm of the store dialog. ValidarCustom reaches it with
    /// null-conditional calls, so validation still runs when the reference has not been captured.
    /// </summary>
    private CustomValidation customValidation;
    
    /// <summary>
    /// Progress messages of the current request. The same instance is passed to GridProgresso.
    /// OnProgress appends to it, and BtFiltrarClick clears it at the start of each run.
    /// </summary>
    private ObservableCollection<HubProgressDTO> hubProgressDto { get; set; } = [];

    /// <summary>
    /// Current dashboard result. It starts as an empty instance, so the cards show default values
    /// before any query. A successful response replaces it as a whole.
    /// </summary>
    private DashboardFornecedorDTO DTO { get; set; } = new();
    
    /// <summary>
    /// The filter sent to the hub and persisted in session storage. When a stored copy exists,
    /// OnInitializedAsync replaces this instance with the deserialized one. The EditForm model and
    /// the date picker then read the new instance on the next render.
    /// </summary>
    private AnalyticsHubFilter SelectedFilter = new();
    /// <summary>
    /// Store numbers of the selected stores joined with " | ", shown in bold in the breadcrumb.
    /// </summary>
    private string NumeroLoja { get; set; }
    /// <summary>
    /// StartTime is set when Filtrar is clicked. The two CalculoTempo strings are filled when the
    /// response arrives and shown in the time dialog.
    /// </summary>
    private AnalyticsInOutTimeDTO inOutTimeDto = new();
    /// <summary>
    /// Index of the most recent progress message, passed to GridProgresso as its Value.
    /// </summary>
    private double ProgressValue { get; set; }
    /// <summary>
    /// Assigned only while the grid is rendered, which means progressBar is false.
    /// BtExportarXlsClick exports through this reference.
    /// </summary>
    private SfGrid<DashboardFornecedorItemDTO> Grid;
    /// <summary>
    /// Full store list from the API. It stays unset if the request fails, and
    /// ExibirNumeroLojaFiltro depends on it being loaded.
    /// </summary>
    IEnumerable<EmpresaLojaOutputDTO> DataLoja { get; set; }

    /// <summary>
    /// True while data is loading. It drives the ProgressBar's Exibir parameter and replaces every
    /// card body and the grid with a Skeleton.
    /// </summary>
    private bool progressBar = false;

    /// <summary>
    /// Each builder call carries a fixed sequence number that identifies its position, and the
    /// renderer compares frames between renders by these numbers. New elements need unused numbers,
    /// and every Open call must be matched by a Close call in the same nesting order. The two
    /// branches of each progressBar check use different numbers so the diff can tell them apart.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddMarkupContent(2, "\n    Analytics360\n")));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n\n");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "breadcrumb-page");
        builder.OpenElement(6, "span");
        builder.AddMarkupContent(7, "Analytics | Análise de Fornecedores | ");
        builder.OpenElement(8, "b");
        builder.AddContent(9, "Loja: ");
        // Displays the joined store numbers built by ExibirNumeroLojaFiltro. The value is empty
        // until the store list and filter have been loaded.
        builder.AddContent(10, NumeroLoja);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(11, "\n\n");

        builder.OpenComponent<ProgressBar>(12);
        // Passes the loading flag, so the bar appears whenever progressBar is true at render time.
        builder.AddComponentParameter(13, "Exibir", progressBar);
        builder.CloseComponent();
        builder.AddMarkupContent(14, "\n\n");

        // Diálogo de seleção de lojas
        builder.OpenComponent<DialogBox>(15);
        builder.AddComponentParameter(16, "Tipo", EDialogBoxType.Filtro);
        builder.AddComponentParameter(17, "Titulo", "Lojas");
        builder.AddComponentParameter(18, "Width", "500px");
        // The dialog has no footer, so the user leaves the store selection only through the cancel
        // callback. Choices are applied immediately through OnSelected.
        builder.AddComponentParameter(19, "ExibirFooter", false);
        // Cancelling only hides the dialog. Any stores already picked stay in
        // SelectedFilter.LojasId.
        builder.AddComponentParameter(20, "OnCancelarClick", EventCallback.Factory.Create(this, () => DgFiltrarLojas.Ocultar()));
        builder.AddAttribute(21, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<EditForm>(22);
            // The form model is read from SelectedFilter on each render, so after the filter is
            // restored from session storage the form points at the restored instance.
            dialog.AddComponentParameter(23, "Model", SelectedFilter);
            dialog.AddAttribute(24, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<CustomValidation>(25);
                // Keeps a reference to the validation component so ValidarCustom can clear and
                // display field errors.
                form.AddComponentReferenceCapture(26, value => customValidation = (CustomValidation)value);
                form.CloseComponent();
                form.AddMarkupContent(27, "\n        ");
                form.OpenElement(28, "div");
                form.AddAttribute(29, "class", "row");
                form.OpenElement(30, "div");
                form.AddAttribute(31, "class", "col-12 mt-2");
                form.OpenComponent<SelectedLoja>(32);
                // Gives the selector the full store list, with the state, municipality and
                // neighbourhood filters hidden.
                form.AddComponentParameter(33, "Data", DataLoja);
                form.AddComponentParameter(34, "Height", "250px");
                form.AddComponentParameter(35, "VisibleEstado", false);
                form.AddComponentParameter(36, "VisibleMunicipio", false);
                form.AddComponentParameter(37, "VisibleBairro", false);
                // The current store ids go in through OnSelecting. The stores the user picks come
                // back through OnSelected, which replaces LojasId and rebuilds the breadcrumb
                // text.
                form.AddComponentParameter(38, "OnSelecting", SelectedFilter.LojasId);
                form.AddComponentParameter(39, "OnSelected", EventCallback.Factory.Create<List<EmpresaLojaOutputDTO>>(this, OnSelectedLoja));
                form.CloseComponent();
                form.AddMarkupContent(40, "\n                ");
                form.OpenComponent<ValidationMessage<List<int>>>(41);
                // Shows errors under the LojasId field. ValidarCustom registers its message under
                // the key "LojasId", so that key and this property must keep the same name.
                form.AddComponentParameter(42, "For", (Expression<Func<List<int>>>)(() => SelectedFilter.LojasId));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();
            }));
            dialog.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(43, value => DgFiltrarLojas = (DialogBox)value);
        builder.CloseComponent();
        builder.AddMarkupContent(44, "\n\n");

        // Diálogo de tempo de execução
        builder.OpenComponent<DialogBox>(45);
        // Information dialog with progress and timing. It is opened automatically by
        // BtFiltrarClick or manually from the Tempo button.
        builder.AddComponentParameter(46, "Tipo", EDialogBoxType.Informacao);
        builder.AddComponentParameter(47, "Titulo", "Tempo de execução");
        builder.AddComponentParameter(48, "Width", "500px");
        builder.AddAttribute(49, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenElement(50, "div");
            dialog.AddAttribute(51, "class", "row");
            dialog.OpenElement(52, "div");
            dialog.AddAttribute(53, "class", "col-12 mb-2");
            dialog.OpenComponent<GridProgresso>(54);
            // Passes the same ObservableCollection instance that OnProgress appends to, along with
            // the latest progress index.
            dialog.AddComponentParameter(55, "Data", hubProgressDto);
            dialog.AddComponentParameter(56, "Value", ProgressValue);
            dialog.AddComponentParameter(57, "Height", "300px");
            dialog.CloseComponent();
            dialog.CloseElement();
            dialog.AddMarkupContent(58, "\n        ");
            dialog.OpenElement(59, "div");
            dialog.AddAttribute(60, "class", "col");
            dialog.OpenElement(61, "div");
            dialog.AddAttribute(62, "class", "card card-text text-center");
            dialog.OpenElement(63, "span");
            dialog.AddContent(64, "Query: ");
            // Server-side query duration, taken from the response's EndQueryTime minus
            // StartQueryTime and formatted in OnAnalitycsHub.
            dialog.AddContent(65, inOutTimeDto.CalculoTempo);
            dialog.AddContent(66, " ms");
            dialog.CloseElement();
            dialog.CloseElement();
            dialog.CloseElement();
            dialog.AddMarkupContent(67, "\n        ");
            dialog.OpenElement(68, "div");
            dialog.AddAttribute(69, "class", "col");
            dialog.OpenElement(70, "div");
            dialog.AddAttribute(71, "class", "card card-text text-center");
            dialog.OpenElement(72, "span");
            dialog.AddContent(73, "Total: ");
            // Time from the click that started the request until its response was handled,
            // measured on the client with UTC timestamps.
            dialog.AddContent(74, inOutTimeDto.CalculoTempoFinal);
            dialog.AddContent(75, " ms");
            dialog.CloseElement();
            dialog.CloseElement();
            dialog.CloseElement();
            dialog.CloseElement();
        }));
        builder.AddComponentReferenceCapture(76, value => DgTempo = (DialogBox)value);
        builder.CloseComponent();
        builder.AddMarkupContent(77, "\n\n");

        // Barra de ferramentas
        builder.OpenElement(78, "div");
        builder.AddAttribute(79, "class", "toolbar-container");
        builder.OpenComponent<SfToolbar>(80);
        builder.AddComponentParameter(81, "Width", "100%");
        builder.AddAttribute(82, "ChildContent", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<ToolbarItems>(83);
            toolbar.AddAttribute(84, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<ToolbarItem>(85);
                items.AddComponentParameter(86, "TooltipText", "Voltar");
                items.AddAttribute(87, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfButton>(88);
                    item.AddComponentParameter(89, "CssClass", "e-outline e-custom");
                    item.AddComponentParameter(90, "IconCss", "bar-voltar");
                    // Back button: navigates to the application root.
                    item.AddComponentParameter(91, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/")));
                    item.CloseComponent();
                }));
                items.CloseComponent();
                items.AddMarkupContent(92, "\n            ");

                items.OpenComponent<ToolbarItem>(93);
                items.AddComponentParameter(94, "TooltipText", "Lojas");
                items.AddAttribute(95, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfButton>(96);
                    item.AddComponentParameter(97, "CssClass", "e-outline");
                    item.AddComponentParameter(98, "IconCss", "bar-loja");
                    // Disabled while the shared hub state reports IsDisable, which blocks opening
                    // the store dialog.
                    item.AddComponentParameter(99, "Disabled", _hubClientState.IsDisable);
                    item.AddComponentParameter(100, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DgFiltrarLojas.Exibir()));
                    item.CloseComponent();
                }));
                items.CloseComponent();
                items.AddMarkupContent(101, "\n            ");

                items.OpenComponent<ToolbarItem>(102);
                items.AddComponentParameter(103, "TooltipText", "Período");
                items.AddAttribute(104, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<SelectedDataPeriodo>(105);
                    // Max is today, which keeps future dates out of the range. The start and end
                    // dates come from SelectedFilter, so a restored filter shows its saved period.
                    item.AddComponentParameter(106, "Max", DateTime.Today);
                    item.AddComponentParameter(107, "StartDate", SelectedFilter.DataInicial);
                    item.AddComponentParameter(108, "EndDate", SelectedFilter.DataFinal);
                    // A range selection writes the start date, end date and day count into
                    // SelectedFilter through OnSelectedRangeDate.
                    item.AddComponentParameter(109, "OnSelectedRange", EventCallback.Factory.Create<RangePickerEventArgs<DateTime>>(this, OnSelectedRangeDate));
                    item.CloseComponent();
                }));
                items.CloseComponent();
                items.AddMarkupContent(110, "\n            ");

                items.OpenComponent<ToolbarItem>(111);
                items.AddComponentParameter(112, "TooltipText", "Filtrar");
                items.AddAttribute(113, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfButton>(114);
                    item.AddComponentParameter(115, "CssClass", "e-round");
                    item.AddComponentParameter(116, "IconCss", "bar-filtrar");
                    item.AddComponentParameter(117, "IsPrimary", true);
                    // Uses the same hub state flag as the Lojas button, so no new request can be
                    // started while IsDisable is true.
                    item.AddComponentParameter(118, "Disabled", _hubClientState.IsDisable);
                    // Starts validation and the hub request. The result does not return here but
                    // through the ReturnAnalitycsHub event.
                    item.AddComponentParameter(119, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtFiltrarClick));
                    item.CloseComponent();
                }));
                items.CloseComponent();
                items.AddMarkupContent(120, "\n            ");

                items.OpenComponent<ToolbarItem>(121);
                items.AddComponentParameter(122, "TooltipText", "Exporta xlsx");
                items.AddComponentParameter(123, "Align", ItemAlign.Right);
                items.AddAttribute(124, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfButton>(125);
                    item.AddComponentParameter(126, "CssClass", "e-outline e-custom");
                    item.AddComponentParameter(127, "IconCss", "bar-exportar-xls");
                    // Exports the grid to Excel through BtExportarXlsClick.
                    item.AddComponentParameter(128, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtExportarXlsClick));
                    item.CloseComponent();
                }));
                items.CloseComponent();
                items.AddMarkupContent(129, "\n            ");

                items.OpenComponent<ToolbarItem>(130);
                items.AddComponentParameter(131, "TooltipText", "Tempo");
                items.AddComponentParameter(132, "Align", ItemAlign.Right);
                items.AddAttribute(133, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfButton>(134);
                    item.AddComponentParameter(135, "CssClass", "e-outline e-custom");
                    item.AddComponentParameter(136, "IconCss", "bar-time");
                    // Opens the time dialog at any time, showing the progress and timings of the
                    // last request.
                    item.AddComponentParameter(137, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DgTempo.Exibir()));
                    item.CloseComponent();
                }));
                items.CloseComponent();
                items.AddMarkupContent(138, "\n            ");

                items.OpenComponent<ToolbarItem>(139);
                items.AddComponentParameter(140, "TooltipText", "Ajuda");
                items.AddComponentParameter(141, "Align", ItemAlign.Right);
                items.AddAttribute(142, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfButton>(143);
                    item.AddComponentParameter(144, "CssClass", "e-outline e-custom");
                    item.AddComponentParameter(145, "IconCss", "bar bar-ajuda");
                    item.AddComponentParameter(146, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    {
                        // Opens the help page in a new window through JS interop. The returned
                        // task is discarded, so this click does not observe a failure of that
                        // call.
                        _ = _js.InvokeVoidAsync("window.open", "https://help.example/?post_type=docs&p=571");
                    }));
                    item.CloseComponent();
                }));
                items.CloseComponent();
            }));
            toolbar.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(147, "\n\n");

        builder.OpenElement(148, "div");
        builder.AddAttribute(149, "class", "container-fluid");
        builder.OpenElement(150, "div");
        builder.AddAttribute(151, "class", "row");

        // Total de compras
        builder.OpenElement(152, "div");
        builder.AddAttribute(153, "class", "col-12 col-lg-2 col-xl-2 mb-3");
        builder.OpenElement(154, "div");
        builder.AddAttribute(155, "class", "card h-100 shadow-sm text-center");
        builder.OpenElement(156, "div");
        builder.AddAttribute(157, "class", "card-body");
        // While loading, a card skeleton is shown instead of the values. The same pattern repeats
        // in every card and in the grid below.
        if (progressBar)
        {
            builder.OpenComponent<Skeleton>(158);
            builder.AddComponentParameter(159, "Modelo", ESkeletonModelo.Card);
            builder.CloseComponent();
        }
        else
        {
            builder.AddMarkupContent(160, "<i class=\"i-analytics-compra\"></i>\n                        ");
            builder.AddMarkupContent(161, "<h6>Total Compras</h6>\n                        ");
            builder.OpenElement(162, "h6");
            builder.AddAttribute(163, "class", "fw-bold pb-2");
            // "c2" formats the value as currency of the current culture with two decimals.
            builder.AddContent(164, DTO.TotalCompra.ToString("c2"));
            builder.CloseElement();
            builder.AddMarkupContent(165, "\n                        ");
            builder.OpenElement(166, "span");
            builder.AddAttribute(167, "class", "border-top border-bottom p-2");
            builder.AddMarkupContent(168, "Total Pedido:\n                            ");
            builder.OpenElement(169, "span");
            builder.AddAttribute(170, "class", "fw-bold");
            // Order total, formatted as currency in the same way as the purchase total above.
            builder.AddContent(171, DTO.TotalPedido.ToString("c2"));
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(172, "\n        ");

        // Situação das entregas
        builder.OpenElement(173, "div");
        builder.AddAttribute(174, "class", "col-12 col-lg-2 col-xl-2 mb-3");
        builder.OpenElement(175, "div");
        builder.AddAttribute(176, "class", "card h-100 shadow-sm text-center");
        builder.OpenElement(177, "div");
        builder.AddAttribute(178, "class", "card-body");
        if (progressBar)
        {
            builder.OpenComponent<Skeleton>(179);
            builder.AddComponentParameter(180, "Modelo", ESkeletonModelo.Card);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(181, "ul");
            builder.AddAttribute(182, "class", "list-group list-group-flush");
            builder.OpenElement(183, "li");
            builder.AddAttribute(184, "class", "list-group-item text-start");
            builder.AddMarkupContent(185, "<i class=\"i-analytics-sucesso\"></i>\n                                ");
            builder.AddMarkupContent(186, "<span>Total Entregue:</span>\n                                ");
            builder.OpenElement(187, "span");
            builder.AddAttribute(188, "class", "fw-bold");
            // "p0" multiplies by 100 and shows no decimals, so a stored fraction of 0.87 is shown
            // as 87 %. The percentages are therefore expected as fractions of 1.
            builder.AddContent(189, DTO.PercentualTotalEntregaTotalPedido.ToString("p0"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(190, "\n                            ");
            builder.OpenElement(191, "li");
            builder.AddAttribute(192, "class", "list-group-item text-center");
            builder.AddMarkupContent(193, "<i class=\"i-analytics-alerta\"></i>\n                                ");
            builder.AddMarkupContent(194, "<span>Entrega Parcial:</span>\n                                ");
            builder.OpenElement(195, "span");
            builder.AddAttribute(196, "class", "fw-bold");
            builder.AddContent(197, DTO.PercentualTotalEntregaParcialPedido.ToString("p0"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(198, "\n                            ");
            builder.OpenElement(199, "li");
            builder.AddAttribute(200, "class", "list-group-item text-end");
            builder.AddMarkupContent(201, "<i class=\"i-analytics-erro\"></i>\n                                ");
            builder.AddMarkupContent(202, "<span>Não Entregue:</span>\n                                ");
            builder.OpenElement(203, "span");
            builder.AddAttribute(204, "class", "fw-bold");
            // Share not delivered, also stored as a fraction and shown with the "p0" format.
            builder.AddContent(205, DTO.PercentualTotalNaoEntreguePedido.ToString("p0"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(206, "\n        ");

        // Total de devoluções
        builder.OpenElement(207, "div");
        builder.AddAttribute(208, "class", "col-12 col-lg-2 col-xl-2 mb-3");
        builder.OpenElement(209, "div");
        builder.AddAttribute(210, "class", "card h-100 shadow-sm text-center");
        builder.OpenElement(211, "div");
        builder.AddAttribute(212, "class", "card-body");
        if (progressBar)
        {
            builder.OpenComponent<Skeleton>(213);
            builder.AddComponentParameter(214, "Modelo", ESkeletonModelo.Card);
            builder.CloseComponent();
        }
        else
        {
            builder.AddMarkupContent(215, "<i class=\"i-analytics-devolucao\"></i>\n                        ");
            builder.AddMarkupContent(216, "<h6>Total Devolução</h6>\n                        ");
            builder.OpenElement(217, "h5");
            // Return total, formatted as currency with two decimals.
            builder.AddContent(218, DTO.TotalDevolucao.ToString("c2"));
            builder.CloseElement();
            builder.AddMarkupContent(219, "\n                        ");
            builder.OpenElement(220, "span");
            builder.AddAttribute(221, "class", "border-top border-bottom p-1");
            builder.OpenElement(222, "span");
            // "p2" keeps two decimals, for example 0.0345 is shown as 3.45 %.
            builder.AddContent(223, DTO.PercentualTotalDevolucao.ToString("p2"));
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(224, "\n        ");

        // Saldo de trocas
        builder.OpenElement(225, "div");
        builder.AddAttribute(226, "class", "col-12 col-lg-2 col-xl-2 mb-3");
        builder.OpenElement(227, "div");
        builder.AddAttribute(228, "class", "card h-100 shadow-sm text-center");
        builder.OpenElement(229, "div");
        builder.AddAttribute(230, "class", "card-body");
        if (progressBar)
        {
            builder.OpenComponent<Skeleton>(231);
            builder.AddComponentParameter(232, "Modelo", ESkeletonModelo.Card);
            builder.CloseComponent();
        }
        else
        {
            builder.AddMarkupContent(233, "<i class=\"i-analytics-troca\"></i>\n                        ");
            builder.AddMarkupContent(234, "<h6>Saldo Troca</h6>\n                        ");
            builder.OpenElement(235, "h5");
            // Exchange balance total, formatted as currency with two decimals.
            builder.AddContent(236, DTO.TotalSaldoTroca.ToString("c2"));
            builder.CloseElement();
            builder.AddMarkupContent(237, "\n                        ");
            builder.OpenElement(238, "span");
            builder.AddAttribute(239, "class", "border-top border-bottom p-1");
            builder.OpenElement(240, "span");
            builder.AddContent(241, DTO.PercentualTotalSaldoTroca.ToString("p2"));
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(242, "\n        ");

        // Total de verbas
        builder.OpenElement(243, "div");
        builder.AddAttribute(244, "class", "col-12 col-lg-2 col-xl-2 mb-3");
        builder.OpenElement(245, "div");
        builder.AddAttribute(246, "class", "card h-100 shadow-sm text-center");
        builder.OpenElement(247, "div");
        builder.AddAttribute(248, "class", "card-body");
        if (progressBar)
        {
            builder.OpenComponent<Skeleton>(249);
            builder.AddComponentParameter(250, "Modelo", ESkeletonModelo.Card);
            builder.CloseComponent();
        }
        else
        {
            builder.AddMarkupContent(251, "<i class=\"i-analytics-verba\"></i>\n                        ");
            builder.AddMarkupContent(252, "<h6>Total de Verbas</h6>\n                        ");
            builder.OpenElement(253, "h5");
            // Budget total, formatted as currency. Its percentage is shown below with two
            // decimals.
            builder.AddContent(254, DTO.TotalVerba.ToString("c2"));
            builder.CloseElement();
            builder.AddMarkupContent(255, "\n                        ");
            builder.OpenElement(256, "span");
            builder.AddAttribute(257, "class", "border-top border-bottom p-1");
            builder.OpenElement(258, "span");
            builder.AddContent(259, DTO.PercentualTotalVerba.ToString("p2"));
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(260, "\n        ");

        // Prazo médio
        builder.OpenElement(261, "div");
        builder.AddAttribute(262, "class", "col-12 col-lg-2 col-xl-2 mb-3");
        builder.OpenElement(263, "div");
        builder.AddAttribute(264, "class", "card h-100 shadow-sm text-center");
        // The heading of this card sits outside card-body, so it stays visible while the skeleton
        // replaces only the value.
        builder.AddMarkupContent(265, "<div class=\"mt-3\"><i class=\"i-analytics-prazo\"></i>\n                    <h6>Prazo Médio</h6></div>\n                ");
        builder.OpenElement(266, "div");
        builder.AddAttribute(267, "class", "card-body");
        if (progressBar)
        {
            builder.OpenComponent<Skeleton>(268);
            builder.AddComponentParameter(269, "Modelo", ESkeletonModelo.Card);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(270, "h5");
            // "d2" pads the whole number to at least two digits, for example 7 is shown as "07
            // dia(s)".
            builder.AddContent(271, DTO.PrazoMedio.ToString("d2"));
            builder.AddContent(272, " dia(s)");
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(273, "\n    ");

        // Grid de fornecedores
        builder.OpenElement(274, "div");
        builder.AddAttribute(275, "class", "row");
        builder.OpenElement(276, "div");
        builder.AddAttribute(277, "class", "col-12 mb-3");
        builder.OpenElement(278, "div");
        builder.AddAttribute(279, "class", "card h-100 shadow-sm");
        builder.OpenElement(280, "div");
        builder.AddAttribute(281, "class", "card-body");
        // The grid component only exists when not loading. A new load removes it, and the
        // reference is captured again when it reappears.
        if (progressBar)
        {
            builder.OpenComponent<Skeleton>(282);
            builder.AddComponentParameter(283, "Modelo", ESkeletonModelo.Card);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<SfGrid<DashboardFornecedorItemDTO>>(284);
            // Bound to DTO.Itens. Replacing DTO in OnAnalitycsHub gives the grid a new list on the
            // next render.
            builder.AddComponentParameter(285, "DataSource", DTO.Itens);
            builder.AddComponentParameter(286, "Height", "calc(100vh - 455px) !important");
            builder.AddComponentParameter(287, "Width", "100%");
            builder.AddComponentParameter(288, "AllowResizing", true);
            builder.AddComponentParameter(289, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddComponentParameter(290, "AllowSorting", true);
            builder.AddComponentParameter(291, "AllowFiltering", true);
            builder.AddComponentParameter(292, "AllowPaging", true);
            builder.AddComponentParameter(293, "AllowSelection", true);
            builder.AddComponentParameter(294, "AllowExcelExport", true);
            builder.AddComponentParameter(295, "EnableHover", true);
            builder.AddAttribute(296, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridPageSettings>(297);
                // Eighty rows per page. Because export uses the CurrentPage type, an exported file
                // holds at most this many rows.
                grid.AddComponentParameter(298, "PageSize", 80);
                grid.CloseComponent();
                grid.AddMarkupContent(299, "\n                            ");

                grid.OpenComponent<GridSelectionSettings>(300);
                grid.AddComponentParameter(301, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Row);
                grid.AddComponentParameter(302, "Type", SelectionType.Single);
                grid.CloseComponent();
                grid.AddMarkupContent(303, "\n                            ");

                grid.OpenComponent<GridFilterSettings>(304);
                grid.AddComponentParameter(305, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
                grid.CloseComponent();
                grid.AddMarkupContent(306, "\n                            ");

                grid.OpenComponent<GridEvents<DashboardFornecedorItemDTO>>(307);
                // Registers the handler that blanks aggregate cells during Excel export.
                grid.AddComponentParameter(308, "ExcelAggregateTemplateInfo", new Action<ExcelAggregateEventArgs>(ExcelAggregateTemplateInfoHandler));
                grid.CloseComponent();
                grid.AddMarkupContent(309, "\n                            ");

                grid.OpenComponent<GridTemplates>(310);
                // Text shown when Itens is empty, including before the first query.
                grid.AddAttribute(311, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
                    empty.AddMarkupContent(312, "<div class=\"grid-no-data\">Não há dados para exibir</div>")));
                grid.CloseComponent();
                grid.AddMarkupContent(313, "\n                            ");

                grid.OpenComponent<GridColumns>(314);
                grid.AddAttribute(315, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(316);
                    columns.AddComponentParameter(317, "Field", "FornecedorId");
                    columns.AddComponentParameter(318, "HeaderText", "Fornecedor");
                    columns.AddComponentParameter(319, "Width", "100");
                    columns.AddComponentParameter(320, "HeaderTextAlign", TextAlign.Center);
                    columns.AddComponentParameter(321, "TextAlign", TextAlign.Center);
                    // "d6" pads the supplier id to six digits, so 1234 is shown as 001234. Its
                    // menu filter uses the Contains operator.
                    columns.AddComponentParameter(322, "Format", "d6");
                    columns.AddComponentParameter(323, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                    columns.CloseComponent();
                    columns.AddMarkupContent(324, "\n                                ");

                    columns.OpenComponent<GridColumn>(325);
                    columns.AddComponentParameter(326, "Field", "RazaoSocial");
                    columns.AddComponentParameter(327, "HeaderText", "Razão Social");
                    columns.AddComponentParameter(328, "Width", "300");
                    columns.AddComponentParameter(329, "HeaderTextAlign", TextAlign.Center);
                    columns.AddComponentParameter(330, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                    columns.CloseComponent();
                    columns.AddMarkupContent(331, "\n                                ");

                    columns.OpenComponent<GridColumn>(332);
                    columns.AddComponentParameter(333, "Field", "QuantidadePedido");
                    columns.AddComponentParameter(334, "HeaderText", "Qtde. Pedido");
                    columns.AddComponentParameter(335, "Format", "d2");
                    columns.AddComponentParameter(336, "HeaderTextAlign", TextAlign.Center);
                    columns.AddComponentParameter(337, "TextAlign", TextAlign.Center);
                    columns.AddComponentParameter(338, "AllowFiltering", true);
                    columns.AddComponentParameter(339, "Width", "80");
                    columns.CloseComponent();
                    columns.AddMarkupContent(340, "\n                                ");

                    columns.OpenComponent<GridColumn>(341);
                    columns.AddComponentParameter(342, "Field", "ValorPedido");
                    columns.AddComponentParameter(343, "HeaderText", "Vlr. Pedido");
                    columns.AddComponentParameter(344, "Format", "n2");
                    columns.AddComponentParameter(345, "HeaderTextAlign", TextAlign.Right);
                    columns.AddComponentParameter(346, "TextAlign", TextAlign.Right);
                    columns.AddComponentParameter(347, "AllowFiltering", true);
                    columns.AddComponentParameter(348, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(349, "\n                                ");

                    columns.OpenComponent<GridColumn>(350);
                    columns.AddComponentParameter(351, "Field", "PercentualEntregaTotalPedido");
                    columns.AddComponentParameter(352, "HeaderText", "Total Entregue");
                    columns.AddComponentParameter(353, "Format", "p0");
                    columns.AddComponentParameter(354, "HeaderTextAlign", TextAlign.Center);
                    columns.AddComponentParameter(355, "TextAlign", TextAlign.Center);
                    columns.AddComponentParameter(356, "AllowFiltering", true);
                    columns.AddComponentParameter(357, "Width", "80");
                    // Template column: exactly 1 (100 % delivered) is shown in green, and any
                    // other value in plain text. Both use the "p0" format.
                    columns.AddAttribute(358, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var item = context as DashboardFornecedorItemDTO;
                        if (item.PercentualEntregaTotalPedido == 1m)
                        {
                            cell.OpenElement(359, "i");
                            cell.AddAttribute(360, "class", "text-success");
                            cell.AddContent(361, item.PercentualEntregaTotalPedido.ToString("p0"));
                            cell.CloseElement();
                        }
                        else
                        {
                            cell.AddContent(362, item.PercentualEntregaTotalPedido.ToString("p0"));
                        }
                    }));
                    columns.CloseComponent();
                    columns.AddMarkupContent(363, "\n                                ");

                    columns.OpenComponent<GridColumn>(364);
                    columns.AddComponentParameter(365, "Field", "PercentualEntregaParcialPedido");
                    columns.AddComponentParameter(366, "HeaderText", "Entrega Parcial");
                    columns.AddComponentParameter(367, "Format", "p0");
                    columns.AddComponentParameter(368, "HeaderTextAlign", TextAlign.Center);
                    columns.AddComponentParameter(369, "TextAlign", TextAlign.Center);
                    columns.AddComponentParameter(370, "AllowFiltering", true);
                    columns.AddComponentParameter(371, "Width", "80");
                    columns.CloseComponent();
                    columns.AddMarkupContent(372, "\n                                ");

                    columns.OpenComponent<GridColumn>(373);
                    columns.AddComponentParameter(374, "Field", "PercentualNaoEntreguePedido");
                    columns.AddComponentParameter(375, "HeaderText", "Não Entregue");
                    columns.AddComponentParameter(376, "Format", "p0");
                    columns.AddComponentParameter(377, "HeaderTextAlign", TextAlign.Center);
                    columns.AddComponentParameter(378, "TextAlign", TextAlign.Center);
                    columns.AddComponentParameter(379, "AllowFiltering", true);
                    columns.AddComponentParameter(380, "Width", "80");
                    columns.AddAttribute(381, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var item = context as DashboardFornecedorItemDTO;
                        // Any positive non-delivered share is highlighted in red. Zero is shown
                        // plainly as 0 %.
                        if (item.PercentualNaoEntreguePedido > 0m)
                        {
                            cell.OpenElement(382, "i");
                            cell.AddAttribute(383, "class", "text-danger");
                            cell.AddContent(384, item.PercentualNaoEntreguePedido.ToString("p0"));
                            cell.CloseElement();
                        }
                        else
                        {
                            cell.AddContent(385, item.PercentualNaoEntreguePedido.ToString("p0"));
                        }
                    }));
                    columns.CloseComponent();
                    columns.AddMarkupContent(386, "                                \n                                ");

                    columns.OpenComponent<GridColumn>(387);
                    columns.AddComponentParameter(388, "Field", "ValorCompra");
                    columns.AddComponentParameter(389, "HeaderText", "Vlr. Compra");
                    columns.AddComponentParameter(390, "Format", "n2");
                    columns.AddComponentParameter(391, "HeaderTextAlign", TextAlign.Right);
                    columns.AddComponentParameter(392, "TextAlign", TextAlign.Right);
                    columns.AddComponentParameter(393, "AllowFiltering", true);
                    columns.AddComponentParameter(394, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(395, "                                \n                                ");

                    columns.OpenComponent<GridColumn>(396);
                    columns.AddComponentParameter(397, "Field", "ValorDevolucao");
                    columns.AddComponentParameter(398, "HeaderText", "Vlr. Devolução");
                    columns.AddComponentParameter(399, "Format", "n2");
                    columns.AddComponentParameter(400, "HeaderTextAlign", TextAlign.Right);
                    columns.AddComponentParameter(401, "TextAlign", TextAlign.Right);
                    columns.AddComponentParameter(402, "AllowFiltering", true);
                    columns.AddComponentParameter(403, "Width", "120");
                    columns.CloseComponent();
                    columns.AddMarkupContent(404, "\n                                ");

                    columns.OpenComponent<GridColumn>(405);
                    columns.AddComponentParameter(406, "Field", "PercentualDevolucao");
                    columns.AddComponentParameter(407, "HeaderText", "% Devolução");
                    columns.AddComponentParameter(408, "Format", "p2");
                    columns.AddComponentParameter(409, "HeaderTextAlign", TextAlign.Right);
                    columns.AddComponentParameter(410, "TextAlign", TextAlign.Right);
                    columns.AddComponentParameter(411, "AllowFiltering", false);
                    columns.AddComponentParameter(412, "Width", "80");
                    columns.CloseComponent();
                    columns.AddMarkupContent(413, "\n                                ");

                    columns.OpenComponent<GridColumn>(414);
                    columns.AddComponentParameter(415, "Field", "ValorVerba");
                    columns.AddComponentParameter(416, "HeaderText", "Vlr. Verba");
                    columns.AddComponentParameter(417, "Format", "n2");
                    columns.AddComponentParameter(418, "HeaderTextAlign", TextAlign.Right);
                    columns.AddComponentParameter(419, "TextAlign", TextAlign.Right);
                    columns.AddComponentParameter(420, "AllowFiltering", true);
                    columns.AddComponentParameter(421, "Width", "120");
                    columns.CloseComponent();
                    columns.AddMarkupContent(422, "\n                                ");

                    columns.OpenComponent<GridColumn>(423);
                    columns.AddComponentParameter(424, "Field", "PercentualVerba");
                    columns.AddComponentParameter(425, "HeaderText", "% Verba");
                    columns.AddComponentParameter(426, "Format", "p2");
                    columns.AddComponentParameter(427, "HeaderTextAlign", TextAlign.Right);
                    columns.AddComponentParameter(428, "TextAlign", TextAlign.Right);
                    columns.AddComponentParameter(429, "AllowFiltering", false);
                    columns.AddComponentParameter(430, "Width", "80");
                    columns.CloseComponent();
                    columns.AddMarkupContent(431, "\n                                ");

                    columns.OpenComponent<GridColumn>(432);
                    columns.AddComponentParameter(433, "Field", "TempoEntrega");
                    columns.AddComponentParameter(434, "HeaderText", "Tempo de Entrega");
                    columns.AddComponentParameter(435, "HeaderTextAlign", TextAlign.Center);
                    columns.AddComponentParameter(436, "TextAlign", TextAlign.Center);
                    columns.AddComponentParameter(437, "AllowFiltering", false);
                    columns.AddComponentParameter(438, "Width", "150");
                    // The sign of TempoEntrega picks the text. A positive value below 9999 is
                    // shown in red as "Fora do prazo N dia(s)", and 9999 or more is shown as "-".
                    // A negative value is shown in green with its minus sign, for example -3
                    // becomes "Antes do prazo -3 dia(s)". Zero is shown as "Entrega em dia".
                    columns.AddAttribute(439, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var item = context as DashboardFornecedorItemDTO;
                        if (item.TempoEntrega > 0)
                        {
                            if (item.TempoEntrega >= 9999)
                            {
                                cell.AddMarkupContent(440, "<span>-</span>");
                            }
                            else
                            {
                                cell.OpenElement(441, "i");
                                cell.AddAttribute(442, "class", "text-danger");
                                cell.AddContent(443, "Fora do prazo ");
                                cell.AddContent(444, item.TempoEntrega);
                                cell.AddContent(445, " dia(s)");
                                cell.CloseElement();
                            }
                        }
                        else if (item.TempoEntrega < 0)
                        {
                            cell.OpenElement(446, "i");
                            cell.AddAttribute(447, "class", "text-success");
                            cell.AddContent(448, "Antes do prazo ");
                            cell.AddContent(449, item.TempoEntrega);
                            cell.AddContent(450, " dia(s)");
                            cell.CloseElement();
                        }
                        else
                        {
                            cell.AddMarkupContent(451, "<span>Entrega em dia</span>");
                        }
                    }));
                    columns.CloseComponent();
                    columns.AddMarkupContent(452, "\n                                ");

                    columns.OpenComponent<GridColumn>(453);
                    columns.AddComponentParameter(454, "Field", "PrazoMedio");
                    columns.AddComponentParameter(455, "HeaderText", "Prazo Médio");
                    columns.AddComponentParameter(456, "Width", "120");
                    columns.AddComponentParameter(457, "HeaderTextAlign", TextAlign.Center);
                    columns.AddComponentParameter(458, "TextAlign", TextAlign.Center);
                    columns.AddComponentParameter(459, "Format", "d2");
                    // Average term column, padded with "d2" and filtered with the Contains
                    // operator.
                    columns.AddComponentParameter(460, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Captures the grid instance for export. This happens only when the grid branch
            // renders.
            builder.AddComponentReferenceCapture(461, value => Grid = (SfGrid<DashboardFornecedorItemDTO>)value);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(462, "\n\n");
        // The style block is not scoped to this component. While the page is shown, it also
        // affects body and every card or grid on the page.
        builder.AddMarkupContent(463, "<style>\n    body {\n        background-color: #f9f9f9;\n    }\n\n    .card:hover {\n        box-shadow: 0 1rem 3rem rgba(0, 0, 0, 0.175) !important;\n    }\n\n    .text-green {\n        color: #198754 !important;\n    }\n\n    .text-blue {\n        color: #146eba !important;\n    }\n\n    .text-gold {\n        color: #d19d02 !important;\n    }\n\n    .text-pink {\n        color: #d63384 !important;\n    }\n\n    .e-grid .e-row.e-altrow {\n        background-color: #f5f5f5;\n    }\n</style>");
    }

    /// <summary>
    /// Order matters here. Handlers are attached first, then the store list is loaded and the
    /// active stores are preselected. After that a saved filter is restored, or the default filter
    /// is saved. ExibirNumeroLojaFiltro needs DataLoja, so it runs only after the store request.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // These three subscriptions are removed in Dispose with the same method groups.
            // Without that, the services would keep calling this component after it is gone.
            _hubClientState.OnChange += StateHasChanged;
            _hubClientAppService.ReturnAnalitycsHub += OnAnalitycsHub;
            _hubClientAppService.ReturnProgress += OnProgress;
            
            progressBar = true;

            // Requests stores with the arguments "A,I" and true. The result feeds both the store
            // dialog and the breadcrumb.
            var responseLoja = await _empresaApiService.GetAsync("A,I", true);
            if (responseLoja.IsSuccess)
            {
                DataLoja = responseLoja.Value;

                //Carregar padrão marcando as lojas ativas.
                SelectedFilter.LojasId= DataLoja.Where(x => x.Status == "A").Select(x => x.LojaId).ToList();
            }
            else
            {
                // On a failed request the status code becomes the toast level, and DataLoja stays
                // unset.
                _notificationAppService.ShowToast($"Status Code: {responseLoja.StatusCode}",
                    responseLoja.Message,
                    Conversion.CodeInToastLevel(responseLoja.StatusCode));
            }


            //Obtém as informações dos filtros realizados.
            if (await _js.GetFromSessionStorage("filtroAnalytics") != null)
            {
                var result = await _js.GetFromSessionStorage("filtroAnalytics");
                // A stored filter replaces the whole object, including dates and report fields
                // from the last run. A malformed value makes Deserialize throw, which the catch
                // block below reports.
                SelectedFilter = JsonSerializer.Deserialize<AnalyticsHubFilter>(result)!;

                ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
            }
            else
            {
                // No stored filter: the default active-store selection is shown and then saved, so
                // later visits in the same session restore it.
                ExibirNumeroLojaFiltro(SelectedFilter.LojasId);

                await _js.SetInSessionStorage("filtroAnalytics",JsonSerializer.Serialize(SelectedFilter));
            }
        }
        catch (Exception e)
        {
            // Any failure during initialization, including the store lookup or deserialization, is
            // reported as an error toast. The message and inner exception are joined with HTML
            // line breaks.
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnInitialized",
                EToastLevel.Error);
        }
        finally
        {
            // The loading flag is cleared even after an error, so the cards show values or
            // defaults on the render that follows initialization.
            progressBar = false;
        }
    }

    /// <summary>
    /// Exibir as lojas selecionadas na toolbar
    /// </summary>
    /// <param name="lojasId"></param>
    private void ExibirNumeroLojaFiltro(List<int> lojasId)
    {
        // The result follows the order of DataLoja, not the order of lojasId. For example, ids [3,
        // 1] with stores listed as 1, 2, 3 give "numero of 1 | numero of 3". Ids missing from
        // DataLoja are skipped, and an empty list gives an empty string.
        NumeroLoja =  string.Join(" | ",DataLoja.Where(x => lojasId.Contains(x.LojaId)).Select(x => x.NumeroLoja));
    }
    
    /// <summary>
    /// Loja Selecionada
    /// </summary>
    /// <param name="empresaLojaOutputDto"></param>
    void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
    {
        // Replaces the id list with the stores just chosen, then rebuilds the breadcrumb text.
        SelectedFilter.LojasId = empresaLojaOutputDto.Select(x=>x.LojaId).ToList();

        ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
    }

    /// <summary>
    /// Copies the five hierarchy levels, the level and the label from the first selected entry, and
    /// the ids from every entry. An empty selection resets all levels to zero and clears the id
    /// list in place.
    /// </summary>
    void OnSelectedMercadologico(List<MercadologicoHierarquiaDTO> values){
        if (values.Count > 0)
        {
            SelectedFilter.Mercadologico1 = values[0].Mercadologico1;
            SelectedFilter.Mercadologico2 = values[0].Mercadologico2;
            SelectedFilter.Mercadologico3 = values[0].Mercadologico3;
            SelectedFilter.Mercadologico4 = values[0].Mercadologico4;
            SelectedFilter.Mercadologico5 = values[0].Mercadologico5;
            SelectedFilter.Nivel = values[0].Nivel;
            SelectedFilter.MercadologicosId = values.Select(x => x.Id).ToList();
            // For example, MercadologicoId 12 with Descricao "Bebidas" gives "Mercadológico: 12 -
            // Bebidas".
            SelectedFilter.Mercadologico = "Mercadológico: " + values[0].MercadologicoId + " - " + values[0].Descricao;
        }
        else
        {
            SelectedFilter.Mercadologico1 = 0;
            SelectedFilter.Mercadologico2 = 0;
            SelectedFilter.Mercadologico3 = 0;
            SelectedFilter.Mercadologico4 = 0;
            SelectedFilter.Mercadologico5 = 0;
            SelectedFilter.Nivel = 0;
            SelectedFilter.MercadologicosId.Clear();
            SelectedFilter.Mercadologico = "Mercadológico: (0) Nenhum Selecionado";
        }
    }

    private void OnSelectedRangeDate(RangePickerEventArgs<DateTime> args)
    {
        // Stores the chosen period. The day count is cast to int, which drops any fractional part
        // of DaySpan.
        SelectedFilter.DataInicial = args.StartDate;
        SelectedFilter.DataFinal = args.EndDate;
        SelectedFilter.QuantidadeDias = (int)args.DaySpan;
    }

    private void OnProgress(HubProgressDTO _hubProgressDto)
    {
        // The progress value is updated and a render is requested before the message is appended,
        // so the new entry shows up on a following render.
        ProgressValue = _hubProgressDto.Index;
        StateHasChanged();
        hubProgressDto.Add(_hubProgressDto);
    }

    private bool ValidarCustom()
    {
        try
        {
            // Errors from a previous attempt are cleared first, so only the current problems are
            // displayed.
            customValidation?.ClearErrors();

            Dictionary<string, List<string>> err = new Dictionary<string, List<string>>();

            // The only rule: at least one store must be selected. The user gets both a warning
            // toast and a field error under LojasId.
            if (SelectedFilter.LojasId.Count == 0)
            {
                _notificationAppService.ShowToast("Atenção", "Selecione uma loja.", EToastLevel.Warning);

                err.Add("LojasId", new List<String> { "Selecione uma loja." });
            }

            // Returns true only when no error was collected. Displayed errors and any exception
            // both end in the final return false.
            if (err.Any())
                customValidation?.DisplayErrors(err);
            else
                return true;
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> ValidarCustom",
                EToastLevel.Error);
        }

        return false;
    }

    /// <summary>
    /// Starts a run: sets the loading state, clears old progress, shows the time dialog, stamps the
    /// start time, tags the filter and sends it. The results are handled later in OnAnalitycsHub,
    /// which also clears the loading state.
    /// </summary>
    private async Task BtFiltrarClick()
    {
        try
        {
            if (ValidarCustom())
            {
                progressBar = true;
                hubProgressDto.Clear();

                // The dialog is shown at once, so progress messages appear while the request runs.
                DgTempo.Exibir();

                // UTC timestamp, later subtracted from DateTime.UtcNow in OnAnalitycsHub to get
                // the total time.
                inOutTimeDto.StartTime = DateTime.UtcNow;
                // Must match the ReportCode check in OnAnalitycsHub. If the two values differ,
                // responses are treated as failures and only the warning path runs.
                SelectedFilter.ReportCode = 5;  // Analise Fornecedores
                SelectedFilter.SyncRequired = new Version(4, 8, 0, 0);

                // The call is not awaited and returns nothing here. Completion is signalled only
                // through the ReturnAnalitycsHub event.
                _hubClientAppService.GetAnalitycsHub(SelectedFilter);

                // Saved after sending, so the next visit in this session restores this exact
                // filter, including the dates and report code.
                await _js.SetInSessionStorage("filtroAnalytics", JsonSerializer.Serialize(SelectedFilter));
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtFiltrarClick",
                EToastLevel.Error);
        }
    }

    /// <summary>
    /// Runs for every analytics response the hub client raises. Only a successful response with
    /// ReportCode 5 updates the data, while other responses raise a warning toast. Either way the
    /// finally block ends the loading state, hides the time dialog and requests a render.
    /// </summary>
    private void OnAnalitycsHub(AnalyticsDTO values)
    {
        try
        {
            if (values.IsSuccess && values.ReportCode == 5) // Analise Fornecedores
            {
                // The payload is JSON text and is deserialized into a new DTO, which replaces the
                // cards and the grid data together.
                DTO = JsonSerializer.Deserialize<DashboardFornecedorDTO>(values.JsonValue)!;

                // The "mm:ss.fff" format has no hours field. For example, 1.234 seconds gives
                // "00:01.234", and 1 hour 2 minutes 3 seconds gives "02:03.000".
                inOutTimeDto.CalculoTempo = (values.EndQueryTime - values.StartQueryTime).ToString(@"mm\:ss\.fff");
                // Total client-side time from the Filtrar click, formatted the same way.
                inOutTimeDto.CalculoTempoFinal = (DateTime.UtcNow - inOutTimeDto.StartTime).ToString(@"mm\:ss\.fff");
            }
            else
            {
                // Shows the message sent with the response. Timings are still recorded so the
                // dialog reflects this run.
                _notificationAppService.ShowToast("Atenção", values.Message,
                    EToastLevel.Warning);

                inOutTimeDto.CalculoTempo = (values.EndQueryTime - values.StartQueryTime).ToString(@"mm\:ss\.fff");
                inOutTimeDto.CalculoTempoFinal = (DateTime.UtcNow - inOutTimeDto.StartTime).ToString(@"mm\:ss\.fff");
            }
        }
        catch (Exception e)
        {
            // Any failure while handling the response is shown as an error toast. The finally
            // block still resets the page.
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnAnalitycsHub",
                EToastLevel.Error);
        }
        finally
        {
            // Cleared on every response, successful or not, so the skeletons give way to the
            // current DTO.
            progressBar = false;
            // Hides the time dialog that BtFiltrarClick opened.
            DgTempo.Ocultar();
            // The handler is called from a service event rather than a UI callback, so a render
            // has to be requested explicitly.
            StateHasChanged();
        }
    }

    /// <summary>
    /// Called for each aggregate cell during Excel export. It blanks the cell's value, so no
    /// aggregate text appears in the file.
    /// </summary>
    public void ExcelAggregateTemplateInfoHandler(ExcelAggregateEventArgs args)
    {
        args.Cell.Value = string.Empty;
    }

    /// <summary>
    /// Exports the current grid page to an .xlsx file. Grid is assigned only once the grid has
    /// rendered. Any exception from the export is shown as an error toast.
    /// </summary>
    private async Task BtExportarXlsClick()
    {
        try
        {
            ExcelExportProperties ExportProperties = new ExcelExportProperties();

            ExportProperties.FileName = "AnalisePorFornecedor.xlsx";
            // Only the page currently shown is exported, which is at most the 80 rows set in
            // GridPageSettings.
            ExportProperties.ExportType = ExportType.CurrentPage;
            // Includes the template-rendered columns: Total Entregue, Não Entregue and Tempo de
            // Entrega.
            ExportProperties.IncludeTemplateColumn = true;

            await Grid.ExportToExcelAsync(ExportProperties);
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtExportarXlsClick",
                EToastLevel.Error);
        }
    }
    #region Dispose
    /// <summary>
    /// Removes the three handlers attached in OnInitializedAsync. Each removal must use the same
    /// method group that was added.
    /// </summary>
    public void Dispose()
    {
        _hubClientState.OnChange -= StateHasChanged;
        _hubClientAppService.ReturnAnalitycsHub -= OnAnalitycsHub;
        _hubClientAppService.ReturnProgress -= OnProgress;
    }

    #endregion
}

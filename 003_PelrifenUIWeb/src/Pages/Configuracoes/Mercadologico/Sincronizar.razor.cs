/*
 * Blazor page that starts a merchandise-hierarchy sync through the hub client service and shows
 * its progress as it arrives. OnInitialized subscribes the page to two events: shared hub state
 * changes trigger a re-render, and each progress message is stored in the grid's collection and
 * sets the progress value. The Sincronizar button starts the sync, and Voltar goes back one
 * browser history entry. Dispose removes both subscriptions.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using System.Collections.ObjectModel;

namespace Pelrifen.UI.Web.Pages.Configuracoes.Mercadologico;

/// <summary>
/// A comma-separated Roles list admits users in either the Admin or the Config role.
/// </summary>
[Authorize(Roles = "Admin, Config")]
[Route("/Mercadologico/Sincronizar")]
public class Sincronizar :
    ComponentBase,
    IDisposable
{
    #region Injeção
    [Inject]
    private HubClientState _hubClientState { get; set; }
    [Inject]
    private IHubClientAppService _hubClientAppService { get; set; }
    [Inject]
    private NotificationAppService _notificationAppService { get; set; }
    [Inject]
    private IJSRuntime _js { get; set; }
    #endregion
    #region Variaveis
    /// <summary>
    /// Passed to GridProgresso as Data; the shown code only appends progress messages and never
    /// clears them, so rows build up for as long as the page lives.
    /// </summary>
    private ObservableCollection<HubProgressDTO> hubProgressDto { get; set; } = [];
    /// <summary>
    /// Holds the Index of the most recent progress message and is passed to the grid as Value.
    /// </summary>
    private double ProgressValue { get; set; }
    #endregion
    #region Layout
    /// <summary>
    /// The render tree is built by hand, so each sequence number is a fixed literal that lets
    /// Blazor's diff match frames between renders; keep them unique and unchanged for each position
    /// when editing the markup.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Configurações | Mercadológicos | <b>Sincronizar</b></span></div>\n\n");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "container mt-3");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "row justify-content-md-center");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "col-12 col-lg-8");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "card");
        builder.AddMarkupContent(9, "<div class=\"card-header\">\n                    Progresso\n                </div>\n                ");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "card-body");
        builder.OpenComponent<GridProgresso>(12);
        builder.AddComponentParameter(13, "Data", hubProgressDto);
        builder.AddComponentParameter(14, "Value", ProgressValue);
        builder.AddComponentParameter(15, "Height", "300px");
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(16, "\n        ");
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "col-12 col-lg-8 mt-2 mb-2");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "card");
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "card-footer");
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "row row-cols-auto d-flex flex-row-reverse");
        builder.OpenElement(25, "div");

        builder.OpenComponent<SfButton>(26);
        builder.AddComponentParameter(27, "CssClass", "e-primary");
        builder.AddComponentParameter(28, "IconCss", "icon-btn icon-btn-sincronizar");
        // Read again on every render, so the button tracks IsDisable as the hub state raises
        // OnChange.
        builder.AddComponentParameter(29, "Disabled", _hubClientState.IsDisable);
        builder.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtSincronizarClick));
        builder.AddAttribute(31, "ChildContent", (RenderFragment)(content => content.AddContent(32, "Sincronizar")));
        builder.CloseComponent();

        builder.AddMarkupContent(33, "\n                            ");
        builder.OpenComponent<SfButton>(34);
        builder.AddComponentParameter(35, "CssClass", "e-secundary");
        builder.AddComponentParameter(36, "IconCss", "icon-btn icon-btn-voltar");
        builder.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            // The returned task is discarded, so a JavaScript failure here is not observed or
            // shown as a toast.
            _ = _js.InvokeVoidAsync("history.go", -1);
        }));
        builder.AddAttribute(38, "ChildContent", (RenderFragment)(content => content.AddContent(39, "Voltar")));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
    #endregion
    #region Eventos
    protected override void OnInitialized()
    {
        try
        {
            // Both subscriptions must be matched by the removals in Dispose, or the services keep
            // calling into a removed component.
            _hubClientState.OnChange += StateHasChanged;
            _hubClientAppService.ReturnProgress += OnProgress;
        }
        catch (Exception ex)
        {
            // The toast shows the message, the inner exception and the name of the method that
            // failed.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> {nameof(OnInitialized)}", EToastLevel.Error);
        }
    }
    /// <summary>
    /// Raised by the hub client service for each progress message received during a sync.
    /// </summary>
    private void OnProgress(HubProgressDTO _hubProgressDto)
    {
        // The grid value takes the message's Index directly; for example, Index 3 sets
        // ProgressValue to 3.
        ProgressValue = _hubProgressDto.Index;
        StateHasChanged();
        hubProgressDto.Add(_hubProgressDto);
    }
    private void BtSincronizarClick()
    {
        try
        {
            // Only exceptions thrown synchronously by this call reach the catch below.
            _hubClientAppService.MercadologicoSincronizar();
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> {nameof(BtSincronizarClick)}", EToastLevel.Error);
        }
    }
    public void Dispose()
    {
        // Unsubscribes with the same delegates used in OnInitialized so the services stop calling
        // into this page after it is removed.
        _hubClientState.OnChange -= StateHasChanged;
        _hubClientAppService.ReturnProgress -= OnProgress;
    }
    #endregion
}

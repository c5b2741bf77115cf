/*
 * Shows toast popups raised through the injected NotificationAppService. On initialization the
 * component subscribes a handler to the service's ShowToastTrigger event. Each raised title,
 * message and level is marshalled onto the component's dispatcher and turned into a Syncfusion
 * toast. The level picks the style, icon, progress direction and timeout.
 */
using Pelrifen.Domain.Enums;
using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.AspNetCore.Components;

namespace Pelrifen.UI.Web.Components;

public partial class Notification
{
    #region Variables and Properties

    /// <summary>
    /// Toast host that every level's ShowAsync call goes through; nothing here assigns it, so it
    /// has to be set from the component markup before the first event arrives.
    /// </summary>
    private Syncfusion.Blazor.Notifications.SfToast? Toast;

    /// <summary>
    /// Injected service whose ShowToastTrigger event is the only source of toasts in this
    /// component.
    /// </summary>
    [Inject]
    private NotificationAppService ToastService { get; set; }

    #endregion

    #region Methods

    protected override void OnInitialized()
    {
        // Subscribed once per component instance during initialization.
        ToastService.ShowToastTrigger += (string title, string message, EToastLevel toastType) =>
        {
            // Acione a atualização da interface do usuário
            InvokeAsync(() =>
            {
                // InvokeAsync runs this on the component's dispatcher because the event may be
                // raised outside the render context; the re-render is requested before the toast
                // is shown.
                this.StateHasChanged();

                // For example, Success gives a 3000 ms toast with a close button and left-to-right
                // progress, while Error and Warning last 5000 ms with right-to-left progress and
                // no close button.
                switch (toastType)
                {
                    case EToastLevel.Error:
                        Toast.ShowAsync(new Syncfusion.Blazor.Notifications.ToastModel
                        {
                            Title = title,
                            Content = message,
                            CssClass = "e-toast-warning",
                            Icon = "icon-toast-alerta",
                            Width = "400px",
                            ShowProgressBar = true,
                            ProgressDirection = Syncfusion.Blazor.Notifications.ProgressDirection.RTL,
                            Timeout = 5000
                        });
                        break;
                    case EToastLevel.Success:
                        Toast.ShowAsync(new Syncfusion.Blazor.Notifications.ToastModel
                        {
                            Title = title,
                            Content = message,
                            CssClass = "e-toast-success",
                            Icon = "icon-toast-sucesso",
                            Width = "400px",
                            ShowCloseButton = true,
                            ShowProgressBar = true,
                            ProgressDirection = Syncfusion.Blazor.Notifications.ProgressDirection.LTR,
                            Timeout = 3000,
                        });
                        break;
                    case EToastLevel.Warning:
                        Toast.ShowAsync(new Syncfusion.Blazor.Notifications.ToastModel
                        {
                            Title = title,
                            Content = message,
                            CssClass = "e-toast-danger",
                            Icon = "icon-toast-erro",
                            Width = "400px",
                            ShowProgressBar = true,
                            ProgressDirection = Syncfusion.Blazor.Notifications.ProgressDirection.RTL,
                            Timeout = 5000
                        });
                        break;
                    case EToastLevel.Information:
                        Toast.ShowAsync(new Syncfusion.Blazor.Notifications.ToastModel
                        {
                            Title = title,
                            Content = message,
                            CssClass = "e-toast-info",
                            Icon = "icon-toast-info",
                            Width = "400px",
                            ShowCloseButton = true,
                            ShowProgressBar = true,
                            ProgressDirection = Syncfusion.Blazor.Notifications.ProgressDirection.LTR,
                            Timeout = 5000
                        });
                        break;
                    // Any other EToastLevel value ends here, and no toast is shown.
                    default:
                        break;
                }

            });
        };

        base.OnInitialized();
    }

    #endregion
}

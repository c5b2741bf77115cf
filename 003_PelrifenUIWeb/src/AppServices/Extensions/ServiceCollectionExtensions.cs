/*
 * Registers the toast notifier and the hub event relay as singletons, so every component that
 * injects them shares one instance and one set of event subscribers.
 */
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.Extensions.DependencyInjection;

namespace Pelrifen.UI.Web.AppServices.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddServicesExtensions(this IServiceCollection services)
    {
        _ = services.AddSingleton<NotificationAppService>();
        _ = services.AddSingleton<IHubClientAppService, HubClientAppService>();

        return services;
    }
}

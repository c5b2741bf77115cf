using Infrastructure.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Sync.AppServices.Configs;
using Sync.AppServices.Extensions;
using Sync.AppServices.Services;
using Sync.HostedServices;
using Sync.Master.Infra.Data.Extensions;
using Sync.Providers;

namespace Sync;

/// <summary>
/// Generic host of the Sync: the app services, repositories and API clients, one shared HttpClient
/// (AuthorizeProvider sets its bearer header) on the API address from Settings.ini, and
/// MainHostedService.
/// </summary>
public class Program
{
    public static HostApplicationBuilder CreateBuilder(string[] args)
    {
        var builder = Host.CreateApplicationBuilder(args);

        builder.Services.AddAppServices();
        builder.Services.AddSharedInfraDataRepository();
        builder.Services.AddApiClientServices();
        builder.Services.AddSingleton(new HttpClient { BaseAddress = new Uri(Config.AppServiceUrl) });
        builder.Services.AddSingleton<IAuthorizeProvider, AuthorizeProvider>();
        builder.Services.AddHostedService<MainHostedService>();

        // The singleton hosted service takes the scoped services from the root provider.
        builder.ConfigureContainer(new DefaultServiceProviderFactory(new ServiceProviderOptions { ValidateScopes = false, ValidateOnBuild = false }));

        return builder;
    }

    public static async Task Main(string[] args)
    {
        await CreateBuilder(args).Build().RunAsync();
    }
}

/*
 * Registers the application-service layer in a Microsoft dependency-injection container through
 * one extension method that callers chain onto their IServiceCollection. The hub client service is
 * registered as a singleton, while the base service and all other application services are scoped,
 * so each scope resolves its own instances.
 */
using Microsoft.Extensions.DependencyInjection;
using Sync.AppServices.Interfaces;
using Sync.AppServices.Services;

namespace Sync.AppServices.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddAppServices(this IServiceCollection services)
    {
        // With singleton lifetime, every resolution in every scope returns the same instance, so
        // any state it holds is shared across all callers.
        services.AddSingleton<IHubClientAppService, HubClientAppService>();

        // This Type-object overload maps one closed interface to one class, so it behaves the same
        // as the generic scoped registrations below.
        services.AddScoped(typeof(IAppServiceBase), typeof(AppServiceBase));

        // Scoped mappings give one instance per created scope, which the container disposes with
        // that scope if the class implements IDisposable. Registering an interface a second time
        // makes the last registration win when a single instance is resolved.
        services.AddScoped<IAccountAppService, AccountAppService>();
        services.AddScoped<IAnalyticsAppService, AnalyticsAppService>();
        services.AddScoped<IConsistenciaAppService, ConsistenciaAppService>();
        services.AddScoped<IControllerAppService, ControllerAppService>();
        services.AddScoped<IDashboardConfiguracaoAppService, DashboardConfiguracaoAppService>();
        services.AddScoped<IEmpresaAppService, EmpresaAppService>();
        services.AddScoped<IEmpresaKeyAppService, EmpresaKeyAppService>();
        services.AddScoped<IEntradaDadoAppService, EntradaDadoAppService>();
        services.AddScoped<IImplantacaoAppService, ImplantacaoAppService>();
        services.AddScoped<ILimiteCompraAppService, LimiteCompraAppService>();
        services.AddScoped<ILogAppService, LogAppService>();
        services.AddScoped<ILogTransacaoAppService, LogTransacaoAppService>();
        services.AddScoped<ILojaAppService, LojaAppService>();
        services.AddScoped<IMercadologicoAppService, MercadologicoAppService>();
        services.AddScoped<IMonitoramentoAppService, MonitoramentoAppService>();
        services.AddScoped<IOrcamentoAppService, OrcamentoAppService>();
        services.AddScoped<IGrupoContaAppService, GrupoContaAppService>();
        services.AddScoped<IPlanoContaAppService, PlanoContaAppService>();
        services.AddScoped<ISettingAppService, SettingAppService>();
        services.AddScoped<ITipoEntradaAppService, TipoEntradaAppService>();
        services.AddScoped<ITipoSaidaAppService, TipoSaidaAppService>();
        services.AddScoped<ITokenAppService, TokenAppService>();
        services.AddScoped<IUpdateAppService, UpdateAppService>();
        services.AddScoped<IVendaPdvHojeAppService, VendaPdvHojeAppService>();
        services.AddScoped<IVersaoAppService, VersaoAppService>();

        // Returns the same collection so registration calls can be chained.
        return services;
    }
}

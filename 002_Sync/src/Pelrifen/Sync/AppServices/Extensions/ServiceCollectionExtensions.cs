/*
 * Registers each application service interface with its implementation in a dependency injection
 * container, so that code can resolve them by interface once AddAppServices has run on the service
 * collection. Only the hub client is a singleton. Every other service is scoped, so a new instance
 * is created per scope and shared within that scope.
 */
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.AppServices.Services;
using Microsoft.Extensions.DependencyInjection;

namespace Pelrifen.Sync.AppServices.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddAppServices(this IServiceCollection services)
    {
        #region "DEPENDENCY INJECTION"

        // One instance serves the whole container. If it took a scoped service in its constructor,
        // it would keep that first scope's instance for as long as the container lives.
        services.AddSingleton<IHubClientAppService, HubClientAppService>();
        // The non-generic typeof form registers the same mapping as the generic overloads used
        // below.
        services.AddScoped(typeof(IAppServiceBase), typeof(AppServiceBase));
        // Scoped services live for one scope and are disposed when that scope ends, if they
        // implement IDisposable.
        services.AddScoped<IAccountAppService, AccountAppService>();
        services.AddScoped<IAnalyticsAppService, AnalyticsAppService>();
        services.AddScoped<IConsistenciaAppService, ConsistenciaAppService>();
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

        #endregion

        // Returns the same collection so further registrations can be chained.
        return services;
    }
}

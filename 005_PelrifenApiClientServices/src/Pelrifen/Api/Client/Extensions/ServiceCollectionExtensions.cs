/*
 * Registers the API client service implementations against their domain interfaces in a dependency
 * injection container, all with scoped lifetime, so each scope gets one shared instance of each
 * service. It is meant to be called while the service collection is being built, before the
 * provider is created, and it returns the same collection so calls can be chained.
 */
using Pelrifen.Api.Client.Services;
using Pelrifen.Domain.Interfaces.ApiServices;
using Microsoft.Extensions.DependencyInjection;
using System.Diagnostics.CodeAnalysis;

namespace Pelrifen.Api.Client.Extensions;
[ExcludeFromCodeCoverage]
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registra todos os serviços de API Client no container de dependências.
    /// </summary>
    /// <param name="services">A coleção de serviços.</param>
    /// <returns>A coleção de serviços atualizada.</returns>
    public static IServiceCollection AddApiClientServices(this IServiceCollection services)
    {
        // Unlike the generic calls below, this Type-based overload is not checked at compile time,
        // so a mismatch between the interface and the class only fails when the service is
        // resolved.
        services.AddScoped(typeof(IApiServiceBase), typeof(ApiServiceBase));
        // Each AddScoped call appends a new descriptor rather than replacing one. Calling this
        // method twice registers every pair twice: a single resolve returns the last registration,
        // while resolving IEnumerable of the interface returns both.
        services.AddScoped<IBenchmarkingApiService, BenchmarkingApiService>();
        services.AddScoped<IAccountApiService, AccountApiService>();
        services.AddScoped<IConsultoriaApiService, ConsultoriaApiService>();
        services.AddScoped<IDashboardApiService, DashboardApiService>();
        services.AddScoped<IDashboardConfiguracaoApiService, DashboardConfiguracaoApiService>();
        services.AddScoped<IDemonstrativoFinanceiroApiService, DemonstrativoFinanceiroApiService>();
        services.AddScoped<IDemonstrativoGerencialApiService, DemonstrativoGerencialApiService>();
        services.AddScoped<IEmpresaApiService, EmpresaApiService>();
        services.AddScoped<IEmpresaKeyApiService, EmpresaKeyApiService>();
        services.AddScoped<IEntradaDadoApiService, EntradaDadoApiService>();
        services.AddScoped<IGrupoContaApiService, GrupoContaApiService>();
        services.AddScoped<IIndicadorApiService, IndicadorApiService>();
        services.AddScoped<ILimiteCompraApiService, LimiteCompraApiService>();
        services.AddScoped<ILocalidadeApiService, LocalidadeApiService>();
        services.AddScoped<IMercadologicoApiService, MercadologicoApiService>();
        services.AddScoped<IMetricaApiService, MetricaApiService>();
        services.AddScoped<IMonitoramentoComercialApiService, MonitoramentoComercialApiService>();
        services.AddScoped<IMonitoramentoFinanceiroApiService, MonitoramentoFinanceiroApiService>();
        services.AddScoped<IOcorrenciaTagApiService, OcorrenciaTagApiService>();
        services.AddScoped<IOrcamentoApiService, OrcamentoApiService>();
        services.AddScoped<IPlanoContaApiService, PlanoContaApiService>();
        services.AddScoped<IRealTimeApiService, RealTimeApiService>();
        services.AddScoped<ISegurancaRoleApiService, SegurancaRoleApiService>();
        services.AddScoped<ISettingApiService, SettingApiService>();
        services.AddScoped<ITimeLogApiService, TimeLogApiService>();
        services.AddScoped<ITimeLogConnectionApiService, TimeLogConnectionApiService>();
        services.AddScoped<ITimeLogHubApiService, TimeLogHubApiService>();
        services.AddScoped<ITipoEntradaApiService, TipoEntradaApiService>();
        services.AddScoped<ITipoSaidaApiService, TipoSaidaApiService>();
        services.AddScoped<IUsuarioApiService, UsuarioApiService>();

        // Returns the same collection that was passed in, not a copy, so further registrations can
        // be chained onto it.
        return services;
    }
}

/*
 * Extension methods that register the infrastructure layer with Microsoft dependency injection in
 * three independent groups: blob storage from a connection string, the ApiClient services, and two
 * broker services built from a url, version and key. Each method checks its IServiceCollection for
 * null, adds registrations and returns the same collection so calls can be chained. Client and
 * broker services are scoped, giving one instance per resolution scope, while the blob client and
 * BlobService are singletons for the application's life. The methods share no state and can run in
 * any order, but a service can only be resolved if its group's method was called.
 */
using Azure.Storage.Blobs;
using Infrastructure.Services.ApiBroker;
using Infrastructure.Services.ApiClient;
using Infrastructure.Services.ApiClient.Interface;
using Infrastructure.Services.AzureStorage;
using Microsoft.Extensions.DependencyInjection;

namespace Infrastructure.Extensions;

public static class ServiceCollectionExtensions
{
	/// <summary>
	/// conection is captured by the factory lambda and read only when the BlobServiceClient is
	/// first resolved, so a malformed string surfaces at that first resolve rather than here.
	/// </summary>
	public static IServiceCollection AddInfrastructure(this IServiceCollection services, string conection)
	{
		// Failing here with ArgumentNullException names the bad argument instead of a
		// NullReferenceException later; the same guard opens each method.
		if (services == null)
			throw new ArgumentNullException(nameof(services));

		// As a singleton, BlobService may depend only on singletons or transients; a scoped
		// dependency would be held for the application's lifetime.
		services.AddSingleton<IBlobService, BlobService>();
		// The factory runs once, on first request, and that BlobServiceClient is reused
		// afterwards; its order relative to BlobService does not matter because resolution happens
		// later.
		services.AddSingleton(_ => new BlobServiceClient(conection));

		return services;
	}

	/// <summary>
	/// Maps each ApiClient interface to its implementation with a scoped lifetime, so a scope such
	/// as a web request shares one instance and the next scope gets a new one.
	/// </summary>
	public static IServiceCollection AddApiClientServices(this IServiceCollection services)
	{
		if (services == null)
			throw new ArgumentNullException(nameof(services));

		// Uses the Type-based overload rather than generics; the result is the same scoped mapping
		// of IApiServiceBase to ApiServiceBase.
		services.AddScoped(typeof(IApiServiceBase), typeof(ApiServiceBase));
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
		services.AddScoped<IGrupoUsuarioApiService, GrupoUsuarioApiService>();
		services.AddScoped<IFeedApiService, FeedApiService>();
		services.AddScoped<IGatilhoApiService, GatilhoApiService>();
		services.AddScoped<IIndicadorApiService, IndicadorApiService>();
		services.AddScoped<ILimiteCompraApiService, LimiteCompraApiService>();
		services.AddScoped<ILocalidadeApiService, LocalidadeApiService>();
		services.AddScoped<IMercadologicoApiService, MercadologicoApiService>();
		services.AddScoped<IMetricaApiService, MetricaApiService>();
		services.AddScoped<IMonitoramentoComercialApiService, MonitoramentoComercialApiService>();
		services.AddScoped<IMonitoramentoFinanceiroApiService, MonitoramentoFinanceiroApiService>();
		services.AddScoped<INotificacaoApiService, NotificacaoApiService>();
		services.AddScoped<IOcorrenciaTagApiService, OcorrenciaTagApiService>();
		services.AddScoped<IOrcamentoApiService, OrcamentoApiService>();
		services.AddScoped<IPlanoContaApiService, PlanoContaApiService>();
		services.AddScoped<IPostApiService, PostApiService>();
		services.AddScoped<IPostComentarioApiService, PostComentarioApiService>();
		services.AddScoped<IPostReacaoApiService, PostReacaoApiService>();
		services.AddScoped<IQuadroTarefaApiService, QuadroTarefaApiService>();
		services.AddScoped<IRealTimeApiService, RealTimeApiService>();
		services.AddScoped<ISegurancaRoleApiService, SegurancaRoleApiService>();
		services.AddScoped<ISettingApiService, SettingApiService>();
		services.AddScoped<ITarefaComentarioApiService, TarefaComentarioApiService>();
		services.AddScoped<ITarefaApiService, TarefaApiService>();
		services.AddScoped<ITimeLogApiService, TimeLogApiService>();
		services.AddScoped<ITimeLogConnectionApiService, TimeLogConnectionApiService>();
		services.AddScoped<ITimeLogHubApiService, TimeLogHubApiService>();
		services.AddScoped<ITipoEntradaApiService, TipoEntradaApiService>();
		services.AddScoped<ITipoSaidaApiService, TipoSaidaApiService>();
		services.AddScoped<IUsuarioApiService, UsuarioApiService>();

		return services;
	}

	/// <summary>
	/// url, version and securityKey are captured in closures and passed to both broker constructors
	/// each time a scope resolves them, so every scope receives the same values.
	/// </summary>
	public static IServiceCollection AddBrokerServices(this IServiceCollection services, string url, string version, string securityKey)
	{
		if (services == null)
			throw new ArgumentNullException(nameof(services));

		// The factory replaces constructor injection: the sp argument is not read, and the service
		// receives only these three strings.
		services.AddScoped<IGatilhoBrokerApiService, GatilhoBrokerApiService>(sp => new GatilhoBrokerApiService(url, version, securityKey));

		// Built the same way as the gatilho broker from the same url, version and securityKey.
		services.AddScoped<INotificacaoBrokerApiService, NotificacaoBrokerApiService>(sp => new NotificacaoBrokerApiService(url, version, securityKey));

		return services;
	}
}

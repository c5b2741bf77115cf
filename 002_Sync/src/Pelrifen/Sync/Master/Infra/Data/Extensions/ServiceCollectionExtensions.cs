/*
 * Registers the data layer's repositories with Microsoft dependency injection through one
 * extension method. AddSharedInfraDataRepository maps each repository interface to its concrete
 * class with scoped lifetime. Within one DI scope, every request for an interface gets the same
 * instance, and a new scope gets a new one. It returns the collection it was given, so start-up
 * code can chain further registrations.
 */
using Pelrifen.Sync.Master.Infra.Data.Repositories;

namespace Pelrifen.Sync.Master.Infra.Data.Extensions
{
    using Microsoft.Extensions.DependencyInjection;
    using global::Pelrifen.Sync;
    using global::Pelrifen.Sync.Master.Interfaces.Repositories;
    using System;
    using Repositories;


    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Call once during start-up: calling it twice adds every mapping twice, a single-service
        /// request then resolves the later registration, and an IEnumerable request gets both.
        /// </summary>
        public static IServiceCollection AddSharedInfraDataRepository(this IServiceCollection services)
        {
            // A null collection is rejected up front with an ArgumentNullException naming
            // services.
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            // RepositoryBase is also the base class of VendasSinteticaPrevisoesRepository,
            // VendasSinteticaPrevisoesDiasRepository and VersaoRepository; here it is registered
            // as a service of its own too.
            services.AddScoped<IRepositoryBase, RepositoryBase>();
            // The mappings below run in alphabetical order by interface name. A new repository
            // needs its interface and one AddScoped line here; a repository left out cannot be
            // resolved from the container.
            services.AddScoped<IConsistenciaRepository, ConsistenciaRepository>();
            services.AddScoped<IConsumoRepository, ConsumoRepository>();
            services.AddScoped<IDataBaseTestRepository, DataBaseTestRepository>();
            services.AddScoped<IEstoqueRepository, EstoqueRepository>();
            services.AddScoped<IFamiliaProdutoRepository, FamiliaProdutoRepository>();
            services.AddScoped<IFornecedorRepository, FornecedorRepository>();
            services.AddScoped<ILogRepository, LogRepository>();
            services.AddScoped<ILogTransacaoRepository, LogTransacaoRepository>();
            services.AddScoped<ILojaRepository, LojaRepository>();
            services.AddScoped<IMercadologicoRepository, MercadologicoRepository>();
            services.AddScoped<INotaEntradaRepository, NotaEntradaRepository>();
            services.AddScoped<INotaEntradaSaidaRepository, NotaEntradaSaidaRepository>();
            services.AddScoped<INotaSaidaRepository, NotaSaidaRepository>();
            services.AddScoped<IPagarAdiantamentoRepository, PagarAdiantamentoRepository>();
            services.AddScoped<IPagarFornecedorRepository, PagarFornecedorRepository>();
            services.AddScoped<IPedidoCompraRepository, PedidoCompraRepository>();
            services.AddScoped<IPedidoLimiteSemanaMercadologicoItemRepository, PedidoLimiteSemanaMercadologicoItemRepository>();
            services.AddScoped<IPedidoLimiteSemanaMercadologicoRepository, PedidoLimiteSemanaMercadologicoRepository>();
            services.AddScoped<IPerdaRepository, PerdaRepository>();
            services.AddScoped<IQuebraRepository, QuebraRepository>();
            services.AddScoped<IReceberCaixaRepository, ReceberCaixaRepository>();
            services.AddScoped<IReceberChequeRepository, ReceberChequeRepository>();
            services.AddScoped<IReceberContratoRepository, ReceberContratoRepository>();
            services.AddScoped<IReceberConveniadoRepository, ReceberConveniadoRepository>();
            services.AddScoped<IReceberCreditoRotativoRepository, ReceberCreditoRotativoRepository>();
            services.AddScoped<IReceberDevolucaoRepository, ReceberDevolucaoRepository>();
            services.AddScoped<IReceberOutrasReceitasRepository, ReceberOutrasReceitasRepository>();
            services.AddScoped<IReceberVendaPrazoRepository, ReceberVendaPrazoRepository>();
            services.AddScoped<IReceberVerbaRepository, ReceberVerbaRepository>();
            services.AddScoped<ITipoEntradaRepository, TipoEntradaRepository>();
            services.AddScoped<ITipoSaidaRepository, TipoSaidaRepository>();
            services.AddScoped<ITokenRepository, TokenRepository>();
            services.AddScoped<IVendaAtacarejoRepository, VendaAtacarejoRepository>();
            services.AddScoped<IVendaPdvRepository, VendaPdvRepository>();
            services.AddScoped<IVendaRepository, VendaRepository>();
            // The day-level and parent-level repositories are separate registrations, so a service
            // using both in one scope gets one instance of each.
            services.AddScoped<IVendasSinteticaPrevisoesDiasRepository, VendasSinteticaPrevisoesDiasRepository>();
            services.AddScoped<IVendasSinteticaPrevisoesRepository, VendasSinteticaPrevisoesRepository>();
            services.AddScoped<IVersaoRepository, VersaoRepository>();

            // Returning services makes the call chainable.
            return services;
        }
    }
}

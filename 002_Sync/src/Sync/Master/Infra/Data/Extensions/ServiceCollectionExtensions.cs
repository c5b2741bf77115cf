/*
 * Registers the data-access layer with Microsoft dependency injection. A single extension method
 * maps each repository interface to its concrete class with scoped lifetime and returns the same
 * collection, so startup code can chain further calls. Scoped means one instance per DI scope,
 * shared by every consumer resolved inside that scope and disposed with it.
 * VendasSinteticaPrevisoesRepository, VendasSinteticaPrevisoesDiasRepository and VersaoRepository
 * still open a fresh NpgsqlConnection on each method call, so for them the scope governs only
 * object reuse and does not share a connection or a transaction.
 */
using Microsoft.Extensions.DependencyInjection;
using Sync.Master.Infra.Data.Interfaces;
using Sync.Master.Infra.Data.Repositories;

namespace Sync.Master.Infra.Data.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddSharedInfraDataRepository(this IServiceCollection services)
        {
            // Guards the extension receiver explicitly, so a null collection fails with an
            // ArgumentNullException naming services before any registration is attempted.
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            // Uses the non-generic typeof overload to register RepositoryBase itself under
            // IRepositoryBase. The specific repositories derive from RepositoryBase, but that
            // inheritance alone does not make them resolvable as IRepositoryBase; only this line
            // binds that interface, and it always yields the base class.
            services.AddScoped(typeof(IRepositoryBase), typeof(RepositoryBase));
            // Each pair below binds a distinct interface, so their order does not affect
            // resolution. If an interface were added twice, resolving a single instance would
            // return the last registration.
            services.AddScoped<IConciliacaoBancariaRepository, ConciliacaoBancariaRepository>();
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
            services.AddScoped<IOfertaRepository, OfertaRepository>();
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
            services.AddScoped<IVendasSinteticaPrevisoesDiasRepository, VendasSinteticaPrevisoesDiasRepository>();
            services.AddScoped<IVendasSinteticaPrevisoesRepository, VendasSinteticaPrevisoesRepository>();
            services.AddScoped<IVersaoRepository, VersaoRepository>();

            // Returns the instance that was passed in, with all registrations added to it.
            return services;
        }
    }
}

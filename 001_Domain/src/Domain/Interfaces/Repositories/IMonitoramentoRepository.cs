/*
 * Declares the asynchronous write and query contract for Monitoramento records and the report DTOs
 * read from them. Writes take entity collections, a single entity, or targeted updates addressed
 * by empresaId, orcamentoId and a date. Reads return entity lists for one orcamento, or DTO
 * collections filtered by lists of loja and mercadologico ids and a date range. Unlike several
 * sibling interfaces, it does not extend IRepositoryBase, so Dispose is not part of this contract.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IMonitoramentoRepository
    {
        /// <summary>
        /// Inserts and deletes accept only collections, so adding or removing one record means
        /// wrapping it in a collection.
        /// </summary>
        Task Incluir(ICollection<Monitoramento> monitoramentos);
        Task Alterar(Monitoramento monitoramento);
        /// <summary>
        /// These two overloads differ only in where the DateTime sits. Atualizar(1, 2, 3, dia)
        /// binds here because the literal 3 converts to decimal, while Atualizar(1, 2, dia, 3)
        /// binds to the next line.
        /// </summary>
        Task Atualizar(int empresaId, int orcamentoId, decimal metaVendaDia, DateTime data);
        Task Atualizar(int empresaId, int orcamentoId, DateTime data, int quantidadeDias);
        /// <summary>
        /// This overload takes a List rather than an ICollection, so an array or set must be
        /// converted before the call.
        /// </summary>
        Task Atualizar(int empresaId, List<Monitoramento> monitoramentos);
        /// <summary>
        /// The date parameter is named data here and dia in the two updates below, which matters
        /// for named arguments.
        /// </summary>
        Task AtualizarDiaMercadologico(int empresaId, int orcamentoId, DateTime data, MonitoramentoMercadologicoDTO monitoramentoMercadologicoDto);
        Task AtualizarMesMercadologico(int empresaId, int orcamentoId, DateTime dia, decimal metaVendaDia, MonitoramentoMercadologicoDTO monitoramentoMercadologicoDto);
        Task AtualizarMesCompraMercadologico(int empresaId, int orcamentoId, DateTime dia, MonitoramentoMercadologicoDTO monitoramentoMercadologicoDto);
        Task AtualizarLimiteCompra(int empresaId, List<LimiteCompraEditadoDTO> limiteComprasEditadoDto);
        Task Excluir(ICollection<Monitoramento> monitoramentos);
        Task<bool> Existe(int empresaId, int orcamentoId);
        Task<int> ProximoItem(int empresaId, int orcamentoId);
        Task<List<Monitoramento>> BuscarPor(int empresaId, int orcamentoId);
        /// <summary>
        /// Adding the DateTime narrows the read to one date. Both of these overloads return List,
        /// while the overload with id lists returns ICollection.
        /// </summary>
        Task<List<Monitoramento>> BuscarPor(int empresaId, int orcamentoId, DateTime data);
        Task<ICollection<MonitoramentoMercadologicoDTO>> BuscarEdicaoMesPor(int empresaId, int orcamentoId);
        Task<ICollection<MonitoramentoMercadologicoDTO>> BuscarEdicaoDiaPor(int empresaId, int orcamentoId, DateTime dia);
        Task<ICollection<MonitoramentoEditarMercadologicoDTO>> BuscarEdicaoMercadologicoPor(int empresaId, int orcamentoId);
        /// <summary>
        /// The parameter is spelled lojasid here, unlike lojasId elsewhere, so a named argument
        /// must use this spelling.
        /// </summary>
        Task<ICollection<Monitoramento>> BuscarPor(int empresaId, List<int> lojasid, List<int> mercadologicosId, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// This method and the seven below share one signature. The two bool flags sit side by
        /// side, so passing them in the wrong order still compiles.
        /// </summary>
        Task<ICollection<MonitoramentoComercialOutputDTO>> BuscarPorLoja(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool exibirDetalhes, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
        Task<ICollection<MonitoramentoComercialOutputDTO>> BuscarPorLojaDia(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool exibirDetalhes, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
        Task<ICollection<MonitoramentoComercialOutputDTO>> BuscarPorLojaMercadologico(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool exibirDetalhes, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
        Task<ICollection<MonitoramentoComercialOutputDTO>> BuscarPorDia(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool exibirDetalhes, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
        Task<ICollection<MonitoramentoComercialOutputDTO>> BuscarPorMercadologico(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool exibirDetalhes, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
        Task<ICollection<MonitoramentoComercialOutputDTO>> BuscarPorComprador(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool exibirDetalhes, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
        Task<ICollection<MonitoramentoComercialOutputDTO>> BuscarPorLojaDiaMercadologico(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool exibirDetalhes, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
        Task<ICollection<MonitoramentoComercialOutputDTO>> BuscarPorMercadologicoDia(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool exibirDetalhes, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
        Task<ICollection<BalanceteSinteticoDTO>> BuscarBalancetePor(int empresaId, int orcamentoId);
        /// <summary>
        /// The limit reads from here through BuscarLimitePorComprador drop exibirDetalhes but keep
        /// calculaSaldoMesAnterior before the date range.
        /// </summary>
        Task<ICollection<LimiteCompraEditarDTO>> BuscarEdicaoLimitePorMercadologico(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// Unlike its neighbours, this returns one LimiteCompraMetricaDTO instead of a collection.
        /// </summary>
        Task<LimiteCompraMetricaDTO> BuscarLimitePor(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
        Task<ICollection<LimiteCompraOutputDTO>> BuscarLimitePorLoja(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
        Task<ICollection<LimiteCompraOutputDTO>> BuscarLimitePorMercadologico(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
        Task<ICollection<LimiteCompraOutputDTO>> BuscarLimitePorComprador(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// The order differs here: there is no mercadologico list, the dates come before the flags,
        /// and limitePorLoja precedes calculaSaldoMesAnterior.
        /// </summary>
        Task<ICollection<LimiteCompraExportarMasterDTO>> BuscarLimiteExportarPor(int empresaid, List<int> lojasId, DateTime dataInicial, DateTime dataFinal, bool limitePorLoja, bool calculaSaldoMesAnterior);
        Task<ICollection<LimiteCompraFlutuacaoDTO>> BuscarFlutuacaoLimiteCompra(int empresaId, List<int> lojasId, List<int> mercadologicosId, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// The flag is spelled calcularSaldoMesAnterior here, which matters for named arguments.
        /// </summary>
        Task<ICollection<MetricaQualidadeDadoDTO>> BuscarQualidadeDadoPor(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool calcularSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// The real-time reads take a single date instead of a range, and no flags.
        /// </summary>
        Task<ICollection<RealTimeOutputDTO>> BuscarRealTimePorLoja(int empresaId, List<int> lojasId, List<int> mercadologicosId, DateTime data);
        Task<ICollection<RealTimeOutputDTO>> BuscarRealTimePorMercadologico(int empresaId, List<int> lojasId, List<int> mercadologicosId, DateTime data);
    }
}

/*
 * Declares the asynchronous persistence contract for Monitoramento data. Every member is scoped by
 * company id, and most writes and entity reads are also scoped by budget id. Writes come in three
 * forms: batch insert and delete of entity collections, a single-entity change, and targeted
 * updates that pass scalar values or DTOs instead of entities. Reads return entity lists, edit
 * DTOs, and report, limit, quality and real-time collections, filtered by store and mercadologico
 * id lists plus dates.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface IMonitoramentoRepository
{
    /// <summary>
    /// Insertion takes only a collection, so even one record goes in as a one-element batch.
    /// </summary>
    Task Incluir(ICollection<Monitoramento> monitoramentos);
    Task Alterar(Monitoramento monitoramento);
    /// <summary>
    /// These two overloads are told apart by argument types in order: decimal then DateTime picks
    /// this one, and DateTime then int picks the next. Swapping the arguments either selects the
    /// other overload or fails to compile.
    /// </summary>
    Task Atualizar(int empresaId, int orcamentoId, decimal metaVendaDia, DateTime data);
    Task Atualizar(int empresaId, int orcamentoId, DateTime data, int quantidadeDias);
    /// <summary>
    /// Unlike the overloads above, this one takes no budget id, so only the company and the given
    /// entities scope the update.
    /// </summary>
    Task Atualizar(int empresaId, List<Monitoramento> monitoramentos);
    /// <summary>
    /// The three mercadologico updates share the company, budget, date and DTO arguments; only the
    /// month variant also takes a daily sales target.
    /// </summary>
    Task AtualizarDiaMercadologico(int empresaId, int orcamentoId, DateTime data, MonitoramentoMercadologicoDTO monitoramentoMercadologicoDto);
    Task AtualizarMesMercadologico(int empresaId, int orcamentoId, DateTime dia, decimal metaVendaDia, MonitoramentoMercadologicoDTO monitoramentoMercadologicoDto);
    Task AtualizarMesCompraMercadologico(int empresaId, int orcamentoId, DateTime dia, MonitoramentoMercadologicoDTO monitoramentoMercadologicoDto);
    Task AtualizarLimiteCompra(int empresaId, List<LimiteCompraEditadoDTO> limiteComprasEditadoDto);
    Task Excluir(ICollection<Monitoramento> monitoramentos);
    Task<bool> Existe(int empresaId, int orcamentoId);
    Task<int> ProximoItem(int empresaId, int orcamentoId);
    /// <summary>
    /// Both entity reads return List, while the filtered entity overload further down returns
    /// ICollection.
    /// </summary>
    Task<List<Monitoramento>> BuscarPor(int empresaId, int orcamentoId);
    Task<List<Monitoramento>> BuscarPor(int empresaId, int orcamentoId, DateTime data);
    Task<ICollection<MonitoramentoMercadologicoDTO>> BuscarEdicaoMesPor(int empresaId, int orcamentoId);
    Task<ICollection<MonitoramentoMercadologicoDTO>> BuscarEdicaoDiaPor(int empresaId, int orcamentoId, DateTime dia);
    Task<ICollection<MonitoramentoEditarMercadologicoDTO>> BuscarEdicaoMercadologicoPor(int empresaId, int orcamentoId);
    Task<ICollection<Monitoramento>> BuscarPor(int empresaId, List<int> lojasid, List<int> mercadologicosId, DateTime dataInicial, DateTime dataFinal);
    /// <summary>
    /// The report queries down to BuscarPorMercadologicoDia share one parameter list and one DTO
    /// type, so only the method chosen distinguishes them. The two adjacent bool flags are
    /// positional and can be swapped without a compile error, so named arguments are safer.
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
    /// The limit queries drop the detail flag but keep the previous-month balance flag;
    /// BuscarLimitePor returns a single metrics DTO rather than a collection.
    /// </summary>
    Task<ICollection<LimiteCompraEditarDTO>> BuscarEdicaoLimitePorMercadologico(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
    Task<LimiteCompraMetricaDTO> BuscarLimitePor(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);

    Task<ICollection<LimiteCompraOutputDTO>> BuscarLimitePorLoja(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);

    Task<ICollection<LimiteCompraOutputDTO>> BuscarLimitePorMercadologico(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);

    Task<ICollection<LimiteCompraOutputDTO>> BuscarLimitePorComprador(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool calculaSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
    /// <summary>
    /// Argument order differs from its neighbours: there are no mercadologico ids, the dates come
    /// before the flags, and the company parameter is spelled empresaid, which matters for named
    /// arguments.
    /// </summary>
    Task<ICollection<LimiteCompraExportarMasterDTO>> BuscarLimiteExportarPor(int empresaid, List<int> lojasId, DateTime dataInicial, DateTime dataFinal, bool limitePorLoja, bool calculaSaldoMesAnterior);
    Task<ICollection<LimiteCompraFlutuacaoDTO>> BuscarFlutuacaoLimiteCompra(int empresaId, List<int> lojasId, List<int> mercadologicosId, DateTime dataInicial, DateTime dataFinal);
    /// <summary>
    /// The balance flag here is named calcularSaldoMesAnterior rather than calculaSaldoMesAnterior,
    /// so named-argument calls must use this spelling.
    /// </summary>
    Task<ICollection<MetricaQualidadeDadoDTO>> BuscarQualidadeDadoPor(int empresaId, List<int> lojasId, List<int> mercadologicosId, bool calcularSaldoMesAnterior, DateTime dataInicial, DateTime dataFinal);
    /// <summary>
    /// Real-time queries take a single date instead of a range, and no flags.
    /// </summary>
    Task<ICollection<RealTimeOutputDTO>> BuscarRealTimePorLoja(int empresaId, List<int> lojasId, List<int> mercadologicosId, DateTime data);
    Task<ICollection<RealTimeOutputDTO>> BuscarRealTimePorMercadologico(int empresaId, List<int> lojasId, List<int> mercadologicosId, DateTime data);
}

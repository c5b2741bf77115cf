/*
 * Builds an analytics report: GetReports runs a fixed sequence of blocks, each switched on by an
 * AnalyticsHubFilter flag; most fetch rows from a repository, total and group them with LINQ (per
 * store when MetasPorLoja is set) and store the DTO in both dados and retorno. After a block, the
 * local function Enviar sends a progress percentage and the JSON of dados, which holds every block
 * done so far. Enviar shares the locals totalItens, fixed from the filter before any block runs,
 * and itemAtual, raised as blocks finish. A final Enviar marks the end, and then GetDashboard's
 * report fields are copied into retorno.
 */
using Pelrifen.Domain.Entities;
using Microsoft.AspNetCore.SignalR.Client;
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using Sync.Master.Infra.Data.Interfaces;
using System.Data;
using VendaCustoDTO = Pelrifen.Domain.Dtos.Analytics.VendaCustoDTO;
using MetasConsumoDTO = Pelrifen.Domain.Dtos.Analytics.MetasConsumoDTO;
using EstoqueConsumoGrupoDTO = Pelrifen.Domain.Dtos.Analytics.EstoqueConsumoGrupoDTO;
using EstoqueConsumoTipoMotivoDTO = Pelrifen.Domain.Dtos.Analytics.EstoqueConsumoTipoMotivoDTO;
using MetasEntradasSaidasDTO = Pelrifen.Domain.Dtos.Analytics.MetasEntradasSaidasDTO;
using MetasPerdaQuebraDTO = Pelrifen.Domain.Dtos.Analytics.MetasPerdaQuebraDTO;




namespace Sync.AppServices.Services
{
    public partial class AnalyticsAppService : AppServiceBase, Interfaces.IAnalyticsAppService
    {
        /// <summary>
        /// Every progress and data notification goes out through this service; both HubProgressBar
        /// calls in Enviar use it.
        /// </summary>
        private readonly Interfaces.IHubClientAppService _hubClientAppService;
        /// <summary>
        /// Source of the MetasVenda, MetasVendaHora and MetasVendaDia rows, including the acerto
        /// and Devolucao lists, and of the MetasEstoque rows through GetListEstoqueAnalytics.
        /// </summary>
        private readonly IVendaRepository _vendaRepository;
        /// <summary>
        /// Supplies the VendaCupomDTO rows whose QuantidadeCupom fills Cupon, and the cupom list
        /// that MetasOferta fetches.
        /// </summary>
        private readonly IVendaPdvRepository _vendaPdvRepository;
        /// <summary>
        /// Supplies the NotaEntradaCustoDTO rows that MetasEntrada totals.
        /// </summary>
        private readonly INotaEntradaRepository _notaEntradaRepository;
        private readonly INotaEntradaSaidaRepository _notaEntradaSaidaRepository;
        /// <summary>
        /// Supplies the NotaSaidaCustoDTO rows that MetasSaida totals into the same entrada-named
        /// fields.
        /// </summary>
        private readonly INotaSaidaRepository _notaSaidaRepository;
        /// <summary>
        /// Queried by MetasOferta; a non-empty result is what lets that block report progress.
        /// </summary>
        private readonly IOfertaRepository _ofertaRepository;
        private readonly IPedidoCompraRepository _pedidoCompraRepository;
        /// <summary>
        /// Supplies the EstoquePerdaDTO rows for MetasPerda.
        /// </summary>
        private readonly IPerdaRepository _perdaRepository;
        /// <summary>
        /// Supplies the EstoqueQuebraDTO rows for MetasQuebra.
        /// </summary>
        private readonly IQuebraRepository _quebraRepository;
        /// <summary>
        /// Called synchronously by MetasConsumo, while most other repositories here are awaited.
        /// </summary>
        private readonly IConsumoRepository _consumoRepository;
        private readonly IEstoqueRepository _estoqueRepository;
        private readonly IPagarFornecedorRepository _pagarFornecedorRepository;
        /// <summary>
        /// Called synchronously by MetasReceberVerba; its rows carry Fin_CodigoTipoConta, which
        /// picks the rows in the per-store total.
        /// </summary>
        private readonly IReceberVerbaRepository _receberVerbaRepository;

        /// <summary>
        /// Stores each injected dependency as given, with no null checks, so a null repository only
        /// surfaces when the block that uses it runs.
        /// </summary>
        public AnalyticsAppService(Interfaces.IHubClientAppService hubClientAppService, IVendaRepository vendaRepository, IVendaPdvRepository vendaPdvRepository,
            INotaEntradaRepository notaEntradaRepository, INotaEntradaSaidaRepository notaEntradaSaidaRepository, INotaSaidaRepository notaSaidaRepository,
            IOfertaRepository ofertaRepository, IPedidoCompraRepository pedidoCompraRepository, IPerdaRepository perdaRepository, IQuebraRepository quebraRepository,
            IConsumoRepository consumoRepository, IEstoqueRepository estoqueRepository, IPagarFornecedorRepository pagarFornecedorRepository, IReceberVerbaRepository receberVerbaRepository)
        {
            _hubClientAppService = hubClientAppService;
            _vendaRepository = vendaRepository;
            _vendaPdvRepository = vendaPdvRepository;
            _notaEntradaRepository = notaEntradaRepository;
            _notaEntradaSaidaRepository = notaEntradaSaidaRepository;
            _notaSaidaRepository = notaSaidaRepository;
            _ofertaRepository = ofertaRepository;
            _pedidoCompraRepository = pedidoCompraRepository;
            _perdaRepository = perdaRepository;
            _quebraRepository = quebraRepository;
            _consumoRepository = consumoRepository;
            _estoqueRepository = estoqueRepository;
            _pagarFornecedorRepository = pagarFornecedorRepository;
            _receberVerbaRepository = receberVerbaRepository;
        }

        /// <summary>
        /// Runs the enabled blocks in source order and returns retorno. hubConnection is used for
        /// every notification and for GetDashboard, and forConnectionId is only handed on to
        /// GetDashboard. The filter's three notify ids decide who receives progress, per-block data
        /// and the final notice.
        /// </summary>
        public async Task<Pelrifen.Domain.Dtos.Analytics.AnalyticsDTO> GetReports(HubConnection hubConnection, string forConnectionId, Domain.Filters.AnalyticsHubFilter filter)
        {
            // totalItens is the progress denominator and itemAtual the count of finished blocks.
            // Enviar captures both, so itemAtual has to be raised before the Enviar call that
            // reports its block.
            int totalItens = 0, itemAtual = 0;
            // dados is what gets serialized on every notification. It carries the filter's three
            // notify ids, which Enviar reads to pick its targets, and because each block adds its
            // DTO to it, later payloads include all earlier blocks.
            var dados = new AnalyticsDTO()
            {
                ConnectionIdNotifyDetalhes = filter.ConnectionIdNotifyDetalhes,
                ConnectionIdNotifyFimFetch = filter.ConnectionIdNotifyFimFetch,
                ConnectionIdNotifyProgresso = filter.ConnectionIdNotifyProgresso,
            };
            // retorno is the object handed back to the caller; each block assigns the same DTO
            // instance to it and to dados, so a later change to that DTO shows in both.
            var retorno = new Pelrifen.Domain.Dtos.Analytics.AnalyticsDTO();


            // Each line adds the step weight of one area, picked by the first true flag in its
            // chain: for vendas it is 12, 16 or 20, or 18 when none of the three is set. The
            // weights count whether or not the matching block flag is on. With every flag false
            // the total is 18 + 8 × 6 = 66, and across all flag mixes it lies between 44 and 92.
            totalItens += filter.MetasVendaAgregada ? 12 : filter.MetasVendaAgregadaItemCategoria ? 16 : filter.MetasVendaAgregadaItemCategoriaItemSubCategoria ? 20 : 18;
            totalItens += filter.MetasEstoqueAgregada ? 4 : filter.MetasEstoqueAgregadaItemCategoria ? 8 : 6;
            totalItens += filter.MetasEntradaAgregada ? 4 : filter.MetasEntradaAgregadaItemCategoria ? 8 : 6;
            totalItens += filter.MetasSaidaAgregada ? 4 : filter.MetasSaidaAgregadaItemCategoria ? 8 : 6;
            totalItens += filter.MetasPerdaAgregada ? 4 : filter.MetasPerdaAgregadaItemCategoria ? 8 : 6;
            totalItens += filter.MetasQuebraAgregada ? 4 : filter.MetasQuebraAgregadaItemCategoria ? 8 : 6;
            totalItens += filter.MetasPedidoCompraAgregada ? 4 : 0;
            totalItens += filter.MetasOfertaAgregada ? 4 : 0;
            totalItens += filter.MetasConsumoAgregada ? 4 : filter.MetasConsumoAgregadaItemCategoria ? 8 : 6;
            totalItens += filter.MetasReceberAgregada ? 4 : filter.MetasReceberAgregadaItemCategoria ? 8 : 6;
            totalItens += filter.MetasPagarAgregada ? 4 : filter.MetasPagarAgregadaItemCategoria ? 8 : 6;

            #region Capa 1

            #region MetasVenda
            // MetasVenda: totals of the vendas rows, either as one summary with optional
            // per-product and per-month lists or, with MetasPorLoja, per store.
            if (filter.MetasVenda)
            {
                decimal somaVlrCmvPrvVenLiq = 0;
                int somaCupom = 0;
                // Starts as a default DTO; only the summary path replaces it.
                var metasVenda = new Pelrifen.Domain.Dtos.Analytics.MetasVendaDTO();
                // A null or empty result skips all aggregation; metasVenda then stays a default
                // DTO but is still stored and sent below.
                var vendas = await _vendaRepository.GetListAnalytics(filter);
                if (vendas?.Count > 0)
                {
                    if (!filter.MetasPorLoja)
                    {
                        var cmvMetasVenda = vendas.Sum(x => x.VendaLiquida);
                        var cmvPrvMetasVenda = vendas.Sum(x => x.VendaLiquida);
                        // Margin summed over every row as VendaLiquida minus CustoComImposto. Rows
                        // (100, 70) and (50, 40) give 30 + 10 = 40, which fills both
                        // VlrCmvPrvVenLiq and VlrCmVenLiq.
                        somaVlrCmvPrvVenLiq = vendas.Sum(x => x.VendaLiquida - x.CustoComImposto);
                        decimal percentualCmv = cmvPrvMetasVenda != 0 ? (cmvMetasVenda / cmvPrvMetasVenda) * 100M : 0;
                        somaCupom = vendas.Sum(x => x.QuantidadeCupom);
                        metasVenda = new Pelrifen.Domain.Dtos.Analytics.MetasVendaDTO
                        {
                            VlrCmvPrvVenLiq = somaVlrCmvPrvVenLiq,
                            VlrCmVenLiq = somaVlrCmvPrvVenLiq,
                            PercentualCmvCmv = percentualCmv,
                        };
                        // The per-product breakdown is built when either of the two category flags
                        // is set; MetasVendaAgregada alone does not assign ListaVenda.
                        if (filter.MetasVendaAgregadaItemCategoria || filter.MetasVendaAgregadaItemCategoriaItemSubCategoria)
                        {
                            // First stage: one row per ProdutoId and exact DataMovto value,
                            // summing Quantidade, VendaLiquida and margin. MercadologicoId is
                            // borrowed to hold the month number (1 to 12) for the monthly split
                            // below. grupos has no ToList, so this grouping is evaluated again at
                            // each enumeration: once for ListaVenda and once per product.
                            var grupos = vendas.GroupBy(v => new
                            {
                                v.ProdutoId,
                                v.DataMovto
                            })
                            .Select(g => new Pelrifen.Domain.Dtos.Analytics.VendaCustoDTO
                            {
                                ProdutoId = g.Key.ProdutoId,
                                Quantidade = g.Sum(x => x.Quantidade),
                                VendaLiquida = g.Sum(x => x.VendaLiquida),
                                Lucro = g.Sum(x => x.VendaLiquida - x.CustoComImposto),
                                QuantidadeDiasVendido = g.Sum(x => x.QuantidadeDiasVendido),
                                MercadologicoId = g.Key.DataMovto.Month
                            });

                            // Second stage: one entry per product, summed over its first-stage
                            // rows, with MercadologicoId set to the ProdutoId.
                            metasVenda.ListaVenda = grupos.GroupBy(x => new { x.ProdutoId }).Select(p => new Pelrifen.Domain.Dtos.Analytics.VendaCustoDTO
                            {
                                ProdutoId = p.Key.ProdutoId,
                                Quantidade = p.Sum(x => x.Quantidade),
                                VendaLiquida = p.Sum(x => x.VendaLiquida),
                                Lucro = p.Sum(x => x.VendaLiquida - x.CustoComImposto),
                                QuantidadeDiasVendido = p.Sum(x => x.QuantidadeDiasVendido),
                                MercadologicoId = p.Key.ProdutoId,
                            }).ToList();

                            // Gives each product its monthly rows, keyed by the month number kept
                            // in MercadologicoId. Rows on 3 and 20 January and 2 February give two
                            // entries, 1 and 2; only the month is kept, so the same month in two
                            // years shares one entry.
                            metasVenda.ListaVenda.ForEach(item =>
                            {
                                var vendasPorMes = grupos.Where(x => x.ProdutoId == item.ProdutoId).GroupBy(x => new { x.MercadologicoId }).Select(m => new Pelrifen.Domain.Dtos.Analytics.VendaCustoDTO
                                {
                                    MercadologicoId = m.Key.MercadologicoId,
                                    Quantidade = m.Sum(x => x.Quantidade),
                                    VendaLiquida = m.Sum(x => x.VendaLiquida),
                                    Lucro = m.Sum(x => x.VendaLiquida - x.CustoComImposto),
                                    QuantidadeDiasVendido = m.Sum(x => x.QuantidadeDiasVendido),

                                }).ToList();

                                item.ListaVenda = vendasPorMes;
                            });
                        }
                    }
                    else
                    {
                        // Per-store path: the acerto and Devolucao lists are loaded once,
                        // synchronously, before the loop and then sliced per store.
                        var retornoLoja = new List<Domain.Dtos.Analytics.AnaliseLojaDTO>();
                        var acertoVendas = _vendaRepository.GetListAcertoAnalytics(filter);
                        var vwDevolucao = _vendaRepository.GetListDevolucaoAnalytics(filter);
                        // Stores come from the vendas rows only: one per distinct nonzero Id_Loja,
                        // with DistinctBy keeping the first LojaApelido seen. A store present only
                        // in the acerto, Devolucao or cupom lists gets no row.
                        foreach (var item in vendas.Select(x => new Domain.Dtos.Analytics.AnaliseLojaDTO { LojaId = x.Id_Loja, LojaApelido = x.LojaApelido, VendaLiquida = 0 }).Where(x => x.LojaId != 0).DistinctBy(x => x.LojaId).ToList())
                        {
                            // An empty Loja_Id selects every store; otherwise only listed stores
                            // keep their rows and the rest get empty lists. Any() is called before
                            // the null test, so Loja_Id has to be non-null.
                            var vendaLoja = !filter.Loja_Id.Any() || (filter.Loja_Id != null && filter.Loja_Id.Contains(item.LojaId)) ? vendas.Where(x => x.Id_Loja == item.LojaId).ToList() : new List<VendaCustoDTO>();
                            var acertoVendaLoja = !filter.Loja_Id.Any() || (filter.Loja_Id != null && filter.Loja_Id.Contains(item.LojaId)) ? acertoVendas.Where(x => x.Id_Loja == item.LojaId).ToList() : new List<VendaCustoDTO>();
                            var vwDevolucaoLoja = !filter.Loja_Id.Any() || (filter.Loja_Id != null && filter.Loja_Id.Contains(item.LojaId)) ? vwDevolucao.Where(x => x.Id_Loja == item.LojaId).ToList() : new List<VendaDevolucaoDTO>();
                            // The cupom query is awaited once per store with the same filter, and
                            // the next line then cuts it to this store.
                            var cupons = !filter.Loja_Id.Any() || (filter.Loja_Id != null && filter.Loja_Id.Contains(item.LojaId)) ? await _vendaPdvRepository.GetListAnalytics(filter) : new List<VendaCupomDTO>();
                            cupons = cupons.Where(x => x.Id_Loja == item.LojaId).ToList();

                            // A store gets a row when any of its four lists has data.
                            if (vendaLoja?.Count > 0 || acertoVendaLoja?.Count > 0 || vwDevolucaoLoja?.Count > 0 || cupons?.Count > 0)
                            {
                                var cmvMetasVenda = vendaLoja.Sum(x => x.VendaLiquida) + acertoVendaLoja.Sum(x => x.VendaLiquida) + vwDevolucaoLoja.Sum(x => x.ValorTotal);
                                var cmvPrvMetasVenda = vendaLoja.Sum(x => x.VendaLiquida) + acertoVendaLoja.Sum(x => x.VendaLiquida) + vwDevolucaoLoja.Sum(x => x.ValorTotal);
                                // The store margin comes from its vendas rows only; acerto and
                                // Devolucao amounts are not part of it.
                                somaVlrCmvPrvVenLiq = vendaLoja.Sum(x => x.VendaLiquida - x.CustoComImposto);
                                decimal percentualCmv = cmvPrvMetasVenda != 0 ? (cmvMetasVenda / cmvPrvMetasVenda) * 100M : 0;
                                somaCupom = cupons.Sum(x => x.QuantidadeCupom);
                                retornoLoja.Add(new Domain.Dtos.Analytics.AnaliseLojaDTO
                                {
                                    LojaId = item.LojaId,
                                    LojaApelido = item.LojaApelido,

                                    VlrCmvPrvVenLiq = somaVlrCmvPrvVenLiq,
                                    VlrCmVenLiq = somaVlrCmvPrvVenLiq,
                                    PercentualCmvCmv = percentualCmv,
                                });
                            }
                        }
                    }
                    // Raised only when vendas had rows, so an empty result still reports this
                    // block but without moving the progress count.
                    itemAtual++;
                    metasVenda.Meta = Convert.ToInt32(67000000.00);
                    metasVenda.AtingidoPercentual = metasVenda.VlrCmVenLiq != 0 ? (metasVenda.VlrCmVenLiq / metasVenda.VlrCmVenLiq) * 100 : 0;
                    metasVenda.FaltaAtingir = metasVenda.VlrCmVenLiq - metasVenda.VlrCmVenLiq;
                }
                // Stored even when empty, so readers of dados get a default DTO for an enabled
                // block rather than nothing.
                retorno.MetasVenda = dados.MetasVenda = metasVenda;

                // Because item is non-null, the data payload goes to ConnectionIdNotifyDetalhes;
                // passos 5 is the weight that each finished block adds.
                Enviar(dados, 5, Domain.Enums.AnalyticsNotifyTyteEnum.ItemCompleto, Domain.Enums.AnalyticsNotifyTyteEnum.BlocoCompleto);
            }
            #endregion
            #region MetasVendaHora
            // MetasVendaHora: vendas split by hour of day, each hour carrying its per-date rows.
            if (filter.MetasVendaHora)
            {
                // Starts empty, so an empty result stores an empty list.
                var metasVendaHora = new List<Pelrifen.Domain.Dtos.Analytics.VendaCustoDTO>();
                var vendas = await _vendaRepository.GetListHoraAnalytics(filter);
                if (vendas?.Count > 0)
                {
                    // Groups by DataMovto.Hour (0 to 23). The label has no zero padding, so hour 9
                    // becomes "9:00". QuantidadeDiasVendido takes the Max of the hour's rows,
                    // while the per-date rows below sum it. Groups keep the order in which each
                    // hour first appears in vendas.
                    var grupos = vendas
                    .GroupBy(x => new { Mercadologico = x.DataMovto.Hour })
                    .Select(p => new Pelrifen.Domain.Dtos.Analytics.VendaCustoDTO
                    {
                        Mercadologico = $"{p.Key.Mercadologico}:00",
                        Quantidade = p.Sum(x => x.Quantidade),
                        VendaLiquida = p.Sum(x => x.VendaLiquida),
                        Lucro = p.Sum(x => x.VendaLiquida - x.CustoComImposto),
                        QuantidadeDiasVendido = p.Max(x => x.QuantidadeDiasVendido),
                        MercadologicoId = p.Key.Mercadologico,
                    }).ToList();

                    // For each hour, the rows of that hour are regrouped by calendar date with the
                    // time dropped, summing all four measures. Rows at 14:10 on two different days
                    // give two entries under "14:00".
                    grupos.ForEach(item =>
                    {
                        var vendasPorHora = vendas.Where(x => x.DataMovto.Hour == item.MercadologicoId)
                                                  .GroupBy(x => new { x.DataMovto.Date })
                                                  .Select(m => new Pelrifen.Domain.Dtos.Analytics.VendaCustoDTO
                                                  {
                                                      Data = m.Key.Date,
                                                      Quantidade = m.Sum(x => x.Quantidade),
                                                      VendaLiquida = m.Sum(x => x.VendaLiquida),
                                                      Lucro = m.Sum(x => x.VendaLiquida - x.CustoComImposto),
                                                      QuantidadeDiasVendido = m.Sum(x => x.QuantidadeDiasVendido)
                                                  }).ToList();

                        item.ListaVenda = vendasPorHora;
                    });
                    metasVendaHora = grupos;
                }
                retorno.MetasVendaHora = dados.MetasVendaHora = metasVendaHora;

                // Raised whether or not rows came back, unlike in MetasVenda.
                itemAtual++;
                Enviar(dados, 5, Domain.Enums.AnalyticsNotifyTyteEnum.ItemCompleto, Domain.Enums.AnalyticsNotifyTyteEnum.BlocoCompleto);
            }
            #endregion
            #region MetasVendaDia
            // MetasVendaDia: vendas combined with acerto and Devolucao rows, as one summary with
            // an optional per-product breakdown or, with MetasPorLoja, per store.
            if (filter.MetasVendaDia)
            {
                // Each of these starts empty and is replaced by the fetched lists on either path.
                var metasVendaDia = new Pelrifen.Domain.Dtos.Analytics.MetasVendaDTO();
                var cmv = new List<VendaCustoDTO>();
                var acertoCmv = new List<VendaCustoDTO>();
                var vwDevolucao = new List<VendaDevolucaoDTO>();
                if (!filter.MetasPorLoja)
                {
                    // Four sources are read: vendas and cupons are awaited, and acerto and
                    // Devolucao rows are fetched synchronously.
                    cmv = await _vendaRepository.GetListAnalytics(filter);
                    acertoCmv = _vendaRepository.GetListAcertoAnalytics(filter);
                    vwDevolucao = _vendaRepository.GetListDevolucaoAnalytics(filter);
                    var cupons = await _vendaPdvRepository.GetListAnalytics(filter);
                    // Any one non-empty source is enough to build the summary.
                    if (cmv?.Count > 0 || acertoCmv?.Count > 0 || vwDevolucao?.Count > 0 || cupons?.Count > 0)
                    {
                        var cmvMetasVendaDia = cmv.Sum(x => x.VendaLiquida) + acertoCmv.Sum(x => x.VendaLiquida) + vwDevolucao.Sum(x => x.ValorTotal);
                        var cmvPrvMetasVendaDia = cmv.Sum(x => x.VendaLiquida) + acertoCmv.Sum(x => x.VendaLiquida) + vwDevolucao.Sum(x => x.ValorTotal);
                        decimal percentualCmvDiaMetasVendaDia = cmvPrvMetasVendaDia != 0 ? (cmvMetasVendaDia / cmvPrvMetasVendaDia) * 100M : 0;
                        // VlrCmvPrvVenLiq is the margin of the vendas rows alone, while
                        // VlrCmVenLiq adds vendas, acerto and Devolucao ValorTotal: 1000 + 50 + 20
                        // gives 1070. Cupon sums QuantidadeCupom over all cupom rows.
                        metasVendaDia = new Pelrifen.Domain.Dtos.Analytics.MetasVendaDTO
                        {
                            VlrCmvPrvVenLiq = cmv.Sum(x => x.VendaLiquida - x.CustoComImposto),
                            VlrCmVenLiq = cmv.Sum(x => x.VendaLiquida) + acertoCmv.Sum(x => x.VendaLiquida) + vwDevolucao.Sum(x => x.ValorTotal),
                            PercentualCmvCmv = percentualCmvDiaMetasVendaDia,
                            Cupon = cupons.Sum(x => x.QuantidadeCupom)
                        };
                        // The per-product breakdown is built when either daily category flag is
                        // set.
                        if (filter.MetasVendaDiaPorCategoria || filter.MetasVendaDiaPorCategoriaSubCategoria)
                        {
                            // Per-product vendas totals, with MercadologicoId set to the
                            // ProdutoId. These entries become ListaVenda and are adjusted in place
                            // below.
                            var produtosCmv = cmv.GroupBy(x => new { x.ProdutoId }).Select(p => new Pelrifen.Domain.Dtos.Analytics.VendaCustoDTO
                            {
                                ProdutoId = p.Key.ProdutoId,
                                Quantidade = p.Sum(x => x.Quantidade),
                                VendaLiquida = p.Sum(x => x.VendaLiquida),
                                Lucro = p.Sum(x => x.VendaLiquida - x.CustoComImposto),
                                MercadologicoId = p.Key.ProdutoId,
                            }).ToList();

                            var produtosAcertoCmv = acertoCmv.GroupBy(x => new { x.ProdutoId }).Select(p => new Pelrifen.Domain.Dtos.Analytics.VendaCustoDTO
                            {
                                ProdutoId = p.Key.ProdutoId,
                                Quantidade = p.Sum(x => x.Quantidade),
                                VendaLiquida = p.Sum(x => x.VendaLiquida),
                                Lucro = p.Sum(x => x.VendaLiquida - x.CustoComImposto),
                                MercadologicoId = p.Key.ProdutoId,
                            }).ToList();

                            // Devolucao totals per product. Quantidade is the negated sum of
                            // QuantidadeDevolvida, so 3 returned units become -3 when merged, and
                            // VendaLiquida is the ValorTotal sum, added as is.
                            var produtosVwDevolucao = vwDevolucao.GroupBy(x => new { x.ProdutoId }).Select(p => new Pelrifen.Domain.Dtos.Analytics.VendaCustoDTO
                            {
                                ProdutoId = p.Key.ProdutoId,
                                Quantidade = -p.Sum(x => x.QuantidadeDevolvida),
                                VendaLiquida = p.Sum(x => x.ValorTotal),
                                Lucro = p.Sum(x => x.ValorTotal) - p.Sum(x => x.CustoComImposto),
                                MercadologicoId = p.Key.ProdutoId,
                            }).ToList();

                            // Adds each product's acerto and Devolucao totals to its vendas entry:
                            // 10 units with an acerto of 2 and 3 returned end at 10 + 2 - 3 = 9.
                            // Products found only in acerto or Devolucao rows get no entry,
                            // because the loop runs over the vendas products.
                            produtosCmv.ForEach(x =>
                            {
                                var acertoVenda = produtosAcertoCmv.FirstOrDefault(f => f.ProdutoId == x.ProdutoId);
                                var venda = produtosVwDevolucao.FirstOrDefault(f => f.ProdutoId == x.ProdutoId);
                                // A product with no Devolucao group gets a zero entry, so the sums
                                // below add nothing for it.
                                venda ??= new VendaCustoDTO
                                {
                                    ProdutoId = x.ProdutoId,
                                    Quantidade = 0,
                                    VendaLiquida = 0,
                                    Lucro = 0
                                };
                                x.Quantidade += (acertoVenda?.Quantidade ?? 0) + (venda?.Quantidade ?? 0);
                                x.VendaLiquida += (acertoVenda?.VendaLiquida ?? 0) + (venda?.VendaLiquida ?? 0);
                                x.Lucro += (acertoVenda?.Lucro ?? 0) + (venda?.Lucro ?? 0);
                            });

                            metasVendaDia.ListaVenda = produtosCmv;

                            // Each product gets a list split by MercadologicoId that merges vendas
                            // and acerto rows; Devolucao rows are not part of this split.
                            metasVendaDia.ListaVenda.ForEach(item =>
                            {
                                var vendasPorDepartamento = cmv.Where(x => x.ProdutoId == item.ProdutoId).GroupBy(x => new { x.MercadologicoId }).Select(m => new Pelrifen.Domain.Dtos.Analytics.VendaCustoDTO
                                {
                                    MercadologicoId = m.Key.MercadologicoId,
                                    Quantidade = m.Sum(x => x.Quantidade),
                                    VendaLiquida = m.Sum(x => x.VendaLiquida),
                                    Lucro = m.Sum(x => x.VendaLiquida - x.CustoComImposto),
                                    QuantidadeDiasVendido = m.Sum(x => x.QuantidadeDiasVendido)
                                }).ToList();

                                var vendasAcertoPorDepartamento = acertoCmv.Where(x => x.ProdutoId == item.ProdutoId).GroupBy(x => new { x.MercadologicoId }).Select(m => new Pelrifen.Domain.Dtos.Analytics.VendaCustoDTO
                                {
                                    MercadologicoId = m.Key.MercadologicoId,
                                    Quantidade = m.Sum(x => x.Quantidade),
                                    VendaLiquida = m.Sum(x => x.VendaLiquida),
                                    Lucro = m.Sum(x => x.VendaLiquida - x.CustoComImposto),
                                    QuantidadeDiasVendido = m.Sum(x => x.QuantidadeDiasVendido)
                                }).ToList();

                                // Keys of the vendas groups, used to tell whether an acerto group
                                // has a vendas counterpart.
                                var vendasFiltradas = vendasPorDepartamento.Select(x => x.MercadologicoId).ToList();

                                var vendasTotal = new List<VendaCustoDTO>();
                                vendasTotal.AddRange(vendasPorDepartamento);

                                // A null lookup result appends the acerto group as a new entry.
                                // Otherwise its Quantidade, VendaLiquida and Lucro are added to
                                // the vendas entry with that key, and its QuantidadeDiasVendido is
                                // left out. Vendas of 100 under key 3, plus acerto rows of 20
                                // under 3 and 10 under 5, give 120 under 3 and a new entry of 10
                                // under 5.
                                vendasAcertoPorDepartamento.ForEach(x =>
                                {
                                    var temVenda = vendasFiltradas.FirstOrDefault(v => v == x.MercadologicoId);
                                    if (temVenda == null)
                                        vendasTotal.Add(new VendaCustoDTO
                                        {
                                            MercadologicoId = x.MercadologicoId,
                                            Quantidade = x.Quantidade,
                                            VendaLiquida = x.VendaLiquida,
                                            Lucro = x.Lucro,
                                            QuantidadeDiasVendido = x.QuantidadeDiasVendido
                                        });
                                    else
                                    {
                                        var vendaAjustar = vendasTotal.FirstOrDefault(f => f.MercadologicoId == x.MercadologicoId);
                                        if (vendaAjustar != null)
                                        {
                                            vendaAjustar.Quantidade += x.Quantidade;
                                            vendaAjustar.VendaLiquida += x.VendaLiquida;
                                            vendaAjustar.Lucro += x.Lucro;

                                        }
                                    }
                                });

                                item.ListaVenda = vendasTotal;
                            });
                        }
                    }
                    metasVendaDia.Meta = Convert.ToInt32(67000000.00);
                    metasVendaDia.AtingidoPercentual = metasVendaDia.VlrCmVenLiq != 0 ? (metasVendaDia.VlrCmVenLiq / metasVendaDia.VlrCmVenLiq) * 100 : 0;
                    metasVendaDia.FaltaAtingir = metasVendaDia.VlrCmVenLiq - metasVendaDia.VlrCmVenLiq;
                }
                else
                {
                    // Per-store path: all four sources, cupons included, are loaded once before
                    // the loop and then sliced per store.
                    cmv = await _vendaRepository.GetListAnalytics(filter);
                    acertoCmv = _vendaRepository.GetListAcertoAnalytics(filter);
                    vwDevolucao = _vendaRepository.GetListDevolucaoAnalytics(filter);
                    var cupons = await _vendaPdvRepository.GetListAnalytics(filter);
                    var retornoLoja = new List<Domain.Dtos.Analytics.AnaliseLojaDTO>();

                    // Stores come from the vendas rows only: one per distinct nonzero Id_Loja with
                    // its first LojaApelido. Loja_Id selects stores as in MetasVenda and must be
                    // non-null.
                    foreach (var item in cmv.Select(x => new Domain.Dtos.Analytics.AnaliseLojaDTO { LojaId = x.Id_Loja, LojaApelido = x.LojaApelido, VendaLiquida = 0 }).Where(x => x.LojaId != 0).DistinctBy(x => x.LojaId).ToList())
                    {
                        var listCmv = !filter.Loja_Id.Any() || (filter.Loja_Id != null && filter.Loja_Id.Contains(item.LojaId)) ? cmv.Where(x => x.Id_Loja == item.LojaId).ToList() : new List<VendaCustoDTO>();
                        var listAcertoCmv = !filter.Loja_Id.Any() || (filter.Loja_Id != null && filter.Loja_Id.Contains(item.LojaId)) ? acertoCmv.Where(x => x.Id_Loja == item.LojaId).ToList() : new List<VendaCustoDTO>();
                        var listVwDevolucao = !filter.Loja_Id.Any() || (filter.Loja_Id != null && filter.Loja_Id.Contains(item.LojaId)) ? vwDevolucao.Where(x => x.Id_Loja == item.LojaId).ToList() : new List<VendaDevolucaoDTO>();
                        var listCupons = !filter.Loja_Id.Any() || (filter.Loja_Id != null && filter.Loja_Id.Contains(item.LojaId)) ? cupons.Where(x => x.Id_Loja == item.LojaId).ToList() : new List<VendaCupomDTO>();

                        // A store gets a row when any of its four lists is non-empty.
                        if (listCmv?.Count > 0 || listAcertoCmv?.Count > 0 || listVwDevolucao?.Count > 0 || listCupons?.Count > 0)
                        {
                            var cmvMetasVendaDia = listCmv.Sum(x => x.VendaLiquida) + listAcertoCmv.Sum(x => x.VendaLiquida) + listVwDevolucao.Sum(x => x.ValorTotal);
                            var cmvPrvMetasVendaDia = listCmv.Sum(x => x.VendaLiquida) + listAcertoCmv.Sum(x => x.VendaLiquida) + listVwDevolucao.Sum(x => x.ValorTotal);
                            decimal percentualCmvDiaMetasVendaDia = cmvPrvMetasVendaDia != 0 ? (cmvMetasVendaDia / cmvPrvMetasVendaDia) * 100M : 0;

                            // VlrCmvPrvVenLiq is the store's vendas margin, VlrCmVenLiq adds its
                            // vendas, acerto and Devolucao ValorTotal, and Cupon is its cupom
                            // total.
                            retornoLoja.Add(new Domain.Dtos.Analytics.AnaliseLojaDTO
                            {
                                LojaId = item.LojaId,
                                LojaApelido = item.LojaApelido,

                                VlrCmvPrvVenLiq = listCmv.Sum(x => x.VendaLiquida - x.CustoComImposto),
                                VlrCmVenLiq = listCmv.Sum(x => x.VendaLiquida) + listAcertoCmv.Sum(x => x.VendaLiquida) + listVwDevolucao.Sum(x => x.ValorTotal),
                                PercentualCmvCmv = percentualCmvDiaMetasVendaDia,
                                Cupon = listCupons.Sum(x => x.QuantidadeCupom)
                            });


                            metasVendaDia.Meta = Convert.ToInt32(67000000.00);
                            metasVendaDia.AtingidoPercentual = metasVendaDia.VlrCmVenLiq != 0 ? (metasVendaDia.VlrCmVenLiq / metasVendaDia.VlrCmVenLiq) * 100 : 0;
                            metasVendaDia.FaltaAtingir = metasVendaDia.VlrCmVenLiq - metasVendaDia.VlrCmVenLiq;
                        }
                    }

                }

                retorno.MetasVendaDia = dados.MetasVendaDia = metasVendaDia;
                // Raised whichever path ran and whether or not rows came back.
                itemAtual++;
                Enviar(dados, 5, Domain.Enums.AnalyticsNotifyTyteEnum.ItemCompleto, Domain.Enums.AnalyticsNotifyTyteEnum.BlocoCompleto);
            }

            #endregion

            #region MetasEstoque

            // MetasEstoque: Estoque totals from GetListEstoqueAnalytics, as one summary with
            // optional product lists or, with MetasPorLoja, per store in ListaLoja.
            if (filter.MetasEstoque)
            {
                var metasEstoque = new Pelrifen.Domain.Dtos.Analytics.MetasEstoqueDTO();
                var estoqueTotal = await _vendaRepository.GetListEstoqueAnalytics(filter);
                if (estoqueTotal?.Count > 0)
                {
                    if (!filter.MetasPorLoja)
                    {
                        // TotalEstoque sums SaldoTroca. TotalDiasEstoque divides that sum by the
                        // summed QuantidadeVendaMedia, or is 0 when that sum is not positive: 600
                        // over 20 gives 30.
                        var totalEstoque = estoqueTotal.Sum(x => x.SaldoTroca);
                        var totalDiasEstoque = estoqueTotal.Sum(x => x.QuantidadeVendaMedia) > 0 ? (estoqueTotal.Sum(x => x.SaldoTroca) / estoqueTotal.Sum(x => x.QuantidadeVendaMedia)) : 0;
                        // ValorEstoqueAntes is the SaldoTroca sum minus the SaldoEstoque sum.
                        // PrecisaoPercentual divides the smaller of the two sums by the larger and
                        // scales by 100, so 600 and 450 give 75 whichever is which.
                        metasEstoque = new Pelrifen.Domain.Dtos.Analytics.MetasEstoqueDTO
                        {
                            ValorEstoqueAntes = estoqueTotal.Sum(x => x.SaldoTroca) - estoqueTotal.Sum(x => x.SaldoEstoque),
                            TotalEstoque = totalEstoque,
                            TotalDiasEstoque = totalDiasEstoque,
                            ValorEstoqueAtual = estoqueTotal.Sum(x => x.SaldoEstoque),
                            PrecisaoPercentual = (estoqueTotal.Sum(x => x.SaldoTroca) >= estoqueTotal.Sum(x => x.SaldoEstoque)) ?
                        (estoqueTotal.Sum(x => x.SaldoEstoque) / estoqueTotal.Sum(x => x.SaldoTroca)) * 100 :
                        (estoqueTotal.Sum(x => x.SaldoTroca) / estoqueTotal.Sum(x => x.SaldoEstoque)) * 100,
                        };
                        if (filter.MetasEstoqueAgregadaItemCategoria)
                        {
                            // One entry per source row, not grouped, each with its own DiasEstoque
                            // from the same ratio.
                            metasEstoque.ListaProduto = estoqueTotal.Select(x => new Pelrifen.Domain.Dtos.Analytics.EstoqueDTO
                            {
                                ProdutoId = x.ProdutoId,
                                MercadologicoId = x.MercadologicoId,
                                SaldoTroca = x.SaldoTroca,
                                DiasEstoque = x.QuantidadeVendaMedia > 0 ? (x.SaldoTroca / x.QuantidadeVendaMedia) : 0,
                                SaldoEstoque = x.SaldoEstoque,
                                QuantidadeVendaMedia = x.QuantidadeVendaMedia
                            }).ToList();

                            // Nested inside the category check, so the sub-category flag alone
                            // builds nothing. Each entry gets every source row with its ProdutoId,
                            // with ProdutoId there holding the row's MercadologicoId. A product
                            // appearing in three rows therefore shows three times, each entry with
                            // the same three children.
                            if (filter.MetasEstoqueAgregadaItemCategoriaItemSubCategoria)
                            {
                                metasEstoque.ListaProduto.ForEach(item =>
                                {
                                    item.ListaProduto = estoqueTotal.Where(x => x.ProdutoId == item.ProdutoId).Select(x => new Pelrifen.Domain.Dtos.Analytics.EstoqueDTO
                                    {
                                        ProdutoId = x.MercadologicoId,
                                        SaldoTroca = x.SaldoTroca,
                                        DiasEstoque = x.QuantidadeVendaMedia > 0 ? (x.SaldoTroca / x.QuantidadeVendaMedia) : 0,
                                        SaldoEstoque = x.SaldoEstoque,
                                        QuantidadeVendaMedia = x.QuantidadeVendaMedia
                                    }).ToList();
                                });
                            }
                        }
                    }
                    else
                    {
                        var retornoLoja = new List<Domain.Dtos.Analytics.AnaliseLojaDTO>();
                        foreach (var item in estoqueTotal.Select(x => new Domain.Dtos.Analytics.AnaliseLojaDTO { LojaId = x.Id_Loja, LojaApelido = x.LojaApelido, VendaLiquida = 0 }).Where(x => x.LojaId != 0).DistinctBy(x => x.LojaId).ToList())
                        {
                            // Loja_Id selects stores as in MetasVenda: an empty list means all
                            // stores, and it must be non-null.
                            var estoqueLojaTotal = !filter.Loja_Id.Any() || (filter.Loja_Id != null && filter.Loja_Id.Contains(item.LojaId)) ? estoqueTotal.Where(x => x.Id_Loja == item.LojaId).ToList() : new List<EstoqueDTO>();
                            if (estoqueLojaTotal?.Count > 0)
                            {
                                // Same formulas as the summary path, applied to one store's rows.
                                var totalEstoque = estoqueLojaTotal.Sum(x => x.SaldoTroca);
                                var totalDiasEstoque = estoqueLojaTotal.Sum(x => x.QuantidadeVendaMedia) > 0 ? (estoqueLojaTotal.Sum(x => x.SaldoTroca) / estoqueLojaTotal.Sum(x => x.QuantidadeVendaMedia)) : 0;
                                retornoLoja.Add(new Domain.Dtos.Analytics.AnaliseLojaDTO
                                {
                                    LojaId = item.LojaId,
                                    LojaApelido = item.LojaApelido,

                                    ValorEstoqueAntes = estoqueLojaTotal.Sum(x => x.SaldoTroca) - estoqueLojaTotal.Sum(x => x.SaldoEstoque),
                                    TotalEstoque = totalEstoque,
                                    TotalDiasEstoque = totalDiasEstoque,
                                    ValorEstoqueAtual = estoqueLojaTotal.Sum(x => x.SaldoEstoque),
                                    PrecisaoPercentual = (estoqueLojaTotal.Sum(x => x.SaldoTroca) >= estoqueLojaTotal.Sum(x => x.SaldoEstoque)) ?
                                (estoqueLojaTotal.Sum(x => x.SaldoEstoque) / estoqueLojaTotal.Sum(x => x.SaldoTroca)) * 100 :
                                (estoqueLojaTotal.Sum(x => x.SaldoTroca) / estoqueLojaTotal.Sum(x => x.SaldoEstoque)) * 100,
                                });
                            }
                        }
                        // Unlike in the vendas blocks, the store rows are attached to the DTO
                        // here.
                        metasEstoque.ListaLoja = retornoLoja;
                    }
                }

                retorno.MetasEstoque = dados.MetasEstoque = metasEstoque;

                itemAtual++;
                Enviar(dados, 5, Domain.Enums.AnalyticsNotifyTyteEnum.ItemCompleto, Domain.Enums.AnalyticsNotifyTyteEnum.BlocoCompleto);
            }
            #endregion  

            #region MetasCompra
            // Only advances progress; nothing is fetched or stored for this flag.
            if (filter.MetasPedidoCompra)
            {
                itemAtual++;
                Enviar(dados, 5, Domain.Enums.AnalyticsNotifyTyteEnum.ItemCompleto, Domain.Enums.AnalyticsNotifyTyteEnum.BlocoCompleto);
            }
            #endregion

            #region MetasConsumo
            // MetasConsumo: Valor totals, with optional product and Motivo breakdowns or, with
            // MetasPorLoja, per-store values.
            if (filter.MetasConsumo)
            {
                var metasConsumo = new Pelrifen.Domain.Dtos.Analytics.MetasConsumoDTO();
                // Fetched synchronously; a null or empty list leaves the default DTO.
                var consumos = _consumoRepository.GetListAnalytics(filter);

                if (consumos?.Count > 0)
                {
                    if (!filter.MetasPorLoja)
                    {
                        // Valor is the sum over all rows.
                        metasConsumo = new MetasConsumoDTO
                        {
                            Valor = consumos.Sum(x => x.Valor),
                            ConsumoLojas = metasConsumo.ConsumoLojas
                        };

                        if (filter.MetasConsumoAgregadaItemCategoria)
                        {
                            // Groups by MercadologicoId, ProdutoId and Motivo, with a null or
                            // empty Motivo counting as "Outros". Two rows of one product and
                            // MercadologicoId, one without a Motivo and one with "Outros", fall in
                            // the same group.
                            metasConsumo.ListaProduto = consumos.GroupBy(x => new { x.MercadologicoId, x.ProdutoId, Motivo = string.IsNullOrEmpty(x.Motivo) ? "Outros" : x.Motivo }).Select(x => new EstoqueConsumoGrupoDTO
                            {
                                ProdutoId = x.Key.ProdutoId,
                                MercadologicoId = x.Key.MercadologicoId,
                                Valor = x.Sum(f => f.Valor),
                                Motivo = x.Key.Motivo
                            }).ToList();
                        }
                        // This check is not nested in the category check: it walks ListaProduto as
                        // the step above left it, so it depends on that list having been built.
                        if (filter.MetasConsumoAgregadaItemCategoriaItemSubCategoria)
                        {
                            metasConsumo.ListaProduto.ForEach(item =>
                            {
                                // Each entry gets all of its product's rows, across every
                                // MercadologicoId and Motivo, grouped by Quantidade and Motivo.
                                // Because Quantidade is part of the key, rows of 2 and 5 units
                                // with the same Motivo stay separate with their own Valor sums.
                                // Entries of one product get the same breakdown.
                                item.Motivos = consumos.Where(x => x.ProdutoId == item.ProdutoId).GroupBy(x => new { x.Quantidade, Motivo = string.IsNullOrEmpty(x.Motivo) ? "Outros" : x.Motivo }).Select(x => new EstoqueConsumoTipoMotivoDTO
                                {
                                    Quantidade = x.Key.Quantidade,
                                    Valor = x.Sum(f => f.Valor),
                                    Motivo = x.Key.Motivo
                                }).ToList();
                            });
                        }
                    }
                    else
                    {
                        var retornoLoja = new List<Domain.Dtos.Analytics.AnaliseLojaDTO>();
                        foreach (var item in consumos.Select(x => new Domain.Dtos.Analytics.AnaliseLojaDTO { LojaId = x.Id_Loja, LojaApelido = x.LojaApelido, VendaLiquida = 0 }).Where(x => x.LojaId != 0).DistinctBy(x => x.LojaId).ToList())
                        {
                            // Loja_Id selects stores as in MetasVenda; each selected store with
                            // rows gets its Valor sum.
                            var consumoLoja = !filter.Loja_Id.Any() || (filter.Loja_Id != null && filter.Loja_Id.Contains(item.LojaId)) ? consumos.Where(x => x.Id_Loja == item.LojaId).ToList() : new List<EstoqueConsumoDTO>();
                            if (consumoLoja?.Count > 0)
                            {
                                retornoLoja.Add(new Domain.Dtos.Analytics.AnaliseLojaDTO
                                {
                                    LojaId = item.LojaId,
                                    LojaApelido = item.LojaApelido,

                                    Valor = consumoLoja.Sum(x => x.Valor)
                                });
                            }
                        }
                        metasConsumo.ListaLoja = retornoLoja;
                    }
                }

                retorno.MetasConsumo = dados.MetasConsumo = metasConsumo;

                itemAtual++;
                Enviar(dados, 5, Domain.Enums.AnalyticsNotifyTyteEnum.ItemCompleto, Domain.Enums.AnalyticsNotifyTyteEnum.BlocoCompleto);
            }
            #endregion

            #region MetasReceber
            // MetasReceberVerba: the list is used without a null check, so the repository has to
            // return a list.
            if (filter.MetasReceberVerba)
            {
                var listaReceberVerba = _receberVerbaRepository.GetListAnalytics(filter);
                var metasReceberVerba = new Pelrifen.Domain.Dtos.Analytics.MetasVendaDTO();

                // Sum of Valor over every row, used by the summary path.
                var totalVdaCxaVal = listaReceberVerba.Sum(x => x.Valor);
                if (!filter.MetasPorLoja)
                {
                    metasReceberVerba = new Pelrifen.Domain.Dtos.Analytics.MetasVendaDTO
                    {
                    };

                    // With Meta at 0 the guard gives AtingidoPercentual 0, and FaltaAtingir
                    // becomes the negated total: 1500 gives -1500.
                    metasReceberVerba.Meta = 0;
                    metasReceberVerba.AtingidoPercentual = (totalVdaCxaVal > 0 && metasReceberVerba.Meta > 0) ? (totalVdaCxaVal / metasReceberVerba.Meta) : 0;
                    metasReceberVerba.FaltaAtingir = metasReceberVerba.Meta - totalVdaCxaVal;
                }
                else
                {
                    var retornoLoja = new List<Domain.Dtos.Analytics.AnaliseLojaDTO>();
                    foreach (var item in listaReceberVerba.Select(x => new Domain.Dtos.Analytics.AnaliseLojaDTO { LojaId = x.Id_Loja, LojaApelido = x.LojaApelido, VendaLiquida = 0 }).Where(x => x.LojaId != 0).DistinctBy(x => x.LojaId).ToList())
                    {
                        var listReceberVerba = !filter.Loja_Id.Any() || (filter.Loja_Id != null && filter.Loja_Id.Contains(item.LojaId)) ? listaReceberVerba.Where(x => x.Id_Loja == item.LojaId).ToList() : new List<ReceberVerbaFornecedorDTO>();

                        // Only rows whose Fin_CodigoTipoConta lowercases to "vended" or "cx"
                        // count, so "CX" matches too. ToLower needs that field to be non-null on
                        // every row of the store.
                        var totalRecebeVerba = listReceberVerba.Where(x => x.Fin_CodigoTipoConta.ToLower() == "vended" || x.Fin_CodigoTipoConta.ToLower() == "cx")
                            .Sum(x => x.Valor);

                        if (listReceberVerba?.Count > 0)
                        {
                            // The store row carries only its id and name.
                            retornoLoja.Add(new Domain.Dtos.Analytics.AnaliseLojaDTO
                            {
                                LojaId = item.LojaId,
                                LojaApelido = item.LojaApelido,

                            });

                            // Each store with rows overwrites these three values, so the values
                            // left at the end are those of the last such store in loop order.
                            metasReceberVerba.Meta = 0;
                            metasReceberVerba.AtingidoPercentual = (totalRecebeVerba > 0 && metasReceberVerba.Meta > 0) ? (totalRecebeVerba / metasReceberVerba.Meta) : 0;
                            metasReceberVerba.FaltaAtingir = metasReceberVerba.Meta - totalRecebeVerba;

                        }
                    }

                }

                retorno.MetasReceberVerba = dados.MetasReceberVerba = metasReceberVerba;

                itemAtual++;
                Enviar(dados, 5, Domain.Enums.AnalyticsNotifyTyteEnum.ItemCompleto, Domain.Enums.AnalyticsNotifyTyteEnum.BlocoCompleto);
            }
            #endregion

            #endregion

            #region Capa 2

            #region MetasEntrada
            // MetasEntrada: ValorEntrada against average Estoque, as one summary with optional
            // product lists or, with MetasPorLoja, per store in ListaLoja.
            if (filter.MetasEntrada)
            {
                var metasEntradas = new Pelrifen.Domain.Dtos.Analytics.MetasEntradasSaidasDTO();
                var todasEntradas = await _notaEntradaRepository.GetListAnalytics(filter);
                if (todasEntradas?.Count > 0)
                {
                    if (!filter.MetasPorLoja)
                    {
                        var valorEntrada = todasEntradas.Sum(x => x.ValorEntrada);
                        var valorEstoqueInicial = todasEntradas.Sum(x => x.ValorEstoqueInicial);
                        var valorEstoqueFinal = todasEntradas.Sum(x => x.ValorEstoqueFinal);

                        // PercentualMediaEntrada is ValorEntrada over the mean of
                        // ValorEstoqueInicial and ValorEstoqueFinal, kept as a ratio: 300 over
                        // (800 + 400) / 2 = 600 gives 0.5. A zero Estoque sum gives 0.
                        metasEntradas = new MetasEntradasSaidasDTO
                        {
                            ValorEntrada = valorEntrada,
                            ValorEstoqueInicial = valorEstoqueInicial,
                            ValorEstoqueFinal = valorEstoqueFinal,
                            PercentualMediaEntrada = (valorEstoqueInicial + valorEstoqueFinal) != 0 ? valorEntrada / ((valorEstoqueInicial + valorEstoqueFinal) / 2) : 0
                        };

                        if (filter.MetasEntradaAgregadaItemCategoria)
                        {
                            // Groups by RelatorioConta and ProdutoId, and sets both ProdutoId and
                            // MercadologicoId to the ProdutoId. A product under two RelatorioConta
                            // values yields two entries with the same id.
                            metasEntradas.ListaProduto = todasEntradas.GroupBy(x => new { Grupo = x.RelatorioConta, x.ProdutoId }).Select(p => new Pelrifen.Domain.Dtos.Analytics.NotaEntradaCustoDTO
                            {
                                ProdutoId = p.Key.ProdutoId,
                                MercadologicoId = p.Key.ProdutoId,
                                ValorEntrada = p.Sum(x => x.ValorEntrada),
                                ValorEstoqueInicial = p.Sum(x => x.ValorEstoqueInicial),
                                ValorEstoqueFinal = p.Sum(x => x.ValorEstoqueFinal),
                                PercentualMediaEntrada = (p.Sum(x => x.ValorEstoqueInicial) + p.Sum(x => x.ValorEstoqueFinal)) != 0 ? p.Sum(x => x.ValorEntrada) / ((p.Sum(x => x.ValorEstoqueInicial) + p.Sum(x => x.ValorEstoqueFinal)) / 2) : 0
                            }).ToList();
                            // Nested inside the category check. The children are the product's
                            // rows grouped by MercadologicoId, which fills both id fields. Because
                            // rows are picked by ProdutoId only, each RelatorioConta entry of a
                            // product gets the same children.
                            if (filter.MetasEntradaAgregadaItemCategoriaItemSubCategoria)
                            {
                                metasEntradas.ListaProduto.ForEach(item =>
                                {
                                    item.ListaProduto = todasEntradas.Where(x => x.ProdutoId == item.ProdutoId).GroupBy(x => new { x.MercadologicoId }).Select(m => new Pelrifen.Domain.Dtos.Analytics.NotaEntradaCustoDTO
                                    {
                                        ProdutoId = m.Key.MercadologicoId,
                                        MercadologicoId = m.Key.MercadologicoId,
                                        ValorEntrada = m.Sum(x => x.ValorEntrada),
                                        ValorEstoqueInicial = m.Sum(x => x.ValorEstoqueInicial),
                                        ValorEstoqueFinal = m.Sum(x => x.ValorEstoqueFinal),
                                        PercentualMediaEntrada = (m.Sum(x => x.ValorEstoqueInicial) + m.Sum(x => x.ValorEstoqueFinal)) != 0 ? m.Sum(x => x.ValorEntrada) / ((m.Sum(x => x.ValorEstoqueInicial) + m.Sum(x => x.ValorEstoqueFinal)) / 2) : 0
                                    }).ToList();
                                });
                            }
                        }
                    }
                    else
                    {
                        var retornoLoja = new List<Domain.Dtos.Analytics.AnaliseLojaDTO>();
                        foreach (var item in todasEntradas.Select(x => new Domain.Dtos.Analytics.AnaliseLojaDTO { LojaId = x.Id_Loja, LojaApelido = x.LojaApelido, VendaLiquida = 0 }).Where(x => x.LojaId != 0).DistinctBy(x => x.LojaId).ToList())
                        {
                            // Loja_Id selects stores as in MetasVenda, and each store's totals use
                            // the same ratio as the summary.
                            var todasEntradaLoja = !filter.Loja_Id.Any() || (filter.Loja_Id != null && filter.Loja_Id.Contains(item.LojaId)) ? todasEntradas.Where(x => x.Id_Loja == item.LojaId).ToList() : new List<NotaEntradaCustoDTO>();
                            if (todasEntradaLoja?.Count > 0)
                            {
                                var valorEntrada = todasEntradaLoja.Sum(x => x.ValorEntrada);
                                var valorEstoqueInicial = todasEntradaLoja.Sum(x => x.ValorEstoqueInicial);
                                var valorEstoqueFinal = todasEntradaLoja.Sum(x => x.ValorEstoqueFinal);

                                retornoLoja.Add(new Domain.Dtos.Analytics.AnaliseLojaDTO
                                {
                                    LojaId = item.LojaId,
                                    LojaApelido = item.LojaApelido,

                                    ValorEntrada = valorEntrada,
                                    ValorEstoqueInicial = valorEstoqueInicial,
                                    ValorEstoqueFinal = valorEstoqueFinal,
                                    PercentualMediaEntrada = (valorEstoqueInicial + valorEstoqueFinal) != 0 ? valorEntrada / ((valorEstoqueInicial + valorEstoqueFinal) / 2) : 0
                                });
                            }
                        }
                        metasEntradas.ListaLoja = retornoLoja;
                    }
                }

                retorno.MetasEntrada = dados.MetasEntrada = metasEntradas;

                itemAtual++;
                Enviar(dados, 5, Domain.Enums.AnalyticsNotifyTyteEnum.ItemCompleto, Domain.Enums.AnalyticsNotifyTyteEnum.BlocoCompleto);
            }

            #endregion
            #region MetasSaida
            // MetasSaida: the same shape and formulas as MetasEntrada, applied to
            // NotaSaidaCustoDTO rows.
            if (filter.MetasSaida)
            {
                var metasSaidas = new Pelrifen.Domain.Dtos.Analytics.MetasEntradasSaidasDTO();
                var todassaidasMetas = await _notaSaidaRepository.GetListAnalytics(filter);
                if (todassaidasMetas?.Count > 0)
                {
                    if (!filter.MetasPorLoja)
                    {
                        var valorSaida = todassaidasMetas.Sum(x => x.ValorSaida);
                        var valorEstoqueInicial = todassaidasMetas.Sum(x => x.ValorEstoqueInicial);
                        var valorEstoqueFinal = todassaidasMetas.Sum(x => x.ValorEstoqueFinal);
                        // The DTO type is shared with MetasEntrada, so the ValorSaida sum is
                        // stored in ValorEntrada and its ratio in PercentualMediaEntrada.
                        metasSaidas = new MetasEntradasSaidasDTO
                        {
                            ValorEntrada = valorSaida,
                            ValorEstoqueInicial = valorEstoqueInicial,
                            ValorEstoqueFinal = valorEstoqueFinal,
                            PercentualMediaEntrada = (valorEstoqueInicial + valorEstoqueFinal) != 0 ? valorSaida / ((valorEstoqueInicial + valorEstoqueFinal) / 2) : 0
                        };

                        if (filter.MetasSaidaAgregadaItemCategoria)
                        {
                            // ToList<NotaEntradaCustoDTO> types the list as the entrada DTO that
                            // ListaProduto holds, which requires NotaSaidaCustoDTO to be
                            // assignable to NotaEntradaCustoDTO.
                            metasSaidas.ListaProduto = todassaidasMetas.GroupBy(x => new { Grupo = x.RelatorioConta, x.ProdutoId }).Select(p => new Pelrifen.Domain.Dtos.NotaSaidaCustoDTO
                            {
                                ProdutoId = p.Key.ProdutoId,
                                MercadologicoId = p.Key.ProdutoId,
                                ValorSaida = p.Sum(x => x.ValorSaida),
                                ValorEstoqueInicial = p.Sum(x => x.ValorEstoqueInicial),
                                ValorEstoqueFinal = p.Sum(x => x.ValorEstoqueFinal),
                                PercentualMediaEntrada = (p.Sum(x => x.ValorEstoqueInicial) + p.Sum(x => x.ValorEstoqueFinal)) != 0 ? p.Sum(x => x.ValorSaida) / ((p.Sum(x => x.ValorEstoqueInicial) + p.Sum(x => x.ValorEstoqueFinal)) / 2) : 0
                            }).ToList<Pelrifen.Domain.Dtos.Analytics.NotaEntradaCustoDTO>();
                            if (filter.MetasSaidaAgregadaItemCategoriaItemSubCategoria)
                            {
                                metasSaidas.ListaProduto.ForEach(item =>
                                {
                                    item.ListaProduto = todassaidasMetas.Where(x => x.ProdutoId == item.ProdutoId).GroupBy(x => new { x.MercadologicoId }).Select(m => new Pelrifen.Domain.Dtos.NotaSaidaCustoDTO
                                    {
                                        ProdutoId = m.Key.MercadologicoId,
                                        MercadologicoId = m.Key.MercadologicoId,
                                        ValorSaida = m.Sum(x => x.ValorSaida),
                                        ValorEstoqueInicial = m.Sum(x => x.ValorEstoqueInicial),
                                        ValorEstoqueFinal = m.Sum(x => x.ValorEstoqueFinal),
                                        PercentualMediaEntrada = (m.Sum(x => x.ValorEstoqueInicial) + m.Sum(x => x.ValorEstoqueFinal)) != 0 ? m.Sum(x => x.ValorSaida) / ((m.Sum(x => x.ValorEstoqueInicial) + m.Sum(x => x.ValorEstoqueFinal)) / 2) : 0
                                    }).ToList<Pelrifen.Domain.Dtos.Analytics.NotaEntradaCustoDTO>();
                                });
                            }
                        }
                    }
                    else
                    {
                        var retornoLoja = new List<Domain.Dtos.Analytics.AnaliseLojaDTO>();
                        foreach (var item in todassaidasMetas.Select(x => new Domain.Dtos.Analytics.AnaliseLojaDTO { LojaId = x.Id_Loja, LojaApelido = x.LojaApelido, VendaLiquida = 0 }).Where(x => x.LojaId != 0).DistinctBy(x => x.LojaId).ToList())
                        {
                            var todassaidasLoja = !filter.Loja_Id.Any() || (filter.Loja_Id != null && filter.Loja_Id.Contains(item.LojaId)) ? todassaidasMetas.Where(x => x.Id_Loja == item.LojaId).ToList() : new List<NotaSaidaCustoDTO>();
                            if (todassaidasLoja?.Count > 0)
                            {
                                var valorSaida = todassaidasLoja.Sum(x => x.ValorSaida);
                                var valorEstoqueInicial = todassaidasLoja.Sum(x => x.ValorEstoqueInicial);
                                var valorEstoqueFinal = todassaidasLoja.Sum(x => x.ValorEstoqueFinal);

                                // Per-store row, again with the saida totals in the entrada-named
                                // fields.
                                retornoLoja.Add(new Domain.Dtos.Analytics.AnaliseLojaDTO
                                {
                                    LojaId = item.LojaId,
                                    LojaApelido = item.LojaApelido,
                                    ValorEntrada = valorSaida,
                                    ValorEstoqueInicial = valorEstoqueInicial,
                                    ValorEstoqueFinal = valorEstoqueFinal,
                                    PercentualMediaEntrada = (valorEstoqueInicial + valorEstoqueFinal) != 0 ? valorSaida / ((valorEstoqueInicial + valorEstoqueFinal) / 2) : 0
                                });
                            }
                        }
                        metasSaidas.ListaLoja = retornoLoja;
                    }
                }

                retorno.MetasSaida = dados.MetasSaida = metasSaidas;

                itemAtual++;
                Enviar(dados, 5, Domain.Enums.AnalyticsNotifyTyteEnum.ItemCompleto, Domain.Enums.AnalyticsNotifyTyteEnum.BlocoCompleto);
            }
            #endregion
            #region MetasPerda
            // MetasPerda: Valor totals, with optional product and Motivo lists or, with
            // MetasPorLoja, per-store rows through applayGroupPerda.
            if (filter.MetasPerda)
            {
                var metasPerda = new Pelrifen.Domain.Dtos.Analytics.MetasPerdaQuebraDTO();
                var metasPerdaQuebraAgregadaItemCategoriaItemSubCategoria = await _perdaRepository.GetListAnalytics(filter);
                if (metasPerdaQuebraAgregadaItemCategoriaItemSubCategoria?.Count > 0)
                {
                    if (!filter.MetasPorLoja)
                    {
                        var totalTotal = metasPerdaQuebraAgregadaItemCategoriaItemSubCategoria.Sum(x => x.Valor);
                        // Only TotalEmValor comes from the rows; Total, PercentualPerdaVenda and
                        // FaltaAtingir are set to 0.
                        metasPerda = new MetasPerdaQuebraDTO
                        {
                            TotalEmValor = totalTotal,
                            Total = 0,
                            PercentualPerdaVenda = 0,
                            FaltaAtingir = 0,
                        };
                        if (filter.MetasPerdaAgregadaItemCategoria)
                        {
                            // Rows are copied one by one and then grouped by ProdutoId: Valor is
                            // summed, and the description, supplier, Tipo and Motivo come from the
                            // first row of each product.
                            metasPerda.Produtos = metasPerdaQuebraAgregadaItemCategoriaItemSubCategoria.Select(x => new Pelrifen.Domain.Dtos.Analytics.EstoquePerdaDTO
                            {
                                Valor = x.Valor,
                                DescricaoProduto = x.DescricaoProduto,
                                FornecedorCodigo = x.FornecedorCodigo,
                                FornecedorNome = x.FornecedorNome,
                                ProdutoId = x.ProdutoId,
                                Tipo = x.Tipo,
                                Motivo = x.Motivo
                            }).ToList();
                            metasPerda.Produtos = metasPerda.Produtos.GroupBy(x => new
                            {
                                x.ProdutoId
                            }).Select(x => new Pelrifen.Domain.Dtos.Analytics.EstoquePerdaDTO
                            {
                                Valor = x.Sum(x => x.Valor),
                                DescricaoProduto = x.First().DescricaoProduto,
                                FornecedorCodigo = x.First().FornecedorCodigo,
                                FornecedorNome = x.First().FornecedorNome,
                                ProdutoId = x.Key.ProdutoId,
                                Tipo = x.First().Tipo,
                                Motivo = x.First().Motivo
                            }).ToList();
                        }
                        // This check is not nested in the category check, so it walks Produtos as
                        // left above. Each product gets its rows grouped by Motivo and Tipo, and
                        // the (Motivo, Valor) pairs of all products are then regrouped by Motivo
                        // alone, merging Tipos. Motivo X at 10 on product A under one Tipo and at
                        // 5 on product B under another gives X at 15.
                        if (filter.MetasPerdaAgregadaItemCategoriaItemSubCategoria)
                        {
                            var motivos = new List<Tuple<string, decimal>>();
                            metasPerda.Produtos.ForEach(item =>
                            {
                                item.Motivos = metasPerdaQuebraAgregadaItemCategoriaItemSubCategoria.Where(x => x.ProdutoId == item.ProdutoId).GroupBy(x => new { x.Motivo, x.Tipo }).Select(m => new Pelrifen.Domain.Dtos.Analytics.EstoquePerdaTipoMotivoDTO
                                {
                                    Motivo = m.Key.Motivo,
                                    Valor = m.Sum(x => x.Valor),
                                    Tipo = m.Key.Tipo
                                }).ToList();
                                motivos.AddRange(item.Motivos.Select(m => new Tuple<string, decimal>(m.Motivo, m.Valor)));
                            });
                            metasPerda.Motivos = motivos.GroupBy(x => x.Item1).Select(x => new Pelrifen.Domain.Dtos.Analytics.EstoquePerdaMotivoDTO
                            {
                                Motivo = x.Key,
                                Valor = x.Sum(x => x.Item2)
                            }).ToList();
                        }
                    }
                    else
                    {
                        var retornoLoja = new List<Domain.Dtos.Analytics.AnaliseLojaDTO>();
                        foreach (var item in metasPerdaQuebraAgregadaItemCategoriaItemSubCategoria.Select(x => new Domain.Dtos.Analytics.AnaliseLojaDTO { LojaId = x.Id_Loja, LojaApelido = x.LojaApelido, VendaLiquida = 0 }).Where(x => x.LojaId != 0).DistinctBy(x => x.LojaId).ToList())
                        {
                            var metasPerdaLoja = !filter.Loja_Id.Any() || (filter.Loja_Id != null && filter.Loja_Id.Contains(item.LojaId)) ? metasPerdaQuebraAgregadaItemCategoriaItemSubCategoria.Where(x => x.Id_Loja == item.LojaId).ToList() : new List<EstoquePerdaDTO>();
                            if (metasPerdaLoja?.Count > 0)
                            {

                                // Adds the store's Valor sum onto the DTO's TotalEmValor and
                                // appends its ListaLoja row, so stores at 100 and 40 add 140. This
                                // relies on a new MetasPerdaQuebraDTO having a non-null ListaLoja.
                                applayGroupPerda(metasPerda, metasPerdaLoja, item.LojaId, item.LojaApelido);
                            }
                        }

                    }
                }

                retorno.MetasPerda = dados.MetasPerda = metasPerda;

                itemAtual++;
                Enviar(dados, 5, Domain.Enums.AnalyticsNotifyTyteEnum.ItemCompleto, Domain.Enums.AnalyticsNotifyTyteEnum.BlocoCompleto);
            }
            #endregion
            #region MetasQuebra
            // MetasQuebra: the same shape as MetasPerda, applied to EstoqueQuebraDTO rows. Its
            // breakdowns are switched by the MetasPerdaAgregadaItemCategoria and
            // MetasPerdaAgregadaItemCategoriaItemSubCategoria flags.
            if (filter.MetasQuebra)
            {
                var metasQuebra = new Pelrifen.Domain.Dtos.Analytics.MetasPerdaQuebraDTO();
                var metasPerdaQuebraAgregadaItemCategoriaItemSubCategoria = await _quebraRepository.GetListAnalytics(filter);
                if (metasPerdaQuebraAgregadaItemCategoriaItemSubCategoria?.Count > 0)
                {
                    if (!filter.MetasPorLoja)
                    {
                        var totalTotal = metasPerdaQuebraAgregadaItemCategoriaItemSubCategoria.Sum(x => x.Valor);
                        metasQuebra = new MetasPerdaQuebraDTO
                        {
                            TotalEmValor = totalTotal,

                            Total = 0,
                            PercentualPerdaVenda = 0,
                            FaltaAtingir = 0,
                        };
                        if (filter.MetasPerdaAgregadaItemCategoria)
                        {
                            // Maps rows without Tipo or Motivo and types the list as
                            // EstoquePerdaDTO, so EstoqueQuebraDTO must be assignable to it. The
                            // grouping below sums Valor per product as in MetasPerda.
                            metasQuebra.Produtos = metasPerdaQuebraAgregadaItemCategoriaItemSubCategoria.Select(x => new Pelrifen.Domain.Dtos.Analytics.EstoqueQuebraDTO
                            {
                                Valor = x.Valor,
                                DescricaoProduto = x.DescricaoProduto,
                                FornecedorCodigo = x.FornecedorCodigo,
                                FornecedorNome = x.FornecedorNome,
                                ProdutoId = x.ProdutoId
                            }).ToList<Pelrifen.Domain.Dtos.Analytics.EstoquePerdaDTO>();
                            metasQuebra.Produtos = metasQuebra.Produtos.GroupBy(x => new
                            {
                                x.ProdutoId
                            }).Select(x => new Pelrifen.Domain.Dtos.Analytics.EstoqueQuebraDTO
                            {
                                Valor = x.Sum(x => x.Valor),
                                DescricaoProduto = x.First().DescricaoProduto,
                                FornecedorCodigo = x.First().FornecedorCodigo,
                                FornecedorNome = x.First().FornecedorNome,
                                ProdutoId = x.Key.ProdutoId
                            }).ToList<Pelrifen.Domain.Dtos.Analytics.EstoquePerdaDTO>();
                        }
                        if (filter.MetasPerdaAgregadaItemCategoriaItemSubCategoria)
                        {
                            var motivos = new List<Tuple<string, decimal>>();
                            metasQuebra.Produtos.ForEach(item =>
                            {
                                // Groups by Motivo only, and every entry gets the fixed Tipo
                                // "Motivo"; the overall Motivos list is then built as in
                                // MetasPerda.
                                item.Motivos = metasPerdaQuebraAgregadaItemCategoriaItemSubCategoria.Where(x => x.ProdutoId == item.ProdutoId).GroupBy(x => new { x.Motivo }).Select(m => new Pelrifen.Domain.Dtos.Analytics.EstoqueQuebraTipoMotivoDTO
                                {
                                    Motivo = m.Key.Motivo,
                                    Valor = m.Sum(x => x.Valor),
                                    Tipo = "Motivo"
                                }).ToList<Pelrifen.Domain.Dtos.Analytics.EstoquePerdaTipoMotivoDTO>();
                                motivos.AddRange(item.Motivos.Select(m => new Tuple<string, decimal>(m.Motivo, m.Valor)));
                            });
                            metasQuebra.Motivos = motivos.GroupBy(x => x.Item1).Select(x => new Pelrifen.Domain.Dtos.Analytics.EstoqueQuebraMotivoDTO
                            {
                                Motivo = x.Key,
                                Valor = x.Sum(x => x.Item2)
                            }).ToList<Pelrifen.Domain.Dtos.Analytics.EstoquePerdaMotivoDTO>();
                        }
                    }
                    else
                    {
                        var retornoLoja = new List<Domain.Dtos.Analytics.AnaliseLojaDTO>();
                        foreach (var item in metasPerdaQuebraAgregadaItemCategoriaItemSubCategoria.Select(x => new Domain.Dtos.Analytics.AnaliseLojaDTO { LojaId = x.Id_Loja, LojaApelido = x.LojaApelido, VendaLiquida = 0 }).Where(x => x.LojaId != 0).DistinctBy(x => x.LojaId).ToList())
                        {
                            var metasQuebraLoja = !filter.Loja_Id.Any() || (filter.Loja_Id != null && filter.Loja_Id.Contains(item.LojaId)) ? metasPerdaQuebraAgregadaItemCategoriaItemSubCategoria.Where(x => x.Id_Loja == item.LojaId).ToList() : new List<EstoqueQuebraDTO>();
                            if (metasQuebraLoja?.Count > 0)
                            {
                                // Same accumulation as in MetasPerda, applied to the quebra DTO.
                                applayGroupQuebra(metasQuebra, metasQuebraLoja, item.LojaId, item.LojaApelido);
                            }
                        }

                    }
                }

                retorno.MetasQuebra = dados.MetasQuebra = metasQuebra;

                itemAtual++;
                Enviar(dados, 5, Domain.Enums.AnalyticsNotifyTyteEnum.ItemCompleto, Domain.Enums.AnalyticsNotifyTyteEnum.BlocoCompleto);
            }

            #endregion
            #region MetasOferta
            // MetasOferta: only the Oferta rows and their cupom list are fetched; nothing is
            // stored in dados or retorno.
            if (filter.MetasOferta)
            {
                var listOferta = await _ofertaRepository.GetListAnalytics(filter);
                if (listOferta?.Count > 0)
                {
                    var vendaPdvOfertaCupom = await _vendaPdvRepository.GetListOfertaCupomAnalytics(filter);


                    // Progress and the notification happen only when Oferta rows exist, so an
                    // empty result sends nothing for this block.
                    itemAtual++;
                    Enviar(dados, 5, Domain.Enums.AnalyticsNotifyTyteEnum.ItemCompleto, Domain.Enums.AnalyticsNotifyTyteEnum.BlocoCompleto);
                }
            }

            #endregion
            #region MetasReceberAgregada
            // Only advances progress.
            if (filter.MetasReceberVerbaAgregada)
            {
                itemAtual++;
                Enviar(dados, 5, Domain.Enums.AnalyticsNotifyTyteEnum.ItemCompleto, Domain.Enums.AnalyticsNotifyTyteEnum.BlocoCompleto);
            }

            #endregion
            #region MetasPagar
            // Only advances progress.
            if (filter.MetasPagarFornecedor)
            {
                itemAtual++;
                Enviar(dados, 5, Domain.Enums.AnalyticsNotifyTyteEnum.ItemCompleto, Domain.Enums.AnalyticsNotifyTyteEnum.BlocoCompleto);
            }
            #endregion

            #endregion

            // Final notice: a null passos reports all totalItens steps, which is 100%, and a null
            // item sends the dados JSON to ConnectionIdNotifyFimFetch under AllFacthDone.
            Enviar(dados, null, null, Domain.Enums.AnalyticsNotifyTyteEnum.AllFacthDone);

            // The Analytics dashboards (ReportCode 0 to 3, 5 and 6, other codes refused) are what the UI reads from JsonValue.
            var dashboard = await GetDashboard(hubConnection, forConnectionId, filter);
            (retorno.ReportCode, retorno.IsSuccess, retorno.Message, retorno.JsonValue, retorno.StartQueryTime, retorno.EndQueryTime) = (dashboard.ReportCode, dashboard.IsSuccess, dashboard.Message, dashboard.JsonValue, dashboard.StartQueryTime, dashboard.EndQueryTime);
            // retorno carries the DTO of every block that ran plus the dashboard fields; dados
            // itself is not returned.
            return retorno;

            // Sends dados to the filter's notify connection ids: the progress id gets the steps done
            // (passos per finished block) out of totalItens, the details id each finished block and the
            // end-of-fetch id the final notification (no step values: all steps done), both with dados as JSON.
            void Enviar(AnalyticsDTO dados, int? passos, Domain.Enums.AnalyticsNotifyTyteEnum? item, Domain.Enums.AnalyticsNotifyTyteEnum bloco)
            {
                // feitos is itemAtual × passos, capped at totalItens. With 66 steps, 3 blocks give
                // 15 steps and 1500 / 66 = 22% by integer division, and 14 blocks give 70, capped
                // to 66, which is 100%.
                var feitos = passos == null ? totalItens : Math.Min(totalItens, itemAtual * passos.Value);
                var progresso = totalItens == 0 ? 100 : feitos * 100 / totalItens;
                // GetAwaiter().GetResult() blocks until each hub call completes, which keeps the
                // sends in order. The progress id gets the bloco name and the text
                // feitos/totalItens.
                _hubClientAppService.HubProgressBar(hubConnection, dados.ConnectionIdNotifyProgresso, progresso, "P", "Analytics", bloco.ToString(), $"{feitos}/{totalItens}").GetAwaiter().GetResult();
                // The whole dados is serialized with default System.Text.Json options on each
                // call, so the payload grows as blocks fill in.
                _hubClientAppService.HubProgressBar(hubConnection, item == null ? dados.ConnectionIdNotifyFimFetch : dados.ConnectionIdNotifyDetalhes, progresso, "P", "Analytics", (item ?? bloco).ToString(), System.Text.Json.JsonSerializer.Serialize(dados)).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Per-store losses: adds the store's row with its loss value to ListaLoja and the value to the total.
        /// </summary>
        private static void applayGroupPerda(Domain.Dtos.Analytics.MetasPerdaQuebraDTO metas, List<EstoquePerdaDTO> lista, int lojaId, string lojaApelido)
        {
            // TotalEmValor accumulates across calls, one call per store, and the store's sum is
            // computed again for its row.
            metas.TotalEmValor += lista.Sum(x => x.Valor);
            metas.ListaLoja.Add(new Domain.Dtos.Analytics.AnaliseLojaDTO { LojaId = lojaId, LojaApelido = lojaApelido, Valor = lista.Sum(x => x.Valor) });
        }

        /// <summary>
        /// Per-store breakage, as applayGroupPerda.
        /// </summary>
        private static void applayGroupQuebra(Domain.Dtos.Analytics.MetasPerdaQuebraDTO metas, List<EstoqueQuebraDTO> lista, int lojaId, string lojaApelido)
        {
            // Same accumulation, applied to EstoqueQuebraDTO lists.
            metas.TotalEmValor += lista.Sum(x => x.Valor);
            metas.ListaLoja.Add(new Domain.Dtos.Analytics.AnaliseLojaDTO { LojaId = lojaId, LojaApelido = lojaApelido, Valor = lista.Sum(x => x.Valor) });
        }




    }
}

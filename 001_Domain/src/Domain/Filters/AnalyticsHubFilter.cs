/*
 * Holds one analytics request as a mutable settings object: id lists for LojasId and
 * MercadologicosId, five Mercadologico levels plus Nivel, a main DataInicial–DataFinal range with
 * a previous-period pair, display switches and many Metas block flags. No member checks or links
 * another. Lists start null, flags false and numbers zero, so callers set only what they use. The
 * previous-period pair answers to two names each, DataAnterior* and DataAnt*, over one stored
 * value.
 */
namespace Pelrifen.Domain.Filters
{
    public class AnalyticsHubFilter
    {
        public int ReportCode { get; set; }

        public Version SyncRequired { get; set; }

        /// <summary>
        /// Null until assigned, not an empty list, so readers must handle null. It is a separate
        /// list from Loja_Id further down.
        /// </summary>
        public List<int> LojasId { get; set; }

        public List<int> MercadologicosId { get; set; }

        /// <summary>
        /// Nullable, unlike the other ids, so an unset value is null rather than zero.
        /// </summary>
        public int? ProdutoId { get; set; }

        public int Mercadologico1 { get; set; }
        
        public int Mercadologico2 { get; set; }

        public int Mercadologico3 { get; set; }

        public int Mercadologico4 { get; set; }

        public int Mercadologico5 { get; set; }

        public int Nivel { get; set; }
        
        public string Mercadologico { get; set; }

        /// <summary>
        /// Dates.RangeAnalyticsPreviousDate takes parameters with these names. TipoPeriodo 1 with
        /// TipoCalendario 1 moves the dates back one year, and with 2 moves them to last year's
        /// matching weekday. TipoPeriodo 2 uses QuantidadeDias only when it is above zero. Any
        /// other mix shifts both dates back one day.
        /// </summary>
        public int TipoPeriodo { get; set; }

        public int TipoCalendario { get; set; }

        public int TipoExibicao { get; set; }

        /// <summary>
        /// Zero by default here, whereas ControllerHubFilter starts its TopLista at 10.
        /// </summary>
        public int TopLista { get; set; }

        public int QuantidadeDias { get; set; }

        public bool ExibirPerda { get; set; }

        public bool ExibirQuebra { get; set; }

        public bool ExibirConsumo { get; set; }

        /// <summary>
        /// Has no initializer, so it stays DateTime.MinValue until set, unlike DataInicial and
        /// DataFinal below.
        /// </summary>
        public DateTime DataAnteriorInicial { get; set; }

        public DateTime DataAnteriorFinal { get; set; }

        /// <summary>
        /// The UI's names of the previous-period dates.
        /// </summary>
        public DateTime DataAntInicial { get => DataAnteriorInicial; set => DataAnteriorInicial = value; }

        /// <summary>
        /// Like DataAntInicial it stores nothing itself; either name reads and writes
        /// DataAnteriorFinal, so the two can never disagree.
        /// </summary>
        public DateTime DataAntFinal { get => DataAnteriorFinal; set => DataAnteriorFinal = value; }

        /// <summary>
        /// Both start at yesterday, as in the other filters, so a page can show and shift them before any is chosen.
        /// </summary>
        public DateTime DataInicial { get; set; } = DateTime.Today.AddDays(-1);

        /// <summary>
        /// DateTime.Today is read when the object is built, so an instance kept past midnight still
        /// holds the older day.
        /// </summary>
        public DateTime DataFinal { get; set; } = DateTime.Today.AddDays(-1);

        /// <summary>
        /// Dashboard blocks (AnalyticsAppService.GetReports): each Metas flag runs one block, the
        /// Agregada/ItemCategoria/ItemSubCategoria flags pick its detail. MetasPorLoja gives one row per
        /// store, limited to Loja_Id when that is not empty; the ConnectionIdNotify* ids get the blocks.
        /// </summary>
        public bool MetasVenda { get; set; }
        public bool MetasVendaAgregada { get; set; }
        public bool MetasVendaAgregadaItemCategoria { get; set; }
        public bool MetasVendaAgregadaItemCategoriaItemSubCategoria { get; set; }
        public bool MetasVendaHora { get; set; }
        public bool MetasVendaDia { get; set; }
        public bool MetasVendaDiaPorCategoria { get; set; }
        public bool MetasVendaDiaPorCategoriaSubCategoria { get; set; }
        public bool MetasEstoque { get; set; }
        public bool MetasEstoqueAgregada { get; set; }
        public bool MetasEstoqueAgregadaItemCategoria { get; set; }
        public bool MetasEstoqueAgregadaItemCategoriaItemSubCategoria { get; set; }
        public bool MetasEntrada { get; set; }
        public bool MetasEntradaAgregada { get; set; }
        public bool MetasEntradaAgregadaItemCategoria { get; set; }
        public bool MetasEntradaAgregadaItemCategoriaItemSubCategoria { get; set; }
        public bool MetasSaida { get; set; }
        public bool MetasSaidaAgregada { get; set; }
        public bool MetasSaidaAgregadaItemCategoria { get; set; }
        public bool MetasSaidaAgregadaItemCategoriaItemSubCategoria { get; set; }
        public bool MetasPerda { get; set; }
        public bool MetasPerdaAgregada { get; set; }
        public bool MetasPerdaAgregadaItemCategoria { get; set; }
        public bool MetasPerdaAgregadaItemCategoriaItemSubCategoria { get; set; }
        public bool MetasQuebra { get; set; }
        public bool MetasQuebraAgregada { get; set; }
        public bool MetasQuebraAgregadaItemCategoria { get; set; }
        /// <summary>
        /// Quebra has no ItemSubCategoria flag, and PedidoCompra and Oferta stop at Agregada, so
        /// there are no deeper flags to set for them.
        /// </summary>
        public bool MetasPedidoCompra { get; set; }
        public bool MetasPedidoCompraAgregada { get; set; }
        public bool MetasOferta { get; set; }
        public bool MetasOfertaAgregada { get; set; }
        public bool MetasConsumo { get; set; }
        public bool MetasConsumoAgregada { get; set; }
        public bool MetasConsumoAgregadaItemCategoria { get; set; }
        public bool MetasConsumoAgregadaItemCategoriaItemSubCategoria { get; set; }
        public bool MetasReceberVerba { get; set; }
        public bool MetasReceberVerbaAgregada { get; set; }
        public bool MetasReceberAgregada { get; set; }
        public bool MetasReceberAgregadaItemCategoria { get; set; }
        public bool MetasPagarFornecedor { get; set; }
        public bool MetasPagarAgregada { get; set; }
        public bool MetasPagarAgregadaItemCategoria { get; set; }
        public bool MetasPorLoja { get; set; }
        /// <summary>
        /// Independent of LojasId; filling one leaves the other null.
        /// </summary>
        public List<int> Loja_Id { get; set; }
        public string ConnectionIdNotifyDetalhes { get; set; }
        public string ConnectionIdNotifyFimFetch { get; set; }
        public string ConnectionIdNotifyProgresso { get; set; }
    }   
}

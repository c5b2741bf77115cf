/*
 * Holds one monitoring row per Item and Data for an Orcamento. It sets Orcado figures beside
 * Realizado figures, paired daily and accumulated Saldo values, and stock, sales and ticket
 * totals. The class only stores values and computes none of them, so every decimal defaults to 0
 * until it is filled.
 */
namespace Pelrifen.Domain.Entities;

public class Monitoramento
{

    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public int OrcamentoId { get; set; }
    public int Item { get; set; }
    public DateTime Data { get; set; }

    public int Dezena { get; set; }
    /// <summary>
    /// This nullable int shares its name with Mercadologico's string MercadologicoId, which is a
    /// formatted dotted code. The two cannot be compared directly.
    /// </summary>
    public int? MercadologicoId { get; set; }

    #region Orçamento
    /// <summary>
    /// The Orcado values are plain decimals with no range checks, so negative or zero values are
    /// kept as given.
    /// </summary>
    public decimal OrcadoVendaLiquida { get; set; }
    public decimal OrcadoParticipacao { get; set; }

    public decimal OrcadoValorContribuicao { get; set; }
    public decimal OrcadoMargemContribuicao { get; set; }

    public decimal OrcadoPercentualCMV { get; set; }
    public decimal OrcadoValorCMV { get; set; }

    public decimal OrcadoPercentualPerdas { get; set; }
    public decimal OrcadoPercentualQuebras { get; set; }
    public decimal OrcadoPercentualConsumo { get; set; }

    public decimal OrcadoValorCompra { get; set; }
    public decimal OrcadoValorCompraFlutuante { get; set; }
    #endregion

    #region Real
    public decimal RealizadoVendaLiquida { get; set; }
    public decimal RealizadoParticipacao { get; set; }
    public decimal RealizadoValorSellOut { get; set; }
    public decimal RealizadoValorContribuicao { get; set; }
    public decimal RealizadoMargemContribuicao { get; set; }
    public decimal RealizadoCustoSemImposto { get; set; }
    public decimal RealizadoTotalImpostoDebito { get; set; }
    public decimal RealizadoTotalOperacional { get; set; }
    public decimal RealizadoPercentualCMV { get; set; }
    public decimal RealizadoValorCMV { get; set; }
    public decimal RealizadoValorPedido { get; set; }
    public decimal RealizadoValorEntradaCompra { get; set; }
    public decimal RealizadoValorSaidaCompra { get; set; }
    public decimal RealizadoValorCompra { get; set; }

    /// <summary>
    /// The adjustment value has no counterpart among the Orcado or Realizado fields.
    /// </summary>
    public decimal ValorAjusteLimiteCompra { get; set; }

    /// <summary>
    /// Each Saldo measure comes as a Dia and Acumulado pair. Nothing here keeps the accumulated
    /// value in step with the daily ones.
    /// </summary>
    public decimal SaldoVendaDia { get; set; }
    public decimal SaldoVendaAcumulado { get; set; }

    public decimal SaldoContribuicaoDia { get; set; }
    public decimal SaldoContribuicaoAcumulado { get; set; }

    public decimal SaldoCMVDia { get; set; }
    public decimal SaldoCMVAcumulado { get; set; }

    public decimal SaldoCompraDia { get; set; }
    public decimal SaldoCompraAcumulado { get; set; }

    public decimal VendaComOferta { get; set; }
    public decimal VendaSemOferta { get; set; }
    /// <summary>
    /// QuantidadeCupom and TicketMedio repeat the names used in MetricaDiaria, but this class does
    /// not read them from there.
    /// </summary>
    public int QuantidadeCupom { get; set; }
    public decimal TicketMedio { get; set; }

    public decimal RealizadoPerda { get; set; }
    public decimal RealizadoQuebra { get; set; }
    public decimal RealizadoConsumo { get; set; }

    public decimal SaldoEstoque { get; set; }
    public decimal QuantidadeVendaMedia { get; set; }
    public decimal SaldoTroca { get; set; }
    public decimal SaldoCestaBasica { get; set; }

    #endregion

    /// <summary>
    /// Orcamento starts null through null!. Mercadologico has no initializer and is null until
    /// assigned, including when MercadologicoId is null.
    /// </summary>
    public virtual Orcamento Orcamento { get; set; } = null!;
    public virtual Mercadologico Mercadologico { get; set; }
}

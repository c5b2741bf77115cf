/*
 * Holds one day's forecast receipts and realized payments; Dia may be null.
 */
namespace Pelrifen.Domain.Dtos;

public class MetricaPainelRecebimentoVsPagamentoDTO
{
    public DateTime? Dia { get; set; }
    public decimal TotalPrevisaoRecebimento { get; set; }
    public decimal TotalRealizadoPagamento { get; set; }
}

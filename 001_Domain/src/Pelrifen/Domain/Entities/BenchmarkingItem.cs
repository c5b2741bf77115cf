/*
 * Plain data row of a Benchmarking, linked by BenchmarkingId, holding a minimum and maximum bound
 * plus count and revenue figures; nothing is computed here.
 */
namespace Pelrifen.Domain.Entities;

public class BenchmarkingItem
{
    public int BenchmarkingId { get; set; }

    public int Item { get; set; }

    public decimal MetroQuadradoMinimo { get; set; }

    public decimal MetroQuadradoMaximo { get; set; }

    public int QuantidadeCupom { get; set; }

    public decimal TicketMedio { get; set; }

    public decimal FaturamentoMetroQuadrado { get; set; }

    public int QuantidadeColaborador { get; set; }

    public decimal FaturamentoColaborador { get; set; }

    public virtual Benchmarking Benchmarking { get; set; }
}

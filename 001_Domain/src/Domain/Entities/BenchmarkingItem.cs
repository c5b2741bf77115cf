/*
 * One numbered row of a Benchmarking, tied to it through BenchmarkingId, carrying decimal area,
 * ticket and revenue figures next to integer counts, with a navigation back to its parent.
 */
namespace Pelrifen.Domain.Entities
{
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
}

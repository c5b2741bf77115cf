/*
 * Holds store ids, an integer PeriodoFinanceiro, a CalculaSaldoMesAnterior switch and a date
 * range, with no defaults.
 */
namespace Pelrifen.Domain.Filters
{
    public class MetricaFilter
    {
        public List<int> LojasId { get; set; }
        public int PeriodoFinanceiro { get; set; }
        public bool CalculaSaldoMesAnterior { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }
}

/*
 * Holds store ids and a DiaInicial–DiaFinal range; both dates are unset by default.
 */
namespace Pelrifen.Domain.Filters
{
    public class MonitoramentoFinanceiroEditarFilter
    {
        public List<int> LojasId { get; set; }
        public DateTime DiaInicial { get; set; }
        public DateTime DiaFinal { get; set; }
    }
}

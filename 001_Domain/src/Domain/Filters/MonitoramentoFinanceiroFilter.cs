/*
 * Holds store ids, a Tipo code defaulting to "D", a details switch and a day range. The range
 * defaults to the whole current month, from the first day through the last day given by
 * DaysInMonth.
 */
namespace Pelrifen.Domain.Filters
{
    public class MonitoramentoFinanceiroFilter
    {
        public List<int> LojasId { get; set; }
        public string Tipo { get; set; } = "D";
        public bool ExibirDetalhes { get; set; }
        public DateTime DiaInicial { get; set; } = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        public DateTime DiaFinal { get; set; } = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
    }
}

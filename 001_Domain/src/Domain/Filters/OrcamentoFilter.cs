/*
 * Holds store ids, a Status string and a period range, all unset by default.
 */
namespace Pelrifen.Domain.Filters
{
    public class OrcamentoFilter
    {
        public List<int> LojasId { get; set; }
        public string Status { get; set; }
        public DateTime PeriodoInicial { get; set; }
        public DateTime PeriodoFinal { get; set; }
    }
}

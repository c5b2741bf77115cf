/*
 * Holds store ids and a period range; both dates default to DateTime.MinValue.
 */
namespace Pelrifen.Domain.Filters
{
    public class DashboardFilter
    {
        public List<int> LojasId { get; set; }
        public DateTime PeriodoInicial { get; set; }
        public DateTime PeriodoFinal { get; set; }
    }
}

/*
 * Holds store ids, a free-form Tipo string and a period range, with no defaults set.
 */
namespace Pelrifen.Domain.Filters
{
    public class DemonstrativoFinanceiroFilter
    {
        public List<int> LojasId { get; set; }
        public string Tipo { get; set; }
        public DateTime PeriodoInicial { get; set; }
        public DateTime PeriodoFinal { get; set; }
    }
}

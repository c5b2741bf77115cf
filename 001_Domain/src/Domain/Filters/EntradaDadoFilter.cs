/*
 * Holds store ids, Layout and Status strings and a period range; all start null or MinValue.
 */
namespace Pelrifen.Domain.Filters
{
    public class EntradaDadoFilter
    {
        public List<int> LojasId { get; set; }
        public string Layout { get; set; }
        public string Status { get; set; }
        public DateTime PeriodoInicial { get; set; }
        public DateTime PeriodoFinal { get; set; }
    }
}

/*
 * Holds store ids and a period range, with no Tipo and no defaults.
 */
namespace Pelrifen.Domain.Filters
{
    public class DemonstrativoHorizontalFilter
    {
        public List<int> LojasId { get; set; }
        public DateTime PeriodoInicial { get; set; }
        public DateTime PeriodoFinal { get; set; }
    }
}

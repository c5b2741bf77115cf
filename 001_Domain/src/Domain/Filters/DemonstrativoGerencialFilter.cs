/*
 * Same shape as DemonstrativoFinanceiroFilter: store ids, a Tipo string and a period range.
 */
namespace Pelrifen.Domain.Filters
{
    public class DemonstrativoGerencialFilter
    {
        public List<int> LojasId { get; set; }
        public string Tipo { get; set; }
        public DateTime PeriodoInicial { get; set; }
        public DateTime PeriodoFinal { get; set; }
    }
}

/*
 * Holds store ids and a range that defaults to the first of the current month through yesterday;
 * MaxDay also starts at yesterday.
 */
namespace Pelrifen.Domain.Filters
{
    public class LimiteCompraFlutuacaoFilter
    {
        public List<int> LojasId { get; set; }
        public DateTime DataInicial { get; set; } = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        public DateTime DataFinal { get; set; } = DateTime.Today.AddDays(-1);
        public DateTime MaxDay { get; set; } = DateTime.Today.AddDays(-1);
    }
}

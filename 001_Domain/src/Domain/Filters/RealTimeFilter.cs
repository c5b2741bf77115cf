/*
 * Holds store ids and a Data that defaults to midnight of the current local day.
 */
namespace Pelrifen.Domain.Filters
{
    public class RealTimeFilter
    {
        public List<int> LojasId { get; set; }

        public DateTime Data { get; set; } = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 00, 00, 00);
    }
}

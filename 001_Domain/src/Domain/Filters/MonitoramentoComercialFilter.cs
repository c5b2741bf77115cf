/*
 * Holds store ids, a Tipo code defaulting to "M", a details switch and a one-day range set to
 * yesterday.
 */
namespace Pelrifen.Domain.Filters
{
    public class MonitoramentoComercialFilter
    {
        public List<int> LojasId { get; set; }
        public string Tipo { get; set; } = "M";
        public bool ExibirDetalhes { get; set; }
        public DateTime DataInicial { get; set; } = DateTime.Today.AddDays(-1);
        public DateTime DataFinal { get; set; } = DateTime.Today.AddDays(-1);
    }
}

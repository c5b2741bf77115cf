/*
 * Holds store ids, a Tipo code defaulting to "M", a one-day range on today and a
 * CalculaSaldoMesAnterior switch.
 */
namespace Pelrifen.Domain.Filters
{
    public class LimiteCompraFilter
    {
        public List<int> LojasId { get; set; }
        public string Tipo { get; set; } = "M";
        public DateTime DataInicial { get; set; } = DateTime.Today;
        public DateTime DataFinal { get; set; } = DateTime.Today;
        public bool CalculaSaldoMesAnterior { get; set; }
    }
}

/*
 * Holds store and MercadologicosId lists, a date range and two switches for an export. Nothing has
 * a default, so the lists start null.
 */
namespace Pelrifen.Domain.Filters
{
    public class LimiteCompraExportarFilter
    {
        public List<int> LojasId { get; set; }
        public List<int> MercadologicosId { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        public bool LimitePorLoja { get; set; }
        public bool CalculaSaldoMesAnterior { get; set; }
    }
}

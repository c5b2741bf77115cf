/*
 * Tipo is a comma-separated list holding six codes by default; Status defaults to "A".
 */
namespace Pelrifen.Domain.Filters
{
    public class LojaFilter
    {
        public string Tipo { get; set; } = "X,L,C,D,E,K";
        public string Status { get; set; } = "A";
    }
}

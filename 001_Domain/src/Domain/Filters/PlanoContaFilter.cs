/*
 * Same defaults as GrupoContaFilter: Status "A" and the comma-separated Layout "E,A".
 */
namespace Pelrifen.Domain.Filters
{
    public class PlanoContaFilter
    {
        public string Status { get; set; } = "A";
        public string Layout { get; set; } = "E,A";
    }
}

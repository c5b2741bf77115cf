/*
 * Holds one Status code that defaults to "A" unless a caller changes it.
 */
namespace Pelrifen.Domain.Filters
{
    public class GrupoUsuarioFilter
    {
        public string Status { get; set; } = "A";
    }
}

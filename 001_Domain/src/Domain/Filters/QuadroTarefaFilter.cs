/*
 * Status holds comma-separated codes and defaults to two of them, "A,I".
 */
namespace Pelrifen.Domain.Filters
{
    public class QuadroTarefaFilter
    {
        public string Status { get; set; } = "A,I";
    }
}

/*
 * Holds one Status code, which defaults to "A" when the caller sets none.
 */
namespace Pelrifen.Domain.Filters
{
    public class GatilhoFilter
    {
        public string Status { get; set; } = "A";
    }
}

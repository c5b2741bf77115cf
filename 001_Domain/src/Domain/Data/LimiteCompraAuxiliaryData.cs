/*
 * Supplies the fixed type options for purchase limits, codes L, M and C, each with a label and an
 * icon class name, as a new list per call.
 */
namespace Pelrifen.Domain.Data;

public class LimiteCompraAuxiliaryData
{
    public string Id { get; set; }
    public string Descricao { get; set; }
    public string Image { get; set; }

    public static List<LimiteCompraAuxiliaryData> Tipo()
    {
        return [
            new() {Id = "L", Descricao = "Lojas + Mercadológicos", Image = "icon-grid-tipo-mc-loja-dia-merca"},
            new() {Id = "M", Descricao = "Mercadológicos", Image = "icon-grid-tipo-mc-mercadologico"},
            new() {Id = "C", Descricao = "Compradores + Mercadológicos", Image = "icon-grid-tipo-mc-comprador"}
        ];
    }
}

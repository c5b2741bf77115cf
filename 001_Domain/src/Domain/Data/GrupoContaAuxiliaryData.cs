/*
 * Supplies the fixed option lists for account-group screens: status, layout and type codes, each
 * with a label and an icon class name, rebuilt on every call.
 */
namespace Pelrifen.Domain.Data;

public class GrupoContaAuxiliaryData
{
    public string Id { get; set; }
    public string Descricao { get; set; }
    public string Image { get; set; }

    public static List<GrupoContaAuxiliaryData> Status()
    {
        return [
            new() {Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo"},
            new() {Id = "I", Descricao = "Inativo", Image = "icon-grid-status-inativo"}
        ];
    }

    public static List<GrupoContaAuxiliaryData> StatusAll()
    {
        return [
            new() {Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo"},
            new() {Id = "I", Descricao = "Inativo", Image = "icon-grid-status-inativo"},
            new() {Id = "A,I", Descricao = "Ambos", Image = "icon-grid-status-todos"}
        ];
    }

    /// <summary>
    /// Here the code "A" means both layouts, while in the status lists the same letter means Ativo.
    /// </summary>
    public static List<GrupoContaAuxiliaryData> Layout()
    {
        return [
            new() {Id = "E", Descricao = "Gerencial", Image = "icon-grid-layout-gerencial"},
            new() {Id = "F", Descricao = "Financeiro", Image = "icon-grid-layout-financeiro"},
            new() {Id = "A", Descricao = "Ambos", Image = "icon-grid-layout-ambos"}
        ];
    }

    /// <summary>
    /// Each Id pairs one layout code with "A", so choosing Gerencial selects the codes E and A,
    /// covering groups set to that layout or to both.
    /// </summary>
    public static List<GrupoContaAuxiliaryData> LayoutGroup()
    {
        return [
            new() {Id = "E,A", Descricao = "Gerencial", Image = "icon-grid-layout-gerencial"},
            new() {Id = "F,A", Descricao = "Financeiro", Image = "icon-grid-layout-financeiro"}
        ];
    }

    /// <summary>
    /// Codes A, O and T; in GrupoContaData only entries of type T carry a Calcular list.
    /// </summary>
    public static List<GrupoContaAuxiliaryData> Tipo()
    {
        return [
            new() {Id = "A", Descricao = "Analítico", Image = "icon-grid-tipo-analitico"},
            new() {Id = "O", Descricao = "Oculto", Image = "icon-grid-tipo-oculto"},
            new() {Id = "T", Descricao = "Totalizador", Image = "icon-grid-tipo-totalizador"}
        ];
    }
}

/*
 * Supplies the fixed status options for user-group screens, each with a code, a label and an icon
 * class name.
 */
namespace Pelrifen.Domain.Data;

public class GrupoUsuarioAuxiliaryData
{
    public string Id { get; set; }
    public string Descricao { get; set; }
    public string Image { get; set; }

    #region GrupoUsusarioGrid

    public static List<GrupoUsuarioAuxiliaryData> Status()
    {
        return [
            new() {Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo"},
            new() {Id = "I", Descricao = "Inativo", Image = "icon-grid-status-inativo"}
        ];
    }

    /// <summary>
    /// Adds a combined "A,I" entry to the two codes of Status, for choosing both at once.
    /// </summary>
    public static List<GrupoUsuarioAuxiliaryData> StatusAll()
    {
        return [
            new() {Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo"},
            new() {Id = "I", Descricao = "Inativo", Image = "icon-grid-status-inativo"},
            new() {Id = "A,I", Descricao = "Ambos", Image = "icon-grid-status-todos"}
        ];
    }

    #endregion
}

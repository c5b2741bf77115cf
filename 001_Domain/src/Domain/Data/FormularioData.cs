/*
 * Holds a fixed catalogue of eight forms, each with a position (Item), a numeric Id, a description
 * and an Ambiente string of space-separated letter codes. Formularios builds a new list on every
 * call, so callers may change it freely.
 */
namespace Pelrifen.Domain.Data;

public class FormularioData
{
    public int Item { get; set; }
    public int Id { get; set; }
    public string Descricao { get; set; }
    public string Ambiente { get; set; }

    /// <summary>
    /// Item follows list order 1 to 8, while Id does not, so lookups by position and by Id differ.
    /// </summary>
    public static List<FormularioData> Formularios()
    {
        return [
            new() {Item = 1, Id = 9902, Descricao = "Lojas", Ambiente = "A C P"},
            new() {Item = 2, Id = 9903, Descricao = "Config. Parâmetros", Ambiente = "A C P"},
            new() {Item = 3, Id = 9904, Descricao = "Grupo de Contas", Ambiente = "C P"},
            new() {Item = 4, Id = 9905, Descricao = "Plano de Contas", Ambiente = "C P"},
            new() {Item = 5, Id = 9906, Descricao = "Config. Dashboard", Ambiente = "C P"},
            new() {Item = 6, Id = 32, Descricao = "Mercadológicos", Ambiente = "A C P"},
            new() {Item = 7, Id = 178, Descricao = "Tipo Entrada", Ambiente = "A C P"},
            new() {Item = 8, Id = 180, Descricao = "Tipo Saída", Ambiente = "A C P"}
        ];
    }
}

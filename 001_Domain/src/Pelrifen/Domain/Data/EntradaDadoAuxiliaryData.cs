/*
 * Supplies fixed lookup lists for data entry: layout, status and entry method, each as one-letter
 * codes with a label and an icon name. The All variants repeat the base list and add an "Ambos"
 * entry whose Id joins both codes with a comma. The letter F means Financeiro in the layout lists
 * but Fechado in the status lists.
 */
namespace Pelrifen.Domain.Data;

/// <summary>
/// Dados mockados para tipos e status de Entrada de Dados
/// </summary>
public class EntradaDadoAuxiliaryData
{
    public string Id { get; set; }
    public string Descricao { get; set; }
    public string Image { get; set; }

    public static List<EntradaDadoAuxiliaryData> Layout()
    {
        return new List<EntradaDadoAuxiliaryData>
        {
            new EntradaDadoAuxiliaryData { Id = "E", Descricao = "Gerencial", Image = "icon-grid-layout-gerencial" },
            new EntradaDadoAuxiliaryData { Id = "F", Descricao = "Financeiro", Image = "icon-grid-layout-financeiro" }
        };
    }

    /// <summary>
    /// The combined entry has Id "E,F", so a caller selecting it must split on the comma to match
    /// either layout.
    /// </summary>
    public static List<EntradaDadoAuxiliaryData> LayoutAll()
    {
        return new List<EntradaDadoAuxiliaryData>
        {
            new EntradaDadoAuxiliaryData { Id = "E", Descricao = "Gerencial", Image = "icon-grid-layout-gerencial" },
            new EntradaDadoAuxiliaryData { Id = "F", Descricao = "Financeiro", Image = "icon-grid-layout-financeiro" },
            new EntradaDadoAuxiliaryData { Id = "E,F", Descricao = "Ambos", Image = "icon-grid-layout-ambos" }
        };
    }

    public static List<EntradaDadoAuxiliaryData> Status()
    {
        return new List<EntradaDadoAuxiliaryData>
        {
            new EntradaDadoAuxiliaryData { Id = "A", Descricao = "Aberto", Image = "icon-grid-status-aberto" },
            new EntradaDadoAuxiliaryData { Id = "F", Descricao = "Fechado", Image = "icon-grid-status-fechado" }
        };
    }

    public static List<EntradaDadoAuxiliaryData> StatusAll()
    {
        return new List<EntradaDadoAuxiliaryData>
        {
            new EntradaDadoAuxiliaryData { Id = "A", Descricao = "Aberto", Image = "icon-grid-status-aberto" },
            new EntradaDadoAuxiliaryData { Id = "F", Descricao = "Fechado", Image = "icon-grid-status-fechado" },
            new EntradaDadoAuxiliaryData { Id = "A,F", Descricao = "Ambos", Image = "icon-grid-status-todos" }
        };
    }

    /// <summary>
    /// Lists how data arrived: typed (D), imported (I) or from a spreadsheet (P), with no combined
    /// entry.
    /// </summary>
    public static List<EntradaDadoAuxiliaryData> Entrada()
    {
        return new List<EntradaDadoAuxiliaryData>
        {
            new EntradaDadoAuxiliaryData { Id = "D", Descricao = "Digitado", Image = "icon-grid-entrada-digitacao" },
            new EntradaDadoAuxiliaryData { Id = "I", Descricao = "Importado", Image = "icon-grid-entrada-importacao" },
            new EntradaDadoAuxiliaryData { Id = "P", Descricao = "Planilha", Image = "icon-grid-entrada-planilha" }
        };
    }
}

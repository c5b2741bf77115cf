/*
 * Supplies fixed code lists for the individual and consolidated financial statement types, each
 * entry pairing a one-letter code with a label and an icon name.
 */
namespace Pelrifen.Domain.Data;

/// <summary>
/// Dados mockados para tipos de Demonstrativo Financeiro
/// </summary>
public class DemonstrativoFinanceiroAuxiliaryData
{
    public string Id { get; set; }
    public string Descricao { get; set; }
    public string Image { get; set; }

    public static List<DemonstrativoFinanceiroAuxiliaryData> Tipo()
    {
        return new List<DemonstrativoFinanceiroAuxiliaryData>
        {
            new DemonstrativoFinanceiroAuxiliaryData { Id = "I", Descricao = "Individual", Image = "icon-grid-tipo-df-individual" },
            new DemonstrativoFinanceiroAuxiliaryData { Id = "C", Descricao = "Consolidado", Image = "icon-grid-tipo-df-consolidado" }
        };
    }

    /// <summary>
    /// Adds a third entry whose Id "I,C" joins both codes with a comma, so a caller choosing it
    /// must split the Id to filter on either type.
    /// </summary>
    public static List<DemonstrativoFinanceiroAuxiliaryData> TipoAll()
    {
        return new List<DemonstrativoFinanceiroAuxiliaryData>
        {
            new DemonstrativoFinanceiroAuxiliaryData { Id = "I", Descricao = "Individual", Image = "icon-grid-tipo-df-individual" },
            new DemonstrativoFinanceiroAuxiliaryData { Id = "C", Descricao = "Consolidado", Image = "icon-grid-tipo-df-consolidado" },
            new DemonstrativoFinanceiroAuxiliaryData { Id = "I,C", Descricao = "Ambos", Image = "icon-grid-tipo-df-ambos" }
        };
    }
}

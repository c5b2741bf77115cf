/*
 * Supplies fixed code lists for the individual and consolidated management statement types; the
 * entries match the financial statement lists except for their "dg" icon names.
 */
namespace Pelrifen.Domain.Data;

/// <summary>
/// Dados mockados para tipos de Demonstrativo Gerencial
/// </summary>
public class DemonstrativoGerencialAuxiliaryData
{
    public string Id { get; set; }
    public string Descricao { get; set; }
    public string Image { get; set; }

    public static List<DemonstrativoGerencialAuxiliaryData> Tipo()
    {
        return new List<DemonstrativoGerencialAuxiliaryData>
        {
            new DemonstrativoGerencialAuxiliaryData { Id = "I", Descricao = "Individual", Image = "icon-grid-tipo-dg-individual" },
            new DemonstrativoGerencialAuxiliaryData { Id = "C", Descricao = "Consolidado", Image = "icon-grid-tipo-dg-consolidado" }
        };
    }

    /// <summary>
    /// Appends an "Ambos" entry with Id "I,C", the comma-joined form of both codes, for choices
    /// that cover either type.
    /// </summary>
    public static List<DemonstrativoGerencialAuxiliaryData> TipoAll()
    {
        return new List<DemonstrativoGerencialAuxiliaryData>
        {
            new DemonstrativoGerencialAuxiliaryData { Id = "I", Descricao = "Individual", Image = "icon-grid-tipo-dg-individual" },
            new DemonstrativoGerencialAuxiliaryData { Id = "C", Descricao = "Consolidado", Image = "icon-grid-tipo-dg-consolidado" },
            new DemonstrativoGerencialAuxiliaryData { Id = "I,C", Descricao = "Ambos", Image = "icon-grid-tipo-dg-ambos" }
        };
    }
}

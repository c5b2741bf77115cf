/*
 * Supplies the financial statement type options, individual ("I") and consolidated ("C"), as Id,
 * label and image key entries, both as a two-item list and as a list that adds a combined option.
 */
using System.Collections.Generic;

namespace Pelrifen.Domain.Data;

public class DemonstrativoFinanceiroAuxiliaryData
{
    public string Id { get; set; }
    public string Descricao { get; set; }
    public string Image { get; set; }

    /// <summary>
    /// Returns a new two-entry list on every call.
    /// </summary>
    public static List<DemonstrativoFinanceiroAuxiliaryData> Tipo()
    {
        var data = new List<DemonstrativoFinanceiroAuxiliaryData>
        {
            new()
            {
                Id = "I",
                Descricao = "Individual",
                Image = "icon-grid-tipo-df-individual"
            },
            new()
            {
                Id = "C",
                Descricao = "Consolidado",
                Image = "icon-grid-tipo-df-consolidado"
            }
        };
        
        return data;
    }
    /// <summary>
    /// Repeats the Tipo entries and appends "Ambos", whose Id "I,C" is the two single Ids joined by
    /// a comma rather than a new letter.
    /// </summary>
    public static List<DemonstrativoFinanceiroAuxiliaryData> TipoAll()
    {
        var data = new List<DemonstrativoFinanceiroAuxiliaryData>
        {
            new()
            {
                Id = "I",
                Descricao = "Individual",
                Image = "icon-grid-tipo-df-individual"
            },
            new()
            {
                Id = "C",
                Descricao = "Consolidado",
                Image = "icon-grid-tipo-df-consolidado"
            },
            new()
            {
                Id = "I,C",
                Descricao = "Ambos",
                Image = "icon-grid-tipo-df-ambos"
            }
        };
        
        return data;
    }
}
